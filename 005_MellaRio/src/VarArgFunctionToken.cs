/*
 * Formula tokens for calls to functions that take a variable number of arguments, and for the
 * attribute tokens derived from them. VarArgFunctionToken stores a parameter-count byte and a
 * 16-bit function id after the token code. InfillPTG reads these two fields and ToByteArray writes
 * them back into the base byte array. RenderToStack rebuilds a custom function's call text from
 * strings on the operand stack. AttributeToken reuses that class with a header flag byte and a
 * 16-bit payload instead, and those flags decide its size, its bytes, its rendering and its text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
internal partial class VarArgFunctionToken : FunctionToken
{
    #region .ctor

    public VarArgFunctionToken(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version)
    {
    }

    /// <summary>
    /// Built tokens default to the tFunctionVar2 code; the parameterless constructor is also what
    /// AttributeToken chains to before replacing the code.
    /// </summary>
    public VarArgFunctionToken(ExcelFunction value) : base(value)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    /// <param name="value">name of excel function or name of custom function.</param>
    public VarArgFunctionToken(string value) : base(value)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    public VarArgFunctionToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }

    #endregion

    #region GetSize

    /// <summary>
    /// The extra byte holds ParamCount, which ToByteArray writes at index 1.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return base.GetSize(version) + 1;
    }

    #endregion

    #region Parse

    public override string[] ParseOperands(string str, ref int n, FormulaUtil util)
    {
        string[] res = ParseArguments(str, ref n, false, util);

        // A custom function counts one extra item, the function name, which RenderToStack pops
        // last; MYFUNC(a,b) gives two parsed arguments and ParamCount 3.
        if (Function == ExcelFunction.CustomFunction)
            ParamCount = (byte)(res.Length + 1);
        else
            ParamCount = (byte)res.Length;

        return res;
    }

    #endregion

    #region ToByteArray

    public override byte[] ToByteArray(ExcelVersion version)
    {
        // Bytes 1 to 3 of the base array are overwritten with the count and then the two bytes of
        // the function id.
        byte[] arr = base.ToByteArray(version);
        arr[1] = ParamCount;
        BitConverter.GetBytes((ushort)Function).CopyTo(arr, 2);
        return arr;
    }

    #endregion

    #region Parse

    public override void RenderToStack(FormulaUtil util, Stack<object> ptgStack, bool isArrayFormula)
    {
        if (ptgStack == null)
            throw new ArgumentNullException("arg");

        // The count is checked before any pop, so a short stack fails here instead of partway
        // through building the text.
        if (ptgStack.Count < ParamCount)
            throw new ArgumentException("Ahtung!");

        if (Function != ExcelFunction.CustomFunction)
        {
            base.RenderToStack(util, ptgStack, isArrayFormula);
            return;
        }

        // Each argument is inserted at index 1, right after the leading separator, so popping in
        // reverse order restores the source order. With separator ",", ParamCount 3 and "b" on top
        // of "a", the builder goes ",b", ",,b", ",a,b", then ",a,b," after the final append.
        string separator = util.OperandsSeparator;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(separator);
        int i = 1, max = ParamCount - 1;
        while (i <= max)
        {
            string sToAdd = string.Empty;
            object o1 = ptgStack.Pop();

            // Non-string entries, such as attribute tokens pushed by AttributeToken.RenderToStack,
            // are skipped. If the stack runs out, an empty argument is inserted.
            while (!(o1 is string) && ptgStack.Count > 0)
                o1 = ptgStack.Pop();

            if (o1 is string)
                sToAdd = (string)o1;

            sb.Insert(1, sToAdd);

            if (i != max)
                sb.Insert(1, separator);

            i++;
        }

        sb.Append(separator);

        // The function name sits below its arguments. When it ends in a quote, only the text
        // inside the last quoted pair is kept: "'abc'" becomes "abc" and "a'x'" becomes "x".
        string s = (string)ptgStack.Pop();
        int startIndex = s.Length;
        if (s[startIndex - 1] == '\'')
        {
            int lastIndex = s.LastIndexOf('\'', startIndex - 2);
            if (lastIndex >= 0)
                s = s.Substring(lastIndex + 1, startIndex - lastIndex - 2);
        }
        sb.Insert(0, s);

        string result = sb.ToString();
        ptgStack.Push(result);
    }

    #endregion

    #region Create methods

    public static FormulaToken Create(int nFuncID)
    {
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, nFuncID);
    }

    #endregion

    #region InfillPTG

    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        // The layout is one count byte, then a 16-bit function id; offset ends three bytes further
        // on.
        this.ParamCount = provider.ReadByte(offset++);
        this.Function = (ExcelFunction)provider.ReadUInt16(offset);
        offset += 2;
    }

    #endregion
}

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAttr)]
internal class AttributeToken : VarArgFunctionToken
{
    /// <summary>
    /// Flag bits: 1 choice, 2 sum, 4 spaced, 8 negated, 16 skipped, 32 optimized, 64 conditional.
    /// </summary>
    private byte _header;
    /// <summary>
    /// Low byte and high byte are read separately; bit 2 marks align padding when the token is
    /// conditional.
    /// </summary>
    private ushort _data;
    /// <summary>
    /// Only filled by InfillPTG when the spaced flag is set; GetSize and ToByteArray read it only
    /// in that case.
    /// </summary>
    private ushort[] _realData;

    #region .ctor

    public AttributeToken()
        : base()
    {
        _header = 0;
        _data = 0;
        ParamCount = 1;
        TokenCode = FormulaToken.tAttr;
    }

    public AttributeToken(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    public AttributeToken(byte header, ushort value)
    {
        TokenCode = FormulaToken.tAttr;

        _header = header;
        _data = value;
        // A header of exactly 1, choice alone, takes no operand; every other header takes one.
        ParamCount = _header == 1 ? (byte)0 : (byte)1;
    }

    public AttributeToken(int header, int value)
        : this((byte)header, (ushort)value)
    {
    }

    #endregion

    #region Properties

    #region Common

    public byte AttributeKind
    {
        get
        {
            return _header;
        }
    }

    public ushort Payload
    {
        get
        {
            return _data;
        }
    }

    public void SetPayload(ushort value)
    {
        _data = value;
    }

    #region LowByte

    public int LowByte
    {
        get
        {
            return _data & 0xff;
        }
    }

    internal void SetLowByte(int value)
    {
        // Keeps the high byte and replaces only the low one.
        _data = (ushort)((_data & 0xff00) | (value & 0xff));
    }

    #endregion

    #endregion

    #region This PTG

    #region HighByte

    public int HighByte
    {
        get
        {
            // The high byte is a space count only for conditional tokens; otherwise -1 signals no
            // value.
            if (IsConditional)
                return _data >> 8;
            return -1;
        }
    }

    public void SetHighByte(int value)
    {
        if (!IsConditional) throw new NotSupportedException();
        if (value < 1 || value > 255) throw new ArgumentOutOfRangeException("SumCount", "SumCount");
        // Keeps the low byte and places value in the high byte, so 3 gives 0x03xx.
        _data = (ushort)((_data & 0xff) + (value << 8));
    }

    #endregion

    #region AlignPadding

    public bool HasAlignPadding
    {
        get
        {
            if (IsConditional)
                return (_data & 4) != 0;
            return false;
        }
    }

    public void SetAlignPadding(bool value)
    {
        if (!IsConditional) throw new NotSupportedException();
        _data = (ushort)(value ? _data | 4 : _data & ~4);
    }

    #endregion

    #region Choice

    public bool IsChoice
    {
        get { return (_header & 1) == 1; }
    }

    public void SetChoice(bool value)
    {
        if (value) _header |= 1;
        else _header &= unchecked((byte)(~1));
    }

    #endregion

    #region Sum

    public bool IsSum
    {
        get { return ((_header & 2) == 2); }
    }

    public void SetSum(bool value)
    {
        if (value) _header |= 2;
        else _header &= unchecked((byte)(~2));
    }

    #endregion

    #region Spaced

    public bool IsSpaced
    {
        get { return ((_header & 4) == 4); }
    }

    public void SetSpaced(bool value)
    {
        if (value) _header |= 4;
        else _header &= unchecked((byte)(~4));
    }

    #endregion

    #region Negated

    public bool IsNegated
    {
        get { return ((_header & 8) == 8); }
    }

    public void SetNegated(bool value)
    {
        if (value) _header |= 8;
        else _header &= unchecked((byte)(~8));
    }

    #endregion

    #region Skipped

    public bool IsSkipped
    {
        get { return ((_header & 16) == 16); }
    }

    public void SetSkipped(bool value)
    {
        if (value) _header |= 16;
        else _header &= unchecked((byte)(~16));
    }

    #endregion

    #region Optimized

    public bool IsOptimized
    {
        get { return ((_header & 32) == 32); }
    }

    public void SetOptimized(bool value)
    {
        if (value) _header |= 32;
        else _header &= unchecked((byte)(~32));
    }

    #endregion

    #region Conditional

    public bool IsConditional
    {
        get { return ((_header & 64) == 64); }
    }

    public void SetConditional(bool value)
    {
        if (value) _header |= 64;
        else _header &= unchecked((byte)(~64));
    }

    #endregion

    #endregion

    #endregion

    #region Override methods

    #region GetSize

    public override int GetSize(ExcelVersion version)
    {
        if (IsSpaced)
        {
            // Four bytes are code, header and payload, plus two per stored entry; three entries
            // give 10.
            return 4 + _realData.Length * 2;
        }
        return 4;
    }

    #endregion

    #region Parse

    public override void RenderToStack(FormulaUtil util, Stack<object> ptgStack, bool isArrayFormula)
    {
        string space;
        object obj;
        string derivedVal;

        // Without align padding the token itself is pushed, and custom-function rendering later
        // skips it as a non-string.
        if (IsConditional)
        {
            space = new String(' ', HighByte);

            if (!HasAlignPadding)
            {
                ptgStack.Push(this);
                return;
            }

            obj = ptgStack.Pop();
            derivedVal = obj.ToString();

            // An entry that begins and ends with a space is set aside. The entry under it gets the
            // spaces, and the spacer is pushed back on top. With HighByte 2 and top "x", the
            // result is "x  ".
            if (derivedVal.EndsWith(" ") && derivedVal[0] == ' ')
            {
                derivedVal = ptgStack.Pop().ToString();
            }
            else
            {
                obj = null;
            }

            ptgStack.Push(derivedVal + space);
            if (obj != null)
                ptgStack.Push(obj);
            return;
        }

        // A zero header renders nothing. Other non-conditional headers defer to
        // VarArgFunctionToken, which hands non-custom functions to its own base.
        if (_header != 0)
            base.RenderToStack(util, ptgStack, isArrayFormula);
    }

    #endregion

    #region ToString

    public override string ToString(FormulaUtil util, 
		int row, 
		int column, 
		bool isFirstPtg, 
		NumberFormatInfo nfi, 
		bool isAbsoluteReferenceForce)
    {
        // These checks come first, so a conditional token that also carries any of these flags
        // yields empty text.
        if (IsSkipped)
            return String.Empty;

        if (IsSum)
            return String.Empty;

        if (IsNegated)
            return String.Empty;

        if (IsSpaced) 
            return String.Empty;

        if (IsConditional)
        {
            int count = HighByte;
            return new string(' ', count);
        }

        if (_header == 0)
            return String.Empty;

        return String.Empty;
    }

    #endregion

    #region ToByteArray

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] val = new byte[GetSize(version)];
        int arrayStart = 0;
        val[arrayStart++] = (byte)FormulaToken.tAttr;
        val[arrayStart++] = _header;
        Buffer.BlockCopy(BitConverter.GetBytes(_data), 0, val, arrayStart, 2);
        arrayStart += 2;
        if (IsSpaced)
        {
            // Copies exactly 2 bytes per _realData entry, the room GetSize left after the four
            // header bytes.
            Buffer.BlockCopy(_realData, 0, val, arrayStart, val.Length - arrayStart);
        }
        return val;
    }

    #endregion

    #region InfillPTG

    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        int arrSize, i;
        int begin = offset;
        TokenCode = FormulaToken.tAttr;
        _header = provider.ReadByte(offset++);
        _data = provider.ReadUInt16(offset);
        offset += 2;
        if (IsSpaced)
        {
            // The payload holds the entry count minus one; payload 2 reads three 16-bit entries,
            // six bytes.
            arrSize = _data + 1;
            _realData = new ushort[arrSize];
            i = 0;
            while (i < arrSize)
            {
                _realData[i] = provider.ReadUInt16(offset);
                offset += 2;
                i++;
            }
        }
        else
        {
            // Mirrors the constructor rule: only a header of 1 takes no operand.
            if (_header == 1) 
                ParamCount = 0;
            else ParamCount = 1;
        }

        // begin points just past the code byte, so size minus one is this token's remaining
        // length; the result matches the offset already reached by the reads.
        offset = begin + GetSize(version) - 1;           
    }

    #endregion

    #endregion
}
