/*
 * Drives the in-game HUD: the lure, whistle and zoom buttons, plus contextual icons over squares
 * and emotes over foes that follow points in the world. Init picks the right- or left-hand button
 * set, subscribes to lure and turn events and wires the pointer callbacks, and it must run before
 * Update. Each frame, Update projects every tracked square or foe to canvas coordinates, and for
 * icons it switches their animations as the player or an enemy enters or leaves the square. Icons
 * and emotes are pooled: an entry whose target is null is reused before a new clone of the model
 * is made. Other code reaches an icon by its square, so AddContextualIcon must come before the
 * SetActionIcon calls for that square.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using SVGImporter;

public class HUDActionButtons : MonoBehaviour 
{
	[Header("Buttons")]
	[SerializeField] private GameObject 	buttonsParent_RH;
	[SerializeField] private Button   		btn_ThrowLure_RH;
	[SerializeField] private Button   		btn_Whistle_RH;
	[SerializeField] private Button   		btn_ZoomIn_RH;
	[SerializeField] private Button   		btn_ZoomOut_RH;

	[SerializeField] private GameObject 	buttonsParent_LH;
	[SerializeField] private Button   		btn_ThrowLure_LH;
	[SerializeField] private Button   		btn_Whistle_LH;
	[SerializeField] private Button   		btn_ZoomIn_LH;
	[SerializeField] private Button   		btn_ZoomOut_LH;

	/// <summary>
	/// This is an alias to the active set's lure button, assigned in Init; every lure method goes
	/// through it.
	/// </summary>
	private Button   		btn_throwLure;
		
	/// <summary>
	/// lureBtnEnable is set by ActivateLureButton and cleared by DeactivateLureButton, and
	/// PressThrowLure does nothing while it is false. Init clears it, so the lure button starts
	/// disabled.
	/// </summary>
	[Header("Lure Button")]
	private bool  			lureBtnEnable = true;

	/// <summary>
	/// These are the lure button graphics: on when a lure is held, off when it is disabled, and
	/// cancel while targeting.
	/// </summary>
	public SVGAsset     	_lureTargetOn;
	public SVGAsset     	_lureTargetOff;
	public SVGAsset     	_lureTargetCancel;


	[Header("Whistle Button")]
	private Button 			btn_whistle;
	public SVGAsset	        _whistleOn;
	public SVGAsset	        _whistleOff;
	
	[Header("Icons")]
	public bool 			_iconFloatMode = true;
	/// <summary>
	/// This is the resting height added to a square's position for its icon. Awake writes it into
	/// the model's first movement as both its A value and its current value.
	/// </summary>
	public float 			_iconVerticalOffset = 0.15f;
	/// <summary>
	/// This is the template icon that AddContextualIcon clones when no free pool entry exists.
	/// </summary>
	public IconButton       _iconContextualModel;
	public List<IconButton> _icons = new List<IconButton>();

	private Button   		btn_ZoomIn;
	private Button   		btn_ZoomOut;

	[Header("Foes emotes")]
	public float			_emoteVerticalOffset = 0.15f;
	public FoeEmote			_emoteModel;
	public List<FoeEmote>  	_emotes = new List<FoeEmote>();
		
	private RectTransform 	canvasRect;
	
	void Awake () 
	{
		// Init caches the model's components. Movements[0] carries the icon's vertical offset, so
		// its A value and current value are set to the configured resting height.
		_iconContextualModel.Init();
		_iconContextualModel.Movements[0]._valueA = new Vector3(0f,_iconVerticalOffset,0f);
		_iconContextualModel.Movements[0]._current = new Vector3(0f,_iconVerticalOffset,0f);
		_emoteModel.Init();
	}

	public void Update()
	{
		// _occupation is 0 for an empty square, 1 with the player on it and 2 with an enemy on it.
		// A branch runs only when the stored value differs, so each change starts its animations
		// once rather than every frame.
		foreach (IconButton iconButton in _icons)
		{
			// An icon whose button is already hidden, or whose square is null, is kept hidden;
			// freed pool entries end up here.
			if(!iconButton._targetButton.activeSelf || iconButton._targetSquare == null)
			{
				iconButton._targetButton.SetActive(false);
				continue;
			}
			
			// Movements[0]._current is the animated lift, so the icon follows its square plus the
			// current vertical offset.
			PositionToUI(canvasRect, iconButton._targetSquare.transform.position + iconButton.Movements[0]._current, iconButton._targetButton.transform as RectTransform);
			
			// Hidden icons keep tracking their square but skip occupation changes, so _occupation
			// keeps its last value.
			if(!iconButton._isIconVisible) continue;


			// When the square empties, the icon drops to its resting height (A) and scales to B,
			// which is the shown scale in SetActionIconVisible.
			if(iconButton._occupation != 0 && !iconButton._targetSquare.IsPlayerOn && !iconButton._targetSquare.IsEnemyOn)
			{
				iconButton._occupation = 0;
				
				iconButton.Movements[0].MoveToA();
				iconButton.Movements[1].MoveToB();
				
				continue;
			}
			
			// With the player on the square, an icon that has an action is lifted to B. A plain
			// icon instead scales toward A, the hidden scale, with 0.2 passed to Move.
			if(iconButton._occupation != 1 && iconButton._targetSquare.IsPlayerOn)
			{
				iconButton._occupation = 1;
				if(iconButton._isIconButton)
				{
					iconButton.Movements[0].MoveToB();
				}
				else
				{
					iconButton.Movements[1].Move(ValueMovementType.GO_TO_VALUEA, 0.2f);
				}
				continue;
			}


			// With an enemy on the square, the icon is lifted to B and shown at scale B.
			if(iconButton._occupation != 2 && iconButton._targetSquare.IsEnemyOn)
			{
				iconButton._occupation = 2;
				
				iconButton.Movements[0].MoveToB();
				iconButton.Movements[1].MoveToB();
				
				continue;
			}
		}

		foreach (FoeEmote emoteFoe in _emotes) 
		{
			// Emotes without a foe (freed, or the foe destroyed) are kept hidden, like icons.
			if(emoteFoe._targetFoe == null)
			{
				emoteFoe._targetEmote.SetActive(false);
				continue;
			}

			// An emote sits _emoteVerticalOffset above its foe, plus the per-emote Offset set by
			// callers.
			PositionToUI(canvasRect, emoteFoe._targetFoe.transform.position + Vector3.up * _emoteVerticalOffset + emoteFoe.Offset, emoteFoe._targetEmote.transform as RectTransform);
		}
	}
	
	/// <summary>
	/// Maps a world point to an anchoredPosition measured from the canvas centre: the viewport
	/// value (0..1) is scaled by the canvas size and shifted by half of it. On a 1920x1080 canvas,
	/// viewport (0.75, 0.5) gives (1440 - 960, 540 - 540) = (480, 0).
	/// </summary>
	private void PositionToUI(RectTransform canvasRect, Vector3 worldPosition, RectTransform target)
	{
		Vector2 pos;
		if(Camera.main == null)
		{
			// With no main camera, the element is moved far off-screen instead of being
			// deactivated.
			pos = new Vector2(-10000,-10000);
		}
		else
		{
			Vector2 ViewportPosition=Camera.main.WorldToViewportPoint(worldPosition);
			pos = new Vector2((ViewportPosition.x*canvasRect.sizeDelta.x)-(canvasRect.sizeDelta.x*0.5f),(ViewportPosition.y*canvasRect.sizeDelta.y)-(canvasRect.sizeDelta.y*0.5f));
		}
		
		target.anchoredPosition=pos;
	}

	/**
	 * METHODS
	 **/
	public void Init()
	{
		// PositionToUI reads canvasRect, so Update and Show need Init to have run first.
		canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
		// Lure events drive the lure button's graphic: obtaining a lure enables it, targeting
		// shows the cancel graphic, and a consumed or thrown lure disables it.
		LureManager.Instance.OnGotLure += ActivateLureButton;
		LureManager.Instance.OnLureTargeting += HandleThrowLureTargeting;
		LureManager.Instance.OnLureConsumed += DeactivateLureButton;
		LureManager.Instance.OnLureThrown += DeactivateLureButton;
		GameManager.Instance.OnEndOfTurn += TurnEnd;

		if( OptionsManager.Instance.LeftHandModeEnable)
		{
			buttonsParent_LH.SetActive(true);
			buttonsParent_RH.SetActive(false);
			btn_whistle   	= btn_Whistle_LH;
			btn_throwLure 	= btn_ThrowLure_LH;
			btn_ZoomIn 		= btn_ZoomIn_LH;
			btn_ZoomOut 	= btn_ZoomOut_LH;
		}
		else
		{
			buttonsParent_LH.SetActive(false);
			buttonsParent_RH.SetActive(true);
			btn_whistle   	= btn_Whistle_RH;
			btn_throwLure 	= btn_ThrowLure_RH;
			btn_ZoomIn 		= btn_ZoomIn_RH;
			btn_ZoomOut 	= btn_ZoomOut_RH;
		}

		// This call comes after the aliases are assigned because it writes through btn_throwLure.
		DeactivateLureButton();

		// While the whistle is held (stay-down), its area of effect is shown at the player;
		// releasing it hides the area.
		HUDButtonEvents hudEventComp = btn_whistle.GetComponent<HUDButtonEvents>();
		hudEventComp.PointerStayDownCallback += WhistlePointerDown;
		hudEventComp.PointerUpCallback += WhistlePointerUp;

		// Zoom starts on press. The up handlers are empty, so nothing here reacts to release.
		hudEventComp = btn_ZoomIn.GetComponent<HUDButtonEvents>();
		hudEventComp.PointerDownCallback += ZoomInDown;
		hudEventComp.PointerUpCallback += ZoomInUp;

		hudEventComp = btn_ZoomOut.GetComponent<HUDButtonEvents>();
		hudEventComp.PointerDownCallback += ZoomOutDown;
		hudEventComp.PointerUpCallback += ZoomOutUp;
	}
	
	/// <summary>
	/// Reuses the first icon that has no square, or else clones the model's button under the same
	/// parent. Sibling index 0 draws the clone behind its existing siblings.
	/// </summary>
	public void AddContextualIcon(Square target)
	{
		IconButton iconButton = GetIconFromSquare(null);
		if(iconButton == null)
		{
			iconButton = new IconButton();
			GameObject newButtonInstance = Instantiate(_iconContextualModel._targetButton) as GameObject;
			newButtonInstance.transform.SetParent(_iconContextualModel._targetButton.transform.parent);
			newButtonInstance.transform.SetSiblingIndex(0);
			iconButton._targetButton = newButtonInstance;
			
			// Init must run before Button, Image or Movements are used.
			iconButton.Init();
			
			_icons.Add(iconButton);
		}
		
		// Nothing checks whether the square already has an icon; GetIconFromSquare returns only
		// the first match.
		iconButton._targetSquare = target;
		
		iconButton._targetButton.SetActive(true);
		// Pointer callbacks, onClick listeners and the button and occupation state left from
		// earlier use are dropped.
		iconButton.ClearButtonCallback();
		iconButton.Button.onClick.RemoveAllListeners();
		iconButton._isIconButton = false;
		iconButton._occupation = 0;
	}
	
	/// <summary>
	/// Linear search that returns the first icon whose square equals target, or null. Passing null
	/// finds a free pool entry.
	/// </summary>
	public IconButton GetIconFromSquare(Square target)
	{	
		foreach (IconButton icon in _icons) 
		{
			if(icon._targetSquare == target)
			{
				return icon;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same pooling as icons: a foe-less entry is reused, or else the model is cloned. The
	/// caller keeps the returned emote to set Offset and to call ShowEmote or HideEmote.
	/// </summary>
	public FoeEmote AddFoeEmote(OverHeadFeedback target)
	{
		FoeEmote emoteFoe = GetEmoteFromEnemy(null);
		if(emoteFoe == null)
		{
			emoteFoe = new FoeEmote();
			GameObject newEmoteInstance = Instantiate(_emoteModel._targetEmote) as GameObject;
			newEmoteInstance.transform.SetParent(_emoteModel._targetEmote.transform.parent);
			newEmoteInstance.transform.SetSiblingIndex(0);
			emoteFoe._targetEmote = newEmoteInstance;
			
			emoteFoe.Init();
			
			_emotes.Add(emoteFoe);
		}
		
		emoteFoe._targetFoe = target;
		
		emoteFoe._targetEmote.SetActive(true);
		
		return emoteFoe;
	}
	
	/// <summary>
	/// Returns the first emote tracking target, or null. Passing null finds a free entry.
	/// </summary>
	public FoeEmote GetEmoteFromEnemy(OverHeadFeedback target)
	{	
		foreach (FoeEmote emote in _emotes) 
		{
			if(emote._targetFoe == target)
			{
				return emote;
			}
		}
		return null;
	}

	public void Show() 
	{
		// Update is called directly so that icons and emotes are placed as soon as the HUD is
		// shown.
		gameObject.SetActive(true);
		
		Update();
	}
	
	
	public void Hide() 
	{
		gameObject.SetActive(false);
	}
	
	/*******************/

	
	public void PressWhistle()
	{
		InputManager.Instance.PressWhistle();
	}
	
	/// <summary>
	/// Toggles lure targeting: OBTAINED enters targeting and TARGETING cancels it; any other state
	/// is ignored. Nothing happens while the button is disabled or while the game manager reports
	/// the lure as unusable.
	/// </summary>
	public void PressThrowLure()
	{
		if(!lureBtnEnable || !GameManager.Instance.ThrowLureUsable())
		{
			return;
		}
		
		if(LureManager.Instance.LureCurrentState == LureManager.LureState.OBTAINED)
		{
			Player.Instance.PrepareToThrowLure();
			LureManager.Instance.LureCurrentState = LureManager.LureState.TARGETING;
		}
		else if(LureManager.Instance.LureCurrentState == LureManager.LureState.TARGETING)
		{
			Player.Instance.CancelThrowLure();
			LureManager.Instance.CancelTargetingAction();
		}
	}

	public void PressSkipTurn()
	{
		InputManager.Instance.PressSkipTurn();
	}

	public void PressGraf()
	{
		Debug.Log("PressGraf");
		InputManager.Instance.PressPaint();
	}

	public void ActivateLureButton()
	{	
		btn_throwLure.GetComponent<SVGImage>().vectorGraphics = _lureTargetOn;
		lureBtnEnable = true;
	}
	
	public void DeactivateLureButton()
	{
		btn_throwLure.GetComponent<SVGImage>().vectorGraphics = _lureTargetOff;
		lureBtnEnable = false;
	}

	public void ShowLureButton()
	{	
		btn_throwLure.gameObject.SetActive(true);
	}
	
	public void HideLureButton()
	{	
		btn_throwLure.gameObject.SetActive(false);
	}
	
	private void TurnEnd()
	{
	}
	
	/// <summary>
	/// Only the graphic changes here. lureBtnEnable is left as it is, so the next press reaches the
	/// cancel branch.
	/// </summary>
	private void HandleThrowLureTargeting()
	{
		btn_throwLure.GetComponent<SVGImage>().vectorGraphics = _lureTargetCancel;
	}

	/// <summary>
	/// Requires an icon for targetSquare, made by AddContextualIcon. Listeners add up until
	/// AddContextualIcon clears them. Setting _isIconButton makes Update lift the icon, rather than
	/// shrink it, when the player stands on the square.
	/// </summary>
	public void SetActionIconListener(Square targetSquare, UnityEngine.Events.UnityAction contextualAction) 
	{	
		IconButton iconbutton = GetIconFromSquare(targetSquare);
		iconbutton.Button.onClick.AddListener(contextualAction);
		iconbutton._isIconButton = true;
	}
	
	/// <summary>
	/// Also requires an icon for targetSquare. The graphic and interactable flag change at once,
	/// while the layer switch waits for the end of the frame.
	/// </summary>
	public void SetActionIconInteractible(bool interactable, Square targetSquare, SVGAsset iconSprite)
	{
		IconButton iconbutton = GetIconFromSquare(targetSquare);
		iconbutton.Image.vectorGraphics = iconSprite;
		iconbutton.Button.interactable = interactable;
		
		StartCoroutine(ChangeIconLayer(iconbutton, interactable));
	}
	
	private IEnumerator ChangeIconLayer(IconButton icon, bool interactable) {
		yield return new WaitForEndOfFrame();
		if (interactable) {
			icon.Button.gameObject.layer = LayerMask.NameToLayer("Default");
		} else {
			icon.Button.gameObject.layer = LayerMask.NameToLayer("UINoTouch");
		}
	}
	
	/// <summary>
	/// Unlike the other SetActionIcon methods, this one returns quietly when the square has no
	/// icon. Movements[1] drives the scale: B is shown and A is hidden.
	/// </summary>
	public void SetActionIconVisible(bool visible, Square targetSquare, bool instantaneous = false)
	{
		IconButton icon = GetIconFromSquare(targetSquare);
		if(icon == null)
		{
			return;
		}

		icon._isIconVisible = visible;
		
		// An instantaneous change stops the tween, sets its direction and value to the end state
		// and writes the scale directly, so the next Move starts from there.
		if(instantaneous)
		{
			icon.Movements[1].Stop();
			icon.Movements[1]._type = visible ? ValueMovementType.GO_TO_VALUEB : ValueMovementType.GO_TO_VALUEA;
			icon.Movements[1]._current = visible ? icon.Movements[1]._valueB : icon.Movements[1]._valueA;
			icon._targetButton.transform.localScale = icon.Movements[1]._current;
		}
		else
		{
			icon.Movements[1].Move((visible ? ValueMovementType.GO_TO_VALUEB : ValueMovementType.GO_TO_VALUEA));
		}
	}
	
	//---------- Whistle

	public void ActivateWhistleButton()
	{	
		btn_whistle.GetComponent<SVGImage>().vectorGraphics = _whistleOn;
	}
	
	public void DeactivateWhistleButton()
	{
		btn_whistle.GetComponent<SVGImage>().vectorGraphics = _whistleOff;
	}
	
	public void ShowWhistleButton()
	{	
		btn_whistle.gameObject.SetActive(true);
	}
	
	public void HideWhistleButton()
	{	
		btn_whistle.gameObject.SetActive(false);
	}

	private void WhistlePointerDown(GameObject _go)
	{
		LureManager.Instance.ShowLureAreaEffect(Player.Instance.transform.position, LureManager.Instance.whistleAOE, true);
	}
	
	private void WhistlePointerUp(GameObject _go)
	{
		LureManager.Instance.HideLureAreaEffect();
	}

	//------------ Zooms
	private void ZoomInDown(GameObject _go)
	{
		CameraManager.Instance.MainCamera.StartZoomIn();
	}
	private void ZoomInUp(GameObject _go)
	{

	}

	private void ZoomOutDown(GameObject _go)
	{
		CameraManager.Instance.MainCamera.StartZoomOut();
	}
	private void ZoomOutUp(GameObject _go)
	{

	}

	/// <summary>
	/// The Button and its HUDButtonEvents, which carries the zoom pointer callbacks, are toggled
	/// together.
	/// </summary>
	public void SetBtnZoomInInteractable(bool _state)
	{
		btn_ZoomIn.interactable = _state;
		btn_ZoomIn.GetComponent<HUDButtonEvents>().enabled = _state;
	}

	public void SetBtnZoomOutInteractable(bool _state)
	{
		btn_ZoomOut.interactable = _state;
		btn_ZoomOut.GetComponent<HUDButtonEvents>().enabled = _state;
	}
	

	
	/// <summary>
	/// A pool entry that pairs a cloned button with the square it tracks. Init caches its Button,
	/// its SVGImage and its ValueMovementVector3 components: index 0 is the vertical lift and index
	/// 1 the scale, as Update uses them.
	/// </summary>
	[Serializable]
	public class IconButton
	{
		public GameObject _targetButton;
		
		private Button       _button;
		private SVGImage     _image;
		
		private ValueMovementVector3[] _movements;
		
		public Square _targetSquare;
		
		public bool _isIconButton;
		
		/// <summary>
		/// Holds 0 for empty, 1 for player and 2 for enemy, as written by Update.
		/// </summary>
		public short _occupation;
		public bool _isIconVisible = true;
		
		
		public Button Button { get { return _button; } }
		public SVGImage Image { get { return _image; } }
		public ValueMovementVector3[] Movements { get { return _movements; } }
		
		public void Init()
		{
			_button = _targetButton.GetComponent<Button>();
			_image = _targetButton.GetComponent<SVGImage>();
			_movements = _targetButton.GetComponents<ValueMovementVector3>();
		}
		
		/// <summary>
		/// Adds a HUDButtonEvents component when the button has none. The delegates are added to
		/// any existing ones, not replacing them.
		/// </summary>
		public void AddButtonCallback(HUDButtonEvents.PointerDownDelegate _downDelegate, HUDButtonEvents.PointerUpDelegate _upDelegate, HUDButtonEvents.PointerStayDownDelegate _stayDownDelegate)
		{
			HUDButtonEvents hudEventComp = _button.GetComponent<HUDButtonEvents>();
			if(hudEventComp == null)
			{
				hudEventComp = _button.transform.gameObject.AddComponent<HUDButtonEvents>();
			}
			
			hudEventComp.PointerDownCallback += _downDelegate;
			hudEventComp.PointerUpCallback += _upDelegate;
			hudEventComp.PointerStayDownCallback += _stayDownDelegate;
		}
		
		/// <summary>
		/// Assigning null removes every subscriber at once, including any added elsewhere.
		/// </summary>
		public void ClearButtonCallback()
		{
			HUDButtonEvents hudEventComp = _button.GetComponent<HUDButtonEvents>();
			if(hudEventComp != null)
			{
				hudEventComp.PointerDownCallback = null;
				hudEventComp.PointerUpCallback = null;
				hudEventComp.PointerStayDownCallback = null;
			}
		}
	}
	
	/// <summary>
	/// A pool entry for one foe's emote; a null _targetFoe marks it as free.
	/// </summary>
	[Serializable]
	public class FoeEmote
	{
		public GameObject _targetEmote;
		public OverHeadFeedback _targetFoe;

		private RawImage   _image;
		
		private ValueMovementVector3[] _movements;

		private Vector3 offset;
		
		public RawImage Image { get { return _image; } }
		public ValueMovementVector3[] Movements { get { return _movements; } }
		public Vector3 Offset { get {return offset;} set {offset = value;}}
		
		public void Init()
		{
			_image = _targetEmote.GetComponent<RawImage>();
			_movements = _targetEmote.GetComponents<ValueMovementVector3>();

		}
		
		/// <summary>
		/// Each call restarts the first movement from A toward B, then swaps the texture.
		/// </summary>
		public void ShowEmote(Texture emote)
		{
			_movements[0].Move(ValueStartType.START_W_A, ValueMovementType.GO_TO_VALUEB);
			_image.texture = emote;
		}
		
		public void HideEmote()
		{
			_movements[0].MoveToA();
		}
		
	}

}
