/*
 * Wraps a jagged array of Cell rows as an array-kind cache value, giving element reads, a GridView
 * accessor, text rendering and equality against other cells. Rows may be null, and reads past the
 * end of a row or of the grid return a default cell instead of a stored one. Rendering and
 * equality both walk the rows in order.
 */
using System.Text;

internal partial class Grid : CacheBase
{
    public Grid(Cell[][] cells)
    {
        alvc = cells;
    }

    public Cell[][] Cells()
    {
        return alvc;
    }

    public override ResultCode GetKind()
    {
        return ResultCode.Array;
    }

    public override object GetCellsAsObject()
    {
        return alvc;
    }

    public override FlagSet GetFlags(Context context)
    {
        return FlagSet.puv;
    }

    public override byte __n5feceb66ffc86f38d952786c()
    {
        return 32;
    }

    public override Cell __nef2d127de37b942baad06145(Context context)
    {
        return alvc[0][0];
    }

    public override Accessor __n5feceb66ffc86f38d952786c(Context context, FlagSet flags)
    {
        return new GridView(alvc);
    }

    public override Cell __n5feceb66ffc86f38d952786c(int row, int column, Context context)
    {
        // Falls back to CellDefaults.vyl when the row is past the end, the row is null, or the
        // column is past its end; with two rows, row 2 gets the default.
        if (row < alvc.Length && alvc[row] != null && column < alvc[row].Length)
            return alvc[row][column];
        return CellDefaults.vyl;
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, Context context)
    {
        builder.Append('{');
        if (alvc != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            // In the vgm mode the separators become '|' between rows and ';' between columns.
            if (context != null && context.ahgl() == ModeKind.vgm)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            foreach (Cell[] row in alvc)
            {
                if (row != null)
                {
                    foreach (Cell cell in row)
                    {
                        if (cell != null)
                            cell.__ne7f6c011776e8db7cd330b54(builder, context);
                        // A null cell still gets a separator, so later cells keep their column
                        // position.
                        builder.Append(columnSeparator);
                    }
                    // Drops the trailing column separator, so a row of a and b renders as "a,b".
                    builder.Length = builder.Length - 1;
                }
                builder.Append(rowSeparator);
            }
            // Drops the last row separator, giving {a,b;c,d} for two rows.
            builder.Length = builder.Length - 1;
        }
        builder.Append('}');
    }

    public override bool __n5feceb66ffc86f38d952786c(Cell other)
    {
        if (other.__n2c624232cdd221771294dfbb() != ResultCode.Array)
            return false;
        var grid = (Grid)(object)other;
        // A null or empty grid equals only another null or empty grid.
        if (alvc == null || alvc.Length < 1)
            return grid.alvc == null || grid.alvc.Length <= 0;
        if (grid.alvc == null || grid.alvc.Length < 1 || alvc.Length != grid.alvc.Length)
            return false;
        // Rows are compared in order with CellComparer.ypv, and the first unequal pair ends the
        // check.
        for (var index = 0; index < alvc.Length; index++)
            if (!CellComparer.ypv(alvc[index], grid.alvc[index]))
                return false;
        return true;
    }
}
