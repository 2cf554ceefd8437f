/*
 * Places this object each frame from the camera's CameraControl state: offset from the camera in
 * free view, at the camera target in target mode, or at the battering ram during boom or victory.
 */
using UnityEngine;

public class DovTransform : MonoBehaviour 
{
    private GameObject cam;
    private CameraControl camScript;

	// Use this for initialization
	void Start () 
    {
        cam = GameObject.Find("Main Camera");
        camScript = cam.GetComponent<CameraControl>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!camScript.camRotating && !camScript.target)
        {
            // Offsets diagonally by cameraHeight at ground level. A camera at x 10, z 10 with
            // cameraHeight 20 puts it at (30, 0, -10).
            transform.position = new Vector3(cam.transform.position.x + camScript.cameraHeight, 0, cam.transform.position.z - camScript.cameraHeight);
        }
        
        if (camScript.target && camScript.cameraTarget != null)
        {
            transform.position = new Vector3(camScript.cameraTarget.transform.position.x, camScript.cameraTarget.transform.position.y, camScript.cameraTarget.transform.position.z);
        }

        if ((camScript.boom && camScript.batteringRam != null) || (camScript.victory && camScript.batteringRam != null))
        {
            transform.position = new Vector3(camScript.batteringRam.transform.position.x, camScript.batteringRam.transform.position.y, camScript.batteringRam.transform.position.z);
        }
	}
}
