/*
 * Captures the screen with a watermark, previews it and saves it to the device gallery.
 * CaptureScreenshotShowPrompt runs ProcessScreenshot, which numbers the file, hides the UI camera
 * for one frame and reads the frame into currTex. It then shows currTex on the preview and slides
 * this panel into view. SaveLocal writes currTex to filePath, so it needs a capture first, and
 * ClosePrompt slides the panel away. LateUpdate rotates and sizes the preview by comparing the
 * current orientation with the orientation at capture.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Prime31;

public class SocialPictureSharing : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it refers to the most recently awoken instance.
	/// </summary>
	public static SocialPictureSharing instance;

	public string screenShotPrefix = "Screenshot";

	private int ssIndex;

	private string fileName;

	private string filePath;

	public GameObject screenshotPreviewObject;

	public Renderer screenshotPreviewObjectRend;

	public GameObject saveSuccessful;

	public GameObject savePending;

	public GameObject saveFailed;

	public GameObject imageProcessing;

	public AudioClip shutterSound;

	public string facebookFlavorText = "TAKEN WITH GENERICPOPARTITLE3D";

    public Texture watermark;

    /// <summary>
    /// True when the screen was wider than tall at the last capture; LateUpdate compares it with
    /// the current orientation.
    /// </summary>
    private bool startHorz;

	void Awake()
	{
        startHorz = Screen.width > Screen.height;

		instance = this;
		// The index is kept in PlayerPrefs, so file numbers keep counting up across sessions.
		ssIndex = PlayerPrefs.GetInt("ssIndex",0);
	}

	public void CaptureScreenshotShowPrompt()
	{
		StartCoroutine(ProcessScreenshot());
	}

	private Texture2D currTex;

	/// <summary>
	/// Depends on a prior ProcessScreenshot, which sets both currTex and filePath.
	/// </summary>
	public void SaveLocal()
	{
		File.WriteAllBytes(filePath, currTex.EncodeToPNG());

		// first, check to see if the file exists
		if( File.Exists(filePath) )
		{
			// The gallery call is made only when the write left a file at filePath.
			EtceteraAndroid.saveImageToGallery(filePath, "Dorvivia");
		}

		saveSuccessful.SetActive(true);
	}

	public void ClosePrompt()
	{
		savePending.SetActive(false);
		saveSuccessful.SetActive(false);
		saveFailed.SetActive(false);

		iTween.Stop(gameObject);
		// Stops any running tween, then moves this object over one second to its local position
		// with WithY(1200); ProcessScreenshot moves it back with WithY(0f).
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition.WithY(1200), "time", 1, "islocal", true));
	}

	IEnumerator ProcessScreenshot()
	{
		currTex = screenshotPreviewObjectRend.material.mainTexture as Texture2D;
		
		if( currTex != null )
		{
			// The texture currently on the preview is destroyed before a new capture replaces it.
			Destroy(currTex);
		}

		ssIndex++;
		PlayerPrefs.SetInt("ssIndex", ssIndex);
		PlayerPrefs.Save();

		// Indices are padded to three digits, so index 7 gives DorviviaScreenshot007.png; from 1000
		// up it is four digits.
		fileName = string.Format("DorviviaScreenshot{0:000}.png", ssIndex);

		filePath = Application.persistentDataPath + "/" + fileName;

		Camera uiCam = UICamera.mainCamera;

		// The UI camera is off for this frame, so the capture holds the scene without UI; it is
		// turned back on after the read.
		uiCam.enabled = false;

		// The rectangle is 100×60 pixels with its far corner 20 pixels in from both screen edges;
		// on 1920×1080 it spans x 1800–1900 and y 1000–1060.
		Rect drawPosition = new Rect(Screen.width - 120, Screen.height - 80, 100, 60);

		// Drawing and reading after WaitForEndOfFrame puts the watermark onto the finished frame
		// before it is copied.
		yield return new WaitForEndOfFrame();

		Graphics.DrawTexture( drawPosition, watermark );

        startHorz = Screen.width > Screen.height;

		// RGB24 without mipmaps at the current screen size, so the capture has no alpha channel.
		currTex = new Texture2D(	Screen.width, Screen.height, TextureFormat.RGB24, false);
		currTex.ReadPixels(		new Rect(0,0,Screen.width,Screen.height), 0, 0);

	 	currTex.Apply();

		screenshotPreviewObjectRend.material.mainTexture = currTex;

		imageProcessing.SetActive(true);

		NGUITools.PlaySound(shutterSound);
	
		uiCam.enabled = true;
		yield return null;

		Debug.Log("Capture");
		System.GC.Collect();
		Debug.Log("Finish Screen Capture");

		iTween.Stop(gameObject);
		// Slides this object to local y 0 to show the preview, and only then hides the processing
		// indicator.
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition.WithY(0f), "time", 1, "islocal", true));

		imageProcessing.SetActive(false);
	}

    /// <summary>
    /// When the current orientation differs from the one at capture, the preview uses rotation (0,
    /// -90, 90) and aspect-scaled sizes; when they match, it uses (90, 180, 0) and 0.075 on both
    /// sides. A square screen counts as landscape now but as portrait at capture.
    /// </summary>
    void LateUpdate()
    {
        if (startHorz)
        {
            if (Screen.width < Screen.height)
            {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler(0, -90, 90);

                // 0.075f is multiplied first, so the division is in floating point; capturing at
                // 1920×1080 and turning to 1080×1920 gives a width of 0.075·1920/1080 ≈ 0.133 and
                // a height of ≈ 0.042.
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentWidth = 0.075f * Screen.height / Screen.width;
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentHeight = 0.075f * Screen.width / Screen.height;
            }
            else
            {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler(90, 180, 0);
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentWidth = 0.075f;
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentHeight = 0.075f;
            }
        }
        else
        {
            if (Screen.width < Screen.height)
            {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler(90, 180, 0);
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentWidth = 0.075f;
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentHeight = 0.075f;
            }
            else
            {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler(0, -90, 90);

                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentWidth = 0.075f * Screen.height / Screen.width;
                screenshotPreviewObject.GetComponent<ResizeByScreen>().percentHeight = 0.075f * Screen.width / Screen.height;
            }
        }
    }
}
