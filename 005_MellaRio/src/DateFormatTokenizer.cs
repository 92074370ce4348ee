/*
 * Parses a date and time format pattern into an ordered array of items, then renders a DateTime
 * through them. The parse override scans the pattern once. It gathers runs of date letters as text
 * and '*' or '_' pairs as number formats. Elapsed-time brackets, fractional seconds, AM/PM-style
 * markers and runs of 'a' become segment objects. Along the way it records whether the pattern is
 * relative or culture specific, how many milliseconds to add for rounding, and the offsets the
 * number formatters report. The render override reads those fields: it may shift the value by the
 * rounding amount and, when the base result is Composite, rebuilds the date text item by item.
 */
using System;
using System.Text;
using System.Collections;

internal class DateFormatTokenizer : CultureFormatBase
{
	// Constructors
	internal DateFormatTokenizer(FormatContext context, string format): base(context, format)
	{
	}

	// Properties
	internal override int[] Offsets => ajjt;

	// Methods
	internal override FormatOutput __n5feceb66ffc86f38d952786c(ConvertContext context, DateTime value, double number, bool round)
	{
		// Rounding applies only when the caller asks for it, the pattern leaves a non-zero amount,
		// and the items are culture specific; ajju becomes 0 once three or more fraction digits
		// are shown.
		if (round && this.ajju != 0 && this.IsCultureSpecific)
		{
			// ajjv is DateTime.MaxValue minus ajju milliseconds, so adding ajju to any later value
			// would pass MaxValue and make AddMilliseconds throw. Such values skip the shift and
			// pass the caller's round flag to the base.
			if (value.CompareTo(this.ajjv) > 0)
			{
				FormatOutput unrounded = base.__n5feceb66ffc86f38d952786c(context, value, number, round);
				if (unrounded.aexg() == TokenKind.Composite)
				{
					unrounded.aexe(context.Separator());
				}
				return unrounded;
			}
			// Adds half of the smallest shown unit: 500 ms with no fraction, 50 with one digit, 5
			// with two. With 's.0', 12.96 s becomes 13.01 s.
			value = value.AddMilliseconds(this.ajju);
		}
		// The base gets false here because any rounding has already been applied to value.
		FormatOutput output = base.__n5feceb66ffc86f38d952786c(context, value, number, false);
		if (output.aexg() != TokenKind.Composite)
		{
			return output;
		}
		// ajjt holds the offsets gathered from every number formatter during parsing and stays
		// null when the pattern had none.
		if (this.ajjt != null)
		{
			output.aexe(this.ajjt);
		}
		StringBuilder text = new StringBuilder();
		int position = 0;
		int index = 0;
		// Rebuilds the text in pattern order. The base helper returns the next position for number
		// items, so position has to be threaded through each call.
		while (index < this.ajjq.Length)
		{
			TokenKind kind = this.ajjq[index].__nf5ca38f748a1d6eaf726b8a4();
			if (kind == TokenKind.Number)
			{
				// Number items are rendered with 0.0 as a Double, not with the date value.
				position = base.__n5feceb66ffc86f38d952786c(output, ((SegmentFormatter)this.ajjq[index]).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, (object)0.0), text, position);
			}
			else
			{
				FormatOutput part = ((CultureFormatBase)this.ajjq[index]).__n5feceb66ffc86f38d952786c(context, value, number, false);
				text.Append(part.aexh());
			}
			index++;
		}
		output.aexe(TokenKind.Date, text.ToString());
		return output;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
	{
		// Each parse starts with no elapsed field, no culture-specific item and a half-second
		// rounding step.
		this.ajjr = false;
		this.ajjs = false;
		this.ajju = 500;
		bool inDateText = false;
		bool inNumber = false;
		ArrayList items = new ArrayList(3);
		ArrayList offsets = new ArrayList(3);
		StringBuilder buffer = new StringBuilder(end - start);
		// ggg writes a processed copy of the range into buffer. The scan then works on that copy
		// from index zero and reuses buffer to hold pending text.
		this.ggg(format, start, end, buffer);
		format = buffer.ToString().ToCharArray();
		buffer.Length = 0;
		start = 0;
		end = format.Length;
		// At most one of inDateText and inNumber is true at a time. Every branch that starts a
		// segment first closes whatever buffer is holding.
		while (start < end)
		{
			char c = format[start];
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
				{
					if (inNumber)
					{
						this.FlushNumberFormat(items, offsets, buffer);
						inNumber = false;
					}
					inDateText = true;
					buffer.Append(format[start]);
					start++;
					break;
				}
				case 'M':
				{
					int monthStart = start;
					start++;
					while (start < end && format[start] == 'M')
					{
						start++;
					}
					// Exactly five M's become a PlainSegment; any other run, such as 'MM' or
					// 'MMMMMM', goes back into the date text unchanged.
					if (start - monthStart == 5)
					{
						this.AddSegment(items, offsets, buffer, inDateText, inNumber, new PlainSegment(this.gfr, null, null));
						inDateText = false;
						inNumber = false;
					}
					else
					{
						if (inNumber)
						{
							this.FlushNumberFormat(items, offsets, buffer);
							inNumber = false;
						}
						inDateText = true;
						while (monthStart < start)
						{
							buffer.Append('M');
							monthStart++;
						}
					}
					break;
				}
				case '[':
				{
					// A '[' in the last position, or one not followed by H, M or S in either case,
					// is handed to CharBuffers.aexu as ordinary text.
					if (start + 1 >= end)
					{
						start = CharBuffers.aexu(format, start, end, buffer, false);
						break;
					}
					int unit = -1;
					char next = format[start + 1];
					if (next == 'H' || next == 'h')
					{
						unit = 0;
					}
					else if (next == 'M' || next == 'm')
					{
						unit = 1;
					}
					else if (next == 'S' || next == 's')
					{
						unit = 2;
					}
					if (unit <= -1)
					{
						start = CharBuffers.aexu(format, start, end, buffer, false);
						break;
					}
					// A valid bracket marks the pattern relative and yields an ElapsedTimeField
					// with unit 0 for H, 1 for M and 2 for S.
					this.ajjr = true;
					start += 2;
					int fieldStart = start;
					while (start < end && format[start] != ']')
					{
						start++;
					}
					start++;
					// The width counts from the character after the unit letter through the ']',
					// so '[hh]' gives 2 and '[h]' gives 1.
					this.AddSegment(items, offsets, buffer, inDateText, inNumber, new ElapsedTimeField(this.gfr, null, null, unit, start - fieldStart));
					inDateText = false;
					inNumber = false;
					break;
				}
				case '*':
				case '_':
				{
					// '*' and '_' end any date text, start a number format and take the next
					// character with them as a pair.
					if (inDateText)
					{
						items.Add(buffer.ToString());
						buffer.Length = 0;
						inDateText = false;
					}
					inNumber = true;
					buffer.Append(format[start]);
					start++;
					if (start < end)
					{
						buffer.Append(format[start]);
						start++;
					}
					break;
				}
				case '.':
				{
					// Only a '.' right after a lowercase 's' can start fractional seconds;
					// anywhere else it is literal text.
					if (start <= 0 || format[start - 1] != 's')
					{
						buffer.Append('.');
						start++;
						break;
					}
					start++;
					int fractionStart = start;
					while (start < end && format[start] == '0')
					{
						start++;
					}
					// With no zeros after it the dot stays as text; start already points past it.
					if (start <= fractionStart)
					{
						buffer.Append('.');
						break;
					}
					this.AddSegment(items, offsets, buffer, inDateText, inNumber, new CountedSegment(this.gfr, null, null, start - fractionStart));
					inDateText = false;
					inNumber = false;
					// Math.Min keeps the finest precision when several fractions appear, so 's.0
					// s.00' ends with 5.
					switch (start - fractionStart)
					{
						case 1:
							this.ajju = Math.Min(50, this.ajju);
							break;
						case 2:
							this.ajju = Math.Min(5, this.ajju);
							break;
						default:
							this.ajju = 0;
							break;
					}
					break;
				}
				case 'A':
				case 'a':
				{
					// 'A/P' and 'AM/PM' (each letter in either case) become QuotedSegments holding
					// the two marker texts and set flag 128. Runs of three or more 'a' become a
					// LocalizedDateWriter whose flag is true for four or more. Anything else,
					// including 'aa', goes to gft.
					if (start + 2 < format.Length)
					{
						char next = format[start + 1];
						if (next == '/')
						{
							if (format[start + 2] == 'p' || format[start + 2] == 'P')
							{
								this.AddSegment(items, offsets, buffer, inDateText, inNumber, new QuotedSegment(this.gfr, null, null, new string(format, start, 1), new string(format, start + 2, 1)));
								inDateText = false;
								inNumber = false;
								start += 3;
								this.__n5feceb66ffc86f38d952786c((short)128, true);
								break;
							}
						}
						else if (next == 'M' || next == 'm')
						{
							if (format[start + 2] == '/' && start + 4 < format.Length && (format[start + 3] == 'p' || format[start + 3] == 'P') && (format[start + 4] == 'm' || format[start + 4] == 'M'))
							{
								this.AddSegment(items, offsets, buffer, inDateText, inNumber, new QuotedSegment(this.gfr, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
								inDateText = false;
								inNumber = false;
								this.__n5feceb66ffc86f38d952786c((short)128, true);
								start += 5;
								break;
							}
						}
						else if (next == 'A' || next == 'a')
						{
							int dayEnd = start + 2;
							while (dayEnd < format.Length && (format[dayEnd] == 'A' || format[dayEnd] == 'a'))
							{
								dayEnd++;
							}
							if (dayEnd - start > 2)
							{
								this.AddSegment(items, offsets, buffer, inDateText, inNumber, new LocalizedDateWriter(this.gfr, null, null, dayEnd - start > 3));
								inDateText = false;
								inNumber = false;
								start = dayEnd;
								break;
							}
						}
					}
					start = gft(format, start, format.Length, buffer);
					break;
				}
				case '上':
				{
					// Handled like AM/PM, but for a five-character marker that starts with '上' and
					// is checked against FormatMarkers.mcp and mcq.
					if (start + 4 < format.Length && format[start + 1] == FormatMarkers.mcp[1] && format[start + 2] == '/' && format[start + 3] == FormatMarkers.mcq[0] && format[start + 4] == FormatMarkers.mcq[1])
					{
						this.AddSegment(items, offsets, buffer, inDateText, inNumber, new QuotedSegment(this.gfr, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
						inDateText = false;
						inNumber = false;
						this.__n5feceb66ffc86f38d952786c((short)128, true);
						start += 5;
					}
					else
					{
						buffer.Append(format[start]);
						start++;
					}
					break;
				}
				default:
				{
					start = gft(format, start, end, buffer);
					break;
				}
			}
		}
		// Whatever is still pending becomes its own item. Leftover literal text attaches to the
		// last item through ggl, or becomes a string item when there is none.
		if (inDateText)
		{
			items.Add(buffer.ToString());
		}
		else if (inNumber)
		{
			this.FlushNumberFormat(items, offsets, buffer);
			inNumber = false;
		}
		else if (buffer.Length > 0)
		{
			if (items.Count > 0)
			{
				((FormatSegment)items[items.Count - 1]).ggl(this.Unescape(buffer));
			}
			else
			{
				items.Add(buffer.ToString());
			}
		}
		if (items.Count > 0)
		{
			this.ajjq = new FormatItem[items.Count];
			int index = 0;
			while (index < this.ajjq.Length)
			{
				// String items are date-letter runs; each becomes a CultureDateFormat and makes
				// the whole pattern culture specific.
				if (items[index] is string)
				{
					string text = (string)items[index];
					char[] chars = text.ToCharArray();
					// When flag 128 was set by a marker, the comparer gets 'H' then 'h', otherwise
					// the reverse. The text is rebuilt from the char array only when the call
					// returns true.
					if (this.__n5feceb66ffc86f38d952786c((short)128))
					{
						if (CharSequenceComparer.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'H', 'h'))
						{
							text = new string(chars);
						}
					}
					else if (CharSequenceComparer.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'h', 'H'))
					{
						text = new string(chars);
					}
					this.ajjq[index] = new CultureDateFormat(this.gfr, text, false);
					this.ajjs = true;
				}
				else
				{
					this.ajjq[index] = (FormatItem)items[index];
					// A Date-kind segment can also mark the pattern culture specific; once ajjs is
					// true, later items never clear it.
					if (!this.ajjs && this.ajjq[index].__nf5ca38f748a1d6eaf726b8a4() == TokenKind.Date)
					{
						this.ajjs = ((CultureFormatBase)this.ajjq[index]).IsCultureSpecific;
					}
				}
				index++;
			}
		}
		if (offsets.Count > 0)
		{
			this.ajjt = new int[offsets.Count];
			for (int i = 0; i < this.ajjt.Length; i++)
			{
				this.ajjt[i] = (int)offsets[i];
			}
		}
		// ajjv is the latest value that can take the ajju addition without passing MaxValue.
		if (this.ajju > 0)
		{
			this.ajjv = DateTime.MaxValue.AddMilliseconds(-this.ajju);
		}
	}

	/// <summary>
	/// Appends segment after closing pending text: date letters become a string item, a number
	/// format goes through FlushNumberFormat, and literal text is unescaped and given to the
	/// segment. The flags are passed by value, so callers reset their own.
	/// </summary>
	private void AddSegment(ArrayList items, ArrayList offsets, StringBuilder buffer, bool inDateText, bool inNumber, FormatSegment segment)
	{
		if (inDateText)
		{
			items.Add(buffer.ToString());
			buffer.Length = 0;
		}
		else if (inNumber)
		{
			this.FlushNumberFormat(items, offsets, buffer);
		}
		else if (buffer.Length > 0)
		{
			segment.__n5feceb66ffc86f38d952786c(this.Unescape(buffer));
		}
		items.Add(segment);
	}

	/// <summary>
	/// Clears the buffer and adds the formatter's offsets to the shared list, so the offsets of all
	/// number formats end up joined in pattern order.
	/// </summary>
	private void FlushNumberFormat(ArrayList items, ArrayList offsets, StringBuilder buffer)
	{
		SegmentFormatter formatter = new SegmentFormatter(this.gfr, buffer.ToString());
		buffer.Length = 0;
		items.Add(formatter);
		int[] formatterOffsets = formatter.GetOffsets();
		foreach (int offset in formatterOffsets)
		{
			offsets.Add(offset);
		}
	}

	/// <summary>
	/// Drops double quotes but keeps the quoted text, and drops each backslash but keeps the
	/// character after it, which index++ then steps past. `a"b"c` returns abc, and an unclosed
	/// quote only loses its opening mark. Empties buffer before returning.
	/// </summary>
	private string Unescape(StringBuilder buffer)
	{
		int index = 0;
		while (index < buffer.Length)
		{
			char c = buffer[index];
			if (c == '"')
			{
				buffer.Remove(index, 1);
				while (index < buffer.Length && buffer[index] != '"')
				{
					index++;
				}
				if (index < buffer.Length)
				{
					buffer.Remove(index, 1);
					// Cancels the increment below so the character after the closing quote is
					// still examined.
					index--;
				}
			}
			else if (c == '\\')
			{
				buffer.Remove(index, 1);
			}
			index++;
		}
		string result = buffer.ToString();
		buffer.Length = 0;
		return result;
	}

	// Properties
	public override bool IsRelative => ajjr;

	public override bool IsCultureSpecific => ajjs;

	public override TokenKind Kind => TokenKind.Date;

	// Methods
	public override void __n5feceb66ffc86f38d952786c(ExpressionVisitor visitor)
	{
		// Passes visitor to every parsed item in pattern order.
		FormatItem[] array = this.ajjq;
		foreach (FormatItem item in array)
		{
			item.__n6f4b6612125fb3a0daecd279(visitor);
		}
	}
}
