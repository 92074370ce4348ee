/*
 * Turns a date/time number-format string into an ordered list of segment writers, then renders a
 * value by running those segments in order. ParseChars must run first: it splits the format into
 * literal text, padding, fractional seconds, markers, five-letter month blocks and bracketed
 * elapsed units, and records the rounding amount held in ParseFlag16. ConvertDateTimeCore then
 * optionally rounds the DateTime by that amount and concatenates each segment's output. The
 * isElapsed and isActive fields, set while parsing, are reported through IsExtended and IsActive.
 */
using System;
using System.Collections;
using System.Text;

internal class DateTimeFormatWriter : FormatTextWriter
{
	/// <summary>
	/// Filled by ParseChars in format order; each element is a PlainSegment for literal text or a
	/// segment object built for a format token.
	/// </summary>
	private IRecordWriter[] segments;

	/// <summary>
	/// Offsets gathered from every IndexListSegment; left null when there are none.
	/// </summary>
	private int[] offsets;

	private bool isElapsed;

	private bool isActive;

	internal DateTimeFormatWriter(ColorValueParser parser, string format) : base(parser, format)
	{
	}

	internal override int[] Offsets()
	{
		return offsets;
	}

	/// <summary>
	/// When adjust is set, a nonzero rounding amount exists and the format is active, ParseFlag16
	/// milliseconds are added before formatting. For example, "ss.00" leaves ParseFlag16 at 5, so
	/// 12.996 s is formatted as 13.001 s and shows "13.00".
	/// </summary>
	internal override FormatPart ConvertDateTimeCore(ValueDescriptor value, DateTime dateTime, double number, bool adjust)
	{
		if (adjust && ParseFlag16 != 0 && IsActive())
		{
			// Values past ParseFlag32 are delegated with adjust kept, because adding ParseFlag16
			// milliseconds there would pass DateTime.MaxValue and AddMilliseconds would throw.
			if (dateTime.CompareTo(ParseFlag32) > 0)
			{
				FormatPart adjusted = base.ConvertDateTimeCore(value, dateTime, number, adjust);
				if (adjusted.ᜉ() == ValueTag.ᜇ)
				{
					adjusted.ᜀ(value.ᜁ());
				}
				return adjusted;
			}
			dateTime = dateTime.AddMilliseconds((double)ParseFlag16);
		}
		FormatPart result = base.ConvertDateTimeCore(value, dateTime, number, false);
		// Only a ᜇ result is rebuilt from the segments; any other tag from the base call is
		// returned as is.
		if (result.ᜉ() != ValueTag.ᜇ)
		{
			return result;
		}
		if (offsets != null)
		{
			result.ᜀ(offsets);
		}
		StringBuilder builder = new StringBuilder();
		int position = 0;
		for (int index = 0; index < segments.Length; index++)
		{
			// Segments whose Encoding is not ᜁ format the same adjusted DateTime; ᜁ segments are
			// index lists written with 0d, and position carries AppendItems' progress from one of
			// them to the next.
			if (segments[index].Encoding() != ValueTag.ᜁ)
			{
				FormatPart part = ((FormatTextWriter)segments[index]).ConvertDateTimeCore(value, dateTime, number, false);
				builder.Append(part.ᜈ());
			}
			else
			{
				position = AppendItems(result, ((ValueWriterBase)(IndexListSegment)segments[index]).Write(value, TypeCode.Double, (object)0d), builder, position);
			}
		}
		result.ᜀ(ValueTag.ᜃ, builder.ToString());
		return result;
	}

