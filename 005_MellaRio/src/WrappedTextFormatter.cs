/*
 * Compiles a text format string into literal segments split at each '@' placeholder, plus '*' and
 * '_' markers, then renders values by splicing their text into those segments. Tokenize fills the
 * segments, their total length and three parallel marker arrays, and every later call reads them.
 * FormatValueCore lets the base reader resolve the value first and falls back to this format only
 * when the base result stays Unresolved. FormatText walks the segments with two instance fields,
 * writePosition and markerCursor, which it resets at the start of each pass.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;

internal class WrappedTextFormatter : ValueReaderBase
{
	#region Fields
	/// <summary>
	/// Encoded values from StyleRef.EncodeMarker, one per '*' or '_' in marker order; null when the
	/// format has none.
	/// </summary>
	private int[] indexMap;
	/// <summary>
	/// Literal text between placeholders; an empty piece is kept as a null entry, so N '@' signs
	/// give N+1 entries.
	/// </summary>
	private char[][] segments;
	private int totalLength;
	/// <summary>
	/// Parallel to indexMap: the segment each marker fell in and its character offset within that
	/// segment.
	/// </summary>
	private int[] markerSegments;
	private int[] markerOffsets;
	/// <summary>
	/// Output cursor and next marker index for one FormatText pass.
	/// </summary>
	private int writePosition;
	private int markerCursor;
	#endregion

	#region Constructors and Destructor
	internal WrappedTextFormatter(ColorParser parser, String format)
		: base(parser, format)
	{
	}
	#endregion

	#region Properties
	internal override int[] GetIndexMap
	{
		get { return indexMap; }
	}

	internal int TotalLength
	{
		get { return totalLength; }
	}

	internal bool IsSingleSegment
	{
		// True when the format held no '@', so values are not spliced into segments.
		get { return segments.Length < 2; }
	}

	public override CellStyle3 ResultKind
	{
		get { return CellStyle3.Text; }
	}
	#endregion

	#region Methods

	protected override void Tokenize(char[] chr_data, int startIndex, int endIndex)
	{
		// The three marker lists stay null until the first marker, so a format without markers
		// leaves indexMap null.
		ArrayList strings, strStartList, strLenList, markerList;
		StringBuilder curString = new StringBuilder(endIndex - startIndex);

		strings = new ArrayList(3);
		strStartList = null;
		strLenList = null;
		markerList = null;

		while (startIndex < endIndex)
		{
			Char curChar = chr_data[startIndex];

			switch (curChar)
			{
				case '@': //placeholder for the entered text
					if (curString.Length > 0)
						strings.Add(curString.ToString());
					else
						strings.Add(null);

					curString.Length = 0;
					break;

				// ScanColor returns the next index to read, so continue skips the shared increment
				// below.
				case '[':
					startIndex = parseContext.ScanColor(chr_data, startIndex, endIndex, (StringBuilder)null, true);
					continue;

				// A trailing backslash with nothing after it is dropped.
				case '\\':
					startIndex++;
					if (startIndex < endIndex)
						curString.Append(chr_data[startIndex]); //write the escaped char itself
					break;

				case '"':
					// An unclosed quote copies everything to the end of the format.
					startIndex++;
					while ((startIndex < endIndex) && (chr_data[startIndex] != '"'))
					{
						curString.Append(chr_data[startIndex]);
						startIndex++;
					}
					break;

				case '*':
				case '_':
					// The marker records the current segment and the current length as its offset,
					// then consumes the following character; a '*' or '_' in the last position is
					// dropped.
					if (startIndex + 1 < endIndex)
					{
						if (strStartList == null)
						{
							strStartList = new ArrayList(3);
							strLenList = new ArrayList(3);
							markerList = new ArrayList(3);
						}
						strStartList.Add(strings.Count);
						strLenList.Add(curString.Length);
						markerList.Add(StyleRef.EncodeMarker(chr_data[startIndex] == '*', curString.Length, chr_data[startIndex + 1]));

						startIndex++;
					}
					break;

				default:
					curString.Append(curChar);
					break;
			}

			startIndex++;
		}

		// Closes the last segment, so an empty format still yields one (null) segment.
		if (curString.Length > 0)
			strings.Add(curString.ToString());
		else
			strings.Add(null);

		this.segments = new char[strings.Count][];
		this.totalLength = 0;

		for (int iString = 0; iString < segments.Length; iString++)
		{
			String curItem = (String)strings[iString];
			if (curItem == null)
				continue;

			segments[iString] = curItem.ToCharArray();
			totalLength += segments[iString].Length;
		}

		if (markerList != null)
		{
			indexMap = new int[markerList.Count];
			markerSegments = new int[indexMap.Length];
			markerOffsets = new int[indexMap.Length];

			for (int iIndex = 0; iIndex < indexMap.Length; iIndex++)
			{
				markerSegments[iIndex] = (int)strStartList[iIndex];
				markerOffsets[iIndex] = (int)strLenList[iIndex];
				indexMap[iIndex] = (int)markerList[iIndex];
			}
		}
	}

	public override StyleRef ConvertValue(FormatWriter writer, TypeCode typeCode, object value)
	{
		return FormatValueCore(writer, typeCode, value, false);
	}

	internal StyleRef FormatValueCore(FormatWriter writer, TypeCode typeCode, object value, bool suppressValue)
	{
		// The base result is returned untouched unless it is still Unresolved.
		StyleRef result = base.ConvertValue(writer, typeCode, value);
		if (result.GetKind() != CellStyle3.Unresolved)
			return result;

		switch (typeCode)
		{
			case TypeCode.Boolean:
				FormatText(writer, value.ToString().ToUpper(), result, suppressValue);
				break;

			case TypeCode.Int32:
				FormatNumber(writer, (double)(int)value, result, suppressValue);
				break;

			case TypeCode.Double:
				FormatNumber(writer, (double)value, result, suppressValue);
				break;

			case TypeCode.DateTime:
				FromDateTime((DateTime)value);
				FormatNumber(writer, FromDateTime((DateTime)value), result, suppressValue);
				break;

			default:
				FormatText(writer, value.ToString(), result, suppressValue);
				break;
		}

		return result;
	}

	private void FormatNumber(FormatWriter writer, double value, StyleRef result, bool suppressValue)
	{
		// Without a placeholder the value itself is not shown; only the literal segment is
		// written, with '-' prefixed for negatives.
		if (IsSingleSegment)
		{
			ApplySegments(result, value < 0d);
			return;
		}

		// With placeholders the number goes through the palette's general reader instead, or
		// becomes empty when suppressed.
		ApplyPlainText(result, suppressValue ? "" : ((ValueReaderBase)parseContext.Palette.GetGeneralReader()).ConvertValue(writer, TypeCode.Double, (object)value).GetText());
	}

	private void FormatText(FormatWriter writer, String text, StyleRef result, bool suppressValue)
	{
		if (IsSingleSegment)
		{
			if (!suppressValue)
				ApplyPlainText(result, text);
			else
				ApplySegments(result, false);
			return;
		}

		if (indexMap != null)
			result.SetIndexMap(indexMap);

		char[] textChars = text.ToCharArray();
		// Each placeholder receives a full copy of the text: format "a@b" with text "xy" gives 2 +
		// 2*1 = 4 chars, "axyb".
		char[] buffer = new char[totalLength + textChars.Length * (segments.Length - 1)];
		// Must be reset before CopySegment, which reads and advances both fields.
		writePosition = 0;
		markerCursor = 0;
		CopySegment(buffer, 0, result);

		for (int iSegment = 1; iSegment < segments.Length; iSegment++)
		{
			Array.Copy(textChars, 0, buffer, writePosition, textChars.Length);
			writePosition += textChars.Length;
			CopySegment(buffer, iSegment, result);
		}

		result.SetValue(CellStyle3.Text, buffer);
	}

	private void ApplyPlainText(StyleRef result, String text)
	{
		result.SetIndexMap((int[])null);
		result.SetColor(Color.Empty);
		result.SetValue(CellStyle3.Text, text);
	}

	private void ApplySegments(StyleRef result, bool negative)
	{
		char[] chrValue;

		if (indexMap != null)
		{
			result.SetIndexMap(indexMap);
			for (int iIndex = 0; iIndex < indexMap.Length; iIndex++)
				result.SetMarker(iIndex, negative ? 1 + markerOffsets[iIndex] : markerOffsets[iIndex]);
		}

		if (negative)
		{
			if (segments[0] != null)
			{
				chrValue = new char[segments[0].Length + 1];
				Array.Copy(segments[0], 0, chrValue, 1, segments[0].Length);
				chrValue[0] = '-';
			}
			else
				chrValue = new char[1] { '-' };
		}
		else
		{
			chrValue = segments[0];
			if (chrValue == null)
				chrValue = new char[0];
		}

		result.SetValue(CellStyle3.Text, chrValue);
	}

	private void CopySegment(char[] buffer, int segmentIndex, StyleRef result)
	{
		if (indexMap != null)
		{
			// Markers were recorded in segment order, so the cursor only moves forward; each
			// marker lands at the segment's output start plus its offset.
			while ((markerCursor < markerSegments.Length) && (markerSegments[markerCursor] == segmentIndex))
			{
				result.SetMarker(markerCursor, writePosition + markerOffsets[markerCursor]);
				markerCursor++;
			}
		}

		char[] segment = segments[segmentIndex];
		if (segment == null)
			return;

		Array.Copy(segment, 0, buffer, writePosition, segment.Length);
		writePosition += segment.Length;
	}

	public override void Consume(Palette palette)
	{
	}
	#endregion
}
