/*
 * Drives the caretaker UI. OnEnable shows the male or female variant and starts with the
 * description bubble closed. SetValue fills the labels, sets the alert visuals and icon, and opens
 * the bubble when the message is an alert. Opening the bubble without an alert replaces the text
 * with a random tip. A separate coroutine slides a center notification in and out; starting a new
 * one or closing early stops the running one first.
 */
using UnityEngine;
using System.Collections;

public class PenCaretakerController : MonoBehaviour 
{
    #region Enums

    public enum CaretakerIconType { Tap, Buy, Repair, Tip, Medicine, Food, Soap, Misc, Joystick, Upgrade, Arcade }

    #endregion

    #region Variables

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static PenCaretakerController i;

    public GameObject maleCaretaker;
    public GameObject femaleCaretaker;

    /// <summary>
    /// Shown when not on alert; SetAlertLevel always shows exactly one of this array and
    /// caretakerAlert.
    /// </summary>
    public GameObject[] caretakerNormal;
    public GameObject[] caretakerAlert;

    public GameObject descriptionBubble;
    public UILabel[] descriptionLabel;
    public UILabel[] descriptionActionLabel;

    public GameObject wordBubbleNormal;
    public GameObject wordBubbleAlert;

    public GameObject centerNotification;
    public GameObject maleCenter;
    public GameObject femaleCenter;
    public UILabel centerNotificationLabel;
    public float centerNotificationDisplayTime = 10;

    public GameObject exclamationMark;
	public GameObject tutorialFinger;

    public GameObject icon_Tap;
    public GameObject icon_Buy;
    public GameObject icon_Repair;
    public GameObject icon_Tip;
    public GameObject icon_Medicine;
    public GameObject icon_Food;
    public GameObject icon_Soap;
    public GameObject icon_Misc;
    public GameObject icon_Joystick;
    public GameObject icon_Upgrade;
    public GameObject icon_Arcade;

    public string tipTitle;
    public string[] tips;

    /// <summary>
    /// This flag also drives the exclamation mark in Update, and it stops OpenDescription from
    /// replacing alert text with a tip.
    /// </summary>
    bool highAlert;
    bool opened;

    bool centerNotificationActive = false;
    /// <summary>
    /// Valid only while centerNotificationActive is true; it lets a later call stop the running
    /// animation.
    /// </summary>
    Coroutine centerNotificationRoutine;

    #endregion

    #region Public Methods

    void Awake()
    {
        i = this;
    }

    void OnEnable()
    {
        maleCaretaker.SetActive(PenModeController.maleCaretaker);
        femaleCaretaker.SetActive(!PenModeController.maleCaretaker);

        // Every enable starts with the bubble closed.
        CloseDescription();
    }

    public void ToggleOpenClosed()
    {
		// Any toggle dismisses the tutorial finger.
		tutorialFinger.SetActive(false);
        if(opened)
            CloseDescription();
        else
            OpenDescription();
    }

    #endregion

    #region Private Methods

    void Update()
    {
        exclamationMark.SetActive(highAlert);
    }

    void OpenDescription()
    {
        opened = true;

        // Random.Range with ints excludes the maximum, so the index runs from 0 to Length-1. The
        // tips array must not be empty.
        if(!highAlert)
            SetValue(LanguageDictionary.GetText(tipTitle), LanguageDictionary.GetText(tips[Random.Range(0, tips.Length)]), false, CaretakerIconType.Tip);

        descriptionBubble.SetActive(true);
    }

    /// <summary>
    /// Clears the alert visuals and closes the bubble in one call.
    /// </summary>
    public void LowerAlert()
    {
        SetAlertLevel(false);

        CloseDescription();
    }

    public void SetCenterNotification(string _message)
    {
        // Stopping the running routine first keeps two coroutines from driving the same Animation.
        if(centerNotificationActive)
            StopCoroutine(centerNotificationRoutine);

        centerNotificationRoutine = StartCoroutine(CenterNotificationAnimation(_message));
    }

