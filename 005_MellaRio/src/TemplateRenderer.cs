/*
 * Formats a value by splicing its text into a pattern split at '@' characters, while tracking
 * where the '*' and '_' markers fall. Parse turns the pattern into character segments and three
 * parallel marker arrays. WriteValue gets a DigitBuffer from the base formatter and, when that
 * part is General, passes the value to RenderNumber or RenderText. RenderText and WriteSegment
 * share the writePosition and markerIndex fields while they join the output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TemplateRenderer : FormatUtility
{
	internal TemplateRenderer(FormatContext context, string pattern) : base(context, pattern)
	{
	}
	/// <summary>
	/// Returns the packed marker values from Parse; Parse leaves this field unset when the pattern
	/// has no '*' or '_' marker.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] SegmentCounts()
	{
		return this.markers;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalLength()
	{
		return this.totalLength;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSingleSegment()
	{
		return this.segments.Length < 2;
	}
	/// <summary>
	/// Text collects in a builder that is closed off as a segment at each '@', so n of them give n
	/// + 1 segments, and an empty segment is stored as null; for example "Total: "@" units" gives
	/// 'Total: ' and ' units', with totalLength 13.
	/// </summary>
	protected override void Parse(char[] pattern, int start, int end)
	{
		System.Collections.ArrayList segmentList = new System.Collections.ArrayList(3);
		System.Collections.ArrayList markerSegmentList = null;
		System.Collections.ArrayList markerOffsetList = null;
		System.Collections.ArrayList markerList = null;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(end - start);
		while (start < end)
		{
			char c = pattern[start];
			switch (c)
			{
			// Quoted text is copied literally, so '@' and markers inside quotes have no special
			// meaning; the closing quote is skipped by the increment at the end of the loop.
			case '"':
				start++;
				while (start < end && pattern[start] != '"')
				{
					stringBuilder.Append(pattern[start]);
					start++;
				}
				break;
			case '*':
			case '_':
				// A marker consumes the character after it, and its offset is the builder length,
				// which makes it relative to the current segment; a trailing '*' or '_' adds
				// nothing.
				if (start + 1 < end)
				{
					if (markerSegmentList == null)
					{
						markerSegmentList = new System.Collections.ArrayList(3);
						markerOffsetList = new System.Collections.ArrayList(3);
						markerList = new System.Collections.ArrayList(3);
					}
					markerSegmentList.Add(segmentList.Count);
					markerOffsetList.Add(stringBuilder.Length);
					markerList.Add(DigitBuffer.adew(pattern[start] == '*', stringBuilder.Length, pattern[start + 1]));
					start++;
				}
				break;
			case '@':
				if (stringBuilder.Length > 0)
				{
					segmentList.Add(stringBuilder.ToString());
					stringBuilder.Length = 0;
				}
				else
				{
					segmentList.Add(null);
				}
				break;
			case '[':
				// etp.adfm returns the position to resume from, so the loop continues without its
				// own increment.
				start = etp.adfm(pattern, start, end, null, true);
				continue;
			case '\\':
				start++;
				if (start < end)
				{
					stringBuilder.Append(pattern[start]);
				}
				break;
			default:
				stringBuilder.Append(pattern[start]);
				break;
			}
			start++;
		}
		if (stringBuilder.Length > 0)
		{
			segmentList.Add(stringBuilder.ToString());
		}
		else
		{
			segmentList.Add(null);
		}
		this.segments = new char[segmentList.Count][];
		this.totalLength = 0;
		int index = 0;
		while (index < this.segments.Length)
		{
			object segment = segmentList[index];
			if (segment != null)
			{
				this.segments[index] = ((string)segment).ToCharArray();
				this.totalLength += this.segments[index].Length;
			}
			index++;
		}
		if (markerList == null)
		{
			return;
		}
		this.markers = new int[markerList.Count];
		this.markerSegments = new int[this.markers.Length];
		this.markerOffsets = new int[this.markers.Length];
		int markerPosition = 0;
		while (markerPosition < this.markers.Length)
		{
			this.markerSegments[markerPosition] = (int)markerSegmentList[markerPosition];
			this.markerOffsets[markerPosition] = (int)markerOffsetList[markerPosition];
			this.markers[markerPosition] = (int)markerList[markerPosition];
			markerPosition++;
		}
	}
	public override DigitBuffer Write(FormatState state, System.TypeCode typeCode, object value)
	{
		return this.WriteValue(state, typeCode, value, false);
	}
	internal DigitBuffer WriteValue(FormatState state, System.TypeCode typeCode, object value, bool omitValue)
	{
		DigitBuffer result = base.__n5feceb66ffc86f38d952786c(state, typeCode, value);
		// Only General parts are rendered here; Boolean text is upper-cased, so True becomes TRUE,
		// and an Int32 is widened to double.
		if (result.adey() == FormatPartKind.General)
		{
			switch (typeCode)
			{
			case System.TypeCode.Boolean:
				this.RenderText(state, value.ToString().ToUpper(), result, omitValue);
				break;
			case System.TypeCode.Int32:
				this.RenderNumber(state, (double)((int)value), result, omitValue);
				break;
			case System.TypeCode.Double:
				this.RenderNumber(state, (double)value, result, omitValue);
				break;
			case System.TypeCode.DateTime:
				this.__n5feceb66ffc86f38d952786c((System.DateTime)value);
				this.RenderText(state, this.__n5feceb66ffc86f38d952786c((System.DateTime)value), result, omitValue);
				break;
			default:
				this.RenderText(state, value.ToString(), result, omitValue);
				break;
			}
		}
		return result;
	}
	private void RenderNumber(FormatState state, double number, DigitBuffer buffer, bool omitValue)
	{
		// Without '@', only the sign and the first segment are written; otherwise the number is
		// formatted as a Double by the formatter from etp.adfn().mlk(), or left empty when
		// omitValue is set.
		if (this.IsSingleSegment())
		{
			this.RenderSign(buffer, number < 0.0);
			return;
		}
		this.RenderLiteral(buffer, omitValue ? "" : ((FormatUtility)etp.adfn().mlk()).__n5feceb66ffc86f38d952786c(state, System.TypeCode.Double, number).adfa());
	}
	private void RenderText(FormatState state, string text, DigitBuffer buffer, bool omitValue)
	{
		if (this.IsSingleSegment())
		{
			if (omitValue)
			{
				this.RenderSign(buffer, false);
				return;
			}
			this.RenderLiteral(buffer, text);
			return;
		}
		if (this.markers != null)
		{
			buffer.adew(this.markers);
		}
		char[] textChars = text.ToCharArray();
		// The value text goes between each pair of neighbouring segments: with 'Total: ', ' units'
		// and the text '5', the array holds 13 + 1 × 1 = 14 characters, giving 'Total: 5 units'.
		char[] output = new char[this.totalLength + textChars.Length * (this.segments.Length - 1)];
		// Both fields are reset on each call because WriteSegment advances them as it copies.
		this.writePosition = 0;
		this.markerIndex = 0;
		this.WriteSegment(output, 0, buffer);
		for (int i = 1; i < this.segments.Length; i++)
		{
			System.Array.Copy(textChars, 0, output, this.writePosition, textChars.Length);
			this.writePosition += textChars.Length;
			this.WriteSegment(output, i, buffer);
		}
		buffer.adew(FormatPartKind.Text, output);
	}
	private void RenderLiteral(DigitBuffer buffer, string text)
	{
		buffer.adew((int[])null);
		buffer.adew(System.Drawing.Color.Empty);
		buffer.adew(FormatPartKind.Text, text);
	}
	private void RenderSign(DigitBuffer buffer, bool negative)
	{
		if (this.markers != null)
		{
			buffer.adew(this.markers);
			for (int i = 0; i < this.markers.Length; i++)
			{
				int offset;
				if (negative)
				{
					// A negative value gets '-' in front, so each marker moves one place right:
					// offset 2 in 'abc' becomes 3 in '-abc'.
					offset = 1 + this.markerOffsets[i];
				}
				else
				{
					offset = this.markerOffsets[i];
				}
				buffer.adew(i, offset);
			}
		}
		char[] output;
		if (negative)
		{
			if (this.segments[0] != null)
			{
				output = new char[this.segments[0].Length + 1];
				System.Array.Copy(this.segments[0], 0, output, 1, this.segments[0].Length);
				output[0] = '-';
			}
			else
			{
				output = new char[1];
				output[0] = '-';
			}
		}
		else if (this.segments[0] != null)
		{
			output = this.segments[0];
		}
		else
		{
			output = new char[0];
		}
		buffer.adew(FormatPartKind.Text, output);
	}
	private void WriteSegment(char[] output, int segmentIndex, DigitBuffer buffer)
	{
		// Markers were recorded in pattern order, so their segment indexes never decrease and a
		// single forward walk of markerIndex finds the markers for this segment, each reported at
		// its absolute position in the output.
		while (this.markers != null && this.markerIndex < this.markerSegments.Length && this.markerSegments[this.markerIndex] == segmentIndex)
		{
			buffer.adew(this.markerIndex, this.writePosition + this.markerOffsets[this.markerIndex]);
			this.markerIndex++;
		}
		char[] segment = this.segments[segmentIndex];
		if (segment != null)
		{
			System.Array.Copy(segment, 0, output, this.writePosition, segment.Length);
			this.writePosition += segment.Length;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override FormatPartKind __n4e07408562bedb8b60ce05c1()
	{
		return FormatPartKind.Text;
	}
	public override void Visit(FormatSettings settings)
	{
	}
}
