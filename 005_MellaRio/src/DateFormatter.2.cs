using System;
using System.Text;
using System.Collections;

/// <summary>
/// Parses and applies a date/time number format.
/// </summary>
internal class DateFormatter : DateExpression
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DateFormatter"/> class.
	/// </summary>
	/// <param name = "format">Format</param>
	/// <param name = "str">Str</param>
	internal DateFormatter(FormatContext format, string str) : 
			base(format, str)
	{
	}

	/// <summary>
	/// Returns the value offsets collected from the literal parts.
	/// </summary>
	internal override int[] Offsets()
	{
		return akke;
	}

	/// <summary>
	/// Formats the given date.
	/// </summary>
	/// <param name = "context">Context</param>
	/// <param name = "date">Date</param>
	/// <param name = "value">Value</param>
	/// <param name = "round">Whether the date is rounded to the shown precision</param>
	/// <returns>Result</returns>
	internal override FormatResult2 Format(ValueContext context,
		DateTime date, double value, bool round)
	{
		// A rounding offset of zero means three or more fraction digits are shown, so there is
		// nothing to round.
		if (round && akkf != 0 && gfi())
		{
			// Past this threshold, adding the rounding offset would overflow DateTime.MaxValue and
			// throw, so the date is formatted as it stands.
			if (date.CompareTo(akkg) > 0)
			{
				FormatResult2 unrounded = base.Format(context, date, value, round);
				if (unrounded.afvl() == ValueKind2.Error)
				{
					unrounded.afvi(context.aoro());
				}
				return unrounded;
			}

			// Rounding works by adding half of the smallest shown unit before truncating: with no
			// fraction digits 500 ms moves 12:00:59.6 to 12:01:00.1, which prints as 12:01:00.
			date = date.AddMilliseconds(akkf);
		}

		FormatResult2 result = base.Format(context, date, value, false);
		if (result.afvl() != ValueKind2.Error)
		{
			return result;
		}

		if (akke != null)
		{
			result.afvi(akke);
		}

		// Fallback for when the whole format fails: each part is formatted by itself, with date
		// parts taking the date and number parts taking zero.
		StringBuilder text = new StringBuilder();
		int position = 0;
		int index = 0;
		while (index < akkb.Length)
		{
			if (akkb[index].GetValueType() != ValueKind2.Number)
			{
				FormatResult2 part = ((DateExpression)akkb[index]).Format(context, date,
					value, false);
				text.Append(part.afvi());
			}
			else
			{
				TokenParserBase composite = (TokenParserBase)akkb[index];
				// The returned position carries forward, so each number part continues where the
				// previous one stopped in the shared result.
				position = __n5feceb66ffc86f38d952786c(result,
					composite.__n5feceb66ffc86f38d952786c(context, TypeCode.Double, (object)0d),
					text, position);
			}

			index++;
		}

		result.afvi(ValueKind2.String, text.ToString());
		return result;
	}

	/// <summary>
	/// Splits the pattern into its tokens.
	/// </summary>
	/// <param name = "pattern">Pattern</param>
	/// <param name = "index">Start index</param>
	/// <param name = "length">End index</param>
	protected override void Parse(char[] pattern, int index, int length)
	{
		akkc = false;
		akkd = false;
		// Half of the smallest shown unit, in milliseconds, used for rounding.
		akkf = 500;
		bool datePending = false;
		bool literalPending = false;
		ArrayList tokens = new ArrayList(3);
		ArrayList values = new ArrayList(3);
		StringBuilder literal = new StringBuilder(length - index);
		// The pattern is rewritten into the builder first, and all later indexes refer to that
		// rewritten copy.
		gfi(pattern, index, length, literal);
		pattern = literal.ToString().ToCharArray();
		literal.Length = 0;
		index = 0;
		length = pattern.Length;
		while (index < length)
		{
			char current = pattern[index];
			switch (current)
			{
			case '*':
			case '_':
				if (datePending)
				{
					tokens.Add(literal.ToString());
					literal.Length = 0;
					datePending = false;
				}

				literalPending = true;
				// The marker and the character after it are taken as a pair; a trailing '*' or '_'
				// is kept alone.
				literal.Append(pattern[index]);
				index++;
				if (index < length)
				{
					literal.Append(pattern[index]);
					index++;
				}
				break;
			case 'd':
			case 'g':
			case 'h':
			case 'm':
			case 's':
			case 'y':
			case 'G':
			case 'H':
				if (literalPending)
				{
					FlushLiteral(tokens, values, literal);
					literalPending = false;
				}

				datePending = true;
				literal.Append(pattern[index]);
				index++;
				break;
			case 'M':
			{
				int runStart = index;
				index++;
				while (index < length &&
					pattern[index] == 'M')
				{
					index++;
				}

				// Exactly five M's form their own token; every other run length stays in the date
				// pattern text.
				if (index - runStart == 5)
				{
					AddToken(tokens, values, literal, datePending, literalPending,
						new FixedPart(Workbook, null, null));
					datePending = false;
					literalPending = false;
				}
				else
				{
					if (literalPending)
					{
						FlushLiteral(tokens, values, literal);
						literalPending = false;
					}

					datePending = true;
					for (; runStart < index; runStart++)
					{
						literal.Append('M');
					}
				}

				break;
			}
			case '.':
				// A dot only starts fractional seconds when it directly follows 's'; "s.000" gives
				// three digits and turns rounding off.
				if (index > 0 &&
					pattern[index - 1] == 's')
				{
					index++;
					int digitsStart = index;
					while (index < length &&
						pattern[index] == '0')
					{
						index++;
					}

					int digits = index - digitsStart;
					if (digits > 0)
					{
						AddToken(tokens, values, literal, datePending, literalPending,
							new FractionalSecondsFormatter(Workbook, null, null, digits));
						datePending = false;
						literalPending = false;
						switch (digits)
						{
						case 1:
							akkf = Math.Min(50, akkf);
							break;
						case 2:
							akkf = Math.Min(5, akkf);
							break;
						default:
							akkf = 0;
							break;
						}
					}
					else
					{
						// The index already points past the dot here, so it is not advanced again.
						literal.Append('.');
					}
				}
				else
				{
					literal.Append('.');
					index++;
				}

				break;
			case 'A':
			case 'a':
				// Every marker form needs at least three characters, so shorter tails fall through
				// to ScanValue below.
				if (index + 2 < pattern.Length)
				{
					char next = pattern[index + 1];
					if (next == '/')
					{
						if (pattern[index + 2] == 'p' ||
							pattern[index + 2] == 'P')
						{
							AddToken(tokens, values, literal, datePending, literalPending,
								new PairPart(Workbook, null, null, new string(pattern, index, 1),
									new string(pattern, index + 2, 1)));
							datePending = false;
							literalPending = false;
							index += 3;
							// Records that a 12-hour marker exists; it later decides which way the
							// hour letters are case-converted.
							__n5feceb66ffc86f38d952786c((short)128, true);
							break;
						}
					}
					else if (next == 'M' ||
						next == 'm')
					{
						if (pattern[index + 2] == '/' &&
							index + 4 < pattern.Length &&
							(pattern[index + 3] == 'p' ||
								pattern[index + 3] == 'P') &&
							(pattern[index + 4] == 'm' ||
								pattern[index + 4] == 'M'))
						{
							AddToken(tokens, values, literal, datePending, literalPending,
								new PairPart(Workbook, null, null, new string(pattern, index, 2),
									new string(pattern, index + 3, 2)));
							datePending = false;
							literalPending = false;
							__n5feceb66ffc86f38d952786c((short)128, true);
							index += 5;
							break;
						}
					}
					else if (next == 'A' ||
						next == 'a')
					{
						int runEnd = index + 2;
						while (runEnd < pattern.Length &&
							(pattern[runEnd] == 'A' ||
								pattern[runEnd] == 'a'))
						{
							runEnd++;
						}

						// Runs of three A's take the short form and four or more the long form;
						// two A's alone are scanned as ordinary text.
						if (runEnd - index > 2)
						{
							AddToken(tokens, values, literal, datePending, literalPending,
								new FormatTokenWriter(Workbook, null, null, runEnd - index > 3));
							datePending = false;
							literalPending = false;
							index = runEnd;
							break;
						}
					}
				}

				index = ScanValue(pattern, index, pattern.Length, literal);
				break;
			case '[':
			{
				int unit = -1;
				if (index + 1 < length)
				{
					switch (pattern[index + 1])
					{
					case 'h':
					case 'H':
						unit = 0;
						break;
					case 'm':
					case 'M':
						unit = 1;
						break;
					case 's':
					case 'S':
						unit = 2;
						break;
					}
				}

				if (unit > -1)
				{
					akkc = true;
					index += 2;
					int unitStart = index;
					while (index < length &&
						pattern[index] != ']')
					{
						index++;
					}

					// Steps past the closing bracket. The width passed on is counted from after
					// the unit letter and includes the ']', so "[hh]" gives 2.
					index++;
					AddToken(tokens, values, literal, datePending, literalPending,
						new TimeOffsetFormatter(Workbook, null, null, unit, index - unitStart));
					datePending = false;
					literalPending = false;
				}
				else
				{
					// A bracket without an elapsed unit is scanned as bracketed text.
					index = Workbook.afvy(pattern, index, length, literal, false);
				}

				break;
			}
			case '\u4E0A':
				if (index + 4 < pattern.Length &&
					pattern[index + 1] == Alignment.mhv[1] &&
					pattern[index + 2] == '/' &&
					pattern[index + 3] == Alignment.mhw[0] &&
					pattern[index + 4] == Alignment.mhw[1])
				{
					AddToken(tokens, values, literal, datePending, literalPending,
						new PairPart(Workbook, null, null, new string(pattern, index, 2),
							new string(pattern, index + 3, 2)));
					datePending = false;
					literalPending = false;
					__n5feceb66ffc86f38d952786c((short)128, true);
					index += 5;
				}
				else
				{
					literal.Append(pattern[index]);
					index++;
				}

				break;
			default:
				index = ScanValue(pattern, index, length, literal);
				break;
			}
		}

		// Text left over at the end goes to the date pattern, to a literal expression, or onto the
		// previous token, in that order.
		if (datePending)
		{
			tokens.Add(literal.ToString());
		}
		else if (literalPending)
		{
			FlushLiteral(tokens, values, literal);
		}
		else if (literal.Length > 0)
		{
			if (tokens.Count <= 0)
			{
				tokens.Add(literal.ToString());
			}
			else
			{
				((AffixedFormatBase)tokens[tokens.Count - 1]).__n5feceb66ffc86f38d952786c(
					StripQuotes(literal));
			}
		}

		if (tokens.Count > 0)
		{
			akkb = new CellFormat14[tokens.Count];
			int tokenIndex = 0;
			while (tokenIndex < akkb.Length)
			{
				string datePattern = tokens[tokenIndex] as string;
				if (datePattern != null)
				{
					char[] chars = datePattern.ToCharArray();
					// With an AM/PM marker the hour letters are converted one way, and without one
					// the other way.
					if (__n5feceb66ffc86f38d952786c((short)128))
					{
						if (TokenParserBase.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'H', 'h'))
						{
							datePattern = new string(chars);
						}
					}
					else if (TokenParserBase.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'h', 'H'))
					{
						datePattern = new string(chars);
					}

					akkb[tokenIndex] = new NamedToken(Workbook, datePattern, false);
					akkd = true;
				}
				else
				{
					akkb[tokenIndex] = (CellFormat14)tokens[tokenIndex];
					// When no date pattern text has matched, a string-valued token can mark the
					// format as matched instead.
					if (!akkd &&
						akkb[tokenIndex].GetValueType() == ValueKind2.String)
					{
						akkd = ((DateExpression)akkb[tokenIndex]).gfi();
					}
				}

				tokenIndex++;
			}
		}

		if (values.Count > 0)
		{
			akke = new int[values.Count];
			int valueIndex;
			for (valueIndex = 0; valueIndex < akke.Length; valueIndex++)
			{
				akke[valueIndex] = (int)values[valueIndex];
			}
		}

		// The threshold is set only when rounding applies, and Format checks it only in that case
		// too.
		if (akkf > 0)
		{
			DateTime maxDate = DateTime.MaxValue;
			akkg = maxDate.AddMilliseconds(-akkf);
		}
	}

	/// <summary>
	/// Adds a token to the token list, flushing the pending text first.
	/// </summary>
	/// <param name = "tokens">Tokens</param>
	/// <param name = "values">Values</param>
	/// <param name = "literal">Literal</param>
	/// <param name = "datePending">Whether the pending text is a date pattern</param>
	/// <param name = "literalPending">Whether the pending text is a literal expression</param>
	/// <param name = "token">Token</param>
	private void AddToken(ArrayList tokens, ArrayList values
		, StringBuilder literal, bool datePending, bool literalPending, AffixedFormatBase token)
	{
		if (datePending)
		{
			tokens.Add(literal.ToString());
			literal.Length = 0;
		}
		else if (literalPending)
		{
			FlushLiteral(tokens, values, literal);
		}
		else if (literal.Length > 0)
		{
			// Plain text in front of a token becomes that token's prefix and is not kept as a
			// separate token.
			token.SetPrefix(StripQuotes(literal));
		}

		tokens.Add(token);
	}

	/// <summary>
	/// Adds the pending literal as an expression to the token list and collects its indexes.
	/// </summary>
	/// <param name = "tokens">Tokens</param>
	/// <param name = "values">Values</param>
	/// <param name = "literal">Literal</param>
	private void FlushLiteral(ArrayList tokens, ArrayList values,
		StringBuilder literal)
	{
		CompositeExpression expression;
		expression = new CompositeExpression(Workbook, literal.ToString());
		literal.Length = 0;
		tokens.Add(expression);
		int[] indexes;
		indexes = expression.GetIndexes();
		int index;
		index = 0;
		while (index < indexes.Length)
		{
			int offset = indexes[index];
			// Offsets from every literal expression are added to one list in pattern order;
			// Offsets() returns that list.
			values.Add(offset);
			index++;
		}
	}

	/// <summary>
	/// Removes quotes and escape characters from the literal and clears it.
	/// </summary>
	/// <param name = "literal">Literal</param>
	/// <returns>literal</returns>
	private string StripQuotes(StringBuilder literal)
	{
		int index;
		index = 0;
		while (index < literal.Length)
		{
			char current = literal[index];
			if (current == '\"')
			{
				literal.Remove(index, 1);
				while (index < literal.Length)
				{
					// The closing quote is removed, and the index steps back so that the increment
					// below resumes at the next character.
					if (literal[index] == '\"')
					{
						literal.Remove(index, 1);
						index--;
						break;
					}

					index++;
				}
			}
			else if (current == '\\')
			{
				// Removing the backslash moves the escaped character into this slot; the increment
				// then skips it so it is kept as written.
				literal.Remove(index, 1);
			}

			index++;
		}

		string text;
		text = literal.ToString();
		literal.Length = 0;
		return text;
	}

	/// <summary>
	/// Whether the pattern holds an elapsed time part.
	/// </summary>
	public override bool HasElapsedTime()
	{
		return akkc;
	}

	/// <summary>
	/// Whether a date part was matched.
	/// </summary>
	public override bool HasMatch()
	{
		return akkd;
	}

	/// <summary>
	/// The kind of value this format produces.
	/// </summary>
	public override ValueKind2 GetResultKind()
	{
		return ValueKind2.String;
	}

	/// <summary>
	/// Passes the visitor to every token.
	/// </summary>
	/// <param name = "visitor">Visitor</param>
	public override void Accept(FormatVisitor visitor)
	{
		CellFormat14[] parts;
		parts = akkb;
		int index;
		index = 0;
		while (index < parts.Length)
		{
			CellFormat14 part = parts[index];
			part.Visit(visitor);
			index++;
		}
	}
}
