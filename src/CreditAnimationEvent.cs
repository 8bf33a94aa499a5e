/*
 * Animation event target that loads the main scene when the credits end.
 */
using UnityEngine;

public class CreditAnimationEvent : MonoBehaviour
{
    public void CreditsEnd()
    {
        SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.GetMainSceneName());
    }
}
