/*
 * Plays the scenario and stage scenes through input fed to the host and checks what the player
 * sees and what reaches DataHolder. The areas covered are scenario text and commands, the map
 * built from its colours, the ship's controls, damage and time limits, and enemy attack timing.
 * Shots drives an enemy's attack directly and records when new bullet clones appear. Tests that
 * change process-wide state, such as the culture or a file in Resources, restore it in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    [Fact]
    public void ThePrologueWaitsForEachClickThenPlaysTheNextScenario()
    {
        Play("prologue");
        // The first message spans two lines joined by Environment.NewLine.
        var first = "ミク、起きて。" + Environment.NewLine + "外の様子がおかしいの。";
        Assert.True(RunUntil(() => ShownTexts().Contains(first), 3));
        Assert.Contains("エル", ShownTexts());
        Assert.Single(Clones("El"));
        Host.Run(2);
        // Without a click, the first message is still shown after two more seconds.
        Assert.Contains(first, ShownTexts());

        Click();
        Assert.True(RunUntil(() => ShownTexts().Contains("……ふぁ。なに、エル？"), 2));
        // ClickUntil clicks only while a message frame shows its waiting icon.
        Assert.True(ClickUntil(() => DataHolder.ScenarioName == "stage1", 10));
        Host.Frame();
        Assert.True(RunUntil(() => Find<NormalStageController>() != null, 1));
    }

    [Fact]
    public void ScenarioNumbersReadTheSameWhereACommaIsTheDecimalSign()
    {
        var saved = CultureInfo.CurrentCulture;
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        culture.NumberFormat.NumberGroupSeparator = ".";
        // A comma as the decimal sign would change how culture-dependent parsing reads numbers
        // such as 1.5.
        CultureInfo.CurrentCulture = culture;
        try
        {
            Play("prologue");
            Assert.True(RunUntil(() => ShownTexts().Contains("エル"), 3));
        }
        finally
        {
            // Restored even on failure, so later tests parse with the usual culture.
            CultureInfo.CurrentCulture = saved;
        }
    }

    [Fact]
    public void TheSkipButtonSkipsTheRestOfTheScenario()
    {
        Play("prologue");
        Assert.True(RunUntil(() => Find<UnityEngine.UI.Button>() != null, 1));
        ShownButton("スキップ").onClick.Invoke();
        Assert.True(RunUntil(() => DataHolder.ScenarioName == "stage1", 3));
    }

    [Fact]
    public void AnUnknownCommandGoesBackToTitle()
    {
        // The scenario file is written beside the test binaries under Resources and deleted
        // afterwards, whatever the outcome.
        var path = Path.Combine(AppContext.BaseDirectory, "Resources", "unknown_command.txt");
        // The second line holds a command that does not exist.
        File.WriteAllText(path, "ShowCenterText \"テスト\"\nDance 1\n");
        try
        {
            Play("unknown_command");
            Assert.True(RunUntil(() => SceneName == "Title", 1));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void AStageIsClearedByTouchingTheGoalSlowly()
    {
        PlayUntilGo<NormalStageController>("stage1");
        Assert.Contains("10", ShownTexts());
        var ship = Find<PlayerShip>();
        var body = ship.GetComponent<Rigidbody2D>();
        Vector2 goal = Find<Goal>().transform.position;
        var common = Find<StageCommonController>();

        // Drags toward the goal, easing off as the ship nears it; a world unit is 72 pixels.
        Host.Press(640, 360);
        Host.Frame();
        Assert.True(RunUntil(() =>
        {
            // The wanted velocity is 0.8 of the offset to the goal, capped at length 3. Thrust is
            // three times the gap between that and the current velocity. For example, with the
            // goal 10 units ahead and the ship at rest, the wanted speed is 3, the thrust is 9,
            // and the pointer moves 9 × 72 = 648 pixels from the centre.
            var toward = (goal - (Vector2)ship.transform.position) * 0.8f;
            var thrust = ((toward.magnitude > 3 ? toward / toward.magnitude * 3 : toward) - body.velocity) * 3;
            Host.Move(640 + thrust.x * 72, 360 + thrust.y * 72);
            return common.IsGoaled;
        }, 40));
        Host.Release();
        Host.Frame();

        Assert.Equal(common.DestroyCount, DataHolder.EnemyDestroyCount);
        Assert.Equal(5, DataHolder.TotalEnemyCount);
        // Left time is expected between 80 and 119 seconds.
        Assert.InRange(DataHolder.LeftTimeSeconds, 80, 119);
        Assert.True(RunUntil(() => DataHolder.ScenarioName == "boss1", 4));
    }

    [Fact]
    public void AHeldShipTakesInputAgainOnceReleased()
    {
        var controller = PlayUntilGo<NormalStageController>("stage1");
        controller.HoldPlayerShipPosition = true;
        Click();
        // While the position is held, a click fires no missile.
        Assert.Empty(FindAll<PlayerMissile>());
        controller.HoldPlayerShipPosition = false;
        Click();
        Assert.Single(FindAll<PlayerMissile>());
    }

    [Fact]
    public void ATapFiresOneMissileThoughItAlsoArrivesAsAMousePress()
    {
        PlayUntilGo<NormalStageController>("stage1");
        Host.SetTouches(new Touch { position = new Vector2(640, 360), phase = TouchPhase.Began });
        // The same tap arrives both as a touch and as a mouse press in one frame, and still yields
        // a single missile.
        Host.Press(640, 360);
        Host.Frame();
        Host.SetTouches(new Touch { position = new Vector2(640, 360), phase = TouchPhase.Ended });
        Host.Release();
        Host.Frame();
        Host.SetTouches();
        Assert.Single(FindAll<PlayerMissile>());
    }

    [Fact]
    public void TimeIsHighlightedAt20SecondsAndRunningOutIsGameOver()
    {
        PlayUntilGo<NormalStageController>("stage1");
        var leftTime = Find<LeftTime>();
        leftTime.Seconds = 20.5f;
        Assert.NotEqual(Color.red, leftTime.timeText.color);
        // After 0.6 seconds the time has passed below 20 and the text turns red.
        Host.Run(0.6f);
        Assert.Equal(Color.red, leftTime.timeText.color);

        leftTime.Seconds = 0.5f;
        Assert.True(RunUntil(() => SceneName == "GameOver", 2));
    }

    [Fact]
    public void AtMostSixMissilesFlyAndAKillIsCounted()
    {
        PlayUntilGo<NormalStageController>("stage1");
        // Eight clicks, but only six missiles may fly at once.
        for (int i = 0; i < 8; i++)
        {
            Click();
        }
        Assert.Equal(6, FindAll<PlayerMissile>().Count);

        var common = Find<StageCommonController>();
        var ship = Find<PlayerShip>();
        // After 3.1 seconds every missile has gone.
        Host.Run(3.1f);
        Assert.Empty(FindAll<PlayerMissile>());
        var destroyed = common.DestroyCount;
        var jar = Find<Jar>();
        // The ship is placed 1.5 units left of a jar, so the next missile hits it.
        ship.transform.position = jar.transform.position + new Vector3(-1.5f, 0);
        Click();
        Assert.True(RunUntil(() => common.DestroyCount == destroyed + 1, 3));
        Assert.True(jar == null);
    }

    [Fact]
    public void BulletsCostOneLifeSpikesThreeAndAHitGivesThreeSecondsOfCover()
    {
        PlayUntilGo<NormalStageController>("stage1");
        var ship = Find<PlayerShip>();
        var life = Find<PlayerLife>();
        var bulletPrefab = Find<EnemyPrefabs>().punpkinPrefab.GetComponent<Punpkin>().bulletPrefab;
        var bullet = UnityEngine.Object.Instantiate(bulletPrefab, ship.transform.position, Quaternion.identity);
        // A bullet made by hand has no stage controller, so the test sets one.
        bullet.GetComponent<EnemyBullet>().stageController = Find<NormalStageController>();
        Host.Frame();
        Assert.Equal(9, life.Value);
        Assert.True(bullet == null);

        var spike = Clones("SpikedBlock").First();
        ship.transform.position = spike.transform.position;
        // A second on the spikes within the cover from the bullet hit costs nothing.
        Host.Run(1);
        Assert.Equal(9, life.Value);
        ship.transform.position = Find<Goal>().transform.position + new Vector3(-3, 0);
        // By now 3.1 seconds have passed since the hit, so the cover has ended.
        Host.Run(2.1f);
        ship.transform.position = spike.transform.position;
        Host.Frame();
        // A spike costs three life points.
        Assert.Equal(6, life.Value);

        // Forced cover, as after the goal, outlasts a hit.
        ship.Invulnerable = true;
        ship.NortifyDamage();
        Host.Run(3.1f);
        Assert.True(ship.IsInvulnerable);
    }

    [Fact]
    public void MapColoursBecomeTheStageObjects()
    {
        Play("stage1");
        Assert.True(RunUntil(() => Find<PlayerShip>() != null, 1));
        var stage = Find<Stage>();

        Assert.Equal(new Vector3(-3.75f, -0.25f, 0), stage.StartPosition);
        Assert.Equal(new Vector3(23.25f, 0.25f, 0), stage.GoalPosition);
        // The ship appears three quarters of a unit above the start cell's position.
        Assert.Equal(new Vector3(-3.75f, 0.5f, 0), Find<PlayerShip>().transform.position);
        Assert.Equal(120, Clones("Block").Count);
        Assert.Equal(14, Clones("SpikedBlock").Count);
        Assert.Single(Clones("Start"));
        Assert.Equal(3, FindAll<Jar>().Count);
        // Enemies sit a quarter unit above their cell.
        Assert.Contains(new Vector3(2.25f, 3f, 0), FindAll<Jar>().Select(j => j.transform.position));
        Assert.Equal(2, FindAll<Ghost>().Count);
        // The indexer reads the map cell at column 26, row 1.
        Assert.Equal(Stage.MapObject.SpikedWall, stage[26, 1]);
        // The left edge of PlaceRect lies between -4.8 and -4.7.
        Assert.True(stage.PlaceRect.Contains(new Vector2(-4.7f, -4.7f)));
        Assert.False(stage.PlaceRect.Contains(new Vector2(-4.8f, 0)));
    }

    /// <summary>Drives an enemy's attack at a target frame by frame; gives the times it fired.</summary>
    static List<float> Shots(Enemy enemy, GameObject target, string bulletName, float seconds, List<GameObject> bullets = null)
    {
        // Bullets that already exist are marked seen, so only new ones count. Each entry in times
        // is the loop time at which a bullet first appeared.
        var seen = new HashSet<GameObject>(Clones(bulletName));
        var times = new List<float>();
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            enemy.AttackPlayerShip(target);
            foreach (var bullet in Clones(bulletName).Where(seen.Add))
            {
                times.Add(t);
                bullets?.Add(bullet);
            }
            Host.Frame();
        }
        return times;
    }

    [Fact]
    public void APunpkinFiresThreeShotVolleys()
    {
        Play("stage3");
        Assert.True(RunUntil(() => Find<Punpkin>() != null, 1));
        var punpkin = Find<Punpkin>();
        var target = new GameObject("Target");
        target.transform.position = punpkin.transform.position + new Vector3(-3, 0);

        var shots = Shots(punpkin, target, "Bullet", 4.5f);

        // 4.5 seconds give two volleys of three shots: 0.25 to 0.3 seconds apart within a volley,
        // and 1.5 to 1.55 seconds between volleys.
        Assert.Equal(6, shots.Count);
        Assert.InRange(shots[1] - shots[0], 0.25f, 0.3f);
        Assert.InRange(shots[2] - shots[1], 0.25f, 0.3f);
        Assert.InRange(shots[3] - shots[2], 1.5f, 1.55f);
    }

    [Fact]
    public void ASnowmanFiresInOneOfEightDirections()
    {
        Play("stage2");
        Assert.True(RunUntil(() => Find<Snowman>() != null, 1));
        var snowman = Find<Snowman>();
        var target = new GameObject("Target");
        var bullets = new List<GameObject>();
        // The target is set three units away at -30 and at 100 degrees. The shots come out at -45
        // and 90, the nearest of eight 45-degree directions.
        foreach (var degree in new[] { -30f, 100f })
        {
            var radian = degree * Mathf.Deg2Rad;
            target.transform.position = snowman.transform.position + new Vector3(Mathf.Cos(radian), Mathf.Sin(radian)) * 3;
            Shots(snowman, target, "SnowBall", 2.5f, bullets);
        }

        var headings = bullets.Select(b => b.GetComponent<Rigidbody2D>().velocity).Select(v => Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg).ToList();
        Assert.Equal(2, headings.Count);
        Assert.Equal(-45f, headings[0], 2);
        Assert.Equal(90f, headings[1], 2);
    }

    [Fact]
    public void ASkeletonAimsFiresChargesThenShieldsForFourSeconds()
    {
        Play("stage4");
        Assert.True(RunUntil(() => Find<Skeleton>() != null, 1));
        var skeleton = Find<Skeleton>();
        var target = new GameObject("Target");
        target.transform.position = skeleton.transform.position + new Vector3(-3, 0);
        // A shield counts only when it sits at the skeleton's position, within the 1e-5 tolerance
        // of the vector ==.
        Func<bool> shielded = () => FindAll<Shield>().Any(s => s.transform.position == skeleton.transform.position);

        // Timeline: one shot in the first 2.5 seconds, then a shield within 1.1 more. There are no
        // shots for 3.5 seconds while it holds, then one more shot once it is gone.
        var shots = Shots(skeleton, target, "BoneMissile", 2.5f);
        Assert.Single(shots);
        Assert.False(shielded());
        Shots(skeleton, target, "BoneMissile", 1.1f);
        Assert.True(shielded());
        Assert.Empty(Shots(skeleton, target, "BoneMissile", 3.5f));
        Assert.True(shielded());
        Assert.Single(Shots(skeleton, target, "BoneMissile", 2.8f));
        Assert.False(shielded());
    }

    [Fact]
    public void LeavingTheMapForASecondPlaysTheFreedomEnding()
    {
        PlayUntilGo<NormalStageController>("stage1");
        Find<PlayerShip>().transform.position = new Vector3(-8, 0.5f, 0);
        // At x = -8 the ship is off the map; after 0.9 seconds nothing has happened yet, and
        // within 0.3 more the ending starts.
        Host.Run(0.9f);
        Assert.Equal("stage1", DataHolder.ScenarioName);
        Assert.True(RunUntil(() => DataHolder.ScenarioName == "freedom_ending", 0.3f));
        Assert.True(ClickUntil(() => SceneName == "Title", 10));
    }

    [Fact]
    public void EscapeGoesBackToTitle()
    {
        PlayUntilGo<NormalStageController>("stage1");
        PressKey(KeyCode.Escape);
        // Escape changes the scene within that same frame.
        Assert.Equal("Title", SceneName);
    }
}
