/*
 * Evaluates a formula that has already been encoded as a postfix string of one-character operator
 * codes and operands, and returns the result as text. A first pass runs only when ahho() and
 * ahhy() both hold: it replaces each Prefix-led segment with the output of the handler stored in
 * ahij() under the empty key. The main pass walks the string once. It pushes literals, boolean
 * words, quoted text and resolved cell tokens onto a Stack, and each operator code pops its
 * operands and pushes a string result. Function calls recurse into EvaluateExpression for their
 * arguments, so the shared Depth counter limits how deep the nesting can go.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Blank input is returned unchanged. Otherwise the result is the evaluated value as text, an
	/// ErrorMessages entry, or an exception message, depending on which path ends the call.
	/// </summary>
	public string EvaluateExpression(string formula)
	{
		if (IsBlank(formula))
			return formula;

		try
		{
			// Depth counts the nested calls that are active. Once it passes the ahes limit it is
			// set back to zero before the throw.
			Depth++;
			if (Depth > ahes)
			{
				Depth = 0;
				throw new ArgumentException(ErrorMessages[ahgo]);
			}

			// Whatever the constructor receives from ahim(), the Clear call leaves the stack empty
			// before scanning begins.
			Stack stack = new Stack(ahim());
			int pos = 0;
			stack.Clear();
			// sheetName gathers a '!'-delimited sheet qualifier. It is passed to ReadToken by
			// reference so that the next token can carry it.
			string sheetName = "";

			if (ahho() && ahhy())
			{
				// end stays -1 until a Prefix segment with a top-level delimiter is found. The
				// loop repeats while Prefix still occurs and the last search found such a
				// delimiter.
				int end = -1;
				do
				{
					// IndexOf stores the match position in pos. Inside a do-while, continue jumps
					// straight to the loop condition.
					if (pos >= formula.Length || (pos = formula.IndexOf(Prefix, pos)) <= -1)
						continue;
					// end is measured from pos, not from the start of formula. Example: with pos =
					// 2, a Prefix one character long and end = 4, the handler receives
					// Substring(3, 3), and the rest of the text resumes at index 7.
					end = IndexOfTopLevelDelimiter(formula.Substring(pos));
					if (end <= -1)
						continue;

					FunctionHandler handler = (FunctionHandler)ahij()[""];
					string replacement = "";
					try
					{
						replacement = handler(formula.Substring(pos + Prefix.Length, end - Prefix.Length));
					}
					catch (Exception ex)
					{
						// A failing handler is ignored, keeping the initial replacement value,
						// unless ahiq() is true. In that case the exception is stored in ahen and
						// rethrown.
						if (ahiq())
						{
							ahen = ex;
							throw ex;
						}
					}
					NormalizeOperand(ref replacement);

					string rest = "";
					// The delimiter at pos + end is dropped. When the delimiter is the last
					// character, no rest is appended.
					if (pos + end + 1 < formula.Length)
						rest = formula.Substring(pos + end + 1);
					formula = formula.Substring(0, pos) + replacement + rest;
				}
				while (formula.Contains(Prefix) && end > -1);
			}

			pos = 0;
			while (pos < formula.Length)
			{
				if (formula[pos] == '\u0092')
				{
					pos++;
					continue;
				}

				// A 'u' before an operand sets the negate flag, which is used by the token and
				// number branches below. A 'u' at the very end stops the scan.
				bool negate = formula[pos] == 'u';
				if (negate)
				{
					pos++;
					if (pos >= formula.Length)
						continue;
					if (formula[pos] == '\u0092')
						pos++;
					if (pos >= formula.Length)
						continue;
				}

				// A '%' turns the numeric operand on top of the stack into a fraction; for example
				// "50" becomes 0.5. A non-numeric top is left as it is, and the '%' is just
				// skipped.
				if (formula[pos] == '%' && stack.Count > 0)
				{
					object previous = stack.Peek();
					double percent;
					if (double.TryParse(previous.ToString(), NumberStyles.Any, null, out percent))
					{
						stack.Pop();
						stack.Push(percent / 100d);
					}
					pos++;
					continue;
				}

				// The qualifier, including both '!' characters, goes into sheetName. Control then
				// falls through, so the following token is read together with it. An unclosed
				// qualifier ends the scan.
				if (formula[pos] == '!')
				{
					sheetName = formula[pos].ToString();
					pos++;
					while (pos < formula.Length && formula[pos] != '!')
					{
						sheetName += formula[pos];
						pos++;
					}
					if (pos >= formula.Length)
						continue;
					sheetName += formula[pos];
					pos++;
				}

				// Boolean words are pushed as their own text, so the comparison and logic codes
				// can later match them as strings.
				if (formula.Substring(pos).StartsWith(trueText))
				{
					stack.Push(trueText);
					pos += trueText.Length;
					continue;
				}
				if (formula.Substring(pos).StartsWith(falseText))
				{
					stack.Push(falseText);
					pos += falseText.Length;
					continue;
				}

				// Quoted text is pushed with its opening quote and a quoteMark appended. pos then
				// moves past the closing quote.
				if (formula[pos] == quoteMark[0])
				{
					string text = formula[pos].ToString();
					pos++;
					while (pos < formula.Length && formula[pos] != quoteMark[0])
					{
						text += formula[pos];
						pos++;
					}
					stack.Push(text + quoteMark);
					pos++;
					continue;
				}

				// An uppercase letter starts a cell or name token. ReadToken advances pos, and
				// ResolveAddress turns the token into a value. When negate is set, a numeric value
				// is pushed negated (7 becomes "-7"), while non-numeric text is pushed unchanged.
				if (char.IsUpper(formula[pos]))
				{
					string token = ReadToken(ref formula, ref pos, ref sheetName);
					if (negate)
					{
						token = ResolveAddress(token);
						double number;
						if (double.TryParse(token, out number))
						{
							number = -number;
							stack.Push(number.ToString());
						}
						else
						{
							stack.Push(token);
						}
					}
					else
					{
						stack.Push(ResolveAddress(token));
					}
					continue;
				}

				// 'q' opens a function call. The name runs from pos + 1 to the next
				// closeDelimiter, and the arguments end at the first OpenBracket that no inner
				// closeDelimiter has claimed.
				if (formula[pos] == 'q')
				{
					// The text is expanded before any offsets are measured, so nameLength and
					// every later index refer to the rewritten formula.
					formula = ExpandNestedGroups(formula);
					int nameLength = formula.Substring(pos + 1).IndexOf(closeDelimiter);
					if (nameLength > 0)
					{
						int depth = 0;
						bool nested = false;
						// argsStart skips the 'q' and the closeDelimiter after the name. Example:
						// pos = 0 and nameLength = 3 give argsStart = 5.
						int argsStart = nameLength + pos + 2;
						int argsEnd = argsStart;
						// Each inner closeDelimiter raises depth and each OpenBracket lowers it,
						// and the scan stops at an OpenBracket found at depth zero. nested records
						// that at least one inner call was seen.
						while (argsEnd < formula.Length && (formula[argsEnd] != OpenBracket || depth > 0))
						{
							if (formula[argsEnd] == closeDelimiter)
							{
								depth++;
								nested = true;
							}
							else if (formula[argsEnd] == OpenBracket)
							{
								depth--;
							}
							argsEnd++;
						}

						// Only calls that contain inner calls have their arguments split and
						// evaluated recursively. Any leading part of an argument up to
						// ahis(argument) is kept verbatim. The evaluated text then replaces the
						// argument span, and the two characters before argsEnd stay in place.
						if (nested)
						{
							string arguments = formula.Substring(argsStart, argsEnd - argsStart - 2);
							string evaluated = "";
							foreach (string argument in SplitArguments(arguments))
							{
								if (evaluated.Length > 0)
									evaluated += "";
								int split = ahis(argument);
								if (split > 0)
									evaluated = evaluated + argument.Substring(0, split) + EvaluateExpression(argument.Substring(split));
								else
									evaluated += EvaluateExpression(argument);
							}
							formula = formula.Substring(0, argsStart) + evaluated + formula.Substring(argsEnd - 2);
						}

						// The name is read again after the rewrite. An empty name returns the
						// ArgumentErrorIndex message when IgnoreBlanks is set, and a name with no
						// entry in ahij() returns the ahew message instead of throwing.
						string name = formula.Substring(pos + 1, nameLength);
						if (name == "" && IgnoreBlanks)
							return ErrorMessages[ArgumentErrorIndex];
						if (ahij()[name] == null)
							return ErrorMessages[ahew];

						// argsLength is counted from the closeDelimiter after the name.
						// functionArgs is therefore the text between that delimiter and the
						// OpenBracket, and pos then jumps to one past the OpenBracket.
						int argsLength = formula.Substring(pos + nameLength + 1).IndexOf(OpenBracket);
						string functionArgs = formula.Substring(pos + nameLength + 2, argsLength - 1);
						try
						{
							FunctionHandler function = (FunctionHandler)ahij()[name];
							string result = function(functionArgs);
							stack.Push(result);
						}
						catch (Exception ex)
						{
							// A failing function is rethrown, after being stored in ahen, only
							// when ThrowOnError is set. Otherwise its message becomes the whole
							// result of this call.
							if (ThrowOnError)
							{
								ahen = ex;
								throw ex;
							}
							return ex.Message;
						}
						pos += argsLength + nameLength + 2;
						continue;
					}

					// These checks apply only when no name length was found after the 'q'.
					// Otherwise the ahdy error message is returned.
					if (formula[pos] == 'n')
					{
						pos++;
						continue;
					}
					if (formula[0] == '\u0092')
					{
						pos = 0;
						continue;
					}
					return ErrorMessages[ahdy];
				}

				// Digits, or a 'u' reached at this point, start a number. A pending negate flag is
				// cleared in place of skipping a 'u' character.
				if (char.IsDigit(formula[pos]) || formula[pos] == 'u')
				{
					string number = "";
					if (formula[pos] == 'u' || negate)
					{
						number = "";
						if (negate)
							negate = false;
						else
							pos++;
					}
					// A cell token after the sign is resolved and pushed straight away, without
					// reading any digits.
					if (pos < formula.Length && char.IsUpper(formula[pos]))
					{
						number += ResolveAddress(ReadToken(ref formula, ref pos, ref sheetName));
						stack.Push(number);
						continue;
					}
					// Digits and the ahht() separator are collected into one operand; for example,
					// 12, then the separator, then 5.
					while (pos < formula.Length && (char.IsDigit(formula[pos]) || formula[pos] == ahht()))
					{
						number += formula[pos];
						pos++;
					}
					stack.Push(number);
					continue;
				}

				switch (formula[pos])
				{
					// '#' skips itself and the three characters after it, and pushes a single
					// operand.
					case '#':
						pos += 4;
						stack.Push("");
						break;

					// 'n' introduces a literal operand. After the fixed words, the fallback reads
					// digits and the ahht() separator, then applies either a trailing '%' or a
					// four-character exponent part such as "E+05".
					case 'n':
					{
						pos++;
						string literal = "";
						if (formula.Substring(pos).StartsWith(""))
						{
							literal = "";
							pos += literal.Length;
						}
						else if (formula.Substring(pos).StartsWith(""))
						{
							literal = "";
							pos += literal.Length + 1;
						}
						else if (formula.Substring(pos).StartsWith(trueText))
						{
							literal = trueText;
							pos += literal.Length;
						}
						else if (formula.Substring(pos).StartsWith(falseText))
						{
							literal = falseText;
							pos += literal.Length;
						}
						else if (pos <= formula.Length - 3 && formula.Substring(pos, 3) == "")
						{
							pos += 3;
							literal = "";
						}
						else
						{
							if (formula[pos] == 'u' || negate)
							{
								literal = "";
								if (negate)
									negate = false;
								else
									pos++;
							}
							while (pos < formula.Length && (char.IsDigit(formula[pos]) || formula[pos] == ahht()))
							{
								literal += formula[pos];
								pos++;
							}
							// A '%' with no digits before it divides the numeric operand on top of
							// the stack instead, popping it so the literal replaces it; "8" on top
							// gives 0.08.
							if (pos < formula.Length && formula[pos] == '%')
							{
								pos++;
								if (literal.Length != 0)
								{
									literal = (double.Parse(literal) / 100d).ToString();
								}
								else if (stack.Count > 0)
								{
									object previous = stack.Peek();
									double value;
									if (double.TryParse(previous.ToString(), NumberStyles.Any, null, out value))
									{
										stack.Pop();
										literal = (value / 100d).ToString();
									}
								}
							}
							else if (pos < formula.Length - 2 && formula[pos] == 'E' && (formula[pos + 1] == '+' || formula[pos + 1] == '-'))
							{
								literal += formula.Substring(pos, 4);
								pos += 4;
							}
						}
						stack.Push(literal);
						break;
					}

					// The arithmetic codes pop the right operand first, because it was pushed
					// last, and EvaluateToNumber reads each operand as a double. Example: 7 then 2
					// followed by 's' leaves "5".
					case 'a':
					{
						double right = EvaluateToNumber(stack);
						double left = EvaluateToNumber(stack);
						stack.Push((left + right).ToString());
						pos++;
						break;
					}

					case 's':
					{
						double right = EvaluateToNumber(stack);
						double left = EvaluateToNumber(stack);
						stack.Push((left - right).ToString());
						pos++;
						break;
					}

					case 'm':
					{
						double right = EvaluateToNumber(stack);
						double left = EvaluateToNumber(stack);
						stack.Push((left * right).ToString());
						pos++;
						break;
					}

					case 'd':
					{
						double right = EvaluateToNumber(stack);
						double left = EvaluateToNumber(stack);
						stack.Push((left / right).ToString());
						pos++;
						break;
					}

					// 't' and 'v' scale the mantissa by a power of ten. Mantissa 3 with exponent 2
					// gives 300 under 't' and 0.03 under 'v'.
					case 't':
					{
						double exponent = EvaluateToNumber(stack);
						double mantissa = EvaluateToNumber(stack);
						stack.Push((mantissa * Math.Pow(10d, exponent)).ToString());
						pos++;
						break;
					}

					case 'v':
					{
						double exponent = EvaluateToNumber(stack);
						double mantissa = EvaluateToNumber(stack);
						stack.Push((mantissa * Math.Pow(10d, -exponent)).ToString());
						pos++;
						break;
					}

					// Each comparison code first tries to parse both operands under the current
					// culture, then under the invariant culture. Only when both parse is the
					// comparison numeric, so 2 against 10 gives trueText for 'l'. Otherwise the
					// operands are compared as uppercased text with quoteMark removed.
					case 'l':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (right.Length == 0)
							right = "";
						if (left.Length == 0)
							left = "";
						double rightValue, leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
						if (!rightIsNumber)
							rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
						if (!leftIsNumber)
							leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);

						string result;
						if (rightIsNumber && leftIsNumber)
							result = leftValue < rightValue ? trueText : falseText;
						else
							result = left.ToUpper().Replace(quoteMark, "").CompareTo(right.ToUpper().Replace(quoteMark, "")) < 0 ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					case 'g':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (right.Length == 0)
							right = "";
						if (left.Length == 0)
							left = "";
						double rightValue, leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
						if (!rightIsNumber)
							rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
						if (!leftIsNumber)
							leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);

						string result;
						if (rightIsNumber && leftIsNumber)
							result = leftValue > rightValue ? trueText : falseText;
						else
							result = left.ToUpper().Replace(quoteMark, "").CompareTo(right.ToUpper().Replace(quoteMark, "")) > 0 ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					// Equality gives a fixed result, neither trueText nor falseText, when either
					// side is a '#'-led entry of ahhv() or is found in ahdq.
					case 'e':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (right.Length == 0)
							right = "";
						if (left.Length == 0)
							left = "";
						double rightValue, leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
						if (!rightIsNumber)
							rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
						if (!leftIsNumber)
							leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);

						string result;
						if (rightIsNumber && leftIsNumber)
							result = leftValue == rightValue ? trueText : falseText;
						else if ((right.Length > 0 && right[0] == '#' && ahhv().IndexOf(right) > -1)
							|| (left.Length > 0 && left[0] == '#' && ahhv().IndexOf(left) > -1)
							|| (right.Length > 0 && ahdq.IndexOf(right) > -1)
							|| (left.Length > 0 && ahdq.IndexOf(left) > -1))
							result = "";
						else
							result = right.ToUpper().Replace(quoteMark, "") == left.ToUpper().Replace(quoteMark, "") ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					case 'k':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (right.Length == 0)
							right = "";
						if (left.Length == 0)
							left = "";
						double rightValue, leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
						if (!rightIsNumber)
							rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
						if (!leftIsNumber)
							leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);

						string result;
						if (rightIsNumber && leftIsNumber)
							result = leftValue <= rightValue ? trueText : falseText;
						else
							result = left.ToUpper().Replace(quoteMark, "").CompareTo(right.ToUpper().Replace(quoteMark, "")) <= 0 ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					case 'j':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (right.Length == 0)
							right = "";
						if (left.Length == 0)
							left = "";
						double rightValue, leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
						if (!rightIsNumber)
							rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
						if (!leftIsNumber)
							leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);

						string result;
						if (rightIsNumber && leftIsNumber)
							result = leftValue >= rightValue ? trueText : falseText;
						else
							result = left.ToUpper().Replace(quoteMark, "").CompareTo(right.ToUpper().Replace(quoteMark, "")) >= 0 ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					// Inequality has no such special case, so those values are compared as text.
					case 'o':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (right.Length == 0)
							right = "";
						if (left.Length == 0)
							left = "";
						double rightValue, leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue);
						if (!rightIsNumber)
							rightIsNumber = double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue);
						if (!leftIsNumber)
							leftIsNumber = double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);

						string result;
						if (rightIsNumber && leftIsNumber)
							result = leftValue != rightValue ? trueText : falseText;
						else
							result = right.ToUpper().Replace(quoteMark, "") != left.ToUpper().Replace(quoteMark, "") ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					// Both operands are joined as text. Unless ahgv is set, the joined text is
					// wrapped in quoteMark.
					case 'c':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						if (ahgv)
							stack.Push(left + right);
						else
							stack.Push(quoteMark + left + right + quoteMark);
						pos++;
						break;
					}

					// The deeper operand is raised to the power of the top one: 2 then 3 gives
					// "8".
					case '~':
					{
						double exponent = EvaluateToNumber(stack);
						double number = EvaluateToNumber(stack);
						stack.Push(Math.Pow(number, exponent).ToString());
						pos++;
						break;
					}

					// The logic codes first map each operand: a blank becomes falseText, and a
					// number becomes trueText when it is nonzero, so "0" is false and "-3" is
					// true. Other text is kept and compared uppercased without quotes. This code
					// is true if either side is, the next if both are, and the third if exactly
					// one is.
					case '\u0084':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						double value;
						if (right.Length == 0)
							right = falseText;
						else if (double.TryParse(right, NumberStyles.Any, null, out value))
							right = value != 0d ? trueText : falseText;
						if (left.Length == 0)
							left = falseText;
						else if (double.TryParse(left, NumberStyles.Any, null, out value))
							left = value != 0d ? trueText : falseText;

						string result = (right.ToUpper().Replace(quoteMark, "") == trueText || left.ToUpper().Replace(quoteMark, "") == trueText) ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					case '\u0085':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						double value;
						if (right.Length == 0)
							right = falseText;
						else if (double.TryParse(right, NumberStyles.Any, null, out value))
							right = value != 0d ? trueText : falseText;
						if (left.Length == 0)
							left = falseText;
						else if (double.TryParse(left, NumberStyles.Any, null, out value))
							left = value != 0d ? trueText : falseText;

						string result = (right.ToUpper().Replace(quoteMark, "") == trueText && left.ToUpper().Replace(quoteMark, "") == trueText) ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					case '\u0086':
					{
						string right = PopAsText(stack);
						string left = PopAsText(stack);
						double value;
						if (right.Length == 0)
							right = falseText;
						else if (double.TryParse(right, NumberStyles.Any, null, out value))
							right = value != 0d ? trueText : falseText;
						if (left.Length == 0)
							left = falseText;
						else if (double.TryParse(left, NumberStyles.Any, null, out value))
							left = value != 0d ? trueText : falseText;

						bool rightIsTrue = right.ToUpper().Replace(quoteMark, "") == trueText;
						bool leftIsTrue = left.ToUpper().Replace(quoteMark, "") == trueText;
						string result = rightIsTrue != leftIsTrue ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					// The single-operand code inverts one value. It gives trueText only when the
					// operand reads as falseText.
					case '\u008A':
					{
						string operand = PopAsText(stack);
						double value;
						if (operand.Length == 0)
							operand = falseText;
						else if (double.TryParse(operand, NumberStyles.Any, null, out value))
							operand = value != 0d ? trueText : falseText;

						string result = operand.ToUpper().Replace(quoteMark, "") == falseText ? trueText : falseText;
						stack.Push(result);
						pos++;
						break;
					}

					// Any other character is an unknown code. Depth is reset before the throw, and
					// the catch below handles the aheg message.
					default:
						Depth = 0;
						throw new ArgumentException(ErrorMessages[aheg]);
				}
			}

			if (ahcv && stack.Count > 1 && formula.Length > 1)
			{
				if (!(formula.StartsWith("\u0092") && formula.EndsWith("\u0092")) || formula.IndexOf(ahcg) > -1)
				{
					Depth = 0;
					return ErrorMessages[ahdy];
				}
			}

			if (stack.Count == 0)
				return "";

			// Leftover operands are joined from bottom to top by prepending each popped item; for
			// example "a" under "b" gives "ab". Joining stops early once the text contains
			// trueText or falseText.
			string output = "";
			int remaining = stack.Count;
			do
			{
				output = stack.Pop().ToString() + output;
				remaining--;
			}
			while (remaining > 0 && !output.Contains(falseText) && !output.Contains(trueText));
			return output;
		}
		catch (Exception ex)
		{
			// Depth is reset first. A message containing the ErrorIndex text is rethrown, with
			// ahii() preferred when ThrowOnError is set. The ahcp text yields an empty string.
			// ahiq() causes a rethrow via ahen, and any other exception returns its message.
			Depth = 0;
			if (ex.Message.IndexOf(ErrorMessages[ErrorIndex]) > -1 || (ThrowOnError && ahii() != null))
			{
				if (ThrowOnError && ahii() != null)
					throw ahii();
				throw ex;
			}
			if (ex.Message.IndexOf(ErrorMessages[ahcp]) > -1)
				return "";
			if (ahiq())
			{
				ahen = ex;
				throw ex;
			}
			return ex.Message;
		}
		finally
		{
			// The finally block undoes this call's increment and clamps Depth at zero, because the
			// error paths may already have set it to zero.
			Depth--;
			if (Depth < 0)
				Depth = 0;
		}
	}
}
