/*
 * Stands in for a unit and swaps itself for the unit prefab when the HUD reports a battle or when
 * the parent EnemyGroupControl is no longer active. Until then, each frame recolors its renderers
 * blue or red from the control's blueCorrect flag.
 */
using UnityEngine;

public class EnemyGroup : MonoBehaviour 
{
    private EnemyGroupControl active;
    public GameObject unit;

    private Camera cam;

    public Material matBlue;
    public Material matRed;

	// Use this for initialization
	void Start () 
    {
        cam = Camera.main;
        active = GetComponentInParent<EnemyGroupControl>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (cam.GetComponent<HUD>().battle)
        {
            Instantiate(unit, transform.position, transform.rotation);
            Destroy(gameObject);
        }

        //change material based on if blue or not
        Renderer[] rend = transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer child in rend)
        {
            if (active.blueCorrect)
            {
                child.material = matBlue;
            }
            else
            {
                child.material = matRed;
            }
        }

        if (!active.active)
        {
            GameObject clone = Instantiate(unit, transform.position, transform.rotation) as GameObject;
            // The clone keeps this object's parent, so it stays under the same control.
            clone.transform.parent = gameObject.transform.parent;
            Destroy(gameObject);
        }
	}
}
