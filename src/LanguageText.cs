/*
 * Keeps an NGUI label showing the localized text for its key. Each enabled instance registers
 * itself in a static list and refreshes at once. RefreshAllText re-reads every registered label
 * and then raises OnTextRefreshed for other listeners.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UILabel))]
public class LanguageText : MonoBehaviour {

	public string 	prefix;
	public string 	suffix;
	public string 	key;
	private UILabel mLabel;
	private string	defaultText;
	private Vector3	startPos;

	public bool		makeCapital;

	public delegate void TextRefreshed();
	public static event TextRefreshed OnTextRefreshed;

	/// <summary>
	/// Shared by all instances; created lazily on the first OnEnable and kept current by OnEnable
	/// and OnDisable.
	/// </summary>
	private static List<LanguageText>	activeText;

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void Awake () {
		mLabel 		= GetComponent<UILabel>();
		defaultText = mLabel.text;

		startPos = transform.localPosition;
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void OnEnable() {
		if (activeText == null) activeText = new List<LanguageText>();
		activeText.Add( this );

		RefreshText();
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	void OnDisable() {
		activeText.Remove( this );
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public void RefreshText() {

		// A null lookup leaves the label's current text untouched. Otherwise prefix and suffix
		// wrap the entry: prefix "- ", entry "Lion" and suffix "!" with makeCapital give "-
		// LION!".
		string text = LanguageDictionary.GetText( key );

		if ( text != null ) {

			if ( makeCapital ) mLabel.text = (prefix + text + suffix).ToUpper();
			else mLabel.text = prefix + text + suffix;
		}
	}

	//-------------------------------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------------------------------
	public static void RefreshAllText() {

		// A null list means no label was ever enabled, so nothing is refreshed and the event is
		// not raised.
		if ( activeText == null ) return;

		activeText.ForEach( delegate(LanguageText t) {
			t.RefreshText();
		});

		if ( OnTextRefreshed != null ) OnTextRefreshed();
	}
}
