/*
 * Resolves an enemy bullet's contacts. Hitting the player deals one damage through the stage
 * controller and removes the bullet, leaving a 0.7-scale effect. Touching a player bullet or an
 * impact moves it to the PlayerBullet layer, and any other contact removes it.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour {

	public GameObject removeEffectPrefab;

	public IStageController stageController { get; set; }

	void OnCollisionEnter2D(Collision2D collision) {
		string tag = collision.collider.tag;
		if ( tag == "Player" ) {
			stageController.DamageToPlayerShip(1);
			RemoveBullet();
		}
		else if ( tag == "PlayerBullet" || tag == "Impact" ) {
			gameObject.layer = LayerMask.NameToLayer("PlayerBullet");
		}
		else {
			RemoveBullet();
		}
	}

	void RemoveBullet() {
		GameObject effect = Instantiate(removeEffectPrefab, transform.position, Quaternion.identity);
		effect.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		Destroy(gameObject);
	}
}
