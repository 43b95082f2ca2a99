/*
 * Runs a boss that stays hidden, fades in, then spawns a ring of fourteen chaff objects that orbit
 * it until each is knocked loose. Update advances a four-state machine on one shared elapsed
 * timer. The chaff list filled once by PlaceChaffs is read on every later frame by
 * UpdateChaffsPosition, and TearDown empties it when the Enemy hit point setter first reaches
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossGhost : Enemy {

	public GameObject chaffPrefab;

	private const int chaffsCount = 14;
	private const float maxChaffRadius = 2f;

	private const float InvisibleSeconds = 1.5f;
	private const float FadeInSeconds = 2.0f;

	enum State { Invisible, FadeIn, PlaceChaffs, MoveChaffs }
	State state;

	List<Chaff> chaffs;

	float chaffRadius;
	float chaffDegreeOffset;
	float elapsed;

	// Use this for initialization
	void Awake() {
		base.Awake();
		chaffs = new List<Chaff>();
		HitPoint = 20;
		state = State.Invisible;
		IsMissileTarget = true;
	}

	void Start() {
		Alpha = 0;
	}

	// Update is called once per frame
	new void Update() {
		if ( IsDead ) {
			return;
		}
		elapsed += Time.deltaTime;
		switch ( state ) {
		case State.Invisible:
			// The timer is reset only when Invisible ends, so FadeIn counts from zero and Alpha
			// ramps from 0 to 1 over two seconds; for example, 0.5 seconds in gives 0.25.
			if ( elapsed >= InvisibleSeconds ) {
				Alpha = 0;
				state = State.FadeIn;
				elapsed = 0;
			}
			break;
		case State.FadeIn:
			if ( elapsed >= FadeInSeconds ) {
				Alpha = 1;
				state = State.PlaceChaffs;
			}
			else {
				Alpha = elapsed / FadeInSeconds;
			}
			break;
		// The state changes in the same frame, so PlaceChaffs runs only once and exactly fourteen
		// chaffs exist.
		case State.PlaceChaffs:
			PlaceChaffs();
			state = State.MoveChaffs;
			break;
		case State.MoveChaffs:
			UpdateChaffsPosition();
			break;
		}
	}

	override public void TearDown() {
		RemoveChaffs();
	}

	void PlaceChaffs() {
		for ( int i = 0 ; i < chaffsCount ; ++i ) {
			GameObject chaffObj = Object.Instantiate(chaffPrefab, transform.position, Quaternion.identity);
			Chaff chaff = chaffObj.GetComponent<Chaff>();
			chaffs.Add(chaff);
		}
	}

	void UpdateChaffsPosition() {
		// Radius and angle grow per frame, not per second: starting at 0, the radius reaches about
		// 2 after 50 frames, and the ring turns 0.4 degrees each frame.
		if ( this.chaffRadius < maxChaffRadius ) {
			this.chaffRadius += 0.04f;
		}
		this.chaffDegreeOffset += 0.4f;
		for ( int i = 0 ; i < chaffsCount ; ++i ) {
			Chaff chaff = chaffs[i];
			// Once a chaff has collided it never becomes controllable again, so it is left to
			// physics and no longer kept in the ring.
			if ( !chaff.IsControllable ) {
				continue;
			}

			// Chaffs are spaced 360/14, about 25.7 degrees, apart and shifted by the shared
			// offset, so chaff 7 is always opposite chaff 0.
			float radian = (chaffDegreeOffset + (360f / chaffsCount) * i) * Mathf.Deg2Rad;
			float x = this.chaffRadius * Mathf.Cos(radian);
			float y = this.chaffRadius * Mathf.Sin(radian);

			chaff.transform.position = transform.position + new Vector3(x, y);
		}
	}

	/// <summary>
	/// This is reached through TearDown, so it runs once when hit points first drop to zero.
	/// </summary>
	void RemoveChaffs() {
		for ( int i = 0 ; i < chaffs.Count ; ++i ) {
			Object.Destroy(chaffs[i].gameObject);
		}
		chaffs.Clear();
	}
}
