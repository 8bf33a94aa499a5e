/*
 * Adds a GenerateMapLines command to the component's context menu in the inspector.
 */
using UnityEngine;

public class MapLinesGenerator : MonoBehaviour
{
	[ContextMenu("GenerateMapLines")]
	public void GenerateMapLines()
	{
	}
}
