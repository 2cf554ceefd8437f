// Builds the game's levels in code, as the engine's editor would have: plain boxes and blank
// materials stand for all art, and clips are empty named clips. Prefabs live under the inactive
// "Prefabs" holder, so their clones are active roots.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each level builder fills the new level through Make and the helpers below. Battle resets the
/// static holders it shares with them before they are used.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set only by Battle. Prefab needs prefabs and a Label without a parent needs canvas, so both
    /// must exist before those helpers run.
    /// </summary>
    static GameObject prefabs, canvas;
    /// <summary>
    /// Team materials, made anew by each Battle and handed to units, placeholders and targets.
    /// </summary>
    static Material blue, red;

    public static void Register()
    {
        // Each name is paired with the builder that runs when that level loads.
        Level("Map", Map);
        Level("TelsarelGames", () => Camera(Vector3.zero, 60));
        Level("Siege", () => Battle(false));
        Level("FreeMode", () => Battle(true));
    }

    /// <summary>
    /// Prints the level name before building, so the transcript shows each load.
    /// </summary>
    static void Level(string name, Action build) => Engine.AddLevel(name, () => { Console.WriteLine("level: " + name); build(); });

    /// <summary>
    /// A child's point is taken relative to its parent and turned into a world position: parent at
    /// (100,0,-30) and at (0,8,0) give (100,8,-30).
    /// </summary>
    static GameObject Make(string name, Vector3 at, GameObject parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) { g.transform.parent = parent.transform; at += parent.transform.position; }
        g.transform.position = at;
        return g;
    }

    /// <summary>
    /// Every prefab sits at the origin under the inactive holder, so it stays inactive while its
    /// clones come out as active roots.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged") => Make(name, Vector3.zero, prefabs, tag);

    /// <summary>
    /// lift raises the box centre. A box 2 high with lift 1 spans y 0 to 2, standing on the
    /// object's origin instead of half below it.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false, float lift = 0)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = size; box.isTrigger = trigger; box.center = new Vector3(0, lift, 0);
        return box;
    }

    static Rigidbody Body(GameObject g, float mass, float drag, bool gravity, bool kinematic = false)
    {
        var rb = g.AddComponent<Rigidbody>();
        rb.mass = mass; rb.drag = drag; rb.useGravity = gravity; rb.isKinematic = kinematic;
        return rb;
    }

    /// <summary>
    /// Without a given material each renderer gets its own new one, so recolouring one object
    /// leaves the rest as they are.
    /// </summary>
    static Renderer Look(GameObject g, Material material = null)
    {
        var r = g.AddComponent<Renderer>();
        r.material = material ?? new Material();
        return r;
    }

    static GameObject Effect(string name, float duration)
    {
        var g = Prefab(name);
        g.AddComponent<ParticleSystem>().duration = duration;
        g.AddComponent<ParticleDestroy>();
        return g;
    }

    /// <summary>
    /// The parent defaults to canvas. Inactive labels are made here and can be switched on later.
    /// </summary>
    static GameObject Label(string name, string words, bool shown = true, GameObject parent = null)
    {
        var g = Make(name, Vector3.zero, parent ?? canvas);
        g.AddComponent<Text>().text = words;
        g.SetActive(shown);
        return g;
    }

    /// <summary>
    /// The camera sits at lookAt + (-10,10,10) and faces along (10,-10,-10), exactly back at
    /// lookAt. Its tag is what makes it Camera.main.
    /// </summary>
    static GameObject Camera(Vector3 lookAt, float fieldOfView)
    {
        var cam = Make("Main Camera", lookAt + new Vector3(-10, 10, 10), null, "MainCamera");
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(10, -10, -10));
        cam.AddComponent<Camera>().fieldOfView = fieldOfView;
        return cam;
    }

    /// <summary>
    /// A 400-wide slab centred on y = -1 with height 2, so the ground surface is y = 0.
    /// </summary>
    static void Terrain() => Box(Make("Terrain", new Vector3(50, -1, 0)), new Vector3(400, 2, 400));

    /// <summary>
    /// The zone is named and tagged the same, with a trigger box only. Units find it by tag.
    /// </summary>
    static GameObject Zone(string tag, Vector3 at, Vector3 size)
    {
        var g = Make(tag, at, null, tag);
        Box(g, size, true);
        return g;
    }

    /// <summary>
    /// The map camera is built here rather than by Camera, so it sits straight above and behind the
    /// origin with a narrower view of 25.
    /// </summary>
    static void Map()
    {
        var cam = Make("Main Camera", new Vector3(0, 40, -40), null, "MainCamera");
        cam.transform.rotation = Quaternion.LookRotation(new Vector3(0, -40, 40));
        cam.AddComponent<Camera>().fieldOfView = 25;
        var mapCam = cam.AddComponent<MapCam>();
        mapCam.fovValue = 25; mapCam.rotationSpeed = 2;
        Make("Control", Vector3.zero).AddComponent<ControlScript>();
        Terrain();
        Mission("Siege", -10, "Siege: break the gate before the towers reach the wall");
        Mission("FreeMode", 0, "Free mode: red places, then blue, last side standing wins");
        Mission("", 10, "Locked");
    }

    /// <summary>
    /// An empty level name gives "Mission Locked". The mission's text is a hidden child label, not
    /// on the canvas.
    /// </summary>
    static void Mission(string level, float x, string words)
    {
        var g = Make("Mission " + (level == "" ? "Locked" : level), new Vector3(x, 1, 0));
        Box(g, new Vector3(6, 2, 6));
        var mission = g.AddComponent<MissionSelect>();
        mission.level = level;
        mission.render = Look(g);
        mission.color = new Color(1, 1, 1, 1);
        mission.text = Label(g.name + " Text", words, false, g);
    }

    /// <summary>
    /// Siege and FreeMode share this builder, and free picks the parts that differ.
    /// </summary>
    static void Battle(bool free)
    {
        prefabs = Make("Prefabs", Vector3.zero);
        // Deactivating the holder keeps every Prefab below it out of play.
        prefabs.SetActive(false);
        blue = new Material { color = new Color(0, 0, 1, 1) };
        red = new Material { color = new Color(1, 0, 0, 1) };

        var cam = Camera(free ? new Vector3(20, 0, 0) : new Vector3(0, 0, -10), 60);
        cam.AddComponent<AudioSource>();
        var hud = cam.AddComponent<HUD>();
        // Archer and the other units look up "Main Camera" for HUD and ArrayScript, so both must
        // sit on this object.
        cam.AddComponent<ArrayScript>();
        var control = cam.AddComponent<CameraControl>();
        control.dov = Make("DOV", Vector3.zero);
        control.dov.AddComponent<DovTransform>();
        Terrain();

        // The canvas must exist before the first Label or Bar, which default to it as parent.
        canvas = Make("Canvas", Vector3.zero);
        Make("Cursor", Vector3.zero, canvas).AddComponent<CursorScript>();
        hud.machinePointText = Label("Machine Points", "").GetComponent<Text>();
        hud.unitPointText = Label("Unit Points", "").GetComponent<Text>();
        hud.currentlySpawning = Label("Spawning", "").GetComponent<Text>();
        hud.tip5 = Label("Tip Units", "Place your unit groups inside the blue zone");
        hud.tip6 = Label("Tip Machines", "Place your machines inside the machine zone");
        hud.tipAttack = Label("Tip Attack", "Press attack", false);
        hud.moreTips = Label("More Tips", "Click a machine's hint to aim it", false);
        hud.mouseHint = Label("Mouse Hint", "Left click places the target, right click cancels it", false);
        hud.spawnerButtons = Label("Spawner Buttons", "Tent spawns: 1 archer, 2 knight, 3 horseman", false);
        hud.freeModeWindow = Label("Free Mode Window", "Choose each side's budget", free);
        // As a child of the free-mode window it is visible only when that window is, which happens
        // only in free mode.
        hud.unitPointText2 = Label("Budget", "", true, hud.freeModeWindow).GetComponent<Text>();
        hud.finishButton = Label("Finish Button", "Finish", false);
        // The attack button and bottom bar start visible only in the siege; free mode shows the
        // budget window instead.
        hud.attackButton = Label("Attack Button", "Attack", !free);
        hud.bottomBar = Label("Bottom Bar", "Knights  Archers  Horsemen  Catapult  Trebuchet  Ballista", !free);
        hud.gameOver = Label("Game Over", "Game over", false);
        hud.youWin = Label("You Win", "You win!", false);
        hud.thanks = Label("Thanks", "Thanks for playing", false);
        hud.redWins = Label("Red Wins", "Red team wins!", false);
        hud.blueWins = Label("Blue Wins", "Blue team wins!", false);
        hud.fireWork1 = Label("Firework 1", "*", false);
        hud.fireWork2 = Label("Firework 2", "*", false);
        hud.selectionMusic = new AudioClip("Selection Music");
        hud.battleMusic = new AudioClip("Battle Music");
        hud.redTeamPlacing = free;
        hud.unitPoints = 300;
        // Free mode gets no machine points. The siege gets 20 against a cost of 10 per machine
        // ghost.
        hud.machinePoints = free ? 0 : 20;

        // Soldier reads these statics, so they must be set before any unit is built.
        blood = Effect("Blood", 0.5f);
        splatter = Prefab("Blood Splatter");
        // Its "Arrow" tag is what units check for on collision. The Destroyer removes it after 3.
        arrow = Prefab("Arrow", "Arrow");
        Body(arrow, 0.1f, 0, true);
        Box(arrow, new Vector3(0.4f, 0.4f, 0.4f));
        arrow.AddComponent<Destroyer>().timeAmount = 3;
        // Prefab units at the origin, used as templates by placeholders, tent and spawner.
        GameObject knight = Soldier("Knight", "BlueTeam", null, Vector3.zero), archer = Soldier("Archer", "BlueTeam", null, Vector3.zero), horse = Soldier("Horseman", "BlueTeam", null, Vector3.zero);
        GameObject redKnight = Soldier("Knight", "RedTeam", null, Vector3.zero), redArcher = Soldier("Archer", "RedTeam", null, Vector3.zero), redHorse = Soldier("Horseman", "RedTeam", null, Vector3.zero);
        var placed = new AudioClip("Unit Place");

        // A blue ghost: a group of units, or a machine that costs machine points.
        GameObject Blue(string name, int count, GameObject unit, float machineCost) => Ghost<GroupControl>(name + " Ghost", count, c =>
        {
            (c.machine, c.machineAmount, c.influenceAmount, c.unitPlace) = (machineCost > 0, machineCost, machineCost > 0 ? 0 : 100, placed);
            // Blue groups get "BlueGroup" in free mode and "Group" in the siege. Only non-"Group"
            // markers get a body and GroupKnight.
            c.group = Marker(name + " Marker", free ? "BlueGroup" : "Group");
        }, p => Place<UnitPlace>(p, unit));
        // 10 units fill two rows of 5; the horsemen's 5 fill a single row.
        hud.knights5x2 = Blue("Knights", 10, knight, 0);
        hud.archers5x2 = Blue("Archers", 10, archer, 0);
        hud.horses5x1 = Blue("Horsemen", 5, horse, 0);

        if (free)
        {
            hud.redknights5x2 = Ghost<EnemyGroupControl>("Red Knights Ghost", 10, c => { c.influenceAmount = 100; c.group = Marker("Red Knights Marker", "RedGroup"); c.unitPlace = placed; }, p => Place<EnemyGroup>(p, redKnight));
            hud.redarchers5x2 = Ghost<EnemyGroupControl>("Red Archers Ghost", 10, c => { c.influenceAmount = 100; c.group = Marker("Red Archers Marker", "RedGroup"); c.unitPlace = placed; }, p => Place<EnemyGroup>(p, redArcher));
            // This ghost has no placeholders: its group carries the riders themselves.
            var riders = Marker("Red Horsemen Marker", "RedGroup");
            // Riders sit at x = -3, -1.5, 0, 1.5, 3 inside their marker.
            for (int i = 0; i < 5; i++) Soldier("Horseman", "RedTeam", riders, new Vector3((i - 2) * 1.5f, 0, 0));
            // With count 0 the placeholder loop never runs, so the null place action is never
            // called.
            hud.redhorses5x1 = Ghost<GroupControlRed>("Red Horsemen Ghost", 0, c => { c.influenceAmount = 100; c.group = riders; c.unitPlace = placed; }, null);
            Zone("UnitMap", new Vector3(-20, 0, 0), new Vector3(16, 2, 24));
            Zone("RedUnitMap", new Vector3(20, 0, 0), new Vector3(16, 2, 24));
            Zone("BlueUnitMap", new Vector3(20, 0, 24), new Vector3(16, 2, 16));
            Zone("Deleater", new Vector3(0, 0, 60), new Vector3(6, 2, 6));
            Zone("Destroyor", new Vector3(0, 0, -60), new Vector3(6, 2, 6));
            hud.point1 = Make("point1", new Vector3(-20, 0, 0));
            // Free mode stops here and gets none of the siege's machines, gate, towers or
            // spawners.
            return;
        }

        var explosion = Effect("Explosion", 2);
        var range = Prefab("Range", "Range");
        // A trigger 240 wide with a renderer, shared by all three machines as their range.
        Box(range, new Vector3(240, 6, 240), true);
        Look(range);
        // Each rock's mass is the one with which Catapult.Launch's forces bring the shot down on its target.
        hud.catapult = Blue("Catapult", 1, Machine("Catapult", c => c.catapult = true, 5, explosion, range), 10);
        hud.trebuchet = Blue("Trebuchet", 1, Machine("Trebuchet", c => c.trebuchet = true, 2.5f, explosion, range), 10);
        hud.ballista = Blue("Ballista", 1, Machine("Ballista", c => c.ballista = true, 175, explosion, range), 10);

        // Blue archers walk to "Point" at x = 60 and red archers to "WayPoint" at x = 90.
        Zone("UnitMap", new Vector3(0, 0, -10), new Vector3(24, 2, 12));
        Zone("MachineMap", new Vector3(-6, 0, -24), new Vector3(12, 2, 8));
        Zone("Point", new Vector3(60, 0, 0), new Vector3(8, 4, 30));
        Zone("WayPoint", new Vector3(90, 0, 0), new Vector3(8, 4, 30));
        hud.point1 = Make("point1", new Vector3(0, 0, -10));

        var gate = Make("Gate", new Vector3(40, 0, 0), null, "Gate");
        // A wall 8 high and 20 wide, lifted so it spans y 0 to 8 at x = 40.
        Box(gate, new Vector3(2, 8, 20), false, 4);
        Make("Gate Door", Vector3.zero, gate).AddComponent<Animator>();

        // The ram is a Catapult flagged as a battering ram, tagged BlueTeam and turned 90° to face
        // along x.
        var ram = Make("Battering Ram", new Vector3(-25, 0, 0), null, "BlueTeam");
        ram.transform.rotation = Quaternion.Euler(0, 90, 0);
        var ramScript = ram.AddComponent<Catapult>();
        ramScript.batteringRam = true;
        ramScript.bc = Box(ram, new Vector3(6, 2, 3), false, 1);
        ramScript.explosion = explosion;
        ramScript.moveSpeed = 10;
        Make("Ram Model", Vector3.zero, ram).AddComponent<Animator>();

        // The first tower reaches its wall well before the ram can break the gate, the second only
        // after: a machine's rock on the first tower's path decides the siege.
        var tower = Tower(new Vector3(100, 0, -30), "Wall", 2);
        var tower2 = Tower(new Vector3(100, 0, 30), "Wall 2", 0.8f);

        // Both the ram bar and the gate bar track the ram; the gate flag selects which value is
        // shown.
        Bar("Ram Health", ram, b => { });
        Bar("Gate Health", ram, b => b.gate = true);
        Bar("Tower Health", tower, b => b.siegeTower = true);
        Bar("Tower 2 Health", tower2, b => b.siegeTower = true);

        // The tent makes blue prefab units and the spawner red ones, with the counts 15 and 10 and
        // the times 2 and 3 set below.
        var tent = Make("Blue Tent", new Vector3(-10, 0, -30)).AddComponent<TentSpawn>();
        (tent.archers, tent.knights, tent.horseman, tent.spawnBelow, tent.spawnTime) = (archer, knight, horse, 15, 2);
        var spawner = Make("Red Spawner", new Vector3(150, 0, 20)).AddComponent<EnemySpawnerScript>();
        (spawner.archers, spawner.knights, spawner.horseman, spawner.spawnBelow, spawner.spawnTime) = (redArcher, redKnight, redHorse, 10, 3);
    }

    /// <summary>A tower (named as Rock matches it) rolling toward a wall of its own at x = 40.</summary>
    static GameObject Tower(Vector3 at, string wall, float moveSpeed)
    {
        // Each tower must be named "SiegeTower". Its wall lies on the same z at x = 40, so both
        // towers roll 60 units.
        var tower = Make("SiegeTower", at);
        var towerScript = tower.AddComponent<SiegeTower>();
        // Height 10 with lift 5 spans y 0 to 10.
        Box(tower, new Vector3(4, 10, 4), false, 5);
        (towerScript.target, towerScript.moveSpeed) = (Make(wall, new Vector3(40, 0, at.z)), moveSpeed);
        Make("Tower Model", Vector3.zero, tower).AddComponent<Animator>();
        Body(Make("Tower Top", new Vector3(0, 8, 0), tower), 1, 0, true);
        towerScript.flames = Make("Flames", new Vector3(0, 3, 0), tower);
        towerScript.flames2 = Make("Flames 2", new Vector3(0, 6, 0), tower);
        towerScript.flames3 = Make("Flames 3", new Vector3(0, 9, 0), tower);
        // All three flame objects start hidden.
        foreach (var f in new[] { towerScript.flames, towerScript.flames2, towerScript.flames3 }) f.SetActive(false);
        return tower;
    }

    /// <summary>
    /// Each bar is an Image on the canvas. The set callback chooses what the HealthBar shows for
    /// its machine.
    /// </summary>
    static void Bar(string name, GameObject machine, Action<HealthBar> set)
    {
        var g = Make(name, Vector3.zero, canvas);
        g.AddComponent<Image>();
        var bar = g.AddComponent<HealthBar>();
        bar.machine = machine;
        set(bar);
    }

    /// <summary>
    /// Filled by Battle before Soldier runs.
    /// </summary>
    static GameObject blood, splatter, arrow;

    /// <summary>One unit of a kind ("Knight", "Archer" or "Horseman") for a team, as a prefab or inside a group.</summary>
    static GameObject Soldier(string kind, string team, GameObject parent, Vector3 at)
    {
        // Red units get a "Red " prefix, so "Knight" and "Red Knight" differ.
        string name = (team == "RedTeam" ? "Red " : "") + kind;
        // Without a group parent the unit becomes a prefab under the holder.
        var g = Make(name, at, parent ?? prefabs, team);
        // Horsemen weigh 20 with drag 5, other units 1 and 1; none use gravity.
        Body(g, kind == "Horseman" ? 20 : 1, kind == "Horseman" ? 5 : 1, false);
        var solid = Box(g, new Vector3(1, 2, 1), false, 1);
        // A larger trigger box around the solid one serves as the unit's reach; HorseMan gets both
        // as bc and cc.
        var reach = Box(g, new Vector3(1.6f, 2, 1.6f), true, 1);
        g.AddComponent<AudioSource>();
        Look(g, team == "RedTeam" ? red : blue);
        Make(name + " Model", Vector3.zero, g).AddComponent<Animator>();
        // Each kind and team gets its own corpse prefab.
        var dead = Prefab(name + " Dead");
        // One clip serves every impact slot that is filled.
        var impact = new AudioClip("Impact");
        if (kind == "Knight")
        {
            var k = g.AddComponent<Knight>();
            (k.blood, k.bloodSplatter, k.knightDead, k.moveToWayPoint, k.impact, k.impact2, k.impact3) = (blood, splatter, dead, true, impact, impact, impact);
        }
        if (kind == "Archer")
        {
            var a = g.AddComponent<Archer>();
            (a.blood, a.bloodSplatter, a.archerDead, a.moveToWayPoint, a.arrow, a.impact) = (blood, splatter, dead, true, arrow.GetComponent<Rigidbody>(), impact);
        }
        if (kind == "Horseman")
        {
            var h = g.AddComponent<HorseMan>();
            (h.blood, h.bloodSplatter, h.horsemanDead, h.moveToWayPoint, h.bc, h.cc, h.horse) = (blood, splatter, dead, true, solid, reach, impact);
        }
        return g;
    }

    static GameObject Marker(string name, string tag)
    {
        var g = Prefab(name, tag);
        // The same 8 × 2 × 4 trigger as a ghost, so a group covers the area its ghost showed.
        Box(g, new Vector3(8, 2, 4), true, 1);
        Look(g);
        g.AddComponent<UnitMap>();
        // The sign sits 3 above the marker and turns toward the camera.
        Make(name + " Sign", new Vector3(0, 3, 0), g).AddComponent<CameraFacingBillboard>();
        if (tag != "Group")
        {
            Body(g, 1, 1, false);
            g.AddComponent<GroupKnight>();
        }
        return g;
    }

    /// <summary>
    /// The ghost is a kinematic body: it is moved by code, not by forces.
    /// </summary>
    static GameObject Ghost<C>(string name, int count, Action<C> set, Action<GameObject> place) where C : MonoBehaviour, new()
    {
        var g = Prefab(name);
        Box(g, new Vector3(8, 2, 4), true, 1);
        Body(g, 1, 0, false, true);
        g.AddComponent<AudioSource>();
        set(g.AddComponent<C>());
        for (int i = 0; i < count; i++)
        {
            // Placeholders go in rows of 5 spaced 1.5: x runs -3 to 3. For counts over 5, i = 7
            // lands at x 0 and z 0.75, while the first row sits at z -0.75.
            var p = Make("Placeholder", new Vector3((i % 5 - 2) * 1.5f, 0, count > 5 ? (i / 5) * 1.5f - 0.75f : 0), g);
            Look(p, blue);
            place(p);
        }
        return g;
    }

    static void Place<P>(GameObject p, GameObject unit) where P : MonoBehaviour, new()
    {
        var place = p.AddComponent<P>();
        // Only UnitPlace and EnemyGroup get a unit and both materials; any other type is added
        // bare.
        if (place is UnitPlace u) (u.unit, u.matBlue, u.matRed) = (unit, blue, red);
        if (place is EnemyGroup e) (e.unit, e.matBlue, e.matRed) = (unit, blue, red);
    }

    static GameObject Machine(string name, Action<Catapult> type, float rockMass, GameObject explosion, GameObject range)
    {
        // Machines carry the BlueTeam tag, like the blue units they fight beside.
        var g = Prefab(name, "BlueTeam");
        var c = g.AddComponent<Catapult>();
        type(c);
        c.bc = Box(g, new Vector3(3, 2, 3), false, 1);
        Look(g);
        Make(name + " Model", Vector3.zero, g).AddComponent<Animator>();
        // The arm is a separate gravity body 2 above the machine.
        Body(Make(name + " Arm", new Vector3(0, 2, 0), g), 1, 0, true);
        // Its "Rock" tag is what units treat as a fatal hit.
        var rock = Prefab(name + " Rock", "Rock");
        Body(rock, rockMass, 0, true);
        Box(rock, Vector3.one);
        // Each machine's rock gets its own impact effect.
        rock.AddComponent<Rock>().impact = Effect("Impact", 1);
        (c.rock, c.damping, c.height, c.explosion, c.range) = (rock.GetComponent<Rigidbody>(), 60, 3, explosion, range);
        // The aim marker sits 6 ahead, hidden until aiming, and is a kinematic trigger so it
        // blocks nothing.
        var target = Make("Target", new Vector3(0, 0, 6), g);
        target.AddComponent<Target>().matRed = red;
        target.AddComponent<DeactivateScript>();
        Box(target, Vector3.one, true);
        Body(target, 1, 0, false, true);
        Look(target);
        target.SetActive(false);
        c.target = target;
        // The hint is a hidden label under the machine, not on the canvas.
        c.hintBox = Label("Hint", "Aim " + name, false, g);
        return g;
    }
}
