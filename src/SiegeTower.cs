/*
 * Siege tower that, during battle, moves along its local left axis toward target. It counts itself
 * in the HUD's siegeTowerNumber. Within 5.5 units it plays Launch once and calls battleLost. At
 * health below 1 it lets its child rigidbodies fall, lowers the count and calls battleWon when the
 * count reaches zero.
 */
using UnityEngine;

public class SiegeTower : MonoBehaviour {

	public GameObject target;

	public BoxCollider bc;

	public GameObject flames;
	public GameObject flames2;
	public GameObject flames3;
	GameObject cam;

	public float time;

	Component[] rb;


	public float moveSpeed = 1f;
	public float currentHealth = 5000;
	public float maxHealth = 5000;
	float distance = Mathf.Infinity;
	

	private Animator anim;

	HUD hudScript;

	// Use this for initialization
	void Start () {
		
		
		cam = GameObject.Find("Main Camera");
		hudScript = cam.GetComponent<HUD>();
		rb = GetComponentsInChildren <Rigidbody>();
		anim = GetComponentInChildren<Animator>();
			bc = GetComponent<BoxCollider>();
			hudScript.siegeTowerNumber++;

			foreach( Rigidbody rbs in rb )
			{
				rbs.isKinematic = true;
				rbs.useGravity = false;
			}
	}

	void FixedUpdate()
	{
		if (hudScript.battle)
		{

			distance = Vector3.Distance(transform.position, target.transform.position);
			// After collapse, time is set to 25 and counts down; the tower is destroyed once time
			// is between 20 and 21, about 4 seconds later.
			if (time > 0 )
			{
				time -= Time.deltaTime;
			}
			else
			{
				time = 0;
			}
			if (time > 20 && time < 21)
			{
	
				Destroy(gameObject);
			}
			
			if (currentHealth > 0)
			{
				if (distance > 5.5)
				{
					transform.Translate(Vector3.left * Time.deltaTime * moveSpeed);
				}
				else
				{
					if (!anim.GetBool("Launch"))
					{
						anim.SetBool("Launch", true);
						hudScript.battleLost ();
						// Resetting health on arrival keeps the tower above 0 and prevents the
						// collapse branch.
						currentHealth = maxHealth;
					}

				}
			}
			
			// Setting health to -20000 marks the tower as collapsed and takes it outside this
			// range, so the collapse code and the count decrement run only once.
			if (currentHealth < 1 && currentHealth > -10000)
			{
				
				foreach( Rigidbody rbs in rb )
				{
					rbs.isKinematic = false;
					rbs.useGravity = true;
					bc.enabled = false;
				}
				hudScript.siegeTowerNumber--;
				if (hudScript.siegeTowerNumber == 0)
				{
					hudScript.battleWon();
				}
				time = 25;
				currentHealth = -20000;
			}
			
			// The first flames show once the tower is damaged, the others below half health.
			if (currentHealth < maxHealth && flames.activeSelf == false)
			{
				
				flames.SetActive(true);
			}
			if (currentHealth < maxHealth / 2 && flames2.activeSelf == false)
			{
				flames2.SetActive(true);
				flames3.SetActive(true);
			}
		
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Arrow")
		{
		// Arrows remove 180 to 239, so about 21 to 28 arrows bring down a full 5000-health tower.
		currentHealth -= Random.Range(180, 240);
		}

	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Rock")
		{
			// One rock removes 5000, which takes a full-health tower to 0 and collapses it.
			currentHealth -= 5000;
		}
	}
}
