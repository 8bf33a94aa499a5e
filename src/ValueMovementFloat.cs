/*
 * Float interpolation for ValueMovement: forward from the leg start to _valueB, backward from
 * _valueA, unclamped so curve overshoot carries through.
 */
using UnityEngine;

public class ValueMovementFloat : ValueMovement<float>
{
    protected override float Evaluate(float curveEvaluation)
    {
        return m_forward ?
           (m_origin + (_valueB - m_origin) * curveEvaluation) : 
            _valueA + (m_origin - _valueA) * curveEvaluation;
    }

    protected override void ShaderPropertyApply(float value)
    {
        m_parsedRenderer.material.SetFloat(m_parsedShaderProperty, value);
    }
}
