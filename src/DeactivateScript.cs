/*
 * Hides this object when a battle starts unless Activate(false) has marked it on. Activate(true)
 * hides it and clears that mark.
 */
using UnityEngine;

public class DeactivateScript : MonoBehaviour 
{
    public bool on;

    private HUD hudScript;
    private GameObject cam;

    void Start()
    {
        cam = GameObject.Find("Main Camera");
        hudScript = cam.GetComponent<HUD>();
    }

    void Update()
    {
        // Once the object is hidden, its Update no longer runs.
        if (hudScript.battle && !on)
        {
            gameObject.SetActive(false);
        }
    }

    public void Activate(bool off)
    {
        if (off)
        {
            gameObject.SetActive(false);
            on = false;
        }
        if (!off)
        {
            gameObject.SetActive(true);
            on = true;
        }
    }
}
