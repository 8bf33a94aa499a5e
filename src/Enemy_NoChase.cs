/*
 * Enemy behaviour whose Start and Update hooks do nothing yet.
 */
using UnityEngine;

public class Enemy_NoChase : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
