using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// Attach this object to any game scene containing localization.
/// </summary>
public class LanguageDictionary : MonoBehaviour
{
	#region accessors
	
	/// <summary>
	/// Languages listed here use the alternate voice-over set.
	/// </summary>
	private static List<string> AlternateVOLanguages = new List<string>(new string[] { "Chinese", "German", "TraditionalChinese","Turkish"});
	public static bool LoadAlternateLanguageVO
	{
		get { return AlternateVOLanguages.Contains(currentLanguage); }
	}
	
	public static bool isReady = false;
	private static Dictionary<string, Dictionary<string, string>> translations;

	// Current language.  English is default, and is changed when the textset changes.
	private static string cLang = "English";
	public static string currentLanguage
	{
		//since i have/should have no reason to use underscores, I've changed all languages to not have underscores
		get { return cLang; }
		// Calls made before loading finishes are ignored; unknown languages fall back to the first
		// column of the CSV header.
		set
		{
			if (!isReady)
			{
				Debug.Log("cant set language, not ready.");
				return;
			}
			if(!supportedLanguages.Contains(value))
			{
				Debug.Log("Default Language '" + value + "' not supported. Set to '" + supportedLanguages[0] + "'.");
				cLang = supportedLanguages[0];
				return;
			}
			cLang = value;
		}
		
	}

	// List of supported languages.
	private static List<string> supportedLanguages;

	// This should point to the http link to the updated version of Languages.csv
	// order must be 
	// Key	| English | Italian | Russian | Spanish |
	// MyText1 | Example | Exemplo | Пример  |
	// MyText2	| Hi	| Oi		| Привет  |
	private const string remotePath = "https://s3.amazonaws.com/example-translations/safari3d/safari_texts.csv";
	
	public static float progress;
	public static string progressText = string.Empty;
	
	/// <summary>
	/// Cache of the last successful download, used before the bundled default text.
	/// </summary>
	public static string localTextCache { get { return Application.persistentDataPath + "/Languages.csv"; } }

	public static string[] allLanguages { get { if (supportedLanguages != null) return supportedLanguages.ToArray(); return new string[0]; } }
	string textureLanguage = "English";
	
	public List<Texture2D> variantTextures;
	static List<Texture2D> replaceableTextures;
	public TextAsset defaultText;
	
	public static Texture2D GetTexture(string texName)
	{
		// Resources are named like "name-Spanish", so each localized texture needs one asset per
		// language.
		return (Resources.Load(texName + "-" + currentLanguage) as Texture2D);
	}
	
	void Start () 
	{
		// A second copy made by reloading a scene destroys itself, so only one loader survives
		// across scenes, even while the first is still loading.
		if(isReady || translations != null)
		{
			Destroy(gameObject);
			//cancel out 2nd instantiations.
			return;
			//script has been done at least once
			
		}
		
		

        DontDestroyOnLoad(gameObject);
        StartCoroutine(GetFiles());
       
	}

	static public void UpdateLanguage(string _language)
	{
		currentLanguage = _language;
		LanguageText.RefreshAllText();
	}

