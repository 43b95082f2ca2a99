using UnityEngine;

public class AimBar : MonoBehaviour {

	public GameObject aimBar;

	private const float maxScopeScale = 0.05f;

	private const float minScopeScale = 0.003f;

	/// <summary>The degree that this item has been set so far.</summary>
	private float actualDegree;

	private float scopeScale = maxScopeScale;

	void Start () {
		AimDegreeVelocity = 2.0f;
		LockInSpeed = 0.02f;
	}

	public bool Visible {
		set { aimBar.SetActive(value); }
	}

	public float AimDegreeVelocity { get; set; }

	public float LockInSpeed { get; set; }

	/// <summary>
	/// Resets Scope Width.
	/// </summary>
	public void ResetScopeWidth() {
		this.scopeScale = maxScopeScale;
	}

	/// <summary>
	/// Aim the target.
	/// </summary>
	/// <param name="target">The coordinate of target.</param>
	public void Aim(Vector3 target) {
		// Angle points from the target toward this object; Degree adds 180 so callers get the
		// direction toward the target.
		float degree = Mathf.Atan2(transform.position.y - target.y, transform.position.x - target.x) * Mathf.Rad2Deg;
		// Wrapped to -180..180 so the bar turns the short way across the seam behind it.
		float deltaDegree = Mathf.DeltaAngle(actualDegree, degree);
		// Turning is limited to AimDegreeVelocity degrees per second, e.g. 2 deg/s at 60 fps moves
		// about 0.033 degrees a frame.
		float actualDeltaDegree = Mathf.Clamp(deltaDegree, -AimDegreeVelocity * Time.deltaTime, AimDegreeVelocity * Time.deltaTime);
		actualDegree += actualDeltaDegree;
		aimBar.transform.rotation = Quaternion.AngleAxis(actualDegree, Vector3.forward);

		// The scope narrows while the raw error is under one degree and widens otherwise; the
		// width stays between minScopeScale and maxScopeScale.
		this.scopeScale += (Mathf.Abs(deltaDegree) < 1f ? -1 : 1) * LockInSpeed * Time.deltaTime;
		this.scopeScale = Mathf.Clamp(this.scopeScale, minScopeScale, maxScopeScale);
		aimBar.transform.localScale = new Vector3(100f, this.scopeScale, 1f);
	}

	/// <summary>Gets the degree of aim.</summary>
	public float Degree { get { return 180 + actualDegree; } }

	/// <summary>
	/// Locked in only once the scope has shrunk all the way to its minimum width.
	/// </summary>
	public bool IsLockIn { get { return this.scopeScale <= minScopeScale ? true : false; } }
}
