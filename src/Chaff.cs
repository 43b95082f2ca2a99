/*
 * Keeps a shield object on top of this chaff every frame and marks the chaff uncontrollable after
 * its first collision, so its owner stops placing it.
 */
using UnityEngine;

public class Chaff : MonoBehaviour {
	
	public GameObject chaffShieldPrefab;

	private GameObject chaffShield;

	void Start() {
		chaffShield = Instantiate(chaffShieldPrefab, transform.position, Quaternion.identity);
		IsControllable = true;
	}

	void Update() {
		chaffShield.transform.position = transform.position;
	}

	public bool IsControllable { get; private set; }

	public void OnCollisionEnter2D(Collision2D collision) {
		IsControllable = false;
	}
}
