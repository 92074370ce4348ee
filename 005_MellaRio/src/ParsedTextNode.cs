/*
 * Formats a date/time value using a custom pattern that is split into pieces. The parse override
 * scans the pattern once and divides it into parts: plain date-letter runs, literal runs handled
 * by a TemplateSplitter, and special tokens such as AM/PM pairs, bracketed durations and
 * fractional seconds. While scanning, it also sets the flags, argument indexes and rounding amount
 * that formatting later reads. The format override may first round the value by that amount. It
 * then formats each part in order and joins the outputs into a single string result.
 */
using System;
using System.Collections;
using System.Text;

internal class ParsedTextNode : MarkupNode
{
	internal ParsedTextNode(FormatContext2 context, string format) : base(context, format)
	{
	}

	internal override int[] Widths() => ajgq;

	internal override FormatResult6 __n5feceb66ffc86f38d952786c(FormatOptions options, DateTime value, double number, bool round)
	{
		FormatResult6 result;
		// Rounding is applied only when asked for, when a nonzero amount remains after parsing,
		// and when the parts report date content. For example, with "ss" the amount is 500 ms, so
		// 12:00:00.6 becomes 12:00:01.1 and prints as 01.
		if (round && ajgr != 0 && __n5feceb66ffc86f38d952786c())
		{
			// If adding the amount would pass DateTime.MaxValue, the base formatter gets the round
			// flag itself. This path returns without assembling any parts.
			if (value.CompareTo(this.ajgs) > 0)
			{
				result = base.__n5feceb66ffc86f38d952786c(options, value, number, round);
				if (result.aeug() == (ValueKind3)7)
					result.aeue(options.anlj());
				return result;
			}
			value = value.AddMilliseconds(this.ajgr);
		}

		// Rounding has already been applied above, so the base is called with round false to keep
		// it from rounding a second time.
		result = base.__n5feceb66ffc86f38d952786c(options, value, number, false);
		if (result.aeug() != (ValueKind3)7)
			return result;

		// The argument indexes stay null when the pattern produced no literal splitters.
		if (ajgq != null)
			result.aeue(ajgq);

		StringBuilder stringBuilder = new StringBuilder();
		int num = 0;
		for (int i = 0; i < ajgn.Length; i++)
		{
			if (ajgn[i].__nf5ca38f748a1d6eaf726b8a4() == (ValueKind3)1)
			{
				TemplateSplitter splitter = (TemplateSplitter)this.ajgn[i];
				// The overload receives the running counter and hands back its new value. That
				// value carries into the next splitter, so splitters must be visited in pattern
				// order.
				num = this.__n5feceb66ffc86f38d952786c(result, splitter.__n5feceb66ffc86f38d952786c(options, TypeCode.Double, 0d), stringBuilder, num);
			}
			else
			{
				FormatResult6 partResult = ((MarkupNode)ajgn[i]).__n5feceb66ffc86f38d952786c(options, value, number, false);
				stringBuilder.Append(partResult.aeuh());
			}
		}

		result.aeue((ValueKind3)3, stringBuilder.ToString());
		return result;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
	{
		this.ajgo = false;
		this.ajgp = false;
		// The default of 500 ms rounds to whole seconds. A fractional-seconds token lowers it to
		// 50, 5 or 0.
		this.ajgr = 500;
		bool hasDatePattern = false;
		bool hasLiteral = false;
		ArrayList parts = new ArrayList(3);
		ArrayList indexes = new ArrayList(3);
		StringBuilder stringBuilder = new StringBuilder(end - start);
		// The scan works on the rewritten text from gdk, not on the raw span, so the positions are
		// reset to cover that copy.
		this.gdk(chars, start, end, stringBuilder);
		chars = stringBuilder.ToString().ToCharArray();
		stringBuilder.Length = 0;
		start = 0;
		end = chars.Length;
		while (start < end)
		{
			char c = chars[start];
			if (c == 'a' || c == 'A')
			{
				if (start + 2 < chars.Length)
				{
					char next = chars[start + 1];
					if (next == '/')
					{
						if (chars[start + 2] == 'p' || chars[start + 2] == 'P')
						{
							// A single-letter pair like "a/p" becomes a PairedTag of one character
							// per side. Flag 128 is set, and it later decides how h/H letters are
							// passed to BaseFormatter.
							this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new PairedTag(this.gcv, null, null, new string(chars, start, 1), new string(chars, start + 2, 1)));
							hasDatePattern = false;
							hasLiteral = false;
							start += 3;
							this.__n5feceb66ffc86f38d952786c((short)128, true);
							continue;
						}
					}
					else if (next == 'M' || next == 'm')
					{
						if (chars[start + 2] == '/' && start + 4 < chars.Length
							&& (chars[start + 3] == 'p' || chars[start + 3] == 'P')
							&& (chars[start + 4] == 'm' || chars[start + 4] == 'M'))
						{
							this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new PairedTag(this.gcv, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
							hasDatePattern = false;
							hasLiteral = false;
							this.__n5feceb66ffc86f38d952786c((short)128, true);
							start += 5;
							continue;
						}
					}
					else if (next == 'a' || next == 'A')
					{
						int stop = start + 2;
						while (stop < chars.Length && (chars[stop] == 'a' || chars[stop] == 'A'))
						{
							stop++;
						}
						// Only runs of three or more 'a' letters form a DelimiterTag, and its flag
						// is true for four or more. A run of exactly two falls through to gcx.
						if (stop - start > 2)
						{
							this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new DelimiterTag(this.gcv, null, null, stop - start > 3));
							hasDatePattern = false;
							hasLiteral = false;
							start = stop;
							continue;
						}
					}
				}
				start = this.gcx(chars, start, chars.Length, stringBuilder);
			}
			else if (c == 'd' || c == 'g' || c == 'h' || c == 'm' || c == 's' || c == 'y' || c == 'G' || c == 'H')
			{
				if (hasLiteral)
				{
					this.FlushSplitter(parts, indexes, stringBuilder);
					hasLiteral = false;
				}
				hasDatePattern = true;
				stringBuilder.Append(chars[start]);
				start++;
			}
			else if (c == 'M')
			{
				int first = start;
				start++;
				while (start < end && chars[start] == 'M')
				{
					start++;
				}
				// Exactly five consecutive 'M' letters become a NewlineToken. Any other count
				// stays in the date pattern as that many 'M' letters.
				if (start - first == 5)
				{
					this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new NewlineToken(this.gcv, null, null));
					hasDatePattern = false;
					hasLiteral = false;
				}
				else
				{
					if (hasLiteral)
					{
						this.FlushSplitter(parts, indexes, stringBuilder);
						hasLiteral = false;
					}
					hasDatePattern = true;
					stringBuilder.Append('M', start - first);
				}
			}
			else if (c == '.')
			{
				// Fraction digits are recognised only directly after 's'. For "ss.00", two zeros
				// give SpanToken(2) and the rounding amount is cut to 5 ms.
				if (start > 0 && chars[start - 1] == 's')
				{
					start++;
					int digitsStart = start;
					while (start < end && chars[start] == '0')
					{
						start++;
					}
					int digits = start - digitsStart;
					if (digits > 0)
					{
						this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new SpanToken(this.gcv, null, null, digits));
						hasDatePattern = false;
						hasLiteral = false;
						if (digits == 1)
							this.ajgr = Math.Min(50, this.ajgr);
						else if (digits == 2)
							this.ajgr = Math.Min(5, this.ajgr);
						else
							this.ajgr = 0;
					}
					else
					{
						// The index has already moved past the dot, so appending it here without
						// advancing keeps the position correct.
						stringBuilder.Append('.');
					}
				}
				else
				{
					stringBuilder.Append('.');
					start++;
				}
			}
			else if (c == '*' || c == '_')
			{
				// '*' and '_' consume two characters, the marker and the one that follows if any,
				// ending any pending date pattern.
				if (hasDatePattern)
				{
					parts.Add(stringBuilder.ToString());
					stringBuilder.Length = 0;
					hasDatePattern = false;
				}
				hasLiteral = true;
				stringBuilder.Append(chars[start++]);
				if (start < end)
				{
					stringBuilder.Append(chars[start++]);
				}
			}
			else if (c == '[')
			{
				// Values 0, 1 and 2 stand for hours, minutes and seconds. The letter case is
				// ignored.
				int unit = -1;
				if (start + 1 < end)
				{
					char unitChar = chars[start + 1];
					if (unitChar == 'h' || unitChar == 'H')
						unit = 0;
					else if (unitChar == 'm' || unitChar == 'M')
						unit = 1;
					else if (unitChar == 's' || unitChar == 'S')
						unit = 2;
				}
				if (unit > -1)
				{
					this.ajgo = true;
					start += 2;
					int unitStart = start;
					while (start < end && chars[start] != ']')
					{
						start++;
					}
					// The length is counted from the letter after the unit letter up to and
					// including ']'. For "[hh]" the result is 2, which equals the number of
					// letters inside the brackets.
					start++;
					this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new DurationToken(this.gcv, null, null, unit, start - unitStart));
					hasDatePattern = false;
					hasLiteral = false;
				}
				else
				{
					start = this.gcv.aeuu(chars, start, end, stringBuilder, false);
				}
			}
			else if (c == '\u4E0A')
			{
				// The sequence recognised is two characters that must match TagChars, a slash,
				// then two more matching characters. It is handled the same way as "am/pm",
				// including setting flag 128.
				if (start + 4 < chars.Length
					&& chars[start + 1] == TagChars.lzu[1]
					&& chars[start + 2] == '/'
					&& chars[start + 3] == TagChars.lzv[0]
					&& chars[start + 4] == TagChars.lzv[1])
				{
					this.AddToken(parts, indexes, stringBuilder, hasDatePattern, hasLiteral, new PairedTag(this.gcv, null, null, new string(chars, start, 2), new string(chars, start + 3, 2)));
					hasDatePattern = false;
					hasLiteral = false;
					this.__n5feceb66ffc86f38d952786c((short)128, true);
					start += 5;
				}
				else
				{
					stringBuilder.Append(chars[start]);
					start++;
				}
			}
			else
			{
				start = this.gcx(chars, start, end, stringBuilder);
			}
		}

		// Leftover buffer content is flushed by the same rules AddToken uses. The one difference
		// is that plain text with no pending pattern or literal is attached to the previous token
		// through gdp instead of being given to a new one.
		if (hasDatePattern)
		{
			parts.Add(stringBuilder.ToString());
		}
		else if (hasLiteral)
		{
			this.FlushSplitter(parts, indexes, stringBuilder);
			hasLiteral = false;
		}
		else if (stringBuilder.Length > 0)
		{
			if (parts.Count > 0)
				((TokenSink)parts[parts.Count - 1]).gdp(this.StripQuotes(stringBuilder));
			else
				parts.Add(stringBuilder.ToString());
		}

		if (parts.Count > 0)
		{
			this.ajgn = new ContentPart[parts.Count];
			for (int i = 0; i < this.ajgn.Length; i++)
			{
				if (parts[i] is string)
				{
					string pattern = (string)parts[i];
					char[] patternChars = pattern.ToCharArray();
					bool changed;
					// When an AM/PM tag set flag 128, the 'H','h' argument order is used,
					// otherwise 'h','H'. A new string is built only if the call reports a change.
					if (this.__n5feceb66ffc86f38d952786c((short)128))
						changed = BaseFormatter.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'H', 'h');
					else
						changed = BaseFormatter.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'h', 'H');
					if (changed)
						pattern = new string(patternChars);
					this.ajgn[i] = new NamedPart(this.gcv, pattern, false);
					// Any plain pattern part marks the node as having date content. Without one,
					// the value is taken from the first nested node of kind 3 that has it set.
					this.ajgp = true;
				}
				else
				{
					this.ajgn[i] = (ContentPart)parts[i];
					if (!this.ajgp && this.ajgn[i].__nf5ca38f748a1d6eaf726b8a4() == (ValueKind3)3)
						this.ajgp = ((MarkupNode)this.ajgn[i]).__n5feceb66ffc86f38d952786c();
				}
			}
		}

		if (indexes.Count > 0)
		{
			this.ajgq = new int[indexes.Count];
			for (int i = 0; i < this.ajgq.Length; i++)
			{
				this.ajgq[i] = (int)indexes[i];
			}
		}

		// The cutoff is kept so that formatting can tell when adding the rounding amount would
		// overflow DateTime.
		if (this.ajgr > 0)
			this.ajgs = DateTime.MaxValue.AddMilliseconds(-this.ajgr);
	}

	/// <summary>
	/// Whatever is pending in the buffer is closed off before the token is added. A date pattern
	/// becomes a string part, a literal becomes a splitter, and other text is unquoted and given to
	/// the token itself.
	/// </summary>
	private void AddToken(ArrayList parts, ArrayList indexes, StringBuilder buffer, bool hasDatePattern, bool hasLiteral, TokenSink token)
	{
		if (hasDatePattern)
		{
			parts.Add(buffer.ToString());
			buffer.Length = 0;
		}
		else if (hasLiteral)
		{
			this.FlushSplitter(parts, indexes, buffer);
		}
		else if (buffer.Length > 0)
		{
			token.__n5feceb66ffc86f38d952786c(this.StripQuotes(buffer));
		}
		parts.Add(token);
	}

	/// <summary>
	/// Argument indexes from every splitter accumulate in pattern order. They are what Widths()
	/// later returns.
	/// </summary>
	private void FlushSplitter(ArrayList parts, ArrayList indexes, StringBuilder buffer)
	{
		TemplateSplitter item = new TemplateSplitter(this.gcv, buffer.ToString());
		buffer.Length = 0;
		parts.Add(item);
		int[] indexArray = item.ArgumentIndexes();
		for (int i = 0; i < indexArray.Length; i++)
		{
			int num = indexArray[i];
			indexes.Add(num);
		}
	}

	/// <summary>
	/// Removes double quotes but keeps the text between them exactly as written. A backslash is
	/// removed and the character after it is kept, because the index still advances past it. For
	/// example, "ab"\c becomes abc. An unclosed quote only loses its opening mark.
	/// </summary>
	private string StripQuotes(StringBuilder buffer)
	{
		int i = 0;
		while (i < buffer.Length)
		{
			char c = buffer[i];
			if (c == '"')
			{
				buffer.Remove(i, 1);
				while (i < buffer.Length && buffer[i] != '"')
				{
					i++;
				}
				if (i < buffer.Length)
					buffer.Remove(i, 1);
				continue;
			}
			if (c == '\\')
			{
				buffer.Remove(i, 1);
			}
			i++;
		}
		string text = buffer.ToString();
		buffer.Length = 0;
		return text;
	}

	/// <summary>
	/// Becomes true once a bracketed [h], [m] or [s] duration has been parsed.
	/// </summary>
	public override bool IsDeferred() => ajgo;

	public override bool __n5feceb66ffc86f38d952786c() => ajgp;

	public override ValueKind3 __n4e07408562bedb8b60ce05c1() => (ValueKind3)3;

	/// <summary>
	/// Parts are visited in the order they were parsed.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(ContentVisitor visitor)
	{
		ContentPart[] array = ajgn;
		for (int i = 0; i < array.Length; i++)
		{
			ContentPart part = array[i];
			part.__n6f4b6612125fb3a0daecd279(visitor);
		}
	}
}
