/*
 * A graffiti spot square. Start checks the graf, draw and picture cameras and disables the first
 * two. It then wires the HUD icon so that holding it shows the graf lure area and releasing it
 * hides the area, and picks the mask axis and materials from the square's yaw. Entering, unless
 * the graf HUD reports a cancel, records this square as the one being painted, hides the action
 * and asks input to start painting. PaintIt then hides the action, deactivates the objective
 * indicator and raises OnPaintIt.
 */
using System;
using System.Collections.Generic;
using ToJ;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;


public class PaintSquare : SquareElement
{
	public delegate void		PaintSquareDelegate(PaintSquare	_paintSquare);
	/// <summary>
	/// Holds the last square entered for painting; this class sets it but never clears it.
	/// </summary>
	public static PaintSquare	CurrentPaintedSquare;

	[Header("Paint")]
	public Transform				grafPosition;
	public Transform				itemsPosition;
	public Collider					drawCollider;
	public Camera					grafViewCamera;
	public Transform				grafDrawArea;
	public TakeScreenshot			pictureCamera;
	public DrawCanvas				drawCanvas;
	public DrawCamera				drawCamera;
	public RawImage					currentDraw;
	public RawImage					previousDraw;
	public RawImage					finalDraw;

	[Header("Mask")]
	public ToJ.Mask					mask;
	public Material					alongXMaterial;
	public Material					alongZMaterial;

	public PaintSquareDelegate		OnPaintIt;
	public ObjectiveIndicator		indicator;

	public bool						askForPseudo;

	[Header("Post renderers")]
	public List<MonoBehaviour>		postRendererUsed			= new List<MonoBehaviour>();

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(this.transform.position + new Vector3(0, 0.4f, 0), "icon_graf.png", false);
	}

	void Start()
	{
		if (this.grafViewCamera == null)
			Debug.LogError("No graf camera affected to " + this.name);	
		else
			this.grafViewCamera.gameObject.SetActive(false);

		if (this.drawCamera == null)
			Debug.LogError("No draw camera affected to " + this.name);	
		else
			this.drawCamera.gameObject.SetActive(false);

		if (this.pictureCamera == null)
			Debug.LogError("No pictureCamera affected to " + this.name);	

		HUDActionButtons.IconButton	icon = HUDInGameManager.Instance.ActionButtonsHUD.GetIconFromSquare(parentSquare);
		icon.Movements[1]._valueB = Vector3.one * 0.5f;

		SetActionVisible(true, true);

		icon.AddButtonCallback(null,
			new HUDButtonEvents.PointerUpDelegate(OnClickUp),
			new HUDButtonEvents.PointerStayDownDelegate(OnStayDown));

		// Mask init
		MaskInit();
	}

	void			MaskInit()
	{
		// The yaw is clamped to 0–360 degrees. Within 45 degrees of zero (for example 30 or 340)
		// the mask maps along Z; any other yaw, such as 90, 180 or 270, maps along X.
		float	angle = ToolsPersos.ClampAngle360(transform.eulerAngles.y);

		if (angle >= 0 && angle <= 45 ||
			angle >= 315 && angle <= 360)
		{
			mask.maskMappingWorldAxis = ToJ.Mask.MappingAxis.Z;
			currentDraw.material = alongZMaterial;
			previousDraw.material = alongZMaterial;
			finalDraw.material = alongZMaterial;
		}
		else
		{
			mask.maskMappingWorldAxis = ToJ.Mask.MappingAxis.X;
			currentDraw.material = alongXMaterial;
			previousDraw.material = alongXMaterial;
			finalDraw.material = alongXMaterial;
		}

		mask.gameObject.SetActive(false);
	}

	void			OnStayDown(GameObject	_go)
	{
		LureManager.Instance.ShowLureAreaEffect(parentSquare.transform.position,
		 	LureManager.Instance.grafAOE, true);
	}

	void			OnClickUp(GameObject	_go)
	{
		LureManager.Instance.HideLureAreaEffect();
	}

	public			override bool		IsActionAvailable()
	{
		return GameManager.Instance.ActionAvailable(ActionsPool.Action.ActionType.Paint);
	}

	public 	override void DoActionEnter()
	{
		// Returning here, before CurrentPaintedSquare is set, means a canceled graf leaves any
		// earlier value in place.
		if (HUDInGameManager.Instance.GrafHUD.IsActionCanceled)
			return;

		PaintSquare.CurrentPaintedSquare = this;

		SetActionVisible(false, false);

		InputManager.Instance.PressPaint();
	}

	public			void			PaintIt()
	{
		EndGraph();
	}

	private void EndGraph()
	{
		SetActionVisible(false, true);

		if (indicator != null)
			indicator.Deactivate();

		if (OnPaintIt != null)
			OnPaintIt(this);
	}
}
