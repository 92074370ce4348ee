/*
 * Splits a text format into literal segments around each '@' placeholder and renders a value into
 * them. Tokenize walks the format once: it unquotes quoted runs, takes escaped characters
 * literally, skips bracketed sections and notes where each '*' or '_' fill falls. RenderValue lets
 * the base formatter answer first and continues only on a Pending result. It then sends booleans
 * and other values to RenderText and sends numbers and dates to RenderNumber. Text is copied into
 * every gap between segments. A number either keeps only the first segment, with an optional minus
 * sign, or falls back to the general formatter.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;

partial class TemplateSplitter : BaseFormatter
	{
		internal TemplateSplitter(FormatContext2 context, string format)
			: base(context, format)
		{
		}

		internal override int[] ArgumentIndexes
		{
			get { return indexes; }
		}

		internal int TotalLength
		{
			get { return totalLength; }
		}

		/// <summary>
		/// Fewer than two segments means the format contained no '@'.
		/// </summary>
		internal bool IsSingleSegment
		{
			get
			{
				return segments.Length < 2;
			}
		}

		/// <summary>
		/// For the format "Total: "@" units", this yields the segments "Total: " and " units" with
		/// a totalLength of 13. A format with no '@' gives exactly one segment.
		/// </summary>
		protected override void Tokenize(char[] chars, int start, int end)
		{
			ArrayList arrayList = new ArrayList(3);
			ArrayList arrayList2 = null;
			ArrayList arrayList3 = null;
			ArrayList arrayList4 = null;
			StringBuilder stringBuilder = new StringBuilder(end - start);
			while (start < end)
			{
				char c = chars[start];
				// Copies everything up to the closing quote literally. The shared start++ at the
				// loop's end then steps past that quote.
				if (c == '"')
				{
					start++;
					while (start < end && chars[start] != '"')
					{
						stringBuilder.Append(chars[start]);
						start++;
					}
				}
				else if (c == '@')
				{
					// Closes the current segment. An empty run is stored as null, so two adjacent
					// '@' produce a null segment between them.
					if (stringBuilder.Length > 0)
					{
						arrayList.Add(stringBuilder.ToString());
						stringBuilder.Length = 0;
					}
					else
					{
						arrayList.Add(null);
					}
				}
				else if (c == '[')
				{
					// SkipBracket returns the position after the bracketed section, so the loop
					// continues without the usual increment.
					start = FormatContext.SkipBracket(chars, start, end, null, true);
					continue;
				}
				else if (c == '\\')
				{
					// The escaped character is taken literally. A trailing backslash adds nothing.
					start++;
					if (start < end)
					{
						stringBuilder.Append(chars[start]);
					}
				}
				else if (c == '*' || c == '_')
				{
					// A fill needs the character that follows it, so a '*' or '_' at the very end
					// is ignored. The three lists stay null until the first fill is found.
					if (start + 1 < end)
					{
						if (arrayList2 == null)
						{
							arrayList2 = new ArrayList(3);
							arrayList3 = new ArrayList(3);
							arrayList4 = new ArrayList(3);
						}
						// Records the segment the fill belongs to and its offset within that
						// segment's text so far. This is the padding's position before any value
						// is inserted.
						arrayList3.Add(arrayList.Count);
						arrayList4.Add(stringBuilder.Length);
						arrayList2.Add(FormatResult.CreatePadding(chars[start] == '*', stringBuilder.Length, chars[start + 1]));
						// Skips the fill character so that it is not copied as a literal.
						start++;
					}
				}
				else
				{
					stringBuilder.Append(chars[start]);
				}
				start++;
			}
			// The run after the last '@' always becomes a segment, so the segment count is the
			// number of '@' plus one.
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
			for (int j = 0; j < segments.Length; j++)
			{
				string text = (string)arrayList[j];
				// Null segments add nothing to totalLength and are skipped when copying.
				if (text != null)
				{
					segments[j] = text.ToCharArray();
					totalLength += segments[j].Length;
				}
			}
			// The padding arrays are set only when the format had at least one fill. Later code
			// treats a null indexes as meaning no paddings.
			if (arrayList2 != null)
			{
				indexes = new int[arrayList2.Count];
				starts = new int[indexes.Length];
				lengths = new int[indexes.Length];
				for (int i = 0; i < indexes.Length; i++)
				{
					starts[i] = (int)arrayList3[i];
					lengths[i] = (int)arrayList4[i];
					indexes[i] = (int)arrayList2[i];
				}
			}
		}

		public override FormatResult Render(FormatOptions options, TypeCode typeCode, object value)
		{
			return RenderValue(options, typeCode, value, false);
		}

		internal FormatResult RenderValue(FormatOptions options, TypeCode typeCode, object value, bool hideValue)
		{
			FormatResult result = base.Format(options, typeCode, value);
			// Only a Pending result is completed here. Any other kind from the base formatter is
			// returned untouched.
			if (result.GetKind() != ValueKind3.Pending)
			{
				return result;
			}
			switch (typeCode)
			{
				case TypeCode.Boolean:
					RenderText(options, value.ToString().ToUpper(), result, hideValue);
					break;
				case TypeCode.Int32:
					RenderNumber(options, (double)(int)value, result, hideValue);
					break;
				case TypeCode.Double:
					RenderNumber(options, (double)value, result, hideValue);
					break;
				case TypeCode.DateTime:
					{
						ToSerialDate((DateTime)value);
						// A date is rendered as its serial number through the number path.
						double num = ToSerialDate((DateTime)value);
						RenderNumber(options, num, result, hideValue);
						break;
					}
				default:
					RenderText(options, value.ToString(), result, hideValue);
					break;
			}
			return result;
		}

		void RenderNumber(FormatOptions options, double value, FormatResult result, bool hideValue)
		{
			if (IsSingleSegment)
			{
				// The format code is compared case-insensitively with "general".
				if (FormatContext.GetFormatCode() != null && FormatContext.GetFormatCode().ToLower().Equals("general"))
				{
					RenderScientific(result, value);
					return;
				}
				// Any other single-segment format shows no digits. Only the literal segment is
				// produced, prefixed by '-' when the value is negative.
				RenderSign(result, value < 0.0);
				return;
			}
			FormatResult target = result;
			string text;
			// With placeholders present, the number is not inserted into the segments. The general
			// formatter's text, or an empty string when hideValue is set, replaces the whole
			// result without paddings or color.
			if (hideValue)
			{
				text = "";
			}
			else
			{
				text = ((BaseFormatter)FormatContext.GetSettings().GetGeneralFormatter()).Format(options, TypeCode.Double, value).GetText();
			}
			SetPlainText(target, text);
		}

		void RenderScientific(FormatResult result, double value)
		{
			string text = FormatNumber(value);
			result.SetText(ValueKind3.Text, text);
		}

		internal static string FormatNumber(double value)
		{
			string text = value.ToString("E20");
			// Drops trailing zeros, and a bare point, in front of a positive exponent. With '.' as
			// the decimal point, 1234.5 becomes "1.23450000000000000000E+003" and then
			// "1.2345E003". Negative exponents keep "E-".
			string input = Regex.Replace(text, "\\.?0*E\\+", "E");
			string pattern = "E(-?)0+([1-9])";
			// The evaluator is created on first use and stored in a static field shared by every
			// instance.
			if (signEvaluator == null)
			{
				signEvaluator = new MatchEvaluator(FormatExponent);
			}
			return Regex.Replace(input, pattern, signEvaluator);
		}

		void RenderText(FormatOptions options, string text, FormatResult result, bool hideValue)
		{
			if (IsSingleSegment)
			{
				if (!hideValue)
				{
					SetPlainText(result, text);
					return;
				}
				RenderSign(result, false);
				return;
			}
			if (indexes != null)
			{
				result.SetPaddings(indexes);
			}
			char[] array = text.ToCharArray();
			// The value goes into every gap between segments. With 2 segments totalling 13
			// characters and the value "x", the buffer is 13 + 1 × 1 = 14 characters.
			char[] array2 = new char[totalLength + array.Length * (segments.Length - 1)];
			// writePos and segmentIndex are instance fields that carry state between AppendSegment
			// calls, so they are reset before each render.
			writePos = 0;
			segmentIndex = 0;
			AppendSegment(array2, 0, result);
			for (int i = 1; i < segments.Length; i++)
			{
				Array.Copy(array, 0, array2, writePos, array.Length);
				writePos += array.Length;
				AppendSegment(array2, i, result);
			}
			result.SetText(ValueKind3.Text, array2);
		}

		void SetPlainText(FormatResult result, string text)
		{
			result.SetPaddings(null);
			result.SetColor(Color.Empty);
			result.SetText(ValueKind3.Text, text);
		}

		void RenderSign(FormatResult result, bool negative)
		{
			if (indexes != null)
			{
				result.SetPaddings(indexes);
				for (int i = 0; i < indexes.Length; i++)
				{
					int position;
					if (negative)
					{
						// Each padding sits at its recorded offset within the first segment, moved
						// one place right when a '-' is prepended.
						position = 1 + lengths[i];
					}
					else
					{
						position = lengths[i];
					}
					result.SetPaddingPosition(i, position);
				}
			}
			char[] array;
			if (negative)
			{
				if (segments[0] != null)
				{
					array = new char[segments[0].Length + 1];
					Array.Copy(segments[0], 0, array, 1, segments[0].Length);
					array[0] = '-';
				}
				else
				{
					array = new char[1]
					{
						'-'
					};
				}
			}
			else if (segments[0] != null)
			{
				array = segments[0];
			}
			else
			{
				array = new char[0];
			}
			result.SetText(ValueKind3.Text, array);
		}

		void AppendSegment(char[] buffer, int index, FormatResult result)
		{
			if (indexes != null)
			{
				// Fills were recorded in order, so starts ascend and one forward pass places every
				// padding belonging to this segment. Each position is taken before the segment's
				// characters are copied.
				while (segmentIndex < starts.Length && starts[segmentIndex] == index)
				{
					result.SetPaddingPosition(segmentIndex, writePos + lengths[segmentIndex]);
					segmentIndex++;
				}
			}
			char[] array = segments[index];
			if (array != null)
			{
				Array.Copy(array, 0, buffer, writePos, array.Length);
				writePos += array.Length;
			}
		}

		public override ValueKind3 ResultKind
		{
			get { return ValueKind3.Text; }
		}

		public override void Accept(ContentVisitor visitor)
		{
		}

		static string FormatExponent(Match match)
		{
			char sign = "E-+"[match.Value[0] - 45];
			return sign.ToString().Replace("+", "");
		}
	}
