/*
 * Compiles a date/time format pattern into an ordered list of items, then renders a DateTime
 * through them. Parse scans a normalized copy of the pattern once. It groups runs of date letters
 * into plain strings and text starting with '_' or '*' into compiled literals, and it turns
 * elapsed-time brackets, fractional seconds, AM/PM markers, five-M runs and repeated 'a' runs into
 * section objects; plain text between them becomes a section's prefix or suffix. Format reads the
 * rounding step, flags and offsets that Parse leaves, and builds text itself only when the base
 * result is still pending.
 */
using System;
using System.Collections;
using System.Text;

internal class DateTimePattern : IConditionalFormat
{
	/// <summary>
	/// Set once an elapsed-time bracket such as "[h]" is parsed.
	/// </summary>
	private bool isRooted;
	private bool hasText;
	/// <summary>
	/// Argument indices gathered from the compiled literals in pattern order; stays null when none
	/// have any.
	/// </summary>
	private int[] offsets;
	/// <summary>
	/// Added to the value before formatting so truncated output rounds; 500 unless fraction digits
	/// lower it.
	/// </summary>
	private int roundingMilliseconds;
	/// <summary>
	/// Latest value that can take the rounding step without passing DateTime.MaxValue.
	/// </summary>
	private DateTime roundingLimit;
	private PatternItem[] items;

	internal DateTimePattern(FormatContext context, string format) : base(context, format)
	{
	}

	internal override int[] Offsets
	{
		get { return offsets; }
	}

	public override bool IsRooted
	{
		get { return isRooted; }
	}

	public override bool HasText
	{
		get { return hasText; }
	}

	public override TokenKind SectionKind
	{
		get { return TokenKind.Date; }
	}

	internal override FormatBuffer Format(FormatContext2 context, DateTime value, double number, bool useRounding)
	{
		// Rounding applies only when the caller asks for it, the pattern has a nonzero step and it
		// has text.
		if (useRounding && roundingMilliseconds != 0 && HasText)
		{
			// Adding the step here would pass DateTime.MaxValue, which AddMilliseconds rejects
			// with an exception, so the value is formatted unrounded and falls back to the
			// overflow text if still pending.
			if (value.CompareTo(roundingLimit) > 0)
			{
				FormatBuffer direct = base.Format(context, value, number, useRounding);
				if (direct.ResultKind == TokenKind.Pending)
				{
					direct.Set(context.GetOverflowText());
				}
				return direct;
			}
			// With the default 500 and "ss", 07.600 seconds becomes 08.100 and prints "08".
			value = value.AddMilliseconds(roundingMilliseconds);
		}

		FormatBuffer result = base.Format(context, value, number, false);
		// A result the base already finished is returned untouched.
		if (result.ResultKind != TokenKind.Pending)
		{
			return result;
		}
		if (offsets != null)
		{
			result.Set(offsets);
		}

		StringBuilder text = new StringBuilder();
		int position = 0;
		// Items are rendered in pattern order; compiled literals are evaluated with 0 and placed
		// by AppendValue, which returns the next position, and other items get the already rounded
		// value with rounding off.
		for (int index = 0; index < items.Length; index++)
		{
			if (items[index].Kind == TokenKind.Compiled)
			{
				position = AppendValue(result, ((CompiledFormat)(object)items[index]).Evaluate(context, TypeCode.Double, 0d), text, position);
			}
			else
			{
				FormatBuffer part = ((IConditionalFormat)(object)items[index]).Format(context, value, number, false);
				text.Append(part.GetText());
			}
		}
		result.Set(TokenKind.Date, text.ToString());
		return result;
	}

