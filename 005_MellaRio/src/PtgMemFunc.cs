using System;
using System.Collections.Generic;
using System.Text;

using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[TFormulaToken(FormulaToken.tMemFunc1)]
[TFormulaToken(FormulaToken.tMemFunc2)]
[TFormulaToken(FormulaToken.tMemFunc3)]
internal class PtgMemFunc : Ptg
{
    #region Private Constants
    private const Int32 DEF_DATA_SIZE = 3;
    #endregion

    #region Fields
    private UInt16 m_cce;
    private byte[] m_arrDataMore = new byte[2];
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="PtgMemFunc"/> class.
    /// </summary>
    public PtgMemFunc()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="PtgMemFunc"/> class.
    /// </summary>
    /// <param name="cellsCount">The size of the following expression.</param>
    public PtgMemFunc(Int32 cellsCount)
    {

        if (cellsCount < 0)
            throw new ArgumentOutOfRangeException("cellsCount", "offset");
        if (cellsCount > 0xFFFF)
            throw new ArgumentOutOfRangeException("cellsCount", "offset");

        this.TokenCode = FormulaToken.tMemFunc1;

        this.m_cce = (UInt16)cellsCount;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="PtgMemFunc"/> class.
    /// </summary>
    /// <param name="arrData">The data.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="version">The version.</param>
    public PtgMemFunc(DataProvider arrData, Int32 offset, ExcelVersion version)
        : base(arrData, offset, version)
    { }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the size of the following expression.
    /// </summary>
    public UInt16 CCE
    {
        get { return m_cce; }
        set { m_cce = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <param name="version">The version.</param>
    public override int GetSize(ExcelVersion version)
    {
        return DEF_DATA_SIZE;
    }
    /// <summary>
    /// Gets the string representation.
    /// </summary>
    public override string ToString(FormulaUtil util, Int32 row, Int32 column,
        Boolean isStrings, NumberFormatInfo numberFormat, Boolean standardStrings)
    {
        return "PtgMemFunc(" + m_cce;
    }
    /// <summary>
    /// Gets the byte array representation.
    /// </summary>
    /// <param name="version">The version.</param>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] arrResult = base.ToByteArray(version);
        BitConverter.GetBytes(m_cce).CopyTo(arrResult, 1);
        return arrResult;
    }
    /// <summary>
    /// Infills the PTG.
    /// </summary>
    /// <param name="arrData">The data.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="version">The version.</param>
    public override void InfillPTG(DataProvider arrData, ref Int32 offset, ExcelVersion version)
    {
        m_cce = arrData.ReadUInt16(offset);
        offset = offset + 2;
    }

    #endregion

}
