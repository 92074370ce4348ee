using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;

using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
#pragma warning disable 0169

internal partial class FormulaEvaluator : IDisposable
{
	#region private中间方法
	/// <summary>
	/// 规范化操作数：负数替换前缀，数字按格式转换，其他文本加上引号；
	/// 已加引号的文本、错误值、逻辑值和引用保持不变。
	/// </summary>
	/// <param name="operand">操作数。</param>
	private void NormalizeOperand(ref string operand)
	{
		double d = 0;
		if (operand.Length > 0 && operand[0] == '-' && double.TryParse(operand, out d))
		{
			operand = RecordTableEnumerator.b("", 4) + operand.Substring(1);
			return;
		}
		if (operand.Length > 0)
		{
			if (operand[0] == quoteMark[0] || operand[0] == 146)
				return;
			if (operand[0] == '#')
				return;
		}
		if (operand.StartsWith(trueText) || operand.StartsWith(falseText))
			return;
		if (double.TryParse(operand, out d))
		{
			operand = string.Format(RecordTableEnumerator.b("", 4), operand);
			operand = operand.Replace(FormulaEngine.ParseArgumentSeparator, ' ');
			operand = 'n' + operand;
			return;
		}
		if (IsSheetQualifiedReference(operand))
			return;
		operand = quoteMark + operand + quoteMark;
	}

	#endregion
	#region 可调用函数
	/// <summary>
	/// Calculates the interest payment for a given period of an investment based on periodic, constant payments and a constant interest rate.
	/// </summary>
	/// <param name="arguments">The string representation of the input parameters. The following parameters must be passed: [rate] [period] [periods] [presentValue] [futureValue] [type]</param>
	/// The interest rate per period.
	/// The period for which the interest is calculated.
	/// The total number of payment periods.
	/// The present value.
	/// Optional. The future value, 0 if omitted.
	/// Optional. When payments are due: 0 at the end of the period, 1 at the beginning.
	/// <returns>The result of the function.</returns>
	public string ComputeBondMeasure(string arguments)
	{
		double rate;
		double period;
		double periods;
		double presentValue;
		double futureValue = 0;
		double type = 0;

		double res = 0;

		string[] parameters = SplitArguments(arguments);
		int count = parameters.GetLength(0);
		if (count != 4 && count != 5 && count != 6)
			return ErrorMessages[ValueErrorIndex];
		for (int i = 0; i < count; i++)
		{
			parameters[i] = ParseOperand(parameters[i]);
		}
		if (!double.TryParse(parameters[0], NumberStyles.Any, null, out rate))
			return ErrorMessages[ahec];
		if (!double.TryParse(parameters[1], NumberStyles.Any, null, out period))
			return ErrorMessages[ahec];
		if (!double.TryParse(parameters[2], NumberStyles.Any, null, out periods))
			return ErrorMessages[ahec];
		if (!double.TryParse(parameters[3], NumberStyles.Any, null, out presentValue))
			return ErrorMessages[ahec];
		if (count > 4 && !double.TryParse(parameters[4], NumberStyles.Any, null, out futureValue))
			return ErrorMessages[ahec];
		if (count > 5 && !double.TryParse(parameters[5], NumberStyles.Any, null, out type))
			return ErrorMessages[ahec];

		if (Math.Abs(type) > 0.5)
			type = 1;
		else
			type = 0;

		double growth = Math.Pow(1 + rate, periods);
		double payment = rate * (futureValue + presentValue * growth) / ((1 + rate * type) * (1 - growth));
		double growthAtPeriod = Math.Pow(1 + rate, period);
		double balance = payment * (1 + rate * type) * (1 - growthAtPeriod) / rate - presentValue * growthAtPeriod;
		double growthBefore = Math.Pow(1 + rate, period - 1);
		double previousBalance = payment * (1 + rate * type) * (1 - growthBefore) / rate - presentValue * growthBefore;
		res = payment - previousBalance + balance;

		return res.ToString();
	}

