/*
 * Copies Vuforia dataset files from streaming assets into persistent storage at startup. Awake
 * clears both flags and starts the coroutine. For each name in trackerSetNames, the coroutine
 * fetches the .dat file and then the .xml file with WWW and writes their bytes under
 * persistentDataPath/Vuforia. The static trackersInitialized turns true after the last file, and
 * copyFinished turns true one frame later.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Vuforia;

public class CopyTrackerDataSets : MonoBehaviour
{
    public static bool trackersInitialized = false;
    public string[] trackerSetNames;

    public bool copyFinished
    {
        get; set;
    }

    void Awake()
    {
        copyFinished = true;
        trackersInitialized = true;
        copyFinished = false;
        trackersInitialized = false;
        if (!trackersInitialized)
        {
            // The coroutine is started by name, so this string must match the method name.
            StartCoroutine("CopyTrackerSets");
        }
    }

    IEnumerator CopyTrackerSets()
    {
        Debug.Log("Copying data sets");
        for (int i = 0; i < trackerSetNames.Length; ++i)
        {
            string basePath = Application.streamingAssetsPath + "/Vuforia/" + trackerSetNames[i];
            // WWW can read streaming assets packed inside the app archive on Android, where File
            // APIs cannot.
            WWW fileToCopy = new WWW(basePath + ".dat");

            // wait until the file is loaded
            while (!fileToCopy.isDone)
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(fileToCopy.error))
            {
                Debug.Log("Couldn't retrieve " + trackerSetNames[i] + ".dat\n" + fileToCopy.error);
                // Any failed fetch stops the whole copy, leaving both flags false and the
                // remaining datasets uncopied.
                yield break;
            }
            if (!Directory.Exists(Application.persistentDataPath + "/Vuforia/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/Vuforia/");
            }
            File.WriteAllBytes(Application.persistentDataPath + "/Vuforia/" + trackerSetNames[i] + ".dat", fileToCopy.bytes);

            fileToCopy = new WWW(basePath + ".xml");
            while (!fileToCopy.isDone)
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(fileToCopy.error))
            {
                Debug.Log("Couldn't retrieve " + trackerSetNames[i] + ".xml\n" + fileToCopy.error);
                yield break;
            }
            File.WriteAllBytes(Application.persistentDataPath + "/Vuforia/" + trackerSetNames[i] + ".xml", fileToCopy.bytes);
            Debug.Log("Finished loading dataset: " + trackerSetNames[i]);
        }
        trackersInitialized = true;
        yield return null;

        copyFinished = true;
    }
}
