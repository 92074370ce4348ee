/*
 * Formula token for the unary plus, unary minus and percent operators. A static table maps each
 * symbol's text to its attribute. FromSymbol and the string constructor use that table to resolve
 * the token code, and the constructor also records whether the operator is postfix percent. When a
 * parsed formula is turned back into text, PushOperands joins the operator with the operand string
 * on the stack, placing % after it and + or - before it. When text is parsed, GetOperandStrings
 * extracts the right-hand operand and advances the read position.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;

/// <summary>
/// Represents '+', '-' and '%' unary operation ptg
/// </summary>
[FormulaTokenAttribute(FormulaToken.tUnaryPlus, "+")]
[FormulaTokenAttribute(FormulaToken.tPercent, "%", true)]
[FormulaTokenAttribute(FormulaToken.tUnaryMinus, "-")]
internal partial class UnaryOperatorToken : FormulaPtgBase
{

    #region .ctor

    /// <summary>
    /// Builds both the attribute array and a dictionary keyed by symbol text, with three entries.
    /// Dictionary.Add would throw during type initialization if two attributes shared the same
    /// text.
    /// </summary>
    static UnaryOperatorToken()
    {
        s_allFields = new Dictionary<string, FormulaTokenAttribute>(3);
        s_rgPtgInfoAttributes = new FormulaTokenAttribute[]
        {
            new FormulaTokenAttribute(FormulaToken.tUnaryMinus, "-"),
            new FormulaTokenAttribute(FormulaToken.tUnaryPlus, "+"),
            new FormulaTokenAttribute(FormulaToken.tPercent, "%", true)
        };

        for (int iIndex = 0, length = s_rgPtgInfoAttributes.Length; iIndex < length; iIndex++)
        {
            FormulaTokenAttribute oPtgInfoAttr = s_rgPtgInfoAttributes[iIndex];
            s_allFields.Add(oPtgInfoAttr.Text, oPtgInfoAttr);
        }
    }

    /// <summary>
    /// Converts given operation string into corresponding ptg.
    /// </summary>
    /// <param name="text">String value of operation</param>
    /// <returns>Returns a ptg token</returns>
    public static FormulaToken FromSymbol(string text)
    {
        if (text == null) throw new ArgumentNullException(RecordTableEnumerator.b("30655", 15));
        if(text.Length == 0) throw new ArgumentException(RecordTableEnumerator.b("30666", 15));

        // The dictionary indexer throws KeyNotFoundException for any text outside "+", "-" and
        // "%", for example "*".
        FormulaTokenAttribute oAttr = s_allFields[text];

        return oAttr.Code;
    }

    /// <summary>
    /// Parses 'tUnaryPlus' token from formula string
    /// </summary>
    public UnaryOperatorToken()
    {

    }

    /// <summary>
    /// Parses 'tUnaryPlus' token from formula string
    /// </summary>
    /// <param name="value">String representation of operation</param>
    public UnaryOperatorToken(string value)
    {
        FormulaTokenAttribute oAttr;
        // On a dictionary miss, falls back to a linear search by Text over the array returned by
        // GetTokenSymbols. If the loop runs to the end without a match (index == length), it
        // throws.
        if (!s_allFields.TryGetValue(value, out oAttr))
        {
            FormulaTokenAttribute[] attrs = GetTokenSymbols();

            int index, length;

            if(attrs == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("30709", 9));

            for (index = 0, length = attrs.Length; index < length; index++)
            {
                if (attrs[index].Text == value)
                    break;
            }

            if (index == length)
                throw new ArgumentNullException(RecordTableEnumerator.b("30722", 9));

            oAttr = attrs[index];
        }

        ParseBase(value);
        TokenCode = oAttr.Code;
        // IsPercent decides whether PushOperands writes the operator after the operand or before
        // it.
        IsPercent = oAttr.Percentage;
    }

    /// <summary>
    /// Parses '+' operation token from the stream
    /// </summary>
    /// <param name="stream">Stream to parse token from.</param>
    /// <param name="offset">Offset in the stream.</param>
    public UnaryOperatorToken(DataProvider stream, int offset, ExcelVersion version)
        : base(stream, offset, version)
    {
    }
    #endregion

    #region Overriden from Operation

    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_UNARY;
    }

    protected override FormulaTokenAttribute[] GetTokenSymbols()
    {
        return s_rgPtgInfoAttributes;
    }

    /// <summary>
    /// Gets the estimate size of the current instance in bytes.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        // The size is fixed at one byte in every version, because the token carries no operand
        // data of its own.
        return 1;
    }

    public override void PushOperands(FormulaUtil helper, Stack<object> stack, bool useException)
    {
        if (stack == null) throw new ArgumentNullException("helper");

        // Pushes the operator text, then pops it back off along with the operand string beneath
        // it. With "A1" on top of the stack, a minus token leaves "-A1" and a percent token leaves
        // "A1%". The cast requires that the operand below is a string.
        FormulaUtil.PushOperandToStack(stack, ToString());
        string strOperation = (string)stack.Pop();
        string strOperand = (string)stack.Pop();

        if (IsPercent)
        {
            stack.Push(strOperand + strOperation);
        }
        else
        {
            stack.Push(strOperation + strOperand);
        }
    }

    /// <summary>
    /// Converts the ptg into a string.
    /// </summary>
    public override string ToString(FormulaUtil helper, int row, int column, bool useR1C1Mode, NumberFormatInfo info, bool isVertical)
    {
        return GetTextString();
    }

    public override string[] GetOperandStrings(string strText, ref int iStartPos, FormulaUtil helper)
    {
        // Only a right-hand operand is taken, even for %. The helper reads it starting at
        // iStartPos.
        string strRightOperand = helper.GetRightUnaryOperand(strText, iStartPos);
        string[] retValue = new string[1];
        retValue[0] =strRightOperand;
        // Advances iStartPos past both the operand and the operator text. For example, operand
        // "A1" with operator "-" moves it forward by 3.
        iStartPos += retValue[0].Length + ToString().Length;
        return retValue;
    }
    #endregion
}
