/*
 * Holds only a private helper that logs messages prefixed "[IOSSavedGame]".
 */
using UnityEngine;

public class IOSSavedGame : MonoBehaviour {

    void DebugLog(string _log)
    {
        Debug.Log("[IOSSavedGame] " + _log);
    }
}
