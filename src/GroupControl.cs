/*
 * Places and moves a group ghost on "UnitMap" or "MachineMap" tiles, snapping it to a grid under
 * the mouse and working through the HUD on the "Main Camera" object. Update follows the mouse only
 * while the ghost is active and before battle. A left click on a valid spot pays for and spawns
 * the group once; after that the ghost can be put down and picked up again. Trigger callbacks keep
 * blueCorrect true while the ghost overlaps at least one matching tile and no "Group".
 * HUD.movingGroup and HUD.button coordinate this ghost with other ghosts and with SpawnGroup.
 */
using UnityEngine;

public class GroupControl : MonoBehaviour {
	
	Collider col;
	float time;
	public float influenceAmount;
	public float machineAmount;
	public bool blueCorrect;
	public bool machine;
	/// <summary>
	/// Count of matching tiles overlapped right now.
	/// </summary>
	int counter;
	public GameObject hud;
	public GameObject group;
	public bool active = true;
	float offset = 1;
	public float gridSize = 2;
	/// <summary>
	/// With x step 4 and z step gridSize (2 by default), snapped positions land on x = 4k + 1 and z
	/// = 2k + 1.
	/// </summary>
	float gridSize2 = 4;
	RaycastHit hit;
	Vector3 hitPosition;
	public bool create = true;
	public AudioClip unitPlace;
	AudioSource audio;
	HUD hudScript;
	
	
	void Start () {
		hud = GameObject.Find ("Main Camera");
		hudScript = hud.GetComponent<HUD>();
		active = true;
		hudScript.button = true;
		// Raised at once so a placed ghost touching a Destroyor does not pick itself up while this
		// one follows the mouse.
		hudScript.movingGroup = true;
		audio = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (active && !hudScript.battle) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			
			if (Physics.Raycast (ray, out hit)) {
				
				// Uses the previous frame's hit point. Example: hit x = 10.6 becomes 9.6, 9.6 / 4
				// = 2.4 rounds to 2, 2 * 4 = 8, and adding 1 gives x = 9.
				hitPosition -= Vector3.one * offset;
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x / gridSize2), 0, Mathf.Round (hitPosition.z / gridSize));
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x), 0, Mathf.Round (hitPosition.z));
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x * gridSize2), 0, Mathf.Round (hitPosition.z * gridSize));
				
				
				
				hitPosition += Vector3.one * offset;
				
				// Resets y, which the offset step raised to 1.
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x), 0, Mathf.Round (hitPosition.z));
				
				transform.position = hitPosition;
				
				
				// A ghost that has not spawned its group just disappears; a placed one adds both
				// influenceAmount and machineAmount back to the pools.
				if (Input.GetMouseButtonDown (1) || !hudScript.button) {
					if (!create) {
						hudScript.unitPoints += influenceAmount;
						hudScript.machinePoints += machineAmount;
						hudScript.UpdateUI ();
					}
					Destroy (gameObject);
					hudScript.movingGroup = false;
				}
				
				
				// The first click pays and instantiates the group. A placed or re-placed ghost
				// frees movingGroup after 0.2 s so the same click does not pick it up again.
				if (Input.GetMouseButtonDown (0) && blueCorrect) {
					if (create) {
						hudScript.unitPoints -= influenceAmount;
						hudScript.UpdateUI ();
						GameObject SpawnedActor = Instantiate (group, transform.position, transform.rotation) as GameObject;
						audio.PlayOneShot(unitPlace, 1.0f);
						create = false;
						active = false;
						Invoke ("MovableAgain", 0.2f);
					} 
					else {
						Invoke ("MovableAgain", 0.2f);
						active = false;
					}
				}
				
			}
			// While the ghost is unplaced and its cost pool is below 1, it removes itself 0.2 s
			// later through the local Destroy, which also frees movingGroup.
			if ((hudScript.unitPoints < 1 && create && influenceAmount > 0) || (hudScript.machinePoints < 1 && create && machineAmount > 0)) {
				Invoke ("Destroy", 0.2f);
			}
		}
		
		if (hudScript.battle) {
			time += Time.deltaTime;
			// Leftover ghosts are removed half a second into battle.
			if(time > 0.5){
				Destroy(gameObject);
			}
		}
		
		// hit keeps the last successful raycast, so a miss leaves the snap target where it was.
		hitPosition = hit.point;
	}
	
	void Create () {
		
	}
	
	void Create2 () {
		active = true;
		hudScript.movingGroup = true;
	}
	
	void Destroy () {
		Destroy (gameObject);
		hudScript.movingGroup = false;
	}
	
	void MovableAgain () {
		hudScript.movingGroup = false;
	}
	
	
	
	void OnTriggerEnter(Collider col) {
		if (!machine && col.gameObject.CompareTag ("UnitMap")) {
			blueCorrect = true;
			counter++;
		}
		
		if (machine && col.gameObject.CompareTag ("MachineMap")) {
			blueCorrect = true;
			counter++;
		}
	}
	
	/// <summary>
	/// Overlapping another Group blocks placement for as long as the overlap lasts.
	/// </summary>
	void OnTriggerStay(Collider col) {
		if (col.gameObject.CompareTag ("Group")) {
			blueCorrect = false;
		}
		
		// Create2 reactivates a placed ghost that touches a Destroyor while nothing else is
		// moving.
		if (col.gameObject.CompareTag ("Destroyor") && !hudScript.movingGroup) {
			Create2 ();
		}
		
		// Contact with a Deleater removes the ghost, using the right-click refund rule.
		if (col.gameObject.CompareTag ("Deleater")){
			if (!create) {
				hudScript.unitPoints += influenceAmount;
				hudScript.machinePoints += machineAmount;
				hudScript.UpdateUI ();
			}
			Destroy (gameObject);
			hudScript.movingGroup = false;
		}
	}
	
	void OnTriggerExit(Collider col) {
		if (!machine && col.gameObject.tag == "UnitMap") {
			// Evaluated before the decrement: counter 1 gives false, and counter 3 gives true.
			blueCorrect = counter > 1;
			counter--;
		}
		
		if (machine && col.gameObject.tag == "MachineMap") {
			blueCorrect = counter > 1;
			counter--;
		}
		
		// Validity returns after leaving a Group only while a matching tile is still overlapped.
		if(counter != 0 && col.gameObject.CompareTag ("Group")){
			blueCorrect = true;
		}
	}
}
