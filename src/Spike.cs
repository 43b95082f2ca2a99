/*
 * Raises its sprite's sorting order on request, but only after something has entered its trigger;
 * before that the request does nothing.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    private bool isTouched;

    // Start is called before the first frame update
    void Start()
    {
        this.isTouched = false;
    }

    public void ShowSpikeOnTop(int layerOrder)
    {
        if (!isTouched)
        {
            return;
        }

        var spr = GetComponent<SpriteRenderer>();
        spr.sortingOrder = layerOrder;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        isTouched = true;
    }
}
