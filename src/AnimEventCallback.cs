/*
 * Forwards an animation event as a named message to the configured object, if one is set.
 */
using UnityEngine;

public class AnimEventCallback : MonoBehaviour {
    [SerializeField] GameObject objectToCall;
    [SerializeField] string functionToCall;

    public void MyAnimEvent() {
        if (objectToCall != null)
            objectToCall.SendMessage(functionToCall);
    }
}
