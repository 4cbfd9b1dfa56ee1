// Stand-in for the falldown minigame kit: the game that starts on StartGame. Its play is not rebuilt;
// the host sends the score, coins and game over that it would report.
using UnityEngine;

public class FalldownGame : MonoBehaviour
{
	void StartGame()
	{
		Debug.Log("Falldown: started");
	}
}
