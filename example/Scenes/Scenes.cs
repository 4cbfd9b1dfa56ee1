// The build list, index 0 first, and the assets that every scene may load by name.
using StandIn;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// Registration order sets the build index: Start is index 0, and preloadload is index 1,
		// the scene Start loads next.
		Player.RegisterScene("Start", StartScenes.Start);
		Player.RegisterScene("preloadload", StartScenes.Preload);
		Player.RegisterScene("Landing", StartScenes.Landing);
		// Both memory dump scenes use one builder, each passing the scene it returns to: Landing
		// here, PenMode below.
		Player.RegisterScene("MemoryDumpScene", () => StartScenes.MemoryDump("Landing"));
		Player.RegisterScene("BookMode", BookMode.Scene);
		Player.RegisterScene("ToyMode", ToyMode.Scene);
		Player.RegisterScene("VRMode", VRMode.Scene);
		Player.RegisterScene("PenMode", PenMode.Scene);
		Player.RegisterScene("MemoryDumpScenePen", () => StartScenes.MemoryDump("PenMode"));
		Player.RegisterScene("CoinPusher", Minigames.CoinPusher);
		Player.RegisterScene("FruitCutter", Minigames.FruitCutter);
		Player.RegisterScene("GolfGame", Minigames.GolfGame);
		Player.RegisterScene("FalldownGame", Minigames.FalldownGame);

		// The x-ray clips are registered here once, not per mode, so any scene can load them by
		// name.
		Resources.Register("xray on", Build.Clip("xray on"));
		Resources.Register("xray off", Build.Clip("xray off"));
		Creatures.RegisterAssets();
		BookMode.RegisterAssets();
		ToyMode.RegisterAssets();
		VRMode.RegisterAssets();
		PenMode.RegisterAssets();
		Minigames.RegisterAssets();
	}
}