	/// <summary>
	/// Rebuilds segments, offsets and the rounding flags from scratch on every call. Literal
	/// characters collect in builder; textPending means builder holds date letters, paddingPending
	/// means it holds a '_' or '*' pair.
	/// </summary>
	protected override void ParseChars(char[] format, int pos, int end)
	{
		int elapsedUnit;
		int elapsedStart;
		int monthStart;
		int fractionStart;
		int markerEnd;
		char current;
		char nextChar;
		char unitChar;
		char third;

		isElapsed = false;
		isActive = false;
		// 500 ms is the rounding used when no fractional seconds appear; a '.' fraction lowers it.
		ParseFlag16 = 500;
		bool textPending = false;
		bool paddingPending = false;
		ArrayList parts = new ArrayList(3);
		ArrayList offsetList = new ArrayList(3);
		StringBuilder builder = new StringBuilder(end - pos);
		// ReadIdentifier writes its processed copy of the range into builder, and scanning then
		// restarts over that copy.
		ReadIdentifier(format, pos, end, builder);
		format = builder.ToString().ToCharArray();
		builder.Length = 0;
		pos = 0;
		end = format.Length;

		while (pos < end)
		{
			current = format[pos];
			switch (current)
			{
				// '_' and '*' consume themselves plus the following character; any pending date
				// letters are flushed first so the pair stays on its own.
				case '_':
				case '*':
					if (textPending)
					{
						parts.Add(builder.ToString());
						builder.Length = 0;
						textPending = false;
					}
					paddingPending = true;
					builder.Append(format[pos]);
					pos++;
					if (pos < end)
					{
						builder.Append(format[pos]);
						pos++;
					}
					break;

				case 'd':
				case 'g':
				case 'h':
				case 'm':
				case 's':
				case 'y':
				case 'G':
				case 'H':
					if (paddingPending)
					{
						AddIndexListSegment(parts, offsetList, builder);
						paddingPending = false;
					}
					textPending = true;
					builder.Append(format[pos]);
					pos++;
					break;

				case '.':
					// A '.' counts as a seconds fraction only right after 's' and when followed by
					// at least one '0'; otherwise it stays literal text.
					if (pos <= 0 || format[pos - 1] != 's')
					{
						builder.Append('.');
						pos++;
						break;
					}
					pos++;
					fractionStart = pos;
					while (pos < end && format[pos] == '0')
					{
						pos++;
					}
					if (pos <= fractionStart)
					{
						builder.Append('.');
						break;
					}
					AddSegment(parts, offsetList, builder, textPending, paddingPending, new OffsetSegment(Source, null, null, pos - fractionStart));
					textPending = false;
					paddingPending = false;
					// The digit count sets the rounding: 1 digit gives 50 ms, 2 give 5 ms, 3 or
					// more give 0 ms so no rounding happens. Math.Min keeps the smallest amount if
					// several fractions occur.
					switch (pos - fractionStart)
					{
						case 1:
							ParseFlag16 = Math.Min(50, ParseFlag16);
							break;
						case 2:
							ParseFlag16 = Math.Min(5, ParseFlag16);
							break;
						default:
							ParseFlag16 = 0;
							break;
					}
					break;

				case 'a':
				case 'A':
					// Recognises "a/p" (3 chars), "am/pm" (5 chars) and runs of three or more 'a';
					// flag 128 records that an a/p-style marker is present.
					if (pos + 2 < format.Length)
					{
						nextChar = format[pos + 1];
						if (nextChar == '/')
						{
							third = format[pos + 2];
							if (third == 'p' || third == 'P')
							{
								AddSegment(parts, offsetList, builder, textPending, paddingPending, new MarkerSegment(Source, null, null, new string(format, pos, 1), new string(format, pos + 2, 1)));
								textPending = false;
								paddingPending = false;
								pos += 3;
								SetFlag((short)128, true);
								continue;
							}
						}
						else if (nextChar == 'M' || nextChar == 'm')
						{
							if (format[pos + 2] == '/' && pos + 4 < format.Length
								&& (format[pos + 3] == 'p' || format[pos + 3] == 'P')
								&& (format[pos + 4] == 'm' || format[pos + 4] == 'M'))
							{
								AddSegment(parts, offsetList, builder, textPending, paddingPending, new MarkerSegment(Source, null, null, new string(format, pos, 2), new string(format, pos + 3, 2)));
								textPending = false;
								paddingPending = false;
								SetFlag((short)128, true);
								pos += 5;
								continue;
							}
						}
						else if (nextChar == 'A' || nextChar == 'a')
						{
							markerEnd = pos + 2;
							while (markerEnd < format.Length && (format[markerEnd] == 'A' || format[markerEnd] == 'a'))
							{
								markerEnd++;
							}
							if (markerEnd - pos > 2)
							{
								// The boolean is true when the run has four or more letters, so
								// "aaa" gives false and "aaaa" gives true.
								AddSegment(parts, offsetList, builder, textPending, paddingPending, new OptionalSegment(Source, null, null, markerEnd - pos > 3));
								textPending = false;
								paddingPending = false;
								pos = markerEnd;
								continue;
							}
						}
					}
					// Anything else starting with 'a' is read as ordinary text by ReadToken.
					pos = ReadToken(format, pos, format.Length, builder);
					break;

				case 'M':
					monthStart = pos;
					pos++;
					while (pos < end && format[pos] == 'M')
					{
						pos++;
					}
					// Exactly five 'M' become a BlockSegment; every other count is copied back as
					// that many 'M' characters of date text.
					if (pos - monthStart == 5)
					{
						AddSegment(parts, offsetList, builder, textPending, paddingPending, new BlockSegment(Source, null, null));
						textPending = false;
						paddingPending = false;
						break;
					}
					if (paddingPending)
					{
						AddIndexListSegment(parts, offsetList, builder);
						paddingPending = false;
					}
					textPending = true;
					for (; monthStart < pos; monthStart++)
					{
						builder.Append('M');
					}
					break;

				case '[':
					// Unit 0, 1 or 2 comes from the letter after '['; any other bracket content
					// goes to ParseColorAt.
					elapsedUnit = -1;
					if (pos + 1 < end)
					{
						unitChar = format[pos + 1];
						if (unitChar == 'H' || unitChar == 'h')
						{
							elapsedUnit = 0;
						}
						else if (unitChar == 'M' || unitChar == 'm')
						{
							elapsedUnit = 1;
						}
						else if (unitChar == 'S' || unitChar == 's')
						{
							elapsedUnit = 2;
						}
					}
					if (elapsedUnit <= -1)
					{
						pos = Source.ParseColorAt(format, pos, end, builder, false);
						break;
					}
					isElapsed = true;
					pos += 2;
					elapsedStart = pos;
					while (pos < end && format[pos] != ']')
					{
						pos++;
					}
					pos++;
					// The length counts from the unit letter up to the ']': "[h]" gives 1 and
					// "[hh]" gives 2.
					AddSegment(parts, offsetList, builder, textPending, paddingPending, new sprὝ(Source, null, null, elapsedUnit, pos - elapsedStart));
					textPending = false;
					paddingPending = false;
					break;

				case '\u4E0A':
					// Matches a five-character marker whose second, fourth and fifth characters
					// come from the AngleScale tables and whose middle is '/'; otherwise the
					// character stays literal.
					if (pos + 4 < format.Length
						&& format[pos + 1] == AngleScale.hdg[1]
						&& format[pos + 2] == '/'
						&& format[pos + 3] == AngleScale.hdh[0]
						&& format[pos + 4] == AngleScale.hdh[1])
					{
						AddSegment(parts, offsetList, builder, textPending, paddingPending, new MarkerSegment(Source, null, null, new string(format, pos, 2), new string(format, pos + 3, 2)));
						textPending = false;
						paddingPending = false;
						SetFlag((short)128, true);
						pos += 5;
					}
					else
					{
						builder.Append(format[pos]);
						pos++;
					}
					break;

				default:
					pos = ReadToken(format, pos, end, builder);
					break;
			}
		}

		// Trailing content: date text becomes a string part, padding an IndexListSegment, and
		// other literal text is attached to the last segment through ᜁ, or kept as a string if
		// there is no segment.
		if (textPending)
		{
			parts.Add(builder.ToString());
		}
		else if (paddingPending)
		{
			AddIndexListSegment(parts, offsetList, builder);
			paddingPending = false;
		}
		else if (builder.Length > 0)
		{
			if (parts.Count > 0)
			{
				((SegmentNode)parts[parts.Count - 1]).ᜁ(StripQuotes(builder));
			}
			else
			{
				parts.Add(builder.ToString());
			}
		}

		if (parts.Count > 0)
		{
			segments = new IRecordWriter[parts.Count];
			for (int index = 0; index < segments.Length; index++)
			{
				if (parts[index] is string)
				{
					string text = (string)parts[index];
					char[] chars = text.ToCharArray();
					// The order of 'H' and 'h' passed to TryUnescape depends on whether flag 128
					// (an a/p-style marker) was set.
					bool replaced = HasFlag((short)128)
						? ValueWriterBase.TryUnescape(chars, 0, chars.Length, 'H', 'h')
						: ValueWriterBase.TryUnescape(chars, 0, chars.Length, 'h', 'H');
					if (replaced)
					{
						text = new string(chars);
					}
					segments[index] = new PlainSegment(Source, text, false);
					isActive = true;
				}
				else
				{
					segments[index] = (IRecordWriter)parts[index];
					// A plain text part always makes the format active; a segment with Encoding ᜃ
					// passes on its own IsActive instead.
					if (!isActive && segments[index].Encoding() == ValueTag.ᜃ)
					{
						isActive = ((FormatTextWriter)segments[index]).IsActive();
					}
				}
			}
		}

		if (offsetList.Count > 0)
		{
			offsets = new int[offsetList.Count];
			for (int index = 0; index < offsets.Length; index++)
			{
				offsets[index] = (int)offsetList[index];
			}
		}

		// ParseFlag32 is the last DateTime that can still take ParseFlag16 milliseconds without
		// overflowing.
		if (ParseFlag16 > 0)
		{
			ParseFlag32 = DateTime.MaxValue.AddMilliseconds((double)(-ParseFlag16));
		}
	}

