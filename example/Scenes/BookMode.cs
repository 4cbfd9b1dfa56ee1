// The BookMode scene. (To be built.)
public static class BookMode
{
	public static void Build() { StartScenes.Persistent(); }

	public static void RegisterAssets() { }
}
