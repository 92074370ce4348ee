/*
 * Decodes fixed-layout binary chart records into settings on a CellKey, on the shared context, or
 * on a legend or shape-properties object. Nearly every method first calls ReadRecord, then reads
 * bit flags and little-endian integers or doubles at fixed offsets of the shared afls buffer. The
 * type records (line, area, bar, pie, radar, surface, scatter) each set a chart type, and
 * WriteFormatRecord then upgrades that type to its 3D form, so it must run after them.
 * ReadCellRecord walks a run of records by id, counting nested begin and end records until the run
 * closes, and then applies what it collected to the legend.
 */
using System;
using System.IO;

internal partial class RecordParser2
{
    private void WriteHeaderFlags(CellKey cell)
    {
        // Bit 0 of the first byte picks the shaded surface; when it is clear the chart is stored
        // as a wireframe surface. Bit 1 is the shadow flag.
        ReadRecord();
        if ((afls[0] & 1) == 0)
        {
            cell.SetChartType(RecordKind2.SurfaceWireframe);
        }
        else
        {
            cell.SetChartType(RecordKind2.Surface);
        }
        cell.SetHasShadow((afls[0] & 2) != 0);
    }

    private void WriteSimpleFlags(CellKey cell)
    {
        ReadRecord();
        // Only bit 0 is read for labels, and the type is always RadarFilled, whatever the other
        // bits hold.
        cell.SetHasRadarLabels((afls[0] & 1) != 0);
        cell.SetChartType(RecordKind2.RadarFilled);
    }

    private void WriteFlagPair(CellKey cell)
    {
        ReadRecord();
        cell.SetHasRadarLabels((afls[0] & 1) != 0);
        cell.SetHasShadow((afls[0] & 2) != 0);
        cell.SetChartType(RecordKind2.Radar);
    }

    private void WriteTriFlags(CellKey cell)
    {
        ReadRecord();
        // The percent bit counts only when the stacked bit is set, so flags 0x02 still give a
        // plain Line.
        bool stacked = (afls[0] & 1) != 0;
        bool percent = (afls[0] & 2) != 0;
        cell.SetHasShadow((afls[0] & 4) != 0);
        if (!stacked)
        {
            cell.SetChartType(RecordKind2.Line);
        }
        else if (!percent)
        {
            cell.SetChartType(RecordKind2.LineStacked);
        }
        else
        {
            cell.SetChartType(RecordKind2.LineStacked100);
        }
    }

    private void ProcessRecordStream(CellKey cell)
    {
        ReadRecord();
        BorderInfo border = null;
        // Values 0 to 2 also switch on the matching line flag before fetching its border; 3
        // fetches the wall border without setting any flag.
        switch (afls[0])
        {
            case 0:
                cell.SetHasAxisLine(true);
                border = cell.GetAxisLine();
                break;
            case 1:
                cell.SetHasMajorGridLines(true);
                border = cell.GetMajorGridLines();
                break;
            case 2:
                cell.SetHasMinorGridLines(true);
                border = cell.GetMinorGridLines();
                break;
            case 3:
                border = cell.GetWallBorder();
                break;
        }
        // Any other selector leaves border null, and the method returns without reading the record
        // that would follow.
        if (border == null)
        {
            return;
        }
        // The next record id must be 4103, whose body is read into the chosen border; any other id
        // throws an IOException with an empty message.
        aflr = reader.ReadUInt16(aflp);
        if (aflr != 4103)
        {
            throw new IOException("");
        }
        ReadFontFormat(border);
    }

    private void WriteCellHeader(CellKey cell)
    {
        ReadRecord();
        bool bubbles = (afls[4] & 1) != 0;
        // With bit 0 of byte 4 clear the chart is a marker scatter and the shadow, bubble and
        // scale fields are ignored.
        if (!bubbles)
        {
            cell.SetChartType(RecordKind2.ScatterMarkers);
            return;
        }
        cell.SetHasShadow((afls[4] & 4) != 0);
        cell.SetShowNegativeBubbles((afls[4] & 2) != 0);
        cell.SetChartType(RecordKind2.Bubble);
        cell.SetBubbleScale(BitConverter.ToUInt16(afls, 0));
        // Byte 2 selects how bubble size is measured; values other than 1 and 2 leave the size
        // kind unchanged.
        switch (afls[2])
        {
            case 1:
                cell.SetBubbleSizeKind(FlagKind2.Area);
                break;
            case 2:
                cell.SetBubbleSizeKind(FlagKind2.Width);
                break;
        }
    }

