/*
 * Converts enum values for line styles, label positions, date bases and cell value categories to
 * text and back, and writes a shape's geometry as one delimited line of text. Each name method
 * maps a member to a string from RecordTableEnumerator.b, and each parse method goes the other
 * way. Parsing uses either a chain of string comparisons or a Dictionary kept in a static field of
 * LookupTables, which is filled on the first call and reused after that. Null or unrecognised
 * input in either direction throws FormulaException with ArgumentOutOfRange. BuildRecordText
 * switches the shape into pixel mode while it reads it and then restores the mode it found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

internal partial class CodeTranslator
{
	/// <summary>
	/// Reads eight integers from the shape, formats each with FormatInt and joins them with the
	/// separator string from b, so the result has seven separators between eight values. The place
	/// of each value in the text is set only by the order of these calls.
	/// </summary>
	internal static string BuildRecordText(DrawingShape shape)
	{
		// The same value is passed to every b call in this method, so each separator comes from
		// one lookup.
		int num = 2;
		// The caller's mode is saved before the switch to Pixels so that the getters below report
		// pixel values and the shape can be put back as it was.
		CellKind7 mode = shape.GetMode();
		shape.SetMode(CellKind7.Pixels);
		StringBuilder stringBuilder = new StringBuilder();
		// Order of values: end X, column span, start X, row span, left pixels, right bound, span
		// X, bottom bound. Reordering these lines changes the record format.
		stringBuilder.Append(FormatInt(shape.GetEndX()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		stringBuilder.Append(FormatInt(shape.ComputeColumnSpan()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		stringBuilder.Append(FormatInt(shape.GetStartX()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		stringBuilder.Append(FormatInt(shape.ComputeRowSpan()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		stringBuilder.Append(FormatInt(shape.GetLeftPixels()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		stringBuilder.Append(FormatInt(shape.GetRightBound()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		stringBuilder.Append(FormatInt(shape.GetSpanX()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
		// No separator follows the last value, so the text ends with a digit and has no trailing
		// delimiter.
		stringBuilder.Append(FormatInt(shape.GetBottomBound()));
		// Restores the mode saved at the start, so a caller sees no mode change once the method
		// returns.
		shape.SetMode(mode);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Two styles are equal only when pattern kind, foreground colour and background colour all
	/// match. The colours are read only after the pattern kinds agree. Color.Equals also compares
	/// how a colour was created, so a named colour and the same ARGB value built with FromArgb do
	/// not count as equal.
	/// </summary>
	internal static bool AreStylesEqual(CellStyle2 first, CellStyle2 second)
	{
		Color color;
		Color color2;
		if (first.GetPatternKind() == second.GetPatternKind())
		{
			color = first.GetForeColor();
			if (color.Equals(second.GetForeColor()))
			{
				color2 = first.GetBackColor();
				return color2.Equals(second.GetBackColor());
			}
		}
		return false;
	}

	/// <summary>
	/// Trims the text, removes a single leading '=', then trims again. Example: "  = A1+B2 "
	/// becomes "A1+B2", and "==A1" becomes "=A1". A lone "=" has length 1, so it is returned as
	/// "=". Null input gives null.
	/// </summary>
	internal static string StripFormulaPrefix(string formula)
	{
		if (formula != null)
		{
			formula = formula.Trim();
			if (formula.Length > 1 && formula[0] == '=')
			{
				return formula.Substring(1).Trim();
			}
			return formula;
		}
		return null;
	}

	/// <summary>
	/// Gives each of Solid, Dash, Dot, LongDash and None its own text. Any other LineStyle3 value
	/// goes to the default arm and throws FormulaException.
	/// </summary>
	internal static string ToDisplayName(LineStyle3 style)
	{
		int num = 16;
		return style switch
		{
			LineStyle3.Solid => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.Dash => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.Dot => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.LongDash => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.None => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			_ => throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)), 
		};
	}

	/// <summary>
	/// Tests the strings with ==, which is an ordinal and case-sensitive comparison. The first
	/// match returns Solid, then Dash, Dot, LongDash and None. Null text and text that matches
	/// nothing throw the same FormulaException.
	/// </summary>
	internal static LineStyle3 ParseValueKind(string text)
	{
		int num = 12;
		if ((object)text != null)
		{
			if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
			{
				if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
				{
					if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
					{
						if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
						{
							if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
							{
								return LineStyle3.None;
							}
							throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
						}
						return LineStyle3.LongDash;
					}
					return LineStyle3.Dot;
				}
				return LineStyle3.Dash;
			}
			return LineStyle3.Solid;
		}
		throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
	}

	/// <summary>
	/// Names only Dash, Dot, LongDash, RoundDot and SquareDot. Solid, None and any other value
	/// reach the default arm and throw.
	/// </summary>
	internal static string GetValueKindName(LineStyle3 style)
	{
		int num = 6;
		return style switch
		{
			LineStyle3.Dash => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.Dot => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.LongDash => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.RoundDot => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			LineStyle3.SquareDot => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			_ => throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)), 
		};
	}

	/// <summary>
	/// Parses with a seven-entry dictionary. The index stored with each key picks the enum member
	/// in the switch below. The dictionary uses the default comparer, so lookups are ordinal and
	/// case-sensitive. Its keys must all differ, because Dictionary.Add throws on a duplicate.
	/// </summary>
	internal static LineStyle3 ParseValueKindCached(string text)
	{
		int num = 2;
		// The dictionary is built only on the first call and is stored in the field only after all
		// seven entries are added. Later calls skip straight to the lookup.
		if (LookupTables.LineStyleKeys == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 6);
			LookupTables.LineStyleKeys = dictionary;
		}
		// Null is tested before TryGetValue because a Dictionary throws ArgumentNullException for
		// a null key. Null text therefore falls through to the FormulaException below.
		if (text != null && LookupTables.LineStyleKeys.TryGetValue(text, out var value))
		{
			switch (value)
			{
			case 0:
				return LineStyle3.SquareDot;
			case 1:
				return LineStyle3.Dash;
			case 2:
				return LineStyle3.Dot;
			case 3:
				return LineStyle3.LongDash;
			case 4:
			// Indexes 4, 5 and 6 all give RoundDot, so three different strings parse to the same
			// member.
			case 5:
			case 6:
				return LineStyle3.RoundDot;
			}
		}
		throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
	}

	/// <summary>
	/// Picks one of three sets of positions by testing the chart kind against the ShapeCollection2
	/// checks in order, and the first group that matches decides the result. It never throws. It
	/// returns null when the position is not valid for that group or when the kind belongs to no
	/// group.
	/// </summary>
	internal static string ResolveLabelText(AlignmentKind4 position, TokenKind5 chartKind)
	{
		int num = 9;
		// Group kinds accept Center, InsideEnd, OutsideEnd and BestFit. Other positions, such as
		// InsideBase, give null.
		if (ShapeCollection2.IsGroupKind(chartKind))
		{
			switch (position)
			{
			case AlignmentKind4.Center:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.InsideEnd:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.OutsideEnd:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.BestFit:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			default:
				return null;
			}
		}
		// Free and locked kinds accept Center, InsideBase, InsideEnd and OutsideEnd. BestFit is
		// not among them here.
		if (ShapeCollection2.IsFreeKind(chartKind) || ShapeCollection2.IsLockedKind(chartKind))
		{
			switch (position)
			{
			case AlignmentKind4.Center:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.InsideBase:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.InsideEnd:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.OutsideEnd:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			default:
				return null;
			}
		}
		// Label, table and hidden kinds accept only Center, Left, Right, Above and Below.
		if (ShapeCollection2.IsLabelKind(chartKind) || ShapeCollection2.IsTableKind(chartKind) || ShapeCollection2.IsHiddenKind(chartKind))
		{
			switch (position)
			{
			case AlignmentKind4.Center:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.Left:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.Right:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.Above:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			case AlignmentKind4.Below:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			default:
				return null;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses a ten-entry dictionary cached in LookupTables.LabelPositionKeys, built the same way as
	/// the line style cache. Each index maps to a different AlignmentKind4, and that includes
	/// Automatic, for which ResolveLabelText returns null.
	/// </summary>
	internal static AlignmentKind4 ParseLabelKind(string text)
	{
		int num = 7;
		if (LookupTables.LabelPositionKeys == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 9);
			LookupTables.LabelPositionKeys = dictionary;
		}
		// The null check comes first for the same reason as in ParseValueKindCached. Null text and
		// unknown keys both end at the FormulaException below.
		if (text != null && LookupTables.LabelPositionKeys.TryGetValue(text, out var value))
		{
			switch (value)
			{
			case 0:
				return AlignmentKind4.OutsideEnd;
			case 1:
				return AlignmentKind4.Left;
			case 2:
				return AlignmentKind4.Right;
			case 3:
				return AlignmentKind4.BestFit;
			case 4:
				return AlignmentKind4.Center;
			case 5:
				return AlignmentKind4.InsideBase;
			case 6:
				return AlignmentKind4.InsideEnd;
			case 7:
				return AlignmentKind4.Above;
			case 8:
				return AlignmentKind4.Below;
			case 9:
				return AlignmentKind4.Automatic;
			}
		}
		throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
	}

	/// <summary>
	/// Has one text for each of the three DateBase values, and any other value throws.
	/// </summary>
	internal static string GetTypeKindName(DateBase dateBase)
	{
		int num = 15;
		return dateBase switch
		{
			DateBase.Date1900 => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			DateBase.Date1904 => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			DateBase.Date1899 => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			_ => throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)), 
		};
	}

	/// <summary>
	/// Compares in the order Date1904, Date1899, Date1900 and returns on the first match. Null text
	/// throws the same FormulaException as text that matches nothing.
	/// </summary>
	internal static DateBase ParseTypeKind(string text)
	{
		int num = 0;
		if ((object)text != null)
		{
			if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
			{
				if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)))
				{
					if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
					{
						return DateBase.Date1900;
					}
					throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
				}
				return DateBase.Date1899;
			}
			return DateBase.Date1904;
		}
		throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
	}

	/// <summary>
	/// Names the six CellInfo2 categories Blank, Number, Text, Boolean, Error and Formula. Any
	/// other value throws.
	/// </summary>
	internal static string GetTokenCategoryName(CellInfo2 category)
	{
		int num = 7;
		return category switch
		{
			CellInfo2.Blank => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			CellInfo2.Number => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			CellInfo2.Text => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			CellInfo2.Boolean => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			CellInfo2.Error => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			CellInfo2.Formula => MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 
			_ => throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)), 
		};
	}

	/// <summary>
	/// Uses a six-entry dictionary cached in LookupTables.TokenCategoryKeys. Index 0 gives Number
	/// and index 1 gives Blank, which is the reverse of the order used in GetTokenCategoryName.
	/// Null text and unknown keys throw FormulaException.
	/// </summary>
	internal static CellInfo2 ParseTokenCategory(string text)
	{
		int num = 14;
		if (LookupTables.TokenCategoryKeys == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5);
			LookupTables.TokenCategoryKeys = dictionary;
		}
		if (text != null && LookupTables.TokenCategoryKeys.TryGetValue(text, out var value))
		{
			switch (value)
			{
			case 0:
				return CellInfo2.Number;
			case 1:
				return CellInfo2.Blank;
			case 2:
				return CellInfo2.Text;
			case 3:
				return CellInfo2.Boolean;
			case 4:
				return CellInfo2.Error;
			case 5:
				return CellInfo2.Formula;
			}
		}
		throw new FormulaException(ErrorCode3.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
	}
}
