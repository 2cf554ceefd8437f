/*
 * Spawns units at the tent's position. When blue influence is below spawnBelow, a battle is on,
 * HUD.spawnTime is under 0.1 and no spawn is pending, a 0.1-second countdown starts. Spawn then
 * creates the unit named by HUD.unit and writes spawnTime back to the HUD, which holds off the
 * next spawn until that value drops below 0.1.
 */
using UnityEngine;

public class TentSpawn : MonoBehaviour {

	public GameObject archers;
	public GameObject knights;
	public GameObject horseman;

	float timeAdd;
	public float spawnBelow = 81;
	public float spawnTime = 1;
	bool spawning;

	/// <summary>
	/// 100 is a parked value; it only counts down while spawning is true.
	/// </summary>
	private float delay = 100;

	HUD hudScript;
	// Use this for initialization
	void Start () {
		GameObject cam = GameObject.Find ("Main Camera");
		hudScript = cam.GetComponent<HUD>();
	}
	
	// Update is called once per frame
	void Update () {
		if (delay > 0 && spawning == true)
		{
			delay -= Time.deltaTime;
		}
	
		if (hudScript.blueTeamInfluence < spawnBelow && hudScript.battle && hudScript.spawnTime < .1 && spawning == false)
		{
			spawning = true;
			delay = .1f;
			
		}
		if (delay <= 0 )
		{

			Invoke ("Spawn", 0);
			// Reset to the parked value straight after the spawn is scheduled, so each countdown
			// produces one spawn.
			delay = 100;
		
		}
	}



	void Spawn()
	{
		if (hudScript.unit == ("archer")) 
		{
			Instantiate (archers, transform.position,transform.rotation);
			timeAdd += spawnTime;
			hudScript.spawnTime = spawnTime;
			spawning = false;
		}
		if (hudScript.unit == ("knight")) 
		{
			Instantiate (knights, transform.position,transform.rotation);
				timeAdd += spawnTime;
				hudScript.spawnTime = spawnTime;
				spawning = false;
		}
		if (hudScript.unit == ("horseman")) 
		{
			Instantiate (horseman, transform.position,transform.rotation);
			timeAdd += spawnTime;
			hudScript.spawnTime = spawnTime;
			spawning = false;
		}
	}
}
