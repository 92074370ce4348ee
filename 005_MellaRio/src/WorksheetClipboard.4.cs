/*
 * Converts worksheet cells to and from a delimited text form for the Windows Forms clipboard. On
 * copy, SerializeRange walks a range row by row into the shared m_dCFStr buffer, which
 * GetClipboard, GetClipboardInRange and both UpdateClipboard overloads then store under XLSFormat.
 * On paste, InsertClipboard reads the XLSFormat data as a string, or as a MemoryStream decoded as
 * UTF-16. It then creates a one-sheet workbook and splits the text back into cells with
 * InsertToWorksheet. Every export path clears and refills the one buffer, so each result must be
 * taken before the next serialization.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTables;


internal class WorksheetClipboard : WorksheetClipboardBase
{
    #region Constructors

    public WorksheetClipboard() : this(null) { }

    public WorksheetClipboard(IWorksheet range) : this(range, null) { }

    /// <summary>
    /// Creates the shared text buffer. ColumnSeparator, RowSeparator and NeedWriteDisplayGridlines
    /// all get the result of the same decoding call with the same arguments, so both separators
    /// start out equal until a caller sets them.
    /// </summary>
    public WorksheetClipboard(IWorksheet worksheet, WorksheetClipboardBase dictionary)
        : base(worksheet, dictionary)
    {
        int pos = 10;
        m_dCFStr = new StringBuilder();
        ColumnSeparator = (RecordTableEnumerator.b("༙\u194d᥅匫筭뉫", pos));
        RowSeparator = (RecordTableEnumerator.b("༙\u194d᥅匫筭뉫", pos));
        NeedWriteDisplayGridlines = RecordTableEnumerator.b("༙\u194d᥅匫筭뉫", pos);
    }

    #endregion

    #region Copy & Paste

    public override IDataObject GetClipboard()
    {
        UpdateClipboardText();
        return new DataObject(XLSFormat, m_dCFStr.ToString());
    }

    public override IDataObject GetClipboardInRange(IXLSRange iRange)
    {
        SerializeRange(iRange);
        return new DataObject(XLSFormat, m_dCFStr.ToString());
    }

    protected virtual void UpdateClipboardText()
    {
        IXLSRange range = m_worksheet.AllocatedRange;
        SerializeRange(range);
    }

    protected virtual void SerializeRange(IXLSRange aRange)
    {
        // Setting Length to zero empties the buffer, so text from an earlier copy is not carried
        // into this one.
        m_dCFStr.Length = 0;

        int firstcol = aRange.Column;
        int lastcol = aRange.LastColumn;
        int lastrow = aRange.LastRow;

        XlsWorksheet sh = (XlsWorksheet)m_worksheet;
        XlsCellRecordCollection cells = sh.CellRecords;

        for (int row = aRange.Row; row <= lastrow; row++)
        {
            for (int col = firstcol; col <= lastcol; )
            {
                // Cells without a record add no text but still get their separator, which keeps
                // later columns in place; a 1×3 range with only the middle cell set yields a
                // separator, the value, a separator, then the row separator.
                if (cells.Contains(row, col))
                {
                    // The value is read through the worksheet's allocated range at the absolute
                    // row and column of the loop.
                    m_dCFStr.Append(m_worksheet.AllocatedRange[row, col].Value);
                }
                if (col != lastcol)
                {
                    m_dCFStr.Append(ColumnSeparator);
                }
                col += 1;

            }

            // A row separator follows every row, including the last one.
            m_dCFStr.Append(RowSeparator);

        }
    }

    protected override IWorkbook InsertClipboard(IDataObject iData, IWorkbooks iWorkbooks)
    {
        //Get formated cf
        if (iData == null) return null;

        object obj = null;

        // Data that is not in XLSFormat, or is neither a string nor a MemoryStream, yields null
        // instead of an exception.
        if (iData.GetDataPresent(XLSFormat))
        {
            obj = iData.GetData(XLSFormat);

            if (obj is string)
                return InsertClipboard((string)obj, iWorkbooks);

            if (obj is MemoryStream)
                return InsertClipboard((MemoryStream)obj, iWorkbooks);
        }


        return null;
    }


    protected override void UpdateClipboard(IDataObject iData)
    {
        UpdateClipboardText();
        iData.SetData(XLSFormat, m_dCFStr.ToString());
    }

    protected override void UpdateClipboard(IDataObject iData, IXLSRange range)
    {
        SerializeRange(range);
        {
            iData.SetData(XLSFormat, m_dCFStr.ToString());
        }
    }

    private IWorksheet InsertClipboard(string cf, AppHost document, object owner)
    {
        IWorksheet newSheet = new Worksheet((TokenContext)document, owner);
        InsertToWorksheet(newSheet, cf);

        return newSheet;
    }

    private IWorkbook InsertClipboard(string cf, IWorkbooks iOpenedWorkbook)
    {
        if (cf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 18));

        if (cf.Length == 0)
            throw new ArgumentException(RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 18), RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 18));

        if (iOpenedWorkbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 18));
        }

        // The pasted text goes into the first sheet of a newly created one-sheet workbook, not
        // into this clipboard's own worksheet.
        IWorkbook workbook = iOpenedWorkbook.Create(1);
        IWorksheet sheet = workbook.Worksheets[0];
        InsertToWorksheet(sheet, cf);
        return workbook;
    }

    private IWorkbook InsertClipboard(MemoryStream mStream, IWorkbooks iWorkbooks)
    {
        if (mStream == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 3));

        if (iWorkbooks == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 3));
        }

        byte[] data = mStream.ToArray();
        // Encoding.Unicode reads the bytes as UTF-16 little-endian; the resulting text is then
        // parsed exactly like string data.
        string datastr = Encoding.Unicode.GetString(data);
        return InsertClipboard(datastr, iWorkbooks);
    }

    private void InsertToWorksheet(IWorksheet sheet, string cfdata)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("⽛ⵝ\uefbdḥ\uf2fbὑ৓浝㽙⭛쥝겟烡漣⩥ɧⱩ⭫赭౯⡱Ⱳح඗䑹ｻܽ䅿竁쁃靅첇雉믋ᙍ호㵑୓ⱕ", 5));

        // row and col are the 1-based target cell, and start marks where the current field begins.
        // col_end and row_end are the last offsets at which a whole separator still fits, which
        // keeps each Substring call in bounds.
        int min = 0, row = 1, col = 1, start = 0, col_end = cfdata.Length - ColumnSeparator.Length, row_end = cfdata.Length - RowSeparator.Length;

        while (min < cfdata.Length)
        {

            // A quote jumps to just past its matching quote, so separators inside quoted text do
            // not split the field; the quote characters themselves stay in the stored value.
            if (cfdata[min] == '\"' || cfdata[min] == '\'')
            {
                min = GetNextQuote(cfdata, min);

                continue;
            }


            // The column separator is tested before the row separator, so when both are the same
            // text every match advances the column only.
            if (min <= col_end && cfdata.Substring(min, ColumnSeparator.Length) == ColumnSeparator)
            {
                sheet.AllocatedRange[row, col].Value = cfdata.Substring(start, min - start);
                start = min + ColumnSeparator.Length;
                min = start;
                col += 1;
                continue;
            }

            if (min <= row_end && cfdata.Substring(min, RowSeparator.Length) == RowSeparator)
            {
                sheet.AllocatedRange[row, col].Value = cfdata.Substring(start, min - start);
                start = min + RowSeparator.Length;
                min = start;
                row += 1;
                col = 1;

                continue;
            }

            min += 1;

        }
    }

    /// <summary>
    /// Returns the index just after the next occurrence of the same quote character, or skips only
    /// one character if none follows; for "a"b starting at 0, the match at 2 gives 3.
    /// </summary>
    private int GetNextQuote(string sinfo, int index)
    {
        int next = sinfo.IndexOf(sinfo[index], index + 1);
        return next < 0 ? index + 1 : next + 1;
    }


    #endregion

    #region Properties



    /// <summary>
    /// Written between cells of a row on copy, and matched to split pasted text into columns.
    /// </summary>
    public string ColumnSeparator
    {
        get
        {
            return _ColSplit;
        }
        set
        {
            _ColSplit = value;
        }
    }

    public string RowSeparator
    {
        get
        {
            return _RowSplit;
        }
        set
        {
            _RowSplit = value;
        }
    }

    #endregion


}
