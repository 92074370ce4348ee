/*
 * Keeps a code name string and converts it to and from record bytes. ReadBody decodes a
 * count-prefixed string from the body and checks the body size. WriteData sizes the buffer and
 * places the string. GetDataSize gives the body size from the name length.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.CodeName)]
internal class StringRecord2 : BiffRecord2
{
    #region Fields
    private string codeName;
    #endregion

    #region Properties

    public string Name
    {
        get
        {
            return codeName;
        }
        set
        {
            codeName = value;
        }
    }

    #endregion

    #region Contructors

    public StringRecord2()
        : base()
    {
    }

    public StringRecord2(System.IO.Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    public StringRecord2(int Size)
        : base(Size)
    {
    }
    #endregion

    #region Override Methods

    override public void ReadBody()
    {
        if (Length <= 0)
        {
            return;
        }
        FindContinue();
        int iCch = Get16BitValue(0);
        int iByteCount;
        codeName = GetByteStringValue(2, iCch, out iByteCount);
        // The body must be exactly three bytes longer than the string bytes read from offset 2; a
        // body of any other length throws.
        if (3 + iByteCount != Length)
        {
            throw new RecordFormatException(RecordTableEnumerator.b("訯Ĳԑ໒㌕ⓖ簗耙⠛੝༟Ⅱᬢቤऴ≶ƸȺⴼ显", 13));
        }
    }

    override public void WriteData(ExcelVersion iVer)
    {
        // The size is always taken for Version97to2003, whatever iVer is passed.
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        if (m_iLength <= 0)
        {
            return;
        }
        this.fds = new byte[m_iLength];
        PlaceCodeString(0, this.codeName);
    }

    override public int GetDataSize(ExcelVersion iVer)
    {
        int iNameLength = this.codeName == null ? 0 : this.codeName.Length;
        if (iNameLength == 0)
        {
            return 0;
        }
        // Each character counts two bytes on top of three fixed bytes, so a name of "Sheet1" gives
        // 3 + 6 × 2 = 15.
        return 3 + (this.codeName.Length * 2);
    }
    #endregion
}
