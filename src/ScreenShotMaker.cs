/*
 * Pressing C saves the camera's view as two PNG files in the persistent data folder, one per
 * render texture, both numbered from a counter kept in PlayerPrefs. The coroutine points the
 * camera at each texture in turn, waits for end of frame, then copies the active texture's pixels
 * into a temporary Texture2D and encodes it.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenShotMaker : MonoBehaviour
{
	[SerializeField] private Camera camera;
	
	[SerializeField] private Canvas canvas;
	
	[SerializeField] private RenderTexture iPhonePlus;
	[SerializeField] private RenderTexture iPadPro;
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.C)) StartCoroutine(MakeScreenShots());
	}

	private IEnumerator MakeScreenShots()
	{
		// The counter starts at 0 when no key is stored, so the first run writes files numbered 1;
		// a stored 4 gives 5.
		int n = 0;
		if (PlayerPrefs.HasKey("ScreenShotNumber"))
		{
			n = PlayerPrefs.GetInt("ScreenShotNumber");
		}

		n++;

		camera.targetTexture = iPhonePlus;

		yield return new WaitForEndOfFrame();

		var tex = new Texture2D(iPhonePlus.width, iPhonePlus.height, TextureFormat.RGB24, false);
		RenderTexture.active = iPhonePlus;
		camera.Render();
		tex.ReadPixels(new Rect(0, 0, iPhonePlus.width, iPhonePlus.height), 0, 0);
		tex.Apply();

		var bytes = tex.EncodeToPNG();
		Destroy(tex);

		var screenShotPath = Application.persistentDataPath + "/iPhonePlus_" + n.ToString() + ".png";
		File.WriteAllBytes(screenShotPath, bytes);
		
		camera.targetTexture = null;
		
		yield return new WaitForEndOfFrame();
		
		camera.targetTexture = iPadPro;
		
		yield return new WaitForEndOfFrame();
		
		tex = new Texture2D(iPadPro.width, iPadPro.height, TextureFormat.RGB24, false);
		RenderTexture.active = iPadPro;
		tex.ReadPixels(new Rect(0, 0, iPadPro.width, iPadPro.height), 0, 0);
		tex.Apply();

		bytes = tex.EncodeToPNG();
		Destroy(tex);

		screenShotPath = Application.persistentDataPath + "/iPadPro_" + n.ToString() + ".png";
		File.WriteAllBytes(screenShotPath, bytes);
		
		
	
		// The new number is stored only after both files are written.
		PlayerPrefs.SetInt("ScreenShotNumber", n);

		camera.targetTexture = null;
		
		Debug.Log("Screenshots saved to: " + screenShotPath);
	}
}
