/*
 * Holds a single Inspector value, a material index, with no behaviour.
 */
#region Using
using UnityEngine;
#endregion

public class ForceCityMaterial : MonoBehaviour
{

    #region Public fields
    public int materialIndex;
    #endregion
}
