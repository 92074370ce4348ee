using System;
using System.Globalization;

internal partial class FormulaEvaluator4 : IDisposable
{
	/// <summary>
	/// Returns the length of the text operand without its enclosing text
	/// markers.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>The length as a string, or an error value.</returns>
	public string ResolveReference2(string excel_formula)
	{
		string[] operands = SplitTokens(excel_formula);
		if (operands.GetLength(0) != 1)
			return aidp[ResultIndex];

		string text = EvaluateOperand(operands[0]);
		bool is_marked = text.StartsWith(aigl) && text.EndsWith(aigl);

		int length = is_marked ? text.Length - 2 : text.Length;
		return length.ToString();
	}

	/// <summary>
	/// Returns the natural logarithm of the operand.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the natural logarithm value.</returns>
	public string EvaluateNaturalLog(string excel_formula)
	{
		return EvaluateWithFunction(excel_formula, new DoubleFunction(Math.Log)).ToString();
	}

	/// <summary>
	/// Returns the logarithm of the first operand to the base given by the
	/// second operand, or to base 10 when no base is given.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the logarithm value, or an error value.</returns>
	public string EvaluateLogBase(string excel_formula)
	{
		string[] operands = SplitTokens(excel_formula);
		int operand_count = operands.GetLength(0);

		if (operand_count > 2)
			return aidp[aiec];

		double number, log_base;
		if (operand_count == 2 &&
			double.TryParse(EvaluateOperand(operands[0]),
			NumberStyles.Any, null, out number) &&
			double.TryParse(EvaluateOperand(operands[1]),
			NumberStyles.Any, null, out log_base))
		{
			double result = Math.Log10(number) / Math.Log10(log_base);
			return result.ToString();
		}

		return EvaluateWithFunction(excel_formula, new DoubleFunction(Math.Log10)).ToString();
	}

	/// <summary>
	/// Returns the base 10 logarithm of the operand.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the base-10 logarithm value.</returns>
	public string EvaluateLog10(string excel_formula)
	{
		return EvaluateWithFunction(excel_formula, new DoubleFunction(Math.Log10)).ToString();
	}

	/// <summary>
	/// Returns the inverse of the lognormal cumulative distribution for the
	/// probability, mean and standard deviation operands.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the resulting value, or an error value.</returns>
	public string EvaluateExponential2(string excel_formula)
	{
		string[] operands = SplitTokens(excel_formula);
		int operand_count = operands.GetLength(0);

		if (operand_count != 3)
			return aidp[ResultIndex];

		double result = 0d;
		for (int index = 0; index < operand_count; index++)
			operands[index] = EvaluateOperand(operands[index]);

		double probability, mean, deviation;
		if (double.TryParse(operands[0], NumberStyles.Any, null, out probability) &&
			double.TryParse(operands[1], NumberStyles.Any, null, out mean) &&
			double.TryParse(operands[2], NumberStyles.Any, null, out deviation))
		{
			result = Math.Exp(SolveForNormalBound(probability, mean, deviation));
		}

		return result.ToString();
	}

	/// <summary>
	/// Returns the lognormal cumulative distribution for the value, mean and
	/// standard deviation operands.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the resulting value, or an error value.</returns>
	public string EvaluateLogarithmic(string excel_formula)
	{
		string[] operands = SplitTokens(excel_formula);
		int operand_count = operands.GetLength(0);

		if (operand_count != 3)
			return aidp[ResultIndex];

		double result = 0d;
		for (int index = 0; index < operand_count; index++)
			operands[index] = EvaluateOperand(operands[index]);

		double value, mean, deviation;
		if (double.TryParse(operands[0], NumberStyles.Any, null, out value) &&
			double.TryParse(operands[1], NumberStyles.Any, null, out mean) &&
			double.TryParse(operands[2], NumberStyles.Any, null, out deviation))
		{
			result = IntegrateNormalDensity(Math.Log(value), mean, deviation);
		}

		return result.ToString();
	}

	/// <summary>
	/// Returns the operand converted to lower case.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>The lower case text.</returns>
	public string EvaluateLowerCase(string excel_formula)
	{
		return EvaluateOperand(excel_formula).ToLower();
	}

