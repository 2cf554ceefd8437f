using UnityEngine;

/// <summary>
/// Carries the chosen mission from the map through the "TelsarelGames" title card, then loads it.
/// </summary>
public class ControlScript : MonoBehaviour {

	public string level = "";

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void Update () {
		// Cleared once loaded, so a later visit to the map starts clean.
		if (Application.loadedLevelName == "TelsarelGames" && level != string.Empty) {
			Application.LoadLevel(level);
			level = string.Empty;
		}
	}
}
