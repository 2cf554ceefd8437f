/*
 * Runs the same snapping ghost as the other group controllers, for "BlueUnitMap" and
 * "RedMachineMap" tiles, and is blocked by "RedGroup" objects. Unlike them, it keeps the group it
 * spawned in SpawnedActor. When a placed ghost is cancelled by right-click, by losing HUD.button,
 * or by a Deleater, its costs are refunded and that group is destroyed along with the ghost. Start
 * raises the HUD flags, Update snaps the ghost and handles clicks while it is active before
 * battle, and the trigger callbacks keep blueCorrect in step with overlapped tiles.
 */
using UnityEngine;

public class GroupControlRed : MonoBehaviour {

	Collider col;
	public float influenceAmount;
	public float machineAmount;
	public bool blueCorrect;
	public bool machine;
	int counter;
	public GameObject hud;
	public GameObject group;
	/// <summary>
	/// Set by the first valid click; the refund branches that destroy it only run once create is
	/// false, which happens after this is assigned.
	/// </summary>
	GameObject SpawnedActor;
	public bool active = true;
	float offset = 1;
	public float gridSize = 2;
	/// <summary>
	/// With gridSize2 at 4 and gridSize at 2, the ghost lands on x = 4k + 1 and z = 2k + 1.
	/// </summary>
	float gridSize2 = 4;
	RaycastHit hit;
	Vector3 hitPosition;
	public bool create = true;
	float time;
	public AudioClip unitPlace;
	AudioSource audio;
	HUD hudScript;


	void Start () {
		hud = GameObject.Find ("Main Camera");
		hudScript = hud.GetComponent<HUD>();
		active = true;
		hudScript.button = true;
		// Marks a ghost as moving from the start, so placed ghosts touching a Destroyor stay down
		// meanwhile.
		hudScript.movingGroup = true;
		audio = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (active && !hudScript.battle) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			
			if (Physics.Raycast (ray, out hit)) {
				
				// Example with hit (-2.2, y, 7.9): subtracting 1 gives (-3.2, 6.9), dividing gives
				// (-0.8, 3.45), rounding gives (-1, 3), scaling gives (-4, 6), and adding 1 gives
				// (-3, 7).
				hitPosition -= Vector3.one * offset;
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x / gridSize2), 0, Mathf.Round (hitPosition.z / gridSize));
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x), 0, Mathf.Round (hitPosition.z));
				
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x * gridSize2), 0, Mathf.Round (hitPosition.z * gridSize));
				
				
				
				hitPosition += Vector3.one * offset;
				
				// Rebuilt to drop y back to 0 after the +1 offset.
				hitPosition = new Vector3 (Mathf.Round (hitPosition.x), 0, Mathf.Round (hitPosition.z));
				
				transform.position = hitPosition;
				
				
				// The button flag is cleared by HUD.SpawnGroup when another group is spawned, so a
				// new selection cancels this ghost. Points are refunded only for a ghost that was
				// already placed, and its group goes with it.
				if (Input.GetMouseButtonDown (1) || !hudScript.button) {
					if (!create) {
						hudScript.unitPoints += influenceAmount;
						hudScript.machinePoints += machineAmount;
						hudScript.UpdateUI ();
						Destroy (SpawnedActor);
					}
					Destroy (gameObject);
					hudScript.movingGroup = false;
				}
				
				
				// On first placement this deducts points and spawns the real group. Later clicks
				// only put a moved ghost down again. Either way movingGroup is released after a
				// short delay so the same click cannot pick it up again.
				if (Input.GetMouseButtonDown (0) && blueCorrect) {
					if (create) {
						hudScript.unitPoints -= influenceAmount;
						hudScript.UpdateUI ();
						SpawnedActor = Instantiate (group, transform.position, transform.rotation) as GameObject;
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
			// An unplaced ghost whose cost pool is under 1 goes away 0.2 s later through the local
			// Destroy, which clears movingGroup.
			if ((hudScript.unitPoints < 1 && create && influenceAmount > 0) || (hudScript.machinePoints < 1 && create && machineAmount > 0)) {
				Invoke ("Destroy", 0.2f);
			}
		}
		
		if (hudScript.battle) {
			time += Time.deltaTime;
			// Ghosts are removed once half a second of battle has passed.
			if(time > 0.5){
				Destroy(gameObject);
			}
		}
		
		// The raycast result waits here for the next frame's snap; a miss keeps the previous hit.
		hitPosition = hit.point;
	}
	
	void Create () {
		
	}
	
	/// <summary>
	/// Called from OnTriggerStay when a placed ghost touches a Destroyor while HUD.movingGroup is
	/// false.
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
		if (!machine && col.gameObject.CompareTag ("BlueUnitMap")) {
			blueCorrect = true;
			counter++;
		}
		
		if (machine && col.gameObject.CompareTag ("RedMachineMap")) {
			blueCorrect = true;
			counter++;
		}
	}
	
	void OnTriggerStay(Collider col) {
		if (col.gameObject.CompareTag ("RedGroup")) {
			blueCorrect = false;
		}
		
		if (col.gameObject.CompareTag ("Destroyor") && !hudScript.movingGroup) {
			Create2 ();
		}
		
		// Contact with a Deleater refunds a placed ghost and destroys both it and SpawnedActor.
		if (col.gameObject.CompareTag ("Deleater")){
			if (!create) {
				hudScript.unitPoints += influenceAmount;
				hudScript.machinePoints += machineAmount;
				hudScript.UpdateUI ();
				Destroy (SpawnedActor);
			}
			Destroy (gameObject);
			hudScript.movingGroup = false;
		}
	}
	
	void OnTriggerExit(Collider col) {
		if (!machine && col.gameObject.tag == "BlueUnitMap") {
			// Measured before the decrement, so leaving one of two overlapped tiles keeps the spot
			// valid.
			blueCorrect = counter > 1;
			counter--;
		}
		
		if (machine && col.gameObject.tag == "RedMachineMap") {
			blueCorrect = counter > 1;
			counter--;
		}
		
		// Leaving a RedGroup restores validity only while the ghost is still on at least one
		// matching tile.
		if(counter != 0 && col.gameObject.CompareTag ("RedGroup")){
			blueCorrect = true;
		}
	}
}