    private void WriteNumberCell(CellKey cell)
    {
        ReadRecord();
        // A zero first byte returns before any field is set. Values other than 0, 1 and 2 fall
        // through and set the split and size fields without changing the chart type.
        switch (afls[0])
        {
            case 0:
                return;
            case 1:
                cell.SetChartType(RecordKind2.PieOfPie);
                break;
            case 2:
                cell.SetChartType(RecordKind2.BarOfPie);
                break;
        }
        // The split fields are read only when byte 1 is not 1. Each split type keeps its value at
        // its own offset: a 16-bit value at 4 or 6, or a double at 12.
        if (afls[1] != 1)
        {
            switch (afls[2])
            {
                case 0:
                    cell.SetSplitType(CellMode.Position);
                    cell.SetSplitValue(BitConverter.ToInt16(afls, 4));
                    break;
                case 1:
                    cell.SetSplitType(CellMode.Percent);
                    cell.SetSplitValue(BitConverter.ToInt16(afls, 6));
                    break;
                case 2:
                    cell.SetSplitType(CellMode.Value);
                    cell.SetSplitValue(BitConverter.ToDouble(afls, 12));
                    break;
                case 3:
                    cell.SetSplitType(CellMode.Custom);
                    cell.SetSplitFlag(false);
                    break;
            }
        }
        // These fields are set for both pie variants, whether or not the split block was read.
        cell.SetSecondPlotSize(BitConverter.ToUInt16(afls, 8));
        cell.SetGapWidth(BitConverter.ToUInt16(afls, 10));
        cell.SetHasShadow((afls[20] & 1) != 0);
    }

    private void WriteRowHeader(CellKey cell)
    {
        ReadRecord();
        cell.SetFirstSliceAngle(BitConverter.ToUInt16(afls, 0));
        cell.SetDoughnutHoleSize(BitConverter.ToUInt16(afls, 2));
        cell.SetHasShadow((afls[4] & 1) != 0);
        cell.SetShowLeaderLines((afls[4] & 2) != 0);
        // The hole size decides the type, so a stored size of 0 gives Pie and a size of 50 gives
        // Doughnut.
        if (cell.GetDoughnutHoleSize() == 0)
        {
            cell.SetChartType(RecordKind2.Pie);
            return;
        }
        cell.SetChartType(RecordKind2.Doughnut);
    }

    private void WriteFormulaFlags(CellKey cell)
    {
        ReadRecord();
        bool stacked = (afls[0] & 1) != 0;
        bool percent = (afls[0] & 2) != 0;
        cell.SetHasShadow((afls[0] & 4) != 0);
        // Area is the default, kept when the stacked bit is clear; the percent bit is only
        // consulted for stacked charts.
        RecordKind2 kind = RecordKind2.Area;
        if (stacked)
        {
            if (!percent)
            {
                kind = RecordKind2.AreaStacked;
            }
            else
            {
                kind = RecordKind2.AreaStacked100;
            }
        }
        cell.SetChartType(kind);
    }

    private void SkipPadding(CellKey cell)
    {
        reader.Skip(12);
    }

    private void WriteFormatRecord(CellKey cell)
    {
        ReadRecord();
        // Six signed 16-bit values sit at offsets 0 through 10, followed by a flag byte at offset
        // 12.
        context.SetRowHeightValue(BitConverter.ToInt16(afls, 0));
        context.SetElevation(BitConverter.ToInt16(afls, 2));
        context.SetScale(BitConverter.ToInt16(afls, 4));
        context.SetZoomLevel(BitConverter.ToInt16(afls, 6));
        context.SetDepthPercent(BitConverter.ToInt16(afls, 8));
        context.SetDefaultWidth(BitConverter.ToInt16(afls, 10));
        context.SetAutoScaling((afls[12] & 4) != 0);
        context.SetWalls2D((afls[12] & 32) != 0);
        // This flag is inverted: a clear bit 0 means right-angle axes.
        context.SetRightAngleAxes((afls[12] & 1) == 0);
        // The clustered bit only affects Column, which becomes Column3DClustered instead of
        // Column3D.
        bool clustered = (afls[12] & 2) != 0;
        // Maps the 2D type set by an earlier type record to its 3D counterpart; types not listed
        // keep their current value.
        switch (cell.GetChartType())
        {
            case RecordKind2.Line:
                cell.SetChartType(RecordKind2.Line3D);
                break;
            case RecordKind2.LineStacked:
                cell.SetChartType(RecordKind2.Line3DStacked);
                break;
            case RecordKind2.LineStacked100:
                cell.SetChartType(RecordKind2.Line3DStacked100);
                break;
            case RecordKind2.Bar:
                cell.SetChartType(RecordKind2.Bar3D);
                break;
            case RecordKind2.BarStacked:
                cell.SetChartType(RecordKind2.Bar3DStacked);
                break;
            case RecordKind2.BarStacked100:
                cell.SetChartType(RecordKind2.Bar3DStacked100);
                break;
            case RecordKind2.Column:
                if (!clustered)
                {
                    cell.SetChartType(RecordKind2.Column3D);
                }
                else
                {
                    cell.SetChartType(RecordKind2.Column3DClustered);
                }
                break;
            case RecordKind2.ColumnStacked:
                cell.SetChartType(RecordKind2.Column3DStacked);
                break;
            case RecordKind2.ColumnStacked100:
                cell.SetChartType(RecordKind2.Column3DStacked100);
                break;
            // All six area variants, alternate or not, collapse into the single Area3D type.
            case RecordKind2.AreaAlternate:
            case RecordKind2.AreaAlternateStacked:
            case RecordKind2.AreaAlternateStacked100:
            case RecordKind2.Area:
            case RecordKind2.AreaStacked:
            case RecordKind2.AreaStacked100:
                cell.SetChartType(RecordKind2.Area3D);
                break;
            case RecordKind2.Pie:
                cell.SetChartType(RecordKind2.Pie3D);
                break;
            case RecordKind2.PieExploded:
                cell.SetChartType(RecordKind2.Pie3DExploded);
                break;
            case RecordKind2.Surface:
                // A surface becomes a contour only when the context reports a column width of 90
                // and a row height of 0; otherwise it stays as it is.
                if (context.ColumnWidth() == 90 && context.RowHeight() == 0)
                {
                    cell.SetChartType(RecordKind2.SurfaceContour);
                }
                break;
            case RecordKind2.SurfaceWireframe:
                if (context.ColumnWidth() == 90 && context.RowHeight() == 0)
                {
                    cell.SetChartType(RecordKind2.SurfaceContourWireframe);
                }
                break;
        }
    }

