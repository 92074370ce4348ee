/*
 * Encodes and decodes a formula function token whose number of arguments varies from call to call.
 * The count is stored through SetXti and GetXti. Parsing sets it from the parameters found,
 * InfillPTG reads it from a record byte followed by a two-byte function id, and ToByteArray writes
 * both back at offsets 1 and 2. When a formula is turned back into text, custom functions are
 * rebuilt here from the value stack, and other functions go to the base class.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.Formula.Operand;
using MellaRio.Core.Parser.Biff_Records;

/// <summary> Represents to the functions without fixed number of parameters.(such as: Sum())
/// </summary>
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
internal partial class VarArgFunctionToken : FunctionToken
{
    #region Constructors

    public VarArgFunctionToken(DataProvider data, int fromIndex, ExcelVersion version)
        : base(data, fromIndex, version) { }

    public VarArgFunctionToken(ExcelFunction function)
        : base(function)
    {
        // Tokens built in code default to the tFunctionVar2 form.
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public VarArgFunctionToken(string function)
        : base(function)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public VarArgFunctionToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    #endregion

    #region Methods

    public override int GetSize(ExcelVersion version)
    {
        // One byte beyond the base size holds the argument count.
        return base.GetSize(version) + 1;
    }

    public override string[] GetOperand(string content, ref int startIndex, MellaRio.Core.Spreadsheet.FormulaUtil util)
    {
        string[] paraTokens = AnalyseParameters(content, ref startIndex, false, util);

        // A custom function's name is pushed as an extra operand, so three parsed parameters give
        // a count of 4.
        if (FunctionType == ExcelFunction.CustomFunction)
        {
            SetXti((byte)(paraTokens.Length + 1));
        }
        else
        {
            SetXti((byte)paraTokens.Length);
        }

        return paraTokens;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] buffer = base.ToByteArray(version);

        buffer[1] = GetXti();
        // The function id takes the two bytes after the count, the same layout InfillPTG reads.
        BitConverter.GetBytes((UInt16)FunctionType).CopyTo(buffer, 2);

        return buffer;
    }

    public override void GetPtgValue(MellaRio.Core.Spreadsheet.FormulaUtil util, Stack<object> values, bool isArray)
    {
        if (values == null)
            throw new ArgumentNullException("values");

        if (values.Count < GetXti())
            throw new ArgumentException("Invalid External Function's name");

        if (FunctionType != ExcelFunction.CustomFunction)
        {
            base.GetPtgValue(util, values, isArray);
            return;
        }

        string po = util.OperandsSeparator;
        StringBuilder builder = new StringBuilder();
        builder.Append("");

        // The count includes the name, so only count minus one argument values are popped.
        int valIndex = GetXti() - 1;

        for (int paraIndex = 1; paraIndex <= valIndex; paraIndex++)
        {
            string valueString = string.Empty;
            object obj = values.Pop();
            // Non-string values are skipped until a string turns up or the stack is empty; if no
            // string is found, the argument is empty.
            while (!(obj is string) && values.Count > 0)
                obj = values.Pop();
            if (obj is string)
                valueString = (string)obj;

            // Inserting each popped value at the same position reverses the pop order, so
            // arguments come out left to right.
            builder.Insert(1, valueString);
            if (paraIndex != valIndex)
                builder.Insert(1, po);
        }

        builder.Append("");

        string name = (string)values.Pop();
        int valLen = name.Length;
        // A name ending in a quote is cut to the text between its last two quotes, so "x'abc'"
        // becomes "abc".
        if (name[valLen - 1] == '\'')
        {
            int index = name.LastIndexOf('\'', valLen - 2);
            if (index >= 0)
                name = name.Substring(index + 1, valLen - index - 2);
        }

        builder.Insert(0, name);
        string part = builder.ToString();
        values.Push(part);
    }

    public static FormulaToken GetToken(int prechs)
    {
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, prechs);
    }

    /// <summary> Fill the array in PTG from the  DataProvider.</summary>
    /// <param name="data">DataProvider that contains the raw BIFF record.</param>
    /// <param name="index">ref int Index in the DataProvider from which this PTG starts.</ param>
    public override void InfillPTG(DataProvider data, ref int index, ExcelVersion version)
    {
        // The count byte comes first, then the two-byte function id, so index ends three bytes
        // later.
        this.SetXti(data.ReadByte(index++));
        this.SetFuncType((ExcelFunction)data.ReadUInt16(index));
        index += 2;
    }
    #endregion
}