	// Frame update here is just for demo purposes.
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			currentLanguage = "English";
			LanguageText.RefreshAllText();
		}
		else if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			currentLanguage = "Italian";
			LanguageText.RefreshAllText();
		}
		else if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			currentLanguage = "Russian";
			LanguageText.RefreshAllText();
		}
		else if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			currentLanguage = "Spanish";
			LanguageText.RefreshAllText();
			
		}		
		else if(Input.GetKeyDown(KeyCode.Alpha5))
		{
			currentLanguage = "Greek";
			LanguageText.RefreshAllText();
		}
		else if(Input.GetKeyDown(KeyCode.Alpha6))
		{
			currentLanguage = "Chinese";
			LanguageText.RefreshAllText();
		}
		else if(Input.GetKeyDown(KeyCode.Alpha7))
		{
			currentLanguage = "German";
			LanguageText.RefreshAllText();
		}
		
		// Demo code looks to see if language changes
		// and changes all registered text objects
		// with new language.
		if (isReady && textureLanguage != currentLanguage)
		{
			//language has changed.  Go look for an update these textures...
			Debug.Log("setting texLanguage to: " + currentLanguage);

			textureLanguage = currentLanguage;
			// The textures are changed in place, so every material using them updates; a missing
			// translation falls back to the saved original.
			foreach( Texture2D variantTexture in replaceableTextures)
			{
				var path = Application.persistentDataPath + "/images/" + currentLanguage + "/" +  variantTexture.name +".png";
				if (!System.IO.File.Exists(path))
				{
					Debug.Log("couldn't find " + variantTexture.name + " : " +path);
					path = Application.persistentDataPath + "/images/original/" + variantTexture.name +".png";
				}
				if (!System.IO.File.Exists(path))
				{
					Debug.Log("no default/translated for : " + variantTexture.name);
					continue;
				}
				variantTexture.LoadImage(System.IO.File.ReadAllBytes(path));
				variantTexture.Apply();
			}
		}
		
	}

	private IEnumerator GetFiles()
	{
		translations = new Dictionary<string, Dictionary<string, string>>();
		supportedLanguages = new List<string>();
		// This event method gets called every
		// time a LanguageText instance updates.
		// Basically a failsafe.
		LanguageText.OnTextRefreshed +=() =>
		{
			Debug.Log("Text Refreshed");
		};
        WWW www = new WWW(remotePath);
        // Waits at most 2 seconds for the download before falling back to the cache or the bundled
        // text.
        float timeoutTimer = 2f;
        yield return null;
        while (!www.isDone)
        {
	        progress = www.progress;
	        yield return null;
	        timeoutTimer -= Time.deltaTime;
	        if (timeoutTimer <= 0)
	        {
		        progress = Mathf.Max(www.progress, timeoutTimer/(2));
		        break; //quickly pass a default
	        }
        }

        // Only a complete download with no error and a non-empty body replaces the cache, so an
        // empty reply never wipes it.
        if (www.isDone && Extensions.isNullOrEmpty(www.error) && www.text.Length > 0)
        {
	        Debug.Log("written: " + www.bytes.Length);
			File.WriteAllText(localTextCache, www.text, Encoding.UTF8);
        }
        www.Dispose();

        var useCache = File.Exists(localTextCache);
        if(useCache)
        {
	        PopulateDictionary(File.ReadAllText(localTextCache));
			}
		else
		{
			PopulateDictionary(defaultText.text);
		}
		
		LanguageText.RefreshAllText();
		
		replaceableTextures = variantTextures;
		string path = string.Empty;
		for (int i = 0; i < replaceableTextures.Count; i++)
		{
			Texture2D variantTexture = replaceableTextures[i];
			//make sure the originals exist: 
			path = Application.persistentDataPath + "/images/original/";
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			// Originals are written out on every start so that switching back to a language
			// without its own image can restore them.
			File.WriteAllBytes(path + variantTexture.name + ".png", variantTexture.EncodeToPNG());
			int langIndex = 0;
			foreach(string lang in supportedLanguages)
			{
				// Incremented before the English skip, so progress counts English as done too.
				langIndex++;
				if(lang == "English") continue;
				path = Application.persistentDataPath + "/images/" + lang + "/";				
				//check if it exists
				Texture2D tex = Resources.Load("LanguageTextures/" + lang + "/" + variantTexture.name) as Texture2D;
				if(tex == null) continue;
				//create directory if it doesn't exist
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				//create texture
				File.WriteAllBytes(path + variantTexture.name + ".png", tex.EncodeToPNG());
				//report progress
				progress = langIndex/(float)supportedLanguages.Count;
			}
		}
		yield return null;
		LanguageTexture.UpdateAllTextures();
		
        progress = 1;
        isReady = true;
	}
	
	static void PopulateDictionary(string text)
	{
		StringReader reader = new StringReader(text);

		// Get the first line for the number of languages supported.
		string line = reader.ReadLine();
		// Columns are separated by '|'; column 0 holds keys and each later header cell names a
		// language.
		string[] headerKeys = line.Split('|');
		for (int i = 1; i < headerKeys.Length; i++)
		{
			// Add throws on a repeated language name, and a second load would throw too because
			// translations isn't cleared.
			translations.Add(headerKeys[i], new Dictionary<string, string>());
			supportedLanguages.Add(headerKeys[i]);
		}

		// Parse each line into the dictionary.
		while ((line = reader.ReadLine()) != null)
		{
			string[] values = line.Split('|');
			string key = values[0];
			// Lines with an empty key, blank lines included, are skipped.
			if (key.Length == 0) continue;
			if (values.Length != headerKeys.Length) Debug.LogWarning("Key '" + key + "' does not contain correct number of translations.");
			// Short rows fill only the languages they have; the rest stay missing and GetText
			// returns null for them.
			for (int i = 1; i < Mathf.Min(headerKeys.Length, values.Length); i++)
			{
				if (translations.ContainsKey(headerKeys[i]))
				{
					if (translations[headerKeys[i]].ContainsKey(key))
					{
						// A later definition of the same key wins, with a warning only when the
						// text differs.
						if (translations[headerKeys[i]][key] != values[i])
						{
							Debug.LogWarning("Key '" + key + "' has multiple definitions.");
							translations[headerKeys[i]][key] = values[i];
						}
					}
					else translations[headerKeys[i]].Add(key, values[i]);
				}
			}
		}
	}

	/// <summary>
	/// Returns the text associated with the key.
	/// Uses current language.
	/// </summary>
	/// <param name="key">Key.</param>
	public static string GetText(string key)
	{
		return GetText(key, currentLanguage);
	}

	/// <summary>
	/// Returns the text associated with the key and language.
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="key">Key.</param>
	/// <param name="language">Language.</param>
	public static string GetText(string key, string language)
	{
		// Returns null before loading and for unknown languages or keys, so callers must handle
		// null.
		if (translations == null) return null;
		if (!translations.ContainsKey(language))
		{
			Debug.Log("Language '" + language + "' does not exist.");
			return null;
		}
		if (!translations[language].ContainsKey(key))
		{
			Debug.Log("Couldn't find '" + key + "' in language '" + language + "'");
			return null;
		}
		return translations[language][key];
	}
	
	#endregion
}
