/*
 * Represents a variable-argument function token in a formula: it reads and writes its argument
 * count and function number in binary form, counts arguments when parsing formula text, and
 * rebuilds formula text from a stack of operand strings. For a custom function the function name
 * counts as one of the parameters. Its name sits on the stack beneath the real arguments, so
 * parsing adds one to the count and composing pops the name last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
internal class FunctionVarToken : FunctionPtg
{
    #region Constructors

    public FunctionVarToken(DataProvider dp, int pos, ExcelVersion version) :
        base(dp, pos, version)
    { }

    public FunctionVarToken(ExcelFunction function):
        base(function)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public FunctionVarToken(string strFormulaPart):
        base(strFormulaPart)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public FunctionVarToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    #endregion

    #region Public methods

    public override int GetSize(ExcelVersion version)
    {
        // One extra byte beyond the base size holds the parameter count.
        return base.GetSize(version) + 1;
    }

    public override string[] ParseOperands(string formula, ref int pos, FormulaUtil util)
    {
        string[] operands = ParseArguments(formula, ref pos, false, util);

        if (Function == ExcelFunction.CustomFunction)
        {
            // The extra parameter is the custom function's name, which is not among the parsed
            // operands.
            ParamCount = (byte) (operands.Length + 1);
        }
        else
        {
            ParamCount = (byte) operands.Length;
        }

        return operands;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);
        // The parameter count goes at byte 1, and the function number goes as a UInt16 in bytes 2
        // and 3, the same layout InfillPTG reads.
        retValue[1] = ParamCount;
        BitConverter.GetBytes((UInt16)Function).CopyTo(retValue, 2);

        return retValue;
    }

    public override void ComposeFormula(FormulaUtil util, Stack<object> stack, bool isR1C1)
    {
        if (stack == null)
            throw new ArgumentNullException("stack");

        // Fails before popping anything if the stack cannot supply every parameter.
        if (stack.Count < ParamCount)
            throw new ArgumentException("arguments");

        if (Function != ExcelFunction.CustomFunction)
        {
            base.ComposeFormula(util, stack, isR1C1);
            return;
        }

        string OperandsSeparator = util.OperandsSeparator;
        StringBuilder strFormula = new StringBuilder();
        strFormula.Append(string.Empty);

        int nRequaredOperandsCount = ParamCount - 1;

        // Arguments come off the stack last first, so each popped one is placed ahead of those
        // already added.
        for (int nIndex = 1; nIndex <= nRequaredOperandsCount; nIndex++)
        {
            string strArgument = string.Empty;
            object args = stack.Pop();

            // Non-string items are skipped. If the stack runs out without a string, the argument
            // stays empty.
            while (!(args is string) && stack.Count > 0)
            {
                args = stack.Pop();
            }

            if (args is string)
            {
                strArgument = (string)args;
            }

            strFormula.Insert(1, strArgument);

            if (nIndex != nRequaredOperandsCount)
            {
                strFormula.Insert(1, OperandsSeparator);
            }
        }

        strFormula.Append(string.Empty);
        // The function name is the last item popped, beneath all its arguments.
        object func = stack.Pop();
        string strFunction = (string)func;

        int nnStart = strFunction.Length;

        // A name wrapped in quotes is unwrapped. For example, "'Name'" has length 6, the opening
        // quote is at 0, and Substring(1, 4) gives "Name".
        if (strFunction[nnStart - 1] == '\'')
        {
            int nnEnd = strFunction.LastIndexOf('\'', nnStart - 2);

            if (nnEnd >= 0)
            {
                strFunction = strFunction.Substring(nnEnd + 1, nnStart - nnEnd - 2);
            }
        }

        strFormula.Insert(0, strFunction);

        string res = strFormula.ToString();
        stack.Push(res);
    }

    public static new FormulaToken FromIndex(int index)
    {
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, index);
    }

    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        // The count byte comes first and the two-byte function number follows, so the offset
        // advances by 3 in all.
        ParamCount = provider.ReadByte(offset++);
        Function = (ExcelFunction)provider.ReadUInt16(offset);
        offset += 2;
    }

    #endregion
}
