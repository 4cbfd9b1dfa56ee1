// Stand-in for I2 Localization: the game imports its namespace and calls nothing in it.
namespace I2.Loc
{
	internal static class Namespace { }
}
