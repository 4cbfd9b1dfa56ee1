/*
 * Backs an options screen. It persists the shadows setting, mirrors the music preference, counts
 * saved answered questions for a localized label, empties that save file, returns to language
 * selection and builds a support email with device details. Checkmark sprites show each setting by
 * being enabled or disabled. The shadows flag is static, and MainController reads it for its light
 * in Start.
 */
using UnityEngine;
using System.IO;

public class Options : MonoBehaviour {

	public static bool		shadowsEnabled;	// Option to enable objects to cast shadows..
	public UISprite			shadowsCheck;
	public UISprite 		musicCheck;

	public UILabel			questionCountLabel;
	public UILabel			versionLabel;

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void Awake() {
		// A missing key reads as 0, so shadows stay off until toggled.
		shadowsEnabled	= PlayerPrefs.GetInt( "shadowsEnabled" ) == 1 ? true : false;
		shadowsCheck.enabled = shadowsEnabled;

		if ( AppMusic.i ) {
			musicCheck.enabled = AppMusic.i.musicPlayerPref;
		}
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void OnEnable() {

		CountQuestions();

	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void ToggleShadows() {

		shadowsEnabled = !shadowsEnabled;
		shadowsCheck.enabled = shadowsEnabled;

		PlayerPrefs.SetInt( "shadowsEnabled", shadowsEnabled == true ? 1 : 0 );
		PlayerPrefs.Save();
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void ToggleMusic() {

		// The assignment flips the checkmark and passes its new value in one step. With no music
		// object, nothing changes, not even the checkmark.
		if ( AppMusic.i != null ) AppMusic.i.ToggleMusic( musicCheck.enabled = !musicCheck.enabled );

	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void CountQuestions() {

		// OpenOrCreate makes a missing save file count as zero. Each record is an int32 character
		// count, that many characters and one more int32, so a file holding two records gives 2.
		FileStream fileStream = File.Open( DTQuestions.SAVED_QUESTIONS_PATH, FileMode.OpenOrCreate );
		BinaryReader reader = new BinaryReader( fileStream );

		int count = 0;

		while ( fileStream.Position < fileStream.Length ) {

			reader.ReadChars( reader.ReadInt32() );
			reader.ReadInt32();

			count++;
		}

		reader.Close();
		fileStream.Close();

		// The entry's "##" marker becomes the count in NGUI colour codes, black text switching to
		// red for the number. Without a ready dictionary, the label keeps its old text.
		if ( LanguageDictionary.isReady ) questionCountLabel.text = "[000000]" + LanguageDictionary.GetText( "AnsweredNumber" ).Replace("##", "[-][ff0000]"+count );
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void ResetQuestionCount() {
		// File.Create truncates the file to empty, then the in-memory list is cleared and the
		// recount shows 0.
		File.Create( DTQuestions.SAVED_QUESTIONS_PATH ).Close();

		if ( DTQuestions.answeredQuestions != null ) DTQuestions.answeredQuestions.Clear();

		CountQuestions();
	}	

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void LoadLanguageScene() {

		PlayerPrefs.DeleteKey( "lang" );

		PreloaderScene.waitForSelection = true;

		Application.LoadLevel( "preloadload" );
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void SupportEmail() {

		string address = "support@toyhelp.example";
		// Subject and body are escaped separately so that each stays intact inside the mailto
		// query. The body carries model, device type, operating system, gyroscope support and
		// memory size.
		string subject = MyEscapeURL("Safari App Support: " + versionLabel.text);
		string info = 	"Model:\n" + SystemInfo.deviceModel +
						"\nType:\n" + SystemInfo.deviceType + 
						"\nOperating System:\n" + SystemInfo.operatingSystem +
						"\nHas Gyroscope:\n" + SystemInfo.supportsGyroscope +
						"\nSystem Memory Size:\n" + SystemInfo.systemMemorySize;
		string body = 	MyEscapeURL("Please describe the issues you're having here before sending the email!\n\n\n\n\nDebugging Info\n" + info);
		
		Application.OpenURL("mailto:" + address + "?subject=" + subject + "&body=" + body);
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	string MyEscapeURL(string url) {

		return WWW.EscapeURL(url).Replace("+", "%20");
	}

}
