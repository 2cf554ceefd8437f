/*
 * Holds the shared match state that ghosts, spawners and health bars read and write: point pools,
 * influence values, the battle and placement flags, and the spawn countdowns. SpawnGroup is the
 * entry point for UI buttons and turns a string into a ghost, a spawner choice, the start of
 * battle, or the hand-over between placement turns. Update runs camera zoom, the countdowns and
 * the end-of-match reload timer. UpdateUI clamps the pools at zero and refreshes the labels.
 */
using UnityEngine;
using UnityEngine.UI;


public class HUD : MonoBehaviour {
	/// <summary>
	/// Cleared by SpawnGroup when it creates a ghost and raised again by that ghost's Start; an
	/// active ghost that finds it false destroys itself.
	/// </summary>
	public bool button = true;
	public bool instructions = true;
	

	GameObject[] redTeam;
	GameObject[] blueTeam;
	public GameObject knights5x2;
	public GameObject archers5x2;
	public GameObject horses5x1;
	public GameObject redknights5x2;
	public GameObject redarchers5x2;
	public GameObject redhorses5x1;
	public GameObject catapult;
	public GameObject trebuchet;
	public GameObject ballista;
	public GameObject fire;
	public GameObject tip5;
	public GameObject tip6;
	public GameObject finishButton;
	public GameObject attackButton;
	public GameObject freeModeWindow;
	public GameObject bottomBar;
	public GameObject moreTips;
	public GameObject tipAttack;
	public GameObject spawnerButtons;
	public GameObject fireWork1;
	public GameObject fireWork2;
	
	public string unit = "knight";

	/// <summary>
	/// True while some ghost follows the mouse; placed ghosts only pick themselves up again when it
	/// is false.
	/// </summary>
	public bool movingGroup = true;
	public float blueTeamInfluence;
	public float unitPoints;
	public float machinePoints;
	public float redTeamInfluence;
	public float healthBarLength;
	public float hSliderValue = 10.0f;
	public float everyone;
	public float archerInfluence;
	public float knightInfluence;
	public float horsemanInfluence;
	public float spawnTime;
	/// <summary>
	/// Counted down here. EnemySpawnerScript arms its next spawn once this drops below 0.1 and
	/// resets it to its own spawnTime after spawning.
	/// </summary>
	public float enemySpawnTime;
	public float siegeTowerNumber;
	/// <summary>
	/// End-of-match countdown, idle at zero.
	/// </summary>
	float timer;
	public float startingUnitPoints;
	public Texture2D bgImage;
	public Texture2D fgImage;
	public Texture2D borderImage;
	public Texture2D starImage;
	public bool battle;
	public bool redTeamPlacing;
	public bool target;
	public Text machinePointText;
	public Text unitPointText;
	public Text unitPointText2;
	public Text currentlySpawning;
	public GameObject gameOver;
	public GameObject youWin;
	public GameObject thanks;
	public GameObject mouseHint;
	public GameObject redWins;
	public GameObject blueWins;
	public GameObject point1;
	private Knight[] knightScript;
	private Archer archerScript;
	private CameraControl camh;
	AudioSource audio;
	public AudioClip selectionMusic;
	public AudioClip battleMusic;
	
	// Use this for initialization
	void Start () {
		camh = GetComponent<CameraControl> ();
		UpdateUI ();
		audio = GetComponent<AudioSource> ();
		audio.loop = true;
		audio.clip = selectionMusic;
		audio.volume = 0.3f;
		audio.Play ();
		
		
		
	}
		
	// Update is called once per frame
	void Update () {
		redTeam = GameObject.FindGameObjectsWithTag ("RedTeam");
		blueTeam = GameObject.FindGameObjectsWithTag ("BlueTeam");
		// Screen.width / 2 is integer division; with a width of 1920 and redTeamInfluence 50, this
		// gives 960 * 50 / 100 = 480.
		healthBarLength = (Screen.width / 2) * redTeamInfluence / 100;
		everyone = redTeamInfluence + blueTeamInfluence;
		camh.cameraHeight = hSliderValue;
		
		
		if (timer > 0) {
			timer -= Time.deltaTime;
			
			// Example: battleWon sets 16, so the countdown passes the window between 8 and 7 and
			// loads "Map". The other endings set 6, skip that window, and reload the current level
			// under 1. Each call repeats on every frame inside its window.
			if(timer < 1){
				RestartLevel();
			}
			
			if(timer < 8 && timer > 7){
				Application.LoadLevel("Map");
			}
		}
		
		
		// Scrolling only works inside 5 to 30, and an overshoot is pulled back by 0.2 per frame.
		// Example: 29 with an axis of -0.2 jumps to 31, then slides back to about 30 over five
		// frames.
		if (hSliderValue <= 30 && hSliderValue >= 5) {
			hSliderValue -= Input.GetAxis ("Mouse ScrollWheel") * 10;
		}
		
		if (hSliderValue > 30) {
			hSliderValue -= 0.2f;
		}
		
		if (hSliderValue < 5) {
			hSliderValue += 0.2f;
		}
		
		if (spawnTime > 0) {
			spawnTime -= Time.deltaTime;
		}
		
		if (enemySpawnTime > 0) {
			enemySpawnTime -= Time.deltaTime;
		}
		
		if (camh.boom) {
			gameOver.SetActive (true);
		}
		
		if (!battle) {
			// Exact zero tests hold because UpdateUI clamps negative pools to 0.
			if (machinePoints == 0 && unitPoints == 0) {
				tipAttack.SetActive(true);
			}
			
			if (machinePoints == 0) {
				tip6.SetActive (false);
			}
			
			if (unitPoints == 0) {
				tip5.SetActive (false);
			}
		}
		
		
		
		// These keys only set the unit name shown in the spawning label; they place nothing.
		if (Input.GetKeyDown ("1")) {
			unit = "archer";
			UpdateUI ();
		}
		
		if (Input.GetKeyDown ("2")) {
			unit = "knight";
			UpdateUI ();
		}
		
		if (Input.GetKeyDown ("3")) {
			unit = "horseman";
			UpdateUI ();
		}
		
		
		
	}
	
