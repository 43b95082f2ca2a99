/*
 * Drives the four boss scenarios through the shared GameTest helpers, frame by frame. Each test
 * sets boss or ship state directly, then checks what later frames do with it. Most waits use
 * RunUntil with a time limit in seconds. Objects that appear over many frames are collected into
 * sets, because Clones and FindAll return the live objects again on every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    [Fact]
    public void BeatingTheBossRecordsTheStageAndShowsTheResult()
    {
        var controller = PlayUntilGo<BossStageController>("boss1");
        var ghost = Find<BossGhost>();
        var bossLife = Find<BossLife>();
        ghost.HitPoint = 10;
        // One frame runs before the check, so the life bar can take in the new hit points.
        Host.Frame();
        Assert.Equal(0.5f, bossLife.Ratio);

        ghost.HitPoint = 1;
        // The ship is set three units left of the ghost with one hit point left, so the missile
        // from the click below finishes it.
        Find<PlayerShip>().transform.position = ghost.transform.position + new Vector3(-3, 0);
        Click();
        // A set, because the same explosion clones are listed again on every polled frame; each
        // one counts once across both waits.
        var explosions = new HashSet<GameObject>();
        Assert.True(RunUntil(() =>
        {
            explosions.UnionWith(Clones("Explosion"));
            return controller.IsBossDead;
        }, 2));
        Assert.True(RunUntil(() =>
        {
            explosions.UnionWith(Clones("Explosion"));
            return SceneName == "GameResult";
        }, 10));

        // One explosion is the missile's own.
        Assert.Equal(11, explosions.Count);
        Assert.Equal(1, DataHolder.ClearedStageNumber);
        Assert.Equal("ステージ１", DataHolder.StageName);
    }

    [Fact]
    public void ABossMapKeepsItsJarsAsJars()
    {
        Play("boss1");
        // This reads Host.Objects directly, without FindAll's active filter, and runs before any
        // frame, so the map texture is swapped before the scene's first update.
        var controller = Host.Objects.Select(o => o.GetComponent<BossStageController>()).Single(c => c != null);
        controller.stageTextures[0] = Resources.Load("Maps/normal1") as Texture2D;
        Assert.True(RunUntil(() => Find<PlayerShip>() != null, 1));
        Assert.Equal(3, FindAll<Jar>().Count);
        Assert.Equal(2, FindAll<BossGhost>().Count);
    }

    [Fact]
    public void LosingAllLifeToThePunpkinsHandIsGameOver()
    {
        PlayUntilGo<BossStageController>("boss3");
        var life = Find<PlayerLife>();
        life.Value = 3;
        var ship = Find<PlayerShip>();
        var hand = Find<PunpkinArm>().hand;
        // With the ship on the hand, three life points are gone after one frame.
        ship.transform.position = hand.transform.position;
        Host.Frame();
        Assert.Equal(0, life.Value);
        Assert.True(RunUntil(() => SceneName == "GameOver", 1));
    }

    [Fact]
    public void TheSkeletonPlacesGrowingWavesAndShrinksUntilItBecomesASkeleton()
    {
        Play("boss4");
        Assert.True(RunUntil(() => Find<BossSkeleton>() != null, 1));
        var boss = Find<BossSkeleton>();
        var waves = new List<int>();
        var scales = new List<float>();
        var seen = new HashSet<LaserBone>();
        var lastPlaced = 0f;
        // Time advances by Time.deltaTime per frame, with a 60-second cap; the loop ends as soon
        // as a Skeleton exists.
        for (float t = 0; Find<Skeleton>() == null && t < 60; t += Time.deltaTime)
        {
            // HashSet.Add is true only the first time, so only bones not seen before pass the
            // filter.
            foreach (var bone in FindAll<LaserBone>().Where(seen.Add))
            {
                // A gap of more than 1.6 seconds since the last new bone starts a new wave; bones
                // closer together count toward the same wave.
                if (t - lastPlaced > 1.6f)
                {
                    waves.Add(0);
                }
                waves[waves.Count - 1]++;
                lastPlaced = t;
                // As a missile would.
                bone.HitPoint--;
            }
            var scale = boss.transform.localScale.x;
            // A scale is stored only when it changes, so the list holds each distinct size in
            // order.
            if (scales.Count == 0 || scales.Last() != scale)
            {
                scales.Add(scale);
            }
            Host.Frame();
        }

        // Five waves of one to five bones, all hit once each, leave the boss at one hit point.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, waves);
        Assert.NotNull(Find<Skeleton>());
        Assert.Equal(1, boss.HitPoint);
        Assert.Equal(3f, scales[0]);
        // The float sum 1 + 2 × 14 / 16 gives 2.75, the second recorded scale.
        Assert.Equal(1f + 2f * 14 / 16, scales[1], 4);
        Assert.Equal(1f, scales.Last());
    }

    [Fact]
    public void AChaffThatCollidedLeavesTheGhostsRing()
    {
        Play("boss1");
        Assert.True(RunUntil(() => FindAll<Chaff>().Count == 14, 5));
        Host.Run(1);
        var ghost = Find<BossGhost>();
        var chaffs = FindAll<Chaff>();
        // Every chaff is checked at distance 2 from the ghost, to two decimal places.
        Assert.All(chaffs, c => Assert.Equal(2f, (c.transform.position - ghost.transform.position).magnitude, 2));

        var ship = Find<PlayerShip>();
        var hit = chaffs[0];
        var other = chaffs[7];
        ship.transform.position = hit.transform.position;
        Host.Frame();
        // The ship moves away after one frame of contact, so only chaffs[0] has collided.
        ship.transform.position = ghost.transform.position + new Vector3(-6, -3);
        var hitPosition = hit.transform.position;
        var otherPosition = other.transform.position;
        Host.Run(0.5f);

        Assert.False(hit.IsControllable);
        // Assert.Equal uses the exact Equals, so the hit chaff must not have moved at all.
        Assert.Equal(hitPosition, hit.transform.position);
        Assert.NotEqual(otherPosition, other.transform.position);
    }

    [Fact]
    public void TheSnowmansAimTurnsTheShortWayAcrossItsBack()
    {
        PlayUntilGo<BossStageController>("boss2");
        var snowman = Find<BossSnowman>().transform.position;
        var aimBar = Find<AimBar>();
        var ship = Find<PlayerShip>().transform;
        ship.position = snowman + new Vector3(3, 0.05f);
        // This huge turn rate lets the first frame aim straight at the ship, slightly above the
        // snowman's axis.
        aimBar.AimDegreeVelocity = 360000;
        Host.Frame();
        aimBar.AimDegreeVelocity = 2;
        // The ship moves to just below the axis, about 1.9 degrees away by the short way; a turn
        // rate of 2 then has 1.5 seconds to get there.
        ship.position = snowman + new Vector3(3, -0.05f);
        Host.Run(1.5f);
        // DeltaAngle compares the two angles modulo 360, to one decimal place.
        Assert.Equal(0f, Mathf.DeltaAngle(aimBar.Degree, Mathf.Atan2(-0.05f, 3) * Mathf.Rad2Deg), 1);
    }

    [Fact]
    public void EveryEleventhSnowBallFallsOntoTheShip()
    {
        Play("boss2");
        Assert.True(RunUntil(() => Find<PlayerShip>() != null, 1));
        Host.Frame();
        var ship = Find<PlayerShip>().transform.position;
        var drops = new List<float>();
        var seen = new HashSet<GameObject>();
        Assert.True(RunUntil(() =>
        {
            // Only new balls at the drop height of exactly 4.3 count, and their x is stored.
            drops.AddRange(Clones("SnowBall").Where(seen.Add).Where(b => b.transform.position.y == 4.3f).Select(b => b.transform.position.x));
            return drops.Count == 22;
        }, 15));

        // The fall's slope is 0.3 across for 2 down.
        var aimedX = ship.x + (4.3f - ship.y) * 0.15f;
        // drops[10] and drops[21] are the 11th and 22nd balls, the two that should be aimed.
        Assert.Equal(aimedX, drops[10], 3);
        Assert.Equal(aimedX, drops[21], 3);
        // None of the first ten balls may land within 0.01 of the aimed x.
        Assert.DoesNotContain(drops.Take(10), x => Mathf.Abs(x - aimedX) < 0.01f);
    }
}
