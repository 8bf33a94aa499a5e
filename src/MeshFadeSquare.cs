/*
 * On entry, fades the mesh in or out according to currentMode, and Mode.None does nothing. In
 * every case the action is then marked inactive.
 */
using UnityEngine;

public class MeshFadeSquare : SquareElement
{
	public enum Mode
	{
		None,
		FadeIn,
		FadeOut
	}

	[Header("Mesh renderer")]
	public MeshRendererFade meshFade;
	public Mode currentMode;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void DoActionEnter()
	{
		Debug.Log("DoActionEnter");
		switch(currentMode)
		{
			case Mode.FadeIn:
				meshFade.FadeIn();
				break;
			case Mode.FadeOut:
				meshFade.FadeOut();
				break;
		}

		IsActionActive = false;
	}
}
