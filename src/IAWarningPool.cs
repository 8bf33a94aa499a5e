/*
 * Keeps a fixed set of warning objects, created inactive under this transform in Start, and
 * exposes them through a static instance set in Awake. GetIAWarning activates the first inactive
 * one, and PushBackIAWarning just deactivates it, which returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAWarningPool : MonoBehaviour {

	public static IAWarningPool instance;

	public GameObject IAWarningPrefab;
	public int poolQuantity = 5;
	public List<GameObject> poolWarningList = new List<GameObject>();
	public List<GameObject> usedWarningList = new List<GameObject>();

	void Awake () 
	{
		instance = this;
	}

	void Start () 
	{
		for(int i = 0; i < poolQuantity; i++) 
		{
			GameObject warning = Instantiate(IAWarningPrefab);
			warning.SetActive(false);
			warning.transform.parent = this.transform;
			poolWarningList.Add(warning);
		}
	}

	public void HideAllWarnings () 
	{
		foreach(GameObject warning in poolWarningList) {
			warning.SetActive(false);
		}
	}

	public GameObject GetIAWarning () 
	{
		GameObject newWarning = null;
		foreach(GameObject warning in poolWarningList) {
			if(!warning.activeSelf) {
				newWarning = warning;
				break;
			}
		}
		// Null is returned when all pooled objects are already active.
		if(newWarning == null) {
			Debug.LogError("No more IAWarning on pool");
			return null;
		}

		newWarning.SetActive(true);
		// Moving the handed-out object to the end of the list lets later searches reach inactive
		// objects first.
		poolWarningList.Remove(newWarning);
		poolWarningList.Add(newWarning);
		return newWarning;
	}

	public void PushBackIAWarning (GameObject _IAWarning)
	{
		if(_IAWarning != null) {
			_IAWarning.SetActive(false);
		}
	}
}
