/*
 * Turns a board square into a hiding spot for the player. Moving onto it records it as the current
 * hideout and shows the hiding HUD. Entering hides the player, reveals a skip-turn action and
 * plays leaves and sound, and exiting undoes these. While linked, the square's open neighbour
 * links are narrowed to player-only traversal and the square blocks sight; unlinking reopens them
 * to everyone.
 */
using UnityEngine;

public class HideOutElement : SquareElement
{
	[Header("Hide out parameters")]
	public Transform _hidingPlace;
	public Renderer visualElementRenderer;
	public Color defautlColor;
	/// <summary>
	/// Static, so only one hideout is recorded at a time; DoActionMoveTo sets it and DoActionExit
	/// clears it to null.
	/// </summary>
	public static HideOutElement		CurrentHideOut;

	[SerializeField]
	private ContextualActionSquare		skipTurnContextual;


	void Start()
	{
		parentSquare.OnSquareWatched		+= SquareWatched;
		parentSquare.OnSquareNoMoreWatched	+= SquareNoMoreWatched;
		// The skip-turn action is registered here but stays hidden until DoActionEnter makes it
		// visible.
		ParentSquare.AddAction(skipTurnContextual);
	}

	public			override void		DoActionMoveTo()
	{
		HideOutElement.CurrentHideOut = this;
		HUDInGameManager.Instance.ShowHiddingHUD();
	}

	public			override void		DoActionEnter()
	{
		Player.Instance.EnterHiddingSquare();
		Player.Instance.Hide();
		skipTurnContextual.SetActionVisible(true);
		ParticleSystem effect = FxsManager.instance.PlayFx("FallingLeaves", transform.position, true);
		// The falling-leaves effect faces opposite the player's facing direction.
		effect.transform.forward = -Player.Instance.transform.forward;
		AudioManager.Instance.PlaySound2D("player_hiding_in");
	}

	public			override void		DoActionExit()
	{
		HideOutElement.CurrentHideOut = null;
		Player.Instance.LeaveHiddingSquare();
		skipTurnContextual.SetActionVisible(false);

		FxsManager.instance.PlayFx("FallingLeaves", transform.position, true);
		AudioManager.Instance.PlaySound2D("player_hiding_out");
		HUDInGameManager.Instance.HideHiddingHUD();
	}

	public			override void		DoLinkToSquare(Square _square)
	{
		foreach (SquareLink neighbour in _square.neighbours)
		{
			// Closed links (None) stay closed; only open links are narrowed to the player.
			if (neighbour.Traversability != SquareLink.TraversabilityOptions.None)
				neighbour.SetTraversability(SquareLink.TraversabilityOptions.Player, false);
		}

		_square.blockSight = true;
	}

	public			override void		DoUnlinkFromSquare(Square _square)
	{
		foreach (SquareLink neighbour in _square.neighbours)
		{
			// Mirrors DoLinkToSquare: closed (None) links stay closed, and the open ones go back
			// to Everyone.
			if (neighbour.Traversability != SquareLink.TraversabilityOptions.None)
				neighbour.SetTraversability(SquareLink.TraversabilityOptions.Everyone, false);
		}

		_square.blockSight = false;
	}

	void SquareWatched()
	{
	}

	void SquareNoMoreWatched()
	{
	}
}
