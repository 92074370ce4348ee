/*
 * Converts between drawing-related enums, text, colours and measurement units used elsewhere in
 * CodeMapper. Each enum/text pair is a switch or chain of string comparisons on
 * RecordTableEnumerator.b results. The two fill-type parsers also cache a lookup dictionary in
 * LookupTables the first time they run. Unit helpers scale through points at 12700 EMU per point
 * and 72 points per inch.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper
{
	/// <summary>
	/// Matches the format against six well-known System.Drawing formats in turn using Equals; any
	/// other format, including one that differs only by GUID, yields null rather than an exception.
	/// </summary>
	internal static string GetImageExtension(ImageFormat format)
	{
		int num = 1;
		if (format.Equals(ImageFormat.Jpeg))
		{
			return RecordTableEnumerator.b("", num);
		}
		if (format.Equals(ImageFormat.Png))
		{
			return RecordTableEnumerator.b("", num);
		}
		if (format.Equals(ImageFormat.Emf))
		{
			return RecordTableEnumerator.b("", num);
		}
		if (format.Equals(ImageFormat.Wmf))
		{
			return RecordTableEnumerator.b("", num);
		}
		if (format.Equals(ImageFormat.Bmp))
		{
			return RecordTableEnumerator.b("", num);
		}
		if (format.Equals(ImageFormat.Gif))
		{
			return RecordTableEnumerator.b("", num);
		}
		return null;
	}

	/// <summary>
	/// Converts EMU to points, then to inches, then to pixels at dpi. Adding 0.5 before the int
	/// cast rounds positive results to the nearest pixel, e.g. 127000 EMU at 96 dpi is 10 pt, 13.33
	/// px, returned as 13.
	/// </summary>
	internal static int EmuToPixels(int emu, int dpi)
	{
		return (int)((double)emu / 12700.0 / 72.0 * (double)dpi + 0.5);
	}

	internal static double EmuToPoints(int emu)
	{
		return (double)emu / 12700.0;
	}

	/// <summary>
	/// Inverse of EmuToPixels using the same 0.5 rounding, e.g. 96 px at 96 dpi is 72 pt, 914400
	/// EMU.
	/// </summary>
	internal static int PixelsToEmu(int pixels, int dpi)
	{
		return (int)((double)pixels * 72.0 / (double)dpi * 12700.0 + 0.5);
	}

	internal static int PointsToEmu(double points)
	{
		return (int)(points * 12700.0 + 0.5);
	}

	/// <summary>
	/// Only Alignment values 0 to 2 have text; anything else raises FormulaException with code 6,
	/// which ParseOutputMode also uses for unknown text.
	/// </summary>
	internal static string GetOutputModeText(Alignment value)
	{
		int num = 5;
		switch (value)
		{
		case (Alignment)0:
			return RecordTableEnumerator.b("", num);
		case (Alignment)1:
			return RecordTableEnumerator.b("", num);
		case (Alignment)2:
			return RecordTableEnumerator.b("", num);
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
		}
	}

	/// <summary>
	/// Null or unmatched text throws instead of falling back to a default, so callers must catch
	/// FormulaException for unknown input.
	/// </summary>
	internal static Alignment ParseOutputMode(string text)
	{
		int num = 12;
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", num))
			{
				return (Alignment)0;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (Alignment)1;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (Alignment)2;
			}
		}
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
	}

	internal static string LineStyleToText(ArrowKind value)
	{
		int num = 17;
		switch (value)
		{
		case (ArrowKind)0:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)1:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)2:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)3:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)4:
			return RecordTableEnumerator.b("", num);
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
		}
	}

	/// <summary>
	/// Comparisons run from ArrowKind 4 down to 0. Null or unmatched text quietly returns ArrowKind
	/// 0 instead of throwing, unlike the output-mode parser.
	/// </summary>
	internal static ArrowKind TextToLineStyle(string text)
	{
		int num = 2;
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)4;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)3;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)2;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)1;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)0;
			}
		}
		return (ArrowKind)0;
	}

	/// <summary>
	/// Unlike LineStyleToText, an out-of-range value falls to the default branch and still returns
	/// text rather than throwing.
	/// </summary>
	internal static string LineStyleToLabel(ArrowKind value)
	{
		int num = 9;
		switch (value)
		{
		case (ArrowKind)0:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)1:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)2:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)3:
			return RecordTableEnumerator.b("", num);
		case (ArrowKind)4:
			return RecordTableEnumerator.b("", num);
		default:
			return RecordTableEnumerator.b("", num);
		}
	}

	/// <summary>
	/// Same fallback rule as TextToLineStyle: null or unknown labels map to ArrowKind 0.
	/// </summary>
	internal static ArrowKind LabelToLineStyle(string text)
	{
		int num = 17;
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)4;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)3;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)2;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)1;
			}
			if (text == RecordTableEnumerator.b("", num))
			{
				return (ArrowKind)0;
			}
		}
		return (ArrowKind)0;
	}

	internal static string GetFillTypeLabel(GradientKind value)
	{
		int num = 5;
		switch (value)
		{
		case (GradientKind)0:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)1:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)2:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)3:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)4:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)5:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)6:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)7:
			return RecordTableEnumerator.b("", num);
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
		}
	}

	/// <summary>
	/// Builds the text-to-index table once into the shared LookupTables.bbgk and reuses it on later
	/// calls. The switch then maps the table index to the enum, which is not in the same order,
	/// e.g. index 0 gives GradientKind 5 and index 2 gives GradientKind 0.
	/// </summary>
	internal static GradientKind ParseFillType(string text)
	{
		int num = 0;
		if (text != null)
		{
			if (LookupTables.bbgk == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(RecordTableEnumerator.b("", num), 0);
				dictionary.Add(RecordTableEnumerator.b("", num), 1);
				dictionary.Add(RecordTableEnumerator.b("", num), 2);
				dictionary.Add(RecordTableEnumerator.b("", num), 3);
				dictionary.Add(RecordTableEnumerator.b("", num), 4);
				dictionary.Add(RecordTableEnumerator.b("", num), 5);
				dictionary.Add(RecordTableEnumerator.b("", num), 6);
				dictionary.Add(RecordTableEnumerator.b("", num), 7);
				LookupTables.bbgk = dictionary;
			}
			int index;
			if (LookupTables.bbgk.TryGetValue(text, out index))
			{
				switch (index)
				{
				case 0:
					return (GradientKind)5;
				case 1:
					return (GradientKind)7;
				case 2:
					return (GradientKind)0;
				case 3:
					return (GradientKind)1;
				case 4:
					return (GradientKind)3;
				case 5:
					return (GradientKind)4;
				case 6:
					return (GradientKind)2;
				case 7:
					return (GradientKind)6;
				}
			}
		}
		// Reached for null text and for text not in the table.
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
	}

	internal static string GetFillTypeText(GradientKind value)
	{
		int num = 12;
		switch (value)
		{
		case (GradientKind)0:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)1:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)2:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)3:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)4:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)5:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)6:
			return RecordTableEnumerator.b("", num);
		case (GradientKind)7:
			return RecordTableEnumerator.b("", num);
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
		}
	}

	/// <summary>
	/// Lowercases the input with the current culture before lookup, so the keys in
	/// LookupTables.bbgl must be stored in lowercase to match. Null and unknown text both return
	/// GradientKind 6 instead of throwing.
	/// </summary>
	internal static GradientKind ParseFillTypeIgnoreCase(string text)
	{
		int num = 7;
		if (text == null)
		{
			return (GradientKind)6;
		}
		string key = text.ToLower();
		if (key != null)
		{
			if (LookupTables.bbgl == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(RecordTableEnumerator.b("", num), 0);
				dictionary.Add(RecordTableEnumerator.b("", num), 1);
				dictionary.Add(RecordTableEnumerator.b("", num), 2);
				dictionary.Add(RecordTableEnumerator.b("", num), 3);
				dictionary.Add(RecordTableEnumerator.b("", num), 4);
				dictionary.Add(RecordTableEnumerator.b("", num), 5);
				dictionary.Add(RecordTableEnumerator.b("", num), 6);
				dictionary.Add(RecordTableEnumerator.b("", num), 7);
				LookupTables.bbgl = dictionary;
			}
			int index;
			if (LookupTables.bbgl.TryGetValue(key, out index))
			{
				// Same index-to-enum mapping as ParseFillType; the two switches must be kept in
				// step.
				switch (index)
				{
				case 0:
					return (GradientKind)5;
				case 1:
					return (GradientKind)7;
				case 2:
					return (GradientKind)0;
				case 3:
					return (GradientKind)1;
				case 4:
					return (GradientKind)3;
				case 5:
					return (GradientKind)4;
				case 6:
					return (GradientKind)2;
				case 7:
					return (GradientKind)6;
				}
			}
		}
		return (GradientKind)6;
	}

	/// <summary>
	/// NumberStyles.HexNumber accepts hex digits with surrounding whitespace but no 0x prefix. More
	/// than eight digits overflows and throws.
	/// </summary>
	internal static int ParseHexInt(string text)
	{
		return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The parsed value is treated as AARRGGBB, so a six-digit string has a zero alpha byte. For
	/// example, FF0000 becomes fully transparent red.
	/// </summary>
	internal static Color ParseHexColor(string text)
	{
		int num = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		Color color = Color.FromArgb(num);
		return color;
	}

	internal static string ColorToHex(Color color)
	{
		int argb = color.ToArgb();
		return NumberFormatter3.astd(argb);
	}

	/// <summary>
	/// Substring(2) drops the first two characters of the astd output for the ARGB value. It throws
	/// if that output is shorter than two characters.
	/// </summary>
	internal static string ColorToHexRgb(Color color)
	{
		int argb = color.ToArgb();
		string text = NumberFormatter3.astd(argb).Substring(2);
		return text;
	}

	/// <summary>
	/// Handles CellType 0 to 4 and 7 only; 5, 6 and any other value raise FormulaException with
	/// code 6.
	/// </summary>
	internal static string GetHorizontalAlignmentText(CellType value)
	{
		int num = 3;
		switch (value)
		{
		case (CellType)0:
			return RecordTableEnumerator.b("", num);
		case (CellType)1:
			return RecordTableEnumerator.b("", num);
		case (CellType)2:
			return RecordTableEnumerator.b("", num);
		case (CellType)3:
			return RecordTableEnumerator.b("", num);
		case (CellType)4:
			return RecordTableEnumerator.b("", num);
		case (CellType)7:
			return RecordTableEnumerator.b("", num);
		default:
			throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", num));
		}
	}
}
