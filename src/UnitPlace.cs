/*
 * Each frame, tints every child renderer blue or red from the parent GroupControl's blueCorrect
 * flag. Once that group is inactive or the camera's HUD reports battle, it replaces itself with a
 * unit instance under the same parent.
 */
using UnityEngine;
using GARRITIX;

public class UnitPlace : MonoBehaviour
{
    private GroupControl active;
    public GameObject unit;
    public Material matBlue;
    public Material matRed;
    private HUD hudScript;

    void Start()
    {
        // Update needs a GroupControl on this object or an ancestor.
        active = GetComponentInParent<GroupControl>();
        GameObject main = GameObject.Find("Main Camera");
        hudScript = main.GetComponent<HUD>();
    }

    void Update()
    {
        Renderer[] rs = transform.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in rs)
        {
            if (active.blueCorrect)
            {
                r.material = matBlue;
            }
            else
            {
                r.material = matRed;
            }
        }

        if (!active.active || hudScript.battle)
        {
            GameObject clone = (GameObject)Instantiate(unit, transform.position, transform.rotation);
            clone.transform.parent = gameObject.transform.parent;
            Destroy(gameObject);
        }
    }
}
