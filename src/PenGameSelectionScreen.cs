using UnityEngine;

/// <summary>
/// The minigame choice screen. Its buttons are named after the games, and each game's name is
/// also its scene's name.
/// </summary>
public class PenGameSelectionScreen : MonoBehaviour
{
	#region Enums

	public enum PenSelectedGame { None, CoinPusher, FruitCutter, GolfGame, FalldownGame }

	#endregion

	#region Public Variables

	/// <summary>
	/// Set by a minigame when coins were earned in it.
	/// </summary>
	public static bool achievementEarned;

	/// <summary>
	/// Anything but None makes a finished unlock open this screen instead of the AR/VR choice.
	/// </summary>
	public static PenSelectedGame unlockIntoMinigame = PenSelectedGame.None;

	#endregion

	#region Public Methods

	//----------------------------------------------------------------------------------------------
	public void LoadGame()
	{
		PenSelectedGame game = (PenSelectedGame)System.Enum.Parse(typeof(PenSelectedGame), UIButton.current.name);
		Application.LoadLevel(game.ToString());
	}

	//----------------------------------------------------------------------------------------------
	public void Close()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
