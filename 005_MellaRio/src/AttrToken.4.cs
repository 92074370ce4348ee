/*
 * Models a tAttr formula token as a flags byte, with one attribute kind per bit, plus a 16-bit
 * data word and, for the choose kind, a table of jump offsets. InfillPTG reads the flags, the data
 * word and, when the 0x04 flag is set, attrWord + 1 offsets, then moves the position to the
 * token's end. GetSize and ToByteArray measure and write that same layout. When flag 0x40 is set,
 * the data word's high byte is a space count that ApplyToStack and ToString turn into spaces;
 * other nonzero flags go to the base class when applied to the stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Represents a tAttr token in a formula.
/// </summary>
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAttr)]
internal class AttrToken : FunctionVarToken
{
    #region private member fields
    /// <summary>
    /// Bit set of attribute kinds; each Get/Set pair below reads or toggles exactly one bit and
    /// leaves the others untouched.
    /// </summary>
    private byte flags;

    /// <summary>
    /// For space tokens (flag 0x40) the high byte holds the space count and bit 0x04 holds the word
    /// flag.
    /// </summary>
    private ushort attrWord = 0;

    /// <summary>
    /// Filled only by InfillPTG when the choose bit is set; GetSize and ToByteArray read it for
    /// choose tokens.
    /// </summary>
    private ushort[] jumpOffsets;
    #endregion

    #region constructors
    /// <summary>
    /// Initializes AttrToken object
    /// </summary>
    public AttrToken()
    {
        flags = 0;

        attrWord = 0;

        // With no flags set, the token takes one parameter.
        SetParamCount(1);

        TokenCode = FormulaToken.tAttr;
    }
    public AttrToken(DataProvider provider, int pos, ExcelVersion version)
        :base(provider, pos, version){ }
    public AttrToken(byte atrribute, ushort value)
    {
        TokenCode = FormulaToken.tAttr;
        flags = atrribute;
        attrWord = value;

        // Flags of exactly 1 mean no parameter; any other value, including 0, means one. InfillPTG
        // applies the same rule.
        byte paramCount = (byte)(flags == 1 ? 0 : 1);
        SetParamCount(paramCount);
    }
    public AttrToken(int atrribute, int value)
        : this((byte)atrribute, (ushort)value)
    {
    }

    #endregion

    #region accessors

    /// <summary>
    /// Gets attribute's flags
    /// </summary>
    public byte GetOptionFlags()
    {
        return flags;
    }

    /// <summary>
    /// Gets dataword's value
    /// </summary>
    public ushort GetAttrWord()
    {
        return attrWord;
    }

    /// <summary>
    /// Sets dataword's value
    /// </summary>
    public void SetAttrWord(ushort value)
    {
        attrWord = value;
    }

    /// <summary>
    /// Gets the low byte of the dataword
    /// </summary>
    public int GetLowByte()
    {
        return attrWord & 0xFF;
    }

    /// <summary>
    /// Sets the low byte of the dataword
    /// </summary>
    internal void SetLowByte(int value)
    {
        // The value is masked to its low 8 bits and the high byte is kept, e.g. attrWord 0x0304
        // with value 0x1234 gives 0x0334.
        attrWord = (ushort)((attrWord & 0xFF00) | value & 0xFF);
    }

    /// <summary>
    /// Gets the high byte of the dataword, or -1 when the space flag is not set
    /// </summary>
    public int GetHighByte()
    {
        // The -1 lets callers tell apart tokens without the 0x40 flag, since a real high byte is
        // never negative.
        return GetIsSpace2() ? attrWord >> 8 : -1;
    }

    /// <summary>
    /// Sets the high byte of the dataword
    /// </summary>
    public void SetHighByte(int value)
    {
        // Only space tokens may set the high byte, and only to a count from 1 to 255.
        if (!GetIsSpace2())
        {
            throw new NotSupportedException();
        }

        if (value < 1)
        {
            throw new ArgumentOutOfRangeException("value", "value");
        }

        if (value > 255)
        {
            throw new ArgumentOutOfRangeException("value", "value");
        }

        // The low byte is kept, e.g. attrWord 0x0104 with value 3 gives 0x0304.
        attrWord = (ushort)((attrWord & 0xFF) + (value << 8));
    }

    /// <summary>
    /// Gets the flag stored in the dataword
    /// </summary>
    public bool HasWordFlag()
    {
        if (GetIsSpace2())
            return ((attrWord & 0x04) != 0);
        return false;
    }

    /// <summary>
    /// Sets the flag stored in the dataword
    /// </summary>
    public void SetWordFlag(bool value)
    {
        if (GetIsSpace2())
        {
            attrWord = (ushort)(value
                                   ? attrWord | 0x04
                                   : attrWord & ~0x04);
        }
        else
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Tests bit 0x01, the same bit SetIsSemi writes.
    /// </summary>
    public bool GetIsSpace()
    {
        return (flags & 0x01) == 1;
    }

    public void SetIsSemi(bool value)
    {
        if (value)
            flags |= 0x01;
        else
            flags &= 0xFE;
    }

    public bool GetIsIf()
    {
        return (flags & 0x02) == 2;
    }

    public void SetIsIf(bool value)
    {
        if (value)
            flags |= 0x02;
        else
            flags &= 0xFD;
    }

    public bool GetIsChoose()
    {
        return (flags & 0x04) == 4;
    }

    public void SetIsChoose(bool value)
    {
        if (value)
            flags |= 0x04;
        else
            flags &= 0xFB;
    }

    public bool GetIsGoto()
    {
        return (flags & 0x08) == 8;
    }

    public void SetIsGoto(bool value)
    {
        if (value)
        {
            flags |= 0x08;
        }
        else
        {
            flags &= 0xF7;
        }
    }

    public bool GetIsSum()
    {
        return (flags & 0x10) == 0x10;
    }

    public void SetIsSum(bool value)
    {
        if (value)
        {
            flags |= 0x10;
        }
        else
        {
            flags &= 0xEF;
        }
    }

    public bool GetIsBaxcel()
    {
        return (flags & 0x20) == 0x20;
    }

    public void SetIsBaxcel(bool value)
    {
        if (value)
            flags |= 0x20;
        else
            flags &= 0xDF;
    }

    public bool GetIsSpace2()
    {
        return (flags & 0x40) == 0x40;
    }

    public void SetIsSpace(bool value)
    {
        if (value)
        {
            flags |= 0x40;
        }
        else
        {
            flags &= 0xBF;
        }
    }
    #endregion


    /// <summary>
    /// Gets this token's size
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        // The size counts the token code, flags and data word (4 bytes) plus 2 bytes per offset,
        // e.g. 3 offsets give 10.
        if (GetIsChoose())
        {
            return 4 + (jumpOffsets.Length * 2);
        }
        else
        {
            return 4;
        }
    }

    /// <summary>
    /// Applies this token to a formula
    /// </summary>
    public override void ApplyToStack(FormulaUtil util, Stack<object> stack, bool process_errors)
    {
        string m_space = null;
        object obj = null;
        string str = null;

        // Without the 0x40 flag, a token with any flag set defers to the base class and a token
        // with no flags leaves the stack unchanged.
        if (!GetIsSpace2())
        {
            if (flags != 0)
            {
                base.ApplyToStack(util, stack, process_errors);
            }
            return;
        }

        // The space count comes from the high byte, which is valid here because the 0x40 flag is
        // set.
        m_space = new string(' ', GetHighByte());

        // Without the word flag, the token itself is pushed so a later step can handle its spaces.
        if (!HasWordFlag())
        {
            stack.Push(this);
            return;
        }

        obj = stack.Pop();
        str = obj.ToString();
        // A top item that starts with a space and ends with "(" is held back, and the spaces are
        // appended to the item beneath it instead.
        if (str.EndsWith("(") && str[0] == ' ')
        {
            str = stack.Pop().ToString();
        }
        else
        {
            // Clearing obj marks that nothing was held back, so the block at the end does not push
            // it a second time.
            obj = null;
        }

        // e.g. a top item "A1" with a count of 2 becomes "A1  ".
        stack.Push(str + m_space);

        // The held-back item is pushed again so it stays on top of the stack.
        if (obj != null)
        {
            stack.Push(obj);
        }
    }

    /// <summary>
    /// Gets string representation for this token
    /// </summary>
    public override string ToString(FormulaUtil util,
        int externSheetIndex, int row, bool isR1C1,
        NumberFormatInfo numberFormat, bool isRefrenceString)
    {
        // The checks run in a fixed order, so a token with both the sum and space bits renders as
        // "SUM".
        if (GetIsSum())
        {
            return "SUM";
        }
        else if (GetIsIf())
        {
            return "";
        }
        else if (GetIsGoto())
        {
            return "";
        }
        else if (GetIsChoose())
        {
            return "";
        }
        else if (GetIsSpace2())
        {
            int count = GetHighByte();
            return new string(' ', count);
        }
        else if (flags != 0)
        {
            return "";
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the binary representation of this token
    /// </summary>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        if (GetIsChoose())
        {
            int nSize = GetSize(version);
            int nPointer = 0;
            byte[] res = new byte[nSize];
            res[nPointer++] = (byte)FormulaToken.tAttr;
            res[nPointer++] = flags;
            System.Buffer.BlockCopy(BitConverter.GetBytes(attrWord), 0, res, nPointer, 2);
            nPointer += 2;
            // The remaining bytes are the raw bytes of the offset array, written straight after
            // the data word.
            System.Buffer.BlockCopy(jumpOffsets, 0, res, nPointer, nSize - nPointer);
            return res;
        }
        // The data word is written low byte first.
        return new byte[] { (byte)FormulaToken.tAttr, flags, (byte)attrWord, (byte)(attrWord >> 8) };
    }

    /// <summary>
    /// Applies each property read from a biff record to this class.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int pos, ExcelVersion version)
    {
        #region Variable Definitions
        Int32 nPos = pos;
        int end;
        int index;
        #endregion
        TokenCode = FormulaToken.tAttr;
        // Pos points at the flags byte, just past the token code.
        flags = provider.ReadByte(pos++);
        attrWord = provider.ReadUInt16(pos);
        pos += 2;
        // Special case, jump table
        if (GetIsChoose())
        {

            // The choose data word counts the cases, and the table holds one more entry than that,
            // e.g. a data word of 2 reads 3 offsets.
            end = attrWord + 1;
            jumpOffsets = new ushort[end];
            for (index = 0; index < end; ++index)
            {
                jumpOffsets[index] = provider.ReadUInt16(pos);
                pos += 2;
            }
        }
        else
            SetParamCount((byte)(flags == 1 ? 0 : 1));

        // GetSize includes the token code byte, which lies before nPos, hence the -1; e.g. a plain
        // token leaves pos at nPos + 3.
        pos = nPos + GetSize(version) - 1;
    }
}
