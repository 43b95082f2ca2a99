/*
 * Runs an enemy that fires three-shot bursts at the player while it is stable: 1.5 seconds of
 * aiming, then one shot, then two more 0.25 seconds apart. AttackPlayerShip is driven by other
 * code with the target. Any frame in which the enemy is unstable drops the sequence back to
 * waiting for stability.
 */
using UnityEngine;

public class Punpkin : Enemy {

	public GameObject bulletPrefab;

	private const float aimingSecond = 1.5f;

	private const float shootCooldown = 0.25f;

	private const float bulletSpeed = 2;

	private const float bulletTorque = 0.5f;

	enum State { Unstable, Aiming1st, Aiming2nd, Aiming3rd }
	State state;

	float elapsedTime = 0;

	void Awake() {
		base.Awake();
		HitPoint = 1;
		state = State.Aiming1st;
		elapsedTime = 0;
	}

	public override void AttackPlayerShip(GameObject playerShip) {
		// Being knocked out of position discards a partial burst, and the full aiming delay
		// restarts once IsStable returns.
		if ( !IsStable ) {
			state = State.Unstable;
		}
		elapsedTime += Time.deltaTime;
		switch ( state ) {
		case State.Unstable:
			if ( IsStable ) {
				state = State.Aiming1st;
				elapsedTime = 0;
			}
			break;
		case State.Aiming1st:
			if ( elapsedTime > aimingSecond ) {
				ShootBullet(playerShip, bulletPrefab, bulletSpeed, bulletTorque);
				state = State.Aiming2nd;
				elapsedTime = 0;
			}
			break;
		case State.Aiming2nd:
			if ( elapsedTime > shootCooldown ) {
				ShootBullet(playerShip, bulletPrefab, bulletSpeed, bulletTorque);
				state = State.Aiming3rd;
				elapsedTime = 0;
			}
			break;
		case State.Aiming3rd:
			if ( elapsedTime > shootCooldown ) {
				ShootBullet(playerShip, bulletPrefab, bulletSpeed, bulletTorque);
				state = State.Aiming1st;
				elapsedTime = 0;
			}
			break;
		}
	}
}
