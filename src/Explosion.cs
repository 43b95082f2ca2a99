/*
 * Destroys its object after the length of the animator's current base-layer state, so it plays
 * once.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    void Start()
    {
        Animator animator = GetComponent<Animator>();
        Destroy(gameObject, animator.GetCurrentAnimatorStateInfo(0).length);
    }
}
