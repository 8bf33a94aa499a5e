// Stand-in for the social-network SDK's FB (Facebook.Unity): logs the call; Init completes at once and calls back.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool _isUnityShown);

    public static class FB
    {
        public static void Init(InitDelegate _onInitComplete = null, HideUnityDelegate _onHideUnity = null, string _authResponse = null)
        {
            Debug.Log("[FB] Init");
            if (_onInitComplete != null)
            {
                _onInitComplete();
            }
        }
    }
}
