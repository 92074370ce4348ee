/*
 * Evaluates a group of spreadsheet functions (minimum, remainder, rounding to a multiple, text
 * length and slicing, find, search, replace, lookup, conditional choice, index and a
 * reference-resolving call) as part of the formula evaluator. Each method receives a function-call
 * node and the cell being computed, evaluates its child nodes through the shared Evaluate
 * dispatcher, and converts the results with ValueConverter using the workbook's 1904-date option.
 * Spreadsheet errors travel back as FormulaError return values. A wrong argument count instead
 * throws FormulaException naming the sheet and cell address. Array values are jagged row arrays,
 * and sheet ranges arrive as ViewState2 objects that are resolved to cells through Context.
 */
using System;

internal partial class FormulaEvaluator
{
		/// <summary>
		/// Returns the smallest numeric value over all arguments, flattening array arguments row by
		/// row; for example, arguments 5 and {3, 8} give 3.
		/// </summary>
		private object EvaluateMin2(FormulaNode node, Cell cell)
		{
			// Between 1 and 30 arguments are accepted; any other count, or no child list, falls
			// through to the FormulaException at the end.
			if (node.GetChildren() != null && node.GetChildren().Count != 0 && node.GetChildren().Count <= 30)
			{
				double min = 0.0;
				// The first flag lets the first number seen replace the 0.0 seed, so negative
				// values are not compared against zero.
				bool first = true;
				for (int i = 0; i < node.GetChildren().Count; i++)
				{
					FormulaNode argument = (FormulaNode)node.GetChildren()[i];
					object value = Evaluate(argument, cell);
					// Empty arguments are skipped entirely rather than counted as zero.
					if (value != null)
					{
						if (value is FormulaError)
						{
							return value;
						}
						if (value is Array)
						{
							Array rows = (Array)value;
							for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
							{
								Array row = (Array)rows.GetValue(rowIndex);
								// A null row in the array is skipped, as are null elements inside
								// a row.
								if (row != null)
								{
									for (int j = 0; j < row.Length; j++)
									{
										object item = row.GetValue(j);
										if (item == null)
										{
											continue;
										}
										// Every non-empty array element goes through strict
										// conversion, so one non-numeric element returns its error
										// for the whole call.
										item = ValueConverter.ToNumberStrict(item, Context.Options().IsDate1904());
										if (item is FormulaError)
										{
											return item;
										}
										double itemNumber = (double)item;
										if (first)
										{
											min = itemNumber;
											first = false;
										}
										else if (itemNumber < min)
										{
											min = itemNumber;
										}
									}
								}
							}
							// Array arguments are fully handled above, so the scalar conversion
							// below is only for non-array values.
							continue;
						}
						value = ValueConverter.ToNumberStrict(value, Context.Options().IsDate1904());
						if (value is FormulaError)
						{
							return value;
						}
						double number = (double)value;
						if (first)
						{
							min = number;
							first = false;
						}
						else if (number < min)
						{
							min = number;
						}
					}
				}
				// When every argument and element was empty, no number was seen and the result is
				// 0.0 rather than an error.
				if (first)
				{
					return 0.0;
				}
				return min;
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Returns the remainder whose sign follows the divisor, matching the spreadsheet MOD rule
		/// rather than the C# % operator.
		/// </summary>
		private object EvaluateMod(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() != null && node.GetChildren().Count == 2)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[0];
				object dividend = Evaluate(argument, cell);
				argument = (FormulaNode)node.GetChildren()[1];
				object divisor = Evaluate(argument, cell);
				// An empty divisor is checked before the dividend, so an empty divisor gives a
				// division error even when the dividend is also empty.
				if (divisor == null)
				{
					return FormulaError.DivisionByZero;
				}
				if (dividend == null)
				{
					return 0.0;
				}
				dividend = ValueConverter.ToNumber(dividend, Context.Options().IsDate1904());
				divisor = ValueConverter.ToNumber(divisor, Context.Options().IsDate1904());
				// ToNumber may return a FormulaError or another non-double value; either is
				// returned as the result unchanged, dividend first.
				if (!(dividend is double))
				{
					return dividend;
				}
				if (!(divisor is double))
				{
					return divisor;
				}
				double dividendNumber = (double)dividend;
				double divisorNumber = (double)divisor;
				// Divisors smaller in magnitude than double.Epsilon, which in practice means
				// exactly zero, count as division by zero.
				if (Math.Abs(divisorNumber) < double.Epsilon)
				{
					return FormulaError.DivisionByZero;
				}
				if (Math.Abs(dividendNumber) < double.Epsilon)
				{
					return 0.0;
				}
				double remainder = dividendNumber % divisorNumber;
				// C# % takes the sign of the dividend, so a mismatch is corrected by adding the
				// divisor. For -7 and 3, % gives -1, then -1 + 3 = 2; for 7 and -3, % gives 1,
				// then 1 + -3 = -2.
				if (remainder != 0.0 && Math.Sign(remainder) != Math.Sign(divisorNumber))
				{
					remainder += divisorNumber;
				}
				return remainder;
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Rounds the first argument to the nearest multiple of the second; a zero number or
		/// multiple yields 0.0, and opposite signs yield a Number error.
		/// </summary>
		private object EvaluateMRound2(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() != null && node.GetChildren().Count == 2)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[0];
				object value = Evaluate(argument, cell);
				value = ValueConverter.ToNumber(value, Context.Options().IsDate1904());
				if (value is FormulaError)
				{
					return value;
				}
				argument = (FormulaNode)node.GetChildren()[1];
				object multiple = ValueConverter.ToNumber(Evaluate(argument, cell), Context.Options().IsDate1904());
				if (multiple is FormulaError)
				{
					return multiple;
				}
				// Both casts rely on the FormulaError checks above, assuming ToNumber returns a
				// double in every other case.
				double number = (double)value;
				double multipleNumber = (double)multiple;
				if (number == 0.0 || multipleNumber == 0.0)
				{
					return 0.0;
				}
				if (number * multipleNumber < 0.0)
				{
					return FormulaError.Number;
				}
				// The quotient plus 0.5 is truncated by the int cast. For 10 and 3: 3.333 + 0.5 =
				// 3.833, truncated to 3, giving 9; for 11 and 3: 3.667 + 0.5 = 4.167, truncated to
				// 4, giving 12. Two negatives give a positive quotient, so -10 and -3 give -9.
				int factor = (int)(number / multipleNumber + 0.5);
				return multipleNumber * (double)factor;
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Hands the whole node to a new LookupFunction built with this evaluator and the shared
		/// Context, so each call starts from a fresh helper.
		/// </summary>
		private object EvaluateDelegated(FormulaNode node, Cell cell)
		{
			LookupFunction lookup = new LookupFunction(this, Context);
			return lookup.Evaluate(node, cell);
		}

		/// <summary>
		/// Returns the character count of the argument's text, or its byte count through
		/// TextFunctions.ByteLength when useBytes is set. An empty argument counts as 0.
		/// </summary>
		private object EvaluateLen(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() != null && node.GetChildren().Count == 1)
			{
				object value = Evaluate((FormulaNode)node.GetChildren()[0], cell);
				if (value == null)
				{
					return 0.0;
				}
				if (value is FormulaError)
				{
					return value;
				}
				// Array arguments produce an array of lengths with the same shape. Null elements
				// give 0.0, and a null row leaves the matching result row null.
				if (value is Array)
				{
					Array rows = (Array)value;
					object[][] result = new object[rows.Length][];
					for (int i = 0; i < rows.Length; i++)
					{
						Array row = (Array)rows.GetValue(i);
						if (row != null)
						{
							result[i] = new object[row.Length];
							for (int j = 0; j < row.Length; j++)
							{
								value = row.GetValue(j);
								if (value == null)
								{
									result[i][j] = 0.0;
								}
								else if (useBytes)
								{
									result[i][j] = (double)TextFunctions.ByteLength(value.ToString());
								}
								else
								{
									result[i][j] = (double)value.ToString().Length;
								}
							}
						}
					}
					return result;
				}
				// Dates are measured as their serial number text, so the result is the length of
				// that number's string form, not of a formatted date.
				if (value is DateTime)
				{
					value = DateConverter.ToSerial((DateTime)value, Context.Options().IsDate1904());
				}
				string text = value.ToString();
				if (!useBytes)
				{
					return (double)text.Length;
				}
				return (double)TextFunctions.ByteLength(text);
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Returns the leading characters of the first argument; the optional second argument gives
		/// the count and defaults to one character.
		/// </summary>
		private object EvaluateLeft(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() != null && (node.GetChildren().Count == 1 || node.GetChildren().Count == 2))
			{
				int count = node.GetChildren().Count;
				if (count == 1)
				{
					object value = Evaluate((FormulaNode)node.GetChildren()[0], cell);
					value = ValueConverter.ToText(value);
					if (value is FormulaError)
					{
						return value;
					}
					string text = value.ToString();
					if (useBytes)
					{
						// In byte mode the single-argument form is delegated wholly to
						// TextFunctions.LeftByte, including the empty-text case.
						return TextFunctions.LeftByte(text);
					}
					if (text.Length <= 0)
					{
						return "";
					}
					return text.Substring(0, 1);
				}
				if (count != 2)
				{
					throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula.");
				}
				object source = Evaluate((FormulaNode)node.GetChildren()[0], cell);
				source = ValueConverter.ToText(source);
				if (source is FormulaError)
				{
					return source;
				}
				object length = Evaluate((FormulaNode)node.GetChildren()[1], cell);
				length = ValueConverter.ToNumber(length, Context.Options().IsDate1904());
				if (length is FormulaError)
				{
					return length;
				}
				string sourceText = source.ToString();
				// The count is truncated toward zero, so a count of 2.9 becomes 2 and "abc" gives
				// "ab".
				int characters = (int)NumberConverter.ToDouble(length);
				// Byte mode is delegated before the negative check below, so
				// TextFunctions.LeftBytes sees negative counts itself.
				if (useBytes)
				{
					return TextFunctions.LeftBytes(sourceText, characters);
				}
				if (characters < 0)
				{
					return FormulaError.Value;
				}
				// A count at or beyond the text length returns the whole text instead of letting
				// Substring throw.
				if (characters >= sourceText.Length)
				{
					return sourceText;
				}
				return sourceText.Substring(0, characters);
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Mirrors EvaluateLeft but takes characters from the end of the text; one argument means
		/// the last character.
		/// </summary>
		private object EvaluateRight(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() != null && (node.GetChildren().Count == 1 || node.GetChildren().Count == 2))
			{
				int count = node.GetChildren().Count;
				if (count == 1)
				{
					object value = Evaluate((FormulaNode)node.GetChildren()[0], cell);
					value = ValueConverter.ToText(value);
					if (value is FormulaError)
					{
						return value;
					}
					string text = value.ToString();
					if (useBytes)
					{
						return TextFunctions.RightByte(text);
					}
					if (text.Length <= 0)
					{
						return "";
					}
					// Returns the last character only; empty text was already handled above.
					return text.Substring(text.Length - 1, 1);
				}
				if (count == 2)
				{
					object source = Evaluate((FormulaNode)node.GetChildren()[0], cell);
					source = ValueConverter.ToText(source);
					if (source is FormulaError)
					{
						return source;
					}
					// ToText has already turned any non-error value into text, which this cast
					// depends on.
					string sourceText = (string)source;
					object length = Evaluate((FormulaNode)node.GetChildren()[1], cell);
					length = ValueConverter.ToNumber(length, Context.Options().IsDate1904());
					if (length is FormulaError)
					{
						return length;
					}
					int characters = (int)NumberConverter.ToDouble(length);
					if (useBytes)
					{
						return TextFunctions.RightBytes(sourceText, characters);
					}
					if (characters < 0)
					{
						return FormulaError.Value;
					}
					if (characters >= sourceText.Length)
					{
						return sourceText;
					}
					// The start is the length minus the count, so "hello" with a count of 2 starts
					// at 3 and gives "lo".
					return sourceText.Substring(sourceText.Length - characters, characters);
				}
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Returns a slice of the first argument's text, given a one-based start position and a
		/// character count.
		/// </summary>
		private object EvaluateMid(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 3)
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
			}
			// All three arguments are evaluated before any check, so an error in the start or
			// length node's evaluation happens even when the source is empty.
			object source = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			object start = Evaluate((FormulaNode)node.GetChildren()[1], cell);
			object length = Evaluate((FormulaNode)node.GetChildren()[2], cell);
			// An empty start or length is an error even when the source itself is empty, because
			// this check comes first.
			if (start == null || length == null)
			{
				return FormulaError.Value;
			}
			if (source == null)
			{
				return "";
			}
			if (source is FormulaError)
			{
				return source;
			}
			string value;
			// Booleans are turned into the uppercase words TRUE and FALSE rather than the .NET
			// "True" and "False".
			if (Type.GetTypeCode(source.GetType()) == TypeCode.Boolean)
			{
				if ((bool)source)
				{
					value = "TRUE";
				}
				else
				{
					value = "FALSE";
				}
			}
			else
			{
				// An array source must hold exactly one element, found in its first row; its
				// single value is then used as text.
				if (source is Array)
				{
					Array array = (Array)source;
					if (array.Length > 1)
					{
						return FormulaError.Value;
					}
					array = (Array)array.GetValue(0);
					if (array.Length > 1)
					{
						return FormulaError.Value;
					}
					source = array.GetValue(0);
					if (source == null)
					{
						return "";
					}
					if (source is bool)
					{
						if ((bool)source)
						{
							value = "TRUE";
						}
						else
						{
							value = "FALSE";
						}
					}
				}
				value = source.ToString();
			}
			int startIndex = 0;
			start = ValueConverter.ToNumber(start, Context.Options().IsDate1904());
			if (start is double)
			{
				// The one-based start becomes a zero-based index; a start below 1 is a Value
				// error.
				startIndex = (int)NumberConverter.ToDouble(start) - 1;
				if (startIndex < 0)
				{
					return FormulaError.Value;
				}
				int characters = 0;
				length = ValueConverter.ToNumber(length, Context.Options().IsDate1904());
				if (length is double)
				{
					characters = (int)NumberConverter.ToDouble(length);
					if (useBytes)
					{
						// Byte mode gets the start back in its one-based form and bypasses the
						// character-mode checks below.
						return TextFunctions.MidBytes(value, startIndex + 1, characters);
					}
					if (characters < 0)
					{
						return FormulaError.Value;
					}
					if (startIndex < 0)
					{
						return value;
					}
					if (startIndex >= value.Length)
					{
						return "";
					}
					// When the slice fits, exactly the requested count is returned: "abcdef" with
					// start 2 and count 3 gives index 1 and "bcd".
					if (characters + startIndex <= value.Length && characters <= value.Length)
					{
						return value.Substring(startIndex, characters);
					}
					// A slice running past the end returns the rest of the text, so "abc" with
					// start 2 and count 10 gives "bc".
					return value.Substring(startIndex);
				}
				// A start or length that did not convert to a number is returned as the result,
				// typically the conversion's error value.
				return length;
			}
			return start;
		}

		/// <summary>
		/// Returns the one-based position of the first argument's text inside the second, with an
		/// optional third argument for where to begin.
		/// </summary>
		private object EvaluateFind(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2)
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
			}
			object findValue = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			// An empty or blank search text returns position 1 without evaluating the text being
			// searched.
			if (findValue == null)
			{
				return 1;
			}
			if (findValue is FormulaError)
			{
				return findValue;
			}
			string findText = findValue.ToString();
			if (findText == "")
			{
				return 1;
			}
			object withinValue = Evaluate((FormulaNode)node.GetChildren()[1], cell);
			if (withinValue == null)
			{
				return FormulaError.Value;
			}
			// An array to search in must hold exactly one element, and that element must not be
			// empty.
			if (withinValue is Array)
			{
				Array array = (Array)withinValue;
				if (array.Length > 1)
				{
					return FormulaError.Value;
				}
				array = (Array)array.GetValue(0);
				if (array.Length > 1)
				{
					return FormulaError.Value;
				}
				withinValue = array.GetValue(0);
				if (withinValue == null)
				{
					return FormulaError.Value;
				}
			}
			if (withinValue is FormulaError)
			{
				return withinValue;
			}
			string withinText = withinValue.ToString();
			if (withinText == "")
			{
				return FormulaError.Value;
			}
			int position;
			if (node.GetChildren().Count == 2)
			{
				if (useBytes)
				{
					return ValueConverter.ToNumber(TextFunctions.FindBytes(findText, withinText), false);
				}
				// With no start argument the search begins at index 0, and the zero-based match
				// index is turned into a one-based position.
				position = withinText.IndexOf(findText);
				if (position == -1)
				{
					return FormulaError.Value;
				}
				position++;
				return (double)position;
			}
			object startValue = Evaluate((FormulaNode)node.GetChildren()[2], cell);
			if (startValue == null)
			{
				return FormulaError.Value;
			}
			// The converted start is used below as a zero-based index into the text, and again as
			// one-based (plus one) for byte mode.
			int startIndex = ValueConverter.ToIndex(Context, startValue, true);
			if (startIndex < 0)
			{
				return FormulaError.Value;
			}
			if (useBytes)
			{
				return TextFunctions.FindBytesFrom(findText, withinText, startIndex + 1);
			}
			// A start at or beyond the text length is a Value error rather than an empty search.
			if (startIndex >= withinText.Length)
			{
				return FormulaError.Value;
			}
			position = withinText.IndexOf(findText, startIndex);
			if (position == -1)
			{
				return FormulaError.Value;
			}
			position++;
			return (double)position;
		}