	public void SpawnGroup(string unitGroup){
		// Soldier groups need unitPoints above zero and machines need machinePoints above zero.
		// button is false after a ghost is created until that ghost's Start raises it, so requests
		// in between are ignored. Each ghost appears 5 units along x and -5 along z from this
		// object.
		if (!battle && unitPoints > 0 && button) {
			if (unitGroup == "knight") {
				if (!redTeamPlacing) {
					Instantiate (knights5x2, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
					button = false;
				} else {
					Instantiate (redknights5x2, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
					button = false;
				}
			}
			if (unitGroup == "archer") {
				if (!redTeamPlacing) {
					Instantiate (archers5x2, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
					button = false;
				} else {
					Instantiate (redarchers5x2, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
					button = false;
				}
			}
			if (unitGroup == "horse") {
				if (!redTeamPlacing) {
					Instantiate (horses5x1, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
					button = false;
				} else {
					Instantiate (redhorses5x1, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
					button = false;
				}
			}
			// Any call that passes the guard hides the instructions, even if the name matched no
			// prefab.
			instructions = false;
		}
		
		if (!battle && machinePoints > 0 && button) {
			if (unitGroup == "catapult") {
				Instantiate (catapult, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
				button = false;
			}
			if (unitGroup == "trebuchet") {
				Instantiate (trebuchet, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
				button = false;
			}
			if (unitGroup == "ballista") {
				Instantiate (ballista, new Vector3 (transform.position.x + 5, 0, transform.position.z - 5), Quaternion.identity);
				button = false;
			}
			instructions = false;
		}
		
		// Spawner choices ignore battle, points and button; "horseSpawner" maps to the name
		// "horseman".
		if (unitGroup == "knightSpawner") {
			unit = "knight";
			UpdateUI ();
		}
		
		if (unitGroup == "archerSpawner") {
			unit = "archer";
			UpdateUI ();
		}
		
		if (unitGroup == "horseSpawner") {
			unit = "horseman";
			UpdateUI ();
		}
		
		
		// The camera target is first set to dov and then replaced by the object named "Battering
		// Ram". The looping track then switches from selection music to battle music at the same
		// volume.
		if (unitGroup == "attack") {
			battle = true;
			button = true;
			camh.camRotating = false;
			camh.cameraTarget = camh.dov;
			tip5.SetActive (false);
			tip6.SetActive (false);
			tipAttack.SetActive(false);
			if(moreTips != null){
				moreTips.SetActive(true);
			}
			if(spawnerButtons != null){
				spawnerButtons.SetActive(true);
			}
			if(mouseHint != null){
				mouseHint.SetActive(true);
			}
			camh.target = true;
			camh.cameraTarget = GameObject.Find("Battering Ram");
			audio.loop = true;
			audio.clip = battleMusic;
			audio.volume = 0.3f;
			audio.Play ();
		}
		
		// Restores the budget that StartButton recorded and clears redTeamPlacing, so the next
		// placements use the non-red prefabs with the same points.
		if (unitGroup == "finish") {
			unitPoints = startingUnitPoints;
			redTeamPlacing = false;
			UpdateUI ();
			finishButton.SetActive (false);
			attackButton.SetActive (true);
			camh.cameraTarget = camh.dov;
			camh.moveToPoint = point1;
			
			target = false;
		}
		
	}
	
	public void RestartLevel () {
		Application.LoadLevel (Application.loadedLevel);
	}
	
	public void battleWon(){
		fireWork1.SetActive (true);
		fireWork2.SetActive (true);
		youWin.SetActive (true);
		thanks.SetActive (true);
		// 16 s leaves the win screen up until the timer reaches the window between 8 and 7 and
		// loads "Map".
		timer = 16;
	}
	
	public void battleLost(){
		gameOver.SetActive (true);
		timer = 6;
	}
	
	public void redTeamWins(){
		timer = 6;
		redWins.SetActive (true);
	}
	
	public void blueTeamWins(){
		timer = 6;
		blueWins.SetActive (true);
	}
	
	public void UnitPointsUp () {
		// The check is on the old value, so from 780 a step gives 830. Starting from multiples of
		// 50, the pool stays between 50 and 800.
		if (unitPoints < 800) {
			unitPoints += 50;
			UpdateUI ();
		}
	}
	
	public void UnitPointsDown () {
		if (unitPoints > 50) {
			unitPoints -= 50;
			UpdateUI ();
		}
	}
	
	public void StartButton (){
		freeModeWindow.SetActive (false);
		finishButton.SetActive (true);
		bottomBar.SetActive (true);
		startingUnitPoints = unitPoints;
	}
	
	public void UpdateUI () {
		
		// Clamping keeps the labels and Update's zero tests from ever seeing a negative pool after
		// a cost larger than the balance.
		if (unitPoints < 0) {
			unitPoints = 0;
		}
		
		if (machinePoints < 0) {
			machinePoints = 0;
		}
		machinePointText.text = "Machine Points: " + machinePoints.ToString ();
		unitPointText.text = "Unit Points: " + unitPoints.ToString ();
		currentlySpawning.text = "Spawning: " + unit;
		
		// The second label is optional and skipped when it is unassigned.
		if(unitPointText2 != null){
			unitPointText2.text = "Unit Points: " + unitPoints.ToString ();
		}
	}
	
	
}
