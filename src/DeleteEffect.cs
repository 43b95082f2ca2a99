/*
 * Removes its game object 0.15 seconds after it starts, for short-lived effects.
 */
using UnityEngine;

public class DeleteEffect : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 0.15f);
    }

}
