/*
 * A record that holds a row count, a column count, a first row, a last row and a 16-bit flags
 * word, each exposed through a plain get/set pair. Constructors either hand a stream to the base
 * class for reading or pass a reserve value along, and parsing and length calculation are left to
 * dsx and dsy.
 */
using System.IO;
using System.Web;
using MellaRio;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Base.Writers;
using MellaRio.Base.Writers.Drawing;

internal partial class SpreadsheetRecord : RecordBase3
{
    #region Methods

    public SpreadsheetRecord()
    {
    }

    /// <summary>
    /// The base constructor does the reading, and itemSize is whatever it reports.
    /// </summary>
    public SpreadsheetRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    /// <summary>
    /// The reserve value goes straight to the base constructor.
    /// </summary>
    public SpreadsheetRecord(int reserve) : base(reserve)
    {
    }

    public int GetRowCount()
    {
        return hhp;
    }

    public void SetRowCount(int value)
    {
        hhp = value;
    }

    public int GetColumnCount()
    {
        return hhq;
    }

    public void SetColumnCount(int value)
    {
        hhq = value;
    }

    public int GetFirstRow()
    {
        return hhr;
    }

    public void SetFirstRow(int value)
    {
        hhr = value;
    }

    public int GetLastRow()
    {
        return hhs;
    }

    public void SetLastRow(int value)
    {
        hhs = value;
    }

    public ushort GetFlags()
    {
        return hht;
    }

    public void SetFlags(ushort value)
    {
        hht = value;
    }

    /// <summary>
    /// The size stays at 18 whatever the fields hold.
    /// </summary>
    public override int RecordSize()
    {
        return 18;
    }

    public override int RecordId()
    {
        return 20;
    }

    /// <summary>
    /// All field parsing is left to dsx.
    /// </summary>
    public override void ReadRecord()
    {
        dsx();
    }

    /// <summary>
    /// Each call resets m_iLength from dsy, and the version value itself is not read here.
    /// </summary>
    public override void SetVersion(ExcelVersion version)
    {
        m_iLength = dsy();
    }

    #endregion
}
