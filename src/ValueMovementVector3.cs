/*
 * Vector3 interpolation for ValueMovement, unclamped like the float version; shader targets
 * receive the result through SetVector.
 */
using UnityEngine;

public class ValueMovementVector3 : ValueMovement<Vector3>
{
    protected override Vector3 Evaluate(float curveEvaluation)
    {
        return m_forward ? (m_origin + (_valueB - m_origin) * curveEvaluation) : (_valueA + (m_origin - _valueA) * curveEvaluation);
    }

    protected override void ShaderPropertyApply(Vector3 value)
    {
        m_parsedRenderer.material.SetVector(m_parsedShaderProperty, value);
    }

}
