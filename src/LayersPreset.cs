/*
 * Serializable data for a named preset listing per-layer volumes and a transition duration, with
 * no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LayersPreset {
	
	public string name;
	public float transitionDuration = 0.4f;
	public List<LayerParams> layersPresets = new List<LayerParams>();
	
	[System.Serializable]
	public class LayerParams {
		public int layerId;
		public float layerVolume;
	}
}
