/*
 * Reads, writes and renders the attribute formula token, which carries a flags byte and a 16-bit
 * payload. The flags byte selects the kind of attribute (semi, if, choose, goto, sum, space and
 * one more bit), and the payload is read as an argument count, a space count plus space flags, or
 * the size of a choose offset table. InfillPTG fills the fields from raw data, and GetSize and
 * ToByteArray write them back in the same layout. ConcatOperands and ToString turn the token into
 * formula text; only space attributes change the operand stack themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaToken(FormulaToken.tAttr)]
internal partial class AttributeToken : VariableFunctionToken
{
    #region Constructors
    public AttributeToken()
    {
        // Both fields start at zero and ParamCount at 1, which matches the rule used in the next
        // constructor for any flags other than exactly 0x01.
        m_iData = 0x00;
        m_iUnEvaledArgC = 0x0000;

        ParamCount = 1;
        TokenCode = FormulaToken.tAttr;
    }

    public AttributeToken(DataProvider arrData, int iOffset, ExcelVersion version)
        : base(arrData, iOffset, version)
    {
    }

    public AttributeToken(byte iData, UInt16 iUnEvaledArgC)
    {
        TokenCode = FormulaToken.tAttr;
        m_iData = iData;
        m_iUnEvaledArgC = iUnEvaledArgC;
        // No parameter is expected only when the flags equal exactly 0x01; for example 0x01 gives
        // 0, while 0x03 or 0x00 give 1.
        ParamCount = (byte)((m_iData == 1) ? 0 : 1);
    }

    /// <summary>
    /// The casts truncate, so iData 0x141 is stored as 0x41.
    /// </summary>
    public AttributeToken(int iData, int iUnEvaledArgC)
        : this((byte)iData, (UInt16)iUnEvaledArgC)
    {
    }

    #endregion


    #region Attributes
    public byte Flags
    {
        get { return m_iData; }
    }

    public UInt16 Payload
    {
        get { return m_iUnEvaledArgC; }
        set { m_iUnEvaledArgC = value; }
    }

    public int DataByte
    {
        // The low byte of the payload; the setter keeps the high byte, so payload 0x0302 set to 5
        // becomes 0x0305.
        get { return m_iUnEvaledArgC & 0xFF; }
        internal set { m_iUnEvaledArgC = (ushort)((m_iUnEvaledArgC & 0xFF00) | (value & 0xFF)); }
    }

    public int SpaceCount
    {
        // For space attributes the count of spaces sits in the payload's high byte; any other
        // attribute reports -1.
        get { return IsSpace ? (m_iUnEvaledArgC >> 8) : -1; }
        set
        {
            if (!IsSpace) throw new NotSupportedException();
            // The 1 to 255 range is what fits in the high byte.
            if (value < 1) throw new ArgumentOutOfRangeException(new spr5100(5), new spr5100(5));
            if (value > 255) throw new ArgumentOutOfRangeException(new spr5100(5), new spr5100(5));

            // Keeps the low byte: payload 0x0004 with value 3 becomes 0x0304.
            m_iUnEvaledArgC = (ushort)((m_iUnEvaledArgC & 0xFF) + (value << 8));
        }
    }

    public bool IsAlternate
    {
        get
        {
            // Bit 0x04 of the payload counts as the alternate flag only while the space flag is
            // set.
            if (IsSpace)
                return ((m_iUnEvaledArgC & 0x04) != 0);
            return false;
        }
        set
        {
            if (!IsSpace)
                throw new NotSupportedException();
            m_iUnEvaledArgC = (UInt16)(value ? (m_iUnEvaledArgC | 0x04) : (m_iUnEvaledArgC & ~0x04));
        }
    }

    public bool IsSemi
    {
        get { return ((m_iData & 0x01) == 0x01); }
        set
        {
            if (value)
            {
                m_iData |= 0x01;
            }
            else
            {
                // Each clear mask is the complement of its set bit, so only that bit changes.
                m_iData &= 0xFE;
            }
        }
    }

    public bool IsIf
    {
        get { return ((m_iData & 0x02) == 0x02); }
        set
        {
            if (value)
            {
                m_iData |= 0x02;
            }
            else
            {
                m_iData &= 0xFD;
            }
        }
    }

    public bool IsChoose
    {
        get { return ((m_iData & 0x04) == 0x04); }
        set
        {
            if (value)
            {
                m_iData |= 0x04;
            }
            else
            {
                m_iData &= 0xFB;
            }
        }
    }

    public bool IsGoto
    {
        get { return ((m_iData & 0x08) == 0x08); }
        set
        {
            if (value)
            {
                m_iData |= 0x08;
            }
            else
            {
                m_iData &= 0xF7;
            }
        }
    }

    public bool IsSum
    {
        get { return ((m_iData & 0x10) == 0x10); }
        set
        {
            if (value)
            {
                m_iData |= 0x10;
            }
            else
            {
                m_iData &= 0xEF;
            }
        }
    }

    public bool IsBaxcel
    {
        get { return ((m_iData & 0x20) == 0x20); }
        set
        {
            if (value)
            {
                m_iData |= 0x20;
            }
            else
            {
                m_iData &= 0xDF;
            }
        }
    }

    public bool IsSpace
    {
        get { return ((m_iData & 0x40) == 0x40); }
        set
        {
            if (value)
            {
                m_iData |= 0x40;
            }
            else
            {
                m_iData &= 0xBF;
            }
        }
    }
    #endregion


    #region Methods
    #region Overriden

    public override int GetSize(ExcelVersion version)
    {
        if (IsChoose)
        {
            // Four bytes are the code byte, the flags and the 2-byte payload; a choose token adds
            // 2 bytes per entry of its offset table.
            return 4 + m_chooseOffsets.Length * 2;
        }
        return 4;
    }

    public override void ConcatOperands(FormulaUtil formulaUtil, Stack<object> stack, bool bReverse)
    {
        string operation;
        object objRight;
        string sRight;
        if (IsSpace)
        {
            // A plain space attribute pushes itself as an operand. An alternate one appends the
            // spaces to the top operand's text, or, when that text starts with a space and ends
            // with the marker text, to the operand below it, and then pushes the top one back on.
            operation = new string(' ', SpaceCount);
            if (!IsAlternate)
            {
                stack.Push(this);
                return;
            }
            objRight = stack.Pop();
            sRight = objRight.ToString();
            if (sRight.EndsWith(new spr5100(11)) && sRight[0] == ' ')
            {
                sRight = stack.Pop().ToString();
            }
            else
            {
                objRight = null;
            }
            stack.Push(sRight + operation);
            if (objRight != null)
                stack.Push(objRight);
        }
        else if (m_iData != 0)
        {
            // Other nonzero flags are handled as a variable function; zero flags leave the stack
            // unchanged.
            base.ConcatOperands(formulaUtil, stack, bReverse);
        }
    }

    public override string ToString(FormulaUtil formulaUtil, int currentRow, int currentColumn, bool bCSE, System.Globalization.NumberFormatInfo numberFormat, bool a1mode)
    {
        // Flags are tested in a fixed order, so the first set bit wins; for example 0x12 renders
        // as the sum text even though the if bit is also set.
        string tmpShake;
        if (IsSum)
        {
            return new spr5100(6);
        }
        if (IsIf)
        {
            return new spr5100(8);
        }
        if (IsGoto)
        {
            return new spr5100(10);
        }
        if (IsChoose)
        {
            return string.Empty;
        }
        if (IsSpace)
        {
            tmpShake = new string(' ', SpaceCount);
            return tmpShake;
        }
        if (m_iData == 0x00)
        {
            return string.Empty;
        }

        return new spr5100(9);
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        int index = 0;
        byte[] retValue = new byte[GetSize(version)];
        // The code byte is always written as 0x19, whatever TokenCode holds.
        retValue[index++] = 0x19;
        retValue[index++] = m_iData;
        // BitConverter uses the machine's byte order for the payload.
        BitConverter.GetBytes(m_iUnEvaledArgC).CopyTo(retValue, index);
        index += 2;

        if (IsChoose)
        {
            // BlockCopy counts bytes, and GetSize minus 4 is exactly two bytes per offset.
            Buffer.BlockCopy(m_chooseOffsets, 0, retValue, index, (GetSize(version) - index));
        }
        return retValue;
    }

    public override void InfillPTG(DataProvider arrData, ref int offset, ExcelVersion version)
    {
        // The offset points past the code byte. The final assignment leaves it at the token's last
        // byte, since size includes the code byte; for example a start of 10 reads flags at 10 and
        // the payload at 11 and 12, then sets the offset to 13.
        int startOffset = offset;
        TokenCode = FormulaToken.tAttr;
        AttributeToken me = this;
        me.m_iData = arrData.ReadByte(offset++);
        m_iUnEvaledArgC = arrData.ReadUInt16(offset);
        offset += 2;
        if (IsChoose)
        {
            // A choose table has payload plus one entries; a payload of 2 reads 3 offsets, and the
            // size becomes 10.
            int iChooseCount = m_iUnEvaledArgC + 1;
            m_chooseOffsets = new ushort[iChooseCount];
            for (int i = 0; i < iChooseCount; i++)
            {
                m_chooseOffsets[i] = arrData.ReadUInt16(offset);
                offset += 2;
            }
        }
        else
        {
            // Same parameter rule as the (byte, UInt16) constructor.
            byte count = (byte)((m_iData == 1) ? 0 : 1);
            this.ParamCount = count;
        }

        offset = startOffset + GetSize(version) - 1;
    }

    #endregion

    #endregion
}
