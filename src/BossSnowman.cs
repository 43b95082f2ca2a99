/*
 * Runs a boss that rains snowballs from a fixed height and, through an attached AimBar, tracks the
 * player and fires streams once the bar locks in. Every snowball is kept in the bullets list, so
 * TearDown can destroy them all when hit points first reach zero. After death, Update only hides
 * the aim bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSnowman : Enemy {

	public GameObject snowBallPrefab;

	private AimBar aimBar;

	private const float snowBallCreateY = 4.3f;

	private const float snowFallIntervalSeconds = 0.6f;

	private const int aimSnowBallInterval = 10;

	private const float fireVelocity = 8.0f;

	private const float fireInterval = 0.06f;

	private int aimSnowBallCount = 0;

	private float snowFallElapsed = 0;

	private float fireElapsed = 0;

	private readonly Vector3 snowBallVelocity = new Vector3(-0.3f, -2.0f, 0);

	private List<GameObject> bullets = new List<GameObject>();

	// Use this for initialization
	void Awake() {
		base.Awake();
		this.aimBar = GetComponent<AimBar>();
		HitPoint = 20;
		IsMissileTarget = true;
	}
	
	void Start() {

	}

	// Update is called once per frame
	new void Update() {
		if ( IsDead ) {
			this.aimBar.Visible = false;
		}
		else {
			FallSnowBalls();
			AimPlayerShip();
		}
	}

	override public void TearDown() {
		foreach ( var bullet in bullets ) {
			Destroy(bullet);
		}
		bullets.Clear();
	}

	void FallSnowBalls() {
		this.snowFallElapsed += Time.deltaTime;
		if ( this.snowFallElapsed > snowFallIntervalSeconds ) {
			// One ball falls every 0.6 seconds; the counter has to exceed 10, so ten random balls
			// are followed by one aimed ball before the count restarts.
			this.aimSnowBallCount += 1;
			if ( this.aimSnowBallCount > aimSnowBallInterval) {
				FallAimedSnowBall();
				this.aimSnowBallCount = 0;
			}
			else {
				FallSnowBall();
			}
			this.snowFallElapsed = 0;
		}
	}

	void PlaceSnowBall(float x, float y, Vector3 velocity) {
		GameObject obj = Instantiate(snowBallPrefab, new Vector3(x, y, 0), Quaternion.identity);
		bullets.Add(obj);
		EnemyBullet bullet = obj.GetComponent<EnemyBullet>();
		bullet.stageController = this.stageController;
		Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
		body.velocity = velocity;
	}

	void FallSnowBall() {
		// Random balls start across x from -5 to 12 at y 4.3, and all share the same drifting
		// velocity.
		float x = Random.Range(-5f, 12f);
		PlaceSnowBall(x, snowBallCreateY, this.snowBallVelocity);
	}

	void FallAimedSnowBall() {
		float deltaY = snowBallCreateY - this.playerShip.transform.position.y;
		// radian is the fall direction's angle from vertical. With velocity (-0.3, -2),
		// tan(radian) = 0.15, so starting 0.15 units right of the ship per unit of height lands
		// the ball where the ship is now.
		float radian = Mathf.PI / 2 - Mathf.Atan2(-this.snowBallVelocity.y, -this.snowBallVelocity.x);
		float x = this.playerShip.transform.position.x + deltaY * Mathf.Tan(radian);
		PlaceSnowBall(x, snowBallCreateY, this.snowBallVelocity);
	}

	void AimPlayerShip() {
		aimBar.Aim(playerShip.transform.position);
		// The boss fires only while the bar is locked, that is, while its scope is at minimum
		// width.
		if ( aimBar.IsLockIn ) {
			FireSnowBall(aimBar.Degree);
		}
	}

	void FireSnowBall(float degree) {
		this.fireElapsed += Time.deltaTime;
		// Subtracting the interval instead of zeroing it keeps the average at one shot per 0.06
		// seconds; at most one shot is fired per frame, and time accumulates only while locked.
		if ( this.fireElapsed < fireInterval ) {
			return;
		}
		this.fireElapsed -= fireInterval;

		// Each shot is spread by up to 2 degrees either way and starts 1 unit out from the boss
		// along its direction, at speed 8.
		float rad = (degree + Random.Range(-2f, 2f)) * Mathf.Deg2Rad;
		Vector3 velocity = new Vector3(fireVelocity * Mathf.Cos(rad), fireVelocity * Mathf.Sin(rad), 0);
		float toFirePosition = 1;
		Vector3 fixedOffset = new Vector3(toFirePosition * Mathf.Cos(rad), toFirePosition * Mathf.Sin(rad), 0);
		PlaceSnowBall(transform.position.x + fixedOffset.x, transform.position.y + fixedOffset.y, velocity);
	}
}
