/*
 * Compiles a date and time format pattern into an ordered list of segments, then renders a
 * DateTime by joining each segment's text. SetValueStr normalizes the pattern and scans it once,
 * building literal text runs, templates, elapsed-time fields, fractional-second fields and AM/PM
 * markers. It also records template offsets, an elapsed flag, a text flag and a rounding step.
 * Evaluate uses these fields, so SetValueStr must run first. Evaluate may first shift the value by
 * the rounding step, then asks each segment for its text in order.
 */
using System;
using System.Text;
using System.Collections;

internal class ExpiringBlockGroup : DateFormatPart
{
		/// <summary>
		/// Option bit set once any AM/PM marker is parsed; it makes every plain text part use
		/// 12-hour 'h' codes.
		/// </summary>
		private const short TwelveHourOption = 128;

		internal ExpiringBlockGroup(FormatContext2 owner, string text)
			: base(owner, text)
		{
		}

		internal override int[] Indices()
		{
			return indices;
		}

		/// <summary>
		/// True only when the pattern held a bracketed elapsed field such as "[h]".
		/// </summary>
		public override bool IsVerbatim()
		{
			return elapsed;
		}

		/// <summary>
		/// True when a plain text part exists, or when a String-typed child reports IsArray itself.
		/// </summary>
		public override bool IsArray()
		{
			return hasTextParts;
		}

		public override ConverterKind GetValueKind()
		{
			return ConverterKind.String;
		}

		public override void Accept(ConverterVisitor visitor)
		{
			foreach (ElementSegment element in elements)
			{
				element.Apply(visitor);
			}
		}

		/// <summary>
		/// Rounding applies only when requested, a step is left and text parts exist. Without it,
		/// fractional fields would simply be cut off at their shown digits.
		/// </summary>
		internal override ConversionResult Evaluate(ConversionContext context, DateTime value, double number, bool rounded)
		{
			if (rounded && roundingMilliseconds != 0 && IsArray())
			{
				// roundingLimit is DateTime.MaxValue minus the step, so values above it cannot
				// take the AddMilliseconds below and are turned into the context's overflow value
				// instead.
				if (value.CompareTo(roundingLimit) > 0)
				{
					ConversionResult overflow = base.Evaluate(context, value, number, rounded);
					if (overflow.GetKind() != ConverterKind.StrOrErrList)
					{
						return overflow;
					}
					overflow.SetValue(context.GetOverflowValue());
					return overflow;
				}
				// With "ss.0" the step is 50 ms, so 12.96 s becomes 13.01 s before the fields are
				// read.
				value = value.AddMilliseconds((double)roundingMilliseconds);
			}

			// The base result decides the kind; anything other than StrOrErrList is returned
			// untouched.
			ConversionResult valueType = base.Evaluate(context, value, number, false);
			if (valueType.GetKind() != ConverterKind.StrOrErrList)
			{
				return valueType;
			}
			if (indices != null)
			{
				valueType.SetValue(indices);
			}

			StringBuilder sb = new StringBuilder();
			int state = 0;
			for (int i = 0; i < elements.Length; i++)
			{
				// Double-typed elements are templates fed 0 and passed through Calculate, which
				// threads its state value from one template to the next.
				if (elements[i].GetResultType() != ConverterKind.Double)
				{
					ConversionResult part = ((DateFormatPart)elements[i]).Evaluate(context, value, number, false);
					sb.Append(part.GetText());
					continue;
				}

				state = Calculate(valueType, ((FormatTemplate)elements[i]).Evaluate(context, TypeCode.Double, 0d), sb, state);
			}

			valueType.SetValue(ConverterKind.String, sb.ToString());
			return valueType;
		}

