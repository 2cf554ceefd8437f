// The start: plays the engine's part. It builds the levels (Scenes.cs), loads "Map", then runs
// frames from typed commands, one a line, until the input ends or the game quits (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Begin();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>Registers the levels and loads "Map".</summary>
    public static void Begin()
    {
        Engine.Reset();
        Scenes.Register();
        Application.LoadLevel("Map");
        Engine.Frame();
    }

    public static void Do(string line)
    {
        string body = line.Split('#')[0].Trim();
        string[] w = body.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        int button = w.Length > 1 && int.TryParse(w[1], out int b) ? b : 0;
        switch (w[0])
        {
            case "wait": Frames(F(1), () => { }); break;
            case "axis": Frames(F(3), () => Input.SetAxis(w[1], F(2))); break;
            case "mouse": Input.mousePosition = new Vector3(F(1), F(2), 0); break;
            case "aim": Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(F(1), 0, F(2))); break;
            case "click": Input.PressMouse(button); Engine.Frame(); Input.ReleaseMouse(button); break;
            case "hold": Input.PressMouse(button); break;
            case "release": Input.ReleaseMouse(button); break;
            case "key": Input.PressKey(w[1]); Engine.Frame(); break;
            case "scroll": Input.SetAxis("Mouse ScrollWheel", F(1)); Engine.Frame(); break;
            case "press": Press(body.Substring(5)); break;
            case "move": Move(body.Substring(4, body.IndexOf(':') - 4).Trim(), new Vector3(F(w.Length - 2), 0, F(w.Length - 1))); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>Runs frames for that many seconds, doing what the player holds before each.</summary>
    static void Frames(float seconds, Action held)
    {
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0 && !Engine.quit; n--) { held(); Engine.Frame(); }
    }

    /// <summary>The object of that name in the level, even when inactive (prefabs left out); "PARENT/NAME" also names its parent.</summary>
    public static GameObject Find(string name)
    {
        string[] path = name.Split('/');
        return Engine.objects.FirstOrDefault(g => g.name == path[^1] && Root(g).name != "Prefabs"
            && (path.Length == 1 || g.transform.parent?.gameObject.name == path[0]));
    }

    static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

    /// <summary>A button press: "OBJECT: METHOD [ARG]" calls that public method during the next frame.</summary>
    static void Press(string spec)
    {
        int colon = spec.IndexOf(':');
        string[] call = spec.Substring(colon + 1).Trim().Split(' ', 2);
        object[] args = call.Length < 2 ? new object[0] : new object[] { call[1] == "true" ? true : call[1] == "false" ? false : call[1] };
        var g = Find(spec.Substring(0, colon).Trim());
        var script = g?.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(b => b.gameObject == g && b.GetType().GetMethod(call[0]) != null);
        if (script == null) { Console.WriteLine("nothing to press: " + spec.Trim()); return; }
        Engine.Frame(() => script.GetType().GetMethod(call[0]).Invoke(script, args));
    }

    /// <summary>A drag: puts the named object on a ground point.</summary>
    static void Move(string name, Vector3 at)
    {
        var g = Find(name);
        if (g == null) Console.WriteLine("nothing to move: " + name);
        else g.transform.position = at;
    }

    /// <summary>Prints what the player sees.</summary>
    public static void Show()
    {
        Console.WriteLine("== " + Application.loadedLevelName);
        var live = Engine.objects.Where(g => g.activeInHierarchy).ToList();
        foreach (var g in live)
        {
            if (g.GetComponent<Text>() is Text t && t.text != "") Console.WriteLine("  " + t.text);
            if (g.GetComponent<MissionSelect>() is MissionSelect m)
                Console.WriteLine($"  mission {g.name}: alpha {m.render.material.color.a}, text {(m.text.activeSelf ? "shown" : "hidden")}");
            if (g.GetComponent<ArrayScript>() is ArrayScript teams)
            {
                Console.WriteLine("  blue: " + Count(teams.blueTeam.Select(u => u.name)));
                Console.WriteLine("  red: " + Count(teams.redTeam.Select(u => u.name)));
            }
            if (g.GetComponent<Catapult>() is Catapult c)
                Console.WriteLine($"  {g.name}: health {c.currentHealth}" + (c.batteringRam ? $", gate {c.gateHealth}" : ""));
            if (g.GetComponent<SiegeTower>() is SiegeTower s) Console.WriteLine($"  {g.name} at {g.transform.position}: health {s.currentHealth}");
        }
        Console.WriteLine("  camera at " + Camera.main?.transform.position);
    }

    static string Count(System.Collections.Generic.IEnumerable<string> names) =>
        string.Join(", ", names.GroupBy(n => n).Select(n => n.Count() + " " + n.Key));
}
