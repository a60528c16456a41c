// Stand-in for the ItemHelper namespace, which the game only names in a using.
namespace ItemHelper
{
	internal static class ItemHelperNamespace
	{
	}
}
