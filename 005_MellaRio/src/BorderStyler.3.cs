/*
 * Recognises and reproduces 36 border colour schemes on a cell range, each built from eight colour
 * slots. ClassifyBorder reads the range's current colours and tests the schemes in turn, returning
 * the BorderPattern of the first full match or None. ApplyBorderPattern takes a pattern and writes
 * that scheme's colours back onto the range. Each scheme family has an Apply method that builds
 * eight CellsColor values with CreateColor, and an Is method that compares eight read colours with
 * MatchesColor. A colour is either a theme index plus a tint, or an explicit colour string stored
 * as ARGB, and creation and comparison keep these two paths apart.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderStyler
{
	/// <summary>
	/// Tests run in a fixed order and the first match wins, so a range that satisfies two schemes
	/// is reported as the earlier one; reordering these blocks changes the result for such ranges.
	/// Each test reads the range's colours again, so a range that matches nothing goes through all
	/// 36 tests before None is returned.
	/// </summary>
	internal static BorderPattern ClassifyBorder(CellRange range)
	{
		// The six tinted tests walk theme indices 4 to 9, pairing each with the next index and
		// wrapping 9 back to 4, which gives Style0 to Style5. The shaded and flat groups below use
		// the same six pairs.
		if (IsTintedScheme(range, 4, 5))
		{
			return BorderPattern.Style0;
		}
		if (IsTintedScheme(range, 5, 6))
		{
			return BorderPattern.Style1;
		}
		if (IsTintedScheme(range, 6, 7))
		{
			return BorderPattern.Style2;
		}
		if (IsTintedScheme(range, 7, 8))
		{
			return BorderPattern.Style3;
		}
		if (IsTintedScheme(range, 8, 9))
		{
			return BorderPattern.Style4;
		}
		if (IsTintedScheme(range, 9, 4))
		{
			return BorderPattern.Style5;
		}
		if (IsShadedScheme(range, 4, 5))
		{
			return BorderPattern.Style6;
		}
		if (IsShadedScheme(range, 5, 6))
		{
			return BorderPattern.Style7;
		}
		if (IsShadedScheme(range, 6, 7))
		{
			return BorderPattern.Style8;
		}
		if (IsShadedScheme(range, 7, 8))
		{
			return BorderPattern.Style9;
		}
		if (IsShadedScheme(range, 8, 9))
		{
			return BorderPattern.Style10;
		}
		if (IsShadedScheme(range, 9, 4))
		{
			return BorderPattern.Style11;
		}
		if (IsFlatScheme(range, 4, 5))
		{
			return BorderPattern.Style12;
		}
		if (IsFlatScheme(range, 5, 6))
		{
			return BorderPattern.Style13;
		}
		if (IsFlatScheme(range, 6, 7))
		{
			return BorderPattern.Style14;
		}
		if (IsFlatScheme(range, 7, 8))
		{
			return BorderPattern.Style15;
		}
		if (IsFlatScheme(range, 8, 9))
		{
			return BorderPattern.Style16;
		}
		if (IsFlatScheme(range, 9, 4))
		{
			return BorderPattern.Style17;
		}
		// Contrast tests pair each of the indices 4 to 9 with theme index 0 as the second colour,
		// rather than with the next index.
		if (IsContrastScheme(range, 4, 0))
		{
			return BorderPattern.Style18;
		}
		if (IsContrastScheme(range, 5, 0))
		{
			return BorderPattern.Style19;
		}
		if (IsContrastScheme(range, 6, 0))
		{
			return BorderPattern.Style20;
		}
		if (IsContrastScheme(range, 7, 0))
		{
			return BorderPattern.Style21;
		}
		if (IsContrastScheme(range, 8, 0))
		{
			return BorderPattern.Style22;
		}
		if (IsContrastScheme(range, 9, 0))
		{
			return BorderPattern.Style23;
		}
		// The light and dark schemes take no parameters, because their theme indices 1 and 0 are
		// fixed inside IsLightScheme and IsDarkScheme.
		if (IsLightScheme(range))
		{
			return BorderPattern.Style24;
		}
		if (IsDarkScheme(range))
		{
			return BorderPattern.Style25;
		}
		// From here on, the schemes use explicit colour strings taken from RecordTableEnumerator.b
		// rather than theme indices, so MatchesColor compares them as text against the stored
		// colour.
		if (IsTwoColorScheme(range, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style26;
		}
		if (IsTwoColorScheme(range, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style27;
		}
		if (IsTwoColorScheme(range, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style28;
		}
		if (IsTwoColorScheme(range, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style29;
		}
		// Each custom test passes seven strings, one for each compared slot except the fixed third
		// slot, which IsCustomScheme supplies itself.
		if (IsCustomScheme(range,
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style30;
		}
		if (IsCustomScheme(range,
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style31;
		}
		if (IsCustomScheme(range,
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style32;
		}
		if (IsCustomScheme(range,
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12)))
		{
			return BorderPattern.Style33;
		}
		// The two accent tests differ only in the first slot's theme index, 3 and then 1; the
		// remaining slots expect fixed indices.
		if (IsAccentScheme(range, 3))
		{
			return BorderPattern.Style34;
		}
		if (IsAccentScheme(range, 1))
		{
			return BorderPattern.Style35;
		}
		// None means that no scheme matched in full; a partial match does not produce a nearest
		// pattern.
		return BorderPattern.None;
	}

	/// <summary>
	/// Writes the scheme for pattern onto range by calling the family's Apply method with the same
	/// theme indices that ClassifyBorder tests for that pattern.
	/// </summary>
	internal static void ApplyBorderPattern(CellRange range, BorderPattern pattern)
	{
		switch (pattern)
		{
		case BorderPattern.Style0:
			ApplyTintedScheme(range, 4, 5);
			return;
		case BorderPattern.Style1:
			ApplyTintedScheme(range, 5, 6);
			return;
		case BorderPattern.Style2:
			ApplyTintedScheme(range, 6, 7);
			return;
		case BorderPattern.Style3:
			ApplyTintedScheme(range, 7, 8);
			return;
		case BorderPattern.Style4:
			ApplyTintedScheme(range, 8, 9);
			return;
		case BorderPattern.Style5:
			ApplyTintedScheme(range, 9, 4);
			return;
		case BorderPattern.Style6:
			ApplyShadedScheme(range, 4, 5);
			return;
		case BorderPattern.Style7:
			ApplyShadedScheme(range, 5, 6);
			return;
		case BorderPattern.Style8:
			ApplyShadedScheme(range, 6, 7);
			return;
		case BorderPattern.Style9:
			ApplyShadedScheme(range, 7, 8);
			return;
		case BorderPattern.Style10:
			ApplyShadedScheme(range, 8, 9);
			return;
		case BorderPattern.Style11:
			ApplyShadedScheme(range, 9, 4);
			return;
		case BorderPattern.Style12:
			ApplyFlatScheme(range, 4, 5);
			return;
		case BorderPattern.Style13:
			ApplyFlatScheme(range, 5, 6);
			return;
		case BorderPattern.Style14:
			ApplyFlatScheme(range, 6, 7);
			return;
		case BorderPattern.Style15:
			ApplyFlatScheme(range, 7, 8);
			return;
		case BorderPattern.Style16:
			ApplyFlatScheme(range, 8, 9);
			return;
		case BorderPattern.Style17:
			ApplyFlatScheme(range, 9, 4);
			return;
		case BorderPattern.Style18:
			ApplyContrastScheme(range, 4, 0);
			return;
		case BorderPattern.Style19:
			ApplyContrastScheme(range, 5, 0);
			return;
		case BorderPattern.Style20:
			ApplyContrastScheme(range, 6, 0);
			return;
		case BorderPattern.Style21:
			ApplyContrastScheme(range, 7, 0);
			return;
		case BorderPattern.Style22:
			ApplyContrastScheme(range, 8, 0);
			return;
		case BorderPattern.Style23:
			ApplyContrastScheme(range, 9, 0);
			return;
		case BorderPattern.Style24:
			ApplyLightScheme(range);
			return;
		case BorderPattern.Style25:
			ApplyDarkScheme(range);
			return;
		case BorderPattern.Style26:
			ApplyTwoColorScheme(range, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style27:
			ApplyTwoColorScheme(range, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style28:
			ApplyTwoColorScheme(range, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style29:
			ApplyTwoColorScheme(range, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style30:
			ApplyCustomScheme(range,
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style31:
			ApplyCustomScheme(range,
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style32:
			ApplyCustomScheme(range,
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style33:
			ApplyCustomScheme(range,
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7),
				RecordTableEnumerator.b("", 7));
			return;
		case BorderPattern.Style34:
			ApplyAccentScheme(range, 3);
			return;
		case BorderPattern.Style35:
			ApplyAccentScheme(range, 1);
			return;
		// BorderPattern.None and any value not listed above end up here and leave the range
		// unchanged.
		default:
			return;
		}
	}

	/// <summary>
	/// Builds the colour for one slot. A null color selects the theme path and stores themeIndex; a
	/// non-null color is parsed and stored as an ARGB integer, and themeIndex is ignored. For
	/// example, (workbook, null, 5, -0.25) records theme index 5 with tint -0.25, while (workbook,
	/// someString, -1, 0) records only the parsed ARGB value.
	/// </summary>
	private static CellsColor CreateColor(Workbook2 workbook, string color, int themeIndex, double tint)
	{
		BorderSpec spec = new BorderSpec(false);
		if (color == null)
		{
			spec.fni(BorderProperty.ThemeColor, themeIndex);
		}
		else
		{
			// ToArgb packs alpha, red, green and blue into one int, and that int is stored under
			// BorderProperty.Color.
			System.Drawing.Color value = ValueConverter.akmt(color);
			spec.fni(BorderProperty.Color, value.ToArgb());
		}
		// A tint of exactly zero skips the fnj call, so an untinted colour leaves the spec's tint
		// as constructed.
		if (tint != 0d)
		{
			spec.fnj(tint);
		}
		// The spec is fully set before a CellsColor is obtained from the workbook and the spec is
		// attached through babk.
		CellsColor result = workbook.acxb();
		result.babk = spec;
		return result;
	}

	/// <summary>
	/// Returns true when a stored colour equals the expected one. Explicit colours are formatted
	/// back to text and compared with color, theme colours compare their index with themeIndex, and
	/// in both cases the tint must be within 0.0001.
	/// </summary>
	private static bool MatchesColor(CellsColor cellsColor, string color, int themeIndex, double tint)
	{
		BorderSpec spec = cellsColor.babk;
		// Anything not marked as a theme colour is compared as text. A theme expectation therefore
		// never matches an explicitly stored colour, and an explicit expectation never matches a
		// stored theme colour.
		if (spec.fnk() != BorderProperty.ThemeColor)
		{
			// string.Equals is ordinal and case-sensitive, so the expected string must match the
			// formatted text exactly, including the leading part from RecordTableEnumerator.b. A
			// null color makes Equals return false.
			string text = RecordTableEnumerator.b("", 9) + ValueConverter.aklo(cellsColor.Color);
			if (!text.Equals(color))
			{
				return false;
			}
		}
		else if (spec.fnm() != themeIndex)
		{
			// For theme colours the color argument is never consulted; only the index and the tint
			// decide.
			return false;
		}
		// Slightly different tints still match. An expected -0.499984740745262 against a stored
		// -0.49999 differs by about 0.0000053 and passes, while a stored -0.4998 differs by about
		// 0.000185 and fails.
		return Math.Abs(tint - spec.fnn()) < 0.0001;
	}

	/// <summary>
	/// Tinted scheme: the first theme index fills six of the eight slots at three different tints,
	/// the second index fills one slot untinted, and one slot gets a fixed explicit colour string.
	/// </summary>
	private static void ApplyTintedScheme(CellRange range, int first, int second)
	{
		// The workbook is taken from the range before any slot is set, and the same workbook
		// serves CreateColor for all eight colours.
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, first, -0.499984740745262));
		range.xij(CreateColor(workbook, null, second, 0d));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 10), -1, 0d));
		range.xin(CreateColor(workbook, null, first, -0.499984740745262));
		range.xit(CreateColor(workbook, null, first, 0.3999755851924192));
		range.xib(CreateColor(workbook, null, first, 0.3999755851924192));
		range.xil(CreateColor(workbook, null, first, 0d));
		range.xif(CreateColor(workbook, null, first, 0d));
	}

	/// <summary>
	/// All eight comparisons must hold, and &amp;&amp; stops at the first mismatch, so later slots
	/// are not read once one fails. The second comparison is the only place the second theme index
	/// is checked.
	/// </summary>
	private static bool IsTintedScheme(CellRange range, int first, int second)
	{
		return MatchesColor(range.xiw(), null, first, -0.499984740745262)
			&& MatchesColor(range.xil(), null, second, 0d)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 17), -1, 0d)
			&& MatchesColor(range.xiv(), null, first, -0.499984740745262)
			&& MatchesColor(range.xis(), null, first, 0.3999755851924192)
			&& MatchesColor(range.xir(), null, first, 0.3999755851924192)
			&& MatchesColor(range.xik(), null, first, 0d)
			&& MatchesColor(range.xio(), null, first, 0d);
	}

	/// <summary>
	/// Shaded scheme: the first index appears in one slot only, while the second index fills the
	/// other theme slots; all slots except the second share one negative tint.
	/// </summary>
	private static void ApplyShadedScheme(CellRange range, int first, int second)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, first, -0.249977111117893));
		range.xij(CreateColor(workbook, null, second, 0d));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 18), -1, 0d));
		range.xin(CreateColor(workbook, null, second, -0.249977111117893));
		range.xit(CreateColor(workbook, null, second, -0.249977111117893));
		range.xib(CreateColor(workbook, null, second, -0.249977111117893));
		range.xil(CreateColor(workbook, null, second, -0.249977111117893));
		range.xif(CreateColor(workbook, null, second, -0.249977111117893));
	}

	/// <summary>
	/// Here the second index dominates. A range built with the pair (4, 5) is told apart from one
	/// built with (5, 6) first by its opening slot holding index 4.
	/// </summary>
	private static bool IsShadedScheme(CellRange range, int first, int second)
	{
		return MatchesColor(range.xiw(), null, first, -0.249977111117893)
			&& MatchesColor(range.xil(), null, second, 0d)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 10), -1, 0d)
			&& MatchesColor(range.xiv(), null, second, -0.249977111117893)
			&& MatchesColor(range.xis(), null, second, -0.249977111117893)
			&& MatchesColor(range.xir(), null, second, -0.249977111117893)
			&& MatchesColor(range.xik(), null, second, -0.249977111117893)
			&& MatchesColor(range.xio(), null, second, -0.249977111117893);
	}

	/// <summary>
	/// Flat scheme: shaped like the tinted one, but the first index is untinted in the first slot
	/// and carries one shared negative tint in the five trailing theme slots.
	/// </summary>
	private static void ApplyFlatScheme(CellRange range, int first, int second)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, first, 0d));
		range.xij(CreateColor(workbook, null, second, 0d));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 16), -1, 0d));
		range.xin(CreateColor(workbook, null, first, -0.249977111117893));
		range.xit(CreateColor(workbook, null, first, -0.249977111117893));
		range.xib(CreateColor(workbook, null, first, -0.249977111117893));
		range.xil(CreateColor(workbook, null, first, -0.249977111117893));
		range.xif(CreateColor(workbook, null, first, -0.249977111117893));
	}

	/// <summary>
	/// Differs from IsShadedScheme in which index the five trailing slots expect. For the pair (4,
	/// 5), those slots must hold index 4 here and index 5 there.
	/// </summary>
	private static bool IsFlatScheme(CellRange range, int first, int second)
	{
		return MatchesColor(range.xiw(), null, first, 0d)
			&& MatchesColor(range.xil(), null, second, 0d)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 5), -1, 0d)
			&& MatchesColor(range.xiv(), null, first, -0.249977111117893)
			&& MatchesColor(range.xis(), null, first, -0.249977111117893)
			&& MatchesColor(range.xir(), null, first, -0.249977111117893)
			&& MatchesColor(range.xik(), null, first, -0.249977111117893)
			&& MatchesColor(range.xio(), null, first, -0.249977111117893);
	}

	/// <summary>
	/// Contrast scheme: the second index, passed as 0 by every caller, gets a negative tint, while
	/// the first index appears at four different tints across six slots.
	/// </summary>
	private static void ApplyContrastScheme(CellRange range, int first, int second)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, first, 0.3999755851924192));
		range.xij(CreateColor(workbook, null, second, -0.499984740745262));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 18), -1, 0d));
		range.xin(CreateColor(workbook, null, first, 0.7999816888943144));
		range.xit(CreateColor(workbook, null, first, -0.249977111117893));
		range.xib(CreateColor(workbook, null, first, -0.249977111117893));
		range.xil(CreateColor(workbook, null, first, -0.499984740745262));
		range.xif(CreateColor(workbook, null, first, -0.499984740745262));
	}

	/// <summary>
	/// The second slot expects a tinted theme 0. No range can therefore match both this test and a
	/// flat test, whose second slot expects an untinted index from 4 to 9.
	/// </summary>
	private static bool IsContrastScheme(CellRange range, int first, int second)
	{
		return MatchesColor(range.xiw(), null, first, 0.3999755851924192)
			&& MatchesColor(range.xil(), null, second, -0.499984740745262)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 4), -1, 0d)
			&& MatchesColor(range.xiv(), null, first, 0.7999816888943144)
			&& MatchesColor(range.xis(), null, first, -0.249977111117893)
			&& MatchesColor(range.xir(), null, first, -0.249977111117893)
			&& MatchesColor(range.xik(), null, first, -0.499984740745262)
			&& MatchesColor(range.xio(), null, first, -0.499984740745262);
	}

	/// <summary>
	/// Light scheme: theme index 1 goes in every theme slot, with the first slot at a larger
	/// positive tint than the rest.
	/// </summary>
	private static void ApplyLightScheme(CellRange range)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, 1, 0.499984740745262));
		range.xij(CreateColor(workbook, null, 1, 0.249977111117893));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 14), -1, 0d));
		range.xin(CreateColor(workbook, null, 1, 0.249977111117893));
		range.xit(CreateColor(workbook, null, 1, 0.249977111117893));
		range.xib(CreateColor(workbook, null, 1, 0.249977111117893));
		range.xil(CreateColor(workbook, null, 1, 0.249977111117893));
		range.xif(CreateColor(workbook, null, 1, 0.249977111117893));
	}

	private static bool IsLightScheme(CellRange range)
	{
		return MatchesColor(range.xiw(), null, 1, 0.499984740745262)
			&& MatchesColor(range.xil(), null, 1, 0.249977111117893)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 18), -1, 0d)
			&& MatchesColor(range.xiv(), null, 1, 0.249977111117893)
			&& MatchesColor(range.xis(), null, 1, 0.249977111117893)
			&& MatchesColor(range.xir(), null, 1, 0.249977111117893)
			&& MatchesColor(range.xik(), null, 1, 0.249977111117893)
			&& MatchesColor(range.xio(), null, 1, 0.249977111117893);
	}

	/// <summary>
	/// Dark scheme: theme index 1 goes only in the first slot, and a darkened theme index 0 goes in
	/// all the other theme slots.
	/// </summary>
	private static void ApplyDarkScheme(CellRange range)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, 1, 0.3499862666707358));
		range.xij(CreateColor(workbook, null, 0, -0.249977111117893));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 10), -1, 0d));
		range.xin(CreateColor(workbook, null, 0, -0.249977111117893));
		range.xit(CreateColor(workbook, null, 0, -0.249977111117893));
		range.xib(CreateColor(workbook, null, 0, -0.249977111117893));
		range.xil(CreateColor(workbook, null, 0, -0.249977111117893));
		range.xif(CreateColor(workbook, null, 0, -0.249977111117893));
	}

	private static bool IsDarkScheme(CellRange range)
	{
		return MatchesColor(range.xiw(), null, 1, 0.3499862666707358)
			&& MatchesColor(range.xil(), null, 0, -0.249977111117893)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 14), -1, 0d)
			&& MatchesColor(range.xiv(), null, 0, -0.249977111117893)
			&& MatchesColor(range.xis(), null, 0, -0.249977111117893)
			&& MatchesColor(range.xir(), null, 0, -0.249977111117893)
			&& MatchesColor(range.xik(), null, 0, -0.249977111117893)
			&& MatchesColor(range.xio(), null, 0, -0.249977111117893);
	}

	/// <summary>
	/// Two-colour scheme: firstColor fills the first slot and secondColor the six slots after the
	/// fixed one. The theme index -1 would only matter if a colour string were null.
	/// </summary>
	private static void ApplyTwoColorScheme(CellRange range, string firstColor, string secondColor)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, firstColor, -1, 0d));
		range.xij(CreateColor(workbook, secondColor, -1, 0d));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 19), -1, 0d));
		range.xin(CreateColor(workbook, secondColor, -1, 0d));
		range.xit(CreateColor(workbook, secondColor, -1, 0d));
		range.xib(CreateColor(workbook, secondColor, -1, 0d));
		range.xil(CreateColor(workbook, secondColor, -1, 0d));
		range.xif(CreateColor(workbook, secondColor, -1, 0d));
	}

	/// <summary>
	/// Every slot is expected as text with zero tint. A slot that holds a theme colour is compared
	/// by its index against -1 instead.
	/// </summary>
	private static bool IsTwoColorScheme(CellRange range, string firstColor, string secondColor)
	{
		return MatchesColor(range.xiw(), firstColor, -1, 0d)
			&& MatchesColor(range.xil(), secondColor, -1, 0d)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 18), -1, 0d)
			&& MatchesColor(range.xiv(), secondColor, -1, 0d)
			&& MatchesColor(range.xis(), secondColor, -1, 0d)
			&& MatchesColor(range.xir(), secondColor, -1, 0d)
			&& MatchesColor(range.xik(), secondColor, -1, 0d)
			&& MatchesColor(range.xio(), secondColor, -1, 0d);
	}

	/// <summary>
	/// Custom scheme: each of the seven strings goes to its own slot in argument order, with the
	/// third slot fixed.
	/// </summary>
	private static void ApplyCustomScheme(CellRange range, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, color1, -1, 0d));
		range.xij(CreateColor(workbook, color2, -1, 0d));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 10), -1, 0d));
		range.xin(CreateColor(workbook, color3, -1, 0d));
		range.xit(CreateColor(workbook, color4, -1, 0d));
		range.xib(CreateColor(workbook, color5, -1, 0d));
		range.xil(CreateColor(workbook, color6, -1, 0d));
		range.xif(CreateColor(workbook, color7, -1, 0d));
	}

	/// <summary>
	/// The seven strings are expected in the same slot order that ApplyCustomScheme writes them.
	/// The fixed third comparison uses its own RecordTableEnumerator.b string.
	/// </summary>
	private static bool IsCustomScheme(CellRange range, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
	{
		return MatchesColor(range.xiw(), color1, -1, 0d)
			&& MatchesColor(range.xil(), color2, -1, 0d)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 17), -1, 0d)
			&& MatchesColor(range.xiv(), color3, -1, 0d)
			&& MatchesColor(range.xis(), color4, -1, 0d)
			&& MatchesColor(range.xir(), color5, -1, 0d)
			&& MatchesColor(range.xik(), color6, -1, 0d)
			&& MatchesColor(range.xio(), color7, -1, 0d);
	}

	/// <summary>
	/// Accent scheme: only the first slot's theme index varies; the other theme slots take fixed
	/// indices 9, 8, 4, 5, 6 and 7, all untinted.
	/// </summary>
	private static void ApplyAccentScheme(CellRange range, int first)
	{
		Workbook2 workbook = range.xib().rfk().jsh();
		range.xix(CreateColor(workbook, null, first, 0d));
		range.xij(CreateColor(workbook, null, 9, 0d));
		range.xir(CreateColor(workbook, RecordTableEnumerator.b("", 6), -1, 0d));
		range.xin(CreateColor(workbook, null, 8, 0d));
		range.xit(CreateColor(workbook, null, 4, 0d));
		range.xib(CreateColor(workbook, null, 5, 0d));
		range.xil(CreateColor(workbook, null, 6, 0d));
		range.xif(CreateColor(workbook, null, 7, 0d));
	}

	/// <summary>
	/// With every tint at zero, only theme indices decide the match, and callers separate the two
	/// accent patterns by a first index of 3 or 1.
	/// </summary>
	private static bool IsAccentScheme(CellRange range, int first)
	{
		return MatchesColor(range.xiw(), null, first, 0d)
			&& MatchesColor(range.xil(), null, 9, 0d)
			&& MatchesColor(range.xix(), RecordTableEnumerator.b("", 0), -1, 0d)
			&& MatchesColor(range.xiv(), null, 8, 0d)
			&& MatchesColor(range.xis(), null, 4, 0d)
			&& MatchesColor(range.xir(), null, 5, 0d)
			&& MatchesColor(range.xik(), null, 6, 0d)
			&& MatchesColor(range.xio(), null, 7, 0d);
	}
}
