/*
 * Represents a formula attribute token made of a one-byte flag field (vik), a two-byte payload
 * (vil) and, when the array flag is set, an array of 16-bit values (vim). Each boolean property
 * maps to one bit of the flag byte. The payload's high byte acts as a space count, and its bit 2
 * as a further switch, only while the volatile bit is set. InfillPTG fills the fields from a
 * DataProvider, and GetSize and ToByteArray write them back. ToString and Render turn the token
 * into text or stack entries, and Render hands non-volatile tokens with nonzero flags to the base
 * AppendToStack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(FormulaToken.tAttr)]
[System.CLSCompliant(false)]
partial class AttrToken
    : FunctionVarToken
{
    #region Ctors
    /// <summary>
    /// Starts with zero flags and payload, and one parameter.
    /// </summary>
    public AttrToken()
    {
        vik = 0;
        vil = 0;
        ParamCount = 1;
        TokenCode = FormulaToken.tAttr;
    }
    public AttrToken(DataProvider data, int offset, ExcelVersion version)
        : base(data, offset, version)
    {
    }
    public AttrToken(byte options, UInt16 value)
    {
        TokenCode = FormulaToken.tAttr;
        vik = options;
        vil = value;
        // A flag byte of exactly 1 (only the semi-volatile bit) gives zero parameters, and any
        // other value, including 0, gives one.
        ParamCount = (byte)(vik == 1 ? 0 : 1);
    }

    public AttrToken(int options, int value)
        : this((byte)options, (UInt16)value)
    {
    }
    #endregion

    #region Properties

    public byte Flags
    {
        get
        {
            return vik;
        }
    }

    public UInt16 Payload
    {
        get
        {
            return vil;
        }
        set
        {
            vil = value;
        }
    }

    public int LowByte
    {
        get
        {
            return vil & 0xFF;
        }
        internal set
        {
            // Replaces only the low byte and keeps the high byte: vil 0x0305 with value 0x1FF
            // gives 0x03FF, because value is masked to 8 bits first.
            vil = (UInt16)((vil & 0xFF00) | (value & 0xFF));
        }
    }

    public int SpaceCount
    {
        get
        {
            // The space count is the payload's high byte, and -1 marks a token that is not
            // volatile.
            if (IsVolatile)
                return vil >> 8;
            return -1;
        }
        set
        {
            int i = 13;
            if (!IsVolatile)
                throw new NotSupportedException();
            if (value < 1 || value > 255)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", i), RecordTableEnumerator.b("", i));
            // The 1 to 255 range keeps the count inside the high byte: vil 0x0004 with value 3
            // gives 0x0304.
            vil = (UInt16)((vil & 0xFF) | (value << 8));
        }
    }

    public bool IsBaxcel
    {
        get
        {
            // This is bit 2 of the payload, not bit 2 of the flag byte, which HasArray uses.
            if (IsVolatile)
                return (vil & 0x4) != 0;
            return false;
        }
        set
        {
            if (!IsVolatile)
                throw new NotSupportedException();
            vil = value ? (UInt16)(vil | 0x4) : (UInt16)(vil & ~0x4);
        }
    }

    /// <summary>
    /// The flag properties from here on each read or toggle one bit of vik: 0x01 semi-volatile,
    /// 0x02 optimized choose, 0x04 array, 0x08 sum, 0x10 space, 0x20 optimized and 0x40 volatile.
    /// Clearing a bit uses the complementary mask.
    /// </summary>
    public bool IsSemiVolatile
    {
        get
        {
            return (vik & 0x1) == 0x1;
        }
        set
        {
            if (value)
                vik |= 0x1;
            else
                vik &= 0xFE;
        }
    }

    public bool IsOptimizedChoose
    {
        get
        {
            return (vik & 0x2) == 0x2;
        }
        set
        {
            if (value)
                vik |= 0x2;
            else
                vik &= 0xFD;
        }
    }

    public bool HasArray
    {
        get
        {
            return (vik & 0x4) == 0x4;
        }
        set
        {
            if (value)
                vik |= 0x4;
            else
                vik &= 0xFB;
        }
    }

    public bool IsSum
    {
        get
        {
            return (vik & 0x8) == 0x8;
        }
        set
        {
            if (value)
                vik |= 0x8;
            else
                vik &= 0xF7;
        }
    }

    public bool IsSpaceFlag
    {
        get
        {
            return (vik & 0x10) == 0x10;
        }
        set
        {
            if (value)
                vik |= 0x10;
            else
                vik &= 0xEF;
        }
    }

    public bool IsOptimized
    {
        get
        {
            return (vik & 0x20) == 0x20;
        }
        set
        {
            if (value)
                vik |= 0x20;
            else
                vik &= 0xDF;
        }
    }

    public bool IsVolatile
    {
        get
        {
            return (vik & 0x40) == 0x40;
        }
        set
        {
            if (value)
                vik |= 0x40;
            else
                vik &= 0xBF;
        }
    }

    #endregion
    #region Methods

    public override int GetSize(ExcelVersion version)
    {
        // Four bytes hold the token byte, the flag and the two-byte payload, plus two per array
        // entry, so a three-entry array gives 10. This branch needs vim to be filled, as InfillPTG
        // does.
        if (HasArray)
            return 4 + vim.Length * 2;
        return 4;
    }
    #endregion

    #region ToString

    public override string ToString(FormulaUtil formulaUtil, int row, int col, bool bR1C1, System.Globalization.NumberFormatInfo numberInfo, bool isForSerialization)
    {
        int i = 5;
        // The flags are checked in a fixed priority, and the first set bit decides the text, so a
        // token with both the space and sum bits returns the space-flag text.
        if (IsSpaceFlag)
            return RecordTableEnumerator.b("", i);
        if (IsOptimizedChoose)
            return RecordTableEnumerator.b("", i);
        if (IsSum)
            return RecordTableEnumerator.b("", i);
        if (HasArray)
            return string.Empty;
        // SpaceCount is the high byte here and so is never negative.
        if (IsVolatile)
            return new string(' ', SpaceCount);
        if (vik != 0)
            return RecordTableEnumerator.b("", i);
        return string.Empty;
    }

    #endregion

    #region Serialization

    #region ToByteArray
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] result = new byte[GetSize(version)];
        int index = 0;
        // The token byte is written as the literal 25, not taken from TokenCode.
        result[index++] = 25;
        result[index++] = vik;
        // BitConverter uses the host byte order, which on little-endian machines puts the
        // payload's low byte first.
        System.Buffer.BlockCopy(BitConverter.GetBytes(vil), 0, result, index, 2);
        index += 2;

        if (HasArray)
            System.Buffer.BlockCopy(vim, 0, result, index, GetSize(version) - index);

        return result;
    }
    #endregion

    #endregion

    public override void Render(FormulaUtil formulaUtil, Stack<object> args, bool isPureResult)
    {
        int i = 19;
        // A non-volatile token renders as a function only when some flag is set, and with zero
        // flags it leaves the stack unchanged.
        if (!IsVolatile)
        {
            if (vik != 0)
                base.AppendToStack(formulaUtil, args, isPureResult);
            return;
        }

        string spaces = new string(' ', SpaceCount);
        // Without payload bit 2, the space run is discarded and the token object itself becomes
        // the stack entry.
        if (!IsBaxcel)
        {
            args.Push(this);
            return;
        }

        // Pops the top entry. If its text ends with the checked suffix and starts with a space,
        // the entry is set aside, the one beneath it gets the spaces appended and the set-aside
        // entry goes back on top. Otherwise the popped text itself gets the spaces. Stack.Pop
        // throws on an empty stack, so one entry, or two in the first case, must be present.
        object arg = args.Pop();
        string str = arg.ToString();
        if (str.EndsWith(RecordTableEnumerator.b("", i)) && str[0] == ' ')
            str = args.Pop().ToString();
        else
            arg = null;

        args.Push(str + spaces);
        if (arg != null)
            args.Push(arg);
    }

    public override void InfillPTG(DataProvider data, ref int index, ExcelVersion version)
    {
        // Index starts at the flag byte. The flag and payload are read, and with the array flag
        // set, payload + 1 entries follow: a payload of 2 reads 3 entries, or 6 bytes.
        int start = index;
        TokenCode = FormulaToken.tAttr;
        vik = data.ReadByte(index++);
        vil = data.ReadUInt16(index);
        index += 2;

        if (HasArray)
        {
            int count = vil + 1;
            vim = new UInt16[count];
            for (int j = 0; j < count; j++)
            {
                vim[j] = data.ReadUInt16(index);
                index += 2;
            }
        }
        else
        {
            // ParamCount is updated only when there is no array.
            ParamCount = (byte)(vik == 1 ? 0 : 1);
        }

        // GetSize includes the token byte that sits just before start, so this leaves index one
        // past the token's last byte: with no array, start + 3.
        index = start + GetSize(version) - 1;
    }
}
