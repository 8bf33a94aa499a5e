/*
 * Watches this object's particle system and returns it to the shared pool once a started playback
 * has fully finished.
 */
using UnityEngine;

public class FxAutoRelease : MonoBehaviour
{
	ParticleSystem ps;
	bool isPlaying = false;

	void Start()
	{
		ps = GetComponent<ParticleSystem> ();
	}

	void Update()
	{
		if (ps != null)
		{
			if (ps.isPlaying && !isPlaying)
			{
				isPlaying = true;
			}
			if (!ps.IsAlive() && isPlaying)
			{
				isPlaying = false;
				FxsManager.instance.ReleaseFx(ps);
			}
		}
	}
}
