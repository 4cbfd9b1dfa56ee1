/*
 * On a Space press, renders the main camera into a 4096×1024 render texture, makes every pixel
 * opaque and writes the result to render.png in the streaming assets folder.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SOOPERRENDER : MonoBehaviour {

    RenderTexture rt = new RenderTexture(4096, 1024, 24);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
        if(Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(WaitAndDraw());
        }
	}

    IEnumerator WaitAndDraw()
    {
        // The capture waits for end of frame, so it runs after the frame's normal rendering.
        yield return new WaitForEndOfFrame();

        RenderTexture.active = rt;

        Camera.main.targetTexture = rt;

        Camera.main.Render();

        Texture2D tex = new Texture2D(4096, 1024);
        // ReadPixels copies from RenderTexture.active, which is rt at this point.
        tex.ReadPixels(new Rect(0, 0, 4096, 1024), 0, 0);
        tex.Apply();

        Color[] colors = tex.GetPixels();

        for(int i = 0; i < colors.Length; i++)
        {
            // Alpha is forced to 1, so transparent parts of the render come out opaque in the PNG.
            colors[i].a = 1;
        }

        tex.SetPixels(colors);

        File.WriteAllBytes(Application.streamingAssetsPath + "/render.png", tex.EncodeToPNG());

        Destroy(tex);
            
        // Resetting both targets makes later frames render to the screen again.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
    }
}
