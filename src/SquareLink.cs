/*
 * A directed edge between two board squares that decides who can cross it and how the crossing is
 * drawn. Init orders the two squares and places the link at their midpoint. UpdateLinkOptions
 * derives traversability from the height gap and from whether both squares are enabled, and
 * UpdateLinkVisual then turns on at most one child visual. Enemies watching the link are kept in a
 * list that sets the renderers' colour and drives two shader cursors. Update then moves the
 * cursors each frame, writing every cursor value across the child renderers as one strip.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SquareLink : MonoBehaviour {

   /// <summary>
   /// Fenced only picks a visual, and only for a level link. Enemies is stored but shows no visual.
   /// </summary>
   public enum TraversabilityOptions
   {
       None,
       Everyone,
       Player,
       Enemies,
       Fenced
   }

   [Header("Editor")]
   [SerializeField]
   public bool editionLocked;

	public bool debugMode;

   [Header("Visuals")]
   public GameObject hor_Normal_Visual;
    public GameObject hor_Fenced_Visual;
    public GameObject hor_Doted_Visual;
    public GameObject climbUp_Doted_Visual;
    public GameObject climbDown_Doted_Visual;
    public GameObject stairsUp_Normal_Visual;
    public GameObject stairsUp_Doted_Visual;
    public GameObject stairsDown_Normal_Visual;
   public GameObject stairsDown_Doted_Visual;

   [Header("Squares")]
   [SerializeField]
   public Square startSquare;
   [SerializeField]
   public Square endSquare;

   [Header("Rules")]
   [SerializeField]
    private bool bidirectionnal = true;

   public int TraversalCost
   {
      get { return traversalCost; }
   }
   [SerializeField]
    private int traversalCost;

   public bool Bidirectionnal
   {
      get { return bidirectionnal; }
   }

   public TraversabilityOptions Traversability
   {
      get { return traversability; }
   }

   [SerializeField]
    private TraversabilityOptions traversability = TraversabilityOptions.Everyone;

   public bool IsTransparent
   {
        get
        {
            return isTransparent;
        }
        set
        {
            isTransparent = value;
        }
    }
   [SerializeField]
    private bool isTransparent = true;

   [SerializeField]
   private FenceSquareLink linkedFence;
   public FenceSquareLink LinkedFence
   {
      get { return linkedFence; }
      
      set { linkedFence = value; }
   }

   [SerializeField]
   private SecurityDoorSquareLink linkedDoor;
   public SecurityDoorSquareLink LinkedDoor
   {
      get { return linkedDoor; }

      set { linkedDoor = value; }
   }

   [Header("Materials")]
   public MeshRenderer[] meshRenderers;

   private List<WatchingEnemy> watchingEnemies = new List<WatchingEnemy>();

   /// <summary>
   /// The code reaches these cursors by index: 0 is moved by Bottom and Left watchers, 1 by Top and
   /// Right watchers, so their order must stay as it is.
   /// </summary>
   [SerializeField]
   private ShaderFOVCursor[] _cursors = new ShaderFOVCursor[]
   {
      new ShaderFOVCursor("_UpCursor", ShaderFOVCursor.CURSOR_HIGHEST_VALUE, 0.3f),
      new ShaderFOVCursor("_DownCursor", ShaderFOVCursor.CURSOR_LOWEST_VALUE, 0.3f),
   };

   protected void Start()
    {
       InitLinksVisual();
    }
	
	void InitLinksVisual()
	{
       // Without the optional argument GetComponentsInChildren skips inactive objects, so only the
       // visuals active at that moment are collected.
       meshRenderers = GetComponentsInChildren<MeshRenderer>();
	}
	
   protected void Update()
   {
      UpdateCursors();
   }

   /// <summary>
   /// Only cursors whose UpdateValue returns true are written to the materials, which keeps idle
   /// frames cheap.
   /// </summary>
   void UpdateCursors()
   {
      foreach (ShaderFOVCursor cursor in _cursors)
      {
         if (cursor.UpdateValue())
         {
            UpdateCursors(cursor);
         }
      }
   }

   /// <summary>
   /// Writes every cursor whether or not it moved. It is used after the visuals or the renderer
   /// list change.
   /// </summary>
   void ForceUpdateCursors()
   {
      foreach (ShaderFOVCursor cursor in _cursors)
      {
         UpdateCursors(cursor);
      }
   }
   
   public void Init(Square _startSquare, Square _endSquare)
   {
      // Swaps the squares so the start has the lower X or Z. For example, squares at X 2 and X 1
      // become start X 1, end X 2, which keeps start-to-end pointing toward increasing
      // coordinates.
      if (_startSquare.X > _endSquare.X || _startSquare.Z > _endSquare.Z)
      {
         startSquare = _endSquare;
         endSquare = _startSquare;
      }
      else
      {
         startSquare = _startSquare;
         endSquare = _endSquare;
      }

      Vector3 direction = (endSquare.transform.position - startSquare.transform.position);
      // The height is flattened so the link faces the end square horizontally. It sits at the
      // midpoint, 0.01 above the start square.
      direction.y = 0;
      transform.forward = direction.normalized;
      transform.position = startSquare.transform.position + direction * 0.5f + Vector3.up * 0.01f;

      UpdateLinkOptions();
    }

   public Square GetDestinationSquare(Square _square)
   {
      if (_square == startSquare)
      {
         return endSquare;
      }

      if (_square == endSquare)
      {
         return startSquare;
      }

      return null;
   }

   /// <summary>
   /// Called without arguments, it resets traversability to Everyone, so any earlier Fenced or
   /// Player setting is replaced unless it is passed again.
   /// </summary>
   public void UpdateLinkOptions(float _maxWalkingStep = 0.5f, float _maxJumpingStep = 1f, TraversabilityOptions _traversability = TraversabilityOptions.Everyone, bool _transparent = true)
   {
	   if(!editionLocked)
	   {
		   isTransparent = _transparent;
			Vector3 position = transform.position;
			position.y = startSquare.transform.position.y + 0.01f;
			transform.position = position;

			float yOffset =  Mathf.Abs(startSquare.transform.position.y - endSquare.transform.position.y);
		   // The vertical scale stretches with the gap but never drops below 1. A gap of 0.3 keeps
		   // 1, and a gap of 0.8 gives 1.6.
		   transform.localScale = new Vector3(1, Mathf.Max(1, yOffset * 2), 1);

		   // The checks run in order, each with a 10% margin. With the defaults, a 0.8 gap is
		   // within 1.1 for jumping but over 0.55 for walking, so the link becomes Player only. A
		   // 1.2 gap closes it, and a 0.3 gap takes the requested option.
		   if (!startSquare.isActiveAndEnabled
		       || !endSquare.isActiveAndEnabled
		       || _traversability == TraversabilityOptions.None)
		    {
		        SetTraversability(TraversabilityOptions.None);
		    }
		    else if (yOffset > _maxJumpingStep * 1.1f)
		    {
		        SetTraversability(TraversabilityOptions.None);
		    }
		    else if (yOffset > _maxWalkingStep * 1.1f)
		    {
		        SetTraversability(TraversabilityOptions.Player);
		    }
		    else
		    {
		        SetTraversability(_traversability);
		    }

		    UpdateLinkVisual();
	   }
    }

	/// <summary>
	/// All visuals are hidden first, then at most one is shown, chosen from the signed gap from
	/// start to end. Gaps between 0.1 and 0.4 in either direction match no branch and show nothing,
	/// and so do modes without a matching visual in a band.
	/// </summary>
	void UpdateLinkVisual(bool _reinit = false)
	{
		hor_Normal_Visual.SetActive(false);
       hor_Fenced_Visual.SetActive(false);
		hor_Doted_Visual.SetActive(false);
		climbUp_Doted_Visual.SetActive(false);
		climbDown_Doted_Visual.SetActive(false);
		stairsUp_Normal_Visual.SetActive(false);
       stairsUp_Doted_Visual.SetActive(false);
       stairsDown_Normal_Visual.SetActive(false);
       stairsDown_Doted_Visual.SetActive(false);

       float yOffset = endSquare.transform.position.y - startSquare.transform.position.y;
       if(debugMode)
       {
           Debug.Log("yOffset : " + yOffset);
       }

		if(traversability == TraversabilityOptions.None)
		{
		    return;
		}

		// Climbs are always drawn dotted, whatever the traversability.
		if(yOffset >= 0.9f)
		{
			climbUp_Doted_Visual.SetActive(true);
		}
		else if(yOffset >= 0.4f)
		{
            if (traversability == TraversabilityOptions.Everyone)
            {
                stairsUp_Normal_Visual.SetActive(true);
            }
            else if (traversability == TraversabilityOptions.Player)
            {
                stairsUp_Doted_Visual.SetActive(true);
            }
        }
		else if(yOffset < 0.1f && yOffset > -0.1f)
		{
            if (traversability == TraversabilityOptions.Everyone)
            {
                hor_Normal_Visual.SetActive(true);
            }
            else if(traversability == TraversabilityOptions.Player)
            {
                hor_Doted_Visual.SetActive(true);
            }
            else if (traversability == TraversabilityOptions.Fenced)
				{
					 hor_Fenced_Visual.SetActive(true);
				}
        }
		else if(yOffset <= -0.9f)
        {
            climbDown_Doted_Visual.SetActive(true);
        }
        else if (yOffset <= -0.4f)
        {
            if (traversability == TraversabilityOptions.Everyone)
            {
                stairsDown_Normal_Visual.SetActive(true);
            }
            else if (traversability == TraversabilityOptions.Player)
            {
                stairsDown_Doted_Visual.SetActive(true);
            }
        }

      // The renderer list is rebuilt after the new visual is active, so the colour and cursors
      // below reach the newly shown meshes.
      if(_reinit)
      {
         InitLinksVisual();
      }

      if (watchingEnemies.Count > 0)
      {
         SetRendererColor(WatchingEnemy.HasAlertedEnemy(watchingEnemies) ? BoardVisualsManager.Instance.alertedColor : BoardVisualsManager.Instance.passiveColor);
      }

      ForceUpdateCursors();
   }

   /// <summary>
   /// Restores transparency, Everyone, both directions and zero cost, then reruns the height
   /// checks.
   /// </summary>
   public void Reset()
   {
	   if(!editionLocked)
	   {
			 isTransparent = true;
         traversability = TraversabilityOptions.Everyone;
         bidirectionnal = true;
			traversalCost = 0;
         
         UpdateLinkOptions();
      }
   }

   public void WatchedByEnemy(Enemy _enemy, bool _alerted, SightDetect.Rotation _direction, int distance)
   {
      WatchingEnemy watchingEnemy = WatchingEnemy.GetWatchingEnemyFromList(watchingEnemies, _enemy);
      // An existing entry whose direction changed goes through NoMoreWatchedByEnemy first. That
      // retracts the old direction's cursor if nobody else still uses it, and the same entry is
      // then added back.
      bool previouslyOppositeDirectionWatched = !WatchingEnemy.HasEnemyWatchingFromDirection(watchingEnemies, _direction);
	   
      // Create
      if (watchingEnemy == null)
      {
         watchingEnemy = new WatchingEnemy(_enemy);
         watchingEnemies.Add(watchingEnemy);
      }
      // Change direction
      else if(watchingEnemy._watchDirection != _direction)
      {
         NoMoreWatchedByEnemy(_enemy);
         watchingEnemies.Add(watchingEnemy);
      }
      // Update Alerted
      watchingEnemy._isAlerted = _alerted;
      
      // Update params
      watchingEnemy._watchDirection = _direction;
      watchingEnemy._distance = distance;

      // Color
       SetRendererColor(WatchingEnemy.HasAlertedEnemy(watchingEnemies) ? BoardVisualsManager.Instance.alertedColor : BoardVisualsManager.Instance.passiveColor);

       // Cursors
       float squareCursorDuration = ShaderFOVCursor.GetSquarePropagationDuration(_enemy.Sight);
       float linkCursorDuration = ShaderFOVCursor.GetLinkPropagationDuration(_enemy.Sight);
       // Each step further from the enemy delays the cursor by one link and one square sweep. At
       // distance 1 there is no delay, and at distance 3 the delay is twice the sum of the two
       // durations.
       float cursorDurationOffset = (linkCursorDuration + squareCursorDuration) * (distance - 1);
       switch (watchingEnemy._watchDirection)
       {
           case SightDetect.Rotation.Bottom:
           case SightDetect.Rotation.Left:
               _cursors[0].SetTarget(ShaderFOVCursor.CURSOR_LOWEST_VALUE, linkCursorDuration, cursorDurationOffset);
               break;

           case SightDetect.Rotation.Top:
           case SightDetect.Rotation.Right:
               _cursors[1].SetTarget(ShaderFOVCursor.CURSOR_HIGHEST_VALUE, linkCursorDuration, cursorDurationOffset);
               break;
       }
   }

   public void NoMoreWatchedByEnemy(Enemy _enemy)
   {
      // Unknown enemies are ignored. The colour returns to passive once no alerted watcher is
      // left, even if passive watchers remain.
      WatchingEnemy watchingEnemy = WatchingEnemy.GetWatchingEnemyFromList(watchingEnemies, _enemy);
      if (watchingEnemy == null)
      {
         return;
      }

      watchingEnemies.Remove(watchingEnemy);
      if (!WatchingEnemy.HasAlertedEnemy(watchingEnemies))
      {
         SetRendererColor(BoardVisualsManager.Instance.passiveColor);
      }
      if (!WatchingEnemy.HasEnemyWatchingFromDirection(watchingEnemies, watchingEnemy._watchDirection))
      {
         float squareCursorDuration = ShaderFOVCursor.GetSquarePropagationDuration(_enemy.Sight);
         float linkCursorDuration = ShaderFOVCursor.GetLinkPropagationDuration(_enemy.Sight);
         // The retraction is delayed by one square sweep plus one link-and-square sweep per step
         // still beyond this link. With a sight range of 4 at distance 1, that is one square
         // duration plus three times the sum.
         float cursorDurationOffset = squareCursorDuration + (linkCursorDuration + squareCursorDuration) * (_enemy.Sight.MaxSightDistance - watchingEnemy._distance);
         switch (watchingEnemy._watchDirection)
         {
            case SightDetect.Rotation.Bottom:
            case SightDetect.Rotation.Left:
               _cursors[0].SetTarget(ShaderFOVCursor.CURSOR_HIGHEST_VALUE, linkCursorDuration, cursorDurationOffset);
               break;

            case SightDetect.Rotation.Top:
            case SightDetect.Rotation.Right:
               _cursors[1].SetTarget(ShaderFOVCursor.CURSOR_LOWEST_VALUE, linkCursorDuration, cursorDurationOffset);
               break;
         }
      }
   }

   /// <summary>
   /// The enemy must already be in the watch list, since the lookup result is used directly. Both
   /// cursors move with zero duration and delay and are written at once, so the change shows on the
   /// same frame. The entry is then added back under the new direction.
   /// </summary>
   public void WalkOver(Enemy _enemy, SightDetect.Rotation _newDirection)
   {
      WatchingEnemy watchingEnemy = WatchingEnemy.GetWatchingEnemyFromList(watchingEnemies, _enemy);
      watchingEnemy._distance = 0;
      watchingEnemies.Remove(watchingEnemy);
      if (!WatchingEnemy.HasEnemyWatchingFromDirection(watchingEnemies, watchingEnemy._watchDirection))
      {
         switch (watchingEnemy._watchDirection)
         {
            case SightDetect.Rotation.Bottom:
            case SightDetect.Rotation.Left:
               _cursors[0].SetTarget(ShaderFOVCursor.CURSOR_HIGHEST_VALUE, 0, 0);
               break;

            case SightDetect.Rotation.Top:
            case SightDetect.Rotation.Right:
               _cursors[1].SetTarget(ShaderFOVCursor.CURSOR_LOWEST_VALUE, 0, 0);
               break;
         }
      }

      switch (_newDirection)
      {
         case SightDetect.Rotation.Bottom:
         case SightDetect.Rotation.Left:
            _cursors[0].SetTarget(ShaderFOVCursor.CURSOR_LOWEST_VALUE, 0, 0);
            break;

         case SightDetect.Rotation.Top:
         case SightDetect.Rotation.Right:
            _cursors[1].SetTarget(ShaderFOVCursor.CURSOR_HIGHEST_VALUE, 0, 0);
            break;
      }
      UpdateCursors(_cursors[0]);
      UpdateCursors(_cursors[1]);

      watchingEnemy._watchDirection = _newDirection;
      watchingEnemies.Add(watchingEnemy);
   }

   void SetRendererColor(Color _color)
   {
      foreach (MeshRenderer renderer in meshRenderers)
      {
         // Renderer.material gives each renderer its own material instance, so the colour change
         // stays on this link.
         renderer.material.SetColor("_SecondColor", _color);
      }
   }

   void UpdateCursors(ShaderFOVCursor _cursor)
   {
      // The 0..1 cursor value is spread across the renderers as equal segments. With two renderers
      // and a value of 0.75, renderer 0 gets 1.5 and renderer 1 gets 0.5.
      float meshWidth = 1f / meshRenderers.Length;

      for (int i = 0; i < meshRenderers.Length; i++)
      {
         float cursorValue = (_cursor._currentValue - meshWidth * i) / meshWidth;
         meshRenderers[i].material.SetFloat(_cursor._cursor, cursorValue);
      }
   }

   /// <summary>
   /// Sets the option directly, skipping the height and enabled checks in UpdateLinkOptions.
   /// </summary>
   public void SetTraversability(TraversabilityOptions _traversability, bool _reinit = false)
   {
      traversability = _traversability;
      UpdateLinkVisual(_reinit);
   }

   /// <summary>
   /// Each enemy appears once, even if it watches the link and both end squares.
   /// </summary>
   List<Enemy> GetEnemiesLookingToLinkOrAdjacentSquares()
   {
      List<Enemy> enemies = new List<Enemy>();
      foreach (WatchingEnemy watchingEnemy in watchingEnemies)
      {
         if(!enemies.Contains(watchingEnemy.Enemy))
         {
            enemies.Add(watchingEnemy.Enemy);
         }
      }
      foreach (WatchingEnemy watchingEnemy in startSquare.WatchingEnemies)
      {
         if (!enemies.Contains(watchingEnemy.Enemy))
         {
            enemies.Add(watchingEnemy.Enemy);
         }
      }
      foreach (WatchingEnemy watchingEnemy in endSquare.WatchingEnemies)
      {
         if (!enemies.Contains(watchingEnemy.Enemy))
         {
            enemies.Add(watchingEnemy.Enemy);
         }
      }
      return enemies;
   }

	public bool IsAdjacentToHidingPlace()
	{
		if(startSquare.ContainHidingPlace() || endSquare.ContainHidingPlace())
		{
			return true;
		}
		return false;
	}
	
   /// <summary>
   /// A link with no fence stays as it is. Otherwise it becomes Player-only and rebuilds its
   /// renderer list, and the cut-fence action on the start square is switched off so it cannot be
   /// used again.
   /// </summary>
   public void CutFence()
   {
      if (linkedFence == null)
         return;
	  
      SetTraversability(TraversabilityOptions.Player, true);
      linkedFence.CutFence();
    
      startSquare.GetComponentInChildren<CutFenceSquare>().IsActionActive = false;
      
   }
}
