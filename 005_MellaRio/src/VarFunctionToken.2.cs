/*
 * Represents a variable-argument function call in a formula, carrying an argument count and a
 * 16-bit function id. InfillPTG reads both from record data and ToByteArray writes them back,
 * while Calc sets the count after formula text is parsed. PhraseOperation turns a custom
 * function's name and arguments on the stack back into one string; other functions go to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// One class handles all three variable-function token codes.
/// </summary>
[CLSCompliant(false)]
[FunctionToken(FormulaToken.tFunctionVar1)]
[FunctionToken(FormulaToken.tFunctionVar2)]
[FunctionToken(FormulaToken.tFunctionVar3)]
internal class VarFunctionToken : FunctionTokenBase
{
    public VarFunctionToken(DataProvider data, int offset, ExcelVersion iVersion)
        : base(data, offset, iVersion)
    {
    }

    public VarFunctionToken(ExcelFunction eFunction)
        : base(eFunction)
    {
        // Tokens built in code, rather than read from data, default to the tFunctionVar2 code.
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public VarFunctionToken(string strName)
        : base(strName)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public VarFunctionToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public override int GetSize(ExcelVersion iVersion)
    {
        // The extra byte holds the argument count.
        return base.GetSize(iVersion) + 1;
    }

    public override string[] Calc(string strFormula, ref int iCurrentParam, FormulaUtil parser)
    {
        string[] passedOperands = base.Calc(strFormula, ref iCurrentParam, false, parser);

        // A custom function counts its name as an operand, so two passed arguments give a count of
        // 3.
        if (GetFunction() == ExcelFunction.CustomFunction)
        {
            SetParamCount((byte)(passedOperands.Length + 1));
        }
        else
        {
            SetParamCount((byte)passedOperands.Length);
        }

        return passedOperands;
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);
        // Byte 1 gets the argument count and bytes 2 to 3 the function id, laid over whatever the
        // base wrote there.
        retValue[1] = GetParamCount();
        BitConverter.GetBytes((ushort)((int)GetFunction())).CopyTo(retValue, 2);

        return retValue;
    }

    public override void PhraseOperation(FormulaUtil parser, Stack<object> stack, bool isSumif)
    {
        if (stack == null) throw new ArgumentNullException("StringDisplayInfo");

        if (stack.Count < GetParamCount())
            throw new ArgumentException("stack");

        if (GetFunction() != ExcelFunction.CustomFunction)
        {
            base.PhraseStandardOperation(parser, stack, isSumif);
            return;
        }

        string separator = parser.OperandsSeparator;
        StringBuilder result = new StringBuilder();
        result.Append("$");
        int cycleParams = 1;
        int iParamCount = GetParamCount() - 1;

        // Pops the count minus one arguments from the stack, skipping items that are not strings;
        // each is inserted at index 1, so they come out in call order. Popping "b" then "a" gives
        // "$a,b".
        while (cycleParams <= iParamCount)
        {
            string operand = string.Empty;
            object value = stack.Pop();
            while (!(value is string) && stack.Count > 0)
                value = stack.Pop();
            if (value is string)
                operand = (string)value;

            result.Insert(1, operand);
            if (cycleParams != iParamCount)
                result.Insert(1, separator);
            cycleParams++;
        }

        result.Append(RecordTableEnumerator.b("", 13));
        string function = (string)stack.Pop();
        int length = function.Length;
        // A name wrapped in quotes loses them: "'F'" has length 3 and pos 0, so Substring(1, 1)
        // gives "F".
        if (function[length - 1] == '\'')
        {
            int pos = function.LastIndexOf('\'', length - 2);
            if (pos >= 0)
                function = function.Substring(pos + 1, length - pos - 2);
        }

        result.Insert(0, function);
        stack.Push(result.ToString());
    }

    public new static FormulaToken IndexToCode(int nIndex)
    {
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, nIndex);
    }

    #region override

    public override void InfillPTG(DataProvider data, ref int offset, ExcelVersion iVersion)
    {
        // Reads the count byte, then the function id from the next two bytes, moving offset
        // forward by 3.
        SetParamCount(data.ReadByte(offset++));
        SetFunction((ExcelFunction)(int)data.ReadUInt16(offset));
        offset += 2;
    }
    #endregion
}
