/*
 * Moves a placement ghost along a snapped grid under the mouse, then places, re-places, refunds or
 * removes it through the shared HUD found on the "Main Camera" object. Update runs the
 * follow-and-click loop only while the ghost is active and no battle has started. The trigger
 * callbacks decide whether the current spot is valid by counting overlapped "RedUnitMap" or
 * "MachineMap" tiles and watching for "EnemyGroup" objects. HUD.movingGroup is raised while a
 * ghost follows the mouse and lowered when it is put down, cancelled or destroyed. A placed ghost
 * picks itself up again only while that flag is down.
 */
using UnityEngine;

public class EnemyGroupControl : MonoBehaviour {
	
	Collider col;
	float time;
	public float influenceAmount;
	public float machineAmount;
	public bool blueCorrect;
	public bool machine;
	/// <summary>
	/// Number of matching map tiles overlapped right now; OnTriggerExit keeps the spot valid while
	/// this is above one before the decrement.
	/// </summary>
	int counter;
	public GameObject hud;
	public GameObject group;
	public bool active = true;
	float offset = 1;
	public float gridSize = 2;
	/// <summary>
	/// Cell width along x; gridSize is the cell depth along z.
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
		// Raising button lets this ghost survive; HUD.SpawnGroup clears it when the next group is
		// picked, and Update then cancels this ghost.
		hudScript.button = true;
		hudScript.movingGroup = true;
		audio = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (active && !hudScript.battle) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			
			if (Physics.Raycast (ray, out hit)) {
				
				// hitPosition holds the hit point stored at the end of the previous frame.
				// Example: hit (6.3, y, 3.7) with offset 1 becomes (5.3, 2.7), divides to (1.325,
				// 1.35), rounds to (1, 1), scales to (4, 2), and shifts back to (5, 3).
				hitPosition -= Vector3.one * offset;
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x / gridSize2), 0, Mathf.Round (hitPosition.z / gridSize));
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x), 0, Mathf.Round (hitPosition.z));
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x * gridSize2), 0, Mathf.Round (hitPosition.z * gridSize));
				
				
				
				hitPosition += Vector3.one * offset;
				
				// Adding Vector3.one also lifted y to 1, so the vector is rebuilt to put the ghost
				// back on y = 0.
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x), 0, Mathf.Round (hitPosition.z));
				
				transform.position = hitPosition;
				
				
				// Only a ghost that already spawned its group (create false) gets points back, and
				// both influenceAmount and machineAmount are added.
				if (Input.GetMouseButtonDown (1) || !hudScript.button) {
					if (!create) {
						hudScript.unitPoints += influenceAmount;
						hudScript.machinePoints += machineAmount;
						hudScript.UpdateUI ();
					}
					Destroy (gameObject);
					hudScript.movingGroup = false;
				}
				
				
				// The first valid click pays and spawns the group. Later clicks drop a moved ghost.
				// Either way movingGroup is freed after 0.2 s.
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
			// While the ghost is still unplaced, it is removed 0.2 s after the pool its cost draws
			// from drops below 1. This calls the local Destroy, so movingGroup is released too.
			if ((hudScript.unitPoints < 1 && create && influenceAmount > 0) || (hudScript.machinePoints < 1 && create && machineAmount > 0)) {
				Invoke ("Destroy", 0.2f);
			}
		}
		
		if (hudScript.battle) {
			time += Time.deltaTime;
			// Once battle starts, every ghost is cleared half a second after the flag is first
			// seen.
			if(time > 0.5){
				Destroy(gameObject);
			}
		}
		
		// Stored for the next frame's snap; hit keeps its last value when the ray misses.
		hitPosition = hit.point;
	}
	
	void Create () {
		
	}
	
	/// <summary>
	/// Picks up a placed ghost again so it follows the mouse.
	/// </summary>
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
		if (!machine && col.gameObject.CompareTag ("RedUnitMap")) {
			blueCorrect = true;
			counter++;
		}
		
		if (machine && col.gameObject.CompareTag ("MachineMap")) {
			blueCorrect = true;
			counter++;
		}
	}
	
	void OnTriggerStay(Collider col) {
		if (col.gameObject.CompareTag ("EnemyGroup")) {
			blueCorrect = false;
		}
		
		// A Destroyor only reopens the ghost while no other ghost is following the mouse.
		if (col.gameObject.CompareTag ("Destroyor") && !hudScript.movingGroup) {
			Create2 ();
		}
		
		// A Deleater removes the ghost at once, with the same refund rule as a right-click.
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
		if (!machine && col.gameObject.tag == "RedUnitMap") {
			// Example: leaving one of two tiles sees counter 2 > 1, so the spot stays valid and
			// counter drops to 1.
			blueCorrect = counter > 1;
			counter--;
		}
		
		if (machine && col.gameObject.tag == "MachineMap") {
			blueCorrect = counter > 1;
			counter--;
		}
		
		// Leaving another group while still on a tile restores the validity that OnTriggerStay
		// cleared.
		if(counter != 0 && col.gameObject.CompareTag ("EnemyGroup")){
			blueCorrect = true;
		}
	}
}
