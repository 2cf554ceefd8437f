using UnityEngine;

public class UnitMap : MonoBehaviour {

	GameObject hud;
	HUD hudScript;
	// Use this for initialization
	void Start () 
	{
		hud = GameObject.Find("Main Camera");
		hudScript = hud.GetComponent<HUD>();

	}
	
	// Update is called once per frame
	void Update () {
		// A map-only marker, removed as soon as the battle starts.
		if (hudScript.battle == true)
		{
			Destroy(gameObject);
		}
	}
}
