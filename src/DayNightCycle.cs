/*
 * On enable, shows one of three skies for the hour captured when the component was created, after
 * hiding all three.
 */
using UnityEngine;

public class DayNightCycle : MonoBehaviour
{
	
	public GameObject daySky;
	public GameObject nightSky;
	public GameObject twilightSky;
	
	System.DateTime currentTime = System.DateTime.Now;
	
	void OnEnable ()
	{
		daySky.SetActive (false);
		nightSky.SetActive (false);
		twilightSky.SetActive (false);
		
		// The twilight test runs first, so hours 5 and 20 are twilight; hour 3 or 22 is night, and
		// hour 12 is day.
		if ((currentTime.Hour >= 5 && currentTime.Hour <= 8) || (currentTime.Hour >= 17 && currentTime.Hour <= 20))
		{
			twilightSky.SetActive (true); 
		}
		else if (currentTime.Hour >= 20 || currentTime.Hour <= 5)
		{
			nightSky.SetActive (true);   
		}
		else
		{
			daySky.SetActive (true);
		}
	}
}