	/// <summary>
	/// Calculates the internal rate of return for a series of cash flows that have constant distance in time.
	/// </summary>
	/// <param name="arguments">The string representation of the input parameters with a ';' as delimiter. The following parameters must be passed: 
	/// 'series of values';
	/// 'guess' (optional, 0.1 if omitted)</param>
	/// <returns>The result of the function.</returns>
	public string ComputeInternalRate(string arguments)
	{
		double rate;
		string valuesString;
		double[] values;
		double total;
		double derivative;
		int exp;

		string[] parameters = SplitArguments(arguments);
		int count = parameters.GetLength(0);

		if (count != 1 && count != 2)
			return ErrorMessages[ValueErrorIndex];

		rate = 0.1;
		valuesString = parameters[0];

		if (count == 2)
			double.TryParse(ParseOperand(parameters[1]), NumberStyles.Any, null, out rate);

		string[] values2 = SplitArrayValues(valuesString);
		int count2 = values2.GetLength(0);

		values = new double[count2];
		int i = 0;

		foreach (string valStr in values2)
		{
			double val;
			if (double.TryParse(ParseOperand(valStr), NumberStyles.Any, null, out val))
				values[i] = val;

			i++;
		}

		exp = 0;
		while (exp < 20)
		{
			double factor = Math.Abs(rate + 1);
			double discount = factor;
			total = 0;
			derivative = 0;
			for (int j = 0; j < count2; j++)
			{
				total += values[j] / discount;
				discount *= factor;
				derivative += (j + 1) * values[j] / discount;
			}
			//We apply Newton-Raphson method
			total /= derivative;
			bool converged = Math.Abs(total / rate) < 0.00001;
			rate += total;
			if (converged)
				return rate.ToString();
			exp++;
		}

		return ErrorMessages[ahec];
	}

	/// <summary>
	/// Returns true if a value is empty; otherwise returns false.
	/// </summary>
	/// <param name="text">The string representation of the input parameters. The following parameters must be passed: [Value].</param>
	/// <returns>The result of the function.</returns>
	public string EvaluateIsBlank(string text)
	{
		if (ParseOperand(text).Equals(string.Empty))
			return trueText;
		else
			return falseText;
	}

	/// <summary>
	/// Returns true if a value starts with one of the recognised prefixes but not with the excluded one; otherwise returns false.
	/// </summary>
	/// <param name="text">The string representation of the input parameters. The following parameters must be passed: [Value].</param>
	/// <returns>The result of the function.</returns>
	public string ClassifyPrefix(string text)
	{
		text = ParseOperand(text).ToUpper().Replace(quoteMark, "");

		if (text.StartsWith(RecordTableEnumerator.b("", 1))
			|| text.StartsWith(RecordTableEnumerator.b("", 1))
			|| text.StartsWith(RecordTableEnumerator.b("", 1))
			|| text.StartsWith(RecordTableEnumerator.b("", 1))
			|| text.StartsWith(RecordTableEnumerator.b("", 1))
			|| text.StartsWith(RecordTableEnumerator.b("", 1)))
		{
			if (text.StartsWith(RecordTableEnumerator.b("", 1)))
			{
				return falseText;
			}
			return trueText;
		}

		return falseText;

	}

	/// <summary>
	/// Returns true if a value, evaluated where needed, starts with one of the recognised prefixes; otherwise returns false.
	/// </summary>
	/// <param name="text">The string representation of the input parameters. The following parameters must be passed: [Value].</param>
	/// <returns>The result of the function.</returns>
	public string CheckPrefixedOperand(string text)
	{
		string value = text;

		if (value.Length > 0 && !value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			value = ParseOperand(value);
		}
		value = value.ToUpper().Replace(quoteMark, "");

		if (value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return trueText;
		}
		if (value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return trueText;
		}
		if (value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return trueText;
		}
		if (value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return trueText;
		}
		if (value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return trueText;
		}
		if (value.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return trueText;
		}

		return falseText;
	}

	/// <summary>
	/// Returns true if a value is a logical value; otherwise returns false.
	/// </summary>
	/// <param name="text">The string representation of the input parameters. The following parameters must be passed: [Value].</param>
	/// <returns>The result of the function.</returns>
	public string NormalizeBooleanText(string text)
	{
		text = ParseOperand(text).ToUpper();
		if (text == falseText || text == trueText)
			return trueText;
		return falseText;
	}

