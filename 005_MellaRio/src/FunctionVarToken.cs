/*
 * Holds a variable-argument function token, adding a parameter-count byte and a 16-bit function
 * number to the FunctionPtg data. InfillPTG reads the count and then the function id, and
 * ToByteArray writes both into bytes 1 to 3 of the base array. ParseOperandList sets the count
 * from the parsed operands, with one extra slot for a custom function. AppendToStack uses that
 * extra slot to rebuild custom-function text from the stacked operand strings and the function
 * name beneath them, and passes every other function to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
[System.CLSCompliant(false)]
class FunctionVarToken
    : FunctionPtg
{
    #region Ctors
    public FunctionVarToken(DataProvider data, int offset, ExcelVersion version)
        : base(data, offset, version)
    {
    }
    public FunctionVarToken(ExcelFunction func)
        : base(func)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    public FunctionVarToken(string func)
        : base(func)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    public FunctionVarToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    #endregion

    #region Methods

    public override int GetSize(ExcelVersion version)
    {
        // One extra byte holds the parameter count.
        return base.GetSize(version) + 1;
    }

    #region Operands

    /// <summary>
    /// Parses the operand list and updates the parameter count.
    /// </summary>
    /// <param name="index">Current position in the formula string</param>
    public override string[] ParseOperandList(string formula, ref int index, FormulaUtil parent)
    {
        string[] retValue = ParseOperands(formula, ref index, false, parent);

        if (Function == ExcelFunction.CustomFunction)
            ParamCount = (byte)(retValue.Length + 1);
        else
            ParamCount = (byte)retValue.Length;

        return retValue;
    }

    #endregion

    #region Serialization

    #region ToByteArray
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        // Overwrites byte 1 with the count and bytes 2 and 3 with the function id, so the base
        // array must be at least four bytes long.
        result[1] = ParamCount;
        BitConverter.GetBytes((UInt16)Function).CopyTo(result, 2);
        return result;
    }
    #endregion

    #endregion

    #region Parsing
    public override void AppendToStack(FormulaUtil formulaUtil, Stack<object> args, bool isPureResult)
    {
        int i = 1;
        if (args == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", i));
        // Too few entries are rejected before any pop.
        if (args.Count < ParamCount)
            throw new ArgumentException(RecordTableEnumerator.b("", i));

        if (Function != ExcelFunction.CustomFunction)
        {
            base.AppendToStack(formulaUtil, args, isPureResult);
            return;
        }

        string sep = formulaUtil.OperandsSeparator;
        var sb = new StringBuilder();
        sb.Append(RecordTableEnumerator.b("", i));
        // Operands come off the stack last-first, and each is inserted after the first character
        // of the opening text, which restores their left-to-right order. With ParamCount 3 and
        // stack top b, then a, the result reads a, separator, b.
        int jMax = ParamCount - 1;
        for (int j = 1; j <= jMax; j++)
        {
            string operand = string.Empty;
            object arg = args.Pop();
            // Non-string entries are skipped, and if none remain the operand stays empty.
            while (!(arg is string) && args.Count > 0)
                arg = args.Pop();
            if (arg is string)
                operand = (string)arg;

            sb.Insert(1, operand);
            if (j != jMax)
                sb.Insert(1, sep);
        }
        sb.Append(RecordTableEnumerator.b("", i));

        // The next entry must be the name string. If it ends with a quote and an earlier quote
        // exists, only the text between them is kept: 'MyFunc' has length 8 and idx 0, giving
        // Substring(1, 6), which is MyFunc.
        string s = (string)args.Pop();
        int length = s.Length;
        if (s[length - 1] == '\'')
        {
            int idx = s.LastIndexOf('\'', length - 2);
            if (idx >= 0)
                s = s.Substring(idx + 1, length - idx - 2);
        }
        sb.Insert(0, s);
        args.Push(sb.ToString());
    }
    #endregion

    public static FormulaToken FromIndex(int index)
    {
        // Maps an index to a token code relative to tFunctionVar1 through Ptg.IndexToCode.
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, index);
    }

    #region Parsing Methods

    public override void InfillPTG(DataProvider data, ref int index, ExcelVersion version)
    {
        // Reads the count byte, then the function id, advancing index by three bytes in all and
        // leaving it just past the id.
        ParamCount = data.ReadByte(index++);
        Function = (ExcelFunction)data.ReadUInt16(index);
        index += 2;
    }
    #endregion

    #endregion
}
