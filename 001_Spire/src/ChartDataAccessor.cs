/*
 * Wraps a PresentationReader and reads or writes cells of its worksheet entries by sheet index
 * plus either a row and column or a cell name. Each cell accessor first calls EnsureWorksheet and
 * then wraps the chosen Cell2 in a new CellRange. GetNextEmptyCell keeps a row and column cursor
 * in the "Options1" and "Options2" cells of "Sheet1" and moves it forward on each call.
 */
using System;
using Spire.Presentation.Charts;


internal class ChartDataAccessor
{
    private PresentationReader reader;

    internal ChartDataAccessor(PresentationReader workbook)
    {
        reader = workbook;
    }

    /// <summary>
    /// When sheetIndex is past the last entry, raj is called once for each missing position before
    /// indexing. For example, with a count of 1 and sheetIndex 2, raj is called 2 times.
    /// </summary>
    private WorksheetPart EnsureWorksheet(int sheetIndex)
    {
        int i;
        int j;
        if (sheetIndex > reader.Entries().__n6b86b273ff34fce19d6b804e() - 1)
        {
            i = sheetIndex - (reader.Entries().__n6b86b273ff34fce19d6b804e() - 1);
            j = 0;
            while (j < i)
            {
                (reader.Entries()).raj();
                j++;
            }
        }
        return reader.Entries()[sheetIndex];
    }

    public CellRange GetCellRange(int sheetIndex, int row, int column)
    {
        EnsureWorksheet(sheetIndex);
        return new CellRange(reader.Entries()[sheetIndex].Content()[row, column]);
    }

    public CellRange GetCellRange(int sheetIndex, string cellName)
    {
        EnsureWorksheet(sheetIndex);
        return new CellRange(reader.Entries()[sheetIndex].Content().dou(cellName));
    }

    public CellRange SetCellRange(int sheetIndex, string cellName, object value)
    {
        EnsureWorksheet(sheetIndex);
        Cell2 cell = reader.Entries()[sheetIndex].Content().dou(cellName);
        // The value goes through mta on the cell, and the same cell is returned wrapped in a
        // CellRange.
        cell.mta(value);
        return new CellRange(cell);
    }

    public CellRange SetCellRange(int sheetIndex, int row, int column, object value)
    {
        EnsureWorksheet(sheetIndex);
        Cell2 cell = reader.Entries()[sheetIndex].Content()[row, column];
        cell.mta(value);
        return new CellRange(cell);
    }

    /// <summary>
    /// Despite its name and parameter, this calls dot on the content of every worksheet from
    /// sheetIndex through the last entry.
    /// </summary>
    public void ClearRow(int sheetIndex)
    {
        for (; sheetIndex < reader.Entries().__n6b86b273ff34fce19d6b804e(); ++sheetIndex)
        {
            reader.Entries()[sheetIndex].Content().dot();
        }
    }

    internal CellRange GetNextEmptyCell()
    {
        int i;
        int j;
        WorksheetPart worksheet;
        Cell2 rowCell, columnCell;
        string sheetName;
        string header1;
        string header2;
        sheetName = "Sheet1";
        header1 = "Options1";
        header2 = "Options2";
        worksheet = reader.Entries().rai(sheetName);
        // If no worksheet has that name, the name is passed to the __n6b86b273ff34fce19d6b804e
        // overload; the later lookups then go through rai again.
        if (worksheet == null)
        {
            reader.Entries().__n6b86b273ff34fce19d6b804e(sheetName);
        }
        rowCell = reader.Entries().rai(sheetName).Content().dou(header1);
        columnCell = reader.Entries().rai(sheetName).Content().dou(header2);
        // The row is one past the stored value, or 0 when none is stored. The column is the stored
        // value, or 1 when none is stored, so a normal call moves only the row.
        if (rowCell.mte() != null)
        {
            i = rowCell.mth();
            i++;
        }
        else
        {
            i = 0;
        }
        if (columnCell.mte() != null)
        {
            j = columnCell.mth();
        }
        else
        {
            j = 1;
        }
        // The row wraps after 65535: stored values 65535 and 3 give row 0 and column 4. A column
        // past 255 throws before anything is written back.
        if (i > 65535)
        {
            i = 0;
            j++;
            if (j > 255)
            {
                throw new InvalidOperationException("Out of column boundary.");
            }
        }
        reader.Entries().rai(sheetName).Content().dou(header1).mta(i);
        reader.Entries().rai(sheetName).Content().dou(header2).mta(j);
        return new CellRange(reader.Entries().rai(sheetName).Content()[i, j]);
    }

    internal PresentationReader GetWorkbook()
    {
        return reader;
    }
}
