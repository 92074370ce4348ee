/*
 * Handles the unary formula operators: plus, minus and postfix percent. A static table maps each
 * operator's text to its attribute, which carries the token code and the postfix flag. FindToken
 * and the text constructor look operators up in this table, and the constructor falls back to
 * scanning GetTokenAttributes when the text is not found there. ApplyUnary rebuilds formula text
 * on an operand stack, and ExtractOperands moves a parse position past one operand and its
 * operator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FunctionVarAttribute(FormulaToken.tUnaryPlus, "+")]
[FunctionVarAttribute(FormulaToken.tPercent, "%", true)]
[FunctionVarAttribute(FormulaToken.tUnaryMinus, "-")]
internal class UnaryOperatorParser : FormulaTokenBase2
{
    private static FunctionVarAttribute[] operatorArray;
    private static Dictionary<string, FunctionVarAttribute> operatorsByText;

    static UnaryOperatorParser()
    {
        operatorsByText = new Dictionary<string, FunctionVarAttribute>(3);
        FunctionVarAttribute[] operators = new FunctionVarAttribute[3];
        operators[0] = new FunctionVarAttribute(FormulaToken.tUnaryMinus, MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 12));
        operators[1] = new FunctionVarAttribute(FormulaToken.tUnaryPlus, MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 12));
        operators[2] = new FunctionVarAttribute(FormulaToken.tPercent, MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 12), true);
        operatorArray = operators;
        // Add throws if two operators share the same text, so every operator text must be
        // distinct.
        for (int i = 0; i < operatorArray.Length; i++)
        {
            FunctionVarAttribute attribute = operatorArray[i];
            operatorsByText.Add(attribute.GetText(), attribute);
        }
    }

    public static FormulaToken FindToken(string operatorText)
    {
        if (operatorText == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 17));
        }
        if (operatorText.Length == 0)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 17));
        }
        // The indexer throws KeyNotFoundException for text that is not in the table.
        FunctionVarAttribute attribute = operatorsByText[operatorText];
        return attribute.GetTokenCode();
    }

    public UnaryOperatorParser()
    {
    }

    public UnaryOperatorParser(string operatorText)
    {
        FunctionVarAttribute attribute;
        // When the text is not in the table, the constructor scans the attributes linearly. A
        // match breaks out with attribute set to that match.
        if (!operatorsByText.TryGetValue(operatorText, out attribute))
        {
            FunctionVarAttribute[] attributes = GetTokenAttributes();
            if (attributes == null)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 5));
            }
            int count = attributes.Length;
            int index = 0;
            for (; index < count; index++)
            {
                attribute = attributes[index];
                if (attribute.GetText() == operatorText)
                {
                    break;
                }
            }
            // Reaching the end of the scan means no attribute matched the text, so construction
            // fails.
            if (index == count)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 5));
            }
        }
        SetOperatorText(operatorText);
        TokenCode = attribute.GetTokenCode();
        SetPostfix(attribute.IsPostfix());
    }

    public UnaryOperatorParser(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version)
    {
    }

    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_UNARY;
    }

    protected override FunctionVarAttribute[] GetTokens()
    {
        return operatorArray;
    }

    public override int GetSize(ExcelVersion version)
    {
        // The size does not depend on the version.
        return 1;
    }

    public override void ApplyUnary(FormulaUtil formulaUtil, Stack<object> operands, bool isForSerialization)
    {
        if (operands == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.BordersCollectionArrayWrapper.b("", 18));
        }
        // The operator text is pushed on top so it pops first. The operand beneath it must be a
        // string, or the cast throws.
        FormulaUtil.PushOperandToStack(operands, ToString());
        string operatorText = (string)operands.Pop();
        string operand = (string)operands.Pop();
        if (IsPostfix())
        {
            // Postfix operators follow their operand, so operand "5" with "%" gives "5%". The
            // prefix branch turns "5" with "-" into "-5".
            operands.Push((object)string.Concat(operand, operatorText));
            return;
        }
        operands.Push((object)string.Concat(operatorText, operand));
    }

    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
    {
        return GetOperatorText();
    }

    public override string[] ExtractOperands(string formula, ref int position, FormulaUtil formulaUtil)
    {
        string[] operands = new string[1];
        operands[0] = formulaUtil.GetRightUnaryOperand(formula, position);
        // The position advances by the operand length plus the operator text length. For example,
        // operand "A1" with "-" moves the position forward by 3.
        position = position + (operands[0].Length + ToString().Length);
        return operands;
    }
}
