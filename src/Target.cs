using UnityEngine;

public class Target : MonoBehaviour {

	HUD hudScript;
	
	GameObject hud;
	public Material matRed;
	public bool active = true;

	Renderer r;

	private bool targetYes;

	public RaycastHit hit;
	// Use this for initialization
	void Start () {
		hud = GameObject.Find("Main Camera");
		hudScript = hud.GetComponent<HUD>();
		r = GetComponentInChildren<Renderer>();
		// The marker leaves the machine, so it stands where it is placed while the machine turns.
		transform.parent = null;
	}
	
	// Update is called once per frame
	void Update () {

		if (active == true)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); 
			if(Physics.Raycast(ray, out hit))
			{
				
				// The marker follows the cursor, flattened to ground height 0.
				transform.position = new Vector3(hit.point.x, 0, hit.point.z);
				// Placement is accepted only while the marker is inside a "Range" trigger.
				if (Input.GetMouseButtonDown(0) && targetYes == true)
				{
					active = false;
					hudScript.target = true;
					hudScript.button = true;
					r.material = matRed;
				}

			}


			// A right click cancels the marker before it is placed.
			if (Input.GetMouseButtonDown (1))
			{
				Destroy (gameObject);
			}
		}

		// Once placed, the marker is removed when the HUD clears its target.
		if (active == false && hudScript.target == false)
		{
			Destroy (gameObject);
		}
		
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag ("Range")) 
		{
			targetYes = true;
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.gameObject.CompareTag ("Range")) 
		{
			targetYes = false;
		}
	}
}
