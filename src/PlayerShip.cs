/*
 * Controls the player ship. Thrust applies force, shows the acceleration arrow, spawns fading smog
 * and sets the facing, while HoldPosition steers the ship to a point through Thrust without
 * changing the facing. A three-state machine in Update handles damage: NortifyDamage starts a 3 s
 * blinking invulnerability, and the Invulnerable setter forces or clears invulnerability without a
 * time limit. FireMissile launches a missile in the facing direction, and spike collisions report
 * damage to the stage controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerShip : MonoBehaviour
{
    public enum State { Normal, Invulnerable, ForceInvulnerable }

    public GameObject thrusterSmogPrefab;
    public GameObject heartBulletPrefab;
    public GameObject accelerationArrowPrefab;
    public GameObject holdPositionRingPrefab;

    public AudioSource damageSound;
    public AudioSource bodyAttackSound;
    public IStageController stageController { get; set; }

    private const float         thrustPowerRatio = 1f;
    private const float         thrustSmogPowerRatio = 0.1f;

    private Rigidbody2D         body;
    private Animator            animator;
    private SpriteRenderer      spriteRenderer;
    private GameObject          trailsParent;
    private GameObject          missilesParent;
    private Arrow               accelerationArrow;
    private GameObject          holdPositionRing;

    private const float         InvulnerableTime = 3f;
    private float               invulnerableElapsed = 0f;
    private bool                isLeftDirection = false;
    private State               state = State.Normal;

    void Awake()
    {
        // The arrow and ring are separate scene objects, not children of the ship, and are
        // positioned each time they are used.
        accelerationArrow = Instantiate(accelerationArrowPrefab).GetComponent<Arrow>();

        holdPositionRing = Instantiate(holdPositionRingPrefab);
        holdPositionRing.SetActive(false);
    }

    void Start()
    {
        // Root objects that group spawned smog and missiles.
        trailsParent = new GameObject("Trails");
        missilesParent = new GameObject("Missiles");

        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        state = State.Normal;
    }

    void Update()
    {
        switch (state)
        {
        case State.Normal:
            // Reset while normal, so each blink period starts from zero.
            invulnerableElapsed = 0f;
            break;

        case State.Invulnerable:
            {
                invulnerableElapsed += Time.deltaTime;

                if (invulnerableElapsed > InvulnerableTime)
                {
                    // After 3 s the sprite returns to opaque white and damage applies again.
                    spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
                    state = State.Normal;
                }
                else
                {
                    // Blinks in a 0.2 s cycle: full opacity for the second half, 0.6 for the
                    // first.
                    float alpha = ((invulnerableElapsed % 0.2f) > 0.1f) ? 1f : 0.6f;
                    spriteRenderer.color = new Color(1f, 0.75f, 0.75f, alpha);
                }
            }
            break;

        case State.ForceInvulnerable:
            // Stays forced until Invulnerable is set to false.
            break;
        }
    }

    public bool IsInvulnerable
    {
        // True in both invulnerable states.
        get { return state == State.Normal ? false : true; }
    }

    public void HoldPosition(Vector3 targetPosition, bool drawRing = true)
    {
        var vector = targetPosition - transform.position;
        var acceleration = 0.5f;
        var vx = Mathf.Sign(vector.x) * Mathf.Sqrt(2 * acceleration * Mathf.Abs(vector.x));
        vx = (vx < 0.1f) ? 0f : vx;
        // Speed that brings the ship to rest at the target under a 0.5 deceleration, v = sqrt(2 a
        // d); a gap of 1 unit gives 1.
        var vy = Mathf.Sign(vector.y) * Mathf.Sqrt(2 * acceleration * Mathf.Abs(vector.y));
        var requiredVelocity = new Vector2(vx, vy);
        var resultantVelocity = requiredVelocity - body.velocity;

        // Corrects only when the velocity is off by more than 0.5, which avoids jitter near the
        // target.
        if (resultantVelocity.magnitude > acceleration)
        {
            var savedIsLeftDirection = isLeftDirection;
            Thrust(resultantVelocity, false);
            // Thrust would turn the ship toward the correction, so the old facing is restored
            // before the animator is updated.
            this.isLeftDirection = savedIsLeftDirection;
            UpdateDirection();
        }

        // The ring follows the ship but is only shown when requested; Thrust hides it again.
        holdPositionRing.transform.position = transform.position;
        if (drawRing)
        {
            holdPositionRing.SetActive(true);
        }
    }

    public void NortifyDamage()
    {
        // A hit while blinking or forced invulnerable does nothing.
        if (state != State.Normal)
        {
            return;
        }

        damageSound.Play();
        // Starts the 3 s blink.
        state = State.Invulnerable;
    }

    public bool Invulnerable
    {
        set {
            if (value == true)
            {
                state = State.ForceInvulnerable;
            }
            else
            {
                // Also ends a blink early without restoring the sprite color.
                state = State.Normal;
            }
        }
    }

    public Vector2 Velocity
    {
        get { return body.velocity; }
    }
    
    public void Thrust(Vector3 thrustPower, bool drawArrow = true)
    {
        holdPositionRing.SetActive(false);

        if (drawArrow)
        {
            var degree = Mathf.Atan2(thrustPower.y, thrustPower.x) * Mathf.Rad2Deg;
            var magnitude = thrustPower.magnitude;
            // A zero thrust hides the arrow and returns before any force, smog or facing change;
            // the arrow length is 0.75 times the magnitude.
            accelerationArrow.Visible = (magnitude > 0) ? true : false;
            accelerationArrow.Draw(transform.position, degree, magnitude * 0.75f);
            if (magnitude <= 0)
            {
                return;
            }
        }

        var power = thrustPowerRatio * new Vector2(thrustPower.x, thrustPower.y);
        body.AddForce(power);

        // Smog is pushed opposite to the thrust at a tenth of its strength.
        StartCoroutine(ThrustSmog(thrustSmogPowerRatio * -power, transform.position));

        // A thrust with x of zero or more faces right.
        isLeftDirection = (thrustPower.x < 0f) ? true : false;
        UpdateDirection();
    }

    private void UpdateDirection()
    {
        // The animator reads -1 for left and 1 for right.
        animator.SetFloat("xx", isLeftDirection ? -1 : 1);
    }

    private IEnumerator ThrustSmog(Vector2 thrust, Vector3 position)
    {
        var smog = Instantiate(thrusterSmogPrefab, position, Quaternion.identity, trailsParent.transform);
        var rigidbody = smog.GetComponent<Rigidbody2D>();
        var random = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
        // Smog starts with the ship's velocity plus a small random push and spin.
        rigidbody.velocity = body.velocity;
        rigidbody.AddForce(thrust + random);
        rigidbody.angularVelocity = Random.Range(-120, 120);

        var renderer = smog.GetComponent<SpriteRenderer>();

        // Ten steps 0.1 s apart: alpha falls from 1.0 to 0.1 and scale grows from 1.0 to 2.8, then
        // the smog is destroyed after about 1 s.
        for (int i = 0; i < 10; ++i)
        {
            var alpha = (10 - i) / 10f;
            renderer.color = new Color(1f, 1f, 1f, alpha);

            var length = 1f + i * 0.2f;
            smog.transform.localScale = new Vector3(length, length, 1f);

            yield return new WaitForSeconds(0.1f);
        }

        Destroy(smog);
    }

    public PlayerMissile FireMissile()
    {
        var missile = Instantiate(heartBulletPrefab, transform.position, Quaternion.identity, missilesParent.transform);

        var playerVelocity = Velocity;

        var missileDirection = isLeftDirection ? Vector2.left : Vector2.right;
        var missileVelocity = PlayerMissile.BaseSpeed * missileDirection;

        // Only the ship's x velocity is inherited; a ship moving at (2, 3) and facing left fires
        // at (-2, 0).
        missile.GetComponent<Rigidbody2D>().velocity = new Vector2(playerVelocity.x, 0) + missileVelocity;

        return missile.GetComponent<PlayerMissile>();
    }

    public void PlayBodyAttackSound()
    {
        bodyAttackSound.Play();
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Spike")
        {
            // spike damage
            stageController.DamageToPlayerShip(Constant.Stage.SpikeDamage);

            // Brings touched spikes and the block to the front if the spike belongs to a
            // SpikedBlock.
            var spikeBlock = collision.gameObject.GetComponent<SpikedBlock>();
            if (spikeBlock != null)
            {
                spikeBlock.ShowSpikesOnTop();
            }
        }
    }
}
