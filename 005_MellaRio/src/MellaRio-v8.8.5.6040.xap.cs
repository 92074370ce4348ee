/*
 * Turns web grid styling into spreadsheet cell styles, picks a per-instance temporary folder path,
 * and fills fixed-size binary records for a workbook. Each record class sets its type and length
 * in its constructor and then writes values into its own Data buffer at fixed byte offsets. Later
 * setters change the same bytes, so the last call wins. GridViewStyleConverter chains its methods:
 * BuildCellStyle calls ApplyFontInfo, which calls ConvertUnitToPoints to size the font.
 */
using System;
using System.Drawing;
using System.Web.UI.WebControls;

internal class GridViewStyleConverter
{
    /// <summary>
    /// Makes a new style from the table's book, copies the grid's font, fore color and back color
    /// into it, and marks it modified so the change is kept.
    /// </summary>
    internal static CellStyle2 BuildCellStyle(RecordTable3 table, GridView gridView, int dpi)
    {
        CellStyle2 Result = table.Book().InnerBook().CreateStyle();
        GridViewStyleConverter.ApplyFontInfo(Result.Font(), gridView.Font, dpi);
        Result.SetForeColor(gridView.ForeColor);
        Result.SetBackColor(gridView.BackColor);
        Result.SetModified(true);
        return Result;
    }

    /// <summary>
    /// Returns points, or -1 when the size can't be converted (empty, Em, Ex or an unmatched type).
    /// For example, 96 px at 96 dpi gives 72 pt and 10 mm gives about 28.35 pt. A percentage
    /// multiplies reference by the unit's value as given.
    /// </summary>
    internal static double ConvertUnitToPoints(double reference, Unit unit, int dpi)
    {
        if (unit.IsEmpty)
        {
            return -1;
        }
        switch (unit.Type)
        {
            case UnitType.Pixel:
                return unit.Value * 72 / dpi;
            case UnitType.Point:
                return unit.Value;
            case UnitType.Pica:
                return unit.Value * 12;
            case UnitType.Inch:
                return unit.Value * 72;
            case UnitType.Mm:
                return unit.Value * 72 / 25.4;
            case UnitType.Cm:
                return unit.Value * 72 / 2.54;
            case UnitType.Percentage:
                return reference * unit.Value;
            case UnitType.Em:
            case UnitType.Ex:
                return -1;
        }
        return -1;
    }

    /// <summary>
    /// Copies the name, bold, italic and strikeout flags as they are. The underline is set only
    /// when it is on, so an underline already on the target stays on.
    /// </summary>
    internal static void ApplyFontInfo(FontInfo4 font, FontInfo fontInfo, int dpi)
    {
        font.SetName(fontInfo.Name);
        // The reference is 0, so a percentage size converts to 0. That value fails the check below
        // and, like -1, leaves the font size unchanged.
        double Result = 0;
        FontUnit size = fontInfo.Size;
        double fontSize = GridViewStyleConverter.ConvertUnitToPoints(Result, size.Unit, dpi);
        if (fontSize > 0)
        {
            // Rounds half up to whole points: 13 px at 96 dpi is 9.75 pt, which becomes 10.
            font.SetSize((int)(fontSize + 0.5));
        }
        font.SetBold(fontInfo.Bold);
        font.SetItalic(fontInfo.Italic);
        font.SetStrikeout(fontInfo.Strikeout);
        if (fontInfo.Underline)
        {
            font.SetUnderline(ColorKind.Single);
        }
    }
}

internal class FolderPathResolver
{
    /// <summary>
    /// Built from the same context the constructor receives.
    /// </summary>
    internal CodeLengthTable Context;
    /// <summary>
    /// Stays null when the context has no temp folder or the folder has no path.
    /// </summary>
    internal string FolderPath;

    public FolderPathResolver(WorkbookContext3 context)
    {
        int blockLen = 18;
        this.Context = new CodeLengthTable(context);
        if (context.TempFolder() != null)
        {
            BaseField folder = context.TempFolder();
            if (folder.GetPath() != null)
            {
                this.FolderPath = folder.GetPath();
                // Adds a '/' only when the path doesn't already end in '/' or '\', so the
                // separator is never doubled.
                char last = this.FolderPath[this.FolderPath.Length - 1];
                if (last != '/' && last != '\\')
                {
                    this.FolderPath = this.FolderPath + '/';
                }
                // A new GUID is appended on every construction, so two resolvers never share a
                // folder path.
                this.FolderPath = this.FolderPath + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", blockLen) + System.Guid.NewGuid().ToString();
            }
        }
    }
}

