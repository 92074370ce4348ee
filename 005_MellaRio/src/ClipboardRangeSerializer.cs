using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Provides functionality for work with delimited clipboard data.
/// </summary>
internal class ClipboardRangeSerializer : ClipboardTransferBase
{
    #region Constructors

    /// <summary>
    /// Creates instance of the ClipboardRangeSerializer class.
    /// </summary>
    public ClipboardRangeSerializer()
        : this((IWorksheet)null)
    {
    }

    /// <summary>
    /// Creates instance of the ClipboardRangeSerializer class.
    /// </summary>
    /// <param name="worksheet">Worksheet, to which clipboard operations will be applied.</param>
    public ClipboardRangeSerializer(IWorksheet worksheet)
        : this(worksheet, null)
    {
    }

    /// <summary>
    /// Creates instance of the ClipboardRangeSerializer class. 
    /// </summary>
    /// <param name="worksheet">Worksheet, to which clipboard operations will be applied. </param>
    /// <param name="key">Parent key.</param>
    public ClipboardRangeSerializer(IWorksheet worksheet, ClipboardTransferBase key)
        : base(worksheet, key)
    {

        int maxBuilderLength = 12;

        clipboardBuilder = new StringBuilder();

        columnSeparator = SpreadsheetHelper.DefaultDataFormat.Substring(0, maxBuilderLength);
        rowSeparator = SpreadsheetHelper.DefaultDataFormat.Substring(0, maxBuilderLength);
        TextQualifier = SpreadsheetHelper.DefaultDataFormat.Substring(0, maxBuilderLength);
    }

    #endregion

    #region Methods

    #region Overrides

    /// <summary>
    /// Copies the range to clipboard.
    /// </summary>
    public override IDataObject CopyToClipboard()
    {
        IDataObject dataObj;
        ManageCopyToClipboard();
        dataObj = new DataObject(ClipboardDataFormat, clipboardBuilder.ToString());
        return dataObj;
    }

    /// <summary>
    /// Copies the range to clipboard.
    /// </summary>
    /// <param name="copiedRange"></param>
    /// <returns>Returns the IDataObject result.</returns>
    public override IDataObject CopyToClipboard(IXLSRange copiedRange)
    {
        IDataObject dataObj;
        AppendRange(copiedRange);
        dataObj = new DataObject(ClipboardDataFormat, clipboardBuilder.ToString());
        return dataObj;
    }

    /// <summary>
    /// Copies the range to clipboard.
    /// </summary>
    protected virtual void ManageCopyToClipboard()
    {
        IXLSRange allocatedRange = Worksheet.AllocatedRange;
        AppendRange(allocatedRange);
    }

    /// <summary>
    /// Copies the range to clipboard.
    /// </summary>
    /// <param name="copiedRange"></param>
    protected virtual void AppendRange(IXLSRange copiedRange)
    {
        int startCol;
        int endCol;
        int lastRow;
        XlsWorksheet sheet;

        clipboardBuilder.Length = 0;

        startCol = copiedRange.Column;
        endCol = copiedRange.LastColumn;
        lastRow = copiedRange.LastRow;
        sheet = (XlsWorksheet)Worksheet;
        XlsCellRecordCollection cells = sheet.CellRecords;
        //Store cells value to string builder
        for (int rowInd = copiedRange.Row; rowInd <= lastRow; rowInd++)
        {
            for (int colInd = startCol; colInd <= endCol; colInd++)
            {
                if (cells.Contains(rowInd, colInd) == true)
                {
                    clipboardBuilder.Append(Worksheet.AllocatedRange[rowInd, colInd].Value);
                }
                if (colInd != endCol)
                {
                    clipboardBuilder.Append(ColumnSeparator);
                }
            }

            clipboardBuilder.Append(RowSeparator);
        }
    }

    /// <summary>
    /// Gets clipboard data.
    /// </summary>
    /// <param name="dataObj">Clipboard data.</param>
    /// <param name="workbooks">Workbooks collection, to which clipboard data need to paste.</param>
    /// <returns>Clipboard data.</returns>
    protected override IWorkbook GetClipboardData(IDataObject dataObj, IWorkbooks workbooks)
    {
        Object obj;

        #region Input

        if (dataObj == null)
        {
            return null;
        }

        if (!dataObj.GetDataPresent(ClipboardDataFormat))
        {
            return null;
        }

        #endregion

        obj = dataObj.GetData(ClipboardDataFormat);
        if (obj is string)
        {
            return GetClipboardData((string)obj, workbooks);
        }
        if (obj is MemoryStream)
        {
            return GetClipboardData((MemoryStream)obj, workbooks);
        }
        return null;
    }

    /// <summary>
    /// Copies the range to clipboard.
    /// </summary>
    /// <param name="dataObj">Data object.</param>
    protected override void CopyToClipboard(IDataObject dataObj)
    {
        ManageCopyToClipboard();
        dataObj.SetData(ClipboardDataFormat, clipboardBuilder.ToString());
    }

