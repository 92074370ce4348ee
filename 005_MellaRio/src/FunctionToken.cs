/*
 * Represents a formula token that calls a built-in function with a fixed argument count, stored as
 * the token code plus a 16-bit function id. InfillPTG reads the id from binary data and looks up
 * its name and argument count, and ToByteArray writes them back. RenderToStack pops that many
 * operand strings off a text stack and pushes the call text. ParseOperands splits a bracketed
 * argument list and checks the count against ParamCount.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;

[FormulaTokenAttribute(FormulaToken.tFunction2)]
[FormulaTokenAttribute(FormulaToken.tFunction3)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunction1)]
internal class FunctionToken : FunctionBasePtg
{
	private ExcelFunction m_function;

	private byte m_paramCount;

	public FunctionToken()
	{
		this.m_function = ExcelFunction.NONE;
		this.TokenCode = FormulaToken.tFunction2;
	}

	public FunctionToken(DataProvider dataProvider, int size, ExcelVersion compatibility) : base(dataProvider, size, compatibility)
	{
		this.m_function = ExcelFunction.NONE;
	}

	public FunctionToken(ExcelFunction func)
	{
		this.m_function = ExcelFunction.NONE;
		this.m_function = func;
		this.TokenCode = FormulaToken.tFunction2;
		// Functions missing from the count table keep a ParamCount of zero.
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(func, out var fOperandsCount))
		{
			this.m_paramCount = (byte)fOperandsCount;
		}
	}

	/// <summary>
	/// The name must be a key of FunctionAliasToId; the id it maps to sets the argument count.
	/// </summary>
	public FunctionToken(string funcName) : this(FormulaUtil.FunctionAliasToId[funcName])
	{
	}

	public ExcelFunction Function
	{
		get
		{
			return this.m_function;
		}
		set
		{
			this.m_function = value;
		}
	}

	public byte ParamCount
	{
		get
		{
			return this.m_paramCount;
		}
		set
		{
			this.m_paramCount = value;
		}
	}

	public override TOperation GetTokenType
	{
		get
		{
			return TOperation.TYPE_FUNCTION;
		}
	}

	protected override FormulaTokenAttribute[] GetSubTokens
	{
		get
		{
			return null;
		}
	}

	protected string[] ParseArguments(string text, ref int start, bool bracketStripped, FormulaUtil formulaUtil)
	{
		List<string> list;
		int i;
		string text2;

		list = new List<string>();
		i = 0;
		// Drops the first start+1 characters and the last one, so "(1,2)" with start 0 becomes
		// "1,2".
		text = text.Substring(start + 1, text.Length - start - 2);
		// Starting at -1 and adding each operand's length plus one separator puts start on the
		// next separator each time, until it passes the end.
		start = -1;

		if (text.Length > 0)
		{
			while (start < text.Length)
			{
				text2 = formulaUtil.GetFunctionOperand(text, start);
				list.Add(text2);
				start += text2.Length + 1;
				i++;
			}
		}

		// Only checked when the brackets were stripped; an empty list counts as zero arguments.
		if (bracketStripped && i != this.m_paramCount)
		{
			throw new ArgumentException("Wrong number of function arguments.");
		}

		return list.ToArray();
	}

	public static FormulaToken FromIndex(int index)
	{
		return Ptg.IndexToCode(FormulaToken.tFunction1, index);
	}

	public override int GetSize(ExcelVersion compVersion)
	{
		return 3;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool relativeRow, NumberFormatInfo info, bool bForDataValidation)
	{
		string text;

		// Ids with no alias fall back to the XLSXFunction enum name.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(this.m_function, out text))
		{
			text = ((XLSXFunction)this.m_function).ToString();
		}

		if (bForDataValidation && FormulaUtil.IsInternalFunction(this.m_function))
		{
			text = string.Concat("_xlfn.", text);
		}
		return text;
	}

	public override void RenderToStack(FormulaUtil formulaUtil, Stack<object> mask, bool bForDataValidation)
	{
		int i;
		string text;
		string arguments;
		string text2;

		if (mask.Count < this.m_paramCount)
		{
			throw new ArgumentOutOfRangeException("mask");
		}

		text = this.ToString(formulaUtil, 0, 0, false, null, bForDataValidation);
		FormulaUtil.PushOperandToStack(mask, text);
		// Arguments were pushed in order, so the last one is on top; each later pop is prepended.
		// With three parameters and C, B, A on the stack, the result is "NAME(A,B,C)".
		text = (string)mask.Pop();

		if (this.m_paramCount > 0)
		{
			arguments = mask.Pop().ToString();
		}
		else
		{
			arguments = string.Empty;
		}

		text2 = formulaUtil.OperandsSeparator;
		i = 1;

		for (; i < this.m_paramCount; i++)
		{
			arguments = string.Concat(mask.Pop().ToString(), text2, arguments);
		}
		text2 = string.Concat(text, "(", arguments, ")");
		FormulaUtil.PushOperandToStack(mask, text2);
	}

	public override string[] ParseOperands(string text, ref int start, FormulaUtil formulaUtil)
	{
		return this.ParseArguments(text, ref start, true, formulaUtil);
	}

	public override byte[] ToByteArray(ExcelVersion compVersion)
	{
		byte[] bt = base.ToByteArray(compVersion);
		// Byte 0 holds the token code and bytes 1–2 hold the function id in the platform's byte
		// order, three bytes in total as GetSize reports.
		bt[0] = (byte)this.TokenCode;
		BitConverter.GetBytes((ushort)this.m_function).CopyTo(bt, 1);
		return bt;
	}

	public override void InfillPTG(DataProvider dataProvider, ref int offset, ExcelVersion compVersion)
	{
		this.m_function = (ExcelFunction)dataProvider.ReadUInt16(offset);

		// Ids without a known name are rejected before the argument count is looked up.
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(this.m_function, out _))
		{
			throw new ArgumentNullException("tMessg");
		}

		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(this.m_function, out var funcEnum))
		{
			this.m_paramCount = (byte)funcEnum;
		}

		// Moves the shared read position past the two id bytes.
		offset += 2;
	}
}