    IEnumerator CenterNotificationAnimation(string _message)
    {
        centerNotificationActive = true;

        maleCenter.SetActive(PenModeController.maleCaretaker);
        femaleCenter.SetActive(!PenModeController.maleCaretaker);
        centerNotificationLabel.text = _message;

        //Slide in
        centerNotification.GetComponent<Animation>().Stop();
        centerNotification.GetComponent<Animation>().Play("Caretaker_Notification_In");
        while(centerNotification.GetComponent<Animation>().isPlaying)
            yield return null;

        // The message holds on screen for centerNotificationDisplayTime seconds (10 by default)
        // once the slide-in finishes.
        yield return new WaitForSeconds(centerNotificationDisplayTime);

        //Slide out
        centerNotification.GetComponent<Animation>().Play("Caretaker_Notification_Out");
        while(centerNotification.GetComponent<Animation>().isPlaying)
            yield return null;

        // Reached only when the routine runs to the end; an early close clears the flag itself.
        centerNotificationActive = false;
    }

    public void CloseCenterNotificationEarly()
    {
        if(centerNotificationActive)
        {
            // The slide-out plays without waiting, and the flag is cleared immediately.
            StopCoroutine(centerNotificationRoutine);

            //Slide out
            centerNotification.GetComponent<Animation>().Stop();
            centerNotification.GetComponent<Animation>().Play("Caretaker_Notification_Out");

            centerNotificationActive = false;
        }
    }

    public void SetValue(string _description, string _descriptionAction, bool _highAlert, CaretakerIconType _iconType, bool _forceOpen = false)
    {
        // The alert level is set first so that OpenDescription below sees it and keeps the new
        // text instead of a tip.
        SetAlertLevel(_highAlert);

        foreach(UILabel lbl in descriptionLabel)
            lbl.text = _description;

        foreach(UILabel lbl in descriptionActionLabel)
            lbl.text = _descriptionAction;

        SetIcon(_iconType);

        //Automatically open the description if its high alert
        if(_highAlert)
            OpenDescription();

        // This sets the state directly rather than calling OpenDescription, so a non-alert message
        // is shown instead of being replaced by a random tip.
        if(_forceOpen)
        {
            opened = true;
            descriptionBubble.SetActive(true);
        }
    }

    void SetAlertLevel(bool _alert)
    {
        highAlert = _alert;

        foreach(GameObject g in caretakerAlert)
            g.SetActive(_alert);

        foreach(GameObject g in caretakerNormal)
            g.SetActive(!_alert);

        wordBubbleAlert.SetActive(_alert);
        wordBubbleNormal.SetActive(!_alert);
    }

    public void TapDescription()
    {
        CloseDescription();
    }

    public void CloseDescription()
    {
        opened = false;
        descriptionBubble.SetActive(false);
    }

    /// <summary>
    /// Each comparison is independent, so exactly one icon is active for any enum value.
    /// </summary>
    void SetIcon(CaretakerIconType _icon)
    {
        icon_Buy.SetActive(_icon == CaretakerIconType.Buy);
        icon_Repair.SetActive(_icon == CaretakerIconType.Repair);
        icon_Tap.SetActive(_icon == CaretakerIconType.Tap);
        icon_Tip.SetActive(_icon == CaretakerIconType.Tip);
        icon_Food.SetActive(_icon == CaretakerIconType.Food);
        icon_Soap.SetActive(_icon == CaretakerIconType.Soap);
        icon_Medicine.SetActive(_icon == CaretakerIconType.Medicine);
        icon_Misc.SetActive(_icon == CaretakerIconType.Misc);
        icon_Joystick.SetActive(_icon == CaretakerIconType.Joystick);
        icon_Upgrade.SetActive(_icon == CaretakerIconType.Upgrade);
        icon_Arcade.SetActive(_icon == CaretakerIconType.Arcade);
    }

	#endregion
}
