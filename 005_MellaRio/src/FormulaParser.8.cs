/*
 * Turns a number-format pattern into a list of EntryGroup tokens and infers a DataType2 category
 * for it. ParseFormula reads the characters once and dispatches on each one. The static Scan
 * helpers start from a position and return the index where a run stops; the caller uses that index
 * to measure the run, then sets pos so the loop's trailing increment resumes at the next unread
 * character. Category starts at General and later cases read it, so an earlier h or ':' changes
 * how a following m is parsed. BuildReferenceTokens appends Reference tokens to the same Tokens
 * list and sets Finished.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
	internal string ErrorMessage;

	internal bool HasError;

	internal int ErrorPosition;

	internal DataType2 Category;

	/// <summary>
	/// Only the "[h]" branch of ParseFormula adds to this list; it is created in the constructor
	/// and never cleared here, so rows build up across calls.
	/// </summary>
	internal ArrayList PendingRows;

	internal ArrayList Tokens;

	/// <summary>
	/// A single shared array, set in the static constructor, that is added by reference to many
	/// tokens, so changing its contents changes every token that holds it.
	/// </summary>
	internal static string[] DefaultPair;

	internal bool Finished;

	internal FormulaParser()
	{
		Category = DataType2.General;
		Tokens = new ArrayList();
		PendingRows = new ArrayList();
	}

	/// <summary>
	/// The start character is skipped. A character also matches when it sits 32 code points below
	/// target, so a lowercase target matches its uppercase form, for example 'M' (77) + 32 = 109 =
	/// 'm'. Returns chars.Length when nothing matches.
	/// </summary>
	internal static int ScanToCharIgnoreCase(char[] chars, char target, int position)
	{
		position++;
		while (position < chars.Length)
		{
			char c = chars[position];
			if (c == target || c + 32 == target)
			{
				return position;
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Returns chars.Length when target is not found, which is why callers test end &lt;
	/// chars.Length before trusting the match.
	/// </summary>
	internal static int ScanToChar(char[] chars, char target, int position)
	{
		position++;
		while (position < chars.Length)
		{
			if (chars[position] == target)
			{
				return position;
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Returns the first index after position whose character differs from target, for example
	/// "ss.000" with '.' at 2 returns 6.
	/// </summary>
	internal static int ScanPastChar(char[] chars, char target, int position)
	{
		position++;
		while (position < chars.Length && chars[position] == target)
		{
			position++;
		}
		return position;
	}

	/// <summary>
	/// Uses the same case-folding test as ScanToCharIgnoreCase, so end - position is the run
	/// length; "dddd" scanned from 0 returns 4.
	/// </summary>
	internal static int ScanWordEnd(char[] chars, char target, int position)
	{
		position++;
		while (position < chars.Length)
		{
			char c = chars[position];
			if (c != target && c + 32 != target)
			{
				return position;
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Counts '#' and '0' into the ref counters and stops at '.' (setting hasDecimal) or at any
	/// other character. ParseFormula never resets these counters, so they add up across every digit
	/// run in one pattern; "#,##0" from 0 gives digitCount 4, zeroCount 1, hasThousands true and
	/// returns 5.
	/// </summary>
	internal static int ScanNumericLiteral(char[] chars, int position, ref bool hasThousands, ref bool hasDecimal, ref int zeroCount, ref int digitCount)
	{
		while (position < chars.Length)
		{
			char c = chars[position];
			if (c == '#')
			{
				digitCount++;
			}
			else if (c == ',')
			{
				hasThousands = true;
			}
			else if (c == '0')
			{
				zeroCount++;
				digitCount++;
			}
			else if (c == '.')
			{
				hasDecimal = true;
				return position;
			}
			else
			{
				return position;
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Counts the '#' and '0' after a decimal point into count; any '0' clears keepDigits.
	/// </summary>
	internal static int ScanDigitGroup(char[] chars, int position, ref int count, ref bool keepDigits)
	{
		while (position < chars.Length)
		{
			char c = chars[position];
			if (c == '#')
			{
				count++;
			}
			else if (c == '0')
			{
				count++;
				keepDigits = false;
			}
			else
			{
				return position;
			}
			position++;
		}
		return position;
	}

	/// <summary>
	/// Skips '+' and '-', counts '#' and '0', and stops at any other character, including ','. For
	/// "E+00", scanning from the '+' gives count 2.
	/// </summary>
	internal static int ScanSignedNumber(char[] chars, int position, ref int count)
	{
		while (position < chars.Length)
		{
			char c = chars[position];
			if (c == '#')
			{
				count++;
			}
			else if (c != '+' && c != '-')
			{
				if (c == ',' || c != '0')
				{
					return position;
				}
				count++;
			}
			position++;
		}
		return position;
	}

	internal void ParseFormula(string errorMessage, int errorPosition, string format)
	{
		// The key passed to every RecordTableEnumerator.b call that builds token keys and values
		// in this method.
		int stringKey = 10;
		// Tokens is replaced on each call, but Category is not reset, so a second call starts from
		// the category the first call left.
		Tokens = new ArrayList();
		ErrorMessage = errorMessage;
		ErrorPosition = errorPosition;
		char[] chars = format.ToCharArray();
		EntryGroup token = null;
		int end = -1;
		string bracketText = null;
		int groupCount = 0;
		int zeroCount = 0;
		int digitCount = 0;
		bool hasThousands = false;
		bool keepDigits = false;
		bool hasDecimal = false;
		int pos = 0;
		while (pos < chars.Length)
		{
			char ch = chars[pos];
			switch (ch)
			{
			case '"':
				// An unclosed quote makes end chars.Length, so the literal takes the rest of the
				// pattern.
				end = ScanToChar(chars, ch, pos);
				token = new EntryGroup(GroupKind.Literal, format.Substring(pos + 1, end - pos - 1));
				Tokens.Add(token);
				pos = end;
				break;
			case '#':
			case '0':
				hasDecimal = false;
				if (Category == DataType2.General)
				{
					Category = DataType2.Number;
				}
				// The scan stops at '.', so pos = end - 1 lets the '.' case handle the fraction
				// and add to this same token; for "0.00" the '.' branch then records groupCount 2.
				end = ScanNumericLiteral(chars, pos, ref hasThousands, ref hasDecimal, ref zeroCount, ref digitCount);
				token = new EntryGroup(GroupKind.Number, null);
				Tokens.Add(token);
				token.apun.Add(new string[2]
				{
					RecordTableEnumerator.b("", stringKey),
					ValueConverter.abww(zeroCount)
				});
				if (hasThousands)
				{
					token.apun.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						RecordTableEnumerator.b("", stringKey)
					});
				}
				// With no decimal point, an extra pair is placed at the front of the token's list
				// instead of the end.
				if (!hasDecimal)
				{
					token.apun.Insert(0, new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						RecordTableEnumerator.b("", stringKey)
					});
				}
				pos = end - 1;
				break;
			case '$':
			case '\u20ac':
			case '\uffe1':
			case '\uffe5':
				token = new EntryGroup(GroupKind.Currency, ch.ToString());
				Tokens.Add(token);
				Category = DataType2.Currency;
				break;
			case '%':
				Category = DataType2.Percent;
				token = new EntryGroup(GroupKind.Literal, RecordTableEnumerator.b("", stringKey));
				Tokens.Add(token);
				break;
			case '*':
				break;
			case '.':
				if (Category == DataType2.General)
				{
					Category = DataType2.Number;
				}
				// In date or time patterns a dot is just a literal separator.
				if (Category == DataType2.Date || Category == DataType2.Time)
				{
					token = new EntryGroup(GroupKind.Literal, RecordTableEnumerator.b("", stringKey));
					Tokens.Add(token);
				}
				else
				{
					end = ScanDigitGroup(chars, pos + 1, ref groupCount, ref keepDigits);
					// The fraction pairs are added to whatever token was made last; a new Number
					// token is made only when no token exists yet.
					if (token == null)
					{
						token = new EntryGroup(GroupKind.Number, null);
						Tokens.Add(token);
						token.apun.Add(new string[2]
						{
							RecordTableEnumerator.b("", stringKey),
							RecordTableEnumerator.b("", stringKey)
						});
					}
					token.apun.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						ValueConverter.abww(groupCount)
					});
					if (keepDigits)
					{
						token.apun.Add(new string[2]
						{
							RecordTableEnumerator.b("", stringKey),
							""
						});
					}
					pos = end - 1;
				}
				break;
			case '?':
				// A '?' run counts only when a '/' follows somewhere; otherwise the '?' is
				// dropped. For "??/??" the first value is 2 - 0 = 2, and ScanPastChar from the '/'
				// returns 5, so the second value is 5 - 2 = 3.
				end = ScanToChar(chars, '/', pos);
				if (end < chars.Length)
				{
					Category = DataType2.Number;
					token = new EntryGroup(GroupKind.Fraction, null);
					token.apun.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						ValueConverter.abww(end - pos)
					});
					pos = end;
					end = ScanPastChar(chars, '?', end);
					token.apun.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						ValueConverter.abww(end - pos)
					});
					Tokens.Add(token);
					pos = end - 1;
				}
				break;
			case '@':
				if (Category == DataType2.General)
				{
					Category = DataType2.Text;
				}
				token = new EntryGroup(GroupKind.Text, null);
				Tokens.Add(token);
				break;
			case 'A':
			case 'a':
				// An 'a' not followed by 'm' is a plain literal; otherwise pos += 4 plus the loop
				// increment consumes five characters, as in "AM/PM".
				if (pos == chars.Length - 1 || (chars[pos + 1] != 'M' && chars[pos + 1] != 'm'))
				{
					token = new EntryGroup(GroupKind.Literal, ch.ToString());
					Tokens.Add(token);
				}
				else
				{
					token = new EntryGroup(GroupKind.AmPm, null);
					Tokens.Add(token);
					pos += 4;
				}
				break;
			case 'D':
			case 'd':
			{
				end = ScanWordEnd(chars, 'd', pos);
				Category = DataType2.Date;
				int dayLength = end - pos;
				// Exactly four d's give a day-of-week token; one to three, or five or more, give a
				// day token, and two or more also get DefaultPair.
				if (dayLength == 4)
				{
					token = new EntryGroup(GroupKind.DayOfWeek, null);
				}
				else
				{
					token = new EntryGroup(GroupKind.Day, null);
				}
				if (end - pos >= 2)
				{
					token.apun.Add(DefaultPair);
				}
				Tokens.Add(token);
				pos = end - 1;
				break;
			}
			case 'E':
			case 'e':
				// E turns the most recent token into an Exponent token and records the exponent
				// digit count.
				if (token != null)
				{
					token.apum = GroupKind.Exponent;
					int exponentDigits = 0;
					end = ScanSignedNumber(chars, pos + 1, ref exponentDigits);
					token.apun.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						ValueConverter.abww(exponentDigits)
					});
				}
				else
				{
					token = new EntryGroup(GroupKind.Literal, ch.ToString());
					Tokens.Add(token);
				}
				// When any '#' was counted (digitCount differs from zeroCount), the first pair
				// whose key matches is removed and re-added at the end carrying digitCount;
				// "##0.0E+0" gives digitCount 3 against zeroCount 1.
				if (digitCount != zeroCount)
				{
					for (int index = 0; index < token.apun.Count; index++)
					{
						string[] pair = (string[])token.apun[index];
						if (pair[0] == RecordTableEnumerator.b("", stringKey))
						{
							token.apun.RemoveAt(index);
							token.apun.Add(new string[2]
							{
								RecordTableEnumerator.b("", stringKey),
								ValueConverter.abww(digitCount)
							});
							break;
						}
					}
				}
				pos = end - 1;
				break;
			case 'H':
			case 'h':
				end = ScanWordEnd(chars, 'h', pos);
				token = new EntryGroup(GroupKind.Hour, null);
				if (Category == DataType2.General)
				{
					Category = DataType2.Time;
				}
				if (end - pos >= 2)
				{
					token.apun.Add(DefaultPair);
				}
				Tokens.Add(token);
				pos = end - 1;
				break;
			case 'M':
			case 'm':
			{
				end = ScanWordEnd(chars, 'm', pos);
				// An m run is minutes when a ':' follows it, a ':' comes before it, or the
				// category is already Time (as after h); otherwise it is a month and forces Date.
				bool isMinute = (end < chars.Length && chars[end] == ':') || (pos != 0 && chars[pos - 1] == ':') || Category == DataType2.Time;
				if (isMinute)
				{
					if (Category == DataType2.General)
					{
						Category = DataType2.Time;
					}
					token = new EntryGroup(GroupKind.Minute, null);
					if (end - pos >= 2)
					{
						token.apun.Add(DefaultPair);
					}
				}
				else
				{
					Category = DataType2.Date;
					token = new EntryGroup(GroupKind.Month, null);
					int monthLength = end - pos;
					// The month run length picks the pairs: 1 adds none, 2 adds DefaultPair, 3 and
					// 5 each add one keyed pair, and 4 or 6 and more add a keyed pair plus
					// DefaultPair.
					switch (monthLength)
					{
					case 1:
						break;
					case 2:
						token.apun.Add(DefaultPair);
						break;
					case 3:
						token.apun.Add(new string[2]
						{
							RecordTableEnumerator.b("", stringKey),
							RecordTableEnumerator.b("", stringKey)
						});
						break;
					case 5:
						token.apun.Add(new string[2]
						{
							RecordTableEnumerator.b("", stringKey),
							RecordTableEnumerator.b("", stringKey)
						});
						break;
					default:
						token.apun.Add(new string[2]
						{
							RecordTableEnumerator.b("", stringKey),
							RecordTableEnumerator.b("", stringKey)
						});
						token.apun.Add(DefaultPair);
						break;
					}
				}
				Tokens.Add(token);
				pos = end - 1;
				break;
			}
			case 'S':
			case 's':
				end = ScanWordEnd(chars, 's', pos);
				token = new EntryGroup(GroupKind.Second, null);
				if (Category == DataType2.General)
				{
					Category = DataType2.Time;
				}
				if (end - pos >= 2)
				{
					token.apun.Add(DefaultPair);
				}
				// For fractional seconds, ScanPastChar starts at the '.' and end - pos - 1 counts
				// the zeros; "ss.00" gives pos 2, end 5, value 2.
				pos = end;
				if (end != chars.Length && chars[end] == '.')
				{
					end = ScanPastChar(chars, '0', pos);
					token.apun.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						ValueConverter.abww(end - pos - 1)
					});
				}
				Tokens.Add(token);
				pos = end - 1;
				break;
			case 'Y':
			case 'y':
				end = ScanWordEnd(chars, 'y', pos);
				Category = DataType2.Date;
				token = new EntryGroup(GroupKind.Year, null);
				// Years need three or more y's for DefaultPair, where d, h, m and s need only two.
				if (end - pos > 2)
				{
					token.apun.Add(DefaultPair);
				}
				Tokens.Add(token);
				pos = end - 1;
				break;
			case '[':
				end = ScanToChar(chars, ']', pos);
				bracketText = format.Substring(pos + 1, end - pos - 1);
				// "[h]" adds an hour token and a PendingRows entry. Other bracket text that does
				// not start with '$' and that FormulaParser3.IsKnownFunctionName accepts is tried
				// as a color name, and only a non-empty Color yields a token.
				if (bracketText.Length == 1 && (bracketText[0] == 'H' || bracketText[0] == 'h'))
				{
					PendingRows.Add(new string[2]
					{
						RecordTableEnumerator.b("", stringKey),
						RecordTableEnumerator.b("", stringKey)
					});
					token = new EntryGroup(GroupKind.Hour, null);
					Tokens.Add(token);
				}
				else if (bracketText[0] != '$' && FormulaParser3.IsKnownFunctionName(bracketText.ToLower()))
				{
					Color color = Color.FromName(bracketText);
					if (!color.IsEmpty)
					{
						token = new EntryGroup(GroupKind.Color, null);
						token.apun.Add(new string[2]
						{
							RecordTableEnumerator.b("", stringKey),
							ValueConverter.abww(color)
						});
						Tokens.Add(token);
					}
				}
				pos = end;
				break;
			case '\\':
				// A backslash makes the next character its own literal; a backslash at the end of
				// the pattern adds nothing.
				pos++;
				if (pos < format.Length)
				{
					token = new EntryGroup(GroupKind.Literal, format[pos].ToString());
					Tokens.Add(token);
				}
				break;
			case '_':
				// The character after '_' is skipped; a fixed string from b is added in its place,
				// joined to a current literal or started as a new one.
				pos++;
				if (token == null || token.apum != GroupKind.Literal)
				{
					token = new EntryGroup(GroupKind.Literal, RecordTableEnumerator.b("", stringKey));
					Tokens.Add(token);
				}
				else
				{
					token.apuo = token.apuo + RecordTableEnumerator.b("", stringKey);
				}
				break;
			default:
				// Consecutive plain characters are merged into one Literal token by adding them to
				// apuo.
				if (token == null || token.apum != GroupKind.Literal)
				{
					token = new EntryGroup(GroupKind.Literal, ch.ToString());
					Tokens.Add(token);
				}
				else
				{
					token.apuo = token.apuo + ch;
				}
				break;
			}
			pos++;
		}
	}

	internal void RecordError(int position)
	{
		HasError = true;
		ErrorPosition = position;
		// The message is a b string with the numeric position added at its end.
		ErrorMessage = RecordTableEnumerator.b("", 18) + position;
	}

	internal void BuildReferenceTokens(int count)
	{
		// Finished is set for any count, but only 2, 3 and 4 add tokens: count - 1 Reference
		// tokens, each with two pairs, whose second value embeds ErrorPosition and the index 0, 1
		// or 2.
		Finished = true;
		EntryGroup val = null;
		string text = RecordTableEnumerator.b("", 5);
		string text2 = RecordTableEnumerator.b("", 5);
		switch (count)
		{
		case 2:
			val = new EntryGroup(GroupKind.Reference, null);
			val.apun.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 5)
			});
			val.apun.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 5) + ErrorPosition + RecordTableEnumerator.b("", 5) + 0
			});
			Tokens.Add(val);
			break;
		case 3:
			val = new EntryGroup(GroupKind.Reference, null);
			val.apun.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 5)
			});
			val.apun.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 5) + ErrorPosition + RecordTableEnumerator.b("", 5) + 0
			});
			Tokens.Add(val);
			val = new EntryGroup(GroupKind.Reference, null);
			val.apun.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 5)
			});
			val.apun.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 5) + ErrorPosition + RecordTableEnumerator.b("", 5) + 1
			});
			Tokens.Add(val);
			break;
		case 4:
			val = new EntryGroup(GroupKind.Reference, null);
			val.apun.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 5)
			});
			val.apun.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 5) + ErrorPosition + RecordTableEnumerator.b("", 5) + 0
			});
			Tokens.Add(val);
			val = new EntryGroup(GroupKind.Reference, null);
			val.apun.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 5)
			});
			val.apun.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 5) + ErrorPosition + RecordTableEnumerator.b("", 5) + 1
			});
			Tokens.Add(val);
			val = new EntryGroup(GroupKind.Reference, null);
			val.apun.Add(new string[2]
			{
				text,
				RecordTableEnumerator.b("", 5)
			});
			val.apun.Add(new string[2]
			{
				text2,
				RecordTableEnumerator.b("", 5) + ErrorPosition + RecordTableEnumerator.b("", 5) + 2
			});
			Tokens.Add(val);
			break;
		}
	}

	internal string ReadEmpty()
	{
		return null;
	}

	static FormulaParser()
	{
		DefaultPair = new string[2]
		{
			RecordTableEnumerator.b("", 12),
			RecordTableEnumerator.b("", 12)
		};
	}
}
