using UnityEngine;

/// <summary>
/// Camera rig on "Main Camera". It looks at a ground point from (-cameraHeight, cameraHeight,
/// cameraHeight) away, which is where DovTransform puts the pivot: it glides to moveToPoint,
/// follows cameraTarget while target is set, and otherwise pans with the axes.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public float cameraHeight = 10;
    public bool camRotating;
    public bool target;
    public GameObject cameraTarget;
    public GameObject dov;
    public GameObject moveToPoint;
    public bool boom;
    public bool victory;
    public GameObject batteringRam;
    public float panSpeed = 20;
    public float glideSpeed = 40;

    private Vector3 lookPoint;

    void Start()
    {
        batteringRam = GameObject.Find("Battering Ram");
        lookPoint = new Vector3(transform.position.x + cameraHeight, 0, transform.position.z - cameraHeight);
    }

    void Update()
    {
        // boom: the ram's health ran out; victory: its gate health went below 0 as the gate opened.
        if (batteringRam != null)
        {
            Catapult ram = batteringRam.GetComponent<Catapult>();
            boom = ram.currentHealth < 1;
            victory = ram.gateHealth < 0;
        }

        if (moveToPoint != null)
        {
            lookPoint += Vector3.ClampMagnitude(moveToPoint.transform.position - lookPoint, glideSpeed * Time.deltaTime);
            if (Vector3.Distance(lookPoint, moveToPoint.transform.position) < 0.01f)
            {
                moveToPoint = null;
            }
        }
        else if (target && cameraTarget != null)
        {
            lookPoint = cameraTarget.transform.position;
        }
        else
        {
            // Screen right and screen up, flattened onto the ground.
            Vector3 right = new Vector3(-1, 0, -1).normalized;
            Vector3 ahead = new Vector3(1, 0, -1).normalized;
            lookPoint += (right * Input.GetAxis("Horizontal") + ahead * Input.GetAxis("Vertical")) * panSpeed * Time.deltaTime;
        }

        transform.position = lookPoint + new Vector3(-cameraHeight, cameraHeight, cameraHeight);
        transform.rotation = Quaternion.LookRotation(lookPoint - transform.position);
    }
}