	/// <summary>
	/// Flushes whatever builder holds before adding segment: date text as a string part, padding as
	/// an IndexListSegment, or other literal text handed to the new segment through ᜀ after
	/// StripQuotes.
	/// </summary>
	private void AddSegment(ArrayList parts, ArrayList offsetList, StringBuilder builder, bool textPending, bool paddingPending, SegmentNode segment)
	{
		if (textPending)
		{
			parts.Add(builder.ToString());
			builder.Length = 0;
		}
		else if (paddingPending)
		{
			AddIndexListSegment(parts, offsetList, builder);
		}
		else if (builder.Length > 0)
		{
			segment.ᜀ(StripQuotes(builder));
		}
		parts.Add(segment);
	}

	/// <summary>
	/// Turns builder into an IndexListSegment, clears it, and appends that segment's offsets to
	/// offsetList in order.
	/// </summary>
	private void AddIndexListSegment(ArrayList parts, ArrayList offsetList, StringBuilder builder)
	{
		IndexListSegment segment = new IndexListSegment(Source, builder.ToString());
		builder.Length = 0;
		parts.Add(segment);
		int[] segmentOffsets = segment.Offsets();
		for (int index = 0; index < segmentOffsets.Length; index++)
		{
			offsetList.Add(segmentOffsets[index]);
		}
	}

