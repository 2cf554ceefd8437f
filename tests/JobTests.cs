using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test a job of ../shared/jobs.md, in its order.</summary>
public class JobTests
{
    /// <summary>
    /// On the map the siege mission turns opaque and shows its text while it is aimed at, and drops
    /// to half alpha with its text hidden once the aim moves away.
    /// </summary>
    [Fact]
    public void MissionSelectLoadsTheChosenLevelThroughTheTitleCard()
    {
        Level("Map");
        var siege = Find("Mission Siege").GetComponent<MissionSelect>();
        Do("aim -10 0", "wait 0.1");
        Assert.Equal(1f, siege.render.material.color.a);
        Assert.True(siege.text.activeSelf);
        Do("aim 30 -20", "wait 0.1");
        Assert.Equal(0.5f, siege.render.material.color.a);
        Assert.False(siege.text.activeSelf);

        // The rotation is saved first so the test can show that the hold and scroll turn the
        // camera by more than a degree and bring its field of view into 20 to 21.
        var camera = GameObject.Find("Main Camera");
        Quaternion before = camera.transform.rotation;
        Do("hold 1", "wait 1", "release 1", "scroll 0.1", "wait 1");
        Assert.True(Quaternion.Angle(before, camera.transform.rotation) > 1);
        Assert.InRange(camera.GetComponent<Camera>().fieldOfView, 20, 21);

        // The click loads the title card level first, and only after a further 0.1 s does Siege
        // replace it, leaving the control object's level field empty.
        Do("aim -10 0", "wait 0.1", "click");
        Assert.Equal("TelsarelGames", Application.loadedLevelName);
        Do("wait 0.1");
        Assert.Equal("Siege", Application.loadedLevelName);
        Assert.Equal("", GameObject.Find("Control").GetComponent<ControlScript>().level);
        // Escape in Siege leaves Engine.quit false, while after reloading Map the same key sets
        // it.
        Do("key escape");
        Assert.False(Engine.quit);
        Level("Map");
        Do("key escape");
        Assert.True(Engine.quit);
    }

    /// <summary>
    /// Each loop presses more times than the range needs, so the budget is shown to stop at 800 and
    /// at 50; one press up from 50 reaches 100, which Start keeps as startingUnitPoints.
    /// </summary>
    [Fact]
    public void FreeModeBudgetStepsBetween50And800AndStartRemembersIt()
    {
        var hud = Level("FreeMode");
        for (int i = 0; i < 20; i++) Do("press Main Camera: UnitPointsUp");
        Assert.Equal(800, hud.unitPoints);
        for (int i = 0; i < 20; i++) Do("press Main Camera: UnitPointsDown");
        Assert.Equal(50, hud.unitPoints);
        Do("press Main Camera: UnitPointsUp", "press Main Camera: StartButton");
        Assert.False(hud.freeModeWindow.activeSelf);
        Assert.True(hud.finishButton.activeSelf && hud.bottomBar.activeSelf);
        Assert.Equal(100, hud.startingUnitPoints);
    }

    /// <summary>
    /// Siege's unit zone accepts z -10 but not z -30, as the placeholder's material shows; the
    /// click spends 100 of the 300 points and leaves ten blue knights between z -16 and -4.
    /// </summary>
    [Fact]
    public void PlacingAGroupPaysAndLeavesRealUnitsInTheZone()
    {
        var hud = Level("Siege");
        Do("press Main Camera: SpawnGroup knight", "aim 0 -30", "wait 0.2");
        var ghost = Find("Knights Ghost");
        Assert.Equal(Find("Placeholder").GetComponent<UnitPlace>().matRed, Find("Placeholder").GetComponent<Renderer>().material);
        Do("aim 0 -10", "wait 0.2");
        Assert.Equal(Find("Placeholder").GetComponent<UnitPlace>().matBlue, Find("Placeholder").GetComponent<Renderer>().material);
        Do("click", "wait 0.1");
        Assert.Equal(200, hud.unitPoints);
        Assert.Equal(10, All<Knight>().Length);
        Assert.All(All<Knight>(), k => Assert.InRange(k.transform.position.z, -16, -4));
        Assert.Equal(10, Teams.blueTeam.Count(u => u.name == "Knight"));
        Assert.Equal(1, Count("Knights Marker"));
        Assert.Empty(All<UnitPlace>());
        Assert.Equal(0, Engine.errors);
    }

