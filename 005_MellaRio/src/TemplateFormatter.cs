/*
 * Splits a format template into literal segments at each '@' and fills every gap with a value's
 * text. Tokenize runs first and builds the segment arrays, the total literal length and three
 * parallel marker arrays: one entry per '*' or '_' and the character after it, holding its segment
 * index, its offset inside that segment and its code. FormatValue passes a value through only when
 * the base Format returns a particular kind. Strings are spliced into every gap by FormatString
 * and CopySegment, which share two cursor fields: the write position and the next marker to place.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;

internal class TemplateFormatter : CharUtil
{
	internal TemplateFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	internal override int[] Counts()
	{
		return ᜄ;
	}

	internal int TotalWidth()
	{
		return kvh;
	}

	internal bool HasSingleSegment()
	{
		return kvg.Length < 2;
	}

	/// <summary>
	/// Example: template a@b gives the segments "a" and "b" with a total length of 2. A marker's
	/// recorded index is segments.Count, which is the segment still being built, so the indexes
	/// come out in ascending order.
	/// </summary>
	protected override void Tokenize(char[] chars, int start, int end)
	{
		ArrayList segments = new ArrayList(3);
		ArrayList positions = null, offsets = null, codes = null;
		StringBuilder text = new StringBuilder(end - start);
		int pos = start;
		while(pos < end)
		{
			char ch = chars[pos];
			switch(ch)
			{
				// The opening quote is skipped here and the closing one by the increment at the
				// loop's end. An unclosed quote takes the rest of the template as literal text.
				case '"':
					pos++;
					while(pos < end && chars[pos] != '"')
					{
						text.Append(chars[pos]);
						pos++;
					}
					break;
				case '*':
				case '_':
					// A marker at the very end has no following character, so it is dropped.
					// Otherwise the following character is consumed and never becomes text.
					if(pos + 1 < end)
					{
						if(positions == null)
						{
							positions = new ArrayList(3);
							offsets = new ArrayList(3);
							codes = new ArrayList(3);
						}
						positions.Add(segments.Count);
						offsets.Add(text.Length);
						codes.Add(FormatResult8.ᜀ(chars[pos] == '*', text.Length, chars[pos + 1]));
						pos++;
					}
					break;
				case '@':
					if(text.Length > 0)
					{
						segments.Add(text.ToString());
						text.Length = 0;
					}
					else
					{
						// An empty gap still takes a slot, so the slot count is always the number
						// of '@' characters plus one.
						segments.Add(null);
					}
					break;
				case '[':
					pos = DefaultFormats.ᜀ(chars, pos, end, (StringBuilder)null, true);
					// The returned position is used as is, so the shared increment is skipped.
					continue;
				case '\\':
					pos++;
					if(pos < end)
					{
						text.Append(chars[pos]);
					}
					break;
				default:
					text.Append(chars[pos]);
					break;
			}
			pos++;
		}
		if(text.Length > 0)
		{
			segments.Add(text.ToString());
		}
		else
		{
			segments.Add(null);
		}
		kvg = new char[segments.Count][];
		kvh = 0;
		for(int index = 0; index < kvg.Length; index++)
		{
			string segment = (string)segments[index];
			if(segment != null)
			{
				kvg[index] = segment.ToCharArray();
				kvh += kvg[index].Length;
			}
		}
		if(codes == null)
		{
			return;
		}
		ᜄ = new int[codes.Count];
		kvi = new int[ᜄ.Length];
		kvj = new int[ᜄ.Length];
		for(int index = 0; index < ᜄ.Length; index++)
		{
			kvi[index] = (int) positions[index];
			kvj[index] = (int) offsets[index];
			ᜄ[index] = (int) codes[index];
		}
	}

	public override FormatResult8 Format(FormatTarget target, TypeCode typeCode, object value)
	{
		return FormatValue(target, typeCode, value, false);
	}

	internal FormatResult8 FormatValue(FormatTarget target, TypeCode typeCode, object value, bool plain)
	{
		FormatResult8 result = base.Format(target, typeCode, value);
		// Any result other than this kind is returned untouched.
		if(result.ᜉ() != ValueFormat.ᜇ)
		{
			return result;
		}
		switch(typeCode)
		{
			case TypeCode.Boolean:
				FormatString(target, value.ToString().ToUpper(), result, plain);
				break;
			case TypeCode.Int32:
				FormatNumber(target, (double) (int) value, result, plain);
				break;
			case TypeCode.Double:
				FormatNumber(target, (double) value, result, plain);
				break;
			case TypeCode.DateTime:
				ᜀ((DateTime) value);
				FormatNumber(target, ᜀ((DateTime) value), result, plain);
				break;
			default:
				FormatString(target, value.ToString(), result, plain);
				break;
		}
		return result;
	}

	private void FormatNumber(FormatTarget target, double value, FormatResult8 result, bool plain)
	{
		// Numbers are never spliced into the template. A template without '@' keeps its first
		// segment, with an optional minus sign. Any other template is replaced by the default
		// double formatting, or by empty text when plain is set.
		if(HasSingleSegment())
		{
			WriteSign(result, (value < 0d));
		}
		else
		{
			WriteText(result, (plain) ? "" : ((CharUtil)DefaultFormats.ᜁ().ᜉ()).Format(target, TypeCode.Double, (object)value).ᜇ());
		}
	}

	private void FormatString(FormatTarget target, string value, FormatResult8 result, bool plain)
	{
		if(HasSingleSegment())
		{
			if(plain)
			{
				WriteSign(result, false);
			}
			else
			{
				WriteText(result, value);
			}
			return;
		}
		if(ᜄ != null)
		{
			result.ᜀ(ᜄ);
		}
		char[] valueChars = value.ToCharArray();
		// Worked case: with literal length 2 and value "xy" in two segments, the size is 2 + 2*1 =
		// 4, giving "axyb".
		char[] buffer = new char[kvh + valueChars.Length * (kvg.Length - 1)];
		ᜅ = 0;
		ᜆ = 0;
		CopySegment(buffer, 0, result);
		for(int index = 1; index < kvg.Length; index++)
		{
			Array.Copy(valueChars, 0, buffer, ᜅ, valueChars.Length);
			ᜅ += valueChars.Length;
			CopySegment(buffer, index, result);
		}
		result.ᜀ(ValueFormat.ᜁ, buffer);
	}

	private void WriteText(FormatResult8 result, string text)
	{
		result.ᜀ((int[])null);
		result.ᜀ(Color.Empty);
		result.ᜀ(ValueFormat.ᜁ, text);
	}

	private void WriteSign(FormatResult8 result, bool negative)
	{
		if(ᜄ != null)
		{
			result.ᜀ(ᜄ);
			for(int index = 0; index < ᜄ.Length; index++)
			{
				// The '-' placed in front shifts every marker right by one, so offset 3 becomes 4.
				int offset = negative ? 1 + kvj[index] : kvj[index];
				result.ᜀ(index, offset);
			}
		}
		char[] chars;
		if(negative)
		{
			if(kvg[0] != null)
			{
				chars = new char[kvg[0].Length + 1];
				Array.Copy(kvg[0], 0, chars, 1, kvg[0].Length);
				chars[0] = '-';
			}
			else
			{
				chars = new char[1] { '-' };
			}
		}
		else
		{
			chars = (kvg[0] != null) ? kvg[0] : new char[0];
		}
		result.ᜀ(ValueFormat.ᜁ, chars);
	}

	private void CopySegment(char[] buffer, int index, FormatResult8 result)
	{
		if(ᜄ != null)
		{
			// Places every marker of this segment at the current write position plus its offset in
			// the segment. This works because the marker indexes are in ascending order.
			while(ᜆ < kvi.Length && kvi[ᜆ] == index)
			{
				result.ᜀ(ᜆ, ᜅ + kvj[ᜆ]);
				ᜆ++;
			}
		}
		char[] segment = kvg[index];
		if(segment != null)
		{
			Array.Copy(segment, 0, buffer, ᜅ, segment.Length);
			ᜅ += segment.Length;
		}
	}

	public override ValueFormat Kind()
	{
		return ValueFormat.ᜁ;
	}

	public override void Configure(FormatOptions options)
	{
	}
}
