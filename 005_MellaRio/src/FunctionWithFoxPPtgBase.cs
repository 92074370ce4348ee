/*
 * Represents a formula token registered for the tMemFunc1, tMemFunc2 and tMemFunc3 codes that
 * carries a 16-bit external index. InfillPTG reads the index from the two bytes at the offset and
 * advances past them. ToByteArray writes the index after the first byte of the buffer the base
 * class returns, for a total size of three bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

[FormulaTokenAttribute(FormulaToken.tMemFunc2)]
[FormulaTokenAttribute(FormulaToken.tMemFunc3)]
[FormulaTokenAttribute(FormulaToken.tMemFunc1)]
[CLSCompliant(false)]
class FunctionWithFoxPPtgBase : Ptg
{
    #region Const
    /// <summary>
    /// Serialized size in bytes: one code byte plus the two-byte index.
    /// </summary>
    private const int EXTERNAL_FUNCTION_INDX = 3;
    #endregion

    #region Fields
    private ushort m_extIndx;
    private byte[] m_dataArea = new byte[2];
    #endregion

    #region Constructors
    public FunctionWithFoxPPtgBase()
        : base()
    { }

    public FunctionWithFoxPPtgBase(int extIndx)
        : base()
    {
        // The range check keeps the narrowing cast to ushort lossless; for example, 65536 is
        // rejected instead of wrapping to 0.
        if (extIndx < 0 || extIndx > 0xFFFF)
            throw new ArgumentOutOfRangeException("extIndx", "extIndx");

        TokenCode = FormulaToken.tMemFunc1;
        m_extIndx = (ushort)extIndx;
    }

    public FunctionWithFoxPPtgBase(DataProvider provider, int offset, ExcelVersion iVer)
        :base(provider, offset, iVer)
    { }
    #endregion

    #region Methods

    #region General methods
    public ushort Index
    {
        get { return m_extIndx; }
        set { m_extIndx = value; }
    }

    public override int GetSize( ExcelVersion version)
    {
        return EXTERNAL_FUNCTION_INDX;
    }

    public override string ToString(FormulaUtil iConst, int row, int column, bool notAbsErr, NumberFormatInfo numFormat, bool compileXfun)
    {
        return "ext:" + m_extIndx;
    }

    public override byte[] ToByteArray( ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);
        // Bytes 1 and 2 take the index; byte 0 is left as the base class filled it.
        BitConverter.GetBytes(m_extIndx).CopyTo(retValue, 1);
        return retValue;
    }

    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion iVer)
    {
        m_extIndx = provider.ReadUInt16( offset );
        offset += 2;
    } 
    #endregion
    #endregion
}