	/// <summary>
	/// Returns true if a value starts with the recognised prefix; otherwise returns false.
	/// </summary>
	/// <param name="text">[Value]
	/// The string representation of the input parameters. The following parameters must be passed: [Value]. Represents a value, value reference, or cell reference that you want to test. Can be a string, integer, double, INF, logical operator, or error.</param>
	/// <returns>The result of the function.</returns>
	public string IsPrefixedText(string text)
	{
		string value = ParseOperand(text).ToUpper();

		if (value.StartsWith(RecordTableEnumerator.b("", 12)))
		{
			return trueText;
		}

		return falseText;
	}

	/// <summary>
	/// Returns false if a value is a text that is not empty and not a number; otherwise returns true.
	/// </summary>
	/// <param name="text">[Value]
	/// The string representation of the input parameters. The following parameters must be passed: [Value] Represents a value, value reference, or cell reference that you want to test. Can be a string, integer, double, INF, logical operator, or error.
	/// </param>
	/// <returns>The result of the function.</returns>
	public string NegateBooleanText(string text)
	{
		if (IsNotNumericText(text) == trueText)
			return falseText;
		return trueText;
	}

	/// <summary>
	/// Returns true if a value is a number; otherwise returns false.
	/// </summary>
	/// <param name="text">[Value]
	/// The string representation of the input parameters. The following parameters must be passed: [Value] Represents a value, value reference, or cell reference that you want to test. Can be a string, integer, double, INF, logical operator, or error.
	/// </param>
	/// <returns>The result of the function.</returns>
	public string IsNumericText(string text)
	{
		text = ParseOperand(text);
		double j;
		if (double.TryParse(text, NumberStyles.Any, null, out j))
			return trueText;

		return falseText;
	}

	/// <summary>
	/// Calculates the interest paid during a specific period of an investment with even principal payments.
	/// </summary>
	/// <param name="arguments">The string representation of the input parameters with a ';' as delimiter. The following parameters must be passed: 
	/// 'interest rate';
	/// 'period'; 
	/// 'number of periods'; 
	/// 'present value';
	/// </param>
	/// <returns>The result of the function.</returns>
	public string ComputeRelativeChange(string arguments)
	{
		double cost;
		double life;
		double salvage;
		double rate;
		double res = 0;

		string[] parameters = SplitArguments(arguments);
		int count = parameters.GetLength(0);
		if (count != 4)
			return ErrorMessages[ValueErrorIndex];

		for (int i = 0; i < count; i++)
		{
			parameters[i] = ParseOperand(parameters[i]);
		}
		if (!double.TryParse(parameters[0], NumberStyles.Any, null, out cost))
			return ErrorMessages[ahec];
		if (!double.TryParse(parameters[1], NumberStyles.Any, null, out salvage))
			return ErrorMessages[ahec];
		if (!double.TryParse(parameters[2], NumberStyles.Any, null, out life))
			return ErrorMessages[ahec];
		if (!double.TryParse(parameters[3], NumberStyles.Any, null, out rate))
			return ErrorMessages[ahec];

		res = -cost * rate * (life - salvage) / life;

		return res.ToString();
	}

	/// <summary>
	/// Returns true if a value is a text that is not empty and not a number; otherwise returns false.
	/// </summary>
	/// <param name="text">The string representation of the input parameters. The following parameters must be passed: [Value].</param>
	/// <returns>The result of the function.</returns>
	public string IsNotNumericText(string text)
	{
		string value = ParseOperand(text);
		double number;

		if (value.Length <= 0)
			return falseText;
		if (double.TryParse(value, NumberStyles.Any, null, out number))
			return falseText;

		return trueText;
	}

