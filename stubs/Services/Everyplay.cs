// Stand-in for Everyplay, the gameplay recording service: it keeps its recording state and prints
// what it would do.
using StandIn;

public static class Everyplay
{
	static bool recording;

	public static bool IsReadyForRecording() { return true; }

	public static bool IsRecording() { return recording; }

	public static void StartRecording()
	{
		recording = true;
		Player.Output.WriteLine("[recording] started");
	}

	public static void StopRecording()
	{
		if (recording) Player.Output.WriteLine("[recording] stopped");
		recording = false;
	}

	public static void ShowSharingModal() { Player.Output.WriteLine("[recording] sharing"); }
}
