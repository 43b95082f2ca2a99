/*
 * An enemy whose per-frame AttackPlayerShip cycles through four stages: aiming, firing one bone
 * missile, charging, and holding a shield that follows it. Whenever IsStable is false it hides the
 * shield and waits in Unstable, then restarts at Aiming once stable. The shield is a separate
 * instance, created in Awake and destroyed in TearDown.
 */
using UnityEngine;

public class Skeleton : Enemy
{
  public GameObject bulletPrefab;  // 骨ミサイルのプレハブ。Editor で手動で設定する。
  public GameObject shieldPrefab;  // シールドのプレハブ。Editor で手動で設定する。

  private const float aimingSecond = 2f;
  private const float chargingSeconds = 1f;
  private const float shieldingSeconds = 4f;
  private const float bulletTorque = 1.5f;

  public static float BulletSpeed { get { return 2f; } }  // 骨ミサイルの移動速度。

  private GameObject shield;
  private Shield shieldScript;

  private enum State {
    Unstable,       // 不安定状態。亀の上に乗っているとき。
    Aiming,         // プレイヤーの目の前に移動し、プレイヤーの位置に基づいて骨ミサイルを狙っている状態。
    ChargingShield, // 骨ミサイルの発射後、シールドを発生させるまでの充電中状態。
    Shielding       // シールドを発射中の状態。
  };
  private State state;  // どの段階か。
  private float elapsedTime;  // Aiming, ChargingShield, Shielding の継続秒数カウント。

  private void Awake()
  {
    base.Awake();
    HitPoint = 1;
    state = State.Aiming;
    elapsedTime = 0;
    shield = Instantiate(shieldPrefab);
    shieldScript = shield.GetComponent<Shield>();
    shieldScript.Hide();
  }

  public override void TearDown()
  {
    Destroy(shield);
  }

  public override void AttackPlayerShip(GameObject playerShip)
  {
    // This check runs before the switch, so instability interrupts any stage on any frame.
    if (! IsStable) {
      shieldScript.Hide();
      state = State.Unstable;
    }

    // The timer also grows while Unstable, but it is reset when that state is left.
    elapsedTime += Time.deltaTime;

    switch (state) {
      case State.Unstable:
        if (IsStable) {
          state = State.Aiming;
          elapsedTime = 0;
        }
        break;
      case State.Aiming:
        // Limits use strict greater-than. A cycle takes about 2 s aiming, 1 s charging and 4 s
        // shielding, each plus up to one frame.
        if (elapsedTime > aimingSecond) {
          ShootBullet(playerShip);
          state = State.ChargingShield;
          elapsedTime = 0;
        }
        break;
      case State.ChargingShield:
        if (elapsedTime > chargingSeconds) {
          shieldScript.Show(transform.position);
          state = State.Shielding;
          elapsedTime = 0;
        }
        break;
      case State.Shielding:
        if (elapsedTime > shieldingSeconds) {
          shieldScript.Hide();
          state = State.Aiming;
          elapsedTime = 0;
        } else {
          // Moves the shield to the skeleton every frame so it stays on it.
          shieldScript.Position = transform.position;
        }
        break;
    }
  }

  private void ShootBullet(GameObject playerShip)
  {
    GameObject bullet = ShootBullet(playerShip, bulletPrefab, BulletSpeed, bulletTorque);
    BoneMissile boneMissile = bullet.GetComponent<BoneMissile>();
    // Passes the player ship to the spawned missile.
    boneMissile.PlayerShip = playerShip;
  }
}
