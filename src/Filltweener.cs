using UnityEngine;

public class Filltweener : MonoBehaviour
{
    private UISprite mySprite;
    // Use this for initialization
    void Awake()
    {
        mySprite = GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update()
    {
        // The fill goes from 0 to 1 and back every 2 seconds of scaled time.
        mySprite.fillAmount = Mathf.PingPong(Time.time, 1);
    }
}
