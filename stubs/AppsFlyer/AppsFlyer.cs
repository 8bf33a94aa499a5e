// Stand-in for the install-attribution SDK's static class (no namespace): each call logs one line and does no more.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string _key)
    {
        Debug.Log("[AppsFlyer] setAppsFlyerKey " + _key);
    }

    public static void setIsDebug(bool _isDebug)
    {
        Debug.Log("[AppsFlyer] setIsDebug " + _isDebug);
    }

    public static void setAppID(string _appId)
    {
        Debug.Log("[AppsFlyer] setAppID " + _appId);
    }

    public static void init(string _devKey, string _callbackObject)
    {
        Debug.Log("[AppsFlyer] init " + _devKey + " " + _callbackObject);
    }
}