	/// <summary>
	/// Returns the relative position of the lookup value within a range of
	/// cells, using the optional match type (1, 0 or -1).
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>The one-based position as a string, or an error value.</returns>
	public string EvaluateLookup(string excel_formula)
	{
		string[] operands = SplitTokens(excel_formula);
		int operand_count = operands.GetLength(0);

		if (operand_count != 3 && operand_count != 2)
			return aidp[ResultIndex];

		string range = operands[1];
		if (range.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)) == -1)
			return aidp[aiec];

		int match_type = 1;
		if (operand_count == 3)
		{
			double parsed_type;
			if (double.TryParse(EvaluateOperand(operands[2]),
				NumberStyles.Integer, null, out parsed_type))
				match_type = (int)parsed_type;
			else
				match_type = 1;
		}

		string lookup_value = EvaluateOperand(operands[0]).Replace(aigl, "").ToUpper();
		string[] cells = ExpandRangeCells(range);
		int position = 1;
		string previous_value = "";

		foreach (string cell in cells)
		{
			string cell_value = EvaluateOperand(cell).Replace(aigl, "").ToUpper();

			// The range must be sorted in the direction of the match type
			if (previous_value != "")
			{
				if (match_type == 1 && CompareValues(cell_value, previous_value) < 0)
				{
					position = -1;
					break;
				}
				if (match_type == -1 && CompareValues(cell_value, previous_value) > 0)
				{
					position = -1;
					break;
				}
			}

			if (match_type == 0 && cell_value == lookup_value)
				break;

			if (match_type == 1 && CompareValues(lookup_value, cell_value) < 0)
			{
				position--;
				break;
			}

			if (match_type == -1 && CompareValues(lookup_value, cell_value) > 0)
			{
				position--;
				break;
			}

			position++;
			previous_value = cell_value;
		}

		if (match_type != 0 && position == cells.Length + 1)
			position = cells.Length;

		if (position <= 0 || position > cells.Length)
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);

		return position.ToString();
	}

	/// <summary>
	/// Applies the given numeric function to the first operand of the formula.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <param name="operation">Function applied to the numeric operand.</param>
	/// <returns>String of the function value, or an error value.</returns>
	private string EvaluateWithFunction(string excel_formula, DoubleFunction operation)
	{
		NumberStyles number_styles = NumberStyles.AllowLeadingWhite |
			NumberStyles.AllowTrailingWhite |
			NumberStyles.AllowLeadingSign |
			NumberStyles.AllowTrailingSign |
			NumberStyles.AllowDecimalPoint |
			NumberStyles.AllowThousands |
			NumberStyles.AllowExponent;
		double result = 0d;
		double value;

		if (excel_formula.Length > 0)
			excel_formula = SplitTokens(excel_formula)[0];

		// Decide whether the operand is a plain number
		bool is_number = false;
		if (excel_formula.Length > 0)
		{
			char first_character = excel_formula[0];
			if (char.IsLetter(first_character) || first_character == '!' ||
				first_character == (char)146)
				is_number = first_character == 'u' && char.IsDigit(excel_formula[1]);
			else
				is_number = true;

			if (is_number && excel_formula.IndexOfAny(
				new char[] { GetSeparatorChar(), ':' }) != -1)
				is_number = false;
		}

		if (is_number)
		{
			excel_formula = excel_formula.Replace('u', '-').Replace(
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), "");

			if (!double.TryParse(excel_formula, number_styles, null, out value))
				return aidp[aieh];

			result = operation(value);
			return result.ToString();
		}

		// Expressions are expanded before the function is applied
		if (excel_formula.Length > 0)
		{
			char first_character = excel_formula[0];
			if (first_character == (char)146 || first_character == 'u' ||
				first_character == 'n' || excel_formula.IndexOfAny(aign) > -1)
			{
				excel_formula = excel_formula.Replace('{', '(');
				excel_formula = excel_formula.Replace('}', ')');

				string expanded;
				try
				{
					expanded = ExpandFormula(excel_formula);
				}
				catch (Exception error)
				{
					if (aift && GetPendingException() != null)
						throw GetPendingException();

					return error.Message;
				}

				if (!double.TryParse(expanded, number_styles, null, out value))
					return aidp[aieh];

				result = operation(value);
				return result.ToString();
			}
		}

		// Otherwise the operand is a cell reference
		excel_formula = excel_formula.Replace('u', '-');
		string[] cells = ExpandRangeCells(excel_formula);

		if (cells.Length > 0)
		{
			string cell_value;
			try
			{
				cell_value = EvaluateOperand(cells[0]);
			}
			catch (Exception error)
			{
				if (aift && GetPendingException() != null)
					throw GetPendingException();

				return error.Message;
			}

			if (cell_value.Length > 0 &&
				double.TryParse(cell_value, number_styles, null, out value))
				result = operation(value);
		}

		return result.ToString();
	}

	/// <summary>
	/// Returns the maximum numeric value of the function's operands and
	/// ranges.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the max value, empty if no number was found.</returns>
	public string EvaluateMaximum(string excel_formula)
	{
		NumberStyles number_styles = NumberStyles.AllowLeadingWhite |
			NumberStyles.AllowTrailingWhite |
			NumberStyles.AllowLeadingSign |
			NumberStyles.AllowTrailingSign |
			NumberStyles.AllowDecimalPoint |
			NumberStyles.AllowThousands |
			NumberStyles.AllowExponent;
		double result = double.MinValue;
		double value;
		string cell_value;

		PrepareArguments(ref excel_formula);
		string[] operands = SplitTokens(excel_formula);

		foreach (string operand in operands)
		{
			if (operand.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(operand);
				foreach (string cell in cells)
				{
					try
					{
						cell_value = EvaluateOperand(cell);
					}
					catch (Exception error)
					{
						if (aift && GetPendingException() != null)
							throw GetPendingException();

						return error.Message;
					}

					if (cell_value.Length > 0 &&
						double.TryParse(cell_value, number_styles, null, out value))
						result = Math.Max(result, value);
				}
				continue;
			}

			try
			{
				if (operand != "")
					cell_value = EvaluateOperand(operand);
				else
					cell_value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
			}
			catch (Exception error)
			{
				if (aift && GetPendingException() != null)
					throw GetPendingException();

				return error.Message;
			}

			if (cell_value.Length > 0 &&
				double.TryParse(cell_value, number_styles, null, out value))
				result = Math.Max(result, value);
		}

		if (result == double.MinValue)
			return "";

		return result.ToString();
	}

	/// <summary>
	/// Returns the maximum value of the function's operands and ranges where
	/// the logical value true counts as 1 and other text counts as 0.
	/// </summary>
	/// <param name="excel_formula">Formula arguments.</param>
	/// <returns>String of the max value, empty if no value was found.</returns>
	public string EvaluateMaximumIf(string excel_formula)
	{
		NumberStyles number_styles = NumberStyles.AllowLeadingWhite |
			NumberStyles.AllowTrailingWhite |
			NumberStyles.AllowLeadingSign |
			NumberStyles.AllowTrailingSign |
			NumberStyles.AllowDecimalPoint |
			NumberStyles.AllowThousands |
			NumberStyles.AllowExponent;
		double result = double.MinValue;
		double value;
		string cell_value;

		PrepareArguments(ref excel_formula);
		string[] operands = SplitTokens(excel_formula);

		foreach (string operand in operands)
		{
			if (operand.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(operand);
				foreach (string cell in cells)
				{
					try
					{
						cell_value = EvaluateOperand(cell);
					}
					catch (Exception error)
					{
						if (aift && GetPendingException() != null)
							throw GetPendingException();

						return error.Message;
					}

					if (cell_value.Length <= 0)
						continue;

					value = 0d;
					if (cell_value.ToUpper() == trueText)
						value = 1d;
					else
						double.TryParse(cell_value, number_styles, null, out value);

					result = Math.Max(result, value);
				}
				continue;
			}

			try
			{
				cell_value = EvaluateOperand(operand);
			}
			catch (Exception error)
			{
				if (aift && GetPendingException() != null)
					throw GetPendingException();

				return error.Message;
			}

			if (cell_value.Length <= 0)
				continue;

			value = 0d;
			if (cell_value.ToUpper() == trueText)
				value = 1d;
			else
				double.TryParse(cell_value, number_styles, null, out value);

			result = Math.Max(result, value);
		}

		if (result == double.MinValue)
			return "";

		return result.ToString();
	}
}