    /// <summary>
    /// Red's knight group at z 0 and horse group at z 24 together cost 200 of 300 and give 15
    /// units; finish then restores 300 for blue and moves DOV onto point1.
    /// </summary>
    [Fact]
    public void RedPlacesOnItsZonesThenFinishHandsBlueTheBudget()
    {
        var hud = Level("FreeMode");
        Do("press Main Camera: StartButton");
        Place("knight", 20, 0);
        Place("horse", 20, 24);
        Assert.Equal(100, hud.unitPoints);
        Assert.Equal(15, Teams.redTeam.Count);
        Do("press Main Camera: SpawnGroup finish", "wait 2");
        Assert.Equal(300, hud.unitPoints);
        Assert.False(hud.redTeamPlacing || hud.finishButton.activeSelf);
        Assert.True(hud.attackButton.activeSelf);
        Assert.True(Vector3.Distance(Find("DOV").transform.position, hud.point1.transform.position) < 0.1f);
        Place("knight", -20, 0);
        Assert.Equal(10, Teams.blueTeam.Count);
    }

    /// <summary>
    /// The filter skips the level's battering ram, which also carries a Catapult component; the
    /// placed catapult takes 10 of the 20 machine points.
    /// </summary>
    [Fact]
    public void PlacingAMachineOnTheMachineZoneCostsTenPoints()
    {
        var hud = Level("Siege");
        Place("catapult", -6, -24);
        Assert.Equal(10, hud.machinePoints);
        var catapult = Assert.Single(All<Catapult>(), c => !c.batteringRam);
        Assert.True(catapult.catapult);
        Assert.Equal("Machine Points: 10", hud.machinePointText.text);
    }

    /// <summary>
    /// Attack turns the battle HUD on at once; after 0.6 s the ghosts, markers and placeholders are
    /// gone and every knight has been unparented from its group.
    /// </summary>
    [Fact]
    public void AttackStartsTheBattle()
    {
        var hud = Level("Siege");
        Place("knight", 0, -10);
        Do("press Main Camera: SpawnGroup attack");
        Assert.True(hud.battle && hud.moreTips.activeSelf && hud.spawnerButtons.activeSelf && hud.mouseHint.activeSelf);
        Assert.False(hud.tip5.activeSelf || hud.tip6.activeSelf);
        Do("wait 0.6");
        Assert.Null(Find("Knights Ghost"));
        Assert.Null(Find("Knights Marker"));
        Assert.Empty(All<UnitPlace>());
        Assert.All(All<Knight>(), k => Assert.Null(k.transform.parent));
        // The camera follows the ram at an exact offset of (-10, 10, 10).
        var control = GameObject.Find("Main Camera").GetComponent<CameraControl>();
        Assert.Equal(GameObject.Find("Battering Ram"), control.cameraTarget);
        Assert.Equal(new Vector3(-10, 10, 10), control.transform.position - control.cameraTarget.transform.position);
        Assert.Equal(hud.battleMusic, GameObject.Find("Main Camera").GetComponent<AudioSource>().played.Last());
    }

    /// <summary>
    /// With the tent, the spawner and the towers off, only the placed knights and one red knight
    /// take part, so the final counts come from this fight alone.
    /// </summary>
    [Fact]
    public void UnitsMarchThenFightAndLeaveCorpses()
    {
        var hud = Level("Siege");
        GameObject.Find("Blue Tent").SetActive(false);
        GameObject.Find("Red Spawner").SetActive(false);
        foreach (var tower in All<SiegeTower>()) tower.gameObject.SetActive(false);
        Place("knight", 0, -10);
        var red = Spawn("Red Knight", new Vector3(100, 0, 0));
        // The red knight, spawned at x 100, heads for WayPoint while the blue knights head for
        // Point.
        Do("press Main Camera: SpawnGroup attack", "wait 1");
        Assert.All(All<Knight>().Where(k => k.name == "Knight"), k => Assert.Equal("Point", k.mytarget.name));
        Assert.Equal("WayPoint", red.GetComponent<Knight>().mytarget.name);
        Do("wait 45");
        Assert.True(red == null);
        Assert.Empty(Teams.redTeam);
        Assert.Equal(1, Count("Red Knight Dead"));
        Assert.True(Count("Blood Splatter") >= 1);
        Assert.Equal(Teams.blueTeam.Count - 1, hud.blueTeamInfluence);
        Assert.Equal(0, hud.redTeamInfluence);
    }

