/*
 * Evaluates a formula string written as a postfix sequence of single-character operators and
 * operands, and returns the result as text. ExpandFormula first replaces custom-function segments,
 * then scans left to right, pushing literals, quoted strings, resolved identifiers and function
 * results onto a Stack, while each operator character pops its operands and pushes one result.
 * Nested function arguments are expanded by recursive calls, and the shared cycleFlag counter
 * bounds that recursion: it is raised on entry and lowered in finally. Errors are either rethrown
 * or returned as message text, depending on ThrowOnError, ShouldRethrow and the pending exception.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
	public string ExpandFormula(string A_0)
	{
		// Input that IsLiteral accepts is returned before cycleFlag is raised, so literals never
		// count toward the recursion limit.
		if (IsLiteral(A_0))
		{
			return A_0;
		}
		try
		{
			cycleFlag++;
			if (cycleFlag > MaxRecursionDepth)
			{
				// The counter is reset before throwing; finally then lowers it to -1 and clamps it
				// back to 0, so the next call starts at depth zero.
				cycleFlag = 0;
				throw new ArgumentException(ErrorMessages[RecursionLimitErrorCode]);
			}
			Stack aOperands = new Stack(GetStackCapacity());
			int i = 0;
			aOperands.Clear();
			// sb gathers a '!'-delimited prefix and is passed by reference to ReadIdentifier, so
			// it carries over between tokens within this call.
			string sb = "";
			int temp;
			if (HasCustomFunctions() && CustomFunctionsEnabled())
			{
				// Each FunctionMarker segment, up to the offset from FindOperatorIndex, is
				// replaced by a function result; the do loop repeats while markers remain and the
				// last search succeeded, because a result may itself contain a marker.
				temp = -1;
				do
				{
					while (i < A_0.Length && (i = A_0.IndexOf(FunctionMarker, i)) > -1)
					{
						temp = FindOperatorIndex(A_0.Substring(i));
						if (temp <= -1)
						{
							break;
						}
						FormulaFunction fn = (FormulaFunction)GetFunctionTable()[RecordTableEnumerator.b("", 16)];
						string h = "";
						try
						{
							// The argument is the text after the marker, temp -
							// FunctionMarker.Length characters long; with a one-character marker
							// and temp 5, four characters starting at i + 1 are passed.
							h = fn(A_0.Substring(i + FunctionMarker.Length, temp - FunctionMarker.Length));
						}
						catch (Exception ex)
						{
							// When ShouldRethrow is false the failure is swallowed and h stays
							// empty before NormalizeToken sees it.
							if (ShouldRethrow())
							{
								lastException = ex;
								throw ex;
							}
						}
						NormalizeToken(ref h);
						string l = "";
						if (i + temp + 1 < A_0.Length)
						{
							l = A_0.Substring(i + temp + 1);
						}
						// The character at offset temp is dropped along with the segment, because
						// the remainder starts at i + temp + 1.
						A_0 = A_0.Substring(0, i) + h + l;
					}
				}
				while (A_0.Contains(FunctionMarker) && temp > -1);
			}
			i = 0;
			while (i < A_0.Length)
			{
				if (A_0[i] == '\u0092')
				{
					i++;
					continue;
				}
				// A 'u' before a token sets n, which later negates an identifier's numeric value
				// or is handed on to the number readers in the digit and 'n' branches.
				bool n = A_0[i] == 'u';
				if (n)
				{
					i++;
					if (i >= A_0.Length)
					{
						continue;
					}
					if (A_0[i] == '\u0092')
					{
						i++;
					}
					if (i >= A_0.Length)
					{
						continue;
					}
				}
				// '%' rescales the topmost operand when it parses as a number, so "50" becomes
				// 0.5; a non-numeric top is left alone, and the '%' is consumed either way.
				if (A_0[i] == '%' && aOperands.Count > 0)
				{
					double dP;
					if (double.TryParse(aOperands.Peek().ToString(), NumberStyles.Any, null, out dP))
					{
						aOperands.Pop();
						aOperands.Push(dP / 100d);
					}
					i++;
					continue;
				}
				// Text from one '!' to the next, both included, goes into sb, and processing falls
				// through to the checks below at the following character; without a closing '!',
				// the scan ends.
				if (A_0[i] == '!')
				{
					sb = A_0[i].ToString();
					i++;
					while (i < A_0.Length && A_0[i] != '!')
					{
						sb += A_0[i];
						i++;
					}
					if (i >= A_0.Length)
					{
						continue;
					}
					sb += A_0[i];
					i++;
				}
				if (A_0.Substring(i).StartsWith(trueText))
				{
					aOperands.Push(trueText);
					i += trueText.Length;
					continue;
				}
				if (A_0.Substring(i).StartsWith(falseText))
				{
					aOperands.Push(falseText);
					i += falseText.Length;
					continue;
				}
				// Only the first character of quoteText opens and closes a quoted literal; the
				// pushed value keeps the opening character, has quoteText appended, and i steps
				// past the closing character.
				if (A_0[i] == quoteText[0])
				{
					string quoted = A_0[i].ToString();
					i++;
					while (i < A_0.Length && A_0[i] != quoteText[0])
					{
						quoted += A_0[i];
						i++;
					}
					aOperands.Push(quoted + quoteText);
					i++;
					continue;
				}
				// An uppercase letter starts an identifier whose value comes from ResolveValue;
				// after a 'u', a numeric value is negated, so if ResolveValue returns "4" the
				// stack receives "-4".
				if (char.IsUpper(A_0[i]))
				{
					string t = ReadIdentifier(ref A_0, ref i, ref sb);
					if (n)
					{
						t = ResolveValue(t);
						double t1;
						if (double.TryParse(t, out t1))
						{
							t1 = -t1;
							aOperands.Push(t1.ToString());
						}
						else
						{
							aOperands.Push(t);
						}
					}
					else
					{
						aOperands.Push(ResolveValue(t));
					}
					continue;
				}
				// 'q' starts a function call: the name runs from i + 1 to SecondDelimiter, and the
				// argument ends at the next ClosingDelimiter after that.
				if (A_0[i] == 'q')
				{
					A_0 = ExpandBracketedReferences(A_0);
					int index = A_0.Substring(i + 1).IndexOf(SecondDelimiter);
					if (index > 0)
					{
						// While searching for the matching ClosingDelimiter, each further
						// SecondDelimiter raises depth and marks the argument list as nested.
						int depth = 0;
						bool nested = false;
						int start = index + i + 2;
						int end = start;
						while (end < A_0.Length)
						{
							if (A_0[end] == ClosingDelimiter && depth <= 0)
							{
								break;
							}
							if (A_0[end] == SecondDelimiter)
							{
								depth++;
								nested = true;
							}
							else if (A_0[end] == ClosingDelimiter)
							{
								depth--;
							}
							end++;
						}
						if (nested)
						{
							// For nested arguments, each SplitTokens part is expanded recursively,
							// keeping any text before the position LocateOpenDelimiter reports;
							// the parts are rejoined and spliced back before the outer call runs.
							string exps = A_0.Substring(start, end - start - 2);
							string r = "";
							foreach (string part in SplitTokens(exps))
							{
								if (r.Length > 0)
								{
									r += RecordTableEnumerator.b("", 16);
								}
								temp = LocateOpenDelimiter(part);
								if (temp > 0)
								{
									r = r + part.Substring(0, temp) + ExpandFormula(part.Substring(temp));
								}
								else
								{
									r += ExpandFormula(part);
								}
							}
							A_0 = A_0.Substring(0, start) + r + A_0.Substring(end - 2);
						}
						string functionName = A_0.Substring(i + 1, index);
						if (functionName == RecordTableEnumerator.b("", 16) && ShowErrors)
						{
							return ErrorMessages[EmptyFunctionErrorCode];
						}
						// An unregistered name ends the whole evaluation with the unknown-function
						// message instead of pushing a value.
						if (GetFunctionTable()[functionName] == null)
						{
							return ErrorMessages[UnknownFunctionErrorCode];
						}
						temp = A_0.Substring(i + index + 1).IndexOf(ClosingDelimiter);
						string argument = A_0.Substring(i + index + 2, temp - 1);
						try
						{
							FormulaFunction pf = (FormulaFunction)GetFunctionTable()[functionName];
							string fe = pf(argument);
							aOperands.Push(fe);
						}
						catch (Exception ex)
						{
							// Function exceptions are rethrown only under ThrowOnError; otherwise
							// their message becomes the return value of the whole call.
							if (ThrowOnError)
							{
								lastException = ex;
								throw ex;
							}
							return ex.Message;
						}
						// Moves past the name, the delimiter, the argument and the closing
						// delimiter.
						i += temp + index + 2;
						continue;
					}
					if (A_0[i] == 'n')
					{
						i++;
						continue;
					}
					if (A_0[0] == '\u0092')
					{
						i = 0;
						continue;
					}
					return ErrorMessages[SyntaxErrorCode];
				}
				// A number is read as digits plus GetDecimalSeparator characters; a 'u' or a set n
				// prefixes the RecordTableEnumerator.b string, and an uppercase letter after that
				// prefix is resolved as an identifier instead.
				if (char.IsDigit(A_0[i]) || A_0[i] == 'u')
				{
					string h = "";
					if (A_0[i] == 'u' || n)
					{
						h = RecordTableEnumerator.b("", 16);
						if (!n)
						{
							i++;
						}
					}
					if (i < A_0.Length && char.IsUpper(A_0[i]))
					{
						h += ResolveValue(ReadIdentifier(ref A_0, ref i, ref sb));
					}
					else
					{
						while (i < A_0.Length && (char.IsDigit(A_0[i]) || A_0[i] == GetDecimalSeparator()))
						{
							h += A_0[i];
							i++;
						}
					}
					aOperands.Push(h);
					continue;
				}
				// For arithmetic, the first EvaluateOperand call gives the right operand d and the
				// second the left operand dr; if they yield 3 and then 5, 's' pushes "2".
				switch (A_0[i])
				{
					case '#':
						// '#' consumes four characters and pushes the RecordTableEnumerator.b
						// string.
						i += 4;
						aOperands.Push(RecordTableEnumerator.b("", 16));
						continue;

					case 'a':
					{
						double d = EvaluateOperand(aOperands);
						double dr = EvaluateOperand(aOperands);
						aOperands.Push((dr + d).ToString());
						i++;
						continue;
					}

					case 's':
					{
						double d = EvaluateOperand(aOperands);
						double dr = EvaluateOperand(aOperands);
						aOperands.Push((dr - d).ToString());
						i++;
						continue;
					}

					case 'm':
					{
						double d = EvaluateOperand(aOperands);
						double dr = EvaluateOperand(aOperands);
						aOperands.Push((dr * d).ToString());
						i++;
						continue;
					}

					case 'd':
					{
						double d = EvaluateOperand(aOperands);
						double dr = EvaluateOperand(aOperands);
						aOperands.Push((dr / d).ToString());
						i++;
						continue;
					}

					// 't' scales the left operand by a power of ten: left 2 and right 3 give 2 *
					// 10^3 = 2000, while 'v' uses the negative exponent and gives 0.002.
					case 't':
					{
						double d = EvaluateOperand(aOperands);
						double dr = EvaluateOperand(aOperands);
						aOperands.Push((dr * Math.Pow(10d, d)).ToString());
						i++;
						continue;
					}

					case 'v':
					{
						double d = EvaluateOperand(aOperands);
						double dr = EvaluateOperand(aOperands);
						aOperands.Push((dr * Math.Pow(10d, -d)).ToString());
						i++;
						continue;
					}

					// '~' raises the left operand to the right one, so 2 and 3 give 8.
					case '~':
					{
						double exp1 = EvaluateOperand(aOperands);
						double pr1 = EvaluateOperand(aOperands);
						aOperands.Push(Math.Pow(pr1, exp1).ToString());
						i++;
						continue;
					}

					// 'c' joins the left text, then the right; unless concatenateRaw is set,
					// quoteText wraps the result on both sides.
					case 'c':
					{
						string value1 = StackToText(aOperands);
						string value2 = StackToText(aOperands);
						if (concatenateRaw)
						{
							aOperands.Push(value2 + value1);
						}
						else
						{
							aOperands.Push(quoteText + value2 + value1 + quoteText);
						}
						i++;
						continue;
					}

					case 'l':
					case 'g':
					case 'j':
					case 'k':
					case 'e':
					case 'o':
					{
						// value1 is the right operand and value2 the left. Both are compared as
						// numbers only when each parses, first in the current culture and then the
						// invariant one; otherwise their upper-cased text without quotes is
						// compared. For example, 'l' with left "2" and right "10" is true.
						char op = A_0[i];
						string value1 = StackToText(aOperands);
						string value2 = StackToText(aOperands);
						if (value1.Length == 0)
						{
							value1 = RecordTableEnumerator.b("", 16);
						}
						if (value2.Length == 0)
						{
							value2 = RecordTableEnumerator.b("", 16);
						}
						double num1, num2;
						bool isNum1 = double.TryParse(value1, NumberStyles.Any, null, out num1);
						if (!isNum1)
						{
							isNum1 = double.TryParse(value1, NumberStyles.Any, CultureInfo.InvariantCulture, out num1);
						}
						bool isNum2 = double.TryParse(value2, NumberStyles.Any, null, out num2);
						if (!isNum2)
						{
							isNum2 = double.TryParse(value2, NumberStyles.Any, CultureInfo.InvariantCulture, out num2);
						}
						string text1 = value1.ToUpper().Replace(quoteText, "");
						string text2 = value2.ToUpper().Replace(quoteText, "");
						string v1s;
						if (op == 'l')
						{
							if (isNum1 && isNum2)
							{
								v1s = num2 < num1 ? trueText : falseText;
							}
							else
							{
								v1s = text2.CompareTo(text1) < 0 ? trueText : falseText;
							}
						}
						else if (op == 'g')
						{
							if (isNum1 && isNum2)
							{
								v1s = num2 > num1 ? trueText : falseText;
							}
							else
							{
								v1s = text2.CompareTo(text1) > 0 ? trueText : falseText;
							}
						}
						else if (op == 'j')
						{
							if (isNum1 && isNum2)
							{
								v1s = num2 >= num1 ? trueText : falseText;
							}
							else
							{
								v1s = text2.CompareTo(text1) >= 0 ? trueText : falseText;
							}
						}
						else if (op == 'k')
						{
							if (isNum1 && isNum2)
							{
								v1s = num2 <= num1 ? trueText : falseText;
							}
							else
							{
								v1s = text2.CompareTo(text1) <= 0 ? trueText : falseText;
							}
						}
						else if (op == 'e')
						{
							if (isNum1 && isNum2)
							{
								v1s = num2 == num1 ? trueText : falseText;
							}
							else if ((value1.Length > 0 && value1[0] == '#' && GetErrorValues().IndexOf(value1) > -1)
								|| (value2.Length > 0 && value2[0] == '#' && GetErrorValues().IndexOf(value2) > -1)
								|| (value1.Length > 0 && specialValues.IndexOf(value1) > -1)
								|| (value2.Length > 0 && specialValues.IndexOf(value2) > -1))
							{
								v1s = RecordTableEnumerator.b("", 16);
							}
							else
							{
								v1s = text1 == text2 ? trueText : falseText;
							}
						}
						else
						{
							if (isNum1 && isNum2)
							{
								v1s = num2 != num1 ? trueText : falseText;
							}
							else
							{
								v1s = text1 != text2 ? trueText : falseText;
							}
						}
						aOperands.Push(v1s);
						i++;
						continue;
					}

					case '\u0084':
					case '\u0085':
					case '\u0086':
					{
						char op = A_0[i];
						string value1 = StackToText(aOperands);
						string value2 = StackToText(aOperands);
						double num;
						if (value1.Length == 0)
						{
							value1 = falseText;
						}
						else if (double.TryParse(value1, NumberStyles.Any, null, out num))
						{
							value1 = num != 0d ? trueText : falseText;
						}
						if (value2.Length == 0)
						{
							value2 = falseText;
						}
						else if (double.TryParse(value2, NumberStyles.Any, null, out num))
						{
							value2 = num != 0d ? trueText : falseText;
						}
						bool isTrue1 = value1.ToUpper().Replace(quoteText, "") == trueText;
						bool isTrue2 = value2.ToUpper().Replace(quoteText, "") == trueText;
						string v1s;
						if (op == '\u0084')
						{
							v1s = isTrue1 || isTrue2 ? trueText : falseText;
						}
						else if (op == '\u0085')
						{
							v1s = isTrue1 && isTrue2 ? trueText : falseText;
						}
						else
						{
							v1s = isTrue1 != isTrue2 ? trueText : falseText;
						}
						aOperands.Push(v1s);
						i++;
						continue;
					}

					case '\u008A':
					{
						string value1 = StackToText(aOperands);
						double num;
						if (value1.Length == 0)
						{
							value1 = falseText;
						}
						else if (double.TryParse(value1, NumberStyles.Any, null, out num))
						{
							value1 = num != 0d ? trueText : falseText;
						}
						aOperands.Push(value1.ToUpper().Replace(quoteText, "") == falseText ? trueText : falseText);
						i++;
						continue;
					}

					case 'n':
					{
						// 'n' reads the literal that follows it: one of several fixed prefixes,
						// trueText or falseText, a three-character token, or otherwise a number.
						i++;
						string h = "";
						if (A_0.Substring(i).StartsWith(RecordTableEnumerator.b("", 16)))
						{
							h = RecordTableEnumerator.b("", 16);
							i += h.Length;
						}
						else if (A_0.Substring(i).StartsWith(RecordTableEnumerator.b("", 16)))
						{
							h = RecordTableEnumerator.b("", 16);
							i += h.Length + 1;
						}
						else if (A_0.Substring(i).StartsWith(trueText))
						{
							h = trueText;
							i += h.Length;
						}
						else if (A_0.Substring(i).StartsWith(falseText))
						{
							h = falseText;
							i += h.Length;
						}
						else if (i <= A_0.Length - 3 && A_0.Substring(i, 3) == RecordTableEnumerator.b("", 16))
						{
							i += 3;
							h = RecordTableEnumerator.b("", 16);
						}
						else
						{
							if (A_0[i] == 'u' || n)
							{
								h = RecordTableEnumerator.b("", 16);
								if (!n)
								{
									i++;
								}
							}
							while (i < A_0.Length && (char.IsDigit(A_0[i]) || A_0[i] == GetDecimalSeparator()))
							{
								h += A_0[i];
								i++;
							}
							// A trailing '%' divides the number just read by 100, so "25%" gives
							// 0.25; with no digits read, it rescales the topmost numeric operand
							// instead.
							if (i < A_0.Length && A_0[i] == '%')
							{
								i++;
								if (h.Length != 0)
								{
									h = (double.Parse(h) / 100d).ToString();
								}
								else if (aOperands.Count > 0)
								{
									double res;
									if (double.TryParse(aOperands.Peek().ToString(), NumberStyles.Any, null, out res))
									{
										aOperands.Pop();
										h = (res / 100d).ToString();
									}
								}
							}
							else if (i < A_0.Length - 2 && A_0[i] == 'E' && (A_0[i + 1] == '+' || A_0[i + 1] == '-'))
							{
								// An exponent suffix such as "E+05" is copied as exactly four
								// characters.
								h += A_0.Substring(i, 4);
								i += 4;
							}
						}
						aOperands.Push(h);
						continue;
					}
				}
				cycleFlag = 0;
				// Any character not handled above aborts with the unknown-operator message.
				throw new ArgumentException(ErrorMessages[UnknownOperatorErrorCode]);
			}
			if (strictOperands && aOperands.Count > 1 && A_0.Length > 1)
			{
				if (!A_0.StartsWith("\u0092") || !A_0.EndsWith("\u0092") || A_0.IndexOf(argumentSeparator) > -1)
				{
					cycleFlag = 0;
					return ErrorMessages[SyntaxErrorCode];
				}
			}
			if (aOperands.Count == 0)
			{
				return "";
			}
			// Entries are popped and prepended until the text contains trueText or falseText or
			// the stack is empty; a stack holding "1" under "2" returns "12".
			string sn = "";
			int tagsCount = aOperands.Count;
			do
			{
				sn = aOperands.Pop().ToString() + sn;
				tagsCount--;
			}
			while (tagsCount > 0 && !sn.Contains(falseText) && !sn.Contains(trueText));
			return sn;
		}
		catch (Exception ex)
		{
			cycleFlag = 0;
			// An argument-error message, or a pending exception under ThrowOnError, is rethrown,
			// and the pending one wins. An empty-result message yields "". Any other error is
			// rethrown only if ShouldRethrow allows it; otherwise its message is returned.
			if (ex.Message.IndexOf(ErrorMessages[ArgumentErrorCode]) > -1 || (ThrowOnError && GetPendingException() != null))
			{
				if (ThrowOnError && GetPendingException() != null)
				{
					throw GetPendingException();
				}
				throw ex;
			}
			if (ex.Message.IndexOf(ErrorMessages[EmptyResultErrorCode]) > -1)
			{
				return "";
			}
			if (ShouldRethrow())
			{
				lastException = ex;
				throw ex;
			}
			return ex.Message;
		}
		finally
		{
			// Undoes the increment made on entry and keeps the counter from going below zero, for
			// example after an error path has already reset it.
			cycleFlag--;
			if (cycleFlag < 0)
			{
				cycleFlag = 0;
			}
		}
	}
}
