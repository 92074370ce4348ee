/*
 * Parses a number-format condition made of a comparison operator and a number, then tests values
 * against it. ParseCondition stores the operator and threshold and returns the index past the
 * section, or startIndex if nothing matched. EvaluateCondition relies on that stored state and
 * throws while the operator is still None.
 */
using System;
using MellaRio.Core.FormatParser.FormatTokens;
using System.Globalization;
using MellaRio.Core.FormatParser;

class NumberFormatCondition : ColorToken
{

	private double m_Value = 0;
	private CompareOperation m_CompareOperation = CompareOperation.None;

	/// <summary>
	/// The order must match CompareOperation after None, since a match at position n is cast to
	/// enum value n + 1.
	/// </summary>
	private static readonly string[] Operations = { "=", "<>", ">=", "<=", "<", ">" };

	#region Methods

	public override int ParseCondition(string text, int startIndex, int index, int endIndex)
	{
		if (text == null)
			throw new ArgumentNullException("text");

		int end = text.Length;

		if (end == 0)
			throw new ArgumentException("Value cannot be an empty string.", "text");

		if (index < 0 || index > end - 1)
			throw new ArgumentOutOfRangeException("index", "Index is pointed outside the string!");

		int number = IndexOf(Operations, text, index, false);

		if (number < 0)
			return startIndex;

		string ptrn = Operations[number];
		index += ptrn.Length;
		// Example: ">=" at position 2 gives enum value 3, GreaterEqual.
		m_CompareOperation = (CompareOperation)(number + 1);
		// The value text runs from just after the operator up to, but not including, endIndex. For
		// "[>=100]" with index 1 and endIndex 6 this is "100", and the method returns 7.
		string sectiontext = text.Substring(index, endIndex - index);

		double value;
		if (!Double.TryParse(sectiontext, NumberStyles.Any, null, out value))
			return startIndex;

		m_Value = value;
		return endIndex + 1;
	}

	public override string FormatValue(ref double value, bool showHiddenSymbols, CultureInfo culture, FormatContext context)
	{
		// The condition produces no text of its own.
		return string.Empty;
	}

	public override string FormatText(string text, bool showHiddenSymbols)
	{
		return string.Empty;
	}

	public bool EvaluateCondition(double iValue)
	{
		#region switch
		switch (m_CompareOperation)
		{
			case CompareOperation.Less:
				return iValue < m_Value;
			case CompareOperation.LessEqual:
				return iValue <= m_Value;
			case CompareOperation.Equal:
				return iValue == m_Value;
			case CompareOperation.NotEqual:
				return iValue != m_Value;
			case CompareOperation.GreaterEqual:
				return iValue >= m_Value;
			case CompareOperation.Greater:
				return iValue > m_Value;
			default:
				// Reached for None, when no operator has been parsed.
				throw new ArgumentException("Wrong compare operation.");
		}
		#endregion
	}

	#endregion

	#region Properties

	internal override TokenType GetTokenType()
	{
		return TokenType.Condition;
	}
	#endregion

	enum CompareOperation
	{
		None,

		/// <summary>
		/// Representing the "=" value operation
		/// </summary>
		Equal,

		/// <summary>
		/// Representing the "&lt;&gt;" value operation
		/// </summary>
		NotEqual,

		/// <summary>
		/// Representing the "&gt;=" value operation
		/// </summary>
		GreaterEqual,

		/// <summary>
		/// Representing the "&lt;=" value operation
		/// </summary>
		LessEqual,

		/// <summary>
		/// Representing the "&lt;" value operation
		/// </summary>
		Less,

		/// <summary>
		/// Representing the "&gt;" value operation
		/// </summary>
		Greater,
	}
}
