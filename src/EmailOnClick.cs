/*
 * Opens a mail composer with a set subject and a body listing device, graphics and memory details
 * read from SystemInfo.
 */
using UnityEngine;

public class EmailOnClick : MonoBehaviour {

	void OnClick()	{
		// Extra content added to email
		string userDeviceInfo = string.Empty;

		// The leading blank lines leave room for the user's own message above the device details.
		userDeviceInfo = "\n\n\n\n\n" +
			SystemInfo.deviceName
			+ "\nType: " + SystemInfo.deviceType
			+ "\nModel: " + SystemInfo.deviceModel
			+ "\nUDID: " + SystemInfo.deviceUniqueIdentifier
			+ "\ngName: " + SystemInfo.graphicsDeviceName
			+ "\ngVendor: " + SystemInfo.graphicsDeviceVendor
			+ "\ngVID: " + SystemInfo.graphicsDeviceVendorID
			+ "\nGraphics Memory: " + SystemInfo.graphicsMemorySize
			+ "\nSystem Memory: " + SystemInfo.systemMemorySize
			+ "\nMaximum Texture: " + SystemInfo.maxTextureSize
			+ "\nSupports Gyroscope: " + SystemInfo.supportsGyroscope
		;

		#region Formating the Email Subject and Body
		// EscapeURL encodes spaces as "+", which a mailto body would show literally, so they are
		// turned into %20.
		Application.OpenURL ("mailto:support@toymaker.example?subject=Contact%20from%20SafariBook&body=" + WWW.EscapeURL(userDeviceInfo).Replace("+", "%20"));
		#endregion
	}
}