	/// <summary>
	/// Removes each pair of double quotes while keeping the text between them, and removes each
	/// backslash but keeps the character after it; for example "ab"\c becomes abc. The builder is
	/// cleared afterwards.
	/// </summary>
	private string StripQuotes(StringBuilder text)
	{
		for (int index = 0; index < text.Length; index++)
		{
			char current = text[index];
			if (current == '"')
			{
				text.Remove(index, 1);
				while (index < text.Length)
				{
					if (text[index] == '"')
					{
						text.Remove(index, 1);
						// Moves back one step so the outer loop's increment lands on the character
						// that followed the closing quote.
						index--;
						break;
					}
					index++;
				}
			}
			else if (current == '\\')
			{
				text.Remove(index, 1);
			}
		}
		string result = text.ToString();
		text.Length = 0;
		return result;
	}

	public override bool IsExtended()
	{
		return isElapsed;
	}

	public override bool IsActive()
	{
		return isActive;
	}

	public override ValueTag ValueKind()
	{
		return ValueTag.ᜃ;
	}

	/// <summary>
	/// Passes the palette to every segment in format order.
	/// </summary>
	public override void Read(ColorPalette2 palette)
	{
		IRecordWriter[] items = segments;
		for (int index = 0; index < items.Length; index++)
		{
			items[index].Read(palette);
		}
	}
}
