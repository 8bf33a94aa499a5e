/*
 * Moves this object sideways to follow the player's horizontal offset from the screen centre,
 * recomputed every frame from the main camera.
 */
using UnityEngine;

public class AudioScreenBasedSounds : MonoBehaviour
{
	private static AudioScreenBasedSounds instance;
	private float distPlayerToCenter;

	public static AudioScreenBasedSounds Instance
	{
		get
		{
			if (instance == null)
			{
				Debug.LogError("Pas de earsPan attaché à PlayerEars");
			}
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
		
	}

	private void Update()
	{
		Vector3 playerToScreenPoint = Camera.main.WorldToScreenPoint(Player.Instance.transform.position);
		distPlayerToCenter = playerToScreenPoint.x - Screen.width / 2;

		Vector3 positionTemp = transform.localPosition;
		// Screen.width / 2 is integer division. For a 1920 px screen with the player at x = 1440:
		// 1440 - 960 = 480, and 480 / 5760 ≈ 0.083. An on-screen player stays within about ±1/6.
		positionTemp.x = distPlayerToCenter / (Screen.width * 3);

		transform.localPosition = positionTemp;
	}
}
