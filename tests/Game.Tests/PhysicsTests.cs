/*
 * Checks physical contacts on the stage1 map before READY/GO. StageShip starts the stage and waits
 * for the ship. Each test then places the ship, missiles or bullets by hand, runs a fixed span of
 * frames and checks the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhysicsTests : GameTest
{
    /// <summary>The ship of stage 1, started, before READY/GO.</summary>
    static PlayerShip StageShip()
    {
        Play("stage1");
        Assert.True(RunUntil(() => Find<PlayerShip>() != null, 1));
        Host.Frame();
        return Find<PlayerShip>();
    }

    [Fact]
    public void OnlyASlowTouchReachesTheGoal()
    {
        var ship = StageShip();
        var body = ship.GetComponent<Rigidbody2D>();
        var goal = Find<Goal>();

        ship.transform.position = goal.transform.position + new Vector3(-1.2f, 0);
        body.velocity = new Vector2(30, 0);
        Host.Run(0.1f);
        // At 30 units per second from 1.2 units away, the ship touches the goal within 0.1
        // seconds, yet no goal is recorded.
        Assert.False(goal.IsGoaled);

        ship.transform.position = goal.transform.position + new Vector3(-0.8f, 0);
        body.velocity = new Vector2(0.5f, 0);
        Assert.True(RunUntil(() => goal.IsGoaled, 2));
    }

    [Fact]
    public void AMissileTakesOneHitPointAndGoesOff()
    {
        var ship = StageShip();
        var enemy = Find<Jar>();
        enemy.HitPoint = 3;
        ship.transform.position = enemy.transform.position + new Vector3(-1, 0);

        // FireMissile returns the missile it launched, so the test can ask it afterwards whether
        // it is still controllable.
        var missile = ship.FireMissile();
        Host.Run(0.3f);

        Assert.Equal(2, enemy.HitPoint);
        // ControlTo returning false means the missile has gone off.
        Assert.False(missile.ControlTo(new List<Enemy>()));
    }

    [Fact]
    public void AMissileIsNotSetOffByTheShipItStartsOn()
    {
        var ship = StageShip();
        var missile = ship.FireMissile();
        // After 0.04 seconds the missile still overlaps the ship it started on, and it has not
        // gone off.
        Host.Run(0.04f);
        Assert.True(missile.ControlTo(new List<Enemy>()));
    }

    [Fact]
    public void AnEnemyBulletIsDeflectedByAnImpactAndRemovedByAWall()
    {
        var ship = StageShip();
        var bulletPrefab = Find<EnemyPrefabs>().punpkinPrefab.GetComponent<Punpkin>().bulletPrefab;
        var impactPrefab = ship.heartBulletPrefab.GetComponent<PlayerMissile>().impactCubePrefab;

        var impact = Object.Instantiate(impactPrefab, new Vector3(0, 2, 0), Quaternion.identity);
        var deflected = Object.Instantiate(bulletPrefab, new Vector3(0, 2.5f, 0), Quaternion.identity);
        deflected.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -2);
        // The first Block clone serves as the wall under the second bullet.
        var wall = Host.Objects.First(o => o.name == "Block(Clone)");
        var removed = Object.Instantiate(bulletPrefab, wall.transform.position + new Vector3(0, 0.6f), Quaternion.identity);
        removed.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -2);
        Host.Run(0.2f);

        // A bullet that meets the impact cube changes to the PlayerBullet layer and is not
        // destroyed.
        Assert.Equal(LayerMask.NameToLayer("PlayerBullet"), deflected.layer);
        Assert.True(deflected != null);
        Assert.True(removed == null);
    }
}
