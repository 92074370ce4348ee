using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

///<summary>
///Represents an Excel text format formatter.
///</summary>
internal class ExtendedBranch : ValueWriterBase
{
	/// <summary>
	/// Literal pieces of the format, split at each '@' placeholder; a null entry stands for an
	/// empty piece, and n placeholders give n+1 entries.
	/// </summary>
	private char[][] segments;
	/// <summary>
	/// Sum of the lengths of all non-null literal pieces, used to size the output buffer.
	/// </summary>
	private int totalLength;
	/// <summary>
	/// For each '_' or '*' marker, the index of the literal piece it appeared in.
	/// </summary>
	private int[] sectionSegments;
	/// <summary>
	/// For each marker, its character offset within its literal piece.
	/// </summary>
	private int[] sectionOffsets;
	/// <summary>
	/// Per-marker separator info from FormatResult.GetSeparatorInfo; stays null when the format has
	/// no markers.
	/// </summary>
	private int[] sectionLocations;
	/// <summary>
	/// Running write index into the output buffer, shared by the text Format method and the
	/// per-piece helper during one call.
	/// </summary>
	private int writePosition;
	/// <summary>
	/// Next marker to place; markers are consumed in the order they were recorded, which is their
	/// order in the format.
	/// </summary>
	private int sectionIndex;

	///<summary>
	///Initializes a new instance of the class.
	///</summary>
	internal ExtendedBranch(ExportOptions options, string format)
		: base(options, format)
	{
	}

	///<summary>
	/// Gets formatting section locations.
	///</summary>
	internal override int[] GetIndexMap()
	{
		return sectionLocations;
	}

	///<summary>
	/// Gets full non-numeric data length.
	///</summary>
	internal int GetTotalLength()
	{
		return totalLength;
	}

	///<summary>
	/// Gets whether format has a single literal segment.
	///</summary>
	internal bool HasSingleSegment()
	{
		// InitParsing always adds a final piece, so there is at least one piece, and fewer than
		// two means the format had no '@'.
		return segments.Length < 2;
	}

	///<summary>
	/// Inits parsing.
	///</summary>
	protected override void InitParsing(char[] chars, int iStart, int iEnd)
	{
		// Literals collected from formatting string, split at text placeholders.
		ArrayList al = new ArrayList(3);

		// Tables of deviation.
		ArrayList tblLitLengths   = null;
		ArrayList tblLitPositions = null;
		ArrayList tblSepInfos     = null;

		StringBuilder sb = new StringBuilder(iEnd - iStart);
		int i = iStart;
		while (i < iEnd)
		{
			char cur = chars[i];
			// Quoted text is copied without the quotes; an unterminated quote runs to iEnd, and
			// the closing quote is skipped by the increment at the loop end.
			if (cur == '\"')
			{
				for (i++; i < iEnd && chars[i] != '\"'; i++)
					sb.Append(chars[i]);
			}
			else if (cur == '\\')
			{
				// A backslash takes the next character literally; a trailing backslash is dropped.
				if (++i < iEnd) sb.Append(chars[i]);
			}
			else if (cur == '[')
			{
				// ParseColor returns the position to resume from, so the shared increment is
				// skipped.
				i = Context.ParseColor(chars, i, iEnd, null, true);
				continue;
			}
			else if (cur == '@')	// Text placeholder
			{
				// Add collected literal to list
				if (sb.Length > 0){
					// Each '@' closes the current piece; "ab@cd" gives pieces "ab" and "cd", while
					// "@" alone gives two null pieces.
					al.Add(sb.ToString());
					sb.Length = 0;}
				else
					al.Add(null);
			}
			else if (cur == '_' || cur == '*')	// Literal switch
			{
				// A marker consumes itself and the following character, which goes to
				// GetSeparatorInfo and not into the text; a marker at the very end is dropped.
				if (i + 1 < iEnd)
				{
					if (tblLitLengths == null)
					{	// Create tables
						tblLitLengths   = new ArrayList(3);
						tblLitPositions = new ArrayList(3); 
						tblSepInfos     = new ArrayList(3);
					}

					// al.Count is the index of the piece now being built, and sb.Length is the
					// marker's offset inside it.
					tblLitLengths.Add  (al.Count);
					tblLitPositions.Add(sb.Length);
					tblSepInfos.Add    (FormatResult.GetSeparatorInfo(cur == '*', sb.Length, chars[i+1]));
					i++;
				}
			}
			else
				sb.Append(cur);
			i++;
		}
		// Add the last literal
		if (sb.Length > 0)
			al.Add(sb.ToString());
		else
			al.Add(null);

		// Null pieces stay null in segments and add nothing to totalLength.
		segments = new char[al.Count][];
		totalLength = 0;
		for (int j = 0; j < segments.Length; j++)
		{
			string data = al[j] as String; // Can be null
			if (data != null)
			{
				segments[j] = data.ToCharArray();
				totalLength += segments[j].Length;
			}
		}

		// Store separator tables
		if (tblSepInfos != null)
		{
			// The three lists always grow together, so they share one count.
			sectionLocations = new int[tblSepInfos.Count];
			sectionSegments = new int[sectionLocations.Length];
			sectionOffsets = new int[sectionLocations.Length];
			for(int j = 0; j < sectionLocations.Length; j++)
			{
				sectionSegments[j] = (int)tblLitLengths[j];
				sectionOffsets[j] = (int)tblLitPositions[j];
				sectionLocations[j] = (int)tblSepInfos[j];
			}
		}
	}