    [Fact]
    public void AMachineAimedThroughItsHintTurnsAndFiresRocksAtTheTarget()
    {
        var hud = Level("Siege");
        Place("catapult", -6, -24);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        var catapult = All<Catapult>().Single(c => !c.batteringRam);
        catapult.transform.position += Vector3.up;    // standing above its target's ground
        Assert.True(catapult.hintBox.activeSelf);
        Assert.Equal(1, Count("Range"));
        // Activating the marker and clicking at x 60, z -20 leaves it inactive, starts firing and
        // removes the Range object.
        Do("press Target: Activate false", "aim 60 -20", "wait 0.2", "click", "wait 0.1");
        var target = Find("Target");
        Assert.False(target.GetComponent<Target>().active);
        Assert.True(catapult.firing);
        Assert.Equal(0, Count("Range"));
        // Four seconds let the catapult turn until its forward matches the flat direction to the
        // target within 0.01.
        Do("wait 4");
        Vector3 aim = target.transform.position - catapult.transform.position;
        Assert.True(Vector3.Distance(catapult.transform.forward, new Vector3(aim.x, 0, aim.z).normalized) < 0.01f);
        GameObject impact = null;
        // Frames run one at a time, at most 400, until an Impact object exists; it has to land
        // within 6 units of the target.
        for (int i = 0; i < 400 && impact == null; i++) { Engine.Frame(); impact = GameObject.Find("Impact"); }
        Assert.True(Vector3.Distance(impact.transform.position, target.transform.position) < 6);
        var bar = Find("Ram Health").GetComponent<UnityEngine.UI.Image>();
        // At 2500 health the ram's bar has to read exactly 0.5 one short wait later.
        GameObject.Find("Battering Ram").GetComponent<Catapult>().currentHealth = 2500;
        Do("wait 0.1");
        Assert.Equal(0.5f, bar.fillAmount);
        Assert.Equal(0, Engine.errors);
    }

    /// <summary>
    /// Aimed at x 60, z -30, the ram reaches the gate within 7 s. Over the next 40 s it stays put
    /// and drops the gate to -1, which wins with one tower still counted, and 9 s later the map
    /// returns.
    /// </summary>
    [Fact]
    public void TheRamBreaksTheGateAndTheMapReturns()
    {
        var hud = Level("Siege");
        var ram = GameObject.Find("Battering Ram").GetComponent<Catapult>();
        Place("catapult", -6, -24);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1", "press Target: Activate false", "aim 60 -30", "wait 0.2", "click", "wait 7");
        Assert.True(Vector3.Distance(ram.transform.position, GameObject.Find("Gate").transform.position) <= 4.8f);
        Vector3 stop = ram.transform.position;
        Do("wait 40");
        Assert.Equal(1, hud.siegeTowerNumber);
        Assert.Equal(stop, ram.transform.position);
        Assert.Equal(-1, ram.gateHealth);
        Assert.True(Find("Gate Door").GetComponent<Animator>().GetBool("Open"));
        Assert.True(hud.youWin.activeSelf && hud.fireWork1.activeSelf);
        Assert.True(Find("Gate Health").GetComponent<UnityEngine.UI.Image>().fillAmount <= 0);
        Do("wait 9");
        Assert.Equal("Map", Application.loadedLevelName);
    }

    /// <summary>
    /// There is no game over at 25 s, but by 28 s the tower has passed x 45.6 and launched, and the
    /// loss reloads Siege within 5.5 s.
    /// </summary>
    [Fact]
    public void ATowerThatReachesTheWallLosesAndRestartsTheLevel()
    {
        var hud = Level("Siege");
        var tower = GameObject.Find("SiegeTower");
        Do("press Main Camera: SpawnGroup attack", "wait 25");
        Assert.False(hud.gameOver.activeSelf);
        Do("wait 3");
        Assert.True(tower.transform.position.x < 45.6f);
        Assert.True(tower.GetComponentInChildren<Animator>().GetBool("Launch"));
        Assert.True(hud.gameOver.activeSelf);
        Do("wait 5.5");
        Assert.Equal("Siege", Application.loadedLevelName);
        // The reload builds a new HUD, so Play.Hud is read again, and the tower is back at its
        // starting x of 100.
        Assert.False(Play.Hud.battle);
        Assert.Equal(100, GameObject.Find("SiegeTower").transform.position.x);
    }

