/*
 * Represents a formula token for a function call whose argument count varies. It stores that count
 * as one byte, followed by a 16-bit function code. ParseOperands sets the count from parsed
 * formula text, while InfillPTG and ToByteArray read and write the count and code. For a custom
 * function the count includes one extra entry, the function's name, which ApplyToStack pops after
 * the arguments and writes in front of them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaSubToken(FormulaToken.tFunctionVar1)]
[FormulaSubToken(FormulaToken.tFunctionVar2)]
[FormulaSubToken(FormulaToken.tFunctionVar3)]
partial class VariableFunctionToken : FunctionToken
{
    public VariableFunctionToken(DataProvider defStream, int length, ExcelVersion version)
        : base(defStream, length, version)
    {
    }

    public VariableFunctionToken(ExcelFunction function)
        : base(function)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public VariableFunctionToken(string functionName)
        : base(functionName)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    
    public VariableFunctionToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public override int GetSize(ExcelVersion version)
    {
        // Adds one byte to the base size; ToByteArray writes the argument count into byte 1.
        return base.GetSize(version) + 1;
    }

    public override string[] ParseOperands(string strFormula, ref int iIndex, FormulaUtil util)
    {
        string[] result = ParseArguments(strFormula, ref iIndex, false, util);
        // A custom function counts its name as a parameter, so three parsed arguments give a
        // ParamCount of 4; the byte cast wraps counts above 255.
        if (Function == ExcelFunction.CustomFunction)
        {
            ParamCount = (byte)(result.Length + 1);
        }
        else
        {
            ParamCount = (byte)(result.Length);
        }
        return result;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);

        // Overwrites byte 1 with the count and bytes 2–3 with the function code.
        retValue[1] = ParamCount;
        
        BitConverter.GetBytes((ushort)Function).CopyTo(retValue, 2);

        return retValue;
    }

    public override void ApplyToStack(FormulaUtil util, Stack<object> stack, bool axis)
    {
        if (stack == null)
            throw new ArgumentNullException("stack");

        if (ParamCount > stack.Count)
            throw new ArgumentException("Insufficient number of parameters " +
                "passed to function.");

        if (Function != ExcelFunction.CustomFunction)
        {
            base.ApplyToStack(util, stack, axis);
            return;
        }

        String operandSeparator = util.OperandsSeparator;

        StringBuilder logicalString = new StringBuilder();
        logicalString.Append(operandSeparator);
        // Each popped operand is inserted right after the leading separator, so top-first popping
        // restores source order: with b on top of a, the text grows ",b", ",,b", ",a,b".
        // Non-string items popped while searching are discarded.
        int index = 1;
        int count = ParamCount - 1;
        while (index <= count)
        {
            string operand = string.Empty;
            while (stack.Count > 0)
            {
                object item = stack.Pop();
                if (item is string)
                {
                    operand = (string)item;
                    break;
                }
            }

            logicalString.Insert(1, operand);
            if (index != count)
                logicalString.Insert(1, operandSeparator);
            index++;
        }

        logicalString.Append(operandSeparator);
        string param = (string)stack.Pop();
        int len = param.Length;

        // A name ending in a quote is cut to the text between its last two quotes, so "x'Fn'"
        // becomes "Fn".
        if (param[len - 1] == '\'')
        {
            int frontIndex = param.LastIndexOf('\'', len - 2);
            if (frontIndex >= 0)
                param = param.Substring(frontIndex + 1, len - frontIndex - 2);
        }

        logicalString.Insert(0, param);

        string strList = logicalString.ToString();
        stack.Push(strList);
    }

    public static new FormulaToken CreateFromIndex(int iOutType)
    {
        // Maps an output-type index to a code, counting from tFunctionVar1.
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, iOutType);
    }

    public override void InfillPTG(DataProvider defStream, ref int offset, ExcelVersion version)
    {
        // Reads the count byte, then the 16-bit code, moving the offset forward three bytes.
        ParamCount = defStream.ReadByte(offset++);
        Function = (ExcelFunction)defStream.ReadUInt16(offset);
        offset += 2;
    }
}
