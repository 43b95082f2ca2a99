/*
 * Drives a pumpkin boss that creates two arms, waits, then patrols left and right along x while
 * the arms' hands circle it. Update runs a state machine: Initialize places the arms, FirstHolding
 * waits two seconds, and MoveLeft and MoveRight swing between the start position and ten units to
 * its left. RotateArms computes hand points on a circle, and MoveArms turns them into shoulder and
 * hand positions for each arm. On death the arms are destroyed and the boss stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossPunpkin : Enemy {

	public GameObject ArmPrefab;

	private const float LeftMovePosition = -10.0f;

	private const float FirstHoldingSeconds = 2.0f;

	List<PunpkinArm> arms = new List<PunpkinArm>();

	/// <summary>
	/// Starting at 180 puts arm 0's hand on the left (cos 180 = -1) and arm 1's, 180 degrees
	/// further, on the right.
	/// </summary>
	private float armsDegree = 180.0f;

	private float moveVelocityX = -1.25f;

	#region StateMachine
	enum State { Initialize, FirstHolding, MoveLeft, MoveRight }
	State state;

	Vector3 firstPosition;
	float movedX;
	float elapsed;

	void Awake() {
		base.Awake();
		HitPoint = 20;
		IsMissileTarget = true;
	}

	// Use this for initialization
	void Start() {
		firstPosition = transform.position;
	}
	
	// Update is called once per frame
	new void Update() {
		// The arms are separate objects, so they are destroyed on the first dead frame; the Count
		// check skips the loop on later frames.
		if ( IsDead ) {
			if ( arms.Count > 0 ) {
				foreach ( var arm in arms ) {
					Object.Destroy(arm.gameObject);
				}
				arms.Clear();
			}
			return;
		}
		elapsed += Time.deltaTime;
		switch ( state ) {
		case State.Initialize:
			PlaceArms();
			state = State.FirstHolding;
			elapsed = 0;
			break;
		case State.FirstHolding:
			if ( elapsed >= FirstHoldingSeconds ) {
				RotateArms();
				state = State.MoveLeft;
			}
			break;
		case State.MoveLeft:
			RotateArms();
			this.movedX += this.moveVelocityX * Time.deltaTime;
			// movedX is an offset from the start kept within [-10, 0]; at 1.25 units per second
			// each leg takes 8 seconds, and any overshoot is clamped before the direction flips.
			if ( this.movedX < LeftMovePosition ) {
				this.movedX = LeftMovePosition;
				this.moveVelocityX = -this.moveVelocityX;
				state = State.MoveRight;
			}
			UpdatePosition(firstPosition, this.movedX);	
			break;
		case State.MoveRight:
			RotateArms();
			this.movedX += this.moveVelocityX * Time.deltaTime;
			if ( this.movedX > 0f ) {
				this.movedX = 0;
				this.moveVelocityX = -this.moveVelocityX;
				state = State.MoveLeft;
			}
			UpdatePosition(firstPosition, this.movedX);	
			break;
		}
	}
	#endregion

	/// <summary>
	/// The position is rebuilt from the saved start each frame, so x cannot drift, and y and z keep
	/// their start values.
	/// </summary>
	void UpdatePosition(Vector3 firstPosition, float movedX) {
		transform.position = firstPosition + new Vector3(movedX, 0, 0);
	}

	void PlaceArms() {
		for ( int i=0 ; i<2 ; ++i ) {
			// Arm 0 starts 0.8 units left and unrotated; arm 1 starts 0.8 units right, turned 180
			// degrees.
			var offset = new Vector3((i == 0 ? -0.8f : 0.8f), 0, 0);
			int rotation = (i == 0 ? 0 : 180);
			var instance = Instantiate(ArmPrefab, transform.position + offset, Quaternion.AngleAxis(rotation, Vector3.forward));
			this.arms.Add(instance.GetComponent<PunpkinArm>());
		}
	}

	/// <summary>
	/// Each shoulder sits 0.5 units from the centre on the line toward its hand, so each arm points
	/// straight outward; the list order ties hands[0] to arms[0].
	/// </summary>
	void MoveArms(Vector2 leftHandPosition, Vector2 rightHandPosition) {
		float radius = 0.5f;
		var hands = new List<Vector2>() { leftHandPosition, rightHandPosition };
		var i = 0;
		foreach ( var hand in hands ) {
			float rad = Mathf.Atan2(hand.y - transform.position.y, hand.x - transform.position.x);
			var sholderPosition = transform.position + new Vector3(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad), 0);
			arms[i].SetPosition(sholderPosition, hand);

			++i;
		}
	}

	void RotateArms() {
		float radius = 5f;
		// Hands turn 45 degrees per second on a radius-5 circle and stay 180 degrees apart; for
		// example, at armsDegree 270 arm 0's hand is 5 units below the centre and arm 1's is 5
		// units above.
		armsDegree += 45f * Time.deltaTime;
		var handPositions = new List<Vector3>();
		for ( int i = 0 ; i < this.arms.Count ; ++i ) {
			float rad = (this.armsDegree + 180 * i) * Mathf.Deg2Rad;	
			handPositions.Add(transform.position + new Vector3(radius * Mathf.Cos(rad), radius * Mathf.Sin(rad)));
		}
		// This reads indices 0 and 1, so PlaceArms must have run first; the state order guarantees
		// that, because Initialize precedes every state that rotates.
		MoveArms(handPositions[0], handPositions[1]);
	}
}
