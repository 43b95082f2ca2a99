/*
 * Defines an enemy with one hit point and otherwise the base behaviour.
 */
using UnityEngine;

public class Jar : Enemy {

    public Jar() {
    }

	void Awake() {
		base.Awake();
		HitPoint = 1;
	}
}
