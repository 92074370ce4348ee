/*
 * Compiles a fraction number format (optional whole part, numerator, slash, denominator) into
 * child format nodes and renders doubles as fractions through a CellValueSink. The parse override
 * first scans the normalized format to find where the whole part ends, where the slash is and
 * whether '?' padding applies, then builds the whole (hws), numerator (hwu) and denominator (hwv)
 * nodes plus hwt for values with no fraction. The field hwy is shared by rounding and rendering:
 * positive means a fixed denominator, negative means minus the number of denominator placeholders.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberFormatter : FormatNode
{
	internal NumberFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// hww is filled at the end of parsing from the record indexes of non-contiguous child nodes,
	/// and is left unassigned there when none were collected.
	/// </summary>
	internal override int[] GetRecordIndexes()
	{
		return hww;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
	{
		// The raw range is normalized by hwq into a fresh array, and every later pass indexes that
		// copy from zero.
		StringBuilder builder = new StringBuilder(end - start);
		hwq(format, start, end, builder);
		format = builder.ToString().ToCharArray();
		start = 0;
		end = format.Length;
		builder.Length = 0;
		// wholeEnd marks the end of a digit run followed by a later run, which makes that first
		// run the whole part.
		int wholeEnd = -1;
		int slashIndex = -1;
		int digitEnd = -1;
		bool numeratorPadded = false;
		bool denominatorPadded = false;
		bool questionFirst = false;
		while (start < end)
		{
			char ch = format[start];
			if (ch == '#' || ch == '0')
			{
				// A placeholder after a gap closes the earlier run as the whole part: in "# ?/?"
				// the '#' sets digitEnd to 1, and the '?' at index 2 then sets wholeEnd to 1.
				if (digitEnd > 0 && digitEnd < start)
				{
					wholeEnd = digitEnd;
					numeratorPadded = false;
				}
				start++;
				digitEnd = start;
			}
			else if (ch == '/')
			{
				slashIndex = start;
				if (wholeEnd < 0)
				{
					numeratorPadded = false;
					start = end;
				}
				else if (numeratorPadded)
				{
					denominatorPadded = true;
					start = end;
				}
				else
				{
					start++;
					digitEnd = -1;
					// questionFirst stays true only if a '?' comes before any '#' or '0' in the
					// denominator; in that case the numerator is treated as padded as well.
					questionFirst = true;
					while (start < end)
					{
						char next = format[start];
						if (next == '#' || next == '0')
						{
							start++;
							digitEnd = start;
							if (!denominatorPadded)
							{
								questionFirst = false;
							}
						}
						else if (next == '?')
						{
							denominatorPadded = true;
							start++;
							digitEnd = start;
						}
						else if (digitEnd <= -1)
						{
							start = FormatBase.emo(format, start, end);
						}
						else if (next > '0' && next <= '9')
						{
							start++;
							digitEnd = start;
						}
						else
						{
							start = end;
						}
					}
					if (denominatorPadded && questionFirst)
					{
						numeratorPadded = true;
					}
				}
			}
			else if (ch == '?')
			{
				if (digitEnd > 0 && digitEnd < start)
				{
					wholeEnd = digitEnd;
				}
				numeratorPadded = true;
				start++;
				digitEnd = start;
			}
			else
			{
				start = FormatBase.emo(format, start, end);
			}
		}

		// Second pass over the whole part. A '#' after the first '0' is written as '0'. Gaps, '?',
		// '*' and '_' mark the part as non-contiguous.
		bool contiguous = true;
		bool hasZero = false;
		StringBuilder padded = null;
		bool paddedContiguous = true;
		ArrayList indexes = new ArrayList();
		digitEnd = -1;
		start = 0;
		if (wholeEnd > -1)
		{
			builder.Length = 0;
			while (start < wholeEnd)
			{
				char ch = format[start];
				if (ch == '?')
				{
					builder.Append('?');
					contiguous = false;
					digitEnd = start + 1;
					start++;
				}
				else if (ch == '[')
				{
					start = FormatUtil.acwj(format, start, end, builder, false);
				}
				else if (ch == '*' || ch == '_')
				{
					contiguous = false;
					builder.Append(format[start]);
					start++;
					if (start < end)
					{
						builder.Append(format[start]);
						start++;
					}
				}
				else if (ch == '#')
				{
					if (digitEnd > -1 && digitEnd < start)
					{
						contiguous = false;
					}
					builder.Append(hasZero ? '0' : '#');
					digitEnd = start + 1;
					start++;
				}
				else if (ch == '0')
				{
					if (digitEnd > -1 && digitEnd < start)
					{
						contiguous = false;
					}
					hasZero = true;
					builder.Append('0');
					digitEnd = start + 1;
					start++;
				}
				else
				{
					start = emn(format, start, end, builder);
				}
			}
			// padded copies the whole part, then gets one space for each later fraction
			// placeholder. It lets a value with no fraction keep the width of one that has a
			// fraction.
			if (denominatorPadded)
			{
				padded = new StringBuilder(format.Length);
				padded.Append(builder.ToString());
				if (!hasZero)
				{
					padded[wholeEnd - 1] = '0';
				}
				padded.Append(' ');
				paddedContiguous = contiguous;
			}
			else if (!hasZero)
			{
				// Replaces the last character with '0', so a zero whole part still prints a digit.
				builder[wholeEnd - 1] = '0';
			}
			if (contiguous)
			{
				hws = new ScientificFormatter(eml, builder.ToString());
			}
			else
			{
				LiteralNode wholeNode = new LiteralNode(eml, builder.ToString());
				AppendIndexes(wholeNode.GetRecordIndexes(), indexes);
				hws = wholeNode;
				hwx = wholeNode.GetRecordIndexes();
			}
		}

		contiguous = true;
		hasZero = false;
		builder.Length = 0;
		digitEnd = -1;
		// Numerator pass, resuming at wholeEnd, or at 0 when there is no whole part.
		while (start < slashIndex)
		{
			char ch = format[start];
			if (ch == '?')
			{
				builder.Append('?');
				contiguous = false;
				if (numeratorPadded)
				{
					padded.Append(' ');
				}
				digitEnd = builder.Length;
				start++;
			}
			else if (ch == '[')
			{
				start = FormatUtil.acwj(format, start, end, builder, false);
			}
			else if (ch == '*' || ch == '_')
			{
				contiguous = false;
				builder.Append(format[start]);
				if (numeratorPadded)
				{
					paddedContiguous = false;
					padded.Append(format[start]);
				}
				start++;
				if (start < end)
				{
					builder.Append(format[start]);
					if (numeratorPadded)
					{
						padded.Append(format[start]);
					}
					start++;
				}
			}
			else if (ch == '#')
			{
				if (hasZero)
				{
					builder.Append('0');
				}
				else
				{
					// '#' before any '0' is dropped, and its insertion point is stored as the
					// negative value -length-2. Example: "##" stores -2 and later inserts '0' at
					// index 0.
					digitEnd = -builder.Length - 2;
				}
				start++;
			}
			else if (ch == '0')
			{
				hasZero = true;
				builder.Append('0');
				if (numeratorPadded)
				{
					paddedContiguous = false;
					padded.Append(RecordTableEnumerator.b("", 17));
				}
				start++;
			}
			else
			{
				if (numeratorPadded)
				{
					paddedContiguous = false;
					AppendSpacing(format, start, end, padded);
				}
				start = emn(format, start, end, builder);
			}
		}
		// With no '0' present, one digit is forced: a trailing '?' is overwritten, or a '0' is
		// inserted where the first dropped '#' stood.
		if (!hasZero)
		{
			if (digitEnd > 0)
			{
				builder[digitEnd - 1] = '0';
			}
			else if (digitEnd < -1)
			{
				builder.Insert(-digitEnd - 2, '0');
			}
		}
		if (contiguous)
		{
			hwu = new ScientificFormatter(eml, builder.ToString());
		}
		else
		{
			LiteralNode numeratorNode = new LiteralNode(eml, builder.ToString());
			AppendIndexes(numeratorNode.GetRecordIndexes(), indexes);
			hwu = numeratorNode;
		}
		if (numeratorPadded)
		{
			padded.Append(RecordTableEnumerator.b("", 17));
		}

		contiguous = true;
		hasZero = false;
		builder.Length = 0;
		digitEnd = -1;
		hwy = 0;
		int digitCount = 0;
		// Skips the slash itself. hwy is rebuilt from any fixed digits in the denominator.
		start++;
		while (start < end)
		{
			char ch = format[start];
			if (ch == '?')
			{
				// A placeholder after a gap in the denominator does not add a digit; it appends
				// text from RecordTableEnumerator.b instead.
				if (digitEnd > -1 && digitEnd < start)
				{
					builder.Append(RecordTableEnumerator.b("", 17));
				}
				else
				{
					builder.Append('?');
					digitCount++;
					contiguous = false;
					if (denominatorPadded)
					{
						padded.Append(' ');
					}
					digitEnd = start + 1;
				}
				start++;
			}
			else if (ch == '[')
			{
				start = FormatUtil.acwj(format, start, end, builder, false);
			}
			else if (ch == '*' || ch == '_')
			{
				contiguous = false;
				builder.Append(format[start]);
				if (denominatorPadded)
				{
					paddedContiguous = false;
					padded.Append(format[start]);
				}
				start++;
				if (start < end)
				{
					builder.Append(format[start]);
					if (denominatorPadded)
					{
						padded.Append(format[start]);
					}
					start++;
				}
			}
			else if (ch == '#')
			{
				if (digitEnd > -1 && digitEnd < start)
				{
					builder.Append(RecordTableEnumerator.b("", 17));
				}
				else
				{
					builder.Append(hasZero ? '0' : '#');
					digitCount++;
					digitEnd = start + 1;
				}
				start++;
			}
			else if (ch == '0')
			{
				if (digitEnd > -1 && digitEnd < start)
				{
					builder.Append(RecordTableEnumerator.b("", 17));
				}
				else
				{
					hasZero = true;
					builder.Append('0');
					digitCount++;
					// A '0' after fixed digits scales the denominator: "/10" gives 1 and then 10.
					if (hwy > 0)
					{
						hwy *= 10;
					}
					digitEnd = start + 1;
				}
				if (denominatorPadded)
				{
					paddedContiguous = false;
					padded.Append(RecordTableEnumerator.b("", 17));
				}
				start++;
			}
			else if ((digitEnd < 0 || digitEnd == start) && ch > '0' && ch <= '9')
			{
				// Digits 1 to 9 build a fixed denominator, so "/16" sets hwy to 1 and then 16.
				if (hwy > 0)
				{
					hwy = hwy * 10 + (ch - '0');
				}
				else
				{
					hwy = ch - '0';
				}
				builder.Append(ch);
				digitEnd = start + 1;
				start++;
			}
			else
			{
				if (denominatorPadded && digitEnd > -1)
				{
					paddedContiguous = false;
					AppendSpacing(format, start, end, padded);
				}
				start = emn(format, start, end, builder);
			}
		}

		if (hwy != 0)
		{
			hwv = new CompositeFormatter(eml, builder.ToString());
		}
		else
		{
			hwv = CreateSectionNode(contiguous, builder, indexes);
		}
		// With no fixed denominator, hwy holds minus the placeholder count. "??" gives -2, so
		// FindDenominator searches denominators below 100.
		if (hwy == 0)
		{
			hwy = -digitCount;
		}
		if (indexes.Count > 0)
		{
			hww = new int[indexes.Count];
			for (int i = 0; i < hww.Length; i++)
			{
				hww[i] = (int)indexes[i];
			}
		}
		// hwt is the padded node when the denominator has '?', and otherwise the whole-part node
		// itself.
		if (denominatorPadded)
		{
			if (paddedContiguous)
			{
				hwt = new ScientificFormatter(eml, padded.ToString());
			}
			else
			{
				LiteralNode paddedNode = new LiteralNode(eml, padded.ToString());
				hwx = paddedNode.GetRecordIndexes();
				hwt = paddedNode;
			}
		}
		else if (hws != null)
		{
			hwt = hws;
		}
	}

	/// <summary>
	/// Writes literals as '_' followed by the character, which in number-format syntax reserves
	/// that character's width. Quoted text gets one pair per character, and a backslash escape
	/// gives one pair for the escaped character.
	/// </summary>
	private void AppendSpacing(char[] format, int index, int end, StringBuilder target)
	{
		char ch = format[index];
		if (ch == '"')
		{
			index++;
			while (index < end && format[index] != '"')
			{
				target.Append('_');
				target.Append(format[index]);
				index++;
			}
		}
		else if (ch == '\\')
		{
			target.Append('_');
			index++;
			if (index < end)
			{
				target.Append(format[index]);
			}
		}
		else
		{
			target.Append('_');
			target.Append(ch);
		}
	}

	/// <summary>
	/// Clears the shared builder after use, so the caller can reuse it.
	/// </summary>
	private FormatNode CreateSectionNode(bool contiguous, StringBuilder builder, ArrayList indexes)
	{
		FormatNode result;
		if (contiguous)
		{
			result = new ScientificFormatter(eml, builder.ToString());
		}
		else
		{
			FormatBranchNode branch = new FormatBranchNode(eml, builder.ToString());
			AppendIndexes(branch.GetRecordIndexes(), indexes);
			result = branch;
		}
		builder.Length = 0;
		return result;
	}

	/// <summary>
	/// A null source adds nothing; every other value is boxed into the list.
	/// </summary>
	private void AppendIndexes(int[] source, ArrayList target)
	{
		if (source == null)
		{
			return;
		}
		for (int i = 0; i < source.Length; i++)
		{
			target.Add(source[i]);
		}
	}

	/// <summary>
	/// Rounds to the nearest fraction the format can show. With hwy=4, 2.3 becomes floor(9.2+0.5)/4
	/// = 2.25. The sign is removed first and restored afterwards, so negative values round the same
	/// way as positive ones.
	/// </summary>
	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = value < 0.0;
		if (negative)
		{
			value = -value;
		}
		int denominator;
		if (hwy > 0)
		{
			denominator = hwy;
		}
		else
		{
			denominator = FindDenominator(value - Math.Floor(value));
		}
		value = Math.Floor(value * denominator + 0.5) / denominator;
		if (negative)
		{
			return -value;
		}
		return value;
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatArgs args, double value, CellValueSink sink)
	{
		StringBuilder builder = new StringBuilder();
		bool negative = value < 0.0;
		if (negative)
		{
			value = -value;
		}
		double whole = Math.Floor(value);
		// With a whole-part node, only the fractional part is formatted, and a zero fraction
		// prints just the whole number.
		if (hws != null)
		{
			value -= whole;
			if (value == 0.0)
			{
				WriteWholeNumber(args, negative ? -whole : whole, sink, builder);
				return;
			}
		}
		double numerator;
		int denominator;
		if (hwy > 0)
		{
			numerator = value * hwy;
			// A scaled numerator of 32767.5 or more is not printed as a fraction; args.alld() is
			// emitted instead.
			if (numerator >= 32767.5)
			{
				sink.acvt(args.alld());
				return;
			}
			if (hws != null)
			{
				int rounded = (int)(numerator + 0.5);
				if (rounded == 0)
				{
					WriteWholeNumber(args, negative ? -whole : whole, sink, builder);
					return;
				}
				// A numerator that rounds up to the denominator carries into the whole part. With
				// hwy=8, 3.98 gives 7.84, which rounds to 8, so 4 is written.
				if (rounded == hwy)
				{
					WriteWholeNumber(args, negative ? -whole - 1.0 : whole + 1.0, sink, builder);
					return;
				}
			}
			denominator = hwy;
		}
		else
		{
			if (value == 0.0)
			{
				numerator = 0.0;
				denominator = 1;
			}
			else
			{
				// Without a whole node, the numerator covers the full value, giving improper
				// fractions. For 1.5 with hwy=-1, the denominator is 2 and the numerator is 3, so
				// the output is "3/2".
				denominator = FindDenominator(hws != null ? value : value - whole);
				numerator = value * denominator;
			}
			int rounded = (int)(numerator + 0.5);
			if (rounded == 0)
			{
				if (hws != null)
				{
					WriteWholeNumber(args, negative ? -whole : whole, sink, builder);
					return;
				}
				// Without a whole node, a numerator that rounds to zero is shown over denominator
				// 1.
				denominator = 1;
			}
			else if (rounded == denominator)
			{
				if (hws != null)
				{
					WriteWholeNumber(args, negative ? -whole - 1.0 : whole + 1.0, sink, builder);
					return;
				}
				numerator = 1.0;
				denominator = 1;
			}
		}
		int position = 0;
		if (hww != null)
		{
			sink.acvt(hww);
		}
		// The sign goes before the whole part, and is then cleared so the numerator prints
		// unsigned. Without a whole part, the sign is carried on the numerator value.
		if (hws != null)
		{
			if (negative)
			{
				builder.Append('-');
			}
			position = __n5feceb66ffc86f38d952786c(sink, ((FormatBase)hws).__n5feceb66ffc86f38d952786c(args, TypeCode.Double, whole), builder, 0);
			negative = false;
		}
		// Each piece is appended to the shared builder while the running position is threaded
		// through, and the text is sent to the sink once at the end.
		position = __n5feceb66ffc86f38d952786c(sink, ((FormatBase)hwu).__n5feceb66ffc86f38d952786c(args, TypeCode.Double, negative ? -numerator : numerator), builder, position);
		builder.Append('/');
		if (hwv != null)
		{
			position = __n5feceb66ffc86f38d952786c(sink, hwv.__n5feceb66ffc86f38d952786c(args, TypeCode.Int32, denominator), builder, position);
		}
		sink.acvt(OutputKind.Text, builder.ToString().ToCharArray());
	}

	/// <summary>
	/// Uses hwt and its indexes hwx. When the format has '?' padding, the whole number keeps the
	/// width of a fraction.
	/// </summary>
	private void WriteWholeNumber(FormatArgs args, double value, CellValueSink sink, StringBuilder builder)
	{
		sink.acvt(hwx);
		__n5feceb66ffc86f38d952786c(sink, ((FormatBase)hwt).__n5feceb66ffc86f38d952786c(args, TypeCode.Double, value), builder, 0);
		sink.acvt(OutputKind.Text, builder.ToString().ToCharArray());
	}

	/// <summary>
	/// Tries each denominator from 2 to one below 10^-hwy. The error is the distance from
	/// fraction*d to the nearest integer. Strict comparison keeps the smallest denominator on a
	/// tie. For 0.333 with limit 10, 3 wins. When the limit is 2 or less, the result is 2.
	/// </summary>
	private int FindDenominator(double fraction)
	{
		int limit = (int)Math.Pow(10.0, -hwy);
		int best = 2;
		double bestError = 1.0;
		for (int denominator = 2; denominator < limit; denominator++)
		{
			double error = fraction * denominator;
			error -= Math.Floor(error);
			if (!(error < 0.5))
			{
				error = 1.0 - error;
			}
			if (error < bestError)
			{
				bestError = error;
				best = denominator;
			}
		}
		return best;
	}

	/// <summary>
	/// Settings are passed to the numerator and denominator nodes only.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(FormatSettings settings)
	{
		hwu.__n6b51d431df5d7f141cbececc(settings);
		hwv.__n6b51d431df5d7f141cbececc(settings);
	}
}
