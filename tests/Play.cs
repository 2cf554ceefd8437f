using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's levels with its own commands, the stand-in's input and frames.</summary>
static class Play
{
    public static HUD Level(string name)
    {
        Program.Begin();
        Random.InitState(7);
        if (name != "Map") { Application.LoadLevel(name); Engine.Frame(); }
        Engine.Frame();
        return Hud;
    }

    public static HUD Hud => GameObject.Find("Main Camera").GetComponent<HUD>();
    public static ArrayScript Teams => GameObject.Find("Main Camera").GetComponent<ArrayScript>();
    public static void Do(params string[] lines) { foreach (var line in lines) Program.Do(line); }
    public static GameObject Find(string name) => Program.Find(name);
    public static T[] All<T>() => Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
    public static int Count(string name) => Engine.objects.Count(g => g.name == name && g.activeInHierarchy);
    public static GameObject Spawn(string prefab, Vector3 at) =>
        (GameObject)Object.Instantiate(Engine.objects.First(g => g.name == prefab && g.transform.parent?.gameObject.name == "Prefabs"), at, Quaternion.identity);

    /// <summary>Places a group or machine through the HUD button, the mouse and a left click.</summary>
    public static void Place(string group, float x, float z) => Do("press Main Camera: SpawnGroup " + group, $"aim {x} {z}", "wait 0.2", "click", "wait 0.1");

    /// <summary>Red places a group of red knights, hands over, and blue places a group of its own.</summary>
    public static void FreeModeArmies(string blue)
    {
        Do("press Main Camera: StartButton");
        Place("knight", 20, 0);
        Do("press Main Camera: SpawnGroup finish", "wait 2");
        if (blue != null) Place(blue, -20, 0);
    }
}