internal class PaddingRecord : PacketBase
{
    internal PaddingRecord()
    {
        // Four-byte body, left all zeros.
        base.SetRecordType(89);
        base.SetLength(4);
        this.Data = new byte[4];
    }
}

internal class WindowSettingsRecord : PacketBase
{
    internal WindowSettingsRecord(Workbook2 workbook)
    {
        base.SetRecordType(61);
        base.SetLength(18);
        this.Data = new byte[18];
        EvaluationContext ser = workbook.InnerBook().WindowInfo();
        // The window position and size take bytes 0 to 7 as 16-bit values in the machine's byte
        // order. The values are cast to ushort, so any value outside 0 to 65535 wraps.
        Array.Copy(BitConverter.GetBytes((ushort)ser.Left()), 0, this.Data, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)ser.Top()), 0, this.Data, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)ser.Width()), 0, this.Data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)ser.Height()), 0, this.Data, 6, 2);
        this.Data[14] = 1;
        this.Data[16] = 88;
        this.Data[17] = 2;
        Array.Copy(BitConverter.GetBytes((ushort)workbook.ActiveSheetIndex()), 0, this.Data, 10, 2);
        Array.Copy(BitConverter.GetBytes((ushort)workbook.FirstVisibleTab()), 0, this.Data, 12, 2);
        Array.Copy(BitConverter.GetBytes((ushort)ser.TabRatio()), 0, this.Data, 16, 2);
        // Byte 8 holds the flags: 1 hidden, 2 minimized, 8 horizontal scroll bar, 16 vertical
        // scroll bar, 32 sheet tabs.
        if (ser.IsHidden())
        {
            this.Data[8] |= 1;
        }
        if (ser.IsMinimized())
        {
            this.Data[8] |= 2;
        }
        if (ser.ShowHorizontalScrollBar())
        {
            this.Data[8] |= 8;
        }
        if (ser.ShowVerticalScrollBar())
        {
            this.Data[8] |= 16;
        }
        if (ser.ShowSheetTabs())
        {
            this.Data[8] |= 32;
        }
    }

    internal void SetFirstVisibleRow(ushort value)
    {
        // Writes bytes 10 and 11, the same bytes the constructor filled with the active sheet
        // index.
        Array.Copy(BitConverter.GetBytes(value), 0, this.Data, 10, 2);
    }

    internal void SetHorizontalScrollVisible(bool visible)
    {
        if (visible)
        {
            this.Data[8] |= 8;
            return;
        }
        // The mask 247 clears only the 8 bit and keeps the other flags; the masks 239 and 223
        // below do the same for 16 and 32.
        this.Data[8] &= 247;
    }

    internal void SetVerticalScrollVisible(bool visible)
    {
        if (visible)
        {
            this.Data[8] |= 16;
            return;
        }
        this.Data[8] &= 239;
    }

    internal void SetActiveTab(bool showTabs, int tabIndex)
    {
        if (showTabs)
        {
            this.Data[8] |= 32;
        }
        else
        {
            this.Data[8] &= 223;
        }
        // Only the low two bytes of the int are copied, into the same slot the constructor used
        // for the first visible tab.
        Array.Copy(BitConverter.GetBytes(tabIndex), 0, this.Data, 12, 2);
    }
}

internal class FontRecord4 : PacketBase
{
    internal FontRecord4(BlockKind3 kind)
    {
        base.SetRecordType(4126);
        this.Kind = kind;
        base.SetLength(30);
        this.Data = new byte[30];
        // Defaults that WriteProperties may overwrite. Bytes 26 and 27 are replaced when a usable
        // font color exists, and bytes 0, 2 and 3 are replaced by the mappings below.
        this.Data[26] = 77;
        this.Data[24] = 35;
        this.Data[0] = 1;
        this.Data[2] = 1;
        this.Data[3] = 1;
    }

