/*
 * Steers a unit toward the nearest object of the opposing tag ("RedGroup" versus "BlueGroup") and
 * keeps its speed capped. Start takes a one-time snapshot of opposing objects. FindClosestPlayer
 * rescans that snapshot 0.1 s after Awake and then every 10 s to set mytarget. Update turns and
 * pushes the unit toward that target while it is more than 10 units away.
 */
using UnityEngine;

public class GroupKnight : MonoBehaviour {
	public 	GameObject mytarget;
	GameObject[] close;
	public 	GameObject closest;
	public 	Rigidbody rb;
	public	float damping = 6.0f;
	float distance = Mathf.Infinity;
	
	void Awake () {
		InvokeRepeating("FindClosestPlayer",0.1f, 10f);
		
	}
	
	void Start () {
		rb = GetComponent<Rigidbody>();
		if(gameObject.tag == "RedGroup"){
			close = GameObject.FindGameObjectsWithTag("BlueGroup");
		}
		
		if(gameObject.tag == "BlueGroup"){
			close = GameObject.FindGameObjectsWithTag("RedGroup");
		}
		
		// close stays null only when this object has neither tag; otherwise FindGameObjectsWithTag
		// gives an array, possibly empty.
		if(close == null){
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}	
	}
	
	GameObject FindClosestPlayer() {
		
		float closestDistanceSqr = Mathf.Infinity;
		
		Vector3 currentPos = transform.position;
		
		foreach (GameObject potentialTarget in close) {
			// Skips itself and destroyed entries. Squared distances keep the same order as real
			// distances without a square root. closest is never cleared, so when no candidate is
			// left the previous target is returned.
			if(potentialTarget != transform.gameObject && potentialTarget != null){
				Vector3 directionToTarget = potentialTarget.transform.position - currentPos;
				
				float dSqrToTarget = directionToTarget.sqrMagnitude;
				
				if(dSqrToTarget < closestDistanceSqr){
					closest = potentialTarget;
					closestDistanceSqr = dSqrToTarget;
					mytarget = closest;
				}
			}
		}
		return closest;
	}
	
	// Update is called once per frame
	void Update(){
		
		
		// Caps speed at 1.5 before any new force is added.
		rb.velocity = Vector3.ClampMagnitude (rb.velocity, 1.5f);
		
		if(mytarget != null){
			distance = Vector3.Distance(transform.position, mytarget.transform.position);
			// Within 10 units it stops turning and pushing, so only the capped velocity and
			// physics move it.
			if(distance > 10){
				Quaternion lookRotation = Quaternion.LookRotation(mytarget.transform.position-transform.position); 
				transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime*damping);
				rb.AddForce(transform.forward*4);
			}
		}
	}
}
