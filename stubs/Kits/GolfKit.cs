// Stand-in for the golf minigame kit: its game states and the script that follows them. The course's
// physics is not rebuilt; the host sends what it would report (HoleInOne, NotHoleInOne).
using UnityEngine;

public static class GameManager
{
	public delegate void StateChanged(string state);
	public static event StateChanged onStateChange;

	public static void enterState(string state)
	{
		if (onStateChange != null) onStateChange(state);
	}
}

public class GameScript : MonoBehaviour
{
	public enum State { INTRO, PLAY, GAMEOVER }

	public State state = State.INTRO;

	void Awake() { GameManager.onStateChange += OnStateChange; }

	void OnStateChange(string newState)
	{
		state = (State)System.Enum.Parse(typeof(State), newState);
		Debug.Log("Golf: " + state);
	}

	public void RemoveListeners() { GameManager.onStateChange -= OnStateChange; }
}
