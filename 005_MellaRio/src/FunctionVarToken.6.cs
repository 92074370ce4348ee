/*
 * Handles formula tokens for function calls with a variable number of arguments: each stores an
 * argument-count byte and a 16-bit function code. GetParameters sets NumberOfArgs from the parsed
 * operands, ToByteArray writes it out, and InfillPTG reads the same two fields back from stored
 * data. For custom functions, the function name counts as one argument and sits below the
 * parameters on the operand stack.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.Text;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

/// <summary>
/// Ptg number = FunctionVar2
/// </summary>

[CLSCompliant(false)]
[FunctionVarAttribute(FormulaToken.tFunctionVar1)]
[FunctionVarAttribute(FormulaToken.tFunctionVar3)]
[FunctionVarAttribute(FormulaToken.tFunctionVar2)]
internal class FunctionVarToken : FunctionTokenBase
{
    #region Constructors

    public FunctionVarToken(DataProvider data, int offset, ExcelVersion version)
        : base(data, offset, version)
    {

    }

    public FunctionVarToken(ExcelFunction function)
        : base(function)
    {

        TokenCode = FormulaToken.tFunctionVar2;
    }

    public FunctionVarToken(string name)
        : base(name)
    {

        TokenCode = FormulaToken.tFunctionVar2;
    }


    public FunctionVarToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    #endregion



    #region Public Methods

    #region Overrides

    public override int GetSize(ExcelVersion version)
    {
        // The extra byte holds the argument count that ToByteArray writes at index 1.
        return base.GetSize(version) + 1;
    }

    public override String[] GetParameters(string operands, ref int currentOffset, FormulaUtil formulaUtil)
    {

        String[] values = ParseFormulaString(operands, ref currentOffset, false, formulaUtil);

        if (Function == ExcelFunction.CustomFunction)
        {
            // The function-name slot counts as an argument, so two parsed values give NumberOfArgs
            // 3.
            NumberOfArgs = (byte)(values.Length + 1);
        }
        else
        {
            NumberOfArgs = (byte)values.Length;
        }
        return values;
    }



    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        // Byte 1 is the count and bytes 2 and 3 are the function code, the same order InfillPTG
        // reads.
        result[1] = NumberOfArgs;
        BitConverter.GetBytes((UInt16)Function).CopyTo(result, 2);

        return result;
    }

    public override void ConvertToString(FormulaUtil formulaUtil, Stack<object> operands, bool bArray)
    {
        if (operands == null)
            throw new ArgumentNullException(formulaUtil.GetExceptionMessage("StackIsEmpty"));

        // All NumberOfArgs entries are popped for custom functions, so fewer would leave the stack
        // short.
        if (operands.Count < NumberOfArgs)
            throw new ArgumentException(formulaUtil.GetExceptionMessage("StackIsEmpty"));

        if (Function != ExcelFunction.CustomFunction)
        {
            base.ConvertToString(formulaUtil, operands, bArray);
            return;
        }

        String strSep = formulaUtil.OperandsSeparator;
        StringBuilder sb = new StringBuilder();

        sb.Append(formulaUtil.GetExceptionMessage("StackIsEmpty"));

        // Get parameters
        for (int i = 1, pos = NumberOfArgs - 1; i <= pos; i++)
        {
            String param = (String)operands.Pop();

            // Each popped parameter goes in at position 1, ahead of earlier ones. Popping c, b, a
            // yields a,b,c, and no separator precedes the last one popped.
            sb.Insert(1, param);

            if (i != pos)
                sb.Insert(1, strSep);
        }

        sb.Append("");

        //try to get used-defined functionutil name.
        string name = (string)operands.Pop();

        int len = name.Length;
        // A name ending in a quote keeps only the text between its last two quotes, so "x'Fn'"
        // gives index 1 and Substring(2, 2), which is "Fn".
        if (name[len - 1] == '\'')
        {
            int index = name.LastIndexOf('\'', len - 2);
            if (index >= 0)
                name = name.Substring(index + 1, len - index - 2);
        }
        sb.Insert(0, name);
        string fmla_name_str3 = sb.ToString();
        operands.Push(fmla_name_str3);
    }

    public new static FormulaToken GetPtgType(int form)
    {
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, form);
    }

    public override void InfillPTG(DataProvider data, ref int offset, ExcelVersion version)
    {
        // This advances offset by three in total: one byte for the count and two for the code.
        NumberOfArgs = data.ReadByte(offset++);
        Function = (ExcelFunction)data.ReadUInt16(offset);
        offset += 2;
    }


    #endregion
    #endregion
}