	protected override void Parse(char[] chars, int start, int end)
	{
		isRooted = false;
		hasText = false;
		// Reset on every parse, since later fraction tokens only lower it.
		roundingMilliseconds = 500;
		bool inDate = false;
		bool inLiteral = false;
		ArrayList sections = new ArrayList(3);
		ArrayList indices = new ArrayList(3);
		StringBuilder buffer = new StringBuilder(end - start);
		// Scanning works on the normalized copy, so start and end are reset to span it.
		Normalize(chars, start, end, buffer);
		chars = buffer.ToString().ToCharArray();
		buffer.Length = 0;
		start = 0;
		end = chars.Length;

		int monthStart;
		int elapsedKind;
		int elapsedStart;
		int fractionStart;
		int dayEnd;

		while (start < end)
		{
			char current = chars[start];
			switch (current)
			{
				// Date letters extend the open date run, first closing any open literal.
				case 's':
				case 'y':
				case 'd':
				case 'g':
				case 'h':
				case 'm':
				case 'G':
				case 'H':
					if (inLiteral)
					{
						FlushLiteral(sections, indices, buffer);
						inLiteral = false;
					}
					inDate = true;
					buffer.Append(chars[start]);
					start++;
					break;

				case '_':
				case '*':
					if (inDate)
					{
						sections.Add(buffer.ToString());
						buffer.Length = 0;
						inDate = false;
					}
					inLiteral = true;
					buffer.Append(chars[start]);
					start++;
					// A '_' or '*' takes the following character, if any, with it, so the pair lands
					// in the same literal.
					if (start < end)
					{
						buffer.Append(chars[start]);
						start++;
					}
					break;

				case 'M':
					monthStart = start;
					start++;
					while (start < end && chars[start] == 'M')
					{
						start++;
					}
					// Exactly five M's become an EscapeToken; "MMMM" or "MMMMMM" stay as letters
					// in the date run.
					if (start - monthStart == 5)
					{
						AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new EscapeToken(Escaper, null, null));
						inDate = false;
						inLiteral = false;
					}
					else
					{
						if (inLiteral)
						{
							FlushLiteral(sections, indices, buffer);
							inLiteral = false;
						}
						inDate = true;
						for (; monthStart < start; monthStart++)
						{
							buffer.Append('M');
						}
					}
					break;

				case '[':
					// Kind by the letter after '[': 0 for hours, 1 for minutes, 2 for seconds.
					elapsedKind = -1;
					if (start + 1 < end)
					{
						switch (chars[start + 1])
						{
							case 'h':
							case 'H':
								elapsedKind = 0;
								break;
							case 'm':
							case 'M':
								elapsedKind = 1;
								break;
							case 's':
							case 'S':
								elapsedKind = 2;
								break;
						}
					}
					if (elapsedKind > -1)
					{
						isRooted = true;
						start += 2;
						elapsedStart = start;
						while (start < end && chars[start] != ']')
						{
							start++;
						}
						start++;
						// The length counts from the second character inside the bracket through
						// ']', so "[hh]" gives 2 and "[h]" gives 1.
						AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new RepeatToken(Escaper, null, null, elapsedKind, start - elapsedStart));
						inDate = false;
						inLiteral = false;
					}
					else
					{
						// A bracket not starting an elapsed token is copied through the Escaper
						// instead.
						start = Escaper.CopyEscaped(chars, start, end, buffer, false);
					}
					break;

				case '.':
					// A dot counts as a fraction marker only right after 's'.
					if (start > 0 && chars[start - 1] == 's')
					{
						start++;
						fractionStart = start;
						while (start < end && chars[start] == '0')
						{
							start++;
						}
						if (start > fractionStart)
						{
							AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new DigitToken(Escaper, null, null, start - fractionStart));
							inDate = false;
							inLiteral = false;
							// One zero gives 50 ms, two give 5, three or more turn rounding off;
							// Math.Min keeps the smallest when several fractions appear.
							switch (start - fractionStart)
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
							// start is already past the dot, so it is kept as plain text.
							buffer.Append('.');
						}
					}
					else
					{
						buffer.Append('.');
						start++;
					}
					break;

