/*
 * Converts worksheet cells to delimited text on a clipboard data object, and turns such text back
 * into a new one-sheet workbook. For output, WriteCells clears a shared StringBuilder and walks
 * the range row by row, adding cell values and separators; GetDataObject and SetDataObject then
 * store that text under the CSV format name. For input, GetDataObject(obj, workbooks) accepts a
 * string or a MemoryStream, creates a workbook and scans the text into its first sheet, honouring
 * quoted spans. Each write replaces the builder's earlier text, and separators are read at the
 * time of each call.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal class RangeDataObject : ClipboardBase
    {
        public RangeDataObject() : this(null)
        {            
        }

        public RangeDataObject(IWorksheet sheet) : this(sheet, null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeDataObject" /> class.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        /// <param name="clipboard">The clipboard.</param>
        public RangeDataObject(IWorksheet sheet, ClipboardBase clipboard)
            : base(sheet, clipboard)
        {
            // Holds the text built by the most recent WriteCells call.
            strCellSeparator = new StringBuilder();
            // Both separators start as the current culture's list separator; the setters below
            // change them for later writes and parses.
            strColumnDelimeter = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            strRowDelimeter = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            SetCsvFormat(DataFormats.CommaSeparatedValue);
        }
        /// <summary>
        /// Gets the IDataObject for this instance.
        /// </summary>
        /// <returns><see cref="IDataObject"/></returns>
        public override IDataObject GetDataObject()
        {
            WriteAllCells();

            return new DataObject(GetCsvFormat(), strCellSeparator.ToString());
        }


        /// <summary>
        /// Gets the IDataObject for this instance.
        /// </summary>
        /// <returns><see cref="IDataObject"/></returns>
        public override IDataObject GetDataObject(IXLSRange range)
        {
            WriteCells(range);

            return new DataObject(GetCsvFormat(), strCellSeparator.ToString());
        }

        /// <summary>
        /// Builds the cells.
        /// </summary>
        protected virtual void WriteAllCells()
        {
            // Writes the worksheet's AllocatedRange as a whole.
            IXLSRange range = Worksheet.AllocatedRange;
            WriteCells(range);
        }

        /// <summary>
        /// Builds the cells.
        /// </summary>
        /// <param name="range">The range.</param>
        protected virtual void WriteCells(IXLSRange range)
        {
            // Setting Length to 0 discards the previous call's text, so the builder holds only
            // this range.
            strCellSeparator.Length = 0;
            int Column = range.Column;
            int LastColumn = range.LastColumn;
            int LastRow = range.LastRow;

            // The cast throws InvalidCastException if Worksheet is not an XlsWorksheet.
            XlsWorksheet sheet = (XlsWorksheet)Worksheet;
            XlsCellRecordCollection records = sheet.CellRecords;
            for (int row = range.Row; row <= LastRow; row++)
            {
                for (int col = Column; col <= LastColumn; col++)
                {
                    // A cell with no record adds nothing, leaving an empty field, so column
                    // positions are kept: values A, none, C with separator ";" give "A;;C"
                    // followed by the row separator.
                    if (records.Contains(row, col))
                        strCellSeparator.Append(Worksheet.AllocatedRange[row, col].Value);

                    // The column separator goes only between cells, while the row separator
                    // follows every row, the last one included.
                    if (col != LastColumn)
                        strCellSeparator.Append(GetColumnSeparator());
                }

                strCellSeparator.Append(GetRowSeparator());
            }
        }

        /// <summary>
        /// Gets the workbook from specified data object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="workbooks">The workbook collection.</param>
        /// <returns><see cref="IWorkbook"/></returns>
        protected override IWorkbook GetDataObject(IDataObject obj, IWorkbooks workbooks)
        {
            // Null is returned when obj is null, has no CSV data, or holds data that is neither a
            // MemoryStream nor a string.
            if (obj != null && obj.GetDataPresent(GetCsvFormat()))
            {
                object data = obj.GetData(GetCsvFormat());

                if (data is MemoryStream)
                    return ParseData((MemoryStream)data, workbooks);
                else if (data is String)
                    return ParseData((String)data, workbooks);
            }

            return null;
        }

        /// <summary>
        /// Copies text from this IRange and IXLSRange in csv format to specified DataObject.
        /// </summary>
        /// <param name="obj">The object.</param>
        protected override void SetDataObject(IDataObject obj)
        {
            WriteAllCells();
            obj.SetData(GetCsvFormat(), strCellSeparator.ToString());
        }

        /// <summary>
        /// Copies text from this IRange and IXLSRange in csv format to specified DataObject.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="range">The range.</param>
        protected override void SetDataObject(IDataObject obj, IXLSRange range)
        {
            WriteCells(range);
            obj.SetData(GetCsvFormat(), strCellSeparator.ToString());
        }

        /// <summary>
        /// Gets the worksheet.
        /// </summary>
        /// <param name="strData">The string data.</param>
        /// <param name="application">The application.</param>
        /// <param name="parent">The parent object.</param>
        /// <returns></returns>
        private IWorksheet GetWorksheet(string strData, ApplicationHost application, object parent)
        {
            // The cast through object throws at run time unless the ApplicationHost instance is
            // also an ObjectHandle.
            IWorksheet worksheet = new MellaRio.Worksheet((ObjectHandle)(object)application, parent);
            ParseData(worksheet, strData);

            return worksheet;
        }

        private IWorkbook ParseData(string strData, IWorkbooks workbooks)
        {
            // Null and empty text are rejected before workbooks.Create is called.
            if (strData == null)
                throw new ArgumentNullException("strData");
            if (strData.Length == 0)
                throw new ArgumentException("Empty string is not valid", "strData");

            if (workbooks == null)
                throw new ArgumentNullException("workbooks");

            // Parsed text goes into the first worksheet of the new workbook.
            IWorkbook book = workbooks.Create(1);
            IWorksheet sheet = book.Worksheets[0];
            ParseData(sheet, strData);

            return book;
        }

        private IWorkbook ParseData(MemoryStream strData, IWorkbooks workbooks)
        {
            if (strData == null)
                throw new ArgumentNullException("strData");

            if (workbooks == null)
                throw new ArgumentNullException("workbooks");

            // ToArray copies the whole buffer regardless of Position, and Encoding.Unicode decodes
            // it as UTF-16 little-endian.
            string str = Encoding.Unicode.GetString(strData.ToArray());

            return ParseData(str, workbooks);
        }

        private void ParseData(IWorksheet sheet, string strData)
        {
            if (sheet == null)
                throw new ArgumentNullException("sheet");

            // Rows and columns are 1-based; lastPos marks where the current field starts.
            int i = 0, row = 1, col = 1, lastPos = 0;

            // These are the last indexes where a full separator still fits, so Substring never
            // reads past the end: length 10 with a one-character separator gives 9.
            int lastCellPos = strData.Length - GetColumnSeparator().Length;
            int lastRowPos = strData.Length - GetRowSeparator().Length;

            while (i < strData.Length)
            {
                // A quote skips the scan past its matching closing quote, so separators inside the
                // span do not split the field; the quote characters stay in the stored value.
                if (strData[i] == '"' || strData[i] == '\'')
                {
                    i = FindEscapeCharacter(strData, i);
                    continue;
                }

                // A field is stored only when a separator follows it, so text after the last
                // separator is not written. The column separator is tested first, so when both
                // separators are equal a match counts as a column break.
                if (i <= lastCellPos && strData.Substring(i, GetColumnSeparator().Length) == GetColumnSeparator())
                {
                    sheet.AllocatedRange[row, col].Value = strData.Substring(lastPos, i - lastPos);
                    lastPos = i + GetColumnSeparator().Length;
                    i = lastPos;
                    col++;
                    continue;
                }

                if (i <= lastRowPos && strData.Substring(i, GetRowSeparator().Length) == GetRowSeparator())
                {
                    // After storing the field, scanning moves to the next row at column 1.
                    sheet.AllocatedRange[row, col].Value = strData.Substring(lastPos, i - lastPos);
                    lastPos = i + GetRowSeparator().Length;
                    i = lastPos;
                    row++;
                    col = 1;
                    continue;
                }

                i++;
            }
        }

        private int FindEscapeCharacter(string strData, int index)
        {
            // The search looks for the same quote character that opened the span: for "'ab',c" at
            // index 0 it finds 3 and returns 4. An unclosed quote returns the text length, which
            // ends the scan.
            int end = strData.IndexOf(strData[index], index + 1);
            if (end < 0)
                return strData.Length;

            return end + 1;
        }

        public string GetColumnSeparator()
        {
            // WriteCells and ParseData read this value on each use, so a change takes effect on
            // the next call.
            return strColumnDelimeter;
        }

        public void SetColumnSeparator(string value)
        {
            strColumnDelimeter = value;
        }

        public string GetRowSeparator()
        {
            return strRowDelimeter;
        }

        public void SetRowSeparator(string value)
        {
            strRowDelimeter = value;
        }
    }
