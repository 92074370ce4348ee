/*
 * Holds either a color or a font read from a cell style, as ReadFont fills only one of them, and
 * compares two records by font and then by color.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using System;

internal partial class FontRecord3
{
	internal int Index;

	internal FontInfo2 Font;

	internal ColorInfo Color;

	internal static FontRecord3 ReadFont(CellStyle2 style)
	{
		FontRecord3 result = new FontRecord3();
		if (style.apdv())
		{
			result.Color = ColorInfo.aprp(style);
		}
		else
		{
			result.Font = FontInfo2.afai(style);
		}
		return result;
	}

	/// <summary>
	/// Two nulls are equal and a single null is unequal; Index takes no part in the comparison.
	/// </summary>
	internal static bool IsSameFont(FontRecord3 first, FontRecord3 second)
	{
		if (first == null)
		{
			return second == null;
		}
		if (second == null)
		{
			return false;
		}
		if (!FontInfo2.afai(first.Font, second.Font))
		{
			return false;
		}
		return ColorInfo.aprp(first.Color, second.Color);
	}
}
