/*
 * Fires a snowball every two seconds while stable, snapped to the nearest of eight directions
 * toward the player. While unstable it waits in Unstable. Becoming stable again restarts the
 * aiming timer.
 */
using UnityEngine;

public partial class Snowman : Enemy
{
  public GameObject bulletPrefab;  // 雪玉のプレハブ。Editor で手動で設定する。

  private const float aimingSecond = 2f;
  private const float bulletSpeed = 2f;
  private const float bulletTorque = 0.5f;

  private enum State {
    Unstable,  // 不安定状態。亀の上に乗っているとき。
    Aiming,    // プレイヤーの目の前に移動し、プレイヤーの位置に基づいて雪玉を狙っている状態。
  };
  private State state;  // どの段階か。
  private float elapsedTime;  // Aiming の継続秒数カウント。

  private void Awake()
  {
    base.Awake();
    HitPoint = 1;
    state = State.Aiming;
    elapsedTime = 0;
  }

  public override void AttackPlayerShip(GameObject playerShip)
  {
    if (! IsStable) {
      state = State.Unstable;
    }

    elapsedTime += Time.deltaTime;

    switch (state) {
      case State.Unstable:
        if (IsStable) {
          state = State.Aiming;
          elapsedTime = 0;
        }
        break;
      case State.Aiming:
        if (elapsedTime > aimingSecond) {
          ShootBullet(playerShip);
          // The snowman stays in Aiming and restarts the timer, so shots repeat.
          elapsedTime = 0;
        }
        break;
    }
  }

  private void ShootBullet(GameObject playerShip)
  {
    GameObject bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity);
    EnemyBullet enemyBullet = bullet.GetComponent<EnemyBullet>();
    // Passes the enemy's stageController and removeEffectPrefab on to the bullet.
    enemyBullet.stageController = this.stageController;
    enemyBullet.removeEffectPrefab = this.removeEffectPrefab;

    Vector3 vector = playerShip.transform.position - transform.position;
    float playerShipAngle = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;

    // Adding 22.5 degrees and wrapping to 0..360 centres each 45-degree sector on a multiple of
    // 45. For example, -100 degrees becomes 282.5, which gives index 6 and an angle of 3π/2,
    // straight down.
    int divIndex = (int)((playerShipAngle + 22.5f + 360) % 360 / 45);
    // The angle is in radians for PlaceBullet.
    float angle = Mathf.PI / 4 * divIndex;

    PlaceBullet(bullet, angle, bulletSpeed, bulletTorque);
  }
}
