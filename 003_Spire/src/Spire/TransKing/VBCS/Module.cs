// Written for this build: the string-hiding call of the VBCS files; it decodes nothing and returns its argument.
namespace Spire.TransKing.VBCS
{
	internal static class Module
	{
		internal static string a(string s, int key)
		{
			return s;
		}
	}
}
