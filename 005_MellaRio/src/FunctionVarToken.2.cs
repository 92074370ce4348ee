/*
 * Models a function token with a variable argument count, encoded as a count byte followed by a
 * 16-bit function index. GetFormulaString fills ArgumentsCount from the parsed arguments.
 * ToByteArray and InfillPTG write and read the same two fields. Evaluate checks that the stack
 * holds enough operands and builds the call text itself only for a custom function, passing every
 * other function to the base class.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
class FunctionVarToken : FormulaTokenBase
{
	public FunctionVarToken(DataProvider dataProvider, int pos, MellaRio.ExcelVersion ver)
			: base(dataProvider, pos, ver)
	{
	}
	public FunctionVarToken(ExcelFunction function) : base(function)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	public FunctionVarToken(string functionName) : base(functionName)
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
	public FunctionVarToken()
	{
		TokenCode = FormulaToken.tFunctionVar2;
	}
    /// <summary>
    /// get size
    /// </summary>
	public override int GetSize(MellaRio.ExcelVersion ver)
	{
		// The extra byte holds the argument count.
		return base.GetSize(ver) + 1;
	}
    /// <summary>
    /// Gets formula string.
    /// </summary>
    /// <param name="data">The formula data.</param>
    /// <param name="pos">The position.</param>
    /// <param name="fu">The formula util.</param>
	[CLSCompliant(false)]
	public override string[] GetFormulaString(string data, ref int pos, FormulaUtil fu)
	{
		String[] res = base.GetFormulaString(data, ref pos, false, fu);
		if (FunctionIndex == ExcelFunction.CustomFunction)
			ArgumentsCount = (byte)(res.Length + 1);
		else
			ArgumentsCount = (byte)res.Length;

		return res;
	}
    /// <summary>
    /// Converts this instance to bytes.
    /// </summary>
	public override byte[] ToByteArray(MellaRio.ExcelVersion ver)
	{
        byte[] res = base.ToByteArray(ver);
        // Byte 1 gets the argument count, and bytes 2 and 3 get the function index in the
        // platform's byte order.
        res[1] = ArgumentsCount;
        BitConverter.GetBytes((ushort)FunctionIndex).CopyTo(res, 2);
		return res;
	}

	#region Formula util

    /// <summary>
    /// Handles the next token.
    /// </summary>
    /// <param name="fu">The formula util.</param>
    /// <param name="stack">The stack.</param>
    /// <param name="bMandatory">if set to <c>true</c> [b mandatory].</param>
    [CLSCompliant(false)]
	public override void Evaluate(FormulaUtil fu, Stack<object> stack, bool bMandatory)
	{
        if (stack == null) throw new ArgumentNullException("stack");
        if (stack.Count < ArgumentsCount)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        if (FunctionIndex != ExcelFunction.CustomFunction)
        {
            base.Evaluate(fu, stack, bMandatory);
            return;
        }
        String operands = fu.OperandsSeparator;
        StringBuilder sb = new StringBuilder();
        sb.Append(' ');
        // The loop takes ArgumentsCount - 1 arguments, because the bottom operand is the function
        // name.
        int i = 1, num = ArgumentsCount - 1;
        for (; i <= num; i++)
        {
            string argument = string.Empty;
            object temp = stack.Pop();
            // Any operand that is not a string is popped and thrown away until a string is found
            // or the stack runs out.
            while (!(temp is String) && stack.Count > 0)
                temp = stack.Pop();
            if (temp is String)
                argument = (string)temp;
            // Each argument goes in at index 1, after the leading space, so the one popped last
            // comes first. For example, popping "b" and then "a" with separator "," gives " a,b".
            sb.Insert(1, argument);
            if (i != num)
                sb.Insert(1, operands);
        }

        sb.Append(' ');
        String strName = (String)stack.Pop();
        int len = strName.Length;
        // A quoted name is cut down to the text between its last two quotes; for example,
        // Book!'Fn' becomes Fn, which gives "Fn a,b " for the example above.
        if (strName[len - 1] == '\'')
        {
            int start = strName.LastIndexOf('\'', len - 2);
            if (start >= 0)
                strName = strName.Substring(start + 1, len - start - 2);
        }
        sb.Insert(0, strName);
        stack.Push(sb.ToString());
	}
	public static FormulaToken CodeToPublicToken(int iKey)
	{
		return Ptg.IndexToCode(FormulaToken.tFunctionVar1, iKey);
	}
	#endregion
	#region  InfillPTG Old parser
    /// <summary>
    /// Infills the PTG.
    /// </summary>
    /// <param name="dt">The dt.</param>
    /// <param name="pos">The position.</param>
    /// <param name="ver">The ver.</param>
	public override void InfillPTG(DataProvider dt, ref int pos, ExcelVersion ver)
	{
		// Reads 3 bytes (the count, then the index) and does not set TokenCode.
		ArgumentsCount = dt.ReadByte(pos++);
		FunctionIndex = (ExcelFunction)dt.ReadUInt16(pos);
		pos += 2;
	}
	#endregion
}
