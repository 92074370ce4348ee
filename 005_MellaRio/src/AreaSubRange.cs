/// <summary>
/// Reads cell values from a rectangular area that may span several sheets, and splits it into
/// one-column or one-row sub-ranges. The constructor takes the bounds from an AreaBuilder. When the
/// area covers more than one sheet, the sheets' columns are treated as if placed side by side, so a
/// column index past the first sheet's width lands on a later sheet. GetItem and GetColumnRange
/// both use this flattened column numbering.
/// </summary>
internal class AreaSubRange : AreaTokenBase
{
    private int firstColumn;
    private int firstRow;
    private int columnCount;
    private EvalContext context;
    private CellCoordinate area;
    private int cellCount;
    private int rowCount;

    public AreaSubRange(EvalContext context, AreaBuilder builder)
    {
        this.context = context;
        firstColumn = builder.GetFirstColumn();
        firstRow = builder.GetFirstRow();
        columnCount = builder.GetLastColumn() - firstColumn + 1;
        rowCount = builder.GetLastRow() - firstRow + 1;
        area = builder.GetCoordinate();
        if (area.FirstSheet < area.LastSheet)
        {
            // The stored count is the number of flattened columns across all sheets. For example,
            // 3 columns over sheets 2 to 4 give 3 * 3 = 9.
            cellCount = columnCount * (area.LastSheet - area.FirstSheet + 1);
            return;
        }
        cellCount = columnCount;
    }

    public override TokenKind GetKind()
    {
        return TokenKind.Area;
    }

    public override ArrayItem GetItem(int column, int row)
    {
        int sheet;
        // A single flattened column is broadcast: any requested column reads it. Likewise, a
        // single row is broadcast for any requested row.
        if (cellCount == 1)
        {
            column = 0;
        }
        if (rowCount == 1)
        {
            row = 0;
        }
        if (column >= columnCount)
        {
            // For example, with columnCount 3 and FirstSheet 2, column 7 maps to sheet 2 + 7 / 3 =
            // 4 and column 7 % 3 = 1.
            sheet = area.FirstSheet + column / columnCount;
            column %= columnCount;
        }
        else
        {
            sheet = area.FirstSheet;
        }
        return ArrayComparer.CreateItem(RefUtil.GetCellValue(context.GetWorkbook(), (int)area.BookIndex, sheet, firstColumn + column, firstRow + row), context);
    }

    public override AreaSubset GetColumnRange(int index)
    {
        CellCoordinate coordinate;
        if (cellCount == 1)
        {
            return this;
        }
        // A multi-sheet area is narrowed to the one sheet that holds the flattened column, so the
        // returned range covers a single sheet.
        if (cellCount > columnCount)
        {
            ushort sheet = (ushort)(area.FirstSheet + index / columnCount);
            coordinate = new CellCoordinate(area.BookIndex, sheet, sheet);
            index %= columnCount;
        }
        else
        {
            coordinate = area;
        }
        int column = firstColumn + index;
        return new AreaSubRange(context, new AreaBuilder(coordinate, column, firstRow, column, firstRow + rowCount - 1));
    }

    public override AreaSubset GetRowRange(int index)
    {
        if (rowCount == 1)
        {
            return this;
        }
        int row = firstRow + index;
        // Unlike the column case, this keeps the full sheet span of the area.
        return new AreaSubRange(context, new AreaBuilder(area, firstColumn, row, firstColumn + columnCount - 1, row));
    }
}
