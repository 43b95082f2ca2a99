/*
 * Steers a rigidbody toward a target at a given speed, turning by at most rotateSpeed degrees per
 * call. Control works out the turn, and ChangeDirection rebuilds the velocity from the speed and
 * heading.
 */
using UnityEngine;

public static class Missile
{
    private static float CurrentDirection(Rigidbody2D body)
    {
        return Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg;
    }

    public static void Control(Transform target, Transform missile, Rigidbody2D body, float velocity, float rotateSpeed)
    {
        // Find target direction.
        var missileToTarget = target.position - missile.position;
        var targetDirection = Mathf.Atan2(missileToTarget.y, missileToTarget.x) * Mathf.Rad2Deg;

        // Calc delta angle.
        var currentDirection = CurrentDirection(body);
        // DeltaAngle gives the signed shortest turn in the range -180 to 180; a heading of 170
        // with a target at -170 gives +20, so the missile turns through 180 rather than the long
        // way.
        var deltaAngle = Mathf.DeltaAngle(currentDirection, targetDirection);

        // Change direction to target later.
        var angle = currentDirection;
        // Within one step of the target heading, the current heading is kept rather than snapped
        // to it.
        if (Mathf.Abs(deltaAngle) < rotateSpeed)
        {
            //　do nothing.
        }
        else if (deltaAngle > 0)
        {
            angle += rotateSpeed;
        }
        else
        {
            angle -= rotateSpeed;
        }

        ChangeDirection(body, velocity, angle);
    }

    /// <summary>
    /// The direction is in degrees counterclockwise from +x, and the resulting speed equals
    /// velocity exactly.
    /// </summary>
    public static void ChangeDirection(Rigidbody2D body, float velocity, float direction)
    {
        var vx = velocity * Mathf.Cos(direction * Mathf.Deg2Rad);
        var vy = velocity * Mathf.Sin(direction * Mathf.Deg2Rad);
        body.velocity = new Vector2(vx, vy);
    }
}
