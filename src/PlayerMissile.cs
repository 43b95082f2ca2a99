/*
 * Flies a player missile. Update sets the trigger once the configured flight time has passed, and
 * any trigger contact also sets it, taking one hit point from an Enemy-tagged object. The caller
 * invokes ControlTo each step. While untriggered it homes toward the nearest live, targetable
 * enemy within 10 units and returns true. Once triggered it spawns an explosion and a ring of
 * impacts and returns false.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player ship missile
/// </summary>
public class PlayerMissile : MonoBehaviour
{
    public GameObject impactCubePrefab;
    public GameObject explosionPrefab;

    /// <summary>
    /// Also used by PlayerShip as the missile launch speed.
    /// </summary>
    public static float BaseSpeed { get { return 4f; } }

    private const float RotateSpeed  = 1.2f;
    private const float SpeedFriction = 0.001f;
    private const float ImpactVelocity = 5f;
    private const float ImpactExistTime = 0.1f;
    /// <summary>
    /// Compared with squared distance, so homing reaches 10 units.
    /// </summary>
    private const float HormingSqrMagnitude = 100f;
    private Rigidbody2D body;

    /// <summary>
    /// Set by the flight timeout or by a trigger contact; the next ControlTo call then ends the
    /// flight.
    /// </summary>
    private bool isTriggered = false;
    private float elapsedFlySeconds = 0f;

    // Start is called before the first frame update
    void Start()
    {
        this.body = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        elapsedFlySeconds += Time.deltaTime;

        if (elapsedFlySeconds >= Constant.Stage.PlayerMissileFlySeconds)
        {
            isTriggered = true;
        }
    }

    /// <summary>
    /// Control missile to specified enemies.
    /// </summary>
    /// <param name="enemies">enemies</param>
    public bool ControlTo(List<Enemy> enemies)
    {
        if (isTriggered)
        {
            DrawExplosion();
            PlaceImpacts();
            return false;
        }
        else
        {
            UpdateAngle(enemies);
            return true;
        }
    }

    private void UpdateAngle(List<Enemy> enemies)
    {
        // Speed above the base decays by 0.1% per call, so 6 becomes 5.994; at or below the base
        // it is set to 4.
        var vel = body.velocity.magnitude;
        if (vel > BaseSpeed)
        {
            vel -= vel * SpeedFriction;
        }
        else
        {
            vel = BaseSpeed;
        }

        // The adjusted speed is only applied through Missile.Control, so with no target in range
        // the body's velocity stays as it is.
        if (enemies.Count == 0)
        {
            return;
        }

        var target = FindNearestEnemy(enemies);
        if (target == null)
        {
            return;
        }

        var targetVector = target.transform.position - transform.position;
        // Homing only starts inside 10 units; farther targets are ignored this step.
        if (targetVector.sqrMagnitude < HormingSqrMagnitude)
        {
            Missile.Control(target.transform, transform, body, vel, RotateSpeed);
        }
    }

    private Enemy FindNearestEnemy(List<Enemy> enemies)
    {
        Enemy nearestEnemy = null;
        var shortestSqrMagnitude = float.MaxValue;

        foreach (var enemy in enemies)
        {
            // Dead enemies and those not marked as missile targets are skipped; the method returns
            // null if none remain.
            if (enemy.IsDead || !enemy.IsMissileTarget)
            {
                continue;
            }

            var sqrMagnitude = (transform.position - enemy.transform.position).sqrMagnitude;
            if (sqrMagnitude < shortestSqrMagnitude)
            {
                shortestSqrMagnitude = sqrMagnitude;
                nearestEnemy = enemy;
            }
        }

        return nearestEnemy;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            var enemy = other.gameObject.GetComponent<Enemy>();
            enemy.HitPoint--;
        }

        // Any trigger contact, not just an enemy, ends the flight.
        isTriggered = true;
    }

    private void DrawExplosion()
    {
        Instantiate(explosionPrefab, transform.position, Quaternion.identity);
    }

    private void PlaceImpacts()
    {
        // Twelve impacts every 30 degrees from 0 to 330, each moving outward at 5 units per second
        // plus the missile's own velocity and removed after 0.1 s.
        for (int i = 0; i < 360; i += 30)
        {
            var impact = Instantiate(impactCubePrefab, transform.position, Quaternion.identity);
            var impactBody = impact.GetComponent<Rigidbody2D>();
            var rad = Mathf.PI * 2 * i / 360f;
            var x = ImpactVelocity * Mathf.Cos(rad);
            var y = ImpactVelocity * Mathf.Sin(rad);
            impactBody.velocity = new Vector2(x, y) + body.velocity;
            Destroy(impact, ImpactExistTime);
        }
    }
}
