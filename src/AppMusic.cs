/*
 * Keeps one music player alive across scenes and stores the music on/off choice in PlayerPrefs.
 * Awake captures the inspector volume, and SetVolume scales every later volume by it, forcing zero
 * when music is off. The fade routine reads the resulting currentVolume.
 */
using UnityEngine;
using System.Collections;

public class AppMusic : MonoBehaviour {
	public static AppMusic i;
	public AudioSource musicSouce, soundSource;
	public AudioClip mainMusic;
	float currentVolume;
	public float startVolume;

	Coroutine fadeRoutine;

	void Awake() {
		// Any later instance destroys itself, so the first one survives scene loads.
		if(i) {
			Destroy(gameObject);
			return;
		}
		i = this;
		DontDestroyOnLoad(gameObject);

		currentVolume = musicSouce.volume;
		soundSource.volume = currentVolume;
		startVolume = currentVolume;
		ToggleMusic(musicPlayerPref);
	}

	void OnSceneLoad() {
		if(musicSouce.clip != mainMusic) {
			musicSouce.clip = mainMusic;
		}
	}
	
	public void SetVolume(float _vol) {
		// For example, startVolume 0.8 and _vol 0.5 give 0.4 for both sources; with music off the
		// result is 0.
		_vol = startVolume * _vol;
		if(!musicPlayerPref)
			_vol = 0;
		currentVolume = _vol;
		musicSouce.volume = _vol;
		soundSource.volume = _vol;
	}

	public bool musicPlayerPref {
		get { return PlayerPrefs.GetInt("Options_Music", 1) == 1; }
	}

	public void ToggleMusic(bool _on) {
		PlayerPrefs.SetInt("Options_Music", _on ? 1 : 0);
		PlayerPrefs.Save();
		SetVolume(_on ? 1 : 0);
	}

	public void TriggerFadeSoundIntoMusic(AudioClip _sound, AudioClip _music) {
		// Stopping the running fade lets a new request take over part way through.
		if(fadeRoutine != null)
			StopCoroutine(fadeRoutine);
		fadeRoutine = StartCoroutine(FadeSoundIntoMusic(_sound, _music));
	}
	IEnumerator FadeSoundIntoMusic(AudioClip _sound, AudioClip _music) {
		float tweenTime = .25f;
		const float totalTweenTime = .25f;
		while(tweenTime > 0) {
			tweenTime -= Time.deltaTime;
			musicSouce.volume = Mathf.Lerp(currentVolume, 0, 1 - tweenTime / totalTweenTime);
			yield return null;
		}
		soundSource.Stop();
		soundSource.clip = _sound;
		soundSource.Play();
		// Music stays silent until the sound clip finishes, then the new track fades up over the
		// same 0.25 seconds.
		while(soundSource.isPlaying)
			yield return null;
		musicSouce.Stop();
		musicSouce.clip = _music;
		musicSouce.Play();
		tweenTime = totalTweenTime;
		while(tweenTime > 0) {
			tweenTime -= Time.deltaTime;
			musicSouce.volume = Mathf.Lerp(0, currentVolume, 1 - tweenTime / totalTweenTime);
			yield return null;
		}

		musicSouce.volume = currentVolume;
	}
}
