using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Spire.Spreadsheet.Forms.Collections;

namespace Spire.Spreadsheet.Forms
{
    public interface IWorksheet
    {
        /// <summary>
        /// Gets the Spreadsheet instance of the sheet.
        /// </summary>
        Spreadsheet Spreadsheet { get; }

        ConditionalFormattingCollection ConditionalFormattings { get; set; }

        /// <summary>
        /// Gets a value indicating whether the sheet is protected..
        /// </summary>
        bool IsProtected { get; set; }

        /// <summary>
        /// Gets or sets a value indicates whether the Gridlines are visible or not.
        /// </summary>
        bool GridLinesVisible { get; set; }

        /// <summary>
        /// Gets or sets the name of the sheet.
        /// </summary>
        string SheetName { get; set; }

        /// <summary>
        /// Gets or sets the frozen rows count.
        /// </summary>
        int FrozenRows { get; set; }

        /// <summary>
        /// Gets or sets the frozen columns count.
        /// </summary>
        int FrozenColumns { get; set; }

        /// <summary>
        /// Gets the  location of active cell.
        /// </summary>
        CellAdressInfo ActiveCellAdressInfo { get; }

        /// <summary>
        /// Gets the  collection of all the Hyperlinks.
        /// </summary>
        HyperlinkCollection Hyperlinks { get; }

        /// <summary>
        /// Gets the Pictures collections of the sheet.
        /// </summary>
        PictureCollection Pictures { get; }

        /// <summary>
        /// Gets the Comments collections of the sheet.
        /// </summary>
        /// <remarks>
        ///   A <see cref="Spire.Spreadsheet.Forms.Collections.CommentCollection"/> collection instance.
        /// </remarks>
        /// <example>
        /// How to get the count of comments in the sheet
        /// <code>
        ///     Take MEG xml file for example:
        /// 		IWorksheet sheet = reader.LoadFromFile ("../../../Data/Comment.xml").Worksheets[0] as IWorksheet;
        /// 		int counter =sheet.Comments.Count;   //The result is 41 .
        /// </code>
        /// </example>
        CommentCollection Comments { get; }

        /// <summary>
        /// Gets the controls of the sheet.
        /// </summary>
        OleControlCollection Controls { get; }

        /// <summary>
        /// Gets or sets the default width of the columns.
        /// </summary>
        int DefaultColumnWidth { get; set; }

        /// <summary>
        /// Gets or sets the default height of the rows.
        /// </summary>
        int DefaultRowHeight { get; set; }

        /// <summary>
        /// Gets or sets the number of columns in the sheet
        /// </summary>
        int ColumnCount { get; set; }

        /// <summary>
        /// Gets or sets the first visible column of the sheet.
        /// </summary>
        int FirstVisibleColumn { get; set; }

        /// <summary>
        /// Gets or sets the first visible row of the sheet.
        /// </summary>
        int FirstVisibleRow { get; set; }

        /// <summary>
        /// Gets the collection of columns in the sheet.
        /// </summary>
        ColumnCollection Columns { get; }

        /// <summary>
        /// Gets the collection of rows in the sheet.
        /// </summary>
        RowCollection Rows { get; }

        /// <summary>
        /// Gets count of rows in the sheet.
        /// </summary>
        int RowCount { get; set; }
        /// <summary>
        /// Gets the range of all the cells from different columns and rows.
        /// </summary>
        CellRange Cells { get; }

        /// <summary>
        /// Gets the count of merged cell ranges in the sheet. 
        /// </summary>
        /// <remarks>
        ///   An <see cref="System.Int32"/> integer instance.
        /// </remarks>
        /// <example>
        /// How to get the count of merged ranges in the sheet
        /// <code>
        ///    take the file "testfile_merge.xlsx" for example:
        ///    IWorksheet sheet = sreader.LoadFromFile("../../../Data/testfile_merge.xlsx").Worksheets[0];
        ///    int count = sheet.MergeRangesCount; //  the result is 3.
        /// </code>
        /// </example>
        int MergeRangesCount { get; }