				case 'a':
				case 'A':
					if (start + 2 < chars.Length)
					{
						char next = chars[start + 1];
						if (next == 'M' || next == 'm')
						{
							// "AM/PM" becomes an AmPmFormat keeping the markers as typed; flag 128
							// records an AM/PM marker for the hour-letter pass below.
							if (chars[start + 2] == '/' && start + 4 < chars.Length
								&& (chars[start + 3] == 'p' || chars[start + 3] == 'P')
								&& (chars[start + 4] == 'm' || chars[start + 4] == 'M'))
							{
								AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new AmPmFormat(Escaper, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
								inDate = false;
								inLiteral = false;
								SetFlag((short)128, true);
								start += 5;
								break;
							}
						}
						else if (next == '/')
						{
							// The single-letter form "A/P" gives one-character markers.
							if (chars[start + 2] == 'p' || chars[start + 2] == 'P')
							{
								AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new AmPmFormat(Escaper, null, null, new string(chars, start, 1), new string(chars, start + 2, 1)));
								inDate = false;
								inLiteral = false;
								start += 3;
								SetFlag((short)128, true);
								break;
							}
						}
						else if (next == 'a' || next == 'A')
						{
							dayEnd = start + 2;
							while (dayEnd < chars.Length && (chars[dayEnd] == 'A' || chars[dayEnd] == 'a'))
							{
								dayEnd++;
							}
							// Three or more a's give an OptionalToken, its flag true for four or
							// more; "aa" falls through to CopyToken.
							if (dayEnd - start > 2)
							{
								AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new OptionalToken(Escaper, null, null, dayEnd - start > 3));
								inDate = false;
								inLiteral = false;
								start = dayEnd;
								break;
							}
						}
					}
					start = CopyToken(chars, start, chars.Length, buffer);
					break;

				case '\u4E0A':
					// Same five-character marker shape as "AM/PM", compared against the characters
					// in Markers.AmMarker and Markers.PmMarker.
					if (start + 4 < chars.Length
						&& chars[start + 1] == Markers.AmMarker[1]
						&& chars[start + 2] == '/'
						&& chars[start + 3] == Markers.PmMarker[0]
						&& chars[start + 4] == Markers.PmMarker[1])
					{
						AddSection(sections, indices, buffer, inDate, inLiteral, (DateFormatSection)new AmPmFormat(Escaper, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
						inDate = false;
						inLiteral = false;
						SetFlag((short)128, true);
						start += 5;
					}
					else
					{
						buffer.Append(chars[start]);
						start++;
					}
					break;

				default:
					// Other characters are copied without changing inDate, so they join whatever
					// run is open.
					start = CopyToken(chars, start, end, buffer);
					break;
			}
		}

		// Closes the pending buffer like AddSection, except trailing plain text becomes the last
		// section's suffix, or a lone string section if there is none.
		if (inDate)
		{
			sections.Add(buffer.ToString());
		}
		else if (inLiteral)
		{
			FlushLiteral(sections, indices, buffer);
		}
		else if (buffer.Length > 0)
		{
			if (sections.Count > 0)
			{
				((DateFormatSection)sections[sections.Count - 1]).SetSuffix(Unquote(buffer));
			}
			else
			{
				sections.Add(buffer.ToString());
			}
		}

		if (sections.Count > 0)
		{
			items = new PatternItem[sections.Count];
			for (int index = 0; index < items.Length; index++)
			{
				if (sections[index] is string)
				{
					string text = (string)sections[index];
					char[] pattern = text.ToCharArray();
					// Hour letters in date runs are unified: lower case when an AM/PM marker was
					// parsed, upper otherwise, so "HH:mm AM/PM" becomes "hh:mm".
					if (IsFlagSet((short)128))
					{
						if (CharUtil.Replace(pattern, 0, pattern.Length, 'H', 'h'))
						{
							text = new string(pattern);
						}
					}
					else if (CharUtil.Replace(pattern, 0, pattern.Length, 'h', 'H'))
					{
						text = new string(pattern);
					}
					items[index] = new LiteralText(Escaper, text, false);
					hasText = true;
				}
				else
				{
					items[index] = (PatternItem)sections[index];
					// hasText ends true when any string section exists or any Date-kind item
					// reports text.
					if (!hasText && items[index].Kind == TokenKind.Date)
					{
						hasText = ((IConditionalFormat)(object)items[index]).HasText;
					}
				}
			}
		}

		if (indices.Count > 0)
		{
			offsets = new int[indices.Count];
			for (int index = 0; index < offsets.Length; index++)
			{
				offsets[index] = (int)indices[index];
			}
		}

		if (roundingMilliseconds > 0)
		{
			// With 500, the limit is half a second before DateTime.MaxValue.
			roundingLimit = DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
		}
	}

	/// <summary>
	/// Closes the pending buffer before adding the section: a date run becomes a string section, a
	/// literal is compiled, and leftover plain text becomes the new section's prefix. The flags are
	/// passed by value, so callers reset their own.
	/// </summary>
	private void AddSection(ArrayList sections, ArrayList indices, StringBuilder buffer, bool inDate, bool inLiteral, DateFormatSection section)
	{
		if (inDate)
		{
			sections.Add(buffer.ToString());
			buffer.Length = 0;
		}
		else if (inLiteral)
		{
			FlushLiteral(sections, indices, buffer);
		}
		else if (buffer.Length > 0)
		{
			section.SetPrefix(Unquote(buffer));
		}
		sections.Add(section);
	}

	/// <summary>
	/// Indices are appended in literal order, which is the order Offsets exposes.
	/// </summary>
	private void FlushLiteral(ArrayList sections, ArrayList indices, StringBuilder buffer)
	{
		CompiledFormat compiled = new CompiledFormat(Escaper, buffer.ToString());
		buffer.Length = 0;
		sections.Add(compiled);
		int[] arguments = compiled.ArgumentIndices;
		for (int index = 0; index < arguments.Length; index++)
		{
			int argument = arguments[index];
			indices.Add(argument);
		}
	}

	/// <summary>
	/// Strips double quotes while keeping the quoted text, and drops each backslash while skipping
	/// the character after it, so `"x"y` gives `xy` and `a\"b` gives `a"b`. An unclosed quote keeps
	/// the rest; the buffer is cleared afterward.
	/// </summary>
	private string Unquote(StringBuilder buffer)
	{
		for (int index = 0; index < buffer.Length; index++)
		{
			char current = buffer[index];
			if (current == '"')
			{
				buffer.Remove(index, 1);
				for (; index < buffer.Length; index++)
				{
					if (buffer[index] == '"')
					{
						buffer.Remove(index, 1);
						index--;
						break;
					}
				}
			}
			else if (current == '\\')
			{
				buffer.Remove(index, 1);
			}
		}
		string result = buffer.ToString();
		buffer.Length = 0;
		return result;
	}

	/// <summary>
	/// Passes the settings on to every parsed item in order.
	/// </summary>
	public override void Apply(FormatSettings settings)
	{
		foreach (PatternItem item in items)
		{
			item.Prepare(settings);
		}
	}
}
