/*
 * Base for an undoable sheet edit. Subclasses supply Undo, Redo and a cell test. The base
 * remembers the spreadsheet and worksheet the edit belongs to, and the column and row at the
 * current offset when it was attached, so the sheet and view can be brought back before the edit
 * is replayed.
 */
using Spire.Spreadsheet.Forms;

#pragma warning disable CS0108

internal abstract class SheetActionBase
{
    /// <summary>
    /// -1 marks a position that was never captured. SyncActiveSheet restores only values above
    /// zero, so a captured 0 is not restored either.
    /// </summary>
    private int horizontalPosition = -1;
    private int verticalPosition = -1;
    private Spire.Spreadsheet.Forms.Spreadsheet spreadsheet;
    private Worksheet2 worksheet;
    /// <summary>
    /// Stamped by UndoHistory while changes are marked; UndoAll and RedoAll replay consecutive
    /// actions that share a non-zero value together.
    /// </summary>
    internal uint revision;

    internal abstract void Undo();

    internal abstract void Redo();

    internal abstract bool AffectsCell(Worksheet2 sheet, int row, int column);

    internal void Attach(Spire.Spreadsheet.Forms.Spreadsheet owner, Worksheet2 sheet)
    {
        spreadsheet = owner;
        worksheet = sheet;
        if (spreadsheet != null)
        {
            horizontalPosition = sheet.ComputeColumnAtOffset();
            verticalPosition = sheet.ComputeRowAtOffset();
        }
    }

    /// <summary>
    /// Makes the action's worksheet active when another sheet is showing. If the worksheet is no
    /// longer in the list, the active sheet stays as it is. The view then moves only along axes
    /// whose captured position differs from the current one.
    /// </summary>
    internal void SyncActiveSheet()
    {
        if (worksheet != null && spreadsheet != null)
        {
            int activeIndex = spreadsheet.ActiveSheetIndex;
            Worksheet2 activeSheet = spreadsheet.Worksheets[activeIndex] as Worksheet2;
            if (!object.ReferenceEquals(activeSheet, worksheet))
            {
                int index = IndexOfSheet(worksheet);
                if (index != -1)
                {
                    spreadsheet.ActiveSheetIndex = index;
                }
            }
        }
        if (spreadsheet == null)
        {
            return;
        }
        if (horizontalPosition > 0 && horizontalPosition != worksheet.ComputeColumnAtOffset())
        {
            spreadsheet.SetHorizontalPosition(horizontalPosition);
        }
        if (verticalPosition > 0 && verticalPosition != worksheet.ComputeRowAtOffset())
        {
            spreadsheet.SetVerticalPosition(verticalPosition);
        }
    }

    internal void RefreshSheet()
    {
        if (spreadsheet != null)
        {
            spreadsheet.Refresh();
        }
    }

    /// <summary>
    /// Matches by reference, not by equality, and returns -1 when the sheet is not in the
    /// collection.
    /// </summary>
    private int IndexOfSheet(Worksheet2 sheet)
    {
        for (int index = 0; index < spreadsheet.Worksheets.Count; index++)
        {
            Worksheet2 item = spreadsheet.Worksheets[index] as Worksheet2;
            if (object.ReferenceEquals(sheet, item))
            {
                return index;
            }
        }
        return -1;
    }
}
