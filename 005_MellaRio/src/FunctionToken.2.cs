/*
 * Models a formula function-call token that holds a function id and an argument count, and moves
 * it between binary, text and rendered form. InfillPTG reads the 16-bit id from a record and takes
 * the argument count from FormulaUtil.FunctionIdToParamCount. ToByteArray writes it back as a code
 * byte plus that id, three bytes in all. For text, ParseArguments splits the text inside the
 * parentheses into operand strings. Render pops that many operands from a stack and pushes
 * "name(args)".
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tFunction3)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunction2)]
[FormulaTokenAttribute(FormulaToken.tFunction1)]
#pragma warning disable 612,618

internal class FunctionToken : FormulaToken3
{
    #region Fields
    private ExcelFunction _function_id;
    private byte _param_count;
    #endregion

    #region Properties
    public ExcelFunction Function
    {
        get { return _function_id; }
        set { _function_id = value; }
    }

    public byte ParamCount
    {
        get { return _param_count; }
        set { _param_count = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Resolve function string to function parameters
    /// </summary>
    /// <param name="value">Function string</param>
    /// <param name="startIndex">Start index of "("</param>
    /// <param name="isRefFunction">A value indicatig whether current function is a reference function</param>
    /// <param name="formulaUtil">FormulaUtil</param>
    protected string[] ParseArguments(string value, ref int startIndex, bool isRefFunction, FormulaUtil formulaUtil)
    {
        List<string> lstObject = new List<string>();

        int i = 0;
        string rst = string.Empty;
        // Drops the character at startIndex and the last character of value, so "SUM(A1,B2)" with
        // startIndex 3 gives Substring(4, 10-3-2=5) = "A1,B2"; value must therefore end with the
        // closing parenthesis.
        value = value.Substring(startIndex + 1, value.Length - startIndex - 2);

        // startIndex now marks the separator before the next operand: if GetFunctionOperand
        // returns "A1" from -1, the index moves to 2 (the comma), then past "B2" to 5, which
        // equals the length and ends the loop.
        startIndex = -1; //start from next character

        if (value.Length > 0)
        {
            while (startIndex < value.Length)
            {
                rst = formulaUtil.GetFunctionOperand(value, startIndex);

                lstObject.Add(rst);
                startIndex = startIndex + rst.Length + 1; //  ')'
                i++;
            }
        }

        // Reference functions must get exactly _param_count operands; the public override always
        // passes true, so every parse through it is checked.
        if (isRefFunction && i != _param_count)
            throw new ArgumentException();

        return lstObject.ToArray();
    }

    public static FormulaToken FromIndex(int iParamsNum)
    {
        // Derives the token code from the argument count, starting at tFunction1.
        return Ptg.IndexToCode(FormulaToken.tFunction1, iParamsNum)
               ;
    }
#pragma warning restore 612,618
    #endregion

    #region Constructors
    /// <summary>
    /// Leaves ParamCount at 0 and uses the tFunction2 code.
    /// </summary>
    public FunctionToken()
    {
        _function_id = ExcelFunction.NONE;
        TokenCode = FormulaToken.tFunction2;
    }

    public FunctionToken(DataProvider provider, int pos, ExcelVersion iVersion)
        : base(provider, pos, iVersion)
    {
        _function_id = ExcelFunction.NONE;
    }

    public FunctionToken(ExcelFunction eType)
    {
        _function_id = ExcelFunction.NONE;
        _function_id = eType;
        TokenCode = FormulaToken.tFunction2;

        int iParams;
        // An id missing from the table leaves _param_count at 0.
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(eType, out iParams))
        {
            _param_count = (byte)iParams;
        }
    }

    public FunctionToken(string eType)
        : this(FormulaUtil.FunctionAliasToId[eType])
    {
    }

    #endregion

    #region Override
    public override TOperation OperationType
    {
        get { return TOperation.TYPE_FUNCTION; }
    }

    protected override FormulaTokenAttribute[] ChildTokens
    {
        get { return null; }
    }

    /// <summary>
    /// One code byte plus the 16-bit function id, matching ToByteArray.
    /// </summary>
    public override int GetSize(ExcelVersion iVersion)
    {
        return 3;
    }

    public override string ToString(FormulaUtil formulaUtil, int rowIndex, int columnIndex, bool isR1C1, System.Globalization.NumberFormatInfo numberFormat, bool b)
    {
        string function;
        // Ids with no alias fall back to the XLSXFunction enum name.
        if (!FormulaUtil.FunctionIdToAlias.TryGetValue(_function_id, out function))
        {
#pragma warning disable 612,618
            function = ((XLSXFunction)_function_id).ToString();
#pragma warning restore 612,618
        }

#pragma warning disable 612,618
        // When b is set, ids accepted by bIsUsedOffsetFunction get the "_xlfn." prefix.
        if (b && FormulaUtil.bIsUsedOffsetFunction(_function_id))
        {
            function = "_xlfn." + function;
        }
#pragma warning restore 612,618
        return function;
    }

    public override void Render(FormulaUtil formulaUtil, Stack<object> stack, bool b)
    {
        #region Check Parameters

        // Every declared argument must already be on the stack before any pop.
        if (stack.Count < _param_count)
            throw new ArgumentOutOfRangeException("_param_count");

        #endregion

        string szRes = "(";

        string token = ToString(formulaUtil, 0, 0, false, null, b);

        // The name goes through PushOperandToStack and is popped straight back, so Render uses
        // whatever form that method stores.
        FormulaUtil.PushOperandToStack(stack, token);
        token = (string)stack.Pop();

        // The top of the stack is the last argument, so each earlier one is prepended: with "B2"
        // on top of "A1" and a count of 2, res becomes "A1,B2" and the pushed result is
        // "SUM(A1,B2)".
        string res = _param_count > 0 ? stack.Pop().ToString() : string.Empty;
        string separator = formulaUtil.OperandsSeparator;
        for (int i = 1; i < _param_count; i++)
        {
            res = stack.Pop().ToString() + separator + res;
        }
        res = token + szRes + res +")"; 
        FormulaUtil.PushOperandToStack(stack, res);
    }

    public override string[] ParseArguments(string value, ref int index, FormulaUtil formulaUtil)
    {
        return this.ParseArguments(value, ref index, true, formulaUtil);
    }

    public override byte[] ToByteArray(ExcelVersion iVersion)
    {
        byte[] arrValue = base.ToByteArray(iVersion);
        arrValue[0] = (byte)TokenCode;
        // Bytes 1-2 take the id in BitConverter's byte order, after the code byte at index 0.
        BitConverter.GetBytes((UInt16)_function_id).CopyTo(arrValue, 1);
        return arrValue;
    }

    public override void InfillPTG(DataProvider provider, ref int iOffset, ExcelVersion iVersion)
    {
        // An id with no alias throws, and the offset then does not advance; on success the 2 id
        // bytes are skipped.
        _function_id = (ExcelFunction)provider.ReadUInt16(iOffset);
        string functionName;
        if (FormulaUtil.FunctionIdToAlias.TryGetValue(_function_id, out functionName))
        {
#pragma warning disable 612,618
            int iParamCount;
            if (FormulaUtil.FunctionIdToParamCount.TryGetValue(_function_id, out iParamCount))
                _param_count = (byte)iParamCount;
#pragma warning restore 612,618
        }
        else
            throw new ArgumentNullException("");

        iOffset += 2;
    }
    #endregion
}
