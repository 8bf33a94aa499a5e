/*
 * Turns UI pointer events on a button into three callbacks, each given this GameObject: down, up,
 * and a single "stay down" sent once a press has lasted 0.2 seconds. A pending timer coroutine is
 * kept so that release or exit can cancel it; releasing after 0.1 seconds gives only down and up.
 * Leaving the button counts as releasing it, and m_pointerDown stops the later real release from
 * sending a second up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class HUDButtonEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public delegate void PointerDownDelegate(GameObject _go);
    public delegate void PointerUpDelegate(GameObject _go);
    public delegate void PointerStayDownDelegate(GameObject _go);

    public PointerDownDelegate PointerDownCallback;
    public PointerUpDelegate PointerUpCallback;
    public PointerStayDownDelegate PointerStayDownCallback;

    public void OnPointerDown(PointerEventData eventData)
    {
        m_pointerDown = true;

        // A timer that is already pending keeps running instead of a second one being started.
        if( stayPressedCoroutine == null )
            stayPressedCoroutine = StartCoroutine(OnPointerStayDown());

        if (PointerDownCallback != null) PointerDownCallback(this.gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A pointer that left the button has already counted as up.
        if (!m_pointerDown) return;
        m_pointerDown = false;

        if (stayPressedCoroutine != null)
        {
            StopCoroutine(stayPressedCoroutine);
            stayPressedCoroutine = null;
        }

        if (PointerUpCallback != null) PointerUpCallback(this.gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (stayPressedCoroutine != null)
        {
            StopCoroutine(stayPressedCoroutine);
            stayPressedCoroutine = null;
        }

        // pointer exit has to count as pointer up
        if (PointerUpCallback != null && m_pointerDown ) PointerUpCallback(this.gameObject);
        m_pointerDown = false;
    }

    IEnumerator OnPointerStayDown()
    {
        yield return new WaitForSeconds(stayPressedTime);

        if (PointerStayDownCallback != null) PointerStayDownCallback(this.gameObject);
    }

    /// <summary>
    /// True between a press and the first up or exit that follows it.
    /// </summary>
    private bool m_pointerDown = false;
    private Coroutine stayPressedCoroutine;
    private float stayPressedTime = 0.2f;
}
