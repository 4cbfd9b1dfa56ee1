// The BookMode scene. (To be built.)
public static class BookMode
{
	public static void Scene() { StartScenes.Persistent(); }

	public static void RegisterAssets() { }
}