        /// <summary>
        /// Determines whether the Worksheet is visible or if the Sheet is Hidden or Hidden
        /// for User.
        /// </summary>
        /// <remarks>
        /// An <see cref="System.Boolean"/> instance, that determines whether the Worksheet is visible or if the Sheet is Hidden. Default value is true.
        /// </remarks>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets the custom properties of current worksheet. 
        /// </summary>
        /// <remarks>See Also:<see cref="Spire.Spreadsheet.Forms.Collections.WorksheetCustomPropertyCollection"/> Property.<br></br>
        ///          <see cref="Spire.Spreadsheet.Forms.IWorksheetCustomProperty"/> Interface.<br></br></remarks>
        WorksheetCustomPropertyCollection WorksheetCustomProperties { get; }

        /// <summary>
        /// Make the filters about rows which are in the range from the startRow to the endRow.
        /// The filter criteria is which "Criteria"  like - "Column1 = 'Baidu', Column2 > 50...". 
        /// </summary>
        void CreateRowFilter(int startRow, int endRow, string Criteria);

        /// <summary>
        /// Make the filters about rows of the rows which are in the range from the startRow to the endRow.
        /// The filter criteria is which "Criteria"  like - "Column1='Baidu', Column2>50...". 
        /// </summary>
        void CreateRowFilter(int startRow, int endRow, int headerRow, string Criteria);

        /// <summary>
        /// Enable the filters on the current worksheet. 
        /// </summary>
        void EnableRowFilter();

        /// <summary>
        /// Close the filters in the current worksheet. 
        /// </summary>
        void DisableRowFilter();

        /// <summary>
        ///  Clear the filters within the current worksheet.
        /// </summary>
        void RemoveRowFilter();

        #region Add Delete Methods
        /// <summary>
        /// Initializes a new instance of the column, added to the end of the table.
        /// </summary>
        void AppendColumn(int count);
        /// <summary>
        /// Initializes a new instance and insert it into the table.
        /// </summary>
        void InsertColumn(int index);
        /// <summary>
        /// Creates new rows and append them to the end of the table.
        /// </summary>
        void AppendRows(int count);
        /// <summary>
        /// Creates new rows and insert them to the specified location of the table.
        /// </summary>
        void InsertRow(int index);
        /// <summary>
        /// Deletes the specified column
        /// </summary>
        void RemoveColumn(int index);
        /// <summary>
        /// Deletes the specified row
        /// </summary>
        void RemoveRow(int index);
        #endregion        

        /// <summary>
        /// Gets the SpreadCell instance for the specified row and column.
        /// </summary>
        ISpreadCell this[int row, int column] { get; }

        /// <summary>
        /// Gets a sequents of cells that are in a specific range.
        /// </summary>
        CellRange this[int row, int column, int lastRow, int lastColumn] { get; }

        /// <summary>
        /// Gets the SpreadCell instance for the referrence.
        /// </summary>
        ISpreadCell this[string name] { get; }

        /// <summary>
        /// Gets a sequents of cells that are in a specific range.
        /// </summary>
        CellRange this[string startName, string endName] { get; }

        /// <summary>
        /// returns whether the sheet has a active cell.
        /// </summary>
        bool HasActiveCell();

        /// <summary>
        /// Gets the current cell of sheet.
        /// </summary>
        /// <remarks>
        /// A Spire.Spreadsheet.Forms.ISpreadCell instance.
        /// </remarks>
        ISpreadCell GetActiveCell();

        /// <summary>
        /// Gets the row and column index of the cell that is in the specified location on the sheet.
        /// </summary>
        /// <param name="pt">The specified location on the sheet.</param>
        CellAdressInfo GetCell(System.Drawing.Point pt);

        /// <summary>
        /// determinate the current cell with the specified row and column index.
        /// </summary>
        /// <param name="cellAdressInfo">cell information<see cref="Spire.Spreadsheet.Forms.CellAdressInfo"/></param>
        void SetActiveCell(CellAdressInfo cellAdressInfo);
        /// <summary>
        /// Set the row index and the column index of the current cell.
        /// </summary>
        void SetActiveCell(int row, int col);
        /// <summary>
        /// Clears the cell that is specified by the row and index.
        /// </summary>
        /// <remarks>Se also:<see cref="Spire.Spreadsheet.Forms.IWorksheet.GetCell"/><see cref="Spire.Spreadsheet.Forms.IWorksheet.ClearCell(ISpreadCell)"/></remarks>
        void ClearCell(int row, int col);

