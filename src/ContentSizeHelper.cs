/*
 * Forwards Unity's RectTransform resize callback to an optional delegate, so other code can react
 * when the required ContentSizeFitter resizes this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.ContentSizeFitter))]
public class ContentSizeHelper : UIBehaviour {

    public delegate void VoidDelegate ();

    public VoidDelegate OnRectDimensionsChange;

    protected override void OnRectTransformDimensionsChange () {
        // Without subscribers the delegate is null, and invoking it would throw.
        if (OnRectDimensionsChange != null)
            OnRectDimensionsChange ();

    }
}
