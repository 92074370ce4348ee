/*
 * Parses a comparison such as ">=10" from a format string into an operator and a number, then
 * tests values against it through CheckCondition. TryParse must find an operator before
 * CheckCondition is called, because the operation stays None until then and None throws. The token
 * writes no text itself.
 */
using System;
using System.Globalization;

using MellaRio.Core.FormatParser.FormatTokens;



internal class ConditionToken : FormatToken2
{
	private enum CompareOperation
	{
		None,
		Equal,
		NotEqual,
		GreaterEqual,
		LessEqual,
		Less,
		Greater
	}

	/// <summary>
	/// Kept in the same order as CompareOperation after None, so an array index plus one gives the
	/// matching enum value; for example, index 2 ("&gt;=") becomes GreaterEqual.
	/// </summary>
	private static readonly string[] CompareOperationStrings;

	private double compareNumber;

	private CompareOperation operation;

	static ConditionToken()
	{
		CompareOperationStrings = new string[6] { "=", "<>", ">=", "<=", "<", ">" };
	}

	public override int TryParse(string source, int originalIndex, int curStartIndex, int endIndex)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		int num = source.Length;
		if (num == 0)
		{
			throw new ArgumentException("source can't be empty.", "source");
		}
		if (curStartIndex < 0 || curStartIndex > num - 1)
		{
			throw new ArgumentOutOfRangeException("curStartIndex", "curStartIndex is out of range.");
		}
		int index = FindString(CompareOperationStrings, source, curStartIndex, false);
		if (index < 0)
		{
			// No operator was found, so returning originalIndex signals that no text was consumed.
			return originalIndex;
		}
		string text = CompareOperationStrings[index];
		curStartIndex += text.Length;
		operation = (CompareOperation)(index + 1);
		// The number is everything between the operator and endIndex; NumberStyles.Any with a null
		// provider parses it using the current culture.
		string text2 = source.Substring(curStartIndex, endIndex - curStartIndex);
		if (double.TryParse(text2, NumberStyles.Any, null, out var result))
		{
			compareNumber = result;
			return endIndex + 1;
		}
		return originalIndex;
	}

	public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, FormatContext context)
	{
		return string.Empty;
	}

	public override string ApplyFormat(string value, bool showHiddenSymbols)
	{
		return string.Empty;
	}

	internal override TokenType TokenType
	{
		get
		{
			return TokenType.Condition;
		}
	}

	public bool CheckCondition(double value)
	{
		CompareOperation compareOperation = operation;
		return compareOperation switch
		{
			CompareOperation.Equal => value == compareNumber, 
			CompareOperation.NotEqual => value != compareNumber, 
			CompareOperation.GreaterEqual => value >= compareNumber, 
			CompareOperation.LessEqual => value <= compareNumber, 
			CompareOperation.Less => value < compareNumber, 
			CompareOperation.Greater => value > compareNumber, 
			_ => throw new ArgumentException("Invalid operation"), 
		};
	}
}