        /// <summary>
        /// Clears the specified cell.
        /// </summary>
        /// <remarks>See also: <see cref="Spire.Spreadsheet.Forms.IWorksheet.ClearCell(int,int)"/><see cref="Spire.Spreadsheet.Forms.IWorksheet.ClearCell(string)"/></remarks>
        void ClearCell(ISpreadCell cell);

        /// <summary>
        ///  Clears the cell that is specified by the range.
        /// </summary>
        /// <remarks>See also: <see cref="Spire.Spreadsheet.Forms.IWorksheet.ClearCell(ISpreadCell)"/><see cref="Spire.Spreadsheet.Forms.IWorksheet.ClearCell(int,int)"/></remarks>
        void ClearCell(string cellRange);

        /// <summary>
        /// Gets the selected range of cells.
        /// </summary>
        /// <remarks>See also: <see cref="Spire.Spreadsheet.Forms.CellRangeInfo"/>type</remarks>
        CellRangeInfo GetSelectedRange();

        /// <summary>
        /// when multiple areas are selected in the sheet, the method returns specified array of selected ranges falling into these areas.
        /// </summary>
        /// <remarks>see also:GetSelectedRange()<see cref="Spire.Spreadsheet.Forms.CellRangeInfo"/>type</remarks>
        List<CellRangeInfo> GetAllSelectedRanges();

        /// <summary>
        /// Adds area to the selection in the sheet.
        /// </summary>
        void AddSelectedRange(CellRangeInfo cCellRange);

        /// <summary>
        /// Determines whether the current position is in the selection.
        /// </summary>
        /// <param name="cellAdressInfo">The current cell adress information</param>
        bool CheckInSelection(CellAdressInfo cellAdressInfo);

        /// <summary>
        /// Determines whether the column is in the selection.
        /// </summary>
        /// <param name="index">the index of column to check in the seiection.</param>
        bool CheckInSelectionsByColumn(int index);

        /// <summary>
        /// Determines whether the row is in the selection.
        /// </summary>
        /// <param name="index">the index of row to check in the seiection</param>
        bool CheckInSelectionByRow(int index);
        /// <summary>
        /// Clears the selected range with row and column.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// definds the range with row index and column index.
        /// </summary>
        /// <param name="startRow">the start row index</param>
        /// <param name="startColumn">the start column index</param>
        /// <param name="endRow">the end row index.</param>
        /// <param name="endColumn">the end column index.</param>
        CellRangeInfo FromRange(int startRow, int startColumn, int endRow, int endColumn);

        /// <summary>
        /// definds the range with row name and column name.
        /// </summary>
        /// <param name="startCellRange">the start name for range.</param>
        /// <param name="endCellRange">the end name for range.</param>
        CellRangeInfo FromRange(string startCellRange, string endCellRange);

        /// <summary>
        /// Sets the font to the specified range of cells.
        /// </summary>
        /// <param name="range">the specified range of cells.</param>
        /// <param name="font">the font to set.</param>
        void SetRangeFont(CellRangeInfo range, Font font);

        /// <summary>
        /// Sets the font color to the specified range of cells.
        /// </summary>
        /// <param name="range">the specified range of cells.</param>
        /// <param name="color">the font color to set.</param>
        void SetRangeFontColor(CellRangeInfo range, Color color);

        /// <summary>
        /// Inserts a <see cref="System.Data.DataView"/> instance <paramref name="dataView"/> in the worksheet, starting in the specified row and column.
        /// </summary>
        void ImportDataView(DataView dataView, int firstRow, int firstColumn);

        /// <summary>
        /// Inserts a <see cref="System.Data.DataSet"/> instance <paramref name="dataSet"/> in the worksheet, starting in the specified row and column.
        /// </summary>
        void ImportDataSet(DataSet dataSet, string dataMember, int firstRow, int firstColumn);

        /// <summary>
        /// Inserts a <see cref="System.Data.DataTable"/> instance <paramref name="dataTable"/> in the worksheet, starting in the specified row and column.
        /// </summary>
        int ImportDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn);


        #region Export Data


        /// <summary>
        /// Export a <see cref="System.Data.DataTable"/> instance from the specified row and column.
        /// </summary>
        DataTable ExportDataTable(int firstRow, int firstColumn, int maxRows, int maxColumns, bool columnHeaders);

        /// <summary>
        /// Export a <see cref="System.Data.DataTable"/> instance from the specified row and column.
        /// </summary>
        DataTable ExportDataTable(int firstRow, int firstColumn, int maxRows, int maxColumns, bool columnHeaders, bool isVertical);