    private void WriteDimensions(CellKey cell)
    {
        ReadRecord();
        // The overlap is stored negated, so a raw value of 25 becomes an overlap of -25.
        cell.SetOverlap(-BitConverter.ToInt16(afls, 0));
        cell.SetGapWidth(BitConverter.ToInt16(afls, 2));
        // Bit 0 picks bars over columns, bit 1 stacking and bit 2 percent stacking; as with the
        // other types, percent is ignored unless stacked is set.
        bool transposed = (afls[4] & 1) != 0;
        bool stacked = (afls[4] & 2) != 0;
        bool percent = (afls[4] & 4) != 0;
        cell.SetHasShadow((afls[4] & 8) != 0);
        RecordKind2 kind;
        if (transposed)
        {
            kind = RecordKind2.Bar;
            if (stacked)
            {
                kind = percent ? RecordKind2.BarStacked100 : RecordKind2.BarStacked;
            }
        }
        else
        {
            kind = RecordKind2.Column;
            if (stacked)
            {
                kind = percent ? RecordKind2.ColumnStacked100 : RecordKind2.ColumnStacked;
            }
        }
        cell.SetChartType(kind);
    }

    private void ReadCellRecord()
    {
        // Grid visibility is switched on before parsing, and the first record is decoded straight
        // into the legend.
        context.SetGridVisible(true);
        CellFormat5 legend = context.Tags();
        WriteCellValue(legend);
        // Counts nested begin records (4147) against end records (4148). The run ends when an end
        // record brings the count back to zero; an end record that comes first drives the count to
        // -1, so the loop goes on.
        int depth = 0;
        CellRecord record = new CellRecord(cellContext, context);
        while (true)
        {
            aflr = reader.ReadUInt16(aflp);
            ushort id = aflr;
            switch (id)
            {
                // Records 10 and 574 inside this run abort parsing with an IOException.
                case 10:
                case 574:
                    throw new IOException("");
                case 2205:
                    ReadRecord();
                    // The two raw payloads are copied out of the shared buffer because the next
                    // ReadRecord overwrites afls.
                    record.AuxiliaryData = new byte[aflt];
                    Array.Copy(afls, 0, record.AuxiliaryData, 0, aflt);
                    break;
                case 2213:
                    ReadRecord();
                    record.ExtensionData = new byte[aflt];
                    Array.Copy(afls, 0, record.ExtensionData, 0, aflt);
                    break;
                case 4133:
                    ReadObjectBody(record, false);
                    break;
                case 4146:
                    ReadShapeProperties(record);
                    break;
                case 4147:
                    depth++;
                    WriteSeparator();
                    break;
                case 4148:
                    WriteDefaultRecord();
                    depth--;
                    if (depth == 0)
                    {
                        // The collected record is applied to the legend only here, once the
                        // outermost end record is reached.
                        record.ApplyTo(legend, true);
                        return;
                    }
                    break;
                case 4175:
                    ApplyOffsets(legend);
                    break;
                default:
                    // An unknown record is skipped by reading its 16-bit length and jumping over
                    // that many bytes.
                    aflt = reader.ReadUInt16(aflp);
                    reader.Skip(aflt);
                    break;
            }
        }
    }

