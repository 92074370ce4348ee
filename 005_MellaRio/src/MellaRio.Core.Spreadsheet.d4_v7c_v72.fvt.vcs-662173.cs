/*
 * Parses a text format section into literal pieces split at '@' placeholders, recording '_' and
 * '*' markers, and then renders values through those pieces. The parse step fills the shared
 * fields: the piece arrays, their total length, and parallel arrays holding each marker's piece,
 * offset and code. Formatting first defers to the base section and handles only results it left
 * Unknown. Numbers become the first piece alone, digit text, or text from another section. Other
 * values are inserted between the pieces, using a write-position field and a marker-cursor field
 * that are reset on each render.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal partial class FormatPatternParser:FormatSection
{
	internal FormatPatternParser(FormatBase @ignore, string formatPart):base(@ignore, formatPart)
	{
	}

	/// <summary>
	/// Returns the marker codes collected while parsing, not piece lengths; it is null when the
	/// pattern held no '_' or '*'.
	/// </summary>
	internal override int[] SectionWidths()
	{
		return vaz;
	}

	/// <summary>
	/// Sum of the lengths of all non-empty pieces, not counting any inserted value.
	/// </summary>
	internal int TotalLength()
	{
		return vaw;
	}

	/// <summary>
	/// True when the pattern had no '@', so exactly one piece exists.
	/// </summary>
	internal bool IsSinglePart()
	{
		return vav.Length < 2;
	}

	/// <summary>
	/// Split into text sections around the '@' placeholders
	/// </summary>
	/// <param name="paChars">array with section characters</param>
	/// <param name="iStart">start index in chars array</param>
	/// <param name="iEnd">end index in chars array</param>
	protected override void __n5feceb66ffc86f38d952786c(char[] paChars, int iStart, int iEnd)
	{
		ArrayList lsSections;
		ArrayList lsConLt;
		ArrayList lsConVl;
		ArrayList lsConEq;
		StringBuilder sct1;
		char charAtEI;

		lsSections=new ArrayList(3);
		lsConLt=null;
		lsConVl=null;
		lsConEq=null;
		sct1 = new StringBuilder(iEnd - iStart);

		while (iStart < iEnd)
		{
			charAtEI = paChars[iStart];
			// '@', '[', backslash and '_' all sort above '*'; the quote and '*' itself fall to the
			// later branches.
			if (charAtEI > '*')
			{
				if (charAtEI == '@')
				{
					// An empty piece is stored as null, so "a@@b" yields pieces a, null, b and the
					// value is inserted twice.
					if (sct1.Length > 0)
					{
						lsSections.Add(sct1.ToString());
						sct1.Length = 0;
					}
					else
					{
						lsSections.Add(null);
					}
				}
				else
				{
					switch (charAtEI)
					{
						case '[':
							// The helper returns the index to resume from, so the loop skips its
							// shared increment here.
							iStart = FormatSource.aehy(paChars, iStart, iEnd, (StringBuilder)null, true);
							continue;
						case '\\':
							iStart++;
							if (iStart < iEnd)
							{
								sct1.Append(paChars[iStart]);
							}
							break;
						case '_':
							// A '_' at the very end has no following character and is dropped.
							if (iStart + 1 < iEnd)
							{
								if (lsConLt == null)
								{
									lsConLt = new ArrayList(3);
									lsConVl = new ArrayList(3);
									lsConEq = new ArrayList(3);
								}
								// A marker keeps the piece it belongs to, its offset inside that
								// piece, and a code built from the marker kind and the next
								// character; that next character is consumed and never reaches the
								// text.
								lsConLt.Add(lsSections.Count);
								lsConVl.Add(sct1.Length);
								lsConEq.Add(FormatResult7.aehi(paChars[iStart] == '*', sct1.Length, paChars[iStart + 1]));
								iStart++;
							}
							break;
						default:
							sct1.Append(paChars[iStart]);
							break;
					}
				}
			}
			else if (charAtEI == '"')
			{
				// Quoted characters are copied verbatim, and an unclosed quote runs to iEnd; the
				// closing quote is skipped by the increment at the loop end.
				iStart++;
				while (iStart < iEnd && paChars[iStart] != '"')
				{
					sct1.Append(paChars[iStart]);
					iStart++;
				}
			}
			else if (charAtEI == '*')
			{
				if (iStart + 1 < iEnd)
				{
					if (lsConLt == null)
					{
						lsConLt = new ArrayList(3);
						lsConVl = new ArrayList(3);
						lsConEq = new ArrayList(3);
					}
					lsConLt.Add(lsSections.Count);
					lsConVl.Add(sct1.Length);
					lsConEq.Add(FormatResult7.aehi(paChars[iStart] == '*', sct1.Length, paChars[iStart + 1]));
					iStart++;
				}
			}
			else
			{
				sct1.Append(paChars[iStart]);
			}
			iStart++;
		}

		// The last piece is added even when empty, so the piece count is one more than the number
		// of '@'.
		if (sct1.Length > 0)
		{
			lsSections.Add(sct1.ToString());
		}
		else
		{
			lsSections.Add(null);
		}

		// For "ab@cd" this gives two pieces and a total length of 4.
		vav = new char[lsSections.Count][];
		vaw = 0;
		for (int iSection = 0; iSection < vav.Length; iSection++)
		{
			object sct = lsSections[iSection];
			if (sct != null)
			{
				vav[iSection] = ((string)sct).ToCharArray();
				vaw += vav[iSection].Length;
			}
		}

		if (lsConEq == null)
		{
			return;
		}

		// The marker arrays are parallel and ordered by increasing piece index, which the cursor
		// in CopySection depends on.
		vaz = new int[lsConEq.Count];
		vax = new int[vaz.Length];
		vay = new int[vaz.Length];
		for (int holIndex = 0; holIndex < vaz.Length; holIndex++)
		{
			vax[holIndex] = (int)lsConLt[holIndex];
			vay[holIndex] = (int)lsConVl[holIndex];
			vaz[holIndex] = (int)lsConEq[holIndex];
		}
	}

	public override FormatResult7 __n5feceb66ffc86f38d952786c(FormatContext2 context, TypeCode typeCode, object value)
	{
		return this.__n5feceb66ffc86f38d952786c(context, typeCode, value, false);
	}

	internal FormatResult7 __n5feceb66ffc86f38d952786c(FormatContext2 context, TypeCode typeCode, object value, bool noNumberText)
	{
		FormatResult7 result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
		// Any kind other than Unknown means the base section already produced the result.
		if (result.aehl() != CellValueKind.Unknown)
		{
			return result;
		}

		switch (typeCode)
		{
			case TypeCode.Boolean:
				FormatText(context, value.ToString().ToUpper(), result, noNumberText);
				break;
			case TypeCode.Int32:
				FormatNumber(context, (double)(int)value, result, noNumberText);
				break;
			case TypeCode.Double:
				FormatNumber(context, (double)value, result, noNumberText);
				break;
			case TypeCode.DateTime:
				// The base class converts the date to a number before it is formatted.
				FormatNumber(context, base.__n5feceb66ffc86f38d952786c((DateTime)value), result, noNumberText);
				break;
			default:
				FormatText(context, value.ToString(), result, noNumberText);
				break;
		}
		return result;
	}

	private void FormatNumber(FormatContext2 context, double value, FormatResult7 result, bool noNumberText)
	{
		if (IsSinglePart())
		{
			if (FormatSource.aehx() != null && FormatSource.aehx().ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
			{
				SetNumberText(result, value);
				return;
			}
			SetLiteral(result, value < 0d);
			return;
		}

		string text;
		if (noNumberText)
		{
			text = "";
		}
		else
		{
			// Multi-part patterns render numbers through the section supplied by FormatSource and
			// keep only its text; SetText then clears the markers and colour.
			text = ((FormatSection)FormatSource.aehy().nni()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, (object)value).aehm();
		}
		SetText(result, text);
	}

	private void SetNumberText(FormatResult7 result, double value)
	{
		string text = FormatDigits(value);
		result.aehi(CellValueKind.Text, text);
	}

	private static string FormatDigits(double value)
	{
		// The number is formatted, rewritten with a second pattern, and each match of a third
		// pattern is passed to ReplaceDigit.
		string text = value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		text = Regex.Replace(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		return Regex.Replace(text, pattern, ReplaceDigit);
	}

	private void FormatText(FormatContext2 context, string value, FormatResult7 result, bool literalOnly)
	{
		if (IsSinglePart())
		{
			if (literalOnly)
			{
				SetLiteral(result, false);
				return;
			}
			SetText(result, value);
			return;
		}

		if (vaz != null)
		{
			result.aehi(vaz);
		}

		char[] valueChars = value.ToCharArray();
		// Each value copy sits between two pieces: for pieces "ab" and "cd" with value "X", the
		// buffer holds 4 + 1*1 = 5 chars, giving "abXcd".
		char[] buffer = new char[vaw + valueChars.Length * (vav.Length - 1)];
		// vba is the write position and vbb the next marker to place; both are fields, so they
		// must be reset before every render.
		vba = 0;
		vbb = 0;
		CopySection(buffer, 0, result);
		for (int iSection = 1; iSection < vav.Length; iSection++)
		{
			Array.Copy(valueChars, 0, buffer, vba, valueChars.Length);
			vba += valueChars.Length;
			CopySection(buffer, iSection, result);
		}
		result.aehi(CellValueKind.Text, buffer);
	}

	private void SetText(FormatResult7 result, string text)
	{
		result.aehi((int[])null);
		result.aehi(Color.Empty);
		result.aehi(CellValueKind.Text, text);
	}

	private void SetLiteral(FormatResult7 result, bool negative)
	{
		char[] chars;

		if (vaz != null)
		{
			result.aehi(vaz);
			for (int i = 0; i < vaz.Length; i++)
			{
				// A leading minus sign shifts every marker one place to the right.
				int position = negative ? 1 + vay[i] : vay[i];
				result.aehi(i, position);
			}
		}

		if (negative)
		{
			if (vav[0] != null)
			{
				chars = new char[vav[0].Length + 1];
				Array.Copy(vav[0], 0, chars, 1, vav[0].Length);
				chars[0] = '-';
			}
			else
			{
				chars = new char[1];
				chars[0] = '-';
			}
		}
		else if (vav[0] != null)
		{
			// Only the first piece is used because this path serves single-part patterns.
			chars = vav[0];
		}
		else
		{
			chars = new char[0];
		}
		result.aehi(CellValueKind.Text, chars);
	}

	private void CopySection(char[] buffer, int section, FormatResult7 result)
	{
		if (vaz != null)
		{
			// Markers for this piece are placed before its text is copied, at the write position
			// plus their stored offset, so offsets count from the piece start in the output.
			while (vbb < vax.Length && vax[vbb] == section)
			{
				result.aehi(vbb, vba + vay[vbb]);
				vbb++;
			}
		}

		char[] part = vav[section];
		if (part != null)
		{
			Array.Copy(part, 0, buffer, vba, part.Length);
			vba += part.Length;
		}
	}

	public override CellValueKind __n5feceb66ffc86f38d952786c()
	{
		// Sections of this kind always report Text.
		return CellValueKind.Text;
	}

	/// <summary>
	/// Takes no action for this section type.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(FormatContext A_0)
	{
	}

	static string ReplaceDigit(Match A_0)
	{
		// Chooses the replacement by the matched character's distance from '-' within a lookup
		// string.
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)[A_0.Value[0] - '-'].ToString();
	}
}
