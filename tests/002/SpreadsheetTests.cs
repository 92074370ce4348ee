using System.Data;
using Spire.Spreadsheet.Forms;
using Xunit;

namespace Enterprise.Tests.Part2
{
    // The jobs of the spreadsheet control through its public surface: a sheet's cells, sort,
    // filter, merge, rows, sheets, undo and redo, and DataTable import and export. WinForms needs a
    // display under Mono: run with xvfb-run.
    public class SpreadsheetTests
    {
        private static Spreadsheet NewControl()
        {
            Spreadsheet control = new Spreadsheet();
            control.EnableUndo = true;
            return control;
        }

        [Fact]
        public void CellValuesAreWrittenAndReadByRowAndColumn()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            sheet.SetText(0, 0, "Pears");
            sheet.SetNumber(1, 0, 12.5);
            sheet.SetValue(2, 0, 7);

            Assert.Equal("Pears", sheet.GetText(0, 0));
            Assert.Equal(12.5, sheet.GetNumber(1, 0));
            Assert.Equal(7, sheet[2, 0].Value);
            Assert.Equal(string.Empty, sheet.GetText(5, 5));
            Assert.Equal(0d, sheet.GetNumber(5, 5));
        }

        [Fact]
        public void UndoRestoresTheOldValueAndRedoTheNewOne()
        {
            Spreadsheet control = NewControl();
            IWorksheet sheet = control.GetActiveWorksheet();
            sheet.SetText(0, 0, "old");
            sheet.SetText(0, 0, "new");

            control.Undo();
            Assert.Equal("old", sheet.GetText(0, 0));
            control.Redo();
            Assert.Equal("new", sheet.GetText(0, 0));
        }

        [Fact]
        public void UndoOfARemovedRowPutsItsCellsBack()
        {
            Spreadsheet control = NewControl();
            IWorksheet sheet = control.GetActiveWorksheet();
            sheet.SetText(0, 0, "a");
            sheet.SetText(1, 0, "b");
            sheet.SetNumber(1, 1, 4);
            sheet.SetText(2, 0, "c");

            sheet.RemoveRow(1);
            Assert.Equal("c", sheet.GetText(1, 0));

            control.Undo();
            Assert.Equal("b", sheet.GetText(1, 0));
            Assert.Equal(4d, sheet.GetNumber(1, 1));
            Assert.Equal("c", sheet.GetText(2, 0));
        }

        [Fact]
        public void SortColumnOrdersWholeRowsByThatColumnWithEmptyCellsLast()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            sheet.SetText(1, 0, "Plums");
            sheet.SetText(2, 0, "apples");
            sheet.SetText(3, 0, "Figs");
            sheet.SetNumber(1, 1, 3);
            sheet.SetNumber(2, 1, 1);
            sheet.SetNumber(3, 1, 2);

            sheet.SortColumn(0);

