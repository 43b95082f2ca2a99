using UnityEngine;

public class BoneMissile : MonoBehaviour {

	/// <summary>角速度[deg/s]</summary>
	private const float RotateSpeed = 0.3f;

	/// <summary>自機.</summary>
	public GameObject PlayerShip {get; set;}

	private Rigidbody2D body;

	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		// Steers toward the player ship each frame, so PlayerShip must be set before the first
		// Update.
		Missile.Control(PlayerShip.transform, transform, body, Skeleton.BulletSpeed, RotateSpeed);
	}
}
