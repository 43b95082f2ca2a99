/*
 * Runs an enemy that repeatedly locks its AimBar onto the player, then deals four damage directly
 * through the stage controller and shows a brief laser effect. It idles for two seconds, aims with
 * the bar visible until lock-in, and then fires for a single frame; position holding is switched
 * off.
 */
using UnityEngine;

public class LaserBone : Enemy {

	public GameObject laserSight;

	public GameObject laserEffectPrefab;

	public AudioSource laserSound;

	private AimBar aimBar;

	private const float IdleSeconds = 2f;

	private const int ThunderDamage = 4;

	enum State { Idling, Aiming, Fire }
	State state;

	float elapsedSecond;

	// Use this for initialization
	void Start() {
		base.Start();
		aimBar = GetComponent<AimBar>();
		this.aimBar.Visible = false;
		this.ControlHoldPosition = false;
	}

	// Update is called once per frame
	void Update() {
		base.Update();
		if ( IsDead ) {
			aimBar.Visible = false;
			return;
		}
		elapsedSecond += Time.deltaTime;	
		switch( state ) {
		case State.Idling:
			if ( elapsedSecond > IdleSeconds ) {
				elapsedSecond = 0;
				this.aimBar.ResetScopeWidth();
				// The huge turn rate makes the bar snap to the player at once, so lock-in depends
				// on LockInSpeed: shrinking from 0.05 to 0.003 at 0.004 per second takes about
				// 11.75 seconds, provided the player moves less than one degree per frame.
				this.aimBar.AimDegreeVelocity = 360000;
				this.aimBar.LockInSpeed = 0.004f;
				this.aimBar.Visible = true;
				this.state = State.Aiming;
			}
			break;
		case State.Aiming:
			if ( this.aimBar.IsLockIn ) {
				this.aimBar.Visible = false;
				elapsedSecond = 0;
				this.state = State.Fire;
			}
			break;
		case State.Fire:
			FireThunder();
			this.stageController.DamageToPlayerShip(ThunderDamage);
			this.state = State.Idling;
			break;
		}
		// Aim runs on every living frame, even while the bar is hidden, so Degree stays current
		// for FireThunder.
		this.aimBar.Aim(playerShip.transform.position);
	}

	void FireThunder() {
		this.laserSound.Play();
		// The effect is turned by Degree minus 90 and destroyed after 0.15 seconds.
		GameObject thunderEffect = Instantiate(laserEffectPrefab, transform.position, Quaternion.AngleAxis(aimBar.Degree - 90, Vector3.forward));
		Destroy(thunderEffect, 0.15f);
	}
}
