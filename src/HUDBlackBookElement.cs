/*
 * Base for black book pages: it holds the chapter element that owns the page, an unlocked flag
 * that only subclasses write, and an empty IsFocus hook that subclasses may override.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDBlackBookElement : MonoBehaviour 
{
    protected HUDBlackBookChapterElement parentElement;

    protected bool unlocked;
    public bool Unlocked{
        get{
            return unlocked;
        }
    }
    
    private float fadeInDuration = 0.5f;

    public virtual void Init(HUDBlackBookChapterElement _parentElement)
    {
        parentElement = _parentElement;
    }

    public virtual void IsFocus()
    {
    }
}
