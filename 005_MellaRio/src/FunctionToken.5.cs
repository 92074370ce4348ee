/*
 * Represents a spreadsheet function call inside a formula as a function id plus a fixed argument
 * count. InfillPTG reads the id from binary data and looks up its argument count, and ToByteArray
 * writes it back as three bytes. ApplyToStack turns the token into text by popping that many
 * operands and wrapping them after the function name. ParseArguments splits argument text and, in
 * extended mode, checks the split count against the same argument count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents an MS Excel function in a formula.
/// </summary>
[FormulaSubToken(FormulaToken.tFunction1)]
[FormulaSubToken(FormulaToken.tFunction2)]
[FormulaSubToken(FormulaToken.tFunction3)]
[CLSCompliant(false)]
internal class FunctionToken : FormulaPtg
{
	#region Fields
	private ExcelFunction m_function = ExcelFunction.NONE;
	/// <summary>
	/// Number of operands ApplyToStack pops and ParseArguments expects; stays 0 when the function
	/// is absent from FunctionIdToParamCount.
	/// </summary>
	private byte m_paramCount;
	#endregion

	#region Constructors
	public FunctionToken()
	{
		m_function = ExcelFunction.NONE;
		TokenCode = FormulaToken.tFunction2;
	}

	public FunctionToken(DataProvider iter, int iLength, ExcelVersion version)
		: base(iter, iLength, version)
	{
		m_function = ExcelFunction.NONE;
	}

	public FunctionToken(ExcelFunction function)
	{
		m_function = ExcelFunction.NONE;

		m_function = function;

		TokenCode = FormulaToken.tFunction2;

		int iParamCount;
		// Functions missing from the table keep a count of 0, so ApplyToStack would emit them with
		// an empty argument list.
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out iParamCount))
			m_paramCount = (byte)iParamCount;
	}

	/// <summary>
	/// The alias must be a key of FunctionAliasToId for the delegated constructor to receive an id.
	/// </summary>
	public FunctionToken(string function)
		: this(FormulaUtil.FunctionAliasToId[function])
	{
	}
	#endregion

	#region Properties
	public ExcelFunction Function
	{
		get { return m_function; }
		set { m_function = value; }
	}

	public byte ParamCount
	{
		get { return m_paramCount; }
		set { m_paramCount = value; }
	}

	public override TOperation Operation
	{
		get { return TOperation.TYPE_FUNCTION; }
	}
	#endregion

	#region IFormulaConverter Members
	protected override FormulaSubToken[] GetSubTokens()
	{
		return null;
	}

	protected string[] ParseArguments(string str, ref int startIndex, bool bExtendedSerialization, FormulaUtil formulaUtil)
	{
		List<string> ret = new List<string>();
		int iCount = 0;

		// Drops the character at startIndex and the last character, e.g. "(A1,B2)" with startIndex
		// 0 gives "A1,B2".
		str = str.Substring(startIndex + 1, str.Length - startIndex - 2);
		// startIndex now marks the position just before the next operand; with operands A1 and B2
		// it goes -1, 2, 5 and the loop stops at length 5.
		startIndex = -1;//reset start index

		if (str.Length > 0)
		{
			while (startIndex < str.Length)
			{
				string strParam = formulaUtil.GetFunctionOperand(str, startIndex);
				ret.Add(strParam);

				startIndex = startIndex + strParam.Length + 1;
				iCount++;
			}
		}

		// The argument count is enforced only in extended serialization.
		if (bExtendedSerialization && iCount != m_paramCount)
			throw new ArgumentException(RecordTableEnumerator.b("", 19));

		return ret.ToArray();
	}
	#endregion

	#region IPtg Members
	public static FormulaToken CreateFromIndex(int byteToken)
	{
		return Ptg.IndexToCode(FormulaToken.tFunction1, byteToken);
	}

	public override int GetSize(ExcelVersion version)
	{
		// One byte of token code plus a two-byte function id, matching the layout ToByteArray
		// writes.
		return 3;
	}

	public override string ToString(FormulaUtil formulaUtil, int actualFirstRow, int actualFirstColumn, bool R1C1Mode, NumberFormatInfo info, bool bExtendedSerialization)
	{
		string strName;

		// Functions without an alias fall back to the XLSXFunction enum name.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(m_function, out strName))
			strName = ((XLSXFunction)m_function).ToString();

		if (bExtendedSerialization && FormulaUtil.cny(m_function))
			strName = RecordTableEnumerator.b("", 13) + strName;

		return strName;
	}

	public override void ApplyToStack(FormulaUtil formulaUtil, Stack<object> stack, bool bRefNameMode)
	{
		// Every argument must already be on the stack before the call text is built.
		if (stack.Count < m_paramCount)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));

		string sFirst = ToString(formulaUtil, 0, 0, false, null, bRefNameMode);

		FormulaUtil.PushOperandToStack(stack, sFirst);
		sFirst = (string)stack.Pop();

		// Operands come off in reverse, so each is prepended: with A, B, C pushed and a count of
		// 3, sResult goes "C", "B,C", "A,B,C" when the separator is a comma.
		string sResult = m_paramCount > 0 ? stack.Pop().ToString() : string.Empty;
		string sComma = formulaUtil.OperandsSeparator;
		int i = 1;
		while (i < m_paramCount)
		{
			sResult = stack.Pop().ToString() + sComma + sResult;
			++i;
		}

		string sExpression = string.Concat(sFirst, RecordTableEnumerator.b("", 8), sResult, RecordTableEnumerator.b("", 8));

		FormulaUtil.PushOperandToStack(stack, sExpression);
	}

	public override string[] ParseOperands(string str, ref int startIndex, FormulaUtil formulaUtil)
	{
		return ParseArguments(str, ref startIndex, true, formulaUtil);
	}

	#endregion

	#region ICloneable Members
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] arrData = base.ToByteArray(version);
		// Byte 0 holds the token code and bytes 1-2 the 16-bit id in machine byte order.
		arrData[0] = (byte)TokenCode;
		BitConverter.GetBytes((UInt16)m_function).CopyTo(arrData, 1);

		return arrData;
	}

	#endregion

	public override void InfillPTG(DataProvider iter, ref int iOffset, ExcelVersion version)
	{
		string name;
		int count;
		// Read the excel FuncID
		m_function = (ExcelFunction)iter.ReadUInt16(iOffset);

		// An id with no alias is rejected before the offset moves.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(m_function, out name))
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}

		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(m_function, out count))
		{
			m_paramCount = (byte)count;
		}

		// Skips the two id bytes so the next token is read from the right place.
		iOffset = iOffset + 2;
	}
}