        #endregion

        #region Merge Area


        /// <summary>
        /// Sets the range merge, and specifies whether the first row cell should be the value of all the merged cell.
        /// </summary>
        /// <param name="cellRange">The specified range of cells.</param>
        void Merge(CellRangeInfo cellRange);

        /// <summary>
        /// Sets the range merge, and specifies whether the first row cell should be the value of all the merged cell.
        /// </summary>
        /// <param name="firstRow">the begin location of row</param>
        /// <param name="firstColumn">the begin location of column</param>
        /// <param name="endRow">the end location of row</param>
        /// <param name="endColumn">the end location of column</param>
        void Merge(int firstRow, int firstColumn, int endRow, int endColumn);

        /// <summary>
        /// releases    the range that have been merged.
        /// </summary>
        void Unmerge(CellRangeInfo range);
        /// <summary>
        /// Clear out all existing merge areas.
        /// </summary>
        void RemoveAllMerges();
        /// <summary>
        /// Gets the specified merge area
        /// </summary>
        CellRangeInfo GetMerge(int index);
        #endregion

        #region Outlines

        /// <summary>
        /// Groups a range of rows.
        /// </summary>
        /// <param name="firstRow">The index value for the row at reference at the top part of the range:("0" = first row; "1" = second row, and so on).</param>
        /// <param name="count">The number of rows that will be grouped.</param>
        void GroupRows(int firstRow, int count);
        /// <summary>
        /// Groups a range of rows by specified outline
        /// </summary>
        void GroupRows(int firstRow, int count, int outlineLevel, bool visible);
        /// <summary>
        /// Groups the rows by specified visible status
        /// </summary>
        void GroupRows(int firstRow, int count, bool visible);
        /// <summary>
        /// Ungroups a range of rows.
        /// </summary>
        /// <param name="firstRow">The index value for the row at reference at the top part of the range:("0" = first row; "1" = second row, and so on).</param>
        /// <param name="count">The number of rows that will be ungrouped.</param>
        void UngroupRows(int firstRow, int count);
        /// <summary>
        /// Groups a range of columns.
        /// </summary>
        /// <param name="firstColumn">The index value for the column at reference at the left part of the range:("0" = first column; "1" = second column, and so on).</param>
        /// <param name="count">The number of columns that will be grouped.</param>
        void GroupColumns(int firstColumn, int count);
        /// <summary>
        /// Groups the colums by specified visible status
        /// </summary>
        void GroupColumns(int firstColumn, int count, bool visible);
        /// <summary>
        /// Groups the columns by specified outline
        /// </summary>
        void GroupColumns(int firstColumn, int count, int outlineLevel, bool visible);
        /// <summary>
        /// Ungroups a range of columns.
        /// </summary>
        /// <param name="firstColumn">The index value for the column at reference at the left part of the range:("0" = first column; "1" = second column, and so on).</param>
        /// <param name="count">The number of columns that will be ungrouped.</param>
        void UngroupColumns(int firstColumn, int count);

        #endregion

        /// <summary>
        /// Auto fits the specified column width form first row to last row.
        /// </summary>
        /// <param name="columnIndex">The index of the column to auto fit.</param>
        /// <param name="firstRow">The first row number.</param>
        /// <param name="lastRow">The last row number.</param>
        void AutoFitColumn(int columnIndex, int firstRow, int lastRow);

        /// <summary>
        /// Auto fits the specified the specified column width.
        /// </summary>
        /// <param name="columnIndex">The index of the column to auto fit.</param>
        void AutoFitColumn(int columnIndex);

        /// <summary>
        /// Auto fits the column width form first column to last column.
        /// </summary>
        /// <param name="fistColumn">The first column number.</param>
        /// <param name="lastColumn">The last column number.</param>
        void AutoFitColumn(int fistColumn, int lastColumn);

        /// <summary>
        /// Auto fits all the column width uses.
        /// </summary>
        void AutoFitColumn();

        /// <summary>
        /// Auto fits the specified row height form first column to last column.
        /// </summary>
        /// <param name="rowIndex">The row index to auto fit.</param>
        /// <param name="firstColumn">The first column number.</param>
        /// <param name="lastColumn">The last column number.</param>
        void AutoFitRow(int rowIndex, int firstColumn, int lastColumn);