		/// <summary>
		/// Builds elements, indices, elapsed, hasTextParts, roundingMilliseconds and roundingLimit
		/// from the pattern slice; the slice is replaced by its normalized copy so indices start at
		/// 0.
		/// </summary>
		protected override void SetValueStr(char[] format, int start, int end)
		{
			elapsed = false;
			hasTextParts = false;
			// Whole seconds round by half a second; fractional fields shrink this step below.
			roundingMilliseconds = 500;
			bool inText = false;
			bool inTemplate = false;
			ArrayList parts = new ArrayList(3);
			ArrayList offsetList = new ArrayList(3);
			StringBuilder buffer = new StringBuilder(end - start);
			Normalize(format, start, end, buffer);
			format = buffer.ToString().ToCharArray();
			buffer.Length = 0;
			start = 0;
			end = format.Length;

			while (start < end)
			{
				char ch = format[start];
				switch (ch)
				{
					// Date and time letters gather into a text run, closing any pending template
					// first so the two never share the buffer.
					case 'd':
					case 'g':
					case 'h':
					case 'm':
					case 's':
					case 'y':
					case 'G':
					case 'H':
						if (inTemplate)
						{
							addChildToParentNode(parts, offsetList, buffer);
							inTemplate = false;
						}
						inText = true;
						buffer.Append(format[start]);
						start++;
						break;

					case 'M':
						{
							int first = start;
							start++;
							while (start < end && format[start] == 'M')
							{
								start++;
							}
							// Exactly five Ms become an EmptyNode; any other run length stays as
							// text.
							if (start - first == 5)
							{
								addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new EmptyNode(formatContext, null, null));
								inText = false;
								inTemplate = false;
								break;
							}
							if (inTemplate)
							{
								addChildToParentNode(parts, offsetList, buffer);
								inTemplate = false;
							}
							inText = true;
							for (; first < start; first++)
							{
								buffer.Append('M');
							}
							break;
						}

					// Only "[" followed by h, m or s (either case) is an elapsed field, with unit
					// 0, 1 or 2; anything else is read as a bracket section.
					case '[':
						{
							int unit = -1;
							if (start + 1 < end)
							{
								switch (format[start + 1])
								{
									case 'H':
									case 'h':
										unit = 0;
										break;
									case 'M':
									case 'm':
										unit = 1;
										break;
									case 'S':
									case 's':
										unit = 2;
										break;
								}
							}
							if (unit <= -1)
							{
								start = formatContext.ReadBracketSection(format, start, end, buffer, false);
								break;
							}
							elapsed = true;
							start += 2;
							int digitsStart = start;
							while (start < end && format[start] != ']')
							{
								start++;
							}
							start++;
							// The width counts the letters before "]": for "[hh]", start moves to
							// index 2, stops at "]" at 3, steps to 4, giving 4 - 2 = 2.
							addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new OffsetFormatter(formatContext, null, null, unit, start - digitsStart));
							inText = false;
							inTemplate = false;
							break;
						}

					case '_':
					case '*':
						if (inText)
						{
							parts.Add(buffer.ToString());
							buffer.Length = 0;
							inText = false;
						}
						// An underscore or asterisk takes the next character, if any, with it, so it
						// is never read as a code.
						inTemplate = true;
						buffer.Append(format[start]);
						start++;
						if (start < end)
						{
							buffer.Append(format[start]);
							start++;
						}
						break;

					case '.':
						{
							// A dot is a fraction field only right after 's' and before at least
							// one '0'; otherwise it is kept as a literal dot.
							if (start <= 0 || format[start - 1] != 's')
							{
								buffer.Append('.');
								start++;
								break;
							}
							start++;
							int fractionStart = start;
							while (start < end && format[start] == '0')
							{
								start++;
							}
							if (start <= fractionStart)
							{
								buffer.Append('.');
								break;
							}
							addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new RangeNode(formatContext, null, null, start - fractionStart));
							inText = false;
							inTemplate = false;
							int digits = start - fractionStart;
							// One digit rounds by 50 ms, two by 5 ms, three or more turn rounding
							// off; Math.Min keeps the finest step if several fields appear.
							if (digits == 1)
							{
								roundingMilliseconds = Math.Min(50, roundingMilliseconds);
							}
							else if (digits == 2)
							{
								roundingMilliseconds = Math.Min(5, roundingMilliseconds);
							}
							else
							{
								roundingMilliseconds = 0;
							}
							break;
						}

