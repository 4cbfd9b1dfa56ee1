/*
 * Clicking this object opens the url field in an in-app Android web view.
 */
using UnityEngine;
using Prime31;

public class inlineURL : MonoBehaviour
{
    public string url = "http://toys.example";

    void OnClick()
    {
		EtceteraAndroid.showWebView(url);
    }
}
