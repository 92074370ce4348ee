/*
 * Represents a function call token whose argument count is stored in the token, so its encoding
 * has one byte more than the base function token. Parsing text sets ParamCount from the operands
 * found, ToByteArray writes the count and the function id after the code byte, and InfillPTG reads
 * them back in that order. Built-in functions build their text in the base class, while custom
 * functions build it here from the stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaToken(FormulaToken.tFunctionVar2)]
[FormulaToken(FormulaToken.tFunctionVar3)]
[FormulaToken(FormulaToken.tFunctionVar1)]
internal partial class VariableFunctionToken : FunctionToken
{
    #region Constructors
    public VariableFunctionToken(DataProvider arrData, int iOffset, ExcelVersion version)
        : base(arrData, iOffset, version)
    {
    }

    public VariableFunctionToken(ExcelFunction function)
        : base(function)
    {
        // Tokens built in code default to the tFunctionVar2 code.
        this.TokenCode = FormulaToken.tFunctionVar2;
    }

    public VariableFunctionToken(string inputedFunction): base(inputedFunction)
    {
        this.TokenCode = FormulaToken.tFunctionVar2;
    }

    public VariableFunctionToken()
    {
        this.TokenCode = FormulaToken.tFunctionVar2;
    }
    #endregion

    public override int GetSize(ExcelVersion version)
    {
        // The extra byte holds the argument count.
        return base.GetSize(version) + 1;
    }

    public override string[] ParseOperands(string tokenStr, ref int offset, FormulaUtil formulaUtil)
    {
        string[] classTokens = ParseOperandsInternal(tokenStr, ref offset, false, formulaUtil);
        if (this.FunctionId == ExcelFunction.CustomFunction)
            ParamCount = (byte)(classTokens.Length + 1);
        else
            ParamCount = (byte)classTokens.Length;

        return classTokens;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);

        // Relies on the base layout having the code at byte 0: the count goes at byte 1 and the
        // function id at bytes 2 and 3.
        retValue[1] = ParamCount;
        BitConverter.GetBytes((UInt16)this.FunctionId).CopyTo(retValue, 2);
        return retValue;
    }

    public override void ConcatOperands(FormulaUtil formulaUtil, Stack<object> stack, bool bReverse)
    {
        if (stack == null)
            throw new ArgumentNullException(new spr5100(1));

        // The stack must hold at least ParamCount entries.
        if (stack.Count < ParamCount)
        {
            throw new ArgumentException(new spr5100(2));
        }

        if (this.FunctionId != ExcelFunction.CustomFunction)
        {
            base.ConcatOperands(formulaUtil, stack, bReverse);
            return;
        }

        string separator = formulaUtil.OperandsSeparator;
        StringBuilder resultString = new StringBuilder();
        resultString.Append(new spr5100(0));
        // Each argument is inserted at position 1, so the last one popped ends up first and the
        // written order comes back. For example, with A then B pushed, B goes in first, then the
        // separator, then A, giving A, separator, B.
        int index = 1;
        int maxIndex = ParamCount - 1;

        while (index <= maxIndex)
        {
            string operation = string.Empty;
            object operand = stack.Pop();
            // Entries that are not strings, such as space tokens pushed as themselves, are
            // dropped; if the stack runs out, the argument is empty.
            while (!(operand is string) && stack.Count > 0)
                operand = stack.Pop();
            if (operand is string)
                operation = (string)operand;

            resultString.Insert(1, operation);
            if (index != maxIndex)
                resultString.Insert(1, separator);
            ++index;
        }
        resultString.Append(new spr5100(4));

        string customName = (string)stack.Pop();
        int customNameLength = customName.Length;
        // A name ending in an apostrophe is cut to the text between its last two apostrophes; 'My
        // Fn' (length 7) finds the apostrophe at 0 and keeps the 5 characters My Fn.
        if (customName[customNameLength - 1] == '\'')
        {
            int spaceIndex = customName.LastIndexOf('\'', customNameLength - 2);
            if (spaceIndex >= 0)
            {
                customName = customName.Substring(spaceIndex + 1, customNameLength - spaceIndex - 2);
            }
        }
        resultString.Insert(0, customName);

        stack.Push(resultString.ToString());
    }

    static public FormulaToken FromIndex(int iIndex)
    {
        // Maps an index to a token code, counting from tFunctionVar1.
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, iIndex);
    }

    public override void InfillPTG(DataProvider arrData, ref int offset, ExcelVersion version)
    {
        // The offset is past the code byte; the count byte comes first, then the 16-bit function
        // id, so the offset moves 3 bytes.
        byte b = arrData.ReadByte(offset++);
        this.ParamCount = b;
        ExcelFunction eFunc = (ExcelFunction)arrData.ReadUInt16(offset);
        offset += 2;
        this.FunctionId = eFunc;
    }
}