					case 'a':
					case 'A':
						{
							bool matched = false;
							if (start + 2 < format.Length)
							{
								char next = format[start + 1];
								if (next == 'M' || next == 'm')
								{
									// "AM/PM" in any letter case becomes a marker pair of the two
									// texts and switches on 12-hour mode.
									if (format[start + 2] == '/' && start + 4 < format.Length
										&& (format[start + 3] == 'p' || format[start + 3] == 'P')
										&& (format[start + 4] == 'm' || format[start + 4] == 'M'))
									{
										addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new PairNode(formatContext, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
										inText = false;
										inTemplate = false;
										SetOption(TwelveHourOption, true);
										start += 5;
										matched = true;
									}
								}
								else if (next == 'a' || next == 'A')
								{
									// A run of three or more a/A letters becomes a TextRunAppender
									// whose flag is set for four or more.
									int stop = start + 2;
									while (stop < format.Length && (format[stop] == 'A' || format[stop] == 'a'))
									{
										stop++;
									}
									if (stop - start > 2)
									{
										addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new TextRunAppender(formatContext, null, null, stop - start > 3));
										inText = false;
										inTemplate = false;
										start = stop;
										matched = true;
									}
								}
								else if (next == '/')
								{
									// "A/P" gives single-letter markers, also in 12-hour mode.
									if (format[start + 2] == 'p' || format[start + 2] == 'P')
									{
										addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new PairNode(formatContext, null, null, new string(format, start, 1), new string(format, start + 2, 1)));
										inText = false;
										inTemplate = false;
										start += 3;
										SetOption(TwelveHourOption, true);
										matched = true;
									}
								}
							}
							// Any other 'a' or 'A' start, or too little input left, is read as a
							// literal.
							if (!matched)
							{
								start = ReadLiteral(format, start, format.Length, buffer);
							}
							break;
						}

					// This character, then the second character of Markers.AmText, a slash and
					// both characters of Markers.PmText, form a marker pair; otherwise the
					// character is kept as text.
					case '\u4E0A':
						if (start + 4 < format.Length
							&& format[start + 1] == Markers.AmText[1]
							&& format[start + 2] == '/'
							&& format[start + 3] == Markers.PmText[0]
							&& format[start + 4] == Markers.PmText[1])
						{
							addChildToParentNode(parts, offsetList, buffer, inText, inTemplate, new PairNode(formatContext, null, null, new string(format, start, 2), new string(format, start + 3, 2)));
							inText = false;
							inTemplate = false;
							SetOption(TwelveHourOption, true);
							start += 5;
						}
						else
						{
							buffer.Append(format[start]);
							start++;
						}
						break;

					default:
						start = ReadLiteral(format, start, end, buffer);
						break;
				}
			}

			// Leftover input is flushed: text becomes a part, a template is closed, and bare
			// literals become the last formatter's suffix or the only part.
			if (inText)
			{
				parts.Add(buffer.ToString());
			}
			else if (inTemplate)
			{
				addChildToParentNode(parts, offsetList, buffer);
				inTemplate = false;
			}
			else if (buffer.Length > 0)
			{
				if (parts.Count <= 0)
				{
					parts.Add(buffer.ToString());
				}
				else
				{
					((FormatterBase)parts[parts.Count - 1]).SetSuffix(Unquote(buffer));
				}
			}

			if (parts.Count > 0)
			{
				elements = new ElementSegment[parts.Count];
				for (int i = 0; i < elements.Length; i++)
				{
					if (!(parts[i] is string))
					{
						elements[i] = (ElementSegment)parts[i];
						if (!hasTextParts && elements[i].GetResultType() == ConverterKind.String)
						{
							hasTextParts = ((DateFormatPart)elements[i]).IsArray();
						}
						continue;
					}

					string text = (string)parts[i];
					char[] chars = text.ToCharArray();
					// The H/h swap runs after scanning, so a marker anywhere in the pattern
					// affects every text part; the string is rebuilt only when Replace reports a
					// change.
					if (GetOption(TwelveHourOption))
					{
						if (CharComparer.Replace(chars, 0, chars.Length, 'H', 'h'))
						{
							text = new string(chars);
						}
					}
					else if (CharComparer.Replace(chars, 0, chars.Length, 'h', 'H'))
					{
						text = new string(chars);
					}
					elements[i] = new TextLayoutEngine(formatContext, text, false);
					hasTextParts = true;
				}
			}

			// Offsets of all templates are joined in pattern order and exposed through Indices.
			if (offsetList.Count > 0)
			{
				indices = new int[offsetList.Count];
				for (int i = 0; i < indices.Length; i++)
				{
					indices[i] = (int)offsetList[i];
				}
			}

			// The limit is kept only while a step is left, matching the guard in Evaluate.
			if (roundingMilliseconds > 0)
			{
				roundingLimit = DateTime.MaxValue.AddMilliseconds((double)(-roundingMilliseconds));
			}
		}

		/// <summary>
		/// Pending text becomes its own part and a pending template is closed; only when neither is
		/// pending do bare literals become the new formatter's prefix.
		/// </summary>
		private void addChildToParentNode(ArrayList parts, ArrayList offsetList, StringBuilder buffer, bool inText, bool inTemplate, FormatterBase formatter)
		{
			if (inText)
			{
				parts.Add(buffer.ToString());
				buffer.Length = 0;
			}
			else if (inTemplate)
			{
				addChildToParentNode(parts, offsetList, buffer);
			}
			else if (buffer.Length > 0)
			{
				formatter.SetPrefix(Unquote(buffer));
			}
			parts.Add(formatter);
		}

		/// <summary>
		/// Turns the buffer into a FormatTemplate, clears the buffer and appends that template's
		/// offsets to offsetList.
		/// </summary>
		private void addChildToParentNode(ArrayList parts, ArrayList offsetList, StringBuilder buffer)
		{
			FormatTemplate template = new FormatTemplate(formatContext, buffer.ToString());
			buffer.Length = 0;
			parts.Add(template);
			int[] offsets = template.Offsets();
			for (int i = 0; i < offsets.Length; i++)
			{
				offsetList.Add(offsets[i]);
			}
		}

		/// <summary>
		/// Drops double quotes around quoted runs and each backslash while keeping the character
		/// after it, then empties the builder; `"ab"\c` gives "abc".
		/// </summary>
		private string Unquote(StringBuilder text)
		{
			int index = 0;
			while (index < text.Length)
			{
				char ch = text[index];
				if (ch == '"')
				{
					text.Remove(index, 1);
					// An unclosed quote runs to the end, and its text is kept without the opening
					// quote.
					while (index < text.Length && text[index] != '"')
					{
						index++;
					}
					if (index < text.Length)
					{
						text.Remove(index, 1);
					}
				}
				else if (ch == '\\')
				{
					text.Remove(index, 1);
					index++;
				}
				else
				{
					index++;
				}
			}
			string result = text.ToString();
			text.Length = 0;
			return result;
		}
}
