/*
 * Undoable action that, at construction, snapshots each cell location's ᜑ, ᜈ and ᜍ values into
 * three parallel lists, and the style source's cell style and format. Undo calls the sheet's ᜂ
 * with the stored index and false, wrapped between the base's ᜂ and ᜃ calls.
 */
using System.Collections;
using Spire.Spreadsheet.Forms.Utility;

class RangeStyle : sprÅ
{
    private Worksheet2 sheet;
    private int index;
    private ArrayList cells;
    private ArrayList cellStates;
    private ArrayList cellRows;
    private ArrayList cellColumns;

    private StyleSource styleSource;
    private CellStyle cellStyle;
    private CellFormat cellFormat;

    internal ArrayList Items;

    private RangeStyle(Worksheet2 sheet, int index, ArrayList cells, StyleSource source)
    {
        this.sheet = sheet;
        this.index = index;
        this.cells = cells;

        cellStates = new ArrayList();
        cellRows = new ArrayList();
        cellColumns = new ArrayList();

        // A null cells list leaves the three lists empty; otherwise entry k of each list comes
        // from the k-th cell.
        if (this.cells != null)
        {
            foreach (CellLocation s in this.cells)
            {
                cellStates.Add(s.ᜑ());
                cellRows.Add(s.ᜈ());
                cellColumns.Add(s.ᜍ());
            }
        }

        styleSource = source;
        // With a null source, cellStyle and cellFormat stay null.
        if (source != null)
        {
            cellStyle = source.ᜄ();
            cellFormat = source.ᜈ();
        }

        base.ᜀ(sheet.ᜅ(), sheet);
    }

    /// <summary>
    /// Returns null rather than throwing for a null sheet or negative index; cells and source may
    /// be null.
    /// </summary>
    internal static RangeStyle Create(Worksheet2 sheet, int index, ArrayList cells, StyleSource source)
    {
        if (sheet == null)
            return null;

        if (index < 0)
            return null;

        return new RangeStyle(sheet, index, cells, source);
    }
    
    internal override void Undo()
    {
        ᜂ();
        sheet.ᜂ(index, false);
        ᜃ();
    }

    /// <summary>
    /// True only for the same sheet instance with both i and j equal to -1; any specific cell gives
    /// false.
    /// </summary>
    internal override bool ContainsCell(Worksheet2 sheet, int i, int j)
    {
        if (object.ReferenceEquals(this.sheet, sheet))
        {
            if (i != -1)
                return false;

            if (j != -1)
                return false;

            return true;
        }

        return false;
    }
}
