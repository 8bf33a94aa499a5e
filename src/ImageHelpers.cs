using UnityEngine;

//Class that contains utility function fot textures and pictures 
public static class ImageHelpers
{
	//! \brief Function to alpha blend one texture on top of another
	//! \param aBottom bottom texture (will appear on top if the "top" texture is transparent)
	//! \param aTop top texture (will appear on bottom if the "top" texture is transparent)
	//! \return new texture
	public static Texture2D AlphaBlend(this Texture2D aBottom, Texture2D aTop)
	{
		// Both textures must be the same size and readable by GetPixels; differing sizes throw
		// here.
		if (aBottom.width != aTop.width || aBottom.height != aTop.height)
		{
			throw new System.InvalidOperationException("AlphaBlend only works with two equal sized images");
		}
		var bData = aBottom.GetPixels();
		var tData = aTop.GetPixels();
		var count = bData.Length;
		var rData = new Color[count];
		for (var i = 0; i < count; i++)
		{
			Color B = bData[i];
			Color T = tData[i];
			// Top-over-bottom blending: alpha = Ta + (1 - Ta) * Ba, and colour is divided by it.
			// E.g. Ta 0.5 over Ba 1 gives alpha 1 and an even mix.
			var srcF = T.a;
			var destF = 1f - T.a;
			var alpha = srcF + destF * B.a;
			// Where both are fully transparent the result is transparent black.
			var R = (T * srcF + B * B.a * destF) / (alpha > 0f ? alpha : 1f);
			R.a = alpha;
			rData[i] = R;
		}

		// Returns a new texture; neither input is written to.
		var res = new Texture2D(aTop.width, aTop.height);
		res.SetPixels(rData);
		res.Apply();
		return res;
	}
}
