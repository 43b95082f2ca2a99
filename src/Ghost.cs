/*
 * Defines an enemy with one hit point and otherwise the base behaviour.
 */
using UnityEngine;

public class Ghost : Enemy {

	void Awake() {
		base.Awake();
		HitPoint = 1;
	}
}
