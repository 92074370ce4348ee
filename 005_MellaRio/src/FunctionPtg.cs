/*
 * Formula token for a call to a built-in function with a fixed number of arguments, holding the
 * function id and its parameter count. The count is looked up in
 * FormulaUtil.FunctionIdToParamCount when the token is built from an id or name and when it is
 * read from data. InfillPTG reads a 16-bit id, and ToByteArray writes the token code byte followed
 * by that id. AppendToStack turns RPN operands into text of the form name(args), and ParseOperands
 * splits a bracketed operand string and checks its count.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

[FormulaTokenAttribute(FormulaToken.tFunction2)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunction3)]
[FormulaTokenAttribute(FormulaToken.tFunction1)]
internal class FunctionPtg : FormulaPtgBase
{
	private ExcelFunction m_usFunction = ExcelFunction.NONE;

	/// <summary>
	/// Number of arguments the function takes, used when popping and checking operands.
	/// </summary>
	private byte m_bNumberParam;

	public ExcelFunction Function
	{
		get
		{
			return m_usFunction;
		}
		set
		{
			m_usFunction = value;
		}
	}

	public byte ParamCount
	{
		get
		{
			return m_bNumberParam;
		}
		set
		{
			m_bNumberParam = value;
		}
	}

	public override TOperation OperationType => TOperation.TYPE_FUNCTION;

	protected override FormulaTokenAttribute[] Operands
	{
		get
		{
			return null;
		}
	}

	public FunctionPtg()
	{
		m_usFunction = ExcelFunction.NONE;
		TokenCode = FormulaToken.tFunction2;
	}

	public FunctionPtg(DataProvider provider, int offset, ExcelVersion version)
		: base(provider, offset, version)
	{
		m_usFunction = ExcelFunction.NONE;
	}

	public FunctionPtg(ExcelFunction excelFunction)
	{
		m_usFunction = ExcelFunction.NONE;
		m_usFunction = excelFunction;
		TokenCode = FormulaToken.tFunction2;
		// An id missing from the table leaves the parameter count at 0.
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(excelFunction, out int value))
		{
			m_bNumberParam = (byte)value;
		}
	}

	public FunctionPtg(string name)
		: this(FormulaUtil.FunctionAliasToId[name])
	{
	}

	protected string[] ParseOperands(string rpnString, ref int offset, bool hasStartBracket, FormulaUtil parser)
	{
		List<string> list = new List<string>();
		int num = 0;
		// Drops the character at offset and the final one, the brackets; "(A1,B2)" at offset 0
		// becomes "A1,B2".
		rpnString = rpnString.Substring(offset + 1, rpnString.Length - offset - 2);
		offset = -1;
		if (rpnString.Length > 0)
		{
			while (offset < rpnString.Length)
			{
				string text = parser.GetFunctionOperand(rpnString, offset);
				list.Add(text);
				// Skips the operand and its separator; for "A1,B2", offset goes -1, 2, 5 and stops
				// at the length.
				offset += text.Length + 1;
				num++;
			}
		}
		// With brackets, the operand count must equal the fixed parameter count.
		if (hasStartBracket && num != m_bNumberParam)
		{
			throw new ArgumentException("hasStartBracket");
		}
		return list.ToArray();
	}

	public static FormulaToken FromIndex(int iFunctionIndex)
	{
		return Ptg.IndexToCode(FormulaToken.tFunction1, iFunctionIndex);
	}

	public override int GetSize(ExcelVersion version)
	{
		// One token byte plus a two-byte function id.
		return 3;
	}

	public override string ToString(FormulaUtil parser, int row, int column, bool isRelative, NumberFormatInfo currentCulture, bool isRelativeConvention)
	{
		string text;
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(m_usFunction, out text))
		{
			// Ids without an alias fall back to the XLSXFunction enum name.
			text = ((XLSXFunction)m_usFunction).ToString();
		}
		if (isRelativeConvention && FormulaUtil.NeedAddPrefix(m_usFunction))
		{
			// Under the relative convention, functions that need it get the "_xlfn." prefix.
			text = "_xlfn." + text;
		}
		return text;
	}

	public override void AppendToStack(FormulaUtil parser, Stack<object> stack, bool isRelativeConvention)
	{
		if (stack.Count < m_bNumberParam)
		{
			throw new ArgumentOutOfRangeException("stack");
		}
		string text = ToString(parser, 0, 0, isRelative: false, null, isRelativeConvention);
		FormulaUtil.PushOperandToStack(stack, text);
		// The name goes through PushOperandToStack and is popped straight back.
		text = (string)stack.Pop();
		string text2 = m_bNumberParam > 0 ? stack.Pop().ToString() : string.Empty;
		string text3 = parser.OperandsSeparator;
		for (int num = 1; num < m_bNumberParam; num++)
		{
			// Operands pop last-first, and prepending restores order: with c, b, a on top, the
			// result is "a,b,c".
			text2 = stack.Pop().ToString() + text3 + text2;
		}
		string functionName = text + Encoding.Unicode.GetString(FormulaUtil.LeftBracket) + text2 + Encoding.Unicode.GetString(FormulaUtil.RightBracket);
		FormulaUtil.PushOperandToStack(stack, functionName);
	}

	public override string[] ParseOperandList(string rpnString, ref int offset, FormulaUtil parser)
	{
		return ParseOperands(rpnString, ref offset, hasStartBracket: true, parser);
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		array[0] = (byte)TokenCode;
		byte[] bytes = BitConverter.GetBytes((ushort)m_usFunction);
		// Bytes 1 and 2 hold the function id from BitConverter.
		bytes.CopyTo(array, 1);
		return array;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		m_usFunction = (ExcelFunction)provider.ReadUInt16(offset);
		if (!FormulaUtil.FunctionIdToAlias.TryGetValue(m_usFunction, out string value2))
		{
			// An id with no alias is rejected before the count lookup.
			throw new ArgumentNullException("provider");
		}
		if (FormulaUtil.FunctionIdToParamCount.TryGetValue(m_usFunction, out int value))
		{
			m_bNumberParam = (byte)value;
		}
		offset += 2;
	}
}
