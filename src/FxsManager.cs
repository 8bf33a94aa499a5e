/*
 * Pools pre-instantiated particle systems per named effect and plays them by name. Awake sets the
 * static instance and builds, for each inspector entry, its instances plus a free list and a used
 * list. PlayFx moves one instance from free to used, places it and starts it. ReleaseFx stops,
 * reparents and deactivates an instance before moving it back to free. A second dictionary maps
 * every instance to its entry, so release needs only the particle system.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxsManager : MonoBehaviour
{
	public static FxsManager instance;

	[System.Serializable]
	public class FxElement
	{
		public string name;
		public ParticleSystem partSystemPrefab;

		List<ParticleSystem> partSystemInstances;
		public int poolQuantity;

		public Vector3 positionOffset;
		public Vector3 rotationOffset;

		List<ParticleSystem> freePartSystems;
		List<ParticleSystem> usedPartSystems;

		public List<ParticleSystem> PartSystemInstances
		{
			get { return partSystemInstances; }
			set { partSystemInstances = value; }
		}

		public void Init()
		{
			// Copies the instance list so every pooled system starts free; PartSystemInstances
			// must already be filled.
			freePartSystems = new List<ParticleSystem>(partSystemInstances);
			usedPartSystems = new List<ParticleSystem>();
		}

		public ParticleSystem GetFreePartSystem()
		{
			// Takes the last free instance, so the most recently released one is reused first.
			if (freePartSystems.Count > 0)
			{
				usedPartSystems.Add(freePartSystems[freePartSystems.Count - 1]);
				freePartSystems.RemoveAt(freePartSystems.Count - 1);
				return usedPartSystems[usedPartSystems.Count - 1];
			}
			Debug.LogError("Not enough " + name + " fx in pool!");
			return null;
		}

		public void ReleasePartSystem(ParticleSystem _partSystem)
		{
			usedPartSystems.Remove(_partSystem);
			freePartSystems.Add(_partSystem);
		}
	}

	public bool debugMode;
	public FxElement[] fxsArray;

    private Dictionary<string, FxElement> fxsNameDict = null;
	private Dictionary<ParticleSystem, FxElement> fxsParticlesDict = null;

	void Awake()
	{
		instance = this;
		InitializeParticlesInstance();
	}
	
    void InitializeParticlesInstance()
    {
        fxsNameDict = new Dictionary<string, FxElement>();
        fxsParticlesDict = new Dictionary<ParticleSystem, FxElement>();
        foreach (FxElement element in fxsArray)
		{
            InitFxElement(element);
		}
    }

	void InitFxElement(FxElement _element)
	{
        DebugLog("InitFxElement " + _element.name);
		// An entry failing any check is skipped without pooling, and PlayFx later reports its name
		// as unknown; for duplicate names, the first entry stays registered.
		if (fxsNameDict.ContainsKey(_element.name))
		{
			Debug.LogError("Multiple fxs have same name : " + _element.name);
			return;
		}
		if (_element.partSystemPrefab == null)
		{
			Debug.LogError("No prefab set for fx : " + _element.name);
			return;
		}
		if (_element.poolQuantity <= 0)
		{
			Debug.LogError("No quantity set for : " + _element.name);
			return;
		}

		_element.PartSystemInstances = new List<ParticleSystem>();
		for (int i = 0; i < _element.poolQuantity; i++)
		{
			// Parented to the manager while keeping the prefab's world pose, then parked far off
			// and inactive until PlayFx uses it.
			_element.PartSystemInstances.Add(Instantiate<ParticleSystem>(_element.partSystemPrefab, transform, true));
            _element.PartSystemInstances[i].transform.position = new Vector3(9999f, 9999f, 9999f);
            _element.PartSystemInstances[i].gameObject.SetActive(false);

			fxsParticlesDict.Add(_element.PartSystemInstances[i], _element);
		}
		_element.Init();
		fxsNameDict.Add(_element.name, _element);
	}

	public ParticleSystem PlayFx(string _name, Vector3 _position, bool _useOffset = true)
	{
		return PlayFx(_name, _position, Quaternion.identity, _useOffset);
	}

	public ParticleSystem PlayFx(string _name, Vector3 _position, Quaternion _rotation, bool _useOffset = true)
	{
		DebugLog("PlayFx => " + _name + " at position " + _position + " with rotation : " + _rotation + " _useOffset : " + _useOffset);
		if (!fxsNameDict.ContainsKey(_name))
		{
			Debug.LogError("No particle system with name " + _name);
			return null;
		}

		ParticleSystem fxInst = fxsNameDict[_name].GetFreePartSystem();
		if (fxInst != null)
		{
			fxInst.transform.position = _position;
			fxInst.transform.rotation = _rotation;
			if (_useOffset)
			{
				fxInst.transform.position += fxsNameDict[_name].positionOffset;
				// The position offset is added in world space, while the rotation offset is
				// multiplied on the right, so it turns the effect about its own axes after the
				// caller's rotation.
				fxInst.transform.rotation *= Quaternion.Euler(fxsNameDict[_name].rotationOffset);
			}
			fxInst.gameObject.SetActive(true);
			fxInst.Play();
			return fxInst;
		}
		// Null when the pool is exhausted; GetFreePartSystem has already logged the error.
		return null;
	}

	public void ReleaseFx(ParticleSystem _fx)
	{
		DebugLog("ReleaseFx => " + _fx.name);
		_fx.Stop();
		// Reparenting to the manager undoes any parent a caller set on the returned instance.
		_fx.transform.SetParent(transform);
		_fx.gameObject.SetActive(false);
		fxsParticlesDict[_fx].ReleasePartSystem(_fx);
	}

	void DebugLog(string _log)
	{
		if (debugMode)
			Debug.Log(_log);
	}
}
