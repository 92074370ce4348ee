/*
 * Holds a formula integer token as an unsigned 16-bit value (0 to 65535). It writes the token as a
 * 3-byte array: the base token bytes, then the value's two bytes from BitConverter at offset 1.
 * InfillPTG reads the value back and moves the offset past it, and ToString renders it as plain
 * decimal digits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tInteger)]
[CLSCompliant(false)]
internal class IntegerPtg : MellaRio.Core.Parser.Biff_Records.Formula.Ptg
{
    public ushort m_value;

    public IntegerPtg()
    {
    }

    public IntegerPtg(ushort value)
    {
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tInteger;
        Value = value;
    }

    /// <summary>
    /// ushort.Parse throws for text that is not a whole number or lies outside 0 to 65535; for
    /// example "70000" raises an OverflowException.
    /// </summary>
    public IntegerPtg(string value)
        : this(ushort.Parse(value))
    {
    }

    public IntegerPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    #region Properties.Value

    public ushort Value
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
        }
    }
    #endregion

    #region Overrides

    #region Methods.GetSize

    public override int GetSize(MellaRio.ExcelVersion version)
    {
        // One byte for the token code plus two bytes for the value.
        return 3;
    }
    #endregion

    #region Methods.ToString

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberInfo, bool isForSerialization)
    {
        return m_value.ToString();
    }
    #endregion

    #region Methods.ToByteArray

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        // The value goes at index 1, right after the token code at index 0, so the array from
        // base.ToByteArray must hold at least the 3 bytes that GetSize reports.
        BitConverter.GetBytes(m_value).CopyTo(result, 1);
        return result;
    }
    #endregion

    #region Methods.InfillPTG

    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
    {
        m_value = provider.ReadUInt16(offset);
        // The offset moves past the two value bytes so the next token is read from the byte that
        // follows.
        offset += 2;
    }
    #endregion

    #endregion
}
