/*
 * Shares a screenshot on Android. The screenshot is alpha-blended under a vignette overlay,
 * encoded to JPEG and written to the app's persistent data folder, then handed to the system share
 * chooser through an ACTION_SEND intent built over JNI with a localized message. A static instance
 * is set in Awake for other code to reach. CombineTextures leaves its scaled overlay copy in
 * tempVignetting, and ShareScreenshot destroys that copy along with the combined texture once
 * encoding is done. IsShareButtonEnable lets callers hide sharing from API level 26 on.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShareManager : MonoBehaviour {

	public static ShareManager instance;

	public Texture2D img_vignetting;
	/// <summary>
	/// Holds the resized overlay copy made by the last CombineTextures call; whoever calls
	/// CombineTextures must destroy it, as ShareScreenshot does.
	/// </summary>
	public Texture2D tempVignetting;

	void Awake(){
		instance = this;
	}
		
	public Texture2D CombineTextures(Texture2D _baseTexture, Texture2D _vignettingTexture)
	{	
		// The overlay is copied rather than resized in place, so the inspector-assigned
		// img_vignetting keeps its own size across shares.
		tempVignetting = new Texture2D(_vignettingTexture.width, _vignettingTexture.height);
		tempVignetting.SetPixels(_vignettingTexture.GetPixels());
		tempVignetting.Apply();
		TextureScale.Bilinear(tempVignetting, _baseTexture.width, _baseTexture.height);

		Texture2D returnTexture = new Texture2D(_baseTexture.width, _baseTexture.height);
		returnTexture.SetPixels(_baseTexture.GetPixels());

		// The loop runs over the overlay's dimensions, so it relies on the Bilinear call above
		// having brought them to the base texture's width and height.
		for(int y = 0; y < tempVignetting.height; y++) {
			for(int x = 0; x < tempVignetting.width; x++) {
				Color foregroundColorMultipliedByAlpha = tempVignetting.GetPixel(x, y) * tempVignetting.GetPixel(x, y).a;
				// Standard over-blend, result = overlay * a + base * (1 - a): with a = 0.25, a
				// black overlay and a base channel of 0.8 give 0.6. Color * float also scales
				// alpha, so an opaque base under a = 0.25 ends with alpha 0.25*0.25 + 0.75 =
				// 0.8125.
				Color backgroundColorMultipliedByInversedAlpha = returnTexture.GetPixel(x, y) * (1 - tempVignetting.GetPixel(x, y).a);
				returnTexture.SetPixel(x, y, backgroundColorMultipliedByInversedAlpha + foregroundColorMultipliedByAlpha);
			}
		}
		returnTexture.Apply();
		return returnTexture;
	}

	public void ShareScreenshot(Texture2D _screenshot) {
		try{
			// The achievement is counted before any file or JNI work, so it is incremented even
			// when the share later fails.
			AchievementsManager.GetInstance().IncrementAchievement14();
			string imagePath = Path.Combine(Application.persistentDataPath, "Pictures");
			Directory.CreateDirectory(imagePath);
			// A fixed file name means each share overwrites the previous image.
			imagePath = Path.Combine(imagePath, "sharedScreenshot.jpg");
			// Encode texture into JPG
            Texture2D combinedTexture = CombineTextures(_screenshot, img_vignetting);
			byte[] dataToSave = combinedTexture.EncodeToJPG();
			// Both textures are freed right after encoding because only the JPEG bytes are needed
			// from here on.
			Destroy(combinedTexture);
			Destroy(tempVignetting);
			File.WriteAllBytes (imagePath, dataToSave);
			// Text to share
			string ShareMsgText = LanguageManager.Localize ("ShareText");

			// Create intent for action send
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

			// Create URI and add it to intent as, EXTRA_STREAM so any app which can handle the image can handle it.
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

			// Add text and then Title of image as Extra and then create Unity Object of that intent for ACTION_SEND
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), ShareMsgText);
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

			// Show the app selector
			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
			currentActivity.Call("startActivity", jChooser);
		}
		catch(Exception err){
			Debug.LogError ("ShareScreenshot aborded => " + err.Message);
		}
	}
	public static int GetSDKInt()
	{
		// Reads Build.VERSION.SDK_INT through JNI; the using block disposes the Java class handle
		// once the value is read.
		using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
		{
            return version.GetStatic<int>("SDK_INT");
        }
    }
	public  static bool IsShareButtonEnable()
	{
		// For example, SDK 25 returns true and SDK 26 or above returns false.
		if (GetSDKInt () >= 26) {
			return false;
		} else {
			return true;
		}
	}
}
