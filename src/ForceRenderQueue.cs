/*
 * Stores a base render queue and an index for a required Renderer; the enum values match Unity's
 * built-in queue numbers.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ForceRenderQueue : MonoBehaviour {

    public enum UsedQueue
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTests = 2450,
        Transparent = 3000,
        Overlay = 4000,
    }

    public int renderQueueIndex;
    public UsedQueue baseQueue = UsedQueue.Background;
    
}
