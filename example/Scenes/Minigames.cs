// The minigame scenes. (To be built.)
public static class Minigames
{
	public static void CoinPusher() { }

	public static void FruitCutter() { }

	public static void GolfGame() { }

	public static void FalldownGame() { }

	public static void RegisterAssets() { }
}
