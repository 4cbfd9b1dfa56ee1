using Xunit;

public class StartUpTests
{
	[Fact]
	public void FirstSceneChecksMemoryAndLoadsTheNextInTheBuildList()
	{
		using (Session s = new Session())
		{
			Assert.Contains("Detecting system memory: ", s.All);
			Assert.Contains("[scene] preloadload", s.All);
		}
	}
}
