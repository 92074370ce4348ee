/*
 * Converts between text and several internal kinds of value. Keyword strings become TokenKind
 * members, integer codes become display names, and numbers are written and read in the invariant
 * culture. A fixed set of format spellings can be tested for membership, and symbol strings become
 * ContentKind members. Every method is static and self-contained, so they share no state and can
 * be called in any order.
 */
using System.Globalization;

internal partial class CodeMapper
{
	/// <summary>
	/// Matching is exact and case-sensitive. Any string not listed, null included, falls to the
	/// default and yields TokenKind.Bitmap, the same result the "Bitmap" case gives.
	/// </summary>
	internal static TokenKind ResolveKeyword(string value)
	{
		switch (value)
		{
		case "Auto":
			return TokenKind.Auto;
		case "Bmp":
			return TokenKind.Bmp;
		case "Bitmap":
			return TokenKind.Bitmap;
		case "EmfMetaFile":
			return TokenKind.EmfMetaFile;
		case "Tif":
			return TokenKind.Tif;
		case "Gif":
			return TokenKind.Gif;
		case "JighRes":
			return TokenKind.HighRes;
		case "Jpeg":
			return TokenKind.Jpeg;
		case "None":
			return TokenKind.None;
		case "Pict":
			return TokenKind.Pict;
		case "Png":
			return TokenKind.Png;
		case "Jfif":
			return TokenKind.Jfif;
		case "Raw":
			return TokenKind.Raw;
		case "IndexedBitmap":
			return TokenKind.IndexedBitmap;
		case "Wmf":
			return TokenKind.Wmf;
		case "Icon":
			return TokenKind.Icon;
		case "Exif":
			return TokenKind.Exif;
		default:
			return TokenKind.Bitmap;
		}
	}

	/// <summary>
	/// Codes 0–13 get fixed names, and most codes from 14 to 49 get "Record" plus their number.
	/// Several codes share one name: 36, 50, 52 and 57 all give "Record27", and 29, 51, 53, 54 and
	/// 58 give "Record28".
	/// </summary>
	internal static string FormatRecordName(int value)
	{
		switch (value)
		{
		case 0:
			return "Auto";
		case 1:
			return "Bitmap";
		case 2:
			return "Bmp";
		case 3:
			return "EmfMetaFile";
		case 4:
			return "Gif";
		case 5:
			return "HighRes";
		case 6:
			return "IndexedBitmap";
		case 7:
			return "Jfif";
		case 8:
			return "Jpeg";
		case 9:
			return "None";
		case 10:
			return "Pict";
		case 11:
			return "Png";
		case 12:
			return "Raw";
		case 13:
			return "Tif";
		case 14:
			return "Record14";
		case 15:
			return "Record15";
		case 16:
			return "Record16";
		case 17:
			return "Record17";
		case 18:
			return "Record18";
		case 19:
			return "Record19";
		case 20:
			return "Record20";
		case 21:
			return "Record21";
		case 22:
			return "Record22";
		case 27:
		case 36:
		case 50:
		case 52:
		case 57:
			return "Record27";
		case 28:
		case 29:
		case 51:
		case 53:
		case 54:
		case 58:
			return "Record28";
		case 30:
			return "Record30";
		case 31:
			return "Record31";
		case 32:
			return "Record32";
		case 33:
			return "Record33";
		case 34:
		case 55:
			return "Record34";
		case 35:
		case 56:
			return "Record35";
		case 37:
			return "Record37";
		case 38:
			return "Record38";
		case 39:
			return "Record39";
		case 40:
			return "Record40";
		case 41:
			return "Record41";
		case 42:
			return "Record42";
		case 43:
			return "Record43";
		case 44:
			return "Record44";
		case 45:
			return "Record45";
		case 46:
			return "Record46";
		case 47:
			return "Record47";
		case 48:
			return "Record48";
		case 49:
			return "Record49";
		// Codes 23–26, negatives and anything above 58 all return "None", the same text as code 9.
		case 23:
		case 24:
		case 25:
		case 26:
		default:
			return "None";
		}
	}

