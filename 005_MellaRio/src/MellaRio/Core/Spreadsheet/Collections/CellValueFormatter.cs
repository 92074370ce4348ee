/*
 * Renders a cell value through a text format in which each '@' marks where the value goes and the
 * text around it forms literal segments. ParseSegments splits the format into the segments, their
 * total length and parallel spacer arrays from '*' and '_'; the formatting methods read these
 * fields, so parsing must happen before formatting. FormatValue lets the base formatter try first
 * and takes over only when the result is still Unformatted, sending numbers to FormatNumber and
 * everything else to FormatText. writePosition and spacerIndex are cursors for one FormatText
 * call, which CopySegment advances.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal partial class CellValueFormatter : FormatterBase2
	{
		internal CellValueFormatter(FormatContext context, string format)
			: base(context, format)
		{
		}

		/// <summary>
		/// Returns the encoded spacer codes, one per '*' or '_' that had a following character, or
		/// null when the format had none.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override int[] SegmentLengths()
		{
			return spacerCodes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int TotalLength()
		{
			return totalLength;
		}

		/// <summary>
		/// ParseSegments always adds a final entry, so n '@' give n+1 segments and this is true
		/// exactly when the format has no '@'.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSingleSegment()
		{
			return segments.Length < 2;
		}

		/// <summary>
		/// Example: "Total: "@" units" yields segments "Total: " and " units" and totalLength 13.
		/// An empty segment is stored as null, so "@@" gives three null segments.
		/// </summary>
		protected override void ParseSegments(char[] format, int index, int end)
		{
			// arrayList collects segment strings; the other three lists, created at the first
			// spacer, record each spacer's segment index, offset within that segment and encoded
			// code.
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList(3);
			System.Collections.ArrayList arrayList2 = null;
			System.Collections.ArrayList arrayList3 = null;
			System.Collections.ArrayList arrayList4 = null;
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(end - index);
			while (index < end)
			{
				char c = format[index];
				switch (c)
				{
				case '"':
					index++;
					// Quoted text is copied literally; an unclosed quote runs to the end of the
					// format.
					while (index < end && format[index] != '"')
					{
						stringBuilder.Append(format[index]);
						index++;
					}
					break;
				case '@':
					if (stringBuilder.Length > 0)
					{
						arrayList.Add(stringBuilder.ToString());
						stringBuilder.Length = 0;
					}
					else
					{
						arrayList.Add(null);
					}
					break;
				case '[':
					// continue skips the index++ at the end of the loop, so the index returned by
					// SkipBracketSection is used as is.
					index = BufferPool.SkipBracketSection(format, index, end, null, true);
					continue;
				case '\\':
					// A backslash makes the next character literal; a trailing backslash is
					// dropped.
					index++;
					if (index < end)
					{
						stringBuilder.Append(format[index]);
					}
					break;
				case '*':
				case '_':
					// A '*' or '_' with no character after it is dropped. The index++ consumes
					// that character so it does not also enter the literal text.
					if (index + 1 < end)
					{
						if (arrayList2 == null)
						{
							arrayList2 = new System.Collections.ArrayList(3);
							arrayList3 = new System.Collections.ArrayList(3);
							arrayList4 = new System.Collections.ArrayList(3);
						}
						arrayList2.Add(arrayList.Count);
						arrayList3.Add(stringBuilder.Length);
						arrayList4.Add(CellWriter.EncodeSpacer(format[index] == '*', stringBuilder.Length, format[index + 1]));
						index++;
					}
					break;
				default:
					stringBuilder.Append(c);
					break;
				}
				index++;
			}
			if (stringBuilder.Length > 0)
			{
				arrayList.Add(stringBuilder.ToString());
			}
			else
			{
				arrayList.Add(null);
			}
			segments = new char[arrayList.Count][];
			totalLength = 0;
			for (int num = 0; num < segments.Length; num++)
			{
				object obj = arrayList[num];
				if (obj != null)
				{
					segments[num] = ((string)obj).ToCharArray();
					totalLength += segments[num].Length;
				}
			}
			if (arrayList4 == null)
			{
				return;
			}
			// The three arrays share the order in which spacers were parsed, so spacerSegments
			// never decreases, which CopySegment relies on.
			spacerCodes = new int[arrayList4.Count];
			spacerSegments = new int[spacerCodes.Length];
			spacerOffsets = new int[spacerCodes.Length];
			for (int i = 0; i < spacerCodes.Length; i++)
			{
				spacerSegments[i] = (int)arrayList2[i];
				spacerOffsets[i] = (int)arrayList3[i];
				spacerCodes[i] = (int)arrayList4[i];
			}
		}

		public override CellWriter Format(FormatContext2 context, System.TypeCode typeCode, object value)
		{
			return FormatValue(context, typeCode, value, false);
		}

		internal CellWriter FormatValue(FormatContext2 context, System.TypeCode typeCode, object value, bool hideValue)
		{
			CellWriter cellWriter = base.FormatCore(context, typeCode, value);
			// Only a result the base formatter left as Unformatted is filled here; any other
			// result is returned unchanged.
			if (cellWriter.GetKind() == CellDataKind.Unformatted)
			{
				switch (typeCode)
				{
				case System.TypeCode.Boolean:
					// bool.ToString gives "True" or "False", so the text becomes "TRUE" or
					// "FALSE".
					FormatText(context, value.ToString().ToUpper(), cellWriter, hideValue);
					break;
				case System.TypeCode.Int32:
					FormatNumber(context, (double)((int)value), cellWriter, hideValue);
					break;
				case System.TypeCode.Double:
					FormatNumber(context, (double)value, cellWriter, hideValue);
					break;
				case System.TypeCode.DateTime:
					ConvertDate((System.DateTime)value);
					FormatText(context, ConvertDate((System.DateTime)value), cellWriter, hideValue);
					break;
				case System.TypeCode.Decimal:
					FormatText(context, value.ToString(), cellWriter, hideValue);
					break;
				default:
					FormatText(context, value.ToString(), cellWriter, hideValue);
					break;
				}
			}
			return cellWriter;
		}

		private void FormatNumber(FormatContext2 context, double value, CellWriter writer, bool hideValue)
		{
			// With no '@' the number never appears in the segments: depending on the locale check,
			// it is either converted to text directly or replaced by the first literal segment
			// with a minus sign when negative.
			if (IsSingleSegment())
			{
				if (BufferPool.GetLocale() != null && BufferPool.GetLocale().ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
				{
					ApplyNumberText(writer, value);
				}
				else
				{
					ApplySegments(writer, value < 0.0);
				}
			}
			else
			{
				// With '@' the segments are ignored for numbers; the current number formatter's
				// text, or "" when hideValue, is written as plain text.
				string text;
				if (hideValue)
				{
					text = "";
				}
				else
				{
					text = ((FormatterBase2)BufferPool.GetCurrent().GetNumberFormatter()).FormatCore(context, System.TypeCode.Double, value).GetText();
				}
				SetPlainText(writer, text);
			}
		}

		private void ApplyNumberText(CellWriter writer, double value)
		{
			string text = ConvertNumberText(value);
			writer.SetValue(CellDataKind.Text, text);
		}

		/// <summary>
		/// Formats the value, then runs two regex passes, the second mapping each match through
		/// ReplaceDigit; the evaluator delegate is cached in a static field after the first call.
		/// </summary>
		private static string ConvertNumberText(double value)
		{
			string text = value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			string text2 = System.Text.RegularExpressions.Regex.Replace(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			if (digitEvaluator == null)
			{
				digitEvaluator = ReplaceDigit;
			}
			return System.Text.RegularExpressions.Regex.Replace(text2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), digitEvaluator);
		}

		private void FormatText(FormatContext2 context, string value, CellWriter writer, bool hideValue)
		{
			// With no '@', hideValue shows the literal segment and otherwise the value text stands
			// alone.
			if (IsSingleSegment())
			{
				if (hideValue)
				{
					ApplySegments(writer, false);
				}
				else
				{
					SetPlainText(writer, value);
				}
				return;
			}
			if (spacerCodes != null)
			{
				writer.SetSpacers(spacerCodes);
			}
			char[] array = value.ToCharArray();
			// Room for every literal character plus one copy of the value per '@'; for segments
			// "Total: " and " units" with value "42" that is 13 + 2 = 15 characters, giving
			// "Total: 42 units".
			char[] array2 = new char[totalLength + array.Length * (segments.Length - 1)];
			writePosition = 0;
			spacerIndex = 0;
			CopySegment(array2, 0, writer);
			for (int i = 1; i < segments.Length; i++)
			{
				System.Array.Copy(array, 0, array2, writePosition, array.Length);
				writePosition += array.Length;
				CopySegment(array2, i, writer);
			}
			writer.SetValue(CellDataKind.Text, array2);
		}

		private void SetPlainText(CellWriter writer, string text)
		{
			// Clears spacers and color so the writer carries nothing but the text.
			writer.SetSpacers(null);
			writer.SetColor(System.Drawing.Color.Empty);
			writer.SetValue(CellDataKind.Text, text);
		}

		/// <summary>
		/// Only the first segment is written; when negative a '-' is put in front and every spacer
		/// position moves one place right to match.
		/// </summary>
		private void ApplySegments(CellWriter writer, bool negative)
		{
			char[] value;
			if (spacerCodes != null)
			{
				writer.SetSpacers(spacerCodes);
				for (int i = 0; i < spacerCodes.Length; i++)
				{
					if (negative)
					{
						writer.SetSpacerPosition(i, 1 + spacerOffsets[i]);
					}
					else
					{
						writer.SetSpacerPosition(i, spacerOffsets[i]);
					}
				}
			}
			if (negative)
			{
				if (segments[0] != null)
				{
					value = new char[segments[0].Length + 1];
					System.Array.Copy(segments[0], 0, value, 1, segments[0].Length);
					value[0] = '-';
				}
				else
				{
					value = new char[1] { '-' };
				}
			}
			else if (segments[0] != null)
			{
				value = segments[0];
			}
			else
			{
				value = new char[0];
			}
			writer.SetValue(CellDataKind.Text, value);
		}

		/// <summary>
		/// Sets the absolute position of each spacer belonging to this segment, by adding its
		/// offset to the segment's start, then appends the segment; a null segment adds no
		/// characters.
		/// </summary>
		private void CopySegment(char[] buffer, int segment, CellWriter writer)
		{
			if (spacerCodes != null)
			{
				for (; spacerIndex < spacerSegments.Length; spacerIndex++)
				{
					if (spacerSegments[spacerIndex] != segment)
					{
						break;
					}
					writer.SetSpacerPosition(spacerIndex, writePosition + spacerOffsets[spacerIndex]);
				}
			}
			char[] array = segments[segment];
			if (array != null)
			{
				System.Array.Copy(array, 0, buffer, writePosition, array.Length);
				writePosition += array.Length;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override CellDataKind DataKind()
		{
			return CellDataKind.Text;
		}

		public override void Configure(FormatSettings settings)
		{
		}

		/// <summary>
		/// The first character's code minus 45, the code of '-', indexes a lookup string, so '-'
		/// picks index 0 and '0' picks index 3.
		/// </summary>
		private static string ReplaceDigit(System.Text.RegularExpressions.Match match)
		{
			char c = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)[match.Value[0] - 45];
			return c.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), "");
		}
	}
}