	/// <summary>
	///  Formats the specified value.
	/// </summary>
	public override FormatResult Format(EvalContext context, TypeCode typeCode, object value)
	{
		return Format(context, typeCode, value, false);
	}
	/// <summary>
	///  Formats the specified value.
	/// </summary>
	internal FormatResult Format(EvalContext context, TypeCode typeCode, object value, bool literalOnly)
	{
		// Only an Unresolved base result has the literals applied; any other base result is
		// returned as is.
		FormatResult fv = base.Format(context, typeCode, value);
		if (fv.GetDataType() != CellDataType2.Unresolved)
		{
			return fv;
		}
		switch (typeCode)
		{
			case TypeCode.Boolean:
			{
				// Booleans become "TRUE" or "FALSE" before being placed between the literals.
				Format(context, value.ToString().ToUpper(), fv, literalOnly);

				break;
			}
			case TypeCode.Int32:
			{
				Format(context, (int)value, fv, literalOnly);
				break;
			}
			case TypeCode.Double:
			{
				Format(context, (double)value, fv, literalOnly);

				break;
			}
			case TypeCode.DateTime:
			{
				base.Format((DateTime)value);

				Format(context, base.Format((DateTime)value), fv, literalOnly);

				break;
			}
			default:
			{
				Format(context, value.ToString(), fv, literalOnly);

				break;
			}
		}

		return fv;
	}

	private void Format(EvalContext context, double value, FormatResult result, bool literalOnly)
	{
		// With no '@' in the format, the number itself is not shown: the output is the literal,
		// with '-' in front for negatives, unless Context.Label() is "@", in which case the number
		// is written in plain form.
		if (HasSingleSegment())
		{
			if (Context.Label() != null && Context.Label().ToLower().Equals("@"))
			{
				// Print number as regular C# double
				Format(result, value);
			}
			else
			{
				Format(result, value < 0);
			}
			return;
		}
		else
		{
			string strTemp;
			if (literalOnly)
			{
				strTemp = "";
			}
			else
			{
				// The number is formatted by the source's default formatter and that text fills
				// each placeholder; with literalOnly the placeholders stay empty.
				strTemp = ((ValueWriterBase)Context.Source().GetDefaultFormatter()).Format(context, TypeCode.Double, value).GetText();
			}

			Format(result, strTemp);
		}
	}

	private void Format(FormatResult result, double value)
	{
		string strTemp = FormatDouble(value);
		result.SetValue(CellDataType2.Text, strTemp);
	}

