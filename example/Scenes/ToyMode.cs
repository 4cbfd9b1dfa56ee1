// The ToyMode scene. (To be built.)
public static class ToyMode
{
	public static void Scene() { StartScenes.Persistent(); }

	public static void RegisterAssets() { }
}