            Assert.Equal(new[] { "apples", "Figs", "Plums", "" }, new[] { sheet.GetText(0, 0), sheet.GetText(1, 0), sheet.GetText(2, 0), sheet.GetText(3, 0) });
            Assert.Equal(new[] { 1d, 2d, 3d }, new[] { sheet.GetNumber(0, 1), sheet.GetNumber(1, 1), sheet.GetNumber(2, 1) });
        }

        [Fact]
        public void RowFilterHidesOnlyTheRowsOfItsRangeThatFailAndRemovingItShowsThemAgain()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            for (int row = 0; row < 5; row++)
            {
                sheet.SetNumber(row, 0, row);
            }

            sheet.CreateRowFilter(1, 3, "");
            Assert.True(sheet.IsRowVisible(2));

            sheet.CreateRowFilter(1, 3, "1>2");
            Assert.True(sheet.IsRowVisible(0));
            Assert.False(sheet.IsRowVisible(1));
            Assert.False(sheet.IsRowVisible(3));
            Assert.True(sheet.IsRowVisible(4));

            sheet.RemoveRowFilter();
            Assert.True(sheet.IsRowVisible(1));
            Assert.True(sheet.IsRowVisible(3));
        }

        [Fact]
        public void InsertAndRemoveRowMoveTheCellsBelow()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            sheet.SetText(0, 0, "a");
            sheet.SetText(1, 0, "b");

            sheet.InsertRow(1);
            Assert.Equal("a", sheet.GetText(0, 0));
            Assert.Equal(string.Empty, sheet.GetText(1, 0));
            Assert.Equal("b", sheet.GetText(2, 0));

            sheet.RemoveRow(0);
            Assert.Equal("b", sheet.GetText(1, 0));
        }

        [Fact]
        public void MergeAndUnmergeCountTheMergedAreas()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            CellRangeInfo range = new CellRangeInfo(0, 0, 1, 2);
            sheet.Merge(range);
            Assert.Equal(1, sheet.MergeRangesCount);

            sheet.Unmerge(range);
            Assert.Equal(0, sheet.MergeRangesCount);
        }

        [Fact]
        public void MergeTouchingAChainOfMergesStoresOneArea()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            sheet.Merge(new CellRangeInfo(0, 1, 1, 2));
            sheet.Merge(new CellRangeInfo(1, 0, 2, 0));

            sheet.Merge(new CellRangeInfo(0, 0, 0, 1));
            Assert.Equal(1, sheet.MergeRangesCount);
        }

        [Fact]
        public void CopyToPutsTheCellsOfEveryRowIntoTheArray()
        {
            IWorksheet sheet = NewControl().GetActiveWorksheet();
            sheet.SetText(0, 0, "a");
            sheet.SetText(1, 0, "b");
            sheet.SetText(1, 1, "c");

            object[] cells = new object[sheet.Cells.Count];
            sheet.Cells.CopyTo(cells, 0);
            Assert.Equal(3, cells.Length);
            Assert.DoesNotContain(null, cells);
        }

        private class KeyedSpreadsheet : Spreadsheet
        {
            public void Press(System.Windows.Forms.Keys keys)
            {
                System.Windows.Forms.Message message = new System.Windows.Forms.Message();
                ProcessCmdKey(ref message, keys);
            }
        }

        [Fact]
        public void ShiftEndWithoutASelectedRangeSelectsToTheRowEnd()
        {
            KeyedSpreadsheet control = new KeyedSpreadsheet();
            IWorksheet sheet = control.GetActiveWorksheet();
            sheet.ClearSelection();
            Assert.Null(sheet.GetSelectedRange());

            control.Press(System.Windows.Forms.Keys.End | System.Windows.Forms.Keys.Shift);
            CellRangeInfo range = sheet.GetSelectedRange();
            Assert.NotNull(range);
            Assert.Equal(0, range.Left);
            Assert.True(range.Right > 0);
        }

        [Fact]
        public void AddedSheetsCanBeSwitchedTo()
        {
            Spreadsheet control = NewControl();
            control.GetActiveWorksheet().SetText(0, 0, "first");
            control.AddWorksheet();
            Assert.Equal(2, control.Worksheets.Count);

            control.ActiveSheetIndex = 1;
            Assert.Equal(string.Empty, control.GetActiveWorksheet().GetText(0, 0));
            control.ActiveSheetIndex = 0;
            Assert.Equal("first", control.GetActiveWorksheet().GetText(0, 0));
        }

        [Fact]
        public void DataTableImportAndExportKeepTheValuesAndColumnNames()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Fruit", typeof(string));
            table.Columns.Add("Amount", typeof(double));
            table.Rows.Add("Pears", 12d);
            table.Rows.Add("Figs", 7d);
            IWorksheet sheet = NewControl().GetActiveWorksheet();

            int rows = sheet.ImportDataTable(table, true, 0, 0);
            Assert.Equal(3, rows);
            Assert.Equal("Fruit", sheet.GetText(0, 0));
            Assert.Equal(7d, sheet.GetNumber(2, 1));

            DataTable exported = sheet.ExportDataTable(0, 0, 2, 1, true);
            Assert.Equal(new[] { "Fruit", "Amount" }, new[] { exported.Columns[0].ColumnName, exported.Columns[1].ColumnName });
            Assert.Equal(2, exported.Rows.Count);
            Assert.Equal("Pears", exported.Rows[0][0]);
            Assert.Equal(7d, exported.Rows[1][1]);
        }
    }
}
