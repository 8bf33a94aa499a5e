/*
 * Checks the article for artId at start and removes this object if it is already unlocked. GetIt
 * plays a jingle, stops the particles and removes the object.
 */
using UnityEngine;

public class HiddenArt : MonoBehaviour
{

    public int artId;

    public ParticleSystem partSystem;

	// Use this for initialization
	void Start ()
    {
        BlackBookManager.BlackBookArticle _art = BlackBookManager.Instance.GetArtById(artId);

        if (_art == null)
        {
            // Unknown IDs are only logged, and the object stays in the scene.
            Debug.Log("No art with ID "+ artId);
            return;
        }

        if(_art.unlocked)
        {
            Debug.Log(artId + " already unlocked");
            Destroy(gameObject);
        }

	}
	public void GetIt()
    {
        VandalsAudioManager.Instance.PlayJingleHiddenArt();
        partSystem.Stop();
        Destroy(gameObject);
    }
}
