using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The two team lists on "Main Camera". Units and machines add and remove themselves. In free mode
/// the first battle frame with one list empty hands the win to the other side, once.
/// </summary>
public class ArrayScript : MonoBehaviour
{
    public List<GameObject> blueTeam = new List<GameObject>();
    public List<GameObject> redTeam = new List<GameObject>();

    private HUD hudScript;
    private bool decided;

    void Start()
    {
        hudScript = GetComponent<HUD>();
    }

    void Update()
    {
        // startingUnitPoints is set only by the free-mode StartButton.
        if (hudScript.battle && hudScript.startingUnitPoints > 0 && !decided)
        {
            if (blueTeam.Count == 0)
            {
                hudScript.redTeamWins();
                decided = true;
            }
            else if (redTeam.Count == 0)
            {
                hudScript.blueTeamWins();
                decided = true;
            }
        }
    }
}
