/*
 * Splits a format string into literal segments at each '@', where the formatted value is later
 * spliced in, and records positions for '*' and '_' directives as parallel arrays. Formatting
 * first asks the base class; only an Unformatted result is filled in here. Text values are copied
 * between the segments into one buffer, while numbers on a format with no '@' produce only an
 * optional minus sign and the first segment. FormatText and AppendSegment share the cursors tqs
 * and tqt, which FormatText resets before each use.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class CompositeFormatter : FormatBase
{
	internal CompositeFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	internal override int[] GetArgIndexes()
	{
		return tqr;
	}

	internal int TotalLength()
	{
		return tqo;
	}

	internal bool IsSingleSegment()
	{
		// Parse always stores at least one segment, so this is true exactly when no '@' appeared:
		// "a@b" gives two segments.
		return tqn.Length < 2;
	}

	protected override void Parse(char[] chars, int start, int end)
	{
		ArrayList segments = new ArrayList(3);
		ArrayList segmentIndexes = null;
		ArrayList offsets = null;
		ArrayList codes = null;
		StringBuilder current = new StringBuilder(end - start);

		while (start < end)
		{
			char ch = chars[start];
			switch (ch)
			{
				// An empty literal is stored as null, so the segment count stays one more than the
				// number of '@': "@x" gives [null, "x"].
				case '@':
					if (current.Length > 0)
					{
						segments.Add(current.ToString());
						current.Length = 0;
					}
					else
					{
						segments.Add(null);
					}
					break;
				case '[':
					// The bracketed section adds no text, and continue skips the loop's increment
					// because the returned position is used as it stands.
					start = FormatUtil.acwj(chars, start, end, null, true);
					continue;
				case '\\':
					// A backslash at the very end adds nothing.
					start++;
					if (start < end)
					{
						current.Append(chars[start]);
					}
					break;
				case '"':
					// The closing quote is passed by the loop's increment; an unclosed quote
					// copies up to the end.
					start++;
					while (start < end && chars[start] != '"')
					{
						current.Append(chars[start]);
						start++;
					}
					break;
				case '*':
				case '_':
					// The directive and the character after it are both consumed and add no text;
					// a directive as the last character is ignored.
					if (start + 1 < end)
					{
						if (segmentIndexes == null)
						{
							segmentIndexes = new ArrayList(3);
							offsets = new ArrayList(3);
							codes = new ArrayList(3);
						}
						// Records the segment and offset where the directive sits, so tqp comes
						// out in non-decreasing order, which AppendSegment relies on.
						segmentIndexes.Add(segments.Count);
						offsets.Add(current.Length);
						codes.Add(CellValueSink.acvt(ch == '*', current.Length, chars[start + 1]));
						start++;
					}
					break;
				default:
					current.Append(ch);
					break;
			}
			start++;
		}

		// The last segment is stored even when empty, matching the null rule for '@'.
		if (current.Length > 0)
		{
			segments.Add(current.ToString());
		}
		else
		{
			segments.Add(null);
		}

		tqn = new char[segments.Count][];
		tqo = 0;
		// Null segments stay null in tqn and add nothing to tqo, the total literal length.
		for (int i = 0; i < tqn.Length; i++)
		{
			string segment = (string)segments[i];
			if (segment != null)
			{
				tqn[i] = segment.ToCharArray();
				tqo += tqn[i].Length;
			}
		}

		// Without directives, tqr, tqp and tqq are not assigned here.
		if (codes == null)
		{
			return;
		}

		tqr = new int[codes.Count];
		tqp = new int[tqr.Length];
		tqq = new int[tqr.Length];
		for (int i = 0; i < tqr.Length; i++)
		{
			tqp[i] = (int)segmentIndexes[i];
			tqq[i] = (int)offsets[i];
			tqr[i] = (int)codes[i];
		}
	}

	public override CellValueSink Format(FormatArgs args, TypeCode typeCode, object value)
	{
		return FormatValue(args, typeCode, value, false);
	}

	internal CellValueSink FormatValue(FormatArgs args, TypeCode typeCode, object value, bool signOnly)
	{
		CellValueSink result = base.__n5feceb66ffc86f38d952786c(args, typeCode, value);
		if (result.acvv() != OutputKind.Unformatted)
		{
			return result;
		}

		switch (typeCode)
		{
			case TypeCode.Boolean:
				// bool.ToString gives "True" or "False", so this yields "TRUE" or "FALSE".
				FormatText(args, value.ToString().ToUpper(), result, signOnly);
				break;
			case TypeCode.Int32:
				// A boxed int must be unboxed as int before widening; casting it straight to
				// double would throw.
				FormatNumber(args, (double)(int)value, result, signOnly);
				break;
			case TypeCode.Double:
				FormatNumber(args, (double)value, result, signOnly);
				break;
			case TypeCode.DateTime:
				this.__n5feceb66ffc86f38d952786c((DateTime)value);
				FormatText(args, this.__n5feceb66ffc86f38d952786c((DateTime)value), result, signOnly);
				break;
			default:
				FormatText(args, value.ToString(), result, signOnly);
				break;
		}
		return result;
	}

	private void FormatNumber(FormatArgs args, double value, CellValueSink sink, bool signOnly)
	{
		if (IsSingleSegment())
		{
			SetSignedText(sink, value < 0d);
			return;
		}
		SetPlainText(sink, signOnly ? "" : ((FormatBase)FormatUtil.acwk().mdz()).__n5feceb66ffc86f38d952786c(args, TypeCode.Double, value).acvx());
	}

	private void FormatText(FormatArgs args, string text, CellValueSink sink, bool signOnly)
	{
		if (IsSingleSegment())
		{
			if (!signOnly)
			{
				SetPlainText(sink, text);
				return;
			}
			SetSignedText(sink, false);
			return;
		}

		if (tqr != null)
		{
			sink.acvt(tqr);
		}

		char[] textChars = text.ToCharArray();
		// Room for every literal plus one copy of the text per '@': segments ["a","b",null] with
		// "xy" give 2 + 2*2 = 6 chars, "axybxy".
		char[] buffer = new char[tqo + textChars.Length * (tqn.Length - 1)];
		tqs = 0;
		tqt = 0;
		AppendSegment(buffer, 0, sink);
		for (int i = 1; i < tqn.Length; i++)
		{
			Array.Copy(textChars, 0, buffer, tqs, textChars.Length);
			tqs += textChars.Length;
			AppendSegment(buffer, i, sink);
		}
		sink.acvt(OutputKind.Text, buffer);
	}

	private void SetPlainText(CellValueSink sink, string text)
	{
		sink.acvt((int[])null);
		sink.acvt(Color.Empty);
		sink.acvt(OutputKind.Text, text);
	}

	private void SetSignedText(CellValueSink sink, bool negative)
	{
		if (tqr != null)
		{
			sink.acvt(tqr);
			for (int i = 0; i < tqr.Length; i++)
			{
				// A prepended '-' moves every directive one place right.
				sink.acvt(i, negative ? 1 + tqq[i] : tqq[i]);
			}
		}

		char[] chars;
		if (negative)
		{
			if (tqn[0] != null)
			{
				chars = new char[tqn[0].Length + 1];
				Array.Copy(tqn[0], 0, chars, 1, tqn[0].Length);
				chars[0] = '-';
			}
			else
			{
				chars = new char[] { '-' };
			}
		}
		else
		{
			chars = tqn[0] != null ? tqn[0] : new char[0];
		}
		sink.acvt(OutputKind.Text, chars);
	}

	private void AppendSegment(char[] buffer, int segmentIndex, CellValueSink sink)
	{
		if (tqr != null)
		{
			// Directive offsets are shifted by tqs, the position where this segment starts in the
			// output.
			while (tqt < tqp.Length && tqp[tqt] == segmentIndex)
			{
				sink.acvt(tqt, tqs + tqq[tqt]);
				tqt++;
			}
		}

		char[] segment = tqn[segmentIndex];
		if (segment != null)
		{
			Array.Copy(segment, 0, buffer, tqs, segment.Length);
			tqs += segment.Length;
		}
	}

	public override OutputKind __n4e07408562bedb8b60ce05c1()
	{
		return OutputKind.Text;
	}

	public override void Configure(FormatSettings settings)
	{
	}
}
