/*
 * Picks an ordered list of fallback font names for a font. It looks the font up through
 * FontServices and, when a byte array is available, sorts the font into a family from it.
 * Otherwise it falls back on whether a name was given and on the character set. Every list is
 * built once in the static constructor and returned directly.
 */
using System.Drawing;

internal partial class FontFallbackTable
{
	private static string[] defaultFallbacks;

	private static string[] eastAsianFallbacks;

	private static string[] unnamedFontFallbacks;

	private static string[] monospaceFallbacks;

	private static string[] serifFallbacks;

	private static string[] sansSerifFallbacks;

	private static string[] scriptFallbacks;

	private static string[] decorativeFallbacks;

	private static string[] symbolFallbacks;

	public static string[] GetFontFallbacks(string fontName, byte charSet)
	{
		FontServices services = FontServices.GetInstance();
		string name;
		if (fontName != null)
		{
			name = fontName;
		}
		else
		{
			name = "";
		}
		// A null name is looked up as an empty string; the null is still checked later to choose
		// the unnamed list.
		FontFile obj = services.FindFont(name, FontStyle.Regular);
		byte[] array;
		if (obj != null)
		{
			array = obj.GetPanose();
		}
		else
		{
			array = null;
		}
		// A first byte of 0 or 1, a missing font or a missing array skips this switch. When the
		// first byte is 2, bytes 1 and 3 must exist. Example: bytes 2, 11, x, 3 give
		// sansSerifFallbacks, and 2, 2, x, 9 give monospaceFallbacks.
		if (array != null && array[0] >= 2)
		{
			switch (array[0])
			{
			case 2:
				if (array[3] == 9)
				{
					return monospaceFallbacks;
				}
				if (array[1] >= 11)
				{
					return sansSerifFallbacks;
				}
				return serifFallbacks;
			case 3:
				return scriptFallbacks;
			case 4:
				return decorativeFallbacks;
			case 5:
				return symbolFallbacks;
			default:
				return defaultFallbacks;
			}
		}
		if (fontName == null || fontName == "")
		{
			return unnamedFontFallbacks;
		}
		// The inclusive range 128 to 136 selects the East Asian list: 134 does, while 0 or 200
		// give the default list.
		if (charSet < 128 || charSet > 136)
		{
			return defaultFallbacks;
		}
		return eastAsianFallbacks;
	}

	static FontFallbackTable()
	{
		int num = 6;
		// Callers get these arrays themselves rather than copies, so editing a returned array
		// changes it for every later lookup. The default list starts with the system default font
		// name, and the symbol list is empty.
		defaultFallbacks = new string[] { SystemFonts.DefaultFont.Name, "" + num, "" + num, "" + num, "" + num };
		eastAsianFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num, "" + num };
		unnamedFontFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num };
		monospaceFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num, "" + num };
		serifFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num };
		sansSerifFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num };
		scriptFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num, "" + num };
		decorativeFallbacks = new string[] { "" + num, "" + num, "" + num, "" + num, "" + num };
		symbolFallbacks = new string[0];
	}
}
