/*
 * Chooses a list of fallback font names for a font name and a character set. It first looks up the
 * regular style of the font in the shared FontCatalog and reads its classification bytes. When the
 * first byte is 2 or more, that byte alone picks the list, and bytes 1 and 3 refine the choice
 * when the first byte is 2. When there is no classification, or its first byte is below 2, the
 * choice falls back to the font name and then to the character-set range. Each list is built once
 * in the static constructor.
 */
using System.Drawing;

internal partial class FontFallbackTable
{
	/// <summary>
	/// These arrays are returned as they are, not copied. Any change a caller makes to a returned
	/// array is seen by every later caller.
	/// </summary>
	private static string[] defaultFonts;

	private static string[] eastAsianFonts;

	private static string[] unnamedFonts;

	private static string[] monospaceFonts;

	private static string[] serifFonts;

	private static string[] sansSerifFonts;

	private static string[] scriptFonts;

	private static string[] decorativeFonts;

	private static string[] symbolFonts;

	public static string[] GetFallbackFonts(string fontName, byte charSet)
	{
		FontCatalog catalog = FontCatalog.GetInstance();
		// A null name is looked up as an empty string. If the catalog has no such font, the result
		// is null and the classification check is skipped.
		FontHandle font = catalog.GetFont(fontName != null ? fontName : "", FontStyle.Regular);
		byte[] classification = font != null ? font.GetClassification() : null;
		// A classification with a first byte of 0 or 1 counts as absent, and the name and
		// character-set rules below decide instead.
		if (classification != null && classification[0] >= 2)
		{
			switch (classification[0])
			{
				case 2:
					// This case reads index 3, so the classification must have at least four
					// bytes. The index-3 test comes before the index-1 test, so a value of 9 there
					// gives monospaceFonts whatever index 1 holds.
					if (classification[3] == 9)
					{
						return monospaceFonts;
					}
					if (classification[1] >= 11)
					{
						return sansSerifFonts;
					}
					return serifFonts;
				case 3:
					return scriptFonts;
				case 4:
					return decorativeFonts;
				case 5:
					return symbolFonts;
				default:
					return defaultFonts;
			}
		}
		// This is reached only when no usable classification was found, for example for a null or
		// empty name.
		if (fontName == null || fontName == "")
		{
			return unnamedFonts;
		}
		// The range check is inclusive. charSet 128, 134 and 136 return eastAsianFonts, while 127
		// and 137 return defaultFonts.
		if (charSet < 128 || charSet > 136)
		{
			return defaultFonts;
		}
		return eastAsianFonts;
	}

	static FontFallbackTable()
	{
		int index = 0;
		defaultFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		eastAsianFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		unnamedFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		monospaceFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		serifFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		sansSerifFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		scriptFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		decorativeFonts = new string[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", index)
		};
		// This list has no entries, so a font classified with first byte 5 gets no fallback names
		// at all.
		symbolFonts = new string[0];
	}
}