	/// <summary>
	/// Calculates the kurtosis of a data set.
	/// </summary>
	/// <param name="arguments">The string representation of the input parameters. The following parameters must be passed: [values]. At least four values are needed.</param>
	/// <returns>The result of the function.</returns>
	public string ComputeKurtosis(string arguments)
	{
		double variance;
		double mean;
		double[] values;
		double sum2;
		double var;

		values = ToDoubleArray(arguments);

		if (values.Length < 4)
			return ErrorMessages[ValueErrorIndex];

		variance = Math.Pow(ComputeVariance(values), 2);
		mean = 0;
		for (int i = 0; i < values.Length; i++)
		{
			mean += values[i];
		}
		mean = mean / values.Length;
		sum2 = 0;
		for (int i = 0; i < values.Length; i++)
		{
			sum2 += Math.Pow(values[i] - mean, 4);
		}
		var = values.Length * (values.Length + 1d) / ((values.Length - 1d) * (values.Length - 2d) * (values.Length - 3d) * variance) * sum2 - 3 * (values.Length - 1d) * (values.Length - 1d) / ((values.Length - 2d) * (values.Length - 3d));

		return var.ToString();
	}

	/// <summary>
	/// Returns the value at the given position of a set of values, counted from the largest value.
	/// </summary>
	/// <param name="arguments">The string representation of the input parameters. The following parameters must be passed: [values] [position] </param>
	/// values: An array of values.
	/// position: The position from the largest value; 1 returns the largest value.
	/// <returns>The result of the function.</returns>
	public string ComputePercentile(string arguments)
	{
		string tmp;
		int position;
		double[] values;
		double res;
		int length;
		string[] parameters = SplitArguments(arguments);
		length = parameters.GetLength(0);
		if (length != 2)
			return ErrorMessages[ValueErrorIndex];

		tmp = ParseOperand(parameters[1]);

		if (!double.TryParse(tmp, NumberStyles.Integer, null, out res))
			return ErrorMessages[ahec];
		position = (int)res;
		values = ToDoubleArray(parameters[0]);
		length = values.GetLength(0);

		if (position < 1)
			return ErrorMessages[ahec];

		if (position > length)
			return ErrorMessages[ahec];

		Array.Sort(values);
		return values[length - position].ToString();
	}

	/// <summary>
	/// Returns the given number of characters from the start of a text. A quoted text keeps its quotes.
	/// </summary>
	/// <param name="arguments">The string representation of the input parameters. The following parameters must be passed: [text] [count] </param>
	/// The text to take the characters from.
	/// Optional. The number of characters to return.
	/// <returns>The result of the function.</returns>
	public string TrimQuotedText(string arguments)
	{
		string value;
		bool isQuoted;
		string countText;
		int length;
		int parametersCount;

		string[] parameters = SplitArguments(arguments);
		parametersCount = parameters.GetLength(0);
		if (parametersCount != 1 && parametersCount != 2)
			return ErrorMessages[ValueErrorIndex];
		value = parameters[0];
		value = ParseOperand(value);

		isQuoted = value.StartsWith(quoteMark) && value.EndsWith(quoteMark);

		if (parametersCount == 2)
			countText = parameters[1];
		else
			countText = RecordTableEnumerator.b("", 15);
		countText = EvaluateExpression(countText);

		length = int.Parse(countText) + (isQuoted ? 1 : 0);
		if (value.Length < length)
			length = value.Length;
		value = value.Substring(0, length);
		if (isQuoted && !value.EndsWith(quoteMark))
			value += quoteMark;
		return value;
	}

	/// <summary>
	/// Splits an argument list into individual arguments; quoted texts are kept intact.
	/// </summary>
	/// <param name="arguments">The string representation of the arguments.</param>
	/// <returns>The result of the function: An array containing the arguments</returns>
	public string[] SplitArguments(string arguments)
	{
		Hashtable literalsTable;
		List<string> result;

		if (arguments.IndexOf(quoteMark) == -1)
			return arguments.Split(GetArgumentSeparator());

		literalsTable = ExtractQuotedParts(ref arguments);
		string[] stringsToev = arguments.Split(GetArgumentSeparator());
		result = new List<string>();

		foreach (string str in stringsToev)
		{
			string aux = str;

			//look for constant strings and change them to the original state
			ReplaceNames(ref aux, literalsTable);
			result.Add(aux);
		}

		return result.ToArray();

	}
	#endregion
}
