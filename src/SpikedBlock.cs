/*
 * On request, moves the touched spikes of this block to sorting order 85 and the block itself to
 * 86, so the block draws just above its spikes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpikedBlock : MonoBehaviour
{
    public List<GameObject> spikes;
    public GameObject block;

    private const int FrontLayerOrder = 85;

    public void ShowSpikesOnTop()
    {
        foreach (var spike in spikes)
        {
            var spk = spike.GetComponent<Spike>();
            // Spikes that were never touched ignore this and keep their order.
            spk.ShowSpikeOnTop(FrontLayerOrder);
        }

        var renderer = block.GetComponent<SpriteRenderer>();
        renderer.sortingOrder = FrontLayerOrder + 1;
    }
}
