/*
 * Projectile that starts as a trigger, turns to face its velocity, and removes itself after 5
 * seconds. When it enters an object named Terrain or SiegeTower it spawns the impact effect and
 * its collider becomes solid; it is destroyed there if destroyOnTerrain is set.
 */
using UnityEngine;

public class Rock : MonoBehaviour {

	public Rigidbody rb;
	public float time;
	public GameObject impact;
	public bool destroyOnTerrain = true;

	// Use this for initialization
	void Start ()
	{
		rb = GetComponent<Rigidbody>();
		(gameObject.GetComponent (typeof(Collider)) as Collider).isTrigger = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		time += Time.deltaTime;
		if (time > 5)
		{
			Destroy(gameObject);
		}
		if( rb.velocity != Vector3.zero && destroyOnTerrain == true )
		{
			transform.rotation = Quaternion.LookRotation(rb.velocity);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// Matches objects by name, not tag, so renamed scene objects are not hit.
		if (col.gameObject.name == "Terrain" || col.gameObject.name == "SiegeTower")
		{
			if (impact != null)
			{
				Instantiate(impact, transform.position, Quaternion.identity);
				(gameObject.GetComponent (typeof(Collider)) as Collider).isTrigger = false;
			}
			if (destroyOnTerrain == true)
			{
				Destroy(gameObject);
			}
		}
	}
}
