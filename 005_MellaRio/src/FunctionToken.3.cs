/*
 * Represents a worksheet function token with a fixed argument count, which a formula can hold in
 * binary or text form, and converts between the two. InfillPTG reads a 2-byte function id and
 * looks up its argument count, and ToByteArray writes the token code followed by that id.
 * RenderToStack pops that many operands off the stack and pushes one call expression in their
 * place. ParseOperandList splits the text between parentheses into operands. The functionId and
 * paramCount fields connect these paths, so set the id before rendering or writing.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;


[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunction1)]
[FormulaTokenAttribute(FormulaToken.tFunction2)]
[FormulaTokenAttribute(FormulaToken.tFunction3)]
internal class FunctionToken : TokenBase
{
    #region Fields
    /// <summary>
    /// Stays NONE until a constructor, the FunctionId setter or InfillPTG assigns it.
    /// </summary>
    private ExcelFunction functionId = ExcelFunction.NONE;
    /// <summary>
    /// The fixed argument count from FormulaUtil.FunctionIdToParamCount. It stays 0 for ids missing
    /// from that table, and RenderToStack pops exactly this many operands.
    /// </summary>
    private byte paramCount;
    #endregion
    /// <summary>
    /// Constructor
    /// </summary>
    public FunctionToken()
    {
        functionId = ExcelFunction.NONE;

        // New tokens default to tFunction2, one of the three codes this class is registered for.
        TokenCode = FormulaToken.tFunction2;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="provider"></param>
    /// <param name="index"></param> 
    /// <param name="version"></param> 
    public FunctionToken(DataProvider provider, int index, ExcelVersion version)
        : base(provider, index, version)
    {
        functionId = ExcelFunction.NONE;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionToken"/> class.
    /// </summary>
    /// <param name="func">The func.</param>
    public FunctionToken(ExcelFunction func)
    {
        functionId = ExcelFunction.NONE;
        
        functionId = func;

        TokenCode = FormulaToken.tFunction2;

        int ParamCount;
        // An id missing from FunctionIdToParamCount leaves paramCount at 0.
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(func, out ParamCount))
        {
            paramCount = (byte)ParamCount;
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FunctionToken"/> class.
    /// </summary>
    /// <param name="strFunction">The STR function.</param>
    public FunctionToken(string strFunction)
        :this(FormulaUtil.FunctionAliasToId[strFunction])
    {
    }

    #region Properties

    /// <summary>
    /// Gets the function.
    /// </summary>
    /// <value>The function.</value>
    [SpecialName]
    public ExcelFunction FunctionId()
    {
        return functionId;
    }

    /// <summary>
    /// Sets the function.
    /// </summary>
    /// <value>The function.</value>
    [SpecialName]
    public void FunctionId(ExcelFunction value)
    {
        functionId = value;
    }

    /// <summary>
    /// Gets the params count.
    /// </summary>
    /// <value>The params count.</value>
    [SpecialName]
    public byte ParamCount()
    {
        return paramCount;
    }

    /// <summary>
    /// Sets the params count.
    /// </summary>
    /// <value>The params count.</value>
    [SpecialName]
    public void ParamCount(byte value)
    {
        paramCount = value;
    }

    /// <summary>
    /// Gets the ptg type.
    /// </summary>
    [SpecialName]
    public override TOperation OperationType()
    {
        return TOperation.TYPE_FUNCTION;
    }

    /// <summary>
    /// Gets the token attributes.
    /// </summary>
    [SpecialName]
    protected override FormulaTokenAttribute[] TokenAttributes()
    {
        // Returns null instead of an attribute array.
        return null;
    }

    /// <summary>
    /// position must point at the opening parenthesis, and the formula's last character is dropped
    /// as the closing one. For "SUM(A1,B1)" with position 3, Substring(4, 5) gives "A1,B1". When
    /// the method returns, position is relative to this inner text.
    /// </summary>
    protected string[] ParseOperandList(string formula, ref int position, bool bCheckParamsCount, FormulaUtil helper)
    {
        List<string> operands = new List<string>();
        int nIndex = 0;

        formula = formula.Substring(position + 1, formula.Length - position - 2);
        position = -1;

        if (formula.Length > 0)
        {
            // Each step moves past the operand and one separator. For "A1,B1", if operands "A1"
            // and "B1" come back, position goes -1, 2, 5, and the loop stops at length 5 with
            // nIndex 2.
            while (position < formula.Length)
            {
                string param = helper.GetFunctionOperand(formula, position);

                operands.Add(param);

                position += param.Length + 1;

                nIndex++;
            }
        }

        // Any difference between the parsed count and paramCount throws. Empty parentheses give
        // zero operands and pass only when paramCount is 0.
        if (bCheckParamsCount && nIndex != paramCount)
            throw new ArgumentException("Too many parameters. Expected 1 more");

        return operands.ToArray();
    }

    #endregion

    /// <summary>
    /// Parses the ptg from token.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <returns></returns>
    public static FormulaToken TokenFromIndex(int token)
    {
        // Delegates to Ptg.IndexToCode with tFunction1 as the base code.
        return Ptg.IndexToCode(FormulaToken.tFunction1, token);
    }

    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public override int GetSize(ExcelVersion e)
    {
        // One code byte plus the 2-byte function id, which matches what ToByteArray writes and
        // what InfillPTG reads.
        return 3;
    }

    public override string ToString(FormulaUtil helper, int iRow, int iColumn,
                                    bool bIsArrayFormula,
        NumberFormatInfo format, bool xlsx)
    {
        string functionName;
        // Ids without an alias fall back to their name as an XLSXFunction enum value.
        if (!FormulaUtil.FunctionIdToAlias.TryGetValue(functionId, out functionName))
        {
            functionName = ((XLSXFunction)functionId).ToString();
        }

        // For xlsx output, ids accepted by FormulaUtil.taldaren get the "_xlfn." prefix used in
        // OOXML formulas.
        if (xlsx && FormulaUtil.taldaren(functionId))
        {
            functionName = "_xlfn." + functionName;
        }

        return functionName;
    }

    public override void RenderToStack(FormulaUtil helper, Stack<object> stack, bool xlsx)
    {
        int index = 6;

        // Throws before popping anything if the stack holds fewer operands than the function
        // needs.
        if (stack.Count < paramCount)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", index));
        }

        // ToString ignores the row, column and format arguments, so zeros and null are passed.
        string strFunctionName = ToString(helper, 0, 0, false, null, xlsx);

        FormulaUtil.PushOperandToStack(stack, strFunctionName);

        strFunctionName = (string)stack.Pop();

        StringBuilder value = new StringBuilder();
        // Operands come off the stack last-first and each is inserted at the front, so the text
        // keeps the original order. With "B1" on top and "A1" below, the text goes from "B1" to
        // ",B1" to "A1,B1".
        for (int param = 1; param <= paramCount; param++)
        {
            value.Insert(0, stack.Pop().ToString());
            if (param != paramCount)
                value.Insert(0, helper.OperandsSeparator);
        }

        // The text is built as the name, a value from RecordTableEnumerator.b, the joined
        // operands, and then the same b value again.
        StringBuilder localStr = new StringBuilder();
        localStr.Append(strFunctionName);
        localStr.Append(RecordTableEnumerator.b("", index));
        localStr.Append(value);
        localStr.Append(RecordTableEnumerator.b("", index));

        string strExp = localStr.ToString();
        // The whole call becomes one operand, ready for the next token to pop.
        FormulaUtil.PushOperandToStack(stack, strExp);
    }

    public override string[] ParseOperands(string formula, ref int position, FormulaUtil helper)
    {
        // The parsed operand count must match paramCount.
        return ParseOperandList(formula, ref position, true, helper);
    }

    /// <summary>
    /// Converts to byte array.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <returns></returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        // The code relies on the base buffer having at least 3 bytes. Byte 0 gets the token code,
        // and bytes 1–2 get the id in BitConverter's byte order.
        byte[] data = base.ToByteArray(version);
        data[0] = (byte)TokenCode;

        BitConverter.GetBytes((ushort)functionId).CopyTo(data, 1);
        return data;
    }

    /// <summary>
    /// Infills the PTG.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="iOffset">The offset.</param>
    /// <param name="version">The version.</param>
    public override void InfillPTG(DataProvider provider, ref int iOffset, ExcelVersion version)
    {
        functionId = (ExcelFunction)provider.ReadUInt16(iOffset);

        int params_count;
        string str;
        // An id without an alias throws. A known alias with no entry in the count table leaves
        // paramCount unchanged.
        if (FormulaUtil.FunctionIdToAlias.TryGetValue(functionId, out str))
        {
            if (FormulaUtil.FunctionIdToParamCount.TryGetValue(functionId, out params_count))
            {
                paramCount = (byte)params_count;
            }
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        // Moves past the 2-byte id that was just read.
        iOffset += 2;
    }
}
