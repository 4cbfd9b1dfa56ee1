// The PenMode scene. (To be built.)
public static class PenMode
{
	public static void Scene() { StartScenes.Persistent(); }

	public static void RegisterAssets() { }
}