    internal void WriteProperties(CellFormatSource source)
    {
        // Tick marks map None 0, Inside 1, Outside 2, Cross 3. A value that matches no case leaves
        // the constructor default in place.
        switch (source.MajorTickMark())
        {
            case FillMode.Cross:
                this.Data[0] = 3;
                break;
            case FillMode.Inside:
                this.Data[0] = 1;
                break;
            case FillMode.None:
                this.Data[0] = 0;
                break;
            case FillMode.Outside:
                this.Data[0] = 2;
                break;
        }
        switch (source.MinorTickMark())
        {
            case FillMode.Cross:
                this.Data[1] = 3;
                break;
            case FillMode.Inside:
                this.Data[1] = 1;
                break;
            case FillMode.None:
                this.Data[1] = 0;
                break;
            case FillMode.Outside:
                this.Data[1] = 2;
                break;
        }
        switch (source.TickLabelPosition())
        {
            case PaperSizeKind.High:
                this.Data[2] = 2;
                break;
            case PaperSizeKind.Low:
                this.Data[2] = 1;
                break;
            case PaperSizeKind.NextToAxis:
                this.Data[2] = 3;
                break;
            case PaperSizeKind.None:
                this.Data[2] = 0;
                break;
        }
        ViewState view = source.GetViewState();
        // Without a view state only the tick bytes are written, and the color, angle and direction
        // bytes keep their defaults.
        if (view == null)
        {
            return;
        }
        FontInfo4 font = view.ResolveRecords();
        // The color is written only when the color index is non-negative, is not 32767 or 32759,
        // and the color is not empty. It then sets byte 3 to 1, stores RGB in bytes 4 to 6 and
        // clears bit 0 of byte 24.
        if (font != null && font.GetColorIndex() >= 0 && font.GetColorIndex() != 32767 && font.GetColorIndex() != 32759 && !ColorHelper.IsEmpty(font.GetColor()))
        {
            Array.Copy(BitConverter.GetBytes((ushort)font.GetColorIndex()), 0, this.Data, 26, 2);
            this.Data[3] = 1;
            Color fontColor = font.GetColor();
            this.Data[4] = fontColor.R;
            fontColor = font.GetColor();
            this.Data[5] = fontColor.G;
            fontColor = font.GetColor();
            this.Data[6] = fontColor.B;
            this.Data[24] &= 254;
        }
        // Angles from -90 to 90 and the value 255 are stored in byte 28. Negatives become 90 minus
        // the angle, so -45 is stored as 135. Any other angle leaves byte 28 unchanged.
        if ((view.CurrentAngle >= -90 && view.CurrentAngle <= 90) || view.CurrentAngle == 255)
        {
            if (view.CurrentAngle >= 0)
            {
                this.Data[28] = (byte)view.CurrentAngle;
            }
            else
            {
                this.Data[28] = (byte)(90 - view.CurrentAngle);
            }
        }
        int angle = view.CurrentAngle;
        if (angle > 0)
        {
            // Angle 90 sets the 8 bit of byte 24, 255 sets the 4 bit, and -90 sets both. Every
            // other angle clears both bits. The 32 bit is cleared in all cases except an angle of
            // 0 whose angle is marked unset.
            if (angle == 90)
            {
                this.Data[24] |= 8;
                this.Data[24] &= 223;
            }
            else if (angle == 255)
            {
                this.Data[24] |= 4;
                this.Data[24] &= 223;
            }
            else
            {
                this.Data[24] &= 243;
                this.Data[24] &= 223;
            }
        }
        else if (angle == -90)
        {
            this.Data[24] |= 12;
            this.Data[24] &= 223;
        }
        else if (angle == 0)
        {
            this.Data[24] &= 243;
            if (!view.IsAngleUnset)
            {
                this.Data[24] &= 223;
            }
        }
        else
        {
            this.Data[24] &= 243;
            this.Data[24] &= 223;
        }
        switch (view.Palette)
        {
            case ProtectionKind.LeftToRight:
                // OR only adds a bit, so a direction bit is never cleared here.
                this.Data[25] |= 64;
                break;
            case ProtectionKind.RightToLeft:
                this.Data[25] |= 128;
                break;
        }
        switch (view.Formatting)
        {
            case BorderKind.Opaque:
                // This runs after the color step, so an opaque setting replaces the 1 that step
                // may have put in byte 3 with 2.
                this.Data[24] &= 253;
                this.Data[3] = 2;
                break;
            case BorderKind.Transparent:
                this.Data[24] &= 253;
                this.Data[3] = 1;
                break;
        }
    }
}