    /// <summary>
    /// Copies the range to clipboard.
    /// </summary>
    /// <param name="dataObj">Data object to which range need to copy.</param>
    /// <param name="copiedRange">Copied range.</param>
    protected override void CopyToClipboard(IDataObject dataObj, IXLSRange copiedRange)
    {
        AppendRange(copiedRange);
        dataObj.SetData(ClipboardDataFormat, clipboardBuilder.ToString());
    }

    #endregion

    #region Others

    /// <summary>
    /// Gets clipboard data.
    /// </summary>
    /// <param name="sData">Data.</param>
    /// <param name="packageKey">Package, to which clipboard data need to paste.</param>
    /// <param name="key">Parent key.</param>
    /// <returns>Clipboard data.</returns>
    private IWorksheet GetClipboardData(string sData, AppHost packageKey, object key)
    {
        IWorksheet sheet = new Worksheet(packageKey, key);

        FillRange(sheet, sData);

        return sheet;
    }

    /// <summary>
    /// Gets clipboard data.
    /// </summary>
    /// <param name="sData">Data.</param>
    /// <param name="workbooks">Workbooks collection, to which clipboard data need to paste.</param>
    /// <returns>Clipboard data.</returns>
    private IWorkbook GetClipboardData(string sData, IWorkbooks workbooks)
    {
        IWorkbook book;
        IWorksheet sheet;

        #region Input

        if (sData == null)
            throw new ArgumentNullException("sData");
        if (sData.Length == 0)
            throw new ArgumentException("sData", "sData");
        if (workbooks == null)
            throw new ArgumentNullException("workbooks");
        #endregion

        book = workbooks.Create(1);
        sheet = book.Worksheets[0];
        FillRange(sheet, sData);

        return book;
    }

    /// <summary>
    /// Gets clipboard data.
    /// </summary>
    /// <param name="dataObj">Clipboard data.</param>
    /// <param name="workbooks">Workbooks collection, to which clipboard data need to paste.</param>
    /// <returns>Clipboard data.</returns>
    private IWorkbook GetClipboardData(MemoryStream dataObj, IWorkbooks workbooks)
    {
        #region Input

        if (dataObj == null)
            throw new ArgumentNullException("dataObj");
        if (workbooks == null)
            throw new ArgumentNullException("workbooks");
        #endregion
        string strArray = Encoding.Unicode.GetString(dataObj.ToArray());

        return GetClipboardData(strArray, workbooks);
    }

    /// <summary>
    /// Fills range.
    /// </summary>
    /// <param name="sheet">worksheet where need to fill range.</param>
    /// <param name="sData">Data filled to range.</param>
    private void FillRange(IWorksheet sheet, string sData)
    {
        #region Input
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        #endregion

        int searchIndex = 0;
        int row = 1;
        int col = 1;
        int startSubStringIndex = 0;

        int delimColMaxIndex = sData.Length - ColumnSeparator.Length;
        int delimRowMaxIndex = sData.Length - RowSeparator.Length;

        //Gets substring by cells and rows
        while (searchIndex < sData.Length)
        {
            if (sData[searchIndex] == '"' || sData[searchIndex] == '\'')
            {
                searchIndex = GetSearchIndex(sData, searchIndex);
            }
            else if (searchIndex <= delimColMaxIndex && sData.Substring(searchIndex, ColumnSeparator.Length) == ColumnSeparator)
            {
                sheet.AllocatedRange[row, col].Value = sData.Substring(startSubStringIndex, searchIndex - startSubStringIndex);

                startSubStringIndex = searchIndex + ColumnSeparator.Length;
                searchIndex = startSubStringIndex;
                col++;
            }
            else if (searchIndex <= delimRowMaxIndex && sData.Substring(searchIndex, RowSeparator.Length) == RowSeparator)
            {
                sheet.AllocatedRange[row, col].Value = sData.Substring(startSubStringIndex, searchIndex - startSubStringIndex);

                startSubStringIndex = searchIndex + RowSeparator.Length;
                searchIndex = startSubStringIndex;
                row++;
                col = 1;
            }
            else
            {
                searchIndex++;
            }
        }
    }

    /// <summary>
    /// Gets search index.
    /// </summary>
    /// <param name="sData"></param>
    /// <param name="searchBegIndex"></param>
    /// <returns>Search index.</returns>
    private int GetSearchIndex(string sData, int searchBegIndex)
    {
        int closingIndex = sData.IndexOf(sData[searchBegIndex], searchBegIndex + 1);
        return closingIndex < 0 ? searchBegIndex + 1 : closingIndex + 1;
    }

    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Gets and sets column separator.
    /// </summary>
    public string ColumnSeparator
    {
        get
        {
            return columnSeparator;
        }
        set
        {
            columnSeparator = value;
        }
    }

    /// <summary>
    /// Gets row separator.
    /// </summary>
    public string RowSeparator
    {
        get
        {
            return rowSeparator;
        }
    }

    /// <summary>
    /// Sets row separator.
    /// </summary>
    public void SetRowSeparator(string value)
    {
        rowSeparator = value;
    }

    #endregion

    #region Fields

    private StringBuilder clipboardBuilder;
    private string columnSeparator;
    private string rowSeparator;

    #endregion
}
