/*
 * Formats date and time values from a custom format pattern. Parse first runs the base pattern
 * pre-pass, then splits the result into ordered runs: plain date-pattern text, numeric
 * sub-formats, and dedicated segments for fractional seconds, AM/PM designators, bracketed
 * elapsed-time fields and a few special letter runs. It also records a rounding tolerance from the
 * finest fraction shown, plus offsets taken from the numeric sub-formats. Format uses the
 * tolerance to round the value, lets the base class try first, and otherwise concatenates each
 * run's output in pattern order.
 */
using System;
using System.Collections;
using System.Text;

internal partial class MarkupParser : CellReference
{
	internal MarkupParser(FormatContext context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Holds the part flags gathered from every numeric sub-format; null when the pattern produced
	/// none.
	/// </summary>
	internal override int[] Offsets()
	{
		return this.offsets;
	}

	internal override FormatResult Format(FormatContext2 formatContext, DateTime value, double number, bool round)
	{
		// Rounding is done by adding the tolerance before formatting, so seconds are rounded
		// rather than cut off. With the default 500 ms, 10:00:00.600 becomes 10:00:01.100 and
		// shows as 10:00:01; with ".0" (50 ms), 10:00:00.96 shows as 10:00:01.0.
		if (round && this.toleranceMs != 0 && this.IsDateSection())
		{
			// Adding the tolerance to a value past the cutoff would push it beyond
			// DateTime.MaxValue and throw, so such values are left to the base class to round
			// instead.
			if (value.CompareTo(this.cutoff) > 0)
			{
				FormatResult rounded = base.Format(formatContext, value, number, round);
				if (rounded.GetKind() == ValueKind3.Unformatted)
				{
					rounded.Assign(formatContext.GetDefault());
				}
				return rounded;
			}
			value = value.AddMilliseconds(this.toleranceMs);
		}
		FormatResult result = base.Format(formatContext, value, number, false);
		// Any result the base class already produced wins; the run-by-run assembly below only
		// happens for Unformatted.
		if (result.GetKind() != ValueKind3.Unformatted)
		{
			return result;
		}
		if (this.offsets != null)
		{
			result.Assign(this.offsets);
		}
		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		// num carries AppendPart's position from one numeric run to the next, so later numeric
		// runs continue where the previous one stopped.
		for (int i = 0; i < this.runs.Length; i++)
		{
			ValueKind3 kind = this.runs[i].GetSegmentKind();
			if (kind != ValueKind3.Number)
			{
				FormatResult part = ((CellReference)this.runs[i]).Format(formatContext, value, number, false);
				stringBuilder.Append(part.GetText());
			}
			else
			{
				num = this.AppendPart(result, ((Formatter)this.runs[i]).Evaluate(formatContext, TypeCode.Double, 0d), stringBuilder, num);
			}
		}
		result.Assign(ValueKind3.Date, stringBuilder.ToString());
		return result;
	}

	protected override void Parse(char[] format, int start, int end)
	{
		this.escaped = false;
		this.pending = false;
		// 500 ms rounds to the nearest whole second; a fractional-seconds segment lowers it below.
		this.toleranceMs = 500;
		bool hasDateText = false;
		bool hasNumberText = false;
		ArrayList parts = new ArrayList(3);
		ArrayList partFlags = new ArrayList(3);
		StringBuilder stringBuilder = new StringBuilder(end - start);
		base.ParseFormat(format, start, end, stringBuilder);
		// From here on the loop scans the pre-processed pattern, not the caller's array, so start
		// and end are reset to cover it.
		format = stringBuilder.ToString().ToCharArray();
		stringBuilder.Length = 0;
		start = 0;
		end = format.Length;
		while (start < end)
		{
			char c = format[start];
			switch (c)
			{
			// These characters take the following character with them as numeric-format text, and
			// pending date text is flushed first so the two kinds never share one run.
			case '*':
			case '_':
				if (hasDateText)
				{
					parts.Add(stringBuilder.ToString());
					stringBuilder.Length = 0;
					hasDateText = false;
				}
				hasNumberText = true;
				stringBuilder.Append(format[start]);
				start++;
				if (start < end)
				{
					stringBuilder.Append(format[start]);
					start++;
				}
				break;
			case '.':
				// A fraction only counts directly after 's'; the count of zeros that follow gives
				// its width and the tolerance, which is half a unit of the last digit shown (50 ms
				// for one digit, 5 ms for two, none for three or more).
				if (start > 0 && format[start - 1] == 's')
				{
					start++;
					int digitsStart = start;
					while (start < end && format[start] == '0')
					{
						start++;
					}
					if (start > digitsStart)
					{
						this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new FractionalSecondsFormat(this.context, null, null, start - digitsStart));
						hasDateText = false;
						hasNumberText = false;
						switch (start - digitsStart)
						{
						case 1:
							this.toleranceMs = Math.Min(50, this.toleranceMs);
							break;
						case 2:
							this.toleranceMs = Math.Min(5, this.toleranceMs);
							break;
						default:
							this.toleranceMs = 0;
							break;
						}
					}
					else
					{
						stringBuilder.Append('.');
					}
				}
				else
				{
					stringBuilder.Append('.');
					start++;
				}
				break;
			case 'A':
			case 'a':
				// Recognises single-letter A/P and two-letter AM/PM designator pairs (either
				// case), which also set flag 128 so that hour letters later become 12-hour 'h'. A
				// run of three or more A's becomes a TextRunWriter whose flag is set for four or
				// more.
				if (start + 2 < format.Length)
				{
					char next = format[start + 1];
					if (next == '/')
					{
						if (format[start + 2] == 'p' || format[start + 2] == 'P')
						{
							this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new ColorSegment(this.context, null, null, new string(format, start, 1), new string(format, start + 2, 1)));
							hasDateText = false;
							hasNumberText = false;
							start += 3;
							base.SetFlag((short)128, true);
							break;
						}
					}
					else if (next == 'M' || next == 'm')
					{
						if (format[start + 2] == '/' && start + 4 < format.Length && (format[start + 3] == 'p' || format[start + 3] == 'P') && (format[start + 4] == 'm' || format[start + 4] == 'M'))
						{
							this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new ColorSegment(this.context, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
							hasDateText = false;
							hasNumberText = false;
							base.SetFlag((short)128, true);
							start += 5;
							break;
						}
					}
					else if (next == 'A' || next == 'a')
					{
						int index = start + 2;
						while (index < format.Length && (format[index] == 'A' || format[index] == 'a'))
						{
							index++;
						}
						if (index - start > 2)
						{
							this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new TextRunWriter(this.context, null, null, index - start > 3));
							hasDateText = false;
							hasNumberText = false;
							start = index;
							break;
						}
					}
				}
				// Anything not matched above falls through to the generic token reader.
				start = base.ReadToken(format, start, format.Length, stringBuilder);
				break;
			case 'G':
			case 'H':
			case 'd':
			case 'g':
			case 'h':
			case 'm':
			case 's':
			case 'y':
				if (hasNumberText)
				{
					this.AddFormatter(parts, partFlags, stringBuilder);
					hasNumberText = false;
				}
				hasDateText = true;
				stringBuilder.Append(format[start]);
				start++;
				break;
			case 'M':
			{
				int monthStart = start;
				start++;
				while (start < end && format[start] == 'M')
				{
					start++;
				}
				// Exactly five M's become a ShapeSegment; any other count stays ordinary month
				// text.
				if (start - monthStart == 5)
				{
					this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new ShapeSegment(this.context, null, null));
					hasDateText = false;
					hasNumberText = false;
				}
				else
				{
					if (hasNumberText)
					{
						this.AddFormatter(parts, partFlags, stringBuilder);
						hasNumberText = false;
					}
					hasDateText = true;
					stringBuilder.Append('M', start - monthStart);
				}
				break;
			}
			case '[':
			{
				// 0, 1 and 2 select hours, minutes or seconds for a bracketed elapsed-time field.
				int fieldKind = -1;
				if (start + 1 < end)
				{
					switch (format[start + 1])
					{
					case 'H':
					case 'h':
						fieldKind = 0;
						break;
					case 'M':
					case 'm':
						fieldKind = 1;
						break;
					case 'S':
					case 's':
						fieldKind = 2;
						break;
					}
				}
				if (fieldKind > -1)
				{
					this.escaped = true;
					start += 2;
					int fieldStart = start;
					while (start < end && format[start] != ']')
					{
						start++;
					}
					// Steps past ']'. The width counts the field letters: "[hh]" gives 2 and "[h]"
					// gives 1.
					start++;
					this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new DurationField(this.context, null, null, fieldKind, start - fieldStart));
					hasDateText = false;
					hasNumberText = false;
				}
				else
				{
					// Brackets not starting with h, m or s are handed to the context as a colour
					// or condition spec.
					start = this.context.ParseColorSpec(format, start, end, stringBuilder, false);
				}
				break;
			}
			case '\u4e0a':
				// Matches the first character of a two-character designator pair followed by '/'
				// and the second pair, checked against AmPmMarkers.
				if (start + 4 < format.Length && format[start + 1] == AmPmMarkers.AmDesignator[1] && format[start + 2] == '/' && format[start + 3] == AmPmMarkers.PmDesignator[0] && format[start + 4] == AmPmMarkers.PmDesignator[1])
				{
					this.AddSegment(parts, partFlags, stringBuilder, hasDateText, hasNumberText, new ColorSegment(this.context, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
					hasDateText = false;
					hasNumberText = false;
					base.SetFlag((short)128, true);
					start += 5;
				}
				else
				{
					stringBuilder.Append(format[start]);
					start++;
				}
				break;
			default:
				start = base.ReadToken(format, start, end, stringBuilder);
				break;
			}
		}
		// Flushes whatever text is still pending. A leftover literal becomes the suffix of the
		// last segment, or a run of its own when nothing else was parsed.
		if (hasDateText)
		{
			parts.Add(stringBuilder.ToString());
		}
		else if (hasNumberText)
		{
			this.AddFormatter(parts, partFlags, stringBuilder);
		}
		else if (stringBuilder.Length > 0)
		{
			if (parts.Count > 0)
			{
				((DurationBase)parts[parts.Count - 1]).SetSuffix(this.Unquote(stringBuilder));
			}
			else
			{
				parts.Add(stringBuilder.ToString());
			}
		}
		if (parts.Count > 0)
		{
			this.runs = new FormulaResolver[parts.Count];
			for (int i = 0; i < this.runs.Length; i++)
			{
				if (parts[i] is string)
				{
					string text = (string)parts[i];
					char[] array = text.ToCharArray();
					// With a 12-hour designator present, 'H' is lowered to 'h'; otherwise 'h' is
					// raised to 'H', so the designator alone decides the clock.
					if (this.HasFlag((short)128))
					{
						if (CharScanner.ReplaceChar(array, 0, array.Length, 'H', 'h'))
						{
							text = new string(array);
						}
					}
					else if (CharScanner.ReplaceChar(array, 0, array.Length, 'h', 'H'))
					{
						text = new string(array);
					}
					this.runs[i] = new DatePatternFormatter(this.context, text, false);
					// pending becomes true whenever any text date run exists, or when a Date
					// segment reports itself as a date section.
					this.pending = true;
				}
				else
				{
					this.runs[i] = (FormulaResolver)parts[i];
					if (!this.pending && this.runs[i].GetSegmentKind() == ValueKind3.Date)
					{
						this.pending = ((CellReference)this.runs[i]).IsDateSection();
					}
				}
			}
		}
		if (partFlags.Count > 0)
		{
			this.offsets = new int[partFlags.Count];
			for (int i = 0; i < this.offsets.Length; i++)
			{
				this.offsets[i] = (int)partFlags[i];
			}
		}
		if (this.toleranceMs > 0)
		{
			// cutoff is the latest value to which the tolerance can still be added without passing
			// DateTime.MaxValue.
			this.cutoff = DateTime.MaxValue.AddMilliseconds(-this.toleranceMs);
		}
	}

	/// <summary>
	/// Flushes text gathered before a segment: date text becomes its own run, numeric text becomes
	/// a Formatter, and plain literal text is unquoted and attached as the segment's prefix
	/// instead.
	/// </summary>
	private void AddSegment(ArrayList parts, ArrayList partFlags, StringBuilder text, bool hasDateText, bool hasNumberText, DurationBase segment)
	{
		if (hasDateText)
		{
			parts.Add(text.ToString());
			text.Length = 0;
		}
		else if (hasNumberText)
		{
			this.AddFormatter(parts, partFlags, text);
		}
		else if (text.Length > 0)
		{
			segment.SetPrefix(this.Unquote(text));
		}
		parts.Add(segment);
	}

	private void AddFormatter(ArrayList parts, ArrayList partFlags, StringBuilder text)
	{
		// The Formatter's part flags are appended in parse order; Parse later copies them into
		// offsets.
		Formatter formatter = new Formatter(this.context, text.ToString());
		text.Length = 0;
		parts.Add(formatter);
		int[] array = formatter.PartFlags();
		foreach (int num in array)
		{
			partFlags.Add(num);
		}
	}

	/// <summary>
	/// Strips double quotes while keeping the quoted content, and drops each backslash while
	/// keeping the character after it; an unclosed quote runs to the end. For `"ab"\c` the result
	/// is "abc". The builder is cleared afterwards.
	/// </summary>
	private string Unquote(StringBuilder text)
	{
		int num = 0;
		while (num < text.Length)
		{
			char c = text[num];
			if (c == '"')
			{
				text.Remove(num, 1);
				while (num < text.Length)
				{
					if (text[num] == '"')
					{
						text.Remove(num, 1);
						// Steps back one so the num++ below lands on the character that followed
						// the closing quote.
						num--;
						break;
					}
					num++;
				}
			}
			else if (c == '\\')
			{
				text.Remove(num, 1);
			}
			num++;
		}
		string result = text.ToString();
		text.Length = 0;
		return result;
	}

	/// <summary>
	/// True once a bracketed elapsed-time field has been parsed.
	/// </summary>
	public override bool IsEscaped()
	{
		return this.escaped;
	}

	public override bool IsPending()
	{
		return this.pending;
	}

	public override ValueKind3 GetValueKind()
	{
		return ValueKind3.Date;
	}

	public override void ApplySettings(FormatSettings settings)
	{
		// Passes the settings on to each run in order.
		FormulaResolver[] array = this.runs;
		foreach (FormulaResolver run in array)
		{
			run.ApplySettings(settings);
		}
	}
}
