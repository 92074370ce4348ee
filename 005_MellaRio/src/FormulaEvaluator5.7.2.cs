/*
 * Evaluates an encoded formula string to a result string using a stack: operands are pushed first,
 * and a single-character operator then pops and combines them. Embedded expressions that begin
 * with ExpressionPrefix are first replaced by the output of a bound evaluator. One left-to-right
 * scan then pushes literals, quoted text, resolved references and function results, and applies
 * arithmetic, comparison, concatenation and logical operators. Function calls look up delegates in
 * Bindings and may re-enter Evaluate for nested arguments, so the shared evaluationDepth counter
 * bounds recursion against revision. Errors are either returned as message text or rethrown,
 * depending on rethrowErrors, AllowCircular and the stored LastError2.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
{
	/// <summary>
	/// Returns the formula unchanged when IsNullOrEmptyName accepts it. Otherwise it returns the
	/// final stack content as text, an empty string, or an error message. Every return inside the
	/// try still passes through the finally block, which undoes this call's depth increment.
	/// </summary>
	public string Evaluate(string formula)
	{
		if (IsNullOrEmptyName(formula))
		{
			return formula;
		}
		try
		{
			// evaluationDepth is shared with recursive calls made for function arguments. Once it
			// passes revision, the counter is reset and an ArgumentException with the too-deep
			// message is thrown, which the catch below turns into a returned message unless a
			// rethrow flag applies.
			evaluationDepth++;
			if (evaluationDepth > revision)
			{
				evaluationDepth = 0;
				throw new ArgumentException(ErrorMessages[TooDeepIndex]);
			}
			// RecursionLimit only sets the initial capacity. The stack holds operand values,
			// mostly strings, plus doubles pushed by the percent step.
			var stack = new Stack(RecursionLimit);
			int pos = 0;
			stack.Clear();
			// sheet collects a '!'-delimited prefix and is passed by reference to ParseToken, so
			// ParseToken can read or change it across tokens.
			string sheet = "";
			bool negate = false;
			if (ExpressionsEnabled())
			{
				if (ContainsExpressions())
				{
					int end = -1;
					// pos is not advanced past a substituted value, so the next search starts at
					// the same place and a value that itself contains ExpressionPrefix is expanded
					// again. The loop stops once no prefix remains or FindExpressionEnd reports no
					// end.
					do
					{
						if (pos < formula.Length && (pos = formula.IndexOf(ExpressionPrefix, pos)) > -1)
						{
							// FindExpressionEnd receives the text from the prefix onward, so end
							// is relative to pos. For example, with the prefix at 3 and end 10,
							// the evaluator gets the end-minus-prefix-length characters after the
							// prefix, and the formula resumes at 14, dropping the character at 13.
							end = FindExpressionEnd(formula.Substring(pos));
							if (end > -1)
							{
								var evaluator = (Evaluator)Bindings[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)];
								string value = "";
								try
								{
									value = evaluator(formula.Substring(pos + ExpressionPrefix.Length, end - ExpressionPrefix.Length));
								}
								catch (Exception ex)
								{
									// An evaluator failure is rethrown only when AllowCircular is
									// set; otherwise value stays empty before NormalizeArgument
									// runs, and the expression text is still replaced.
									if (AllowCircular)
									{
										LastError = ex;
										throw ex;
									}
								}
								NormalizeArgument(ref value);
								string rest = "";
								if ((pos + end + 1) < formula.Length)
								{
									rest = formula.Substring(pos + end + 1);
								}
								formula = formula.Substring(0, pos) + value + rest;
							}
						}
					}
					while (formula.Contains(ExpressionPrefix) && end > -1);
				}
			}
			// Main scan: each iteration consumes one token at pos and either pushes an operand or
			// applies an operator to the top of the stack.
			pos = 0;
			while (pos < formula.Length)
			{
				if (formula[pos] == '\u0092')
				{
					pos++;
					continue;
				}
				negate = formula[pos] == 'u';
				if (negate)
				{
					pos++;
					if (pos >= formula.Length)
					{
						continue;
					}
					if (formula[pos] == '\u0092')
					{
						pos++;
					}
					if (pos >= formula.Length)
					{
						continue;
					}
				}
				// A postfix '%' divides the top of the stack by 100 when it parses as a number, so
				// 50 becomes 0.5. A non-numeric top is left alone, but the '%' is still consumed.
				if (formula[pos] == '%' && stack.Count > 0)
				{
					double percent;
					if (double.TryParse(stack.Peek().ToString(), NumberStyles.Any, null, out percent))
					{
						stack.Pop();
						stack.Push(percent / 100d);
					}
					pos++;
					continue;
				}
				// Text between two '!' characters, both included, becomes the sheet prefix for the
				// next reference, and without a closing '!' the scan ends. There is no continue
				// after a closed prefix, so the token after it is handled in this same iteration.
				if (formula[pos] == '!')
				{
					sheet = formula[pos].ToString();
					pos++;
					while (pos < formula.Length && formula[pos] != '!')
					{
						sheet += formula[pos];
						pos++;
					}
					if (pos >= formula.Length)
					{
						continue;
					}
					sheet += formula[pos];
					pos++;
				}
				// trueText and falseText are matched by prefix and pushed as they stand; this
				// happens before the uppercase check, so they are never read as references.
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
				// Quoted text is pushed with its opening quote character and a QuoteText appended,
				// which is why later comparisons strip QuoteText. pos moves past the closing
				// quote, and an unterminated quote ends the scan.
				if (formula[pos] == QuoteText[0])
				{
					string text = formula[pos].ToString();
					pos++;
					while (pos < formula.Length && formula[pos] != QuoteText[0])
					{
						text += formula[pos];
						pos++;
					}
					stack.Push(text + QuoteText);
					pos++;
					continue;
				}
				// An uppercase letter starts a reference that ParseToken reads while advancing
				// pos. With negate set, a resolved value that parses as a double is negated, so 4
				// becomes -4; other values are pushed unchanged.
				if (char.IsUpper(formula[pos]))
				{
					string token = ParseToken(ref formula, ref pos, ref sheet);
					if (!negate)
					{
						stack.Push(ResolveReference(token));
						continue;
					}
					token = ResolveReference(token);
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
					continue;
				}
				// 'q' starts a function call after ExpandNestedFunctions has rewritten the
				// formula: the name runs up to CloseMarker, and the arguments run from there to
				// the matching CloseParenReplacement.
				if (formula[pos] == 'q')
				{
					formula = ExpandNestedFunctions(formula);
					int nameLength = formula.Substring(pos + 1).IndexOf(CloseMarker);
					if (nameLength > 0)
					{
						// level counts CloseMarker characters met inside the argument list, so a
						// CloseParenReplacement belonging to an inner call does not stop the scan;
						// index stops at the outer one.
						int level = 0;
						bool nested = false;
						int start = nameLength + pos + 2;
						int index = start;
						while (index < formula.Length && (formula[index] != CloseParenReplacement || level > 0))
						{
							if (formula[index] == CloseMarker)
							{
								level++;
								nested = true;
							}
							else if (formula[index] == CloseParenReplacement)
							{
								level--;
							}
							index++;
						}
						// When an inner call was seen, each argument from SplitArguments is
						// evaluated recursively, and any text before the separator found by
						// FindLastSeparatorIndex is kept verbatim. The joined results then replace
						// the argument text, leaving the two characters before the closing mark in
						// place.
						if (nested)
						{
							string inner = formula.Substring(start, index - start - 2);
							string arguments = "";
							foreach (string argument in SplitArguments(inner))
							{
								if (arguments.Length > 0)
								{
									arguments += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
								}
								int split = FindLastSeparatorIndex(argument);
								if (split > 0)
								{
									arguments = arguments + argument.Substring(0, split) + Evaluate(argument.Substring(split));
								}
								else
								{
									arguments += Evaluate(argument);
								}
							}
							formula = formula.Substring(0, start) + arguments + formula.Substring(index - 2);
						}
						string name = formula.Substring(pos + 1, nameLength);
						// Both of these checks return from the whole evaluation instead of pushing
						// an error value.
						if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) && IgnoreErrors)
						{
							return ErrorMessages[MessageIndex];
						}
						if (Bindings[name] == null)
						{
							return ErrorMessages[UnknownFunctionIndex];
						}
						// The argument text lies between CloseMarker and the first
						// CloseParenReplacement after it. With pos 0, name AB, CloseMarker at 3
						// and CloseParenReplacement at 7, nameLength is 2 and argumentsLength is
						// 4. The function then receives characters 4 to 6, and pos moves to 8,
						// just past the call.
						int argumentsLength = formula.Substring(pos + nameLength + 1).IndexOf(CloseParenReplacement);
						string argumentText = formula.Substring(pos + nameLength + 2, argumentsLength - 1);
						try
						{
							var function = (Evaluator)Bindings[name];
							string result = function(argumentText);
							stack.Push(result);
						}
						catch (Exception ex)
						{
							// A function error is rethrown when rethrowErrors is set; otherwise
							// its message becomes the result of the whole call and the rest of the
							// scan is abandoned.
							if (rethrowErrors)
							{
								LastError = ex;
								throw ex;
							}
							return ex.Message;
						}
						pos += argumentsLength + nameLength + 2;
						continue;
					}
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
					return ErrorMessages[SyntaxErrorIndex];
				}
				// Digits, or a 'u' not already consumed as a negate flag, start a plain number. A
				// negate flag is cleared without moving pos, while a literal 'u' is stepped over.
				// In both cases number starts from the same prefix value before digits or a
				// resolved reference are appended.
				if (char.IsDigit(formula[pos]) || formula[pos] == 'u')
				{
					string number = "";
					if (formula[pos] == 'u' || negate)
					{
						number = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						if (negate)
						{
							negate = false;
						}
						else
						{
							pos++;
						}
					}
					if (pos < formula.Length && char.IsUpper(formula[pos]))
					{
						number += ResolveReference(ParseToken(ref formula, ref pos, ref sheet));
					}
					else
					{
						// The digit run accepts DecimalSeparator, so 3, separator, 5 is collected
						// as one string and pushed unparsed.
						while (pos < formula.Length && (char.IsDigit(formula[pos]) || formula[pos] == DecimalSeparator))
						{
							number += formula[pos];
							pos++;
						}
					}
					stack.Push(number);
					continue;
				}
				// Remaining characters are operators. Binary ones pop the right operand first,
				// then the left, so for a stack of 7 then 2, 's' computes 7 - 2 and pushes 5.
				char op = formula[pos];
				switch (op)
				{
					case '#':
					{
						// Steps over the four-character token and pushes a replacement value in
						// its place.
						pos += 4;
						stack.Push(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
						break;
					}
					case 'a':
					{
						// EvaluateStack turns each popped operand into a double, and results go
						// back on the stack as text formatted in the current culture.
						double right = EvaluateStack(stack);
						double left = EvaluateStack(stack);
						stack.Push((left + right).ToString());
						pos++;
						break;
					}
					case 's':
					{
						double right = EvaluateStack(stack);
						double left = EvaluateStack(stack);
						stack.Push((left - right).ToString());
						pos++;
						break;
					}
					case 'm':
					{
						double right = EvaluateStack(stack);
						double left = EvaluateStack(stack);
						stack.Push((left * right).ToString());
						pos++;
						break;
					}
					case 'd':
					{
						double right = EvaluateStack(stack);
						double left = EvaluateStack(stack);
						stack.Push((left / right).ToString());
						pos++;
						break;
					}
					case 't':
					{
						// 't' scales by a power of ten, so left 3 and right 2 give 300; 'v' below
						// divides instead, giving 0.03.
						double right = EvaluateStack(stack);
						double left = EvaluateStack(stack);
						stack.Push((left * Math.Pow(10d, right)).ToString());
						pos++;
						break;
					}
					case 'v':
					{
						double right = EvaluateStack(stack);
						double left = EvaluateStack(stack);
						stack.Push((left * Math.Pow(10d, -right)).ToString());
						pos++;
						break;
					}
					case '~':
					{
						// '~' raises the lower operand to the power of the top one, so 2 then 3
						// gives 8.
						double exponent = EvaluateStack(stack);
						double value = EvaluateStack(stack);
						stack.Push(Math.Pow(value, exponent).ToString());
						pos++;
						break;
					}
					case 'l':
					{
						// The comparison operators 'l', 'g', 'k', 'j', 'e' and 'o' share one
						// pattern. Empty operands are replaced, and each side counts as numeric if
						// it parses in either the current or the invariant culture.
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						if (right.Length == 0)
						{
							right = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						if (left.Length == 0)
						{
							left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						double rightValue;
						double leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue) || double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue) || double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
						string result;
						// Doubles are compared only when both sides are numeric. Otherwise both
						// are uppercased, stripped of QuoteText and compared with
						// culture-sensitive CompareTo, so 10 and 9 compare as 10 > 9, while the
						// text a10 sorts before a9.
						if (rightIsNumber && leftIsNumber)
						{
							result = leftValue < rightValue ? trueText : falseText;
						}
						else
						{
							result = left.ToUpper().Replace(QuoteText, "").CompareTo(right.ToUpper().Replace(QuoteText, "")) < 0 ? trueText : falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case 'g':
					{
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						if (right.Length == 0)
						{
							right = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						if (left.Length == 0)
						{
							left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						double rightValue;
						double leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue) || double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue) || double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
						string result;
						if (rightIsNumber && leftIsNumber)
						{
							result = leftValue > rightValue ? trueText : falseText;
						}
						else
						{
							result = left.ToUpper().Replace(QuoteText, "").CompareTo(right.ToUpper().Replace(QuoteText, "")) > 0 ? trueText : falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case 'k':
					{
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						if (right.Length == 0)
						{
							right = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						if (left.Length == 0)
						{
							left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						double rightValue;
						double leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue) || double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue) || double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
						string result;
						if (rightIsNumber && leftIsNumber)
						{
							result = leftValue <= rightValue ? trueText : falseText;
						}
						else
						{
							result = left.ToUpper().Replace(QuoteText, "").CompareTo(right.ToUpper().Replace(QuoteText, "")) <= 0 ? trueText : falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case 'j':
					{
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						if (right.Length == 0)
						{
							right = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						if (left.Length == 0)
						{
							left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						double rightValue;
						double leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue) || double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue) || double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
						string result;
						if (rightIsNumber && leftIsNumber)
						{
							result = leftValue >= rightValue ? trueText : falseText;
						}
						else
						{
							result = left.ToUpper().Replace(QuoteText, "").CompareTo(right.ToUpper().Replace(QuoteText, "")) >= 0 ? trueText : falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case 'e':
					{
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						if (right.Length == 0)
						{
							right = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						if (left.Length == 0)
						{
							left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						double rightValue;
						double leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue) || double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue) || double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
						string result;
						// In an equality test, an operand that is a listed error code or appears
						// in errorValues pushes a replacement value instead of trueText or
						// falseText; 'o' below compares the text directly without this check.
						if (rightIsNumber && leftIsNumber)
						{
							result = leftValue == rightValue ? trueText : falseText;
						}
						else if ((right.Length > 0 && right[0] == '#' && ErrorCodes().IndexOf(right) > -1)
							|| (left.Length > 0 && left[0] == '#' && ErrorCodes().IndexOf(left) > -1)
							|| (right.Length > 0 && errorValues.IndexOf(right) > -1)
							|| (left.Length > 0 && errorValues.IndexOf(left) > -1))
						{
							result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						else
						{
							result = right.ToUpper().Replace(QuoteText, "") == left.ToUpper().Replace(QuoteText, "") ? trueText : falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case 'o':
					{
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						if (right.Length == 0)
						{
							right = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						if (left.Length == 0)
						{
							left = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						double rightValue;
						double leftValue;
						bool rightIsNumber = double.TryParse(right, NumberStyles.Any, null, out rightValue) || double.TryParse(right, NumberStyles.Any, CultureInfo.InvariantCulture, out rightValue);
						bool leftIsNumber = double.TryParse(left, NumberStyles.Any, null, out leftValue) || double.TryParse(left, NumberStyles.Any, CultureInfo.InvariantCulture, out leftValue);
						string result;
						if (rightIsNumber && leftIsNumber)
						{
							result = leftValue != rightValue ? trueText : falseText;
						}
						else
						{
							result = right.ToUpper().Replace(QuoteText, "") != left.ToUpper().Replace(QuoteText, "") ? trueText : falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case 'c':
					{
						string right = PopOperandText(stack);
						string left = PopOperandText(stack);
						// Concatenation keeps left-then-right order. Unless
						// concatenateWithoutQuotes is set, the result is wrapped in QuoteText so
						// that later steps treat it as text.
						if (concatenateWithoutQuotes)
						{
							stack.Push(left + right);
						}
						else
						{
							stack.Push(QuoteText + left + right + QuoteText);
						}
						pos++;
						break;
					}
					case 'n':
					{
						// 'n' introduces a literal. A few fixed spellings and the true and false
						// texts are taken whole; otherwise an optional sign and a digit run
						// follow, possibly with a trailing '%' or an exponent.
						pos++;
						string number = "";
						if (formula.Substring(pos).StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
						{
							number = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
							pos += number.Length;
						}
						else if (formula.Substring(pos).StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
						{
							number = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
							// This form advances one character beyond its matched text.
							pos += number.Length + 1;
						}
						else if (formula.Substring(pos).StartsWith(trueText))
						{
							number = trueText;
							pos += number.Length;
						}
						else if (formula.Substring(pos).StartsWith(falseText))
						{
							number = falseText;
							pos += number.Length;
						}
						else if (pos <= (formula.Length - 3) && formula.Substring(pos, 3) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
						{
							pos += 3;
							number = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
						}
						else
						{
							if (formula[pos] == 'u' || negate)
							{
								number = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
								if (negate)
								{
									negate = false;
								}
								else
								{
									pos++;
								}
							}
							while (pos < formula.Length && (char.IsDigit(formula[pos]) || formula[pos] == DecimalSeparator))
							{
								number += formula[pos];
								pos++;
							}
							// A trailing '%' divides the digits by 100 through double.Parse in the
							// current culture, so 12 becomes 0.12. With no digits, it pops and
							// divides a numeric top of the stack instead.
							if (pos < formula.Length && formula[pos] == '%')
							{
								pos++;
								if (number.Length != 0)
								{
									number = (double.Parse(number) / 100d).ToString();
								}
								else if (stack.Count > 0)
								{
									double percent;
									if (double.TryParse(stack.Peek().ToString(), NumberStyles.Any, null, out percent))
									{
										stack.Pop();
										number = (percent / 100d).ToString();
									}
								}
							}
							else if (pos < (formula.Length - 2) && formula[pos] == 'E' && (formula[pos + 1] == '+' || formula[pos + 1] == '-'))
							{
								number += formula.Substring(pos, 4);
								pos += 4;
							}
						}
						stack.Push(number);
						break;
					}
					case '\u0084':
					{
						// Each logical operator treats an empty operand as false and a number as
						// true when nonzero, so 0 and 2.5 become false and true. Other text is
						// compared after ToUpper and removal of QuoteText, so it matches only when
						// trueText is upper case.
						string first = PopOperandText(stack);
						string second = PopOperandText(stack);
						double value;
						if (first.Length == 0)
						{
							first = falseText;
						}
						else if (double.TryParse(first, NumberStyles.Any, null, out value))
						{
							first = value != 0d ? trueText : falseText;
						}
						if (second.Length == 0)
						{
							second = falseText;
						}
						else if (double.TryParse(second, NumberStyles.Any, null, out value))
						{
							second = value != 0d ? trueText : falseText;
						}
						string result;
						// Either operand being true gives trueText.
						if ((first.ToUpper().Replace(QuoteText, "") == trueText) || (second.ToUpper().Replace(QuoteText, "") == trueText))
						{
							result = trueText;
						}
						else
						{
							result = falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case '\u0085':
					{
						string first = PopOperandText(stack);
						string second = PopOperandText(stack);
						double value;
						if (first.Length == 0)
						{
							first = falseText;
						}
						else if (double.TryParse(first, NumberStyles.Any, null, out value))
						{
							first = value != 0d ? trueText : falseText;
						}
						if (second.Length == 0)
						{
							second = falseText;
						}
						else if (double.TryParse(second, NumberStyles.Any, null, out value))
						{
							second = value != 0d ? trueText : falseText;
						}
						string result;
						// Both operands must be true.
						if ((first.ToUpper().Replace(QuoteText, "") == trueText) && (second.ToUpper().Replace(QuoteText, "") == trueText))
						{
							result = trueText;
						}
						else
						{
							result = falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case '\u0086':
					{
						string first = PopOperandText(stack);
						string second = PopOperandText(stack);
						double value;
						if (first.Length == 0)
						{
							first = falseText;
						}
						else if (double.TryParse(first, NumberStyles.Any, null, out value))
						{
							first = value != 0d ? trueText : falseText;
						}
						if (second.Length == 0)
						{
							second = falseText;
						}
						else if (double.TryParse(second, NumberStyles.Any, null, out value))
						{
							second = value != 0d ? trueText : falseText;
						}
						bool firstIsTrue = first.ToUpper().Replace(QuoteText, "") == trueText;
						bool secondIsTrue = second.ToUpper().Replace(QuoteText, "") == trueText;
						string result;
						// Exactly one true operand gives trueText, so two true operands give
						// falseText.
						if ((firstIsTrue && !secondIsTrue) || (secondIsTrue && !firstIsTrue))
						{
							result = trueText;
						}
						else
						{
							result = falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					case '\u008A':
					{
						// Only one operand is popped and inverted: an operand equal to falseText
						// after normalising, including empty text and 0, yields trueText.
						string operand = PopOperandText(stack);
						double value;
						if (operand.Length == 0)
						{
							operand = falseText;
						}
						else if (double.TryParse(operand, NumberStyles.Any, null, out value))
						{
							operand = value != 0d ? trueText : falseText;
						}
						string result;
						if (operand.ToUpper().Replace(QuoteText, "") == falseText)
						{
							result = trueText;
						}
						else
						{
							result = falseText;
						}
						stack.Push(result);
						pos++;
						break;
					}
					default:
					{
						// An unknown operator resets the depth and throws; the catch below then
						// returns the message or rethrows.
						evaluationDepth = 0;
						throw new ArgumentException(ErrorMessages[UnsupportedOperatorIndex]);
					}
				}
			}
			if (validateWrapping && stack.Count > 1 && formula.Length > 1)
			{
				if (!formula.StartsWith('\u0092'.ToString()) || !formula.EndsWith('\u0092'.ToString()) || formula.IndexOf(InvalidMarker) > -1)
				{
					evaluationDepth = 0;
					return ErrorMessages[SyntaxErrorIndex];
				}
			}
			if (stack.Count == 0)
			{
				return "";
			}
			// Items are popped and prepended so they join in push order, so a stack of 1 then 2
			// gives 12. Joining stops once the text contains trueText or falseText, so a boolean
			// on top is returned without the items beneath it.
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
			// After resetting the depth, the checks run in this order. A fatal-message exception
			// is rethrown, as LastError2 when rethrowErrors is set and it exists. Otherwise
			// LastError2 is rethrown whenever rethrowErrors is set, an empty-result message maps
			// to an empty string, and AllowCircular rethrows after storing LastError. Anything
			// else returns the message.
			evaluationDepth = 0;
			if (ex.Message.IndexOf(ErrorMessages[FatalErrorIndex]) > -1)
			{
				if (rethrowErrors && LastError2 != null)
				{
					throw LastError2;
				}
				throw ex;
			}
			if (rethrowErrors && LastError2 != null)
			{
				throw LastError2;
			}
			if (ex.Message.IndexOf(ErrorMessages[EmptyResultIndex]) > -1)
			{
				return "";
			}
			if (AllowCircular)
			{
				LastError = ex;
				throw ex;
			}
			return ex.Message;
		}
		finally
		{
			// This decrement pairs with the increment at the start of the try. After the catch has
			// zeroed the counter it would go negative, so it is clamped at zero.
			evaluationDepth--;
			if (evaluationDepth < 0)
			{
				evaluationDepth = 0;
			}
		}
	}
}
