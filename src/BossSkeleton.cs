/*
 * Runs a boss fought in rounds: it idles, spawns a growing number of spinning LaserBone enemies
 * one at a time, and then waits until all of them are removed. Each removed bone costs it one hit
 * point and shrinks it. When the next round would place no bones, it spawns a Skeleton enemy
 * instead, hides its own sprite, and follows the Skeleton until that Skeleton dies, then sets its
 * own hit points to zero. RemoveDestroyedBone runs every frame before the state switch, linking
 * the bones list to the hit point count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkeleton : Enemy {

	public GameObject laserBonePrefab;

	public GameObject skeletonPrefab;

	private Rigidbody2D bossBody;

	private const float IdlingSeconds = 2f;

	private const float placeIdelSeconds = 1.5f;

	private const float BoneRotateVelocity = 1440f;

	private const int MaxHitPoint = 16;

	enum State { Idling, PlaceBone, WaitingForBoneDestroyed, AppearBoss, WaitingBeaten }
	State state;

	float elapsedSeconds;
	int placeBoneCount = 1;
	int placeLeftCount;

	float firstScale;

	List<LaserBone> bones = new List<LaserBone>();

	Skeleton skeleton;

	// Use this for initialization
	void Awake() {
		bossBody = GetComponent<Rigidbody2D>();
		HitPoint = MaxHitPoint;
		this.firstScale = transform.localScale.x;
		IsMissileTarget = false;
	}

	void Start() {
	}

	// Update is called once per frame
	void Update() {
		elapsedSeconds += Time.deltaTime;
		RemoveDestroyedBone();
		switch ( state ) {
		case State.Idling:
			if ( elapsedSeconds > IdlingSeconds ) {
				elapsedSeconds = 0;
				state = State.PlaceBone;
                // Rounds place 1, 2, 3 and more bones, capped at HitPoint - 1 so the last point is
                // kept. With 16 hit points, the rounds place 1, 2, 3, 4 and 5 bones (15 in total),
                // leaving 1. The next cap is 0, which sends the boss to AppearBoss.
                placeLeftCount = Mathf.Min(placeBoneCount, HitPoint - 1);
				placeBoneCount += 1;
				if ( placeLeftCount <= 0 ) {
					state = State.AppearBoss;
				}
			}
			break;
		case State.PlaceBone:
			// The first bone of a round appears 1.5 seconds after idling ends, and each further
			// bone follows 1.5 seconds later.
			if ( elapsedSeconds > placeIdelSeconds ) {
				PlaceBone();
				elapsedSeconds = 0;
				placeLeftCount -= 1;
				if ( placeLeftCount <= 0 ) {
					state = State.WaitingForBoneDestroyed;
				}
			}
			break;
		case State.WaitingForBoneDestroyed:
			// A round ends only after RemoveDestroyedBone has dropped every bone, which happens
			// once each bone has faded out and set IsRemoved.
			if ( bones.Count == 0 ) {
				state = State.Idling;
			}
			break;
		case State.AppearBoss:
			// This case runs for a single frame: the Skeleton receives the same stage, effect and
			// player references this boss holds and is registered with the stage controller.
			GameObject skeletonObj = Instantiate(skeletonPrefab, transform.position, Quaternion.identity);
			skeleton = skeletonObj.GetComponent<Skeleton>();
			skeleton.stageController = this.stageController;
			skeleton.removeEffectPrefab = this.removeEffectPrefab;
			skeleton.playerShip = this.playerShip;
			skeleton.DeadFadeOutTime = Constant.Stage.BossDeadFadeSeconds;
			// The sprite is made fully transparent rather than destroyed, so the boss stays alive
			// to follow the Skeleton.
			GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
			this.stageController.AddEnemy(skeleton);
			state = State.WaitingBeaten;
			break;
		case State.WaitingBeaten:
			// Copying position and both velocities keeps the invisible boss moving with the
			// Skeleton between frames.
			if ( skeleton != null ) {
				transform.position = skeleton.transform.position;
				Rigidbody2D skelBody = skeleton.GetComponent<Rigidbody2D>();
				bossBody.velocity = skelBody.velocity;
				bossBody.angularVelocity = skelBody.angularVelocity;
			}
			// Setting HitPoint to 0 marks this boss dead through the Enemy setter.
			if ( skeleton.IsDead ) {
				HitPoint = 0;
			}
			break;
		}
	}

	void PlaceBone() {
		// Bones appear at random positions with x in [-4, 10] and y in [-4, 4].
		float x = Random.Range(-4f, 10f);
		float y = Random.Range(-4f, 4f);
		GameObject obj = Instantiate(laserBonePrefab, new Vector3(x, y, 0), Quaternion.identity);
		Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
		body.angularVelocity = BoneRotateVelocity;
		LaserBone bone = obj.GetComponent<LaserBone>();
		bone.stageController = this.stageController;
		bone.playerShip = this.playerShip;
		this.stageController.AddEnemy(bone);

		bones.Add(bone);
	}

	void RemoveDestroyedBone() {
		// Iterating backwards means RemoveAt never shifts an element that has not been checked
		// yet.
		for ( int i = bones.Count - 1 ; i >= 0 ; --i ) {
			var bone = bones[i];
			if ( bone.IsRemoved ) {
				HitPoint -= 1;
				UpdateBossScale();
				bones.RemoveAt(i);
			}
		}
	}

	void UpdateBossScale() {
		// Scale falls linearly toward 1 as hit points drop; for example, with firstScale 3 and
		// HitPoint 9, scale = 1 + 2 * 8 / 16 = 2. Max keeps it at no less than 1.
		var scale = 1f + (firstScale - 1f) * (HitPoint - 1) / MaxHitPoint;
		scale = Mathf.Max(scale, 1f);
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
