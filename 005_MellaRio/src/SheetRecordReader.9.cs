internal partial class SheetRecordReader
{
    /// <summary>
    /// Picks one write routine from the drawing's integer kind, and writes nothing when no cell
    /// record can be resolved.
    /// </summary>
    private void Parse(DrawingObject drawing)
    {
        CellRecord3 cell = drawing.GetGroup();
        // The fallback through aksa(0) is tried only when agmo.rpe().Count is exactly 1; with any
        // other count, a missing group leaves cell null and the method returns.
        if (cell == null && agmo.rpe().Count == 1)
        {
            cell = agmo.rpe().aksa(0).auja();
        }
        if (cell == null)
        {
            return;
        }

        RecordKind kind = drawing.ObjectKind();
        int kindValue = (int)kind;
        // Kinds above 45 are handled here: only 58 and 63 write, and any other large value is
        // ignored.
        if (kindValue > 45)
        {
            if (kindValue == 58)
            {
                WriteCellLock(drawing);
            }
            else if (kindValue == 63)
            {
                // Only kind 63 also receives the resolved cell.
                this.WriteCellDetail(drawing, cell);
            }
            return;
        }

        switch (kindValue)
        {
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                WriteCellFormat(drawing);
                return;
            case 12:
                WriteCellFlag(drawing);
                return;
            case 35:
            case 44:
            case 45:
                WriteCellStyle(drawing);
                return;
            case 40:
            case 41:
            case 42:
                WriteCellValue(drawing);
                return;
            // Unlisted kinds, for example 13, 21 to 34 or 36 to 39, write nothing.
            default:
                return;
        }
    }
}
