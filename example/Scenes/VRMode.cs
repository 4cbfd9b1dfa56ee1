// The VRMode scene. (To be built.)
public static class VRMode
{
	public static void Scene() { StartScenes.Persistent(); }

	public static void RegisterAssets() { }
}
