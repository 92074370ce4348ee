/*
 * Caches fonts, styled render fonts and measured digit widths in three hashtables, each keyed by
 * an int summed from the name's hash, the size times 100 and the style's hash, creating each entry
 * on first request. ClearCaches empties all three tables but disposes only the cached Font
 * objects.
 */
using System.Collections;
using System.Drawing;

class FontCache
{
	private Hashtable fonts;

	private Hashtable fontHeights;

	private Hashtable styledFonts;

	public FontCache()
	{
		fonts = new Hashtable();
		fontHeights = new Hashtable();
		styledFonts = new Hashtable();
	}

	internal Font GetFont(string fontName, float size, FontStyle style)
	{
		// Size is scaled by 100 and truncated, so 10.5 adds 1050 to the key.
		int key = fontName.GetHashCode() + (int)(size * 100f) + style.GetHashCode();
		if (!fonts.ContainsKey(key))
		{
			fonts[key] = new Font(fontName, size, style);
		}
		return (Font)fonts[key];
	}

	public void ClearCaches()
	{
		fontHeights.Clear();
		styledFonts.Clear();
		foreach (Font value in fonts.Values)
		{
			value.Dispose();
		}
		fonts.Clear();
	}

	internal int GetFontHeight(string fontName, int size, FontStyle style)
	{
		int key = fontName.GetHashCode() + size * 100 + style.GetHashCode();
		if (!fontHeights.ContainsKey(key))
		{
			// Stores the MeasureDigitWidth result under this key.
			fontHeights[key] = TextLayoutLine.MeasureDigitWidth(fontName, size, style);
		}
		return (int)fontHeights[key];
	}

	internal RenderFont GetStyledFont(string fontName, float size, FontStyle style, string variant)
	{
		int key = fontName.GetHashCode() + (int)(size * 100f) + style.GetHashCode();
		if (variant != null)
		{
			// A non-null variant adds twice its hash code to the key.
			key += variant.GetHashCode() * 2;
		}
		if (!styledFonts.ContainsKey(key))
		{
			styledFonts[key] = ((FontProvider)FontProviderLocator.Current()).CreateFont(fontName, size, style, variant);
		}
		return (RenderFont)styledFonts[key];
	}
}
