/*
 * Once the HUD reports a battle, or destroy is set, removes this object after timeAmount seconds
 * and activates setToActive.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour 
{
    public float timeAmount = 0.05f;
    private float time;

    public GameObject setToActive;

    private Camera cam;

    public bool destroy;

	// Use this for initialization
	void Start () 
    {
        cam = Camera.main;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (cam.GetComponent<HUD>().battle || destroy)
        {
            time += Time.deltaTime;

            if (time > timeAmount)
            {
                // Destroy takes effect at the end of the frame, so setToActive is still switched
                // on.
                Destroy(gameObject);

                if (setToActive != null)
                {
                    setToActive.SetActive(true);
                }
            }
        }  
	}
}
