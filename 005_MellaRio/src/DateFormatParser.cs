/*
 * Turns a date and time format string into an ordered list of element objects, then renders a
 * DateTime through them. ParseChars first runs ScanBracketed over the text and then scans the
 * result. Runs of date letters become plain strings, '*' and '_' runs become PatternFormatter
 * objects, and AM/PM markers, fractional seconds and bracketed elapsed-time fields become their
 * own elements. The scan also records a rounding step and the latest date that step may be added
 * to. BuildTree reads that state: it rounds the value, asks the base for a Date cell, and joins
 * each element's text into that cell.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Kind is always Text. IsBlock turns true once an [h], [m] or [s] field is parsed; IsInline turns
/// true once a letter run or an inline Text element is present.
/// </summary>
internal class DateFormatParser : ParserBase
{
	internal DateFormatParser(SheetContext act, string sourceDate) : base(act, sourceDate)
	{
	}

	[SpecialName]
	internal override int[] GetIndices()
	{
		// Null unless some '*' or '_' run produced offsets; the offsets of all such runs are
		// joined in parse order.
		return indices;
	}

	internal override CellData BuildTree(ShapeWriter2 writer, DateTime value, double number, bool round)
	{
		// Rounds by adding the step before formatting. With ".00" the step is 5 ms, so
		// 12:00:01.996 becomes 12:00:02.001 and shows as 02.00.
		if (round && roundingMilliseconds != 0 && IsInline())
		{
			// maxDate is DateTime.MaxValue minus the step, so the addition below cannot pass
			// MaxValue, where AddMilliseconds throws.
			if (value.CompareTo(maxDate) > 0)
			{
				CellData overflow = base.BuildTree(writer, value, number, round);
				if (overflow.GetKind() == CellKind4.Date)
				{
					// A Date result this close to the end of the range gets the writer's overflow
					// value instead of formatted text.
					overflow.Assign(writer.GetOverflowValue());
				}
				return overflow;
			}
			value = value.AddMilliseconds(roundingMilliseconds);
		}
		// round is passed as false because the shift has already been applied above.
		CellData result = base.BuildTree(writer, value, number, false);
		// A result that is not a Date is returned as is, with no element text.
		if (result.GetKind() != CellKind4.Date)
		{
			return result;
		}
		if (indices != null)
		{
			result.SetIndices(indices);
		}
		StringBuilder stringBuilder = new StringBuilder();
		int offset = 0;
		// Elements run in parse order. PatternFormatter entries go through AppendRow, which takes
		// and returns the running offset; every other element adds its own text.
		for (int i = 0; i < elements.Length; i++)
		{
			if (elements[i].ValueKind() != CellKind4.Pattern)
			{
				CellData part = ((ParserBase)elements[i]).BuildTree(writer, value, number, false);
				stringBuilder.Append(part.GetText());
			}
			else
			{
				offset = AppendRow(result, ((FormulaWriterBase)(PatternFormatter)elements[i]).FormatTyped(writer, TypeCode.Double, 0.0), stringBuilder, offset);
			}
		}
		result.SetValue(CellKind4.Text, stringBuilder.ToString());
		return result;
	}

	protected override void ParseChars(char[] date, int pos, int end)
	{
		// The state is reset so that a second parse does not keep flags from the first.
		isBlock = false;
		isInline = false;
		// The default step is half a second; fractional-second fields below narrow it.
		roundingMilliseconds = 500;
		// At most one flag is true. pendingPattern means the buffer holds date letters,
		// pendingLiteral means it holds a '*'/'_' run, and neither means it holds plain literal
		// text.
		bool pendingPattern = false;
		bool pendingLiteral = false;
		ArrayList parts = new ArrayList(3);
		ArrayList indexList = new ArrayList(3);
		StringBuilder stringBuilder = new StringBuilder(end - pos);
		// Everything after this point scans ScanBracketed's output, not the raw format.
		ScanBracketed(date, pos, end, stringBuilder);
		date = stringBuilder.ToString().ToCharArray();
		stringBuilder.Length = 0;
		pos = 0;
		end = date.Length;
		while (pos < end)
		{
			char c = date[pos];
			switch (c)
			{
			case 'G':
			case 'H':
			case 'd':
			case 'g':
			case 'h':
			case 'm':
			case 's':
			case 'y':
				// A letter that follows a '*'/'_' run closes that run as a PatternFormatter first.
				if (pendingLiteral)
				{
					FlushPattern(parts, indexList, stringBuilder);
					pendingLiteral = false;
				}
				pendingPattern = true;
				stringBuilder.Append(date[pos]);
				pos++;
				break;
			case 'M':
			{
				int start = pos;
				pos++;
				while (pos < end && date[pos] == 'M')
				{
					pos++;
				}
				// Only exactly five Ms become a PlainElement; "MMMM" or "MMMMMM" stay in the
				// letter run.
				if (pos - start == 5)
				{
					AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new PlainElement(owner, null, null));
					pendingPattern = (pendingLiteral = false);
					break;
				}
				if (pendingLiteral)
				{
					FlushPattern(parts, indexList, stringBuilder);
					pendingLiteral = false;
				}
				pendingPattern = true;
				for (; start < pos; start++)
				{
					stringBuilder.Append('M');
				}
				break;
			}
			// The marker and the character after it are kept together, so "_)" stays whole; an
			// open letter run is first pushed as a string.
			case '*':
			case '_':
				if (pendingPattern)
				{
					parts.Add(stringBuilder.ToString());
					stringBuilder.Length = 0;
					pendingPattern = false;
				}
				pendingLiteral = true;
				stringBuilder.Append(date[pos]);
				pos++;
				if (pos < end)
				{
					stringBuilder.Append(date[pos]);
					pos++;
				}
				break;
			case '.':
				// A dot is a fractional-second field only right after 's'. For "ss.00" the two
				// zeros give a CountedElement of width 2.
				if (pos > 0 && date[pos - 1] == 's')
				{
					pos++;
					int start = pos;
					while (pos < end && date[pos] == '0')
					{
						pos++;
					}
					if (pos <= start)
					{
						stringBuilder.Append('.');
						break;
					}
					AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new CountedElement(owner, null, null, pos - start));
					pendingPattern = (pendingLiteral = false);
					// One digit gives a 50 ms step, two give 5 ms, three or more turn rounding
					// off. Math.Min keeps the finest field seen.
					switch (pos - start)
					{
					case 1:
						roundingMilliseconds = Math.Min(50, roundingMilliseconds);
						break;
					case 2:
						roundingMilliseconds = Math.Min(5, roundingMilliseconds);
						break;
					default:
						roundingMilliseconds = 0;
						break;
					}
				}
				else
				{
					stringBuilder.Append('.');
					pos++;
				}
				break;
			case 'A':
			case 'a':
			{
				// "a/p" needs two characters after the 'a'; with less room the text goes to
				// ScanReference.
				if (pos + 2 >= date.Length)
				{
					pos = ScanReference(date, pos, date.Length, stringBuilder);
					break;
				}
				char next = date[pos + 1];
				if (next == '/')
				{
					if (date[pos + 2] == 'p' || date[pos + 2] == 'P')
					{
						AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new AttributeElement(owner, null, null, new string(date, pos, 1), new string(date, pos + 2, 1)));
						pendingPattern = (pendingLiteral = false);
						pos += 3;
						SetOption(128, true);
					}
					else
					{
						pos = ScanReference(date, pos, date.Length, stringBuilder);
					}
				}
				else if (next == 'M' || next == 'm')
				{
					// Matches "am/pm" in any letter case; the prefix and suffix strings are kept
					// as written.
					if (date[pos + 2] == '/' && pos + 4 < date.Length && (date[pos + 3] == 'p' || date[pos + 3] == 'P') && (date[pos + 4] == 'm' || date[pos + 4] == 'M'))
					{
						AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new AttributeElement(owner, null, null, new string(date, pos, 2), new string(date, pos + 3, 2)));
						pendingPattern = (pendingLiteral = false);
						SetOption(128, true);
						pos += 5;
					}
					else
					{
						pos = ScanReference(date, pos, date.Length, stringBuilder);
					}
				}
				else if (next == 'A' || next == 'a')
				{
					int stop = pos + 2;
					while (stop < date.Length && (date[stop] == 'A' || date[stop] == 'a'))
					{
						stop++;
					}
					// Three or more a's give a FlaggedElement whose flag is true from four on, so
					// "aaa" gives false and "aaaa" gives true; "aa" falls back to ScanReference.
					if (stop - pos > 2)
					{
						AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new FlaggedElement(owner, null, null, stop - pos > 3));
						pendingPattern = (pendingLiteral = false);
						pos = stop;
					}
					else
					{
						pos = ScanReference(date, pos, date.Length, stringBuilder);
					}
				}
				else
				{
					pos = ScanReference(date, pos, date.Length, stringBuilder);
				}
				break;
			}
			case '\u4E0A':
				// Matches five characters: this one, Morning's second character, a slash, and
				// Afternoon's first two characters.
				if (pos + 4 < date.Length && date[pos + 1] == DateMarkers.Morning[1] && date[pos + 2] == '/' && date[pos + 3] == DateMarkers.Afternoon[0] && date[pos + 4] == DateMarkers.Afternoon[1])
				{
					AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new AttributeElement(owner, null, null, new string(date, pos, 2), new string(date, pos + 3, 2)));
					pendingPattern = (pendingLiteral = false);
					SetOption(128, true);
					pos += 5;
				}
				else
				{
					stringBuilder.Append(date[pos]);
					pos++;
				}
				break;
			case '[':
			{
				// kind 0, 1 and 2 mark [h], [m] and [s]; any other bracket is read by
				// owner.ReadBracketed.
				int kind = -1;
				if (pos + 1 < end)
				{
					switch (date[pos + 1])
					{
					case 'H':
					case 'h':
						kind = 0;
						break;
					case 'M':
					case 'm':
						kind = 1;
						break;
					case 'S':
					case 's':
						kind = 2;
						break;
					}
				}
				if (kind <= -1)
				{
					pos = owner.ReadBracketed(date, pos, end, stringBuilder, false);
					break;
				}
				isBlock = true;
				pos += 2;
				int start = pos;
				while (pos < end && date[pos] != ']')
				{
					pos++;
				}
				// Steps past ']', so the width equals the letters inside: "[hh]" gives start 2,
				// ']' at 3, pos 4, width 2.
				pos++;
				AddElement(parts, indexList, stringBuilder, pendingPattern, pendingLiteral, new ElapsedTimeElement(owner, null, null, kind, pos - start));
				pendingPattern = (pendingLiteral = false);
				break;
			}
			default:
				pos = ScanReference(date, pos, end, stringBuilder);
				break;
			}
		}
		// Closes whatever the buffer still holds in the same way AddElement does.
		if (pendingPattern)
		{
			parts.Add(stringBuilder.ToString());
		}
		else if (pendingLiteral)
		{
			FlushPattern(parts, indexList, stringBuilder);
		}
		else if (stringBuilder.Length > 0)
		{
			// Trailing literal text becomes the unescaped suffix of the last part.
			if (parts.Count > 0)
			{
				((ElementBuilder2)parts[parts.Count - 1]).SetSuffix(Unescape(stringBuilder));
			}
			else
			{
				parts.Add(stringBuilder.ToString());
			}
		}
		if (parts.Count > 0)
		{
			elements = new IOwnerProvider[parts.Count];
			for (int i = 0; i < elements.Length; i++)
			{
				if (parts[i] is string)
				{
					string text = (string)parts[i];
					char[] chars = text.ToCharArray();
					// Option 128 is set by any AM/PM marker. When it is set, 'H' in letter runs
					// becomes 'h'; otherwise 'h' becomes 'H'.
					if (HasOption(128))
					{
						if (FormulaWriterBase.TryReplaceChar(chars, 0, chars.Length, 'H', 'h'))
						{
							text = new string(chars);
						}
					}
					else if (FormulaWriterBase.TryReplaceChar(chars, 0, chars.Length, 'h', 'H'))
					{
						text = new string(chars);
					}
					elements[i] = new SegmentParser(owner, text, false);
					// Any letter run makes the parser inline.
					isInline = true;
				}
				else
				{
					elements[i] = (IOwnerProvider)parts[i];
					if (!isInline && elements[i].ValueKind() == CellKind4.Text)
					{
						isInline = ((ParserBase)elements[i]).IsInline();
					}
				}
			}
		}
		if (indexList.Count > 0)
		{
			indices = new int[indexList.Count];
			for (int i = 0; i < indices.Length; i++)
			{
				indices[i] = (int)indexList[i];
			}
		}
		// maxDate is left unset when the step is 0; BuildTree checks the step before reading
		// maxDate.
		if (roundingMilliseconds > 0)
		{
			maxDate = DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
		}
	}

	/// <summary>
	/// Closes the pending buffer before adding the element. A letter run becomes its own string, a
	/// '*'/'_' run becomes a PatternFormatter, and plain text becomes the element's prefix.
	/// </summary>
	private void AddElement(ArrayList parts, ArrayList indexList, StringBuilder buffer, bool pendingPattern, bool pendingLiteral, ElementBuilder2 element)
	{
		if (pendingPattern)
		{
			parts.Add(buffer.ToString());
			buffer.Length = 0;
		}
		else if (pendingLiteral)
		{
			FlushPattern(parts, indexList, buffer);
		}
		else if (buffer.Length > 0)
		{
			element.SetPrefix(Unescape(buffer));
		}
		parts.Add(element);
	}

	/// <summary>
	/// Adds the buffer as a PatternFormatter, clears the buffer, and appends the formatter's
	/// offsets to indexList.
	/// </summary>
	private void FlushPattern(ArrayList parts, ArrayList indexList, StringBuilder buffer)
	{
		PatternFormatter formatter = new PatternFormatter(owner, buffer.ToString());
		buffer.Length = 0;
		parts.Add(formatter);
		int[] fieldList = formatter.Offsets();
		for (int i = 0; i < fieldList.Length; i++)
		{
			int index = fieldList[i];
			indexList.Add(index);
		}
	}

	/// <summary>
	/// Drops double quotes but keeps the text between them, and drops a backslash but keeps the
	/// next character. For example, "ab"x gives abx, and a backslash followed by a quote leaves
	/// just the quote.
	/// </summary>
	private string Unescape(StringBuilder buffer)
	{
		int num = 0;
		while (num < buffer.Length)
		{
			char c = buffer[num];
			if (c == '"')
			{
				buffer.Remove(num, 1);
				while (num < buffer.Length)
				{
					if (buffer[num] == '"')
					{
						buffer.Remove(num, 1);
						num--;
						break;
					}
					num++;
				}
			}
			else if (c == '\\')
			{
				buffer.Remove(num, 1);
			}
			num++;
		}
		string result = buffer.ToString();
		buffer.Length = 0;
		return result;
	}

	[SpecialName]
	public override bool IsBlock()
	{
		return isBlock;
	}

	[SpecialName]
	public override bool IsInline()
	{
		return isInline;
	}

	[SpecialName]
	public override CellKind4 Kind()
	{
		return CellKind4.Text;
	}

	/// <summary>
	/// Emits each element to the engine in parse order.
	/// </summary>
	public override void AcceptVisitor(FormatEngine engine)
	{
		IOwnerProvider[] array = elements;
		for (int i = 0; i < array.Length; i++)
		{
			IOwnerProvider element = array[i];
			element.Emit(engine);
		}
	}
}
