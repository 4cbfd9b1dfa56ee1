/*
 * Each frame, sizes three stacked segments from the stat sliders and pulses the release button
 * while a release is allowed.
 */
using UnityEngine;

public class PenStatsBarAll : MonoBehaviour
{
    public UISlider hungerBar;
    public UISlider cleanlinessBar;
    public UISlider happinessBar;
    public UISprite hungerSegment;
    public UISprite cleanlinessSegment;
    public UISprite happinessSegment;
    public GameObject fundReleaseBlocker;
    public GameObject fundReleaseButton;
    public float maxHeight = 50;

    void Update()
    {
		if (PenController.activePen == null)
		{
			return;
		}

        // Height is the slider value scaled to maxHeight: with 50, a value of 0.5 gives 25.
        hungerSegment.height = Mathf.RoundToInt(Mathf.Lerp(0, maxHeight, hungerBar.value));
        cleanlinessSegment.height = Mathf.RoundToInt(Mathf.Lerp(0, maxHeight, cleanlinessBar.value));
        happinessSegment.height = Mathf.RoundToInt(Mathf.Lerp(0, maxHeight, happinessBar.value));

        // Happiness sits at the bottom, cleanliness above it and hunger on top; heights of 50
        // happiness, 10 cleanliness and 25 hunger put cleanliness at 50 and hunger at 60.
        hungerSegment.transform.localPosition = Vector3.up * (cleanlinessSegment.height + happinessSegment.height);
        cleanlinessSegment.transform.localPosition = Vector3.up * happinessSegment.height;

        fundReleaseBlocker.SetActive(happinessBar.value < 1f || !PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType));
        // When unblocked, the scale swings between 0.95 and 1.05, since PingPong rises from 0 to 1
        // and back over two seconds.
        fundReleaseButton.transform.localScale = Vector3.one + (fundReleaseBlocker.activeSelf ? Vector3.zero : (Vector3.one * Mathf.Lerp(-0.05f, 0.05f, Mathf.PingPong(Time.time, 1f))));
    }
}