    /// <summary>
    /// Without placements the tent sends two knights within 2.5 s; key 1 and the horse spawner
    /// button each switch its unit type, and the switch is confirmed by one new unit of that type.
    /// </summary>
    [Fact]
    public void TheTentSendsTheChosenTypeAndTheSpawnerCountersIt()
    {
        var hud = Level("Siege");
        Do("press Main Camera: SpawnGroup attack", "wait 2.5");
        Assert.Equal(2, All<Knight>().Count(k => k.name == "Knight"));
        Do("wait 10");
        Assert.True(Teams.redTeam.Count > 1);
        Assert.DoesNotContain(Teams.redTeam, u => u.name == "Red Horseman");
        Do("key 1", "wait 2");
        Assert.Equal("Spawning: archer", hud.currentlySpawning.text);
        Assert.Single(All<Archer>(), a => a.name == "Archer");
        Do("press Main Camera: SpawnGroup horseSpawner", "wait 2");
        Assert.Single(All<HorseMan>(), h => h.name == "Horseman");
    }

    /// <summary>
    /// Three placements use up all 300 unit points, which hides tip5 and shows tip6, and the group
    /// sign turns to face the camera.
    /// </summary>
    [Fact]
    public void CameraAndHudFollowThePlayer()
    {
        var hud = Level("Siege");
        var camera = GameObject.Find("Main Camera");
        Assert.Equal("Machine Points: 20", hud.machinePointText.text);
        Assert.Equal("Unit Points: 300", hud.unitPointText.text);
        Assert.Equal("Spawning: knight", hud.currentlySpawning.text);
        Place("knight", 0, -6);
        Place("horse", -8, -14);
        Place("archer", 8, -14);
        Assert.Equal(0, hud.unitPoints);
        Assert.False(hud.tip5.activeSelf);
        Assert.True(hud.tip6.activeSelf);
        var marker = Find("Knights Marker Sign");
        Assert.True(Vector3.Distance(marker.transform.forward, -camera.transform.forward) < 0.01f);

        // The height is compared to one decimal place, and the slider value catches up with it
        // within a second.
        Do("scroll 0.5", "wait 0.1");
        Assert.Equal(5, camera.transform.position.y, 1);
        Do("wait 1");
        Assert.Equal(5, hud.hSliderValue, 1);
        Vector3 before = camera.transform.position;
        // One Horizontal step moves the camera more than 19 units, and a frame later DOV sits at
        // the camera plus (5, -5, -5).
        Do("axis Horizontal 1 1");
        Assert.True(Vector3.Distance(before, camera.transform.position) > 19);
        Do("wait 0.1");
        Vector3 look = camera.transform.position + new Vector3(5, -5, -5);
        Assert.True(Vector3.Distance(look, Find("DOV").transform.position) < 0.01f);
        Do("mouse 300 200", "wait 0.1");
        Assert.Equal(new Vector3(300, 200, 0), Find("Cursor").transform.position);
        Assert.False(Cursor.visible);
    }

    /// <summary>
    /// With only red placed, attack shows the red banner within 0.1 s, and 5.5 s later FreeMode
    /// reloads with its setup window and no battle.
    /// </summary>
    [Fact]
    public void FreeModeEndsWithTheBannerOfTheSideLeftStanding()
    {
        var hud = Level("FreeMode");
        FreeModeArmies(null);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        Assert.True(hud.redWins.activeSelf);
        Assert.False(hud.blueWins.activeSelf);
        Do("wait 5.5");
        Assert.Equal("FreeMode", Application.loadedLevelName);
        Assert.True(Play.Hud.freeModeWindow.activeSelf && !Play.Hud.battle);
    }

    /// <summary>
    /// The arrow outlives the 2 s that remove the blood but is gone by 3.1 s, and its Destroyer
    /// then switches on the inactive object it was given.
    /// </summary>
    [Fact]
    public void CleanUpPiecesRemoveWhatTheyAreGiven()
    {
        var hud = Level("Siege");
        var arrow = Spawn("Arrow", new Vector3(0, 50, 0));
        var blood = Spawn("Blood", Vector3.zero);
        var off = new GameObject("Off");
        off.SetActive(false);
        (arrow.GetComponent<Destroyer>().destroy, arrow.GetComponent<Destroyer>().setToActive) = (true, off);
        Do("wait 2");
        Assert.True(arrow != null);
        Assert.True(blood == null);
        Do("wait 1.1");
        Assert.True(arrow == null);
        Assert.True(off.activeSelf);
        Place("catapult", -6, -24);
        var target = Find("Target");
        var deactivate = target.GetComponent<DeactivateScript>();
        // The target is forced on so that attack can be seen to hide it; 'Activate false' then
        // shows it, and 'Activate true' hides it and clears the DeactivateScript flag.
        target.SetActive(true);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        Assert.False(target.activeSelf);
        Do("press Target: Activate false", "wait 0.1");
        Assert.True(target.activeSelf);
        Do("press Target: Activate true", "wait 0.1");
        Assert.False(target.activeSelf || deactivate.on);
    }
}