    private void WriteCellValue(CellFormat5 legend)
    {
        ReadRecord();
        // Bit 4 of byte 18 sets vertical orientation whether or not a position is present.
        legend.SetVertical((afls[18] & 16) != 0);
        int left = BitConverter.ToInt32(afls, 0);
        int top = BitConverter.ToInt32(afls, 4);
        // A negative left or top means no stored position, so the whole position block and the
        // auto-size bits are skipped.
        if (left >= 0 && top >= 0)
        {
            legend.SetLeftRaw(left);
            legend.SetTopRaw(top);
            int value = BitConverter.ToInt32(afls, 8);
            // A zero bottom or right edge leaves the current value in place.
            if (value != 0)
            {
                legend.SetBottomRaw(value);
            }
            value = BitConverter.ToInt32(afls, 12);
            if (value != 0)
            {
                legend.SetRightRaw(value);
            }
            legend.SetAutoWidth((afls[18] & 4) != 0);
            legend.SetAutoHeight((afls[18] & 8) != 0);
        }
        // Byte 16 gives the placement; values 5, 6 and above 7 leave the cell type unchanged.
        switch (afls[16])
        {
            case 0:
                legend.SetCellType(CellType.Bottom);
                break;
            case 1:
                legend.SetCellType(CellType.Corner);
                break;
            case 2:
                legend.SetCellType(CellType.Top);
                break;
            case 3:
                legend.SetCellType(CellType.Right);
                break;
            case 4:
                legend.SetCellType(CellType.Left);
                break;
            case 7:
                // For placement 7 the result depends on the auto-size state, which the bits above
                // may just have set, so an auto-sized legend docks right and any other is left not
                // docked.
                if (legend.IsAutoSized())
                {
                    legend.SetCellType(CellType.Right);
                }
                else
                {
                    legend.SetCellType(CellType.NotDocked);
                }
                break;
        }
    }

    private void ReadSharedFormula()
    {
        // afma is set before the shape-properties record is read; the next record id must be 4146,
        // otherwise an IOException is thrown.
        afma = true;
        reader.Skip(2);
        ushort id = reader.ReadUInt16(aflp);
        if (id != 4146)
        {
            throw new IOException("");
        }
        ReadShapeProperties((ElementState)context.Layout());
    }

    private void WriteNumericValue(ShapeProperties properties)
    {
        ReadRecord();
        // Flag byte 40 controls the five doubles at offsets 0, 8, 16, 24 and 32. A clear bit 0 to
        // 4 means the matching value is present and gets stored.
        byte flags = afls[40];
        // With bit 5 set each stored double is an exponent of ten, so a stored 2 becomes 100 and a
        // stored -1 becomes 0.1; the same bit also sets IsLocked.
        bool logarithmic = (flags & 32) != 0;
        properties.IsLocked = logarithmic;
        if ((flags & 1) == 0)
        {
            if (!logarithmic)
            {
                properties.NumericValue = BitConverter.ToDouble(afls, 0);
            }
            else
            {
                properties.NumericValue = Math.Pow(10d, BitConverter.ToDouble(afls, 0));
            }
        }
        if ((flags & 2) == 0)
        {
            if (!logarithmic)
            {
                properties.AltValue = BitConverter.ToDouble(afls, 8);
            }
            else
            {
                properties.AltValue = Math.Pow(10d, BitConverter.ToDouble(afls, 8));
            }
        }
        if ((flags & 4) == 0)
        {
            if (!logarithmic)
            {
                properties.Scale = BitConverter.ToDouble(afls, 16);
            }
            else
            {
                properties.Scale = Math.Pow(10d, BitConverter.ToDouble(afls, 16));
            }
        }
        if ((flags & 8) == 0)
        {
            if (!logarithmic)
            {
                properties.Factor = BitConverter.ToDouble(afls, 24);
            }
            else
            {
                properties.Factor = Math.Pow(10d, BitConverter.ToDouble(afls, 24));
            }
        }
        if ((flags & 16) == 0)
        {
            if (!logarithmic)
            {
                properties.StoreAmount(BitConverter.ToDouble(afls, 32));
            }
            else
            {
                properties.StoreAmount(Math.Pow(10d, BitConverter.ToDouble(afls, 32)));
            }
        }
        properties.IsSelected = (flags & 64) != 0;
        // Bit 7 only ever sets UnitKind to Maximum; a clear bit leaves the existing value.
        if ((flags & 128) != 0)
        {
            properties.UnitKind = Alignment2.Maximum;
        }
    }
}
