/*
 * Runs the startup sequence that picks a language before loading the Landing scene.
 * PreloadSequence mirrors the language dictionary's load progress, then waits for the tracker data
 * sets. It then loads Landing with the stored language, or with English if languages are locked,
 * unless waitForSelection asks for a choice. In that case it builds one button per language and
 * listens for taps. HandleOnTap sets and saves the tapped language, and NextScene stops listening
 * and loads Landing in the background.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;

public class PreloaderScene : MonoBehaviour
{

    /// <summary>
    /// Static, so it survives scene loads; when set, the next PreloadSequence shows the language
    /// list instead of loading Landing, and then clears it.
    /// </summary>
    public static bool waitForSelection = false;

    public GameObject loadingBar;

    public GameObject languageSelection;

    public GameObject languageOption;

    public CopyTrackerDataSets copyDataSets;

    public UILabel progressLabel;

    public UISlider progressBar;

    /// <summary>
    /// Holds one button per LanguageDictionary.allLanguages entry, so HandleOnTap can clear every
    /// check mark.
    /// </summary>
    private List<GameObject> languageButtons;

    public bool debug_DeletePlayerPrefs;

    void Start()
    {
        if (debug_DeletePlayerPrefs)
        {
        }

        Debug.Log(Application.persistentDataPath);

        StartCoroutine(PreloadSequence());
    }

    IEnumerator PreloadSequence()
    {
        yield return null;

        // Polls once per frame, copying the dictionary's progress text and value into the label
        // and slider until it reports ready.
        while (!LanguageDictionary.isReady)
        {
            progressLabel.text = LanguageDictionary.progressText;
            progressBar.value = LanguageDictionary.progress;
            yield return null;
        }

        progressBar.gameObject.SetActive(false);

        yield return null;

        // Language handling also waits until the tracker data sets report initialized.
        while (!CopyTrackerDataSets.trackersInitialized) 
        {
            yield return null;
        }

        string language = PlayerPrefs.GetString("lang", "English");
        // A locked language falls back to English even when another one was stored.
        if (!AuthCheck.IsLanguageUnlocked()) language = "English";

        if (language != string.Empty && !waitForSelection)
        {
            LanguageDictionary.currentLanguage = language;
            LanguageText.RefreshAllText();

            yield return null;

            Application.LoadLevel("Landing");
            yield break;
        }

        waitForSelection = false;

        loadingBar.SetActive(false);
        languageSelection.SetActive(true);
        languageOption.SetActive(true);

        languageButtons = new List<GameObject>();

        for (int i = 0; i < LanguageDictionary.allLanguages.Length; i++)
        {
            string lang = LanguageDictionary.allLanguages[i];

            // An existing lang_<name> object is reused as it is, so its label, check and flag are
            // not set again.
            GameObject go = GameObject.Find ("lang_" + lang);
            if (go == null) {
                go = Instantiate<GameObject> (languageOption);

                go.transform.parent = languageOption.transform.parent;
                go.transform.localScale = Vector3.one;
                // Buttons stack downward 70 units apart from y = 20: index 0 sits at 20, index 1
                // at -50 and index 2 at -120.
                go.transform.localPosition = Vector3.up * (i * -70 + 20);

                // HandleOnTap reads the language back from the hit collider's name, so this name
                // format must match the parsing there.
                go.name = "lang_" + lang;
                go.GetComponentInChildren<UILabel>().text = LanguageDictionary.GetText("Language", lang);
                go.transform.Find("Check").gameObject.SetActive(LanguageDictionary.currentLanguage == lang);

                StartCoroutine(LoadFlagImage(lang, go.transform.Find("Flag").GetComponent<UITexture>()));
            }

            languageButtons.Add(go);
        }

        // The template is hidden only after cloning, so the clones stay active.
        languageOption.SetActive(false);

        // NextScene removes this handler, which is added only when the list is shown.
        FingerGestures.OnTap += HandleOnTap;
    }

    /// <summary>
    /// The flag_&lt;language&gt; texture is loaded synchronously from Resources; the single yield
    /// comes after it is assigned.
    /// </summary>
    IEnumerator LoadFlagImage(string language, UITexture tex)
    {
        tex.mainTexture = Resources.Load("flag_" + language) as Texture;

        yield return null;
    }

	private Texture2D GetLocalImage(string language) {
		Texture2D myTexture = null;

		myTexture = Resources.Load<Texture2D> ("flag_" + language);

		return myTexture;
	}

    void SetNoBackup(string path)
    {
    }

    void HandleOnTap(Vector2 fingerPos)
    {
        RaycastHit hit;
        // The ray is cast from Input.mousePosition through the UI camera, and only the first
        // collider hit is checked.
        if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit))
        {
            string hitName = hit.collider.name;

            if (!hitName.Contains("lang")) return;

            // The Contains check leaves at least four characters, so Substring(0, 4) cannot throw;
            // Substring(5) then drops the five-character lang_ prefix, so lang_French yields
            // French.
            if (hitName.Substring(0, 4) == "lang")
            {

                foreach (GameObject button in languageButtons)
                {
                    button.transform.Find("Check").gameObject.SetActive(false);
                }

                LanguageDictionary.currentLanguage = hitName.Substring(5);
                LanguageText.RefreshAllText();
                // Saving under lang makes PreloadSequence pick this language on the next start.
                PlayerPrefs.SetString("lang", LanguageDictionary.currentLanguage);
                PlayerPrefs.Save();

                // After all checks were cleared, only the tapped button shows its check.
                hit.collider.transform.Find("Check").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Hides the list, shows the loading bar and removes the tap handler before loading Landing
    /// asynchronously.
    /// </summary>
    public void NextScene()
    {
        languageSelection.SetActive(false);

        loadingBar.SetActive(true);

        FingerGestures.OnTap -= HandleOnTap;

        Application.LoadLevelAsync("Landing");
    }
}