	/// <summary>
	/// The invariant culture keeps the output independent of the thread's culture. For example, 1.5
	/// becomes "1.5" even where the current culture would write "1,5", so the ParseInvariant
	/// methods below read it back the same way on any machine.
	/// </summary>
	internal static string ToInvariantString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(uint value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(short value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	internal static string ToInvariantString(byte value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// double.Parse throws FormatException on unreadable text and ArgumentNullException on null.
	/// Under its default number style it accepts a leading sign, a decimal point, an exponent and
	/// comma thousands separators, so "1,000.5" gives 1000.5.
	/// </summary>
	internal static double ParseInvariantDouble(string value)
	{
		return double.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Integer parsing rejects separators and decimals and throws OverflowException when the number
	/// is out of range. For example, "70000" fails in ParseInvariantShort, and "-1" fails in
	/// ParseInvariantUInt.
	/// </summary>
	internal static int ParseInvariantInt(string value)
	{
		return int.Parse(value, CultureInfo.InvariantCulture);
	}

	internal static uint ParseInvariantUInt(string value)
	{
		return uint.Parse(value, CultureInfo.InvariantCulture);
	}

	internal static short ParseInvariantShort(string value)
	{
		return short.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// This is a case-sensitive test against a fixed list of spellings. Both "BitMap" and "Bitmap"
	/// pass, as do several GIF variants, while any other string, including null, returns false.
	/// </summary>
	internal static bool IsRecognizedName(string value)
	{
		switch (value)
		{
		case "BitMap":
		case "Bitmap":
		case "Bmp":
		case "EmbededMetaFile":
		case "Auto":
		case "Gif":
		case "Gif80":
		case "Gif89":
		case "Gif89a":
		case "Gif89A":
		case "Gif87":
		case "Gif87a":
		case "Gif87A":
		case "Gif8":
		case "GIF8":
		case "GIF":
		case "GIG":
		case "TIF":
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Unknown text, null included, throws FormulaException with ValueOutOfRange instead of falling
	/// back to a default as ResolveKeyword does. The header and footer names with and without the
	/// "Value" suffix map to different members.
	/// </summary>
	internal static ContentKind ResolveSymbol(string value)
	{
		switch (value)
		{
		case "Title":
			return ContentKind.TitleValue;
		case "Content":
			return ContentKind.ContentValue;
		case "Minimize":
			return ContentKind.MinimizeValue;
		case "Maximum":
			return ContentKind.MaximumValue;
		case "Horizontal":
			return ContentKind.HorizontalValue;
		case "Vertical":
			return ContentKind.VerticalValue;
		case "Unknown":
			return ContentKind.UnknownValue;
		case "FirstValue":
			return ContentKind.FirstValue;
		case "SecondaryValue":
			return ContentKind.SecondaryValue;
		case "TertiaryValue":
			return ContentKind.TertiaryValue;
		case "TitlePage":
			return ContentKind.TitlePageValue;
		case "LeftHeaderFooter":
			return ContentKind.LeftHeaderFooter;
		case "LeftHeaderFooterValue":
			return ContentKind.LeftHeaderFooterValue;
		case "CenterHeaderFooter":
			return ContentKind.CenterHeaderFooter;
		case "CenterHeaderFooterValue":
			return ContentKind.CenterHeaderFooterValue;
		case "RightHeaderFooter":
			return ContentKind.RightHeaderFooter;
		case "RightHeaderFooterValue":
			return ContentKind.RightHeaderFooterValue;
		case "FitToData":
			return ContentKind.FitToDataValue;
		default:
			throw new FormulaException(ErrorCode3.ValueOutOfRange, "Value can be only Title, Content, Minimize, Maximum, Horizontal, Vertical, Unknown, FirstValue, SecondaryValue, TertiaryValue, TitlePage, ZeroDiagnoal.");
		}
	}
}
