using UnityEngine;

public class FxAutodestruct : MonoBehaviour {

    ParticleSystem ps;

	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(ps != null)
        {
            // Removes the object when all particles finish; without a ParticleSystem it stays.
            if (!ps.IsAlive())
                GameObject.Destroy(gameObject);
        }
	}
}
