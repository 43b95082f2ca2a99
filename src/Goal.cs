/*
 * Reports a goal once a Player-tagged rigidbody stays inside this trigger while moving slowly.
 * IsGoaled only becomes true after Start and never resets.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    private const float lowSpeedMagnitude = 1f;

    public bool IsGoaled { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        IsGoaled = false;
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        var tag = collider.gameObject.tag;

        if (tag == "Player") {
            var body = collider.gameObject.GetComponent<Rigidbody2D>();
            // A squared speed below 1 means a speed below 1 unit per second; a velocity of (0.6,
            // 0.7) gives 0.85 and counts.
            if (body.velocity.sqrMagnitude < lowSpeedMagnitude)
            {
                IsGoaled = true;
            }
        }
    }
}