		/// <summary>
		/// Finds one text inside another case-insensitively by uppercasing both sides, then leaves
		/// the matching and start handling to TextFunctions.
		/// </summary>
		private object SearchText(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2)
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
			}
			object findValue = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			if (findValue == null)
			{
				return 1;
			}
			if (findValue is FormulaError)
			{
				return findValue;
			}
			// findText is derived even for arrays, but the array branch below passes the original
			// array and not this text.
			string findText = findValue.ToString().ToUpper();
			object withinValue = Evaluate((FormulaNode)node.GetChildren()[1], cell);
			if (withinValue == null)
			{
				return FormulaError.Value;
			}
			if (withinValue is FormulaError)
			{
				return withinValue;
			}
			if (withinValue is Array)
			{
				Array array = (Array)withinValue;
				if (array.Length > 1)
				{
					return FormulaError.Value;
				}
				array = (Array)array.GetValue(0);
				if (array.Length > 1)
				{
					return FormulaError.Value;
				}
				withinValue = array.GetValue(0);
				if (withinValue == null)
				{
					return FormulaError.Value;
				}
			}
			string withinText = withinValue.ToString().ToUpper();
			if (withinText == "")
			{
				return FormulaError.Value;
			}
			// The optional start argument stays null when absent, and the TextFunctions helpers
			// receive it unconverted.
			object startValue = null;
			if (node.GetChildren().Count > 2)
			{
				startValue = Evaluate((FormulaNode)node.GetChildren()[2], cell);
				if (startValue == null)
				{
					return FormulaError.Value;
				}
			}
			// An array of search texts produces a result per element through SearchInArray against
			// the same uppercased text.
			if (findValue is object[][])
			{
				return TextFunctions.SearchInArray((object[][])findValue, withinText, startValue, useBytes, Context.Options());
			}
			return TextFunctions.Search(findText, withinText, startValue, useBytes, Context.Options());
		}

		/// <summary>
		/// Replaces a run of characters in the first argument with the fourth argument's text,
		/// given a start position and a length.
		/// </summary>
		private object EvaluateReplace(FormulaNode node, Cell cell, bool useBytes)
		{
			if (node.GetChildren() == null || node.GetChildren().Count != 4)
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
			}
			object source = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			source = ValueConverter.ToText(source);
			if (source is FormulaError)
			{
				return source;
			}
			string text = (string)source;
			object startValue = Evaluate((FormulaNode)node.GetChildren()[1], cell);
			if (startValue == null)
			{
				return FormulaError.Value;
			}
			// The start is converted with the true flag and the length with false; the code below
			// treats the start as a zero-based index and the length as a plain count.
			int startIndex = ValueConverter.ToIndex(Context, startValue, true);
			if (startIndex < 0)
			{
				return FormulaError.Value;
			}
			object lengthValue = Evaluate((FormulaNode)node.GetChildren()[2], cell);
			if (lengthValue == null)
			{
				return FormulaError.Value;
			}
			int length = ValueConverter.ToIndex(Context, lengthValue, false);
			if (length < 0)
			{
				return FormulaError.Value;
			}
			object newValue = ValueConverter.ToText(Evaluate((FormulaNode)node.GetChildren()[3], cell));
			if (newValue is FormulaError)
			{
				return newValue;
			}
			string newText = (string)newValue;
			// Byte mode receives the start as one-based (plus one) and handles all bounds itself.
			if (useBytes)
			{
				return TextFunctions.ReplaceBytes(text, startIndex + 1, length, newText);
			}
			if (text == "")
			{
				return newText;
			}
			// A start beyond the end appends the new text instead of failing.
			if (startIndex >= text.Length)
			{
				return text + newText;
			}
			// A span running past the end drops the whole tail after the start.
			if (startIndex + length > text.Length)
			{
				return text.Substring(0, startIndex) + newText;
			}
			// For "abcdef" with zero-based start 1, length 3 and new text "X", the result is "a" +
			// "X" + "ef" = "aXef".
			return text.Substring(0, startIndex) + newText + text.Substring(startIndex + length);
		}

		/// <summary>
		/// Evaluates the first argument as text and, when a non-empty second argument exists,
		/// returns that argument's text in its place; an empty first argument returns null.
		/// </summary>
		private object JoinText(FormulaNode node, Cell cell)
		{
			object value = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			if (value == null)
			{
				return null;
			}
			value = ValueConverter.ToText(value);
			if (value is FormulaError)
			{
				return value;
			}
			string text = (string)value;
			if (node.GetChildren().Count > 1)
			{
				value = Evaluate((FormulaNode)node.GetChildren()[1], cell);
				if (value != null)
				{
					value = ValueConverter.ToText(value);
					if (value is FormulaError)
					{
						return value;
					}
					text = (string)value;
				}
			}
			return text;
		}

		/// <summary>
		/// Looks up the first argument in a vector and returns the matching entry of a result
		/// vector, scanning from the end so the last qualifying item wins.
		/// </summary>
		private object LookupValue(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || node.GetChildren().Count < 2)
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
			}
			object lookup = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			object lookupVector = Evaluate((FormulaNode)node.GetChildren()[1], cell);
			// The two-argument form is delegated to LookupHelper.FindLastNegative, with no
			// separate result vector.
			if (node.GetChildren().Count == 2)
			{
				return LookupHelper.FindLastNegative(lookup, lookupVector, Context.Options().IsDate1904());
			}
			object resultVector = Evaluate((FormulaNode)node.GetChildren()[2], cell);
			if (lookup == null)
			{
				return FormulaError.NotAvailable;
			}
			// A range-valued result vector must be a single row or a single column; a block
			// spanning several rows and columns gives a Not Available error.
			if (resultVector is ViewState2)
			{
				ViewState2 view = (ViewState2)resultVector;
				if (view.Area.StartRow != view.Area.EndRow && view.Area.StartColumn != view.Area.EndColumn)
				{
					return FormulaError.NotAvailable;
				}
			}
			// The lookup value must be a single value, and the lookup vector must have been
			// evaluated to an array; anything else falls through to Not Available below.
			if (lookup is Array)
			{
				return FormulaError.Value;
			}
			if (lookupVector is Array)
			{
				Array rows = (Array)lookupVector;
				if (rows.Length == 1)
				{
					Array row = (Array)rows.GetValue(0);
					// For a single-row vector, columns are scanned right to left, and the first
					// non-empty item whose comparison with the lookup value is not negative picks
					// its column in the result vector.
					for (int column = row.Length - 1; column >= 0; column--)
					{
						object item = row.GetValue(column);
						if (item != null)
						{
							object comparison = CriteriaComparer.CompareValues(lookup, item, Context.Options().IsDate1904(), true);
							if (comparison is FormulaError)
							{
								return comparison;
							}
							if (!((double)comparison < 0.0))
							{
								return GetOffsetValue(resultVector, 0, column);
							}
						}
					}
					return FormulaError.NotAvailable;
				}
				// For several rows, only the first column of each row is compared, bottom to top,
				// skipping empties and errors. With items 1, 3, 7, if the comparison against 7 is
				// negative and against 3 is not, row index 1 is read from the result vector.
				for (int rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--)
				{
					object item = ((Array)rows.GetValue(rowIndex)).GetValue(0);
					if (item != null && !(item is FormulaError))
					{
						object comparison = CriteriaComparer.CompareValues(lookup, item, Context.Options().IsDate1904(), true);
						if (comparison is FormulaError)
						{
							return comparison;
						}
						if (!((double)comparison < 0.0))
						{
							return GetOffsetValue(resultVector, rowIndex, 0);
						}
					}
				}
				return FormulaError.NotAvailable;
			}
			return FormulaError.NotAvailable;
		}

		/// <summary>
		/// Reads the element at a zero-based offset from an array, a sheet range or a plain value,
		/// returning null whenever the offset falls outside the source.
		/// </summary>
		private object GetOffsetValue(object source, int rowOffset, int columnOffset)
		{
			if (source == null)
			{
				return source;
			}
			if (source is Array)
			{
				Array rows = (Array)source;
				if (rowOffset >= rows.Length)
				{
					return null;
				}
				object value = rows.GetValue(rowOffset);
				if (value is Array)
				{
					Array row = (Array)value;
					if (columnOffset >= row.Length)
					{
						return null;
					}
					return row.GetValue(columnOffset);
				}
				else
				{
					// A row that is not itself an array counts as a single column, so only column
					// offset 0 reaches it.
					if (columnOffset == 0)
					{
						return value;
					}
					return null;
				}
			}
			else
			{
				// Range offsets are added to the area's top-left corner, and the cell is fetched
				// from the sheet that view.Y selects; a missing cell is passed on to GetCellValue
				// as null.
				if (source is ViewState2)
				{
					ViewState2 view = (ViewState2)source;
					int row = view.Area.StartRow + rowOffset;
					int column = view.Area.StartColumn + columnOffset;
					Cell target = Context.Sheets().GetSheet(view.Y).GetWorksheet().FetchCellOrNull(row, column, false);
					return GetCellValue(target);
				}
				// A single value behaves as a one-by-one source.
				if (rowOffset == 0 && columnOffset == 0)
				{
					return source;
				}
				return null;
			}
		}

		/// <summary>
		/// Chooses between the second and third arguments based on the first; with only two
		/// arguments a false condition yields false.
		/// </summary>
		private object EvaluateIf(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() == null || (node.GetChildren().Count != 2 && node.GetChildren().Count != 3))
			{
				throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
			}
			object condition = Evaluate((FormulaNode)node.GetChildren()[0], cell);
			if (condition is FormulaError)
			{
				return condition;
			}
			// Whether the true branch was left empty in the formula is recorded before evaluation,
			// so array results can mark those positions with UnitConversion.MissingValue.
			bool trueMissing = ((FormulaNode)node.GetChildren()[1]).IsMissing();
			// An array condition evaluates both branches eagerly and resizes condition, true
			// values and false values to a common shape before choosing element by element.
			if (condition is object[][])
			{
				object trueValue = Evaluate((FormulaNode)node.GetChildren()[1], cell);
				object falseValue = null;
				if (node.GetChildren().Count == 3)
				{
					falseValue = Evaluate((FormulaNode)node.GetChildren()[2], cell);
				}
				object[] expanded = ArrayHelper.ExpandToSameSize(new object[]
				{
					condition,
					trueValue,
					falseValue
				});
				object[][] conditions = (object[][])expanded[0];
				object[][] trueValues = (object[][])expanded[1];
				object[][] falseValues = (object[][])expanded[2];
				object[][] result = new object[conditions.Length][];
				for (int i = 0; i < conditions.Length; i++)
				{
					if (conditions[i] != null)
					{
						object[] row = conditions[i];
						result[i] = new object[row.Length];
						for (int j = 0; j < row.Length; j++)
						{
							// The first element that does not convert to a boolean ends the whole
							// evaluation with that conversion result, usually an error.
							object flag = ValueConverter.ToBoolean(row[j], Context.Options().IsDate1904());
							if (!(flag is bool))
							{
								return flag;
							}
							if ((bool)flag)
							{
								if (trueMissing)
								{
									result[i][j] = UnitConversion.MissingValue;
								}
								else if (trueValues != null && trueValues[i] != null)
								{
									result[i][j] = trueValues[i][j];
								}
							}
							else if (node.GetChildren().Count == 2)
							{
								result[i][j] = false;
							}
							else if (falseValues != null && falseValues[i] != null)
							{
								result[i][j] = falseValues[i][j];
							}
						}
					}
				}
				return result;
			}
			// A scalar condition evaluates only the chosen branch, so the branch not taken is
			// never computed.
			object test = ValueConverter.ToBoolean(condition, Context.Options().IsDate1904());
			if (!(test is bool))
			{
				return test;
			}
			if ((bool)test)
			{
				node = (FormulaNode)node.GetChildren()[1];
				return Evaluate(node, cell);
			}
			if (node.GetChildren().Count == 2)
			{
				return false;
			}
			node = (FormulaNode)node.GetChildren()[2];
			return Evaluate(node, cell);
		}

		/// <summary>
		/// Returns the element, row or column of an array or sheet range picked by one-based row
		/// and column numbers, where 0 selects a whole column or row.
		/// </summary>
		private object EvaluateIndex(FormulaNode node, Cell cell)
		{
			if (node.GetChildren() != null && (node.GetChildren().Count >= 2 || node.GetChildren().Count <= 4))
			{
				object source = Evaluate((FormulaNode)node.GetChildren()[0], cell);
				// Row and column default to 1.0 when their arguments are absent or left empty, so
				// a one-argument call reads the first element.
				object rowValue = 1.0;
				if (node.GetChildren().Count > 1)
				{
					FormulaNode argument = (FormulaNode)node.GetChildren()[1];
					if (!argument.IsMissing())
					{
						rowValue = Evaluate(argument, cell);
						rowValue = ValueConverter.ToNumber(rowValue, Context.Options().IsDate1904());
						if (rowValue != null && rowValue is FormulaError)
						{
							return rowValue;
						}
					}
				}
				object columnValue = 1.0;
				if (node.GetChildren().Count > 2)
				{
					FormulaNode argument = (FormulaNode)node.GetChildren()[2];
					if (!argument.IsMissing())
					{
						columnValue = Evaluate(argument, cell);
						columnValue = ValueConverter.ToNumber(columnValue, Context.Options().IsDate1904());
						if (columnValue != null && columnValue is FormulaError)
						{
							return columnValue;
						}
					}
				}
				if (rowValue is double && columnValue is double)
				{
					if (source is Array)
					{
						object[] rows = (object[])source;
						if (rows.Length == 0)
						{
							return FormulaError.Reference;
						}
						int index = (int)NumberConverter.ToDouble(rowValue);
						// Row 0 selects one column. For {1,2;3,4} with column 2, index 1 gives the
						// column array {{2},{4}}; a one-row source returns the bare element.
						if (index == 0)
						{
							index = (int)NumberConverter.ToDouble(columnValue);
							index--;
							object[] row = (object[])rows[0];
							if (index < 0 || index > row.Length - 1)
							{
								return FormulaError.Reference;
							}
							if (rows.Length == 1)
							{
								return row[index];
							}
							object[][] result = new object[rows.Length][];
							for (int i = 0; i < rows.Length; i++)
							{
								row = (object[])rows[i];
								result[i] = new object[]
								{
									row[index]
								};
							}
							return result;
						}
						else
						{
							index--;
							// A row number past the last row of a one-row array is used as a
							// column number instead, so row 3 of {10,20,30} gives 30.
							if (index > rows.Length - 1)
							{
								if (rows.Length == 1)
								{
									object[] onlyRow = (object[])rows[0];
									if (index < onlyRow.Length)
									{
										return onlyRow[index];
									}
								}
								return FormulaError.Reference;
							}
							else
							{
								if (index < 0 || index > rows.Length)
								{
									return FormulaError.Reference;
								}
								rows = (object[])rows[index];
								index = (int)NumberConverter.ToDouble(columnValue);
								// Column 0 returns the whole selected row, wrapped as a one-row
								// array unless it holds only one element.
								if (index == 0)
								{
									if (rows.Length == 1)
									{
										return rows[0];
									}
									return new object[]
									{
										rows
									};
								}
								else
								{
									index--;
									if (index > rows.Length - 1)
									{
										return FormulaError.Reference;
									}
									return rows[index];
								}
							}
						}
					}
					else if (source is ViewState2)
					{
						// For ranges, row and column numbers are turned into absolute sheet
						// positions by adding them to the area's starting row and column.
						ViewState2 view = (ViewState2)source;
						var sheet = Context.Sheets().GetSheet(view.Y);
						Worksheet3 worksheet = sheet.GetWorksheet();
						CellArea2 area = view.Area;
						int rowIndex = (int)NumberConverter.ToDouble(rowValue);
						int columnIndex = (int)NumberConverter.ToDouble(columnValue);
						if (rowIndex == 0)
						{
							int column;
							int lastColumn;
							// A non-zero column narrows to that single column; column 0 keeps the
							// area's full column span.
							if (columnIndex != 0)
							{
								columnIndex--;
								lastColumn = (column = area.StartColumn + columnIndex);
							}
							else
							{
								column = area.StartColumn;
								lastColumn = area.EndColumn;
							}
							if (column > area.EndColumn)
							{
								return FormulaError.Reference;
							}
							// A single-row area resolves straight to one cell's value;
							// GetOrCreateCell is used, so reading may create the cell.
							if (area.StartRow == area.EndRow)
							{
								Cell target = worksheet.GetOrCreateCell(area.StartRow, column);
								if (target != null)
								{
									return GetCellValue(target);
								}
								return null;
							}
							else
							{
								// Under an OFFSET parent the narrowed column span is written back
								// into the evaluated view, and that same view object is returned
								// as a reference instead of values.
								if (node.GetParent() != null && node.GetParent().GetText() == "OFFSET")
								{
									area.StartColumn = column;
									area.EndColumn = lastColumn;
									view.Area = area;
									return view;
								}
								// Otherwise the selected column block is evaluated as values
								// through EvaluateFunction over the area's rows.
								return EvaluateFunction(node, worksheet.GetEntry(), cell, area.StartRow, area.EndRow, column, lastColumn, false, true);
							}
						}
						else if (columnIndex == 0)
						{
							// Column 0 is the row counterpart of the branch above, selecting one
							// whole row of the area.
							rowIndex--;
							int row = area.StartRow + rowIndex;
							if (row > area.EndRow)
							{
								return FormulaError.Reference;
							}
							if (area.StartColumn == area.EndColumn)
							{
								Cell target = worksheet.GetOrCreateCell(row, area.StartColumn);
								if (target != null)
								{
									return GetCellValue(target);
								}
								return null;
							}
							else
							{
								// As with columns, an OFFSET parent receives the narrowed view
								// itself rather than evaluated values.
								if (node.GetParent() != null && node.GetParent().GetText() == "OFFSET")
								{
									area.StartRow = row;
									area.EndRow = row;
									view.Area = area;
									return view;
								}
								return EvaluateWithFlag(node, worksheet.GetEntry(), cell, row, row, area.StartColumn, area.EndColumn, false);
							}
						}
						else
						{
							rowIndex--;
							columnIndex--;
							// A single-row area treats a row number above 1 as the column, so for
							// a one-row area starting in column A, row 3 and column 1 select the
							// third column.
							if (area.StartRow == area.EndRow && rowIndex > 0)
							{
								columnIndex = rowIndex;
								rowIndex = 0;
							}
							if (area.StartRow + rowIndex > area.EndRow || area.StartColumn + columnIndex > area.EndColumn)
							{
								return FormulaError.Reference;
							}
							int targetRow = area.StartRow + rowIndex;
							int targetColumn = area.StartColumn + columnIndex;
							if (node.GetParent() != null)
							{
								string text = node.GetParent().GetText();
								// A parenthesised INDEX is judged by the node above the
								// parentheses.
								if (text == "()")
								{
									text = node.GetParent().GetParent().GetText();
								}
								if (text != null)
								{
									// Under OFFSET or the range operator, the result is narrowed
									// to a one-cell view so it can serve as an endpoint of a
									// reference rather than a value.
									if (text == "OFFSET" || text == ":")
									{
										area.EndRow = targetRow;
										area.StartRow = targetRow;
										area.EndColumn = targetColumn;
										area.StartColumn = targetColumn;
										view.Area = area;
										return view;
									}
								}
							}
							Cell target = worksheet.GetOrCreateCell(targetRow, targetColumn);
							if (target != null)
							{
								return GetCellValue(target);
							}
							return null;
						}
					}
					else if ((int)NumberConverter.ToDouble(rowValue) == 1 && (int)NumberConverter.ToDouble(columnValue) == 1)
					{
						return source;
					}
					return FormulaError.Reference;
				}
				// A row or column that did not convert to a number gives a Value error.
				return FormulaError.Value;
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}

		/// <summary>
		/// Passes a boolean to ResolveReference taken from the optional second argument; with no
		/// second argument the flag is true.
		/// </summary>
		private object EvaluateRound2(FormulaNode node, Cell cell)
		{
			if (node.GetChildren().Count == 1)
			{
				return ResolveReference(node, cell, true);
			}
			if (node.GetChildren().Count == 2)
			{
				FormulaNode argument = (FormulaNode)node.GetChildren()[1];
				object value = Evaluate(argument, cell);
				// The second argument is switched on its runtime type, with an empty value mapped
				// to TypeCode.Empty.
				switch (value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Boolean:
					return ResolveReference(node, cell, (bool)value);
				case TypeCode.Double:
				{
					double number = (double)value;
					// A whole number such as 2.0 passes false, and a fractional number such as 2.5
					// passes true.
					if (Math.Abs(number - (double)((int)number)) < double.Epsilon)
					{
						return ResolveReference(node, cell, false);
					}
					return ResolveReference(node, cell, true);
				}
				}
				// Empty values, text and any other type reach this Reference error.
				return FormulaError.Reference;
			}
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetEntry().GetName() + ":" + cell.GetAddress());
		}
}
