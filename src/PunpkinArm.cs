/*
 * Moves an arm's shoulder and hand objects to given world points; BossPunpkin calls it each frame
 * it rotates its arms.
 */
using UnityEngine;

public class PunpkinArm : MonoBehaviour {

	public GameObject sholder;
	public GameObject hand;

	public void SetPosition(Vector2 sholderPosition, Vector2 handPosition) {
		sholder.transform.position = sholderPosition;
		hand.transform.position = handPosition;
	}
}
