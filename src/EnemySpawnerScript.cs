/*
 * Spawns enemy groups during battle while red influence is below spawnBelow, choosing the unit
 * type from whichever of archer, knight or horseman influence is strictly highest. Update arms a
 * 0.1 s delay once HUD's enemySpawnTime has run down. Spawn then creates one group and writes
 * spawnTime back to HUD, which paces the next spawn.
 */
using UnityEngine;

public class EnemySpawnerScript : MonoBehaviour {
	
	public GameObject archers;
	public GameObject knights;
	public GameObject horseman;
	float timeAdd;
	GameObject[] archerArray;
	GameObject[] knightArray;
	GameObject[] horsemanArray;
	GameObject[] blueTeam;
	public float spawnBelow = 81;
	public float spawnTime = 1;
	/// <summary>
	/// 100 acts as the idle value. A spawn is armed by setting it to 0.1, and it fires when the
	/// countdown reaches zero.
	/// </summary>
	float delay = 100;
	bool spawning = false;
	HUD hudScript;
	Quaternion rot;
	
	// Use this for initialization
	void Start () {
		GameObject hud = GameObject.Find ("Main Camera");
		hudScript = hud.GetComponent<HUD> ();
		rot = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if (delay > 0 && spawning) {
			delay -= Time.deltaTime;
		}
		
		// Example: with spawnTime 1, HUD counts enemySpawnTime from 1 to below 0.1 in about 0.9 s,
		// and the 0.1 s delay gives roughly one spawn per second.
		if (hudScript.redTeamInfluence < spawnBelow && hudScript.enemySpawnTime < 0.1 && !spawning && hudScript.battle) {
			delay = 0.1f;
			spawning = true;
		}
		
		if (delay <= 0) {
			// spawning stays true until Spawn runs, so the trigger cannot re-arm in between, and
			// resetting delay to 100 keeps this branch from firing again.
			Invoke("Spawn",0);
			delay = 100;
		}
		
	}
	
	void Spawn () {
		// Random.Range(0,5) returns 0 to 4, so "> 2" is a 2-in-5 chance and "> 3" a 1-in-5 chance.
		// If two influences tie for highest, no branch matches and nothing spawns, but the pacing
		// below still resets.
		if (hudScript.archerInfluence > hudScript.knightInfluence && hudScript.archerInfluence > hudScript.horsemanInfluence) {
			if(Random.Range(0,5) > 2){
				Instantiate (horseman, transform.position, rot);
			}
			else{
				Instantiate (archers, transform.position, rot);
			}
		}
		
		if (hudScript.knightInfluence > hudScript.archerInfluence && hudScript.knightInfluence > hudScript.horsemanInfluence) {
			if(Random.Range(0,5) > 3){
				Instantiate (archers, transform.position, rot);
			}
			else{
				Instantiate (knights, transform.position, rot);
			}
		}
		
		if (hudScript.horsemanInfluence > hudScript.knightInfluence && hudScript.horsemanInfluence > hudScript.archerInfluence) {
			if(Random.Range(0,5) > 2){
				Instantiate (knights, transform.position, rot);
			}
			else{
				Instantiate (horseman, transform.position, rot);
			}
		}
		timeAdd += spawnTime;
		hudScript.enemySpawnTime = spawnTime;
		spawning = false;
		return;
		
		
	}
}
