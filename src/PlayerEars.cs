/*
 * Keeps a free-standing object on earsPosition every frame while its rotation eases toward the
 * player's.
 */
using UnityEngine;

public class PlayerEars : MonoBehaviour
{
	/***** Attributs ******/
	private Transform trans;
	private Transform playerTrans;
	public Transform earsPosition;

	public float rotationLerpSpeed=1;


	/***** Functions *****/
	void Start ()
	{
		trans = transform;
		// Unparented so the rotation follows only the lerp below.
		trans.SetParent(null);
		playerTrans = Player.Instance.transform;
	}
	
	void Update ()
	{
		trans.position = earsPosition.position;
		trans.rotation = Quaternion.Lerp(trans.rotation, playerTrans.rotation, Time.deltaTime*rotationLerpSpeed);

	}
}
