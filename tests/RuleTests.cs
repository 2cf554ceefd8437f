/*
 * Pins down the rules the job tests rest on: where ghosts may be placed, refunds, the locked
 * mission, target range, machine collapse, damage, target search, tower wins, free-mode archers
 * and the red spawner's choice. Each test starts from Play.Level and checks state after scripted
 * commands. Some switch off the tent, spawner or towers, or fix health and positions, so that only
 * one rule is tested.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules that the jobs rest on, related cases together.</summary>
public class RuleTests
{
    /// <summary>
    /// Knights at z -30 and a catapult at x 0, z -10 are outside their zones, so neither is placed
    /// and both budgets stay full; the catapult ghost stays in hand until 'click 1' drops it.
    /// </summary>
    [Fact]
    public void GhostsPlaceOnlyInsideTheirOwnZoneAndOffAnotherGroup()
    {
        var hud = Level("Siege");
        Place("knight", 0, -30);
        Place("catapult", 0, -10);
        Assert.Empty(All<Knight>());
        Assert.Single(All<Catapult>());
        Assert.Equal(300, hud.unitPoints);
        Assert.Equal(20, hud.machinePoints);
        Do("click 1", "wait 0.1");
        Place("knight", 0, -10);
        // An archer group aimed at the spot the knights now hold is refused.
        Place("archer", 0, -10);
        Assert.Empty(All<Archer>());
        Assert.Equal(200, hud.unitPoints);

        hud = Level("FreeMode");
        Do("press Main Camera: StartButton");
        // In FreeMode red knights go at z 0 and red horsemen at z 24; neither group is placed in
        // the other's zone, and the horse group brings 5 units.
        Place("knight", 20, 24);
        Assert.Empty(Teams.redTeam);
        Place("horse", 20, 0);
        Assert.Empty(Teams.redTeam);
        Place("horse", 20, 24);
        Assert.Equal(5, Teams.redTeam.Count);
    }

    /// <summary>
    /// A held ghost vanishes once the budget drops to 0, choosing archers replaces held knights,
    /// and 'click 1' cancels an unplaced ghost without charge.
    /// </summary>
    [Fact]
    public void CancellingRefundsOnlyAPlacedGroup()
    {
        var hud = Level("FreeMode");
        Do("press Main Camera: StartButton", "press Main Camera: SpawnGroup knight", "wait 0.1");
        hud.unitPoints = 0;
        Do("wait 0.3");
        Assert.Null(Find("Red Knights Ghost"));
        Assert.False(hud.movingGroup);

        hud.unitPoints = 300;
        Do("press Main Camera: SpawnGroup knight", "wait 0.1", "press Main Camera: SpawnGroup archer", "wait 0.1");
        Assert.Null(Find("Red Knights Ghost"));
        Do("click 1", "wait 0.1");
        Assert.Null(Find("Red Archers Ghost"));
        Assert.Equal(300, hud.unitPoints);

        Place("knight", 20, 0);
        Do("wait 0.2");
        Assert.False(hud.movingGroup);
        var ghost = Find("Red Knights Ghost").GetComponent<EnemyGroupControl>();
        // Destroyor moved onto a placed group picks it up again; set down at x 20, z 9, it stands
        // at (21, 0, 9), and Deleater then deletes it with a full refund.
        Do("move Destroyor: 20 0", "wait 0.1");
        Assert.True(ghost.active && hud.movingGroup);
        Do("aim 20 9", "wait 0.2", "click", "wait 0.3");
        Assert.Equal(new Vector3(21, 0, 9), ghost.transform.position);
        Assert.False(ghost.active || hud.movingGroup);
        Do("move Deleater: 20 9", "wait 0.1");
        Assert.True(ghost == null);
        Assert.Equal(300, hud.unitPoints);
        Assert.Empty(Teams.redTeam);
        Assert.Equal(0, hud.redTeamInfluence);

        // A group just placed, by any ghost script, can be picked up at once; the riders that
        // the red horsemen's group carries go with its refund.
        Place("horse", 20, 24);
        Do("wait 0.2", "move Destroyor: 20 24", "wait 0.1");
        Assert.True(Find("Red Horsemen Ghost").GetComponent<GroupControlRed>().active);
        Do("click 1", "wait 0.1");
        Assert.Equal(300, hud.unitPoints);
        Assert.Empty(Teams.redTeam);
        Do("press Main Camera: SpawnGroup finish", "wait 2");
        Place("knight", -20, 0);
        Do("wait 0.2", "move Destroyor: -20 0", "wait 0.1");
        Assert.True(Find("Knights Ghost").GetComponent<GroupControl>().active);
    }

    /// <summary>
    /// The locked mission still turns opaque when aimed at, but the click neither loads a level nor
    /// sets the control's level field.
    /// </summary>
    [Fact]
    public void TheLockedMissionHighlightsButIgnoresClicks()
    {
        Level("Map");
        Do("aim 10 0", "wait 0.1", "click", "wait 0.2");
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Equal(1f, Find("Mission Locked").GetComponent<MissionSelect>().render.material.color.a);
        Assert.Equal("", GameObject.Find("Control").GetComponent<ControlScript>().level);
    }

    /// <summary>
    /// At x 130, z -60, out of range, the click leaves the marker active and the catapult idle.
    /// </summary>
    [Fact]
    public void TheTargetMarkerCannotBePlacedOutsideTheRange()
    {
        Level("Siege");
        Place("catapult", -6, -24);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1", "press Target: Activate false", "aim 130 -60", "wait 0.2", "click", "wait 0.1");
        var catapult = All<Catapult>().Single(c => !c.batteringRam);
        Assert.True(Find("Target").GetComponent<Target>().active);
        Assert.False(catapult.firing);
        Do("click 1", "wait 0.1");
        Assert.Null(Find("Target"));
        Assert.Equal(0, Count("Range"));
    }

    /// <summary>
    /// A catapult at health 0 returns its 10 points within 2 s, leaves the blue team and turns on
    /// physics for its parts; after it is gone the points are not returned again. The ram at 0
    /// explodes once, ends the game and returns nothing.
    /// </summary>
    [Fact]
    public void MachinesCollapseOnceAndOnlyTheCatapultRefunds()
    {
        var hud = Level("Siege");
        Place("catapult", -6, -24);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        var catapult = All<Catapult>().Single(c => !c.batteringRam);
        catapult.currentHealth = 0;
        Do("wait 2");
        Assert.Equal(20, hud.machinePoints);
        Assert.DoesNotContain(catapult.gameObject, Teams.blueTeam);
        Assert.False(catapult.GetComponentInChildren<Rigidbody>().isKinematic);
        Do("wait 4");
        Assert.True(catapult == null);
        Assert.Equal(20, hud.machinePoints);

        var ram = GameObject.Find("Battering Ram").GetComponent<Catapult>();
        ram.currentHealth = 0;
        Do("wait 0.1");
        Assert.Equal(1, Count("Explosion"));
        Assert.True(hud.gameOver.activeSelf);
        Assert.Equal(20, hud.machinePoints);
    }

    /// <summary>
    /// Four red units stand 10 apart at z -40, each with a projectile dropped one unit above it; an
    /// arrow only lowers the tower's health to 4760 to 4820, while a rock brings the count to 1.
    /// </summary>
    [Fact]
    public void ArrowsAndRocksKillUnitsButOnlyARockFellsATower()
    {
        var hud = Level("Siege");
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        var knight = Spawn("Red Knight", new Vector3(0, 0, -40));
        var rider = Spawn("Red Horseman", new Vector3(10, 0, -40));
        var struck = Spawn("Red Knight", new Vector3(20, 0, -40));
        var archer = Spawn("Red Archer", new Vector3(30, 0, -40));
        var marcher = Spawn("Red Knight", new Vector3(90, 0, 0));
        Do("wait 0.1");
        Assert.Equal("Battering Ram", marcher.GetComponent<Knight>().mytarget.name);
        Spawn("Arrow", new Vector3(0, 1, -40));
        Spawn("Arrow", new Vector3(10, 1, -40));
        Spawn("Catapult Rock", new Vector3(20, 1, -40));
        Spawn("Arrow", new Vector3(30, 1, -40));
        Do("wait 0.1");
        Assert.True(knight == null && rider == null && struck == null && archer == null);

        var tower = GameObject.Find("SiegeTower").GetComponent<SiegeTower>();
        Spawn("Arrow", tower.transform.position + new Vector3(0, 5, 0));
        Do("wait 0.1");
        Assert.InRange(tower.currentHealth, 4760, 4820);
        Spawn("Catapult Rock", tower.transform.position + new Vector3(0, 5, 0));
        Do("wait 0.1");
        Assert.Equal(1, hud.siegeTowerNumber);
        Assert.False(hud.youWin.activeSelf);
    }

    [Fact]
    public void AFightingKnightStrikesTheEnemyItLastFound()
    {
        Level("Siege");
        GameObject.Find("Blue Tent").SetActive(false);
        GameObject.Find("Red Spawner").SetActive(false);
        foreach (var tower in All<SiegeTower>()) tower.gameObject.SetActive(false);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        var knight = Spawn("Knight", new Vector3(0, 0, -40)).GetComponent<Knight>();
        var first = Spawn("Red Knight", new Vector3(3, 0, -40)).GetComponent<Knight>();
        // Kinematic, with waypoints off and health at 100000, the pair stays in place and alive,
        // so only the choice of target is tested.
        first.GetComponent<Rigidbody>().isKinematic = true;
        foreach (var k in new[] { knight, first }) (k.moveToWayPoint, k.currentHealth) = (false, 100000);
        Do("wait 3");
        Assert.True(knight.fight && knight.mytarget == first.gameObject);
        first.transform.position = new Vector3(30, 0, -40);
        var second = Spawn("Red Knight", knight.transform.position);
        Do("wait 3");    // the search every 5 s has found the nearer second knight
        Assert.True(second == null || second.GetComponent<Knight>().currentHealth < 100);
        // After the switch, the first knight, now 30 units away, takes no more damage.
        float left = first.currentHealth;
        Do("wait 2");
        Assert.Equal(left, first.currentHealth);
    }

    [Fact]
    public void TwoMachinesAimedOnTheTowersPathsWinBeforeTheGateFalls()
    {
        var hud = Level("Siege");
        // Each marker is reached through its machine's path and aimed at one tower route, x 60, z
        // -30 and x 80, z 30.
        Place("catapult", -6, -27);
        Place("trebuchet", -6, -21);
        Do("press Main Camera: SpawnGroup attack", "wait 0.1");
        Do("press Catapult/Target: Activate false", "aim 60 -30", "wait 0.2", "click");
        Do("press Trebuchet/Target: Activate false", "aim 80 30", "wait 0.2", "click", "wait 0.1");
        Assert.All(All<Catapult>(), c => Assert.True(c.firing));
        // Within 25 s both towers fall and blue wins while the gate still has health.
        Do("wait 25");
        Assert.Equal(0, hud.siegeTowerNumber);
        Assert.True(hud.youWin.activeSelf);
        Assert.True(GameObject.Find("Battering Ram").GetComponent<Catapult>().gateHealth > 0);
    }

    [Fact]
    public void ArchersShootTheApproachingKnightsAndBlueWinsWhenRedIsGone()
    {
        var hud = Level("FreeMode");
        FreeModeArmies("archer");
        var blueMarker = Find("Archers Marker");
        // The starting gap lets the test show that the blue archers move more than a unit toward
        // the red knights within 3 s.
        float gap = Vector3.Distance(blueMarker.transform.position, Find("Red Knights Marker").transform.position);
        Do("wait 3");
        Assert.Equal(Find("Red Knights Marker"), blueMarker.GetComponent<GroupKnight>().mytarget);
        Assert.True(Vector3.Distance(blueMarker.transform.position, Find("Red Knights Marker").transform.position) < gap - 1);

        Do("press Main Camera: SpawnGroup attack");
        bool arrows = false;
        // Frames run until either banner shows, at most 3000, noting whether any Arrow appeared
        // along the way.
        for (int i = 0; i < 3000 && !hud.blueWins.activeSelf && !hud.redWins.activeSelf; i++) { Engine.Frame(); arrows |= Count("Arrow") > 0; }
        Assert.True(arrows);
        Assert.True(hud.blueWins.activeSelf);
        Assert.Equal(0, hud.redTeamInfluence);
        Assert.Equal(Teams.blueTeam.Count, hud.archerInfluence);
    }

    /// <summary>
    /// With the tent off and one knight and one archer group placed, red gets nothing for 4 s; once
    /// all archers are destroyed, at least three red knights or archers come within 12 s.
    /// </summary>
    [Fact]
    public void TheRedSpawnerCountersTheStrongestBlueTypeAndSpawnsNothingOnATie()
    {
        var hud = Level("Siege");
        GameObject.Find("Blue Tent").SetActive(false);
        Place("knight", 0, -6);
        Place("archer", 8, -14);
        Do("press Main Camera: SpawnGroup attack", "wait 4");
        Assert.Empty(Teams.redTeam);
        foreach (var archer in All<Archer>()) Object.Destroy(archer.gameObject);
        Do("wait 12");
        Assert.True(Teams.redTeam.Count >= 3);
        Assert.All(Teams.redTeam, u => Assert.Contains(u.name, new[] { "Red Knight", "Red Archer" }));
    }
}
