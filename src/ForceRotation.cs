/*
 * Every frame, after Update, sets this object's forward direction to its root's forward.
 */
using UnityEngine;

public class ForceRotation : MonoBehaviour {

    Transform _trans;

	// Use this for initialization
	void Awake () {
        _trans = transform;
	}
	
	void LateUpdate () {
        _trans.forward = _trans.root.forward;
	}
}
