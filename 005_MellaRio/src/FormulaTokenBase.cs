/*
 * Maps the binary formula operators to their text symbols in two static dictionaries, which are
 * built once in the static constructor and shared by all instances. Each instance stands for one
 * binary operator. Its constructors check the given text or token against those dictionaries
 * before storing both forms. Evaluate joins the two operand strings on the evaluation stack around
 * the operator's text, and ParseRightOperand advances the parse position past the operator and its
 * right operand.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FunctionVar(FormulaToken.tGreaterEqual, ">=")]
[FunctionVar(FormulaToken.tDiv, "/")]
[FunctionVar(FormulaToken.tEqual, "=")]
[FunctionVar(FormulaToken.tMul, "*")]
[FunctionVar(FormulaToken.tSub, "-")]
[FunctionVar(FormulaToken.tAdd, "+")]
[FunctionVar(FormulaToken.tGreater, ">")]
[FunctionVar(FormulaToken.tCellRangeIntersection, " ")]
[FunctionVar(FormulaToken.tCellRange, ":")]
[FunctionVar(FormulaToken.tNotEqual, "<>")]
[FunctionVar(FormulaToken.tLessThan, "<")]
[FunctionVar(FormulaToken.tPower, "^")]
[FunctionVar(FormulaToken.tConcat, "&")]
[FunctionVar(FormulaToken.tLessEqual, "<=")]
internal class FormulaTokenBase : FormulaTokenBase2
{
    static FormulaTokenBase()
    {
        // Only the initial capacity of both dictionaries; the table below holds 14 entries and the
        // dictionaries grow if needed.
        int count = 16;
        tokensByText = new Dictionary<string, FormulaToken>(count);
        textByToken = new Dictionary<FormulaToken, string>(count);

        FunctionVarAttribute[] tokens = new FunctionVarAttribute[]
        {
            new FunctionVarAttribute(FormulaToken.tAdd, "+"),
            new FunctionVarAttribute(FormulaToken.tDiv, "/"),
            new FunctionVarAttribute(FormulaToken.tMul, "*"),
            new FunctionVarAttribute(FormulaToken.tSub, "-"),
            new FunctionVarAttribute(FormulaToken.tPower, "^"),
            new FunctionVarAttribute(FormulaToken.tConcat, "&"),
            new FunctionVarAttribute(FormulaToken.tLessThan, "<"),
            new FunctionVarAttribute(FormulaToken.tLessEqual, "<="),
            new FunctionVarAttribute(FormulaToken.tEqual, "="),
            new FunctionVarAttribute(FormulaToken.tNotEqual, "<>"),
            new FunctionVarAttribute(FormulaToken.tGreater, ">"),
            new FunctionVarAttribute(FormulaToken.tGreaterEqual, ">="),
            new FunctionVarAttribute(FormulaToken.tCellRangeIntersection, " "),
            new FunctionVarAttribute(FormulaToken.tCellRange, ":")
        };

        // The same array is returned by GetOperators, so the lookup tables and the operator list
        // always agree.
        operatorTable = tokens;

        for (int i = 0, len = operatorTable.Length; i < len; i++)
        {
            FunctionVarAttribute token = operatorTable[i];
            FormulaToken key = token.GetToken();
            string value = token.GetText();

            // Add throws on a duplicate key, so each symbol and each token must appear once in the
            // table, or type initialization fails.
            tokensByText.Add(value, key);
            textByToken.Add(key, value);
        }
    }

    public static FormulaToken GetTokenByText(string a)
    {
        if (null == (object)a)
            throw new ArgumentNullException("name");

        if (a.Length == 0)
            throw new ArgumentException("Value is empty");

        // Text that is not in the table makes the indexer throw KeyNotFoundException.
        FormulaToken ft = tokensByText[a];
        return ft;
    }

    public static string GetTextByToken(FormulaToken a)
    {
        // A token that is not in the table makes the indexer throw KeyNotFoundException.
        string result = textByToken[a];
        return result;
    }

    public FormulaTokenBase()
    {
    }

    public FormulaTokenBase(string a)
    {
        if (null == (object)a)
            throw new ArgumentNullException("name");

        if (a.Length == 0)
            throw new ArgumentException("Value is empty");

        // Checked before lookup, so unknown text raises ArgumentException rather than
        // KeyNotFoundException.
        if (!tokensByText.ContainsKey(a))
            throw new ArgumentException("Value is empty", "name");

        SetTokenText(a);
        TokenCode = GetTokenByText(a);
    }

    public FormulaTokenBase(FormulaToken a)
    {
        if (!textByToken.ContainsKey(a))
            throw new ArgumentException("Value is empty", "token");

        SetTokenText(GetTextByToken(a));
        TokenCode = a;
    }

    public FormulaTokenBase(DataProvider datasheet, int iChPos, ExcelVersion version)
        : base(datasheet, iChPos, version)
    {
    }

    public override int GetOperandCount()
    {
        return 2;
    }

    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_BINARY;
    }

    protected override FunctionVarAttribute[] GetOperators()
    {
        return operatorTable;
    }

    public override void Evaluate(FormulaUtil util, Stack<object> os, bool doRef)
    {
        // Pushes this operator's text on top of the two operands that are already on the stack.
        // The pops then take the operator, the right operand and the left operand in that order.
        // For example, with "A1" and "B1" on the stack and the operator "+", the stack ends with
        // "A1+B1".
        FormulaUtil.PushOperandToStack(os, ToString(util));

        string op = (string)os.Pop();
        string op2 = (string)os.Pop();
        string op1 = (string)os.Pop();

        os.Push(op1 + op + op2);
    }

    public override string[] ParseRightOperand(string strExpr, ref int iChPos, FormulaUtil util)
    {
        // First steps past the operator symbol. For "A1+B1" with iChPos at 2, it moves to 3, and
        // adding the length of the operand text "B1" leaves it at 5.
        iChPos += GetTokenText().Length;
        string op = util.GetRightBinaryOperand(strExpr, iChPos, ToString());
        iChPos += op.Length;
        string[] sZalnenor = new string[] { op };

        return sZalnenor;
    }

    public override int GetSize(ExcelVersion version)
    {
        return 1;
    }
}
