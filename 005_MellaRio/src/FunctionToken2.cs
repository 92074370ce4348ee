/*
 * Formula token for a call to a built-in function, holding the function id and an argument count.
 * The count is looked up in FormulaUtil.FunctionIdToParamCount whenever the id is known. In binary
 * form the token takes three bytes: the token code followed by the 16-bit id. When tokens are
 * turned back into text, ConcatenateOperands pops that many operands off the stack and builds the
 * call text. ParseArguments splits argument text and can check the count against the stored value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunction3)]
[FormulaTokenAttribute(FormulaToken.tFunction1)]
[FormulaTokenAttribute(FormulaToken.tFunction2)]
internal partial class FunctionToken2 : FormulaTokenBase
{
	public FunctionToken2()
	{
		won = ExcelFunction.NONE;
		TokenCode = FormulaToken.tFunction2;
	}

	/// <summary>
	/// The function id is not read here; InfillPTG reads the id and then fills in the count.
	/// </summary>
	public FunctionToken2(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
		won = ExcelFunction.NONE;
	}

	public FunctionToken2(ExcelFunction function)
	{
		won = ExcelFunction.NONE;
		won = function;
		TokenCode = FormulaToken.tFunction2;
		// A function missing from the table keeps a count of 0, so ConcatenateOperands pops no
		// operands for it.
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out var value))
		{
			woo = (byte)value;
		}
	}

	/// <summary>
	/// An unknown alias makes the dictionary indexer throw KeyNotFoundException before any field is
	/// set.
	/// </summary>
	public FunctionToken2(string functionName)
		: this(FormulaUtil.FunctionAliasToId[functionName])
	{
	}

	[SpecialName]
	public ExcelFunction GetFunction()
	{
		return won;
	}

	[SpecialName]
	public void SetFunction(ExcelFunction function)
	{
		won = function;
	}

	[SpecialName]
	public byte GetParamCount()
	{
		return woo;
	}

	[SpecialName]
	public void SetParamCount(byte paramCount)
	{
		woo = paramCount;
	}

	[SpecialName]
	public override TOperation OperationType()
	{
		return TOperation.TYPE_FUNCTION;
	}

	[SpecialName]
	protected override FormulaTokenAttribute[] GetAttributes()
	{
		return null;
	}

	protected string[] ParseArguments(string formula, ref int index, bool checkParamCount, FormulaUtil formulaUtil)
	{
		List<string> list = new List<string>();
		int num = 0;
		// Drops the character at index and the final character, so "(A1,B2)" with index 0 becomes
		// "A1,B2".
		formula = formula.Substring(index + 1, formula.Length - index - 2);
		index = -1;
		if (formula.Length > 0)
		{
			// Index marks the separator before the next operand: for "A1,B2" it moves from -1 to
			// 2, then to 5, which ends the loop; empty inner text yields no arguments.
			while (index < formula.Length)
			{
				string functionOperand = formulaUtil.GetFunctionOperand(formula, index);
				list.Add(functionOperand);
				index += functionOperand.Length + 1;
				num++;
			}
		}
		// With checking on, the count must match exactly, so three arguments for a stored count of
		// 2 throw.
		if (checkParamCount && num != woo)
		{
			throw new ArgumentException(FilePassRecord.b("", 11));
		}
		return list.ToArray();
	}

	public static FormulaToken TokenFromIndex(int index)
	{
		return Ptg.IndexToCode(FormulaToken.tFunction1, index);
	}

	public override int GetSize(ExcelVersion version)
	{
		// One byte for the token code plus two for the function id.
		return 3;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(won, out var value))
		{
			// Ids without an alias fall back to the XLSXFunction enum name.
			value = ((XLSXFunction)won).ToString();
		}
		// For serialization, functions flagged by FormulaUtil.cii get a prefix string placed
		// before the name.
		if (isForSerialization && FormulaUtil.cii(won))
		{
			value = FilePassRecord.b("", 13) + value;
		}
		return value;
	}

	public override void ConcatenateOperands(FormulaUtil formulaUtil, Stack<object> operands, bool isForSerialization)
	{
		if (operands.Count < woo)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 9));
		}
		// The name goes through PushOperandToStack and is popped straight back, leaving it in
		// text.
		string text = ToString(formulaUtil, 0, 0, false, null, isForSerialization);
		FormulaUtil.PushOperandToStack(operands, text);
		text = (string)operands.Pop();
		// The last argument is on top of the stack, so each pop is prepended; a stack holding C
		// over B over A, with separator ",", gives "A,B,C".
		string text2 = ((woo > 0) ? operands.Pop().ToString() : string.Empty);
		string operandsSeparator = formulaUtil.OperandsSeparator;
		for (int i = 1; i < woo; i++)
		{
			text2 = operands.Pop().ToString() + operandsSeparator + text2;
		}
		string text4 = text + FilePassRecord.b("", 9) + text2 + FilePassRecord.b("", 9);
		FormulaUtil.PushOperandToStack(operands, text4);
	}

	public override string[] ParseOperands(string formula, ref int index, FormulaUtil formulaUtil)
	{
		return this.ParseArguments(formula, ref index, true, formulaUtil);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		// Byte 0 holds the token code and bytes 1 and 2 hold the id, in BitConverter's byte order.
		array[0] = (byte)TokenCode;
		BitConverter.GetBytes((ushort)won).CopyTo(array, 1);
		return array;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		won = (ExcelFunction)provider.ReadUInt16(offset);
		// An id with no alias throws instead of producing a token that cannot be printed.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(won, out var _))
		{
			throw new ArgumentNullException(FilePassRecord.b("", 5));
		}
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(won, out var value))
		{
			woo = (byte)value;
		}
		// Moves past the two id bytes so the caller continues at the next token.
		offset += 2;
	}
}
