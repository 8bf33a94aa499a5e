/*
 * Base class for actions attached to a board square. On Awake it finds the owning Square and, if
 * an off icon is set, registers a contextual icon with the in-game HUD and sets up its visual in
 * one of two HUD modes. The three state flags (active, visible, interactable) change only through
 * their setters, and each setter acts only when the value really changes: it toggles the glow,
 * raises OnActivation, or pushes icon visibility or sprite to the HUD. Subclasses override the
 * empty virtual hooks, which board code calls as the player or enemies move and link squares.
 */
using UnityEngine;
using SVGImporter;

[System.Serializable]
public abstract class SquareElement : MonoBehaviour {
   
   public static Vector3 CONTEXTUAL_ICON_POSITION_OFFSET = new Vector3(0, 0.75f, 0);

   [SerializeField]
   private bool m_isActionInteractable;                             // It is possible to trigger the action by user input
   
   public event InputManager.BooleanDelegate OnActivation;          // True if the action is active

   [SerializeField]
   private bool m_isActionActive = true;                     // The player can still interact with this action

   [SerializeField]
   private bool m_isActionVisible = true;                           // Hilight the action on the square

   protected Square parentSquare;
   
   public ContextualActionSquare parentContextual; // can be null

   public GameObject glow;                                   // Drag the good child into this reference

   [SerializeField]
   protected bool preventEndTurn;                            // If the action prevents the end of the turn

   public bool activatedByLure;                              // The action will be enabled when the player triggers a lure

   [Header("Icon")]
   public SVGAsset _iconSpriteOff;
   public SVGAsset _iconSpriteOn;

   private GameObject m_nodeVisual;

   protected virtual void Awake()
   {
      // GetComponentInParent also searches this GameObject, so the element can sit on the Square
      // itself or on any child of it.
      parentSquare = GetComponentInParent<Square>();

      // Without an off icon there is no HUD icon at all, and the other icon-related setters skip
      // their HUD calls for the same reason.
      if (_iconSpriteOff != null)
      {
         HUDInGameManager.Instance.ActionButtonsHUD.AddContextualIcon(parentSquare);

         // Outside float mode the square's own visual is shrunk to 0.13 and laid flat, turned 45
         // degrees about the vertical. In float mode a separate "ActionVisual" prefab is loaded
         // from Resources and placed a thousandth of a unit below the square.
         if (!HUDInGameManager.Instance.ActionButtonsHUD._iconFloatMode)
         {
            parentSquare.visualGO.transform.localScale = Vector3.one * 0.13f;
            parentSquare.visualGO.transform.localEulerAngles = new Vector3(90, 45, 0);
         }
         else
         {
            m_nodeVisual = GameObject.Instantiate(Resources.Load<GameObject>("ActionVisual"));
            m_nodeVisual.transform.parent = parentSquare.transform;
            m_nodeVisual.transform.localPosition = new Vector3(0, -0.001f, 0);
            m_nodeVisual.SetActive(true);
         }
         
         // An empty on icon falls back to the off icon, so the interactable swap always has a
         // sprite to show.
         if (_iconSpriteOn == null)
         {
            _iconSpriteOn = _iconSpriteOff;
         }

         UpdateIconVisibility();
      }
   }

   public bool IsActionActive
   {
      get { 
         return m_isActionActive; 
      }

      // Glow and listeners are touched only when the value changes, so setting the same value
      // twice raises no second event.
      set{
         if(m_isActionActive != value){
            m_isActionActive = value;
            if(glow != null)
            {
               glow.SetActive(m_isActionActive);
            }

            if (OnActivation != null)
            {
               OnActivation(m_isActionActive);
            }
         }
      }
   }

   public bool IsActionVisible
   {
       get { 
            return m_isActionVisible; 
        }
   }

   /// <summary>
   /// immediate is passed on to the HUD unchanged. The HUD is also updated when only the parent
   /// contextual action has an icon.
   /// </summary>
   public void SetActionVisible(bool visible, bool immediate = false)
   {
       if (m_isActionVisible != visible)
       {
           m_isActionVisible = visible;

            if (_iconSpriteOff != null || (parentContextual != null && parentContextual._iconSpriteOff != null))
            {
                   HUDInGameManager.Instance.ActionButtonsHUD.SetActionIconVisible(m_isActionVisible, parentSquare, immediate);
            }
       }
   }

   public bool IsActionInteractable
   {
       get { return m_isActionInteractable; }
       set
        {
            if (m_isActionInteractable != value)
            {
                m_isActionInteractable = value;

                if(_iconSpriteOff != null)
                {
                    // The icon swaps to the on sprite while interactable and back to the off
                    // sprite otherwise.
                    HUDInGameManager.Instance.ActionButtonsHUD.SetActionIconInteractible(m_isActionInteractable, parentSquare, m_isActionInteractable ? _iconSpriteOn : _iconSpriteOff);
                }
            }
        }
   }

   public Square ParentSquare
   {
      get
      {
         return parentSquare;
      }
   }

   /// <summary>
   /// Called only from Awake after the icon setup, so m_nodeVisual exists whenever float mode
   /// reaches it. Outside float mode visibility is shown by scale alone: 0.13 when visible, 0.02
   /// when hidden.
   /// </summary>
   private void UpdateIconVisibility()
    {
        if (!HUDInGameManager.Instance.ActionButtonsHUD._iconFloatMode)
        {
            parentSquare.visualGO.transform.localScale = Vector3.one * (m_isActionVisible ? 0.13f : 0.02f);
        }
        else
        {
           HUDInGameManager.Instance.ActionButtonsHUD.SetActionIconVisible(m_isActionVisible, parentSquare, false);
           HUDInGameManager.Instance.ActionButtonsHUD.SetActionIconInteractible(m_isActionInteractable, parentSquare, m_isActionInteractable ? _iconSpriteOn : _iconSpriteOff);
           
           // The float-mode node visual follows the active flag, not the visible flag.
           m_nodeVisual.SetActive(m_isActionActive);
        }
    }

   public virtual void DoActionMoveTo()
    {
    }
   
    public virtual void DoActionEnter()
    {
    }

   public virtual void DoActionUpdate()
   {
   }

    public virtual void DoActionExit()
    {
    }

    public virtual void DoStartEnemyAction(Enemy _enemy)
    {
    }

    public virtual void DoFinalEnemyAction(Enemy _enemy)
    {
    }

   public virtual void DoLinkToSquare(Square _square)
   {
   }

   public virtual void DoUnlinkFromSquare(Square _square)
   {
   }

   /// <summary>
   /// The result comes from the serialized flag unless a subclass overrides it.
   /// </summary>
   public virtual bool DoesPreventEndOfTurn()
   {
       return preventEndTurn;
   }

   public virtual bool IsActionAvailable()
   {
      return true;
   }
}