	internal static string FormatDouble(double a_double)
	{
		string strTemp = a_double.ToString("G");
		// Trims trailing zeros after a decimal point, e.g. "1.50" becomes "1.5".
		string ste = Regex.Replace(strTemp, @"(\.\d*?)0+$", "$1");

		// Matches a lone "0" before a fraction when no digit precedes it, and hands each match to
		// _replaceToken.
		const string cPattern = @"(?:^|(?<=[^0-9]))0(\.0*[1-9]0*)";
		return Regex.Replace( ste, cPattern, _fixExpStyle);
	}
	///<summary>
	///Places a text value between the literal segments.
	/// </summary>
	private void Format(EvalContext context, string value, FormatResult result, bool literalOnly)
	{
		char[] chSplit;

		if (HasSingleSegment())
		{
			if (literalOnly)
			{
				Format(result, false);
			}
			else
			{
				Format(result, value);
			}
			return;
		}

		if (sectionLocations != null)
		{
			result.SetSectionLocations(sectionLocations);
		}
		chSplit = value.ToCharArray();
		// Literals plus one copy of the value per placeholder; pieces "ab" and "cd" with value
		// "xyz" give 4 + 3 * 1 = 7 chars, "abxyzcd".
		char[] Z = new char[totalLength + chSplit.Length * (segments.Length - 1)];
		writePosition = 0;
		sectionIndex = 0;
		// writePosition and sectionIndex are reset above, so piece 0 is written from the start,
		// then value and next piece alternate.
		Format(Z, 0, result);
		for (int i = 1; i < segments.Length; i++)
		{
			Array.Copy(chSplit, 0, Z, writePosition, chSplit.Length);
			writePosition += chSplit.Length;

			Format(Z, i, result);
		}
		result.SetValue(CellDataType2.Text, Z);
	}

	private void Format(FormatResult result, string text)
	{
		// Plain text output carries no section locations and no color.
		result.SetSectionLocations(null);
		result.SetColor(Color.Empty);
		result.SetValue(CellDataType2.Text, text);
	}

	private void Format(FormatResult result, bool negative)
	{
		char[] Z;
		int i;
		if (sectionLocations != null)
		{
			result.SetSectionLocations(sectionLocations);
			for (i = 0; i < sectionLocations.Length; i++)
			{
				// This path is reached only for single-piece formats, so every marker lies in
				// piece 0; a leading '-' shifts each offset right by one.
				int startindex = negative ? 1 + sectionOffsets[i] : sectionOffsets[i];
				result.SetSectionLocation(i, startindex);
			}
		}
		if (negative)
		{
			if (segments[0] == null)
			{
				Z = new char[] { '-' };
			}
			else
			{
				Z = new char[segments[0].Length + 1];
				Array.Copy(segments[0], 0, Z, 1, segments[0].Length);
				Z[0] = '-';
			}
		}
		else if (segments[0] == null)
		{
			Z = new char[0];
		}
		else
		{
			Z = segments[0];
		}
		result.SetValue(CellDataType2.Text, Z);
	}

	private void Format(char[] buffer, int segment, FormatResult result)
	{
		if (sectionLocations != null)
		{
			// Every marker recorded for this piece is placed at the current write position plus
			// its offset, before the piece is copied.
			while (sectionIndex < sectionSegments.Length && sectionSegments[sectionIndex] == segment)
			{
				result.SetSectionLocation(sectionIndex, writePosition + sectionOffsets[sectionIndex]);
				sectionIndex++;
			}
		}
		char[] literal = segments[segment];
		if (literal != null)
		{
			Array.Copy(literal, 0, buffer, writePosition, literal.Length);
			writePosition += literal.Length;
		}
	}

	///<summary>
	///Gets the data type of formatted values.
	///</summary>
	public override CellDataType2 DataType
	{
		get
		{
			// Values formatted here are always reported as text.
			return CellDataType2.Text;
		}
	}

	///<summary>
	///Ignores the locale formatter.
	///</summary>
	public override void SetFormatter(LocaleFormatter formatter)
	{
		// The locale formatter is never stored, so output does not depend on it.
		return;
	}
	/// <summary>
	/// Evaluator for the second replacement in FormatDouble.
	/// </summary>
	private static MatchEvaluator _fixExpStyle =
		new MatchEvaluator( _replaceToken );

	private static string _replaceToken( Match m )
	{
		char r = "0.-E.-e.-"[m.Value[0]-'-'  ];
		return r.ToString().Replace("-","");
	}
}