        /// <summary>
        /// Auto fits the specified row height.
        /// </summary>
        /// <param name="rowIndex">The row index to auto fit.</param>
        void AutoFitRow(int rowIndex);

        /// <summary>
        /// Auto fits the row height form first row to last row.
        /// </summary>
        /// <param name="firstRow">The first row number.</param>
        /// <param name="lastRow">The last row number.</param>
        void AutoFitRow(int firstRow, int lastRow);

        /// <summary>
        /// Auto fits all the row height uses.
        /// </summary>
        void AutoFitRow();

        /// <summary>
        /// Sets the first visible column
        /// </summary>
        void SetFirstVisibleColumn(int col);

        /// <summary>
        /// Calculate the result of  the selected continous cells value.
        /// </summary>
        /// <remarks>The result type is <see cref="System.Object"/>, if the value is number,that will return by sum. Otherwise that will return "" .</remarks>
        object CaculateSelectedValue();

        /// <summary>
        /// Before the Row of sheet is frozen,the sheet will scroll down with the mouse wheel whether up or down.But after that,the frozen Row is fixed,
        /// while the rows after the frozen row is scrolling.
        /// </summary>
        void FreezeRow(int Row);

        /// <summary>
        /// Recover the frozen screen and bring the frozen Row to the frostnone.
        /// </summary>
        void UnfreezeRow();

        /// <summary>
        /// Recover the frozen screen and bring the frozen Column to the frostnone.
        /// </summary>
        void UnfreezeColumn();

        /// <summary>
        /// Frozen specified columns
        /// </summary>
        /// <param name="column">the serial number of column </param>
        void FreezeColumn(int column);

        /// <summary>
        /// Returns the value of the cell whose index in the specified row and column.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        double GetNumber(int row, int column);

        ///<summary>
        /// Prevent modification of worksheet contents by the user.
        ///</summary>
        void Protect();

        /// <summary>
        /// Allow modification of worksheet contents by the user.
        /// </summary>
        void Unprotect();

        /// <summary>
        /// Gets the height of the row in pixel.
        /// </summary>
        /// <remarks> if the sheet have autofit rows, the height of the rows would be changed as below:
        ///<para> IWorksheet sheet = reader.LoadFromFile ("reader_normal.xlsx").Worksheets[0] as IWorksheet;</para>
        ///<para> int height = sheet.GetRowHeightPixels(0);</para>
        ///<para>Console.WriteLine("The height for the row before autofit is"+height+"!");</para>
        ///<para>sheet.AutoFitrow(0);</para>
        ///<para>Console.WriteLine("The height for the row after autofit is"+ height+"!");</para>
        ///<para>The result here is</para>
        ///<code>
        ///  The height for the row before autofit is 15
        ///  The height for the row after autofit is 30
        ///</code></remarks>
        int GetRowHeightPixels(int Row);

        /// <summary>
        /// Returns the string value of the cell whose index in the specified row and column.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        string GetText(int row, int column);

        
        /// <summary>
        /// Inserts a <see cref="System.Object"/>[,] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(object[,] arrObject, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.DateTime"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(DateTime[] arrDateTime, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.DateTime"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(DateTime[] arrDateTime, int firstRow, int firstColumn, bool IsVertical);
        /// <summary>
        /// Inserts a <see cref="System.Double"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(double[] arrDouble, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.Double"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(double[] arrDouble, int firstRow, int firstColumn, bool IsVertical);
        /// <summary>
        /// Inserts a <see cref="System.Int32"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(int[] arrInt, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.Int32"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(int[] arrInt, int firstRow, int firstColumn, bool IsVertical);
        /// <summary>
        /// Inserts a <see cref="System.Object"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(object[] arrObject, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.Object"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(object[] arrObject, int firstRow, int firstColumn, bool IsVertical);
        /// <summary>
        /// Inserts a <see cref="System.String"/>[] array in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertArray(string[] arrString, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.Data.DataColumn"/> instance in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertDataColumn(DataColumn dataColumn, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.Data.DataTable"/> instance in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertDataTable(DataTable dataTable, int firstRow, int firstColumn);
        /// <summary>
        /// Inserts a <see cref="System.Data.DataView"/> instance in the worksheet ,starting in the specified row and column.
        /// </summary>
        void InsertDataView(DataView dataView, int firstRow, int firstColumn);

