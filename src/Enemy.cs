/*
 * Provides the base for enemies: hit points, death, removal and a damping controller on a
 * Rigidbody2D. Setting HitPoint to zero or below marks the enemy dead once and calls the
 * overridable TearDown. After that, Update flickers the sprite until DeadFadeOutTime passes and
 * then sets IsRemoved. While the enemy is alive and ControlHoldPosition is on, Update damps
 * motion, except during a stun window that every collision restarts. ShootBullet and PlaceBullet
 * let subclasses launch bullets at the player.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	private const int BossOffset = 100;

	private const float stunnedDuration = 0.4f;

	private const float positionControlGain = 1f;

	private const float torqueControlGain = 0.01f;

	private const float rotationControlRatio = 0.05f;

	// Bossは+100している
	public enum Name { Jar, Ghost, Snowman, Punpkin, Skeleton, BossGhost=101, BossSnowman, BossPunpkin, BossSkeleton }

	private Rigidbody2D body;

	private SpriteRenderer spriteRenderer;

	private int hitPoint;

	// 衝突からの時間 [s]
	private float timeFromCollision;

	public IStageController stageController { get; set; }

	public PlayerShip playerShip { get; set; }

	public GameObject removeEffectPrefab {get; set; }

	// 死んで消滅するまでに点滅(フェードアウト)する時間 [s]
	public float DeadFadeOutTime { get; set; }

	#region Method
	protected void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		DeadFadeOutTime = 1.0f;
	}

	protected void Start() {
		// This Start overrides the IsMissileTarget value a subclass set in Awake; a subclass that
		// defines its own Start must call base.Start, or body stays unset.
		body = GetComponent<Rigidbody2D>();
		IsMissileTarget = true;
		ControlHoldPosition = true;
	}

	protected void Update() {
		if ( IsDead) {
			FadeDeath();
			return;
		}
		if ( ControlHoldPosition ) {
			HoldPosition();
		}
	}

	/// <summary>
	/// The color is replaced with white plus the given alpha, so any tint is lost; nothing happens
	/// if Awake found no SpriteRenderer or was never run.
	/// </summary>
	protected float Alpha {
		set {
			if ( spriteRenderer != null ) {
				spriteRenderer.color = new Color(1, 1, 1, value);
			}
		}
	}

	private float timeFromDead;
	public void FadeDeath() {
		this.timeFromDead += Time.deltaTime;
		if ( this.timeFromDead > DeadFadeOutTime ) {
			IsRemoved = true;
		}
		else {
			// The sprite flickers with a 0.2-second period, at 0.4 alpha in the first half and 0.8
			// in the second; for example, at 0.35 seconds, 0.35 mod 0.2 = 0.15, which gives 0.8.
			Alpha = ((timeFromDead % 0.2f > 0.1f) ? 0.8f : 0.4f);
		}
	}

	/// <summary>
	/// 空間で地点を維持するよう制御する。
	/// </summary>
	private void HoldPosition() {
		this.timeFromCollision += Time.deltaTime;
		// For 0.4 seconds after a collision the body moves freely. After that, each frame pushes
		// against velocity and spin, and while the rotation is above 1 degree it shrinks by 5% per
		// frame.
		if ( this.timeFromCollision > stunnedDuration ) {
			bool isStable = true;
			if ( this.body.velocity != Vector2.zero ) {
				isStable = false;
				body.AddForce(-this.body.velocity * positionControlGain);
			}
			if ( Mathf.Abs(this.body.angularVelocity) > Mathf.Epsilon ) {
				isStable = false;
				body.AddTorque(-this.body.angularVelocity * torqueControlGain);
			}
			if ( Mathf.Abs(this.body.rotation) > 1f ) {
				isStable = false;
				body.rotation *= (1f - rotationControlRatio);
			}
			// IsStable is true only on a frame that needed no correction at all.
			IsStable = isStable;
		}
		else {
			IsStable = false;
		}
	}

	virtual public void TearDown(){
	}

	virtual public void AttackPlayerShip(GameObject playerShip) {
		// default attack.
	}
	#endregion

	#region Property
	/// <summary>
	/// 現在、定位置にいるか?
	/// </summary>
	/// <value><c>true</c> if this instance is [position stable]; otherwise, <c>false</c>.</value>
	public bool IsStable { get; private set; }

	/// <summary>HPが0になったか?(死亡したか?)</summary>
	public bool IsDead { get; private set; }

	/// <summary>
	/// リストから削除されたか?
	/// </summary>
	/// <value><c>true</c> if this instance is [destroyed]; otherwise, <c>false</c>.</value>
	public bool IsRemoved { get; private set; }

	/// <summary>
	/// ミサイルの標的となるか?
	/// </summary>
	/// <value><c>true</c> if this instance is [missile target]; otherwise, <c>false</c>.</value>
	public bool IsMissileTarget { get; protected set; }

	/// <summary>
	/// 空間で地点の維持を制御するか?
	/// </summary>
	/// <value><c>true</c> if this instance is [position stable]; otherwise, <c>false</c>.</value>
	public bool ControlHoldPosition { get; protected set; }

	/// <summary>
	/// ヒットポイント. 0 になると IsDead == true になる。
	/// </summary>
	public int HitPoint {
		get {
			return this.hitPoint;
		}
		set {
			this.hitPoint = value;
			// The !IsDead check makes death, the fade reset and TearDown happen once, even if
			// HitPoint is set again later.
			if ( this.hitPoint <= 0 && !IsDead ) {
				IsDead = true;
				IsStable = false;
				this.timeFromDead = 0f;
				TearDown();
			}
		}
	}
	#endregion

	#region Collision
	void OnCollisionEnter2D(Collision2D collision) {
		// Every contact restarts the stun timer, including contacts that deal no damage below.
		this.timeFromCollision = 0;
		string tag = collision.collider.tag;
		// Player bullets, impacts and smog deal no damage, spikes kill outright, and anything
		// else, including the player ship's body, costs one point.
		if ( tag == "PlayerBullet" || tag == "Impact" || tag == "Smog" ) {
			return;
		}
		else if ( tag == "Spike" ) {
			HitPoint = 0;
		}
		else {
			HitPoint -= 1;
			if ( tag == "Player" ) {
				this.playerShip.PlayBodyAttackSound();
			}
		}
	}
	#endregion Collision

	protected GameObject ShootBullet(GameObject playerShip, GameObject bulletPrefab, float bulletSpeed, float bulletTorque) {
		GameObject bullet = Instantiate(bulletPrefab, transform.position, Quaternion.identity);
		EnemyBullet bulletController = bullet.GetComponent<EnemyBullet>();
		bulletController.stageController = this.stageController;
		bulletController.removeEffectPrefab = this.removeEffectPrefab;
		Vector3 offset = playerShip.transform.position - transform.position;
		// The bullet aims at the player's current position; the angle is in radians from the +x
		// axis.
		float radian = Mathf.Atan2(offset.y, offset.x);
		PlaceBullet(bullet, radian, bulletSpeed, bulletTorque);
		return bullet;
	}
	
	protected void PlaceBullet(GameObject bullet, float radian, float bulletSpeed, float bulletTorque) {
		float vx = bulletSpeed * Mathf.Cos(radian);
		float vy = bulletSpeed * Mathf.Sin(radian);

		Rigidbody2D body = bullet.GetComponent<Rigidbody2D>();
		body.velocity = new Vector2(vx, vy);
		body.AddTorque(bulletTorque);
	}
}
