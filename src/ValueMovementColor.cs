/*
 * Color interpolation for ValueMovement; Color.Lerp clamps t, and shader targets receive the
 * result through SetColor.
 */
using UnityEngine;

public class ValueMovementColor : ValueMovement<Color>
{
    protected override Color Evaluate(float curveEvaluation)
    {
        return m_forward ? Color.Lerp(m_origin, _valueB, curveEvaluation) : Color.Lerp(_valueA, m_origin, curveEvaluation);
    }

    protected override void ShaderPropertyApply(Color value)
    {
        m_parsedRenderer.material.SetColor(m_parsedShaderProperty, value);
    }
}