        /// <summary>
        /// Determines whether the specified column is visible or not.
        /// </summary>
        bool IsColumnVisible(int columnIndex);

        /// <summary>
        /// Determines whether the specified row is visible or not.
        /// </summary>
        bool IsRowVisible(int rowIndex);

        /// <summary>
        /// Sets the width of the specified column in pixel.
        /// </summary>
        void SetColumnWidthInPixels(int columnIndex, int value);

        /// <summary>
        /// Sets the Style of cells that are in the specified column.
        /// </summary>
        void SetDefaultColumnStyle(int columnIndex, Spire.Spreadsheet.Forms.Utility.CellStyle defaultStyle);

        /// <summary>
        /// Sets the Style of cells that are in the specified row.
        /// </summary>
        void SetDefaultRowStyle(int rowIndex, Spire.Spreadsheet.Forms.Utility.CellStyle defaultStyle);

        /// <summary>
        /// Writes an formula in the specified cell.
        /// </summary>
        void SetFormula(int iRow, int iColumn, string value);

        /// <summary>
        /// Writes a <see cref="System.Double"/> value in the specified cell.
        /// </summary>
        void SetNumber(int iRow, int iColumn, double value);

        /// <summary>
        /// Writes the height of the row in pixel.
        /// </summary>
        void SetRowHeightPixels(int Row, double value);

        /// <summary>
        /// Writes a <see cref="System.String"/> value in the specified cell.
        /// </summary>
        void SetText(int iRow, int iColumn, string value);

        /// <summary>
        /// Writes a <see cref="System.Object"/> value in the specified cell.
        /// </summary>
        void SetValue(int iRow, int iColumn, object value);

        /// <summary>
        /// Sets the number of rows and columns of the sheet.
        /// </summary>
        void Resize(int rows, int cols);

        /// <summary>
        /// Sets the number of rows of the sheet.
        /// </summary>
        void SetRows(int rows);

        /// <summary>
        /// Sets the number of columns of the sheet.
        /// </summary>
        void SetColumns(int columns);

        #region Sort

        /// <summary>
        /// Initializes a new instance and sorts data in the cells related to the specified column sorting key.
        /// </summary>
        /// <param name="columnIndex">
        /// The zero-based column index by which to do the sorting.
        /// </param>
        void SortColumn(int columnIndex);

        /// <summary>
        /// Initializes a new instance and sorts data in the cells related to the specified column sorting key.
        /// </summary>
        /// <param name="columnIndex">
        /// The zero-based column index by which to do the sorting.
        /// </param>
        /// <param name="count">
        /// count of columns to sort,Ascending by default.
        /// </param>
        void SortColumns(int columnIndex, int count);

        /// <summary>
        /// Initializes a new instance and sorts data in the cells related to the specified column sorting key.
        /// </summary>
        /// <param name="columnIndex">
        /// The zero-based  column index by which to do the sorting.
        /// </param>
        /// <param name="order">
        /// The specified order to sort.
        /// </param>
        /// <param name="caseSensitive">
        /// Indicates whether the sort operation is case sensitive.
        /// </param>
        void SortColumn(int columnIndex, SortOrder order, bool caseSensitive);

        /// <summary>
        /// Initializes a new instance and sorts data in the cells related to the specified column sorting key.
        /// </summary>
        /// <param name="columnIndex">
        /// The zero-based column index by which to do the sorting.
        /// </param>
        /// <param name="count">
        /// count of columns to sort.
        /// </param>
        /// <param name="order">
        /// The specified order to sort.
        /// </param>   
        /// <param name="caseSensitive">
        /// Indicates whether the sort operation is case sensitive.
        /// </param>
        void SortColumns(int columnIndex, int count, SortOrder order, bool caseSensitive);
     
        /// <summary>
        /// Initializes a new instance and sorts data in the cells related to the specified column sorting key.
        /// </summary>
        /// <param name="columnIndexs">
        /// The zero-based column indexes by which to do the sorting.
        /// </param>
        /// <param name="orders">
        /// The specified order to sort.
        /// </param>   
        /// <param name="caseSensitive">
        /// Indicates whether the sort operation is case sensitive.
        /// </param>
        void SortColumns(int[] columnIndexs, SortOrder[] orders, bool caseSensitive);

        #endregion
    }
}
