/*
 * Represents a Boolean constant token inside a parsed formula. It holds one bool that is read from
 * or written to a two-byte token, with the value byte at index 1, and it renders as .NET Boolean
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Globalization;

/// <summary>
/// PTG for MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tBoolean record
/// A BOOLEAN TRUE/FALSE
/// </summary>
/// <example>
/// <b>MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tBoolean:</b> <code>TRUE</code><br/>
/// <b>MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tBoolean:</b> <code>FALSE</code>
/// </example>
[FormulaTokenAttribute(FormulaToken.tBoolean)]
internal class BoolPtg : Ptg
{
    private bool m_value;

    #region Properties

    public bool Value
    {
        get { return m_value; }
        set { m_value = value; }
    }

    #endregion

    #region Constructors

    public BoolPtg()
    {

    }

    public BoolPtg(bool iValue)
        : base()
    {
        // Only this constructor and the string one that chains to it set TokenCode here; the
        // parameterless constructor does not.
        TokenCode = FormulaToken.tBoolean;
        Value = iValue;
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any case, with surrounding whitespace allowed. It
    /// throws FormatException for any other text and ArgumentNullException for null.
    /// </summary>
    public BoolPtg(string iValue)
        : this(bool.Parse(iValue))
    {
    }

    public BoolPtg(DataProvider iDataProvider, int iPos, ExcelVersion iVersion)
        : base(iDataProvider, iPos, iVersion)
    {
    }

    #endregion

    #region Methods

    public override int GetSize(ExcelVersion iVersion)
    {
        // The value byte sits at index 1, where ToByteArray writes it.
        return 2;
    }

    public override string ToString(FormulaUtil iFormulaConvertor, int iCurrRow, int iCurrCol,
                                    bool iIsStack, NumberFormatInfo iNumberFormat, bool iIsRefIgnoreSheet)
    {
        // Yields "True" or "False" rather than the uppercase TRUE/FALSE of formula text; the
        // converter, position and format arguments are ignored.
        return this.m_value.ToString();
    }

    public override byte[] ToByteArray(ExcelVersion iVersion)
    {
        byte[] data = base.ToByteArray(iVersion);
        // BitConverter.GetBytes on a bool returns a single byte, 1 or 0.
        BitConverter.GetBytes(this.m_value).CopyTo(data, 1);
        return data;
    }

    public override void InfillPTG(DataProvider iDataProvider, ref int iPos, ExcelVersion iVersion)
    {
        // Reads one byte, and the post-increment moves the caller's iPos past it.
        this.Value = iDataProvider.ReadBoolean(iPos++);
    }

    #endregion
}
