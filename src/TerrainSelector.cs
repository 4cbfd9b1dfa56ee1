/*
 * Activates the low terrain object on devices whose model name contains a fixed string, and the
 * high-definition object on every other device.
 */
using UnityEngine;

public class TerrainSelector : MonoBehaviour {

    public GameObject SuperHighDefinitionObject;
    public GameObject low;

	// Use this for initialization
	void Awake () {
        Debug.Log(SystemInfo.deviceModel);
        // string.Contains is an ordinal, case-sensitive substring match.
        if (SystemInfo.deviceModel.Contains("Paquito"))
        {
            Debug.Log("Setting terrain to low");
            low.SetActive(true);
        }
        else
        {

            Debug.Log("not giving a fuuuuccckkkk");
            SuperHighDefinitionObject.SetActive(true);
        }

	}

}
