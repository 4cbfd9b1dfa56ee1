/*
 * Pulses this object's scale, and optionally a child widget's green channel, on a cosine of real
 * time until it is clicked. Clicking stops both this button and its sister. Disabling restores the
 * start scale and color.
 */
using UnityEngine;

public class PulsingButton : MonoBehaviour
{
    public bool pulseColor;
    public bool setColorOnClick;
    public PulsingButton sisterButton;

    private UIWidget mSprite;
    private Vector3 startScale = Vector3.one;

    public Color colorToSet = Color.white;

    void OnEnable()
    {
        startScale = transform.localScale;
        mSprite = GetComponentInChildren<UISprite>();
        // Falls back to a UITexture, so the color code works with either kind of widget.
        if (mSprite == null) mSprite = GetComponentInChildren<UITexture>();
    }

    void LateUpdate()
    {
        // realtimeSinceStartup keeps the pulse running when timeScale is zero; the scale swings
        // ±5% with a period of π, about 3.14 s.
        transform.localScale = startScale * (1f + 0.05f * Mathf.Cos(2f * Time.realtimeSinceStartup));


        if (pulseColor && mSprite)
        {
            // Green swings from 0.5 to 1.0 while red, blue and alpha stay at 1.
            mSprite.color = new Color(1.0f, 0.75f + 0.25f * Mathf.Cos(2f * Time.realtimeSinceStartup), 1f, 1f);
        }
    }

    public void OnClick()
    {
        // The sister button is stopped too, so clicking either one disables both.
        if (sisterButton != null) sisterButton.Clicked();

        Clicked();
    }

    public void Clicked()
    {
        if (setColorOnClick)
        {
            mSprite.color = colorToSet;
        }
        // Disabling triggers OnDisable, which restores startScale and, with pulseColor, sets
        // colorToSet.
        enabled = false;
    }

    void OnDisable()
    {
        transform.localScale = startScale;
        if (pulseColor && mSprite)
        {
            mSprite.color = colorToSet;
        }
    }

}
