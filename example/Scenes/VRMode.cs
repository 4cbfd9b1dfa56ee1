// The VRMode scene. (To be built.)
public static class VRMode
{
	public static void Build() { StartScenes.Persistent(); }

	public static void RegisterAssets() { }
}
