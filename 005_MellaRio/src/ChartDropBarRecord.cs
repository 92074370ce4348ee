using System.IO;
using System;
using System.Linq;
using System.Xml.XPath;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Chart dropbar record
/// </summary>
[RecordType(TBIFFRecord.ChartDropBar)]
internal partial class ChartDropBarRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    private const int DEF_RECORD_SIZE = 2;
    #endregion

    #region Fields
    [RecordField(0, 2)]
    private UInt16 m_barGap;

    #endregion

    #region Properties

    /// <summary>
    /// Get or sets spacing between categories
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">Value must be in range from 0 to 500</exception>
    public UInt16 GapWidth
    {
        get { return m_barGap; }
        set
        {
            if (value < 0 || value > 500)
                throw new ArgumentOutOfRangeException("Value must be in range from 0 to 500");

            if (m_barGap == value)
                return;

            m_barGap = value;
        }
    }
    #endregion

    #region Methods

    public ChartDropBarRecord()
    {
    }

    public ChartDropBarRecord(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }

    public ChartDropBarRecord(int iRecord)
        : base(iRecord)
    {
    }

	/// <summary>
	/// Fill record
	/// </summary>
	/// <param name="iDataProvider"></param>
    /// <param name="iOffset"></param>
	/// <param name="iLength"></param>
	/// <param name="iVersion"></param>
    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion iVersion)
    {
		m_barGap = iDataProvider.ReadUInt16( iOffset );
    }

	/// <summary>
	/// Save record data
	/// </summary>
	/// <param name="iDataProvider"></param>
	/// <param name="iOffset"></param>
    /// <param name="iVersion"></param>
    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
		iDataProvider.WriteUInt16( iOffset, m_barGap );
		m_iLength = DEF_RECORD_SIZE;
    }

    public override int GetRecordSize(ExcelVersion iVersion)
    {
        return DEF_RECORD_SIZE;
    }
    #endregion
}
