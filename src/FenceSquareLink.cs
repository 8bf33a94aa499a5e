using UnityEngine;

/// <summary>
/// Fence standing on a square link. The link itself is made passable by SquareLink.CutFence;
/// this only changes what is seen.
/// </summary>
[System.Serializable]
public class FenceSquareLink : MonoBehaviour
{
    [SerializeField]
    private GameObject fenceVisual;         // the whole fence
    [SerializeField]
    private GameObject cutFenceVisual;      // the fence with its hole

    public void CutFence()
    {
        fenceVisual.SetActive(false);
        cutFenceVisual.SetActive(true);
    }
}
