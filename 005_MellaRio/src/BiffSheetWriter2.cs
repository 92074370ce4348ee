/*
 * Serializes a chart's plot structure as binary records: axis sets, their axes and titles, the
 * chart groups, and the legend and frames that belong to them. Write emits the primary axis set
 * and, when HasRemainingRows allows it, a secondary set. Each set carries its own axes and titles,
 * plus the chart groups whose IsReadOnly flag matches that set. Nested groups of records are
 * bracketed by BeginRecord and EndRecord. Two flags, isBlockOpen and isInnerBlockOpen, track
 * extension blocks that WriteTickLabels or WriteAxisExtensions open inside an axis. The axis and
 * axis-set writers close those blocks before their own EndRecord.
 */
using System;
using System.Collections;

internal class BiffSheetWriter2
{
    /// <summary>
    /// Opens a nested group of records. Every method here that writes it also writes EndRecord on
    /// each normal return path, so the nesting stays balanced.
    /// </summary>
    private const int BeginRecord = 4147;
    /// <summary>
    /// Closes the innermost group opened by BeginRecord.
    /// </summary>
    private const int EndRecord = 4148;

    private RecordWriter6 writer;
    private SheetContext3 context;
    private WorkbookContext2 workbook;
    /// <summary>
    /// Taken from the sheet context once and passed to most record builders. WriteFloor, WriteWalls
    /// and parts of WriteAxisExtensions and WriteUnitLabels ask the context again, and
    /// WriteDropBars always uses Connection.Excel2007 instead.
    /// </summary>
    private Connection connection;
    private BiffSheetWriter sheetWriter;
    /// <summary>
    /// True once an outer extension block (ObjectIdRecord kind 0) has been written for the current
    /// axis set. WriteAxisExtensions or WriteTickLabels set it, and WritePrimaryAxes and
    /// WriteSecondaryAxes clear it with a matching EndBlockRecord.
    /// </summary>
    internal bool isBlockOpen;
    /// <summary>
    /// True while an inner extension block (kind 4) is open inside one axis. It is closed at the
    /// end of WriteCategoryAxis and WriteValueAxis, but WriteSeriesAxis does not close it.
    /// </summary>
    private bool isInnerBlockOpen;

    internal BiffSheetWriter2(SheetContext3 context, int index, WorkbookContext2 workbook, BiffSheetWriter sheetWriter, RecordWriter6 writer)
    {
        connection = context.GetConnection();
        this.workbook = workbook;
        this.sheetWriter = sheetWriter;
        this.writer = writer;
        this.context = context;
    }

    /// <summary>
    /// The secondary set depends on HasRemainingRows, which is evaluated again here after the
    /// primary pass has already called it through WriteAxesUsed.
    /// </summary>
    internal void Write()
    {
        WritePrimaryAxes();
        if (HasRemainingRows())
        {
            WriteSecondaryAxes();
        }
    }

    /// <summary>
    /// A null format writes nothing. Otherwise the fill pattern is written first, and its
    /// HasChanged result forces the extended fill properties even when the format itself reports no
    /// modification.
    /// </summary>
    private void WriteFormat(CellFormat7 format)
    {
        if (format == null)
        {
            return;
        }
        FillPattern2 pattern = new FillPattern2(connection, context.GetSettings());
        pattern.SetStyle(format);
        pattern.WriteTo(writer);
        WriteFill(format, pattern.HasChanged());
    }

    /// <summary>
    /// Writes the property list when the format is modified or force is set. Only a gradient fill
    /// with non-null stops adds the bracketed stop block; every other fill ends after the property
    /// list.
    /// </summary>
    private void WriteFill(CellFormat7 format, bool force)
    {
        if (format == null)
        {
            return;
        }
        if (!format.IsModified() && !force)
        {
            return;
        }
        PropertyList properties = new PropertyList();
        properties.Load(format.GetFill());
        properties.WriteTo(writer);
        FlagsRecord3 stops = null;
        if (format.GetFill().GetMode() == FillMode.Gradient)
        {
            stops = format.GetFill().GetGradient().GetStops();
        }
        if (stops == null)
        {
            return;
        }
        writer.Write(BeginRecord);
        ItemBlock block = new ItemBlock(stops);
        block.WriteTo(writer);
        writer.Write(EndRecord);
    }

    /// <summary>
    /// The order is fixed: the axes-used count, the parent record for index 0, then inside one
    /// group the plot-area position, axes, titles, optional frame, non-read-only chart groups and
    /// any open outer block's end.
    /// </summary>
    private void WritePrimaryAxes()
    {
        WriteAxesUsed();
        WriteAxisParent(0);
        writer.Write(BeginRecord);
        ObjectPositionRecord position = new ObjectPositionRecord(false);
        position.WriteFrameGeometry((RecordBase5)workbook.GetPlotArea());
        position.WriteTo(writer);
        // The workbook kind is the default. When any group exists, the kind of the first group
        // returned by GetFirst(false) decides which axes are written.
        RecordKind kind = workbook.GetKind();
        if (workbook.Groups.Count != 0)
        {
            kind = workbook.Groups.GetFirst(false).ObjectKind();
        }
        if (AttributeRules.HasAxes(kind))
        {
            // For kinds with a value-type category axis, the category axis goes through
            // WriteValueAxis with axis type 0, so it gets a numeric range record instead of the
            // category range packet.
            if (AttributeRules.HasValueCategoryAxis(kind))
            {
                WriteValueAxis(workbook.GetPrimaryCategoryAxis(), (byte)0, kind, false);
            }
            else
            {
                WriteCategoryAxis(workbook.GetPrimaryCategoryAxis(), kind, false);
            }
            WriteValueAxis(workbook.GetPrimaryValueAxis(), (byte)1, kind, false);
            if (AttributeRules.HasSeriesAxis(kind))
            {
                WriteSeriesAxis(workbook.GetSeriesAxis(), kind);
            }
        }
        WriteAxisTitle(workbook.GetPrimaryCategoryAxis());
        WriteAxisTitle(workbook.GetPrimaryValueAxis());
        // The condition checks the title of GetSeriesAxis, but the title written comes from
        // GetSeriesAxisSource.
        if (AttributeRules.HasSeriesAxis(kind) && workbook.GetSeriesAxis() != null && workbook.GetSeriesAxis().GetTitle() != null)
        {
            WriteAxisTitle(workbook.GetSeriesAxisSource());
        }
        // The plot-area frame is written when either the area has a border style other than None
        // or the border is visible. With both off, no frame record appears.
        if (workbook.GetPlotArea().GetArea().GetBorderStyle() != BorderStyle8.None || workbook.GetPlotArea().GetBorder().IsVisible())
        {
            writer.Write(4149);
            WriteFrame((RecordBase5)workbook.GetPlotArea(), false);
        }
        // This pass writes only groups whose IsReadOnly is false, and the secondary pass writes
        // only those where it is true, so each group lands in exactly one pass if both run.
        for (int i = 0; i < workbook.Groups.Count; i++)
        {
            if (workbook.Groups.Get(i).IsReadOnly())
            {
                continue;
            }
            DrawingObject group = workbook.Groups.Get(i);
            bool writeLegend;
            // The legend is tied to group 0 alone. Here it is requested only when group 0 belongs
            // to this pass; if group 0 is read-only and no secondary pass runs, no legend is
            // written.
            if (i != 0)
            {
                writeLegend = false;
            }
            else
            {
                writeLegend = !IsFirstGroupReadOnly();
            }
            WriteChartGroup(group, writeLegend);
        }
        // Closes an outer block left open by tick labels or display units in any axis of this set,
        // so the next set starts with the flag cleared.
        if (isBlockOpen)
        {
            EndBlockRecord end = new EndBlockRecord();
            end.Set(0, 0, 0, 0);
            end.WriteTo(writer);
            isBlockOpen = false;
        }
        writer.Write(EndRecord);
    }

    /// <summary>
    /// Mirrors WritePrimaryAxes with index 1. It writes a position record without plot-area
    /// geometry, no series axis, no plot-area frame and no axes-used record, and it handles only
    /// read-only groups.
    /// </summary>
    private void WriteSecondaryAxes()
    {
        WriteAxisParent(1);
        writer.Write(BeginRecord);
        ObjectPositionRecord position = new ObjectPositionRecord(false);
        position.WriteTo(writer);
        RecordKind kind = workbook.GetKind();
        // The kind comes from the first group selected by GetFirst(true). When none is returned,
        // the workbook kind stays.
        DrawingObject first = workbook.Groups.GetFirst(true);
        if (first != null)
        {
            kind = first.ObjectKind();
        }
        if (AttributeRules.HasAxes(kind))
        {
            if (AttributeRules.HasValueCategoryAxis(kind))
            {
                WriteValueAxis(workbook.GetSecondaryCategoryAxis(), (byte)0, kind, true);
            }
            else
            {
                WriteCategoryAxis(workbook.GetSecondaryCategoryAxis(), kind, true);
            }
            WriteValueAxis(workbook.GetSecondaryValueAxis(), (byte)1, kind, true);
        }
        WriteAxisTitle(workbook.GetSecondaryCategoryAxis());
        WriteAxisTitle(workbook.GetSecondaryValueAxis());
        for (int i = 0; i < workbook.Groups.Count; i++)
        {
            if (!workbook.Groups.Get(i).IsReadOnly())
            {
                continue;
            }
            DrawingObject group = workbook.Groups.Get(i);
            bool writeLegend;
            if (i != 0)
            {
                writeLegend = false;
            }
            else
            {
                // Group 0 reaches this point only when it is read-only, so the legend request is
                // true exactly when group 0 is written in this pass.
                writeLegend = IsFirstGroupReadOnly();
            }
            WriteChartGroup(group, writeLegend);
        }
        if (isBlockOpen)
        {
            EndBlockRecord end = new EndBlockRecord();
            end.Set(0, 0, 0, 0);
            end.WriteTo(writer);
            isBlockOpen = false;
        }
        writer.Write(EndRecord);
    }

    /// <summary>
    /// Axis type 0. The sequence runs: axis record, category range, number format, scale or tick
    /// labels, tick font, axis line, gridlines, and for the primary set only the floor, then raw
    /// packets. The inner extension block is closed last, just before EndRecord.
    /// </summary>
    internal void WriteCategoryAxis(CellData axis, RecordKind kind, bool secondary)
    {
        OpcodeCommand command = new OpcodeCommand(0);
        command.WriteTo(writer);
        writer.Write(BeginRecord);
        WriteAxisRecord(0, axis, kind);
        RowPacket range = new RowPacket(axis);
        range.WriteTo(writer);
        WriteNumberFormat(axis);
        WriteAxisScale(axis, kind);
        WriteTickFont(axis);
        WriteAxisLine(axis);
        WriteMajorGridlines(axis);
        WriteMinorGridlines(axis);
        if (!secondary)
        {
            WriteFloor(kind);
        }
        // Without stored raw records a single packet is built from the axis. Otherwise each stored
        // byte array becomes its own packet, written in list order.
        if (axis.RawRecords == null)
        {
            RawRecordPacket packet = new RawRecordPacket();
            packet.Load(axis);
            packet.WriteTo(writer);
        }
        else
        {
            for (int i = 0; i < axis.RawRecords.Count; i++)
            {
                RawRecordPacket packet = new RawRecordPacket();
                packet.Load((byte[])axis.RawRecords[i]);
                packet.WriteTo(writer);
            }
        }
        // WriteTickLabels may have opened this inner block through WriteAxisScale. It must be
        // ended inside this axis group, before EndRecord.
        if (isInnerBlockOpen)
        {
            EndBlockRecord end = new EndBlockRecord();
            end.Set(4, 0, 0, 0);
            end.WriteTo(writer);
            isInnerBlockOpen = false;
        }
        writer.Write(EndRecord);
    }

    /// <summary>
    /// axisType is 0 when this axis stands in for the category axis and 1 for the value axis.
    /// Display-unit extensions are written right after the range record and may open both blocks.
    /// </summary>
    private void WriteValueAxis(CellData axis, byte axisType, RecordKind kind, bool secondary)
    {
        OpcodeCommand command = new OpcodeCommand(axisType);
        command.WriteTo(writer);
        writer.Write(BeginRecord);
        NumericValueRecord range = new NumericValueRecord();
        range.EncodeFrom(axis);
        range.WriteTo(writer);
        WriteAxisExtensions(axis);
        WriteNumberFormat(axis);
        WriteValueScale(axis, kind);
        WriteTickFont(axis);
        WriteAxisLine(axis);
        WriteMajorGridlines(axis);
        WriteMinorGridlines(axis);
        // Walls are written only for the primary set of a 3D kind. WriteWalls also requires a
        // walls source.
        if (!secondary && AttributeRules.Is3D(kind))
        {
            WriteWalls();
        }
        if (isInnerBlockOpen)
        {
            EndBlockRecord end = new EndBlockRecord();
            end.Set(4, 0, 0, 0);
            end.WriteTo(writer);
            isInnerBlockOpen = false;
        }
        writer.Write(EndRecord);
    }

    /// <summary>
    /// Axis type 2. Unlike the other axis writers, it writes a scale record directly, filled from
    /// the axis only when non-null. It never opens or closes extension blocks.
    /// </summary>
    private void WriteSeriesAxis(CellData axis, RecordKind kind)
    {
        OpcodeCommand command = new OpcodeCommand(2);
        command.WriteTo(writer);
        writer.Write(BeginRecord);
        WriteAxisRecord(2, axis, kind);
        WriteNumberFormat(axis);
        FontRecord scale = new FontRecord(connection);
        if (axis != null)
        {
            scale.FillFromFormat(axis);
        }
        scale.WriteTo(writer);
        WriteTickFont(axis);
        WriteAxisLine(axis);
        WriteMajorGridlines(axis);
        WriteMinorGridlines(axis);
        writer.Write(EndRecord);
    }

    /// <summary>
    /// Writes line record 3, then the floor's line style and fill. Nothing is written for non-3D
    /// kinds or when the workbook has no floor source.
    /// </summary>
    internal void WriteFloor(RecordKind kind)
    {
        if (!AttributeRules.Is3D(kind))
        {
            return;
        }
        if (workbook.GetFloorSource() == null)
        {
            return;
        }
        RichText2 floor = workbook.GetFloor();
        CellValueRecord line = new CellValueRecord(3);
        line.WriteTo(writer);
        DrawCommand draw = new DrawCommand(context.GetConnection(), context.GetSettings());
        draw.WriteFlaggedPixel(floor.GetLineStyle(), false);
        draw.WriteTo(writer);
        WriteFormat((CellFormat7)floor);
    }

    /// <summary>
    /// Same shape as WriteFloor, using the walls section, but it checks only for a walls source and
    /// not the chart kind; WriteValueAxis applies the 3D test.
    /// </summary>
    internal void WriteWalls()
    {
        if (workbook.GetWallsSource() == null)
        {
            return;
        }
        ExtraSection walls = workbook.GetWalls();
        CellValueRecord line = new CellValueRecord(3);
        line.WriteTo(writer);
        DrawCommand draw = new DrawCommand(context.GetConnection(), context.GetSettings());
        draw.WriteFlaggedPixel(walls.GetLineStyle(), false);
        draw.WriteTo(writer);
        WriteFormat((CellFormat7)walls);
    }

    /// <summary>
    /// A null axis writes nothing. A hidden axis still writes line record 0 with a two-flag draw
    /// command. A visible axis without an axis line writes nothing.
    /// </summary>
    internal void WriteAxisLine(CellData axis)
    {
        if (axis == null)
        {
            return;
        }
        if (!axis.IsVisible())
        {
            CellValueRecord hiddenLine = new CellValueRecord(0);
            hiddenLine.WriteTo(writer);
            DrawCommand hiddenDraw = new DrawCommand(connection, context.GetSettings());
            hiddenDraw.SetModeTwoFlags();
            hiddenDraw.WriteTo(writer);
            return;
        }
        if (axis.GetAxisLine() == null)
        {
            return;
        }
        CellValueRecord line = new CellValueRecord(0);
        line.WriteTo(writer);
        DrawCommand draw = new DrawCommand(connection, context.GetSettings());
        // Passes true to the draw command here, whereas gridlines, floor and walls pass false.
        draw.WriteFlaggedPixel(axis.GetAxisLineNode(), true);
        draw.WriteTo(writer);
    }

    /// <summary>
    /// A null font with index -1 writes nothing. A non-null font replaces fontIndex with its own
    /// index. Without runs, a single font index record is written.
    /// </summary>
    private void WriteFont(CellData3 font, int fontIndex, int textLength, ArrayList runs)
    {
        if (font == null && fontIndex == -1)
        {
            return;
        }
        if (font != null)
        {
            fontIndex = font.GetIndex();
        }
        if (runs == null)
        {
            ValueCommand single = new ValueCommand(fontIndex);
            single.WriteTo(writer);
            return;
        }
        EntryListPacket entries = new EntryListPacket();
        // ProcessEntries returns a single index when all runs can share one font, or -1. In the -1
        // case, the base index is written followed by the entry list.
        int sharedIndex = entries.ProcessEntries(textLength, fontIndex, runs);
        if (sharedIndex != -1)
        {
            ValueCommand shared = new ValueCommand(sharedIndex);
            shared.WriteTo(writer);
            return;
        }
        ValueCommand command = new ValueCommand(fontIndex);
        command.WriteTo(writer);
        entries.WriteTo(writer);
    }

    /// <summary>
    /// The axis itself must be non-null, but a null title is skipped. A title with no text is still
    /// written when it is auto-sized, and then its text length is passed as 0 and no string record
    /// is written.
    /// </summary>
    internal void WriteAxisTitle(CellData axis)
    {
        ShapeTextBox title = axis.GetTitle();
        if (title == null)
        {
            return;
        }
        bool hasText;
        if (title.BuildText() == null)
        {
            hasText = false;
        }
        else
        {
            hasText = title.BuildText() != "";
        }
        if (!hasText && !title.GetIsAutoSize())
        {
            return;
        }
        SharedFormulaRecord text = new SharedFormulaRecord(connection);
        text.Load(title);
        text.WriteTo(writer);
        writer.Write(BeginRecord);
        // A position record appears only when X or Y is nonzero. At 0,0 it is left out.
        if (title.GetX() != 0 || title.GetY() != 0)
        {
            ObjectPositionRecord position = new ObjectPositionRecord(false);
            position.WriteSeriesState(title);
            position.WriteTo(writer);
        }
        WriteFont(title.GetFont(), title.GetFontIndex(), hasText ? title.BuildText().Length : 0, title.GetCells());
        BlockWriter link = new BlockWriter();
        link.Initialize();
        link.WriteTo(writer);
        if (hasText)
        {
            StringRecord3 value = new StringRecord3(connection, title.BuildText());
            value.WriteTo(writer);
        }
        if (title.CanRender())
        {
            WriteFrame((RecordBase5)title, true);
        }
        // Horizontal maps to mode 3, Vertical to 2 and Both to 7. Any other alignment writes the
        // DataWriter with its default mode.
        DataWriter alignment = new DataWriter();
        switch (axis.GetLabelAlignment())
        {
            case MergeKind.Horizontal:
                alignment.SetMode((byte)3);
                break;
            case MergeKind.Vertical:
                alignment.SetMode((byte)2);
                break;
            case MergeKind.Both:
                alignment.SetMode((byte)7);
                break;
        }
        alignment.WriteTo(writer);
        writer.Write(EndRecord);
    }

    /// <summary>
    /// For the four surface kinds the record is first loaded with connection-dependent defaults for
    /// the axis type. Values from a non-null axis are then loaded over them.
    /// </summary>
    private void WriteAxisRecord(int axisType, CellData axis, RecordKind kind)
    {
        AxisRecord record = new AxisRecord();
        switch (kind)
        {
            case RecordKind.Surface3D:
            case RecordKind.SurfaceNoColor3D:
            case RecordKind.SurfaceContour:
            case RecordKind.SurfaceContourNoColor:
                record.Load(connection, axisType);
                break;
        }
        if (axis != null)
        {
            record.Load(axis);
        }
        record.WriteTo(writer);
    }

    /// <summary>
    /// This is false with zero or one series. It is true when secondary groups exist. Otherwise it
    /// depends on the secondary value axis being visible, and in that case it also moves series 0
    /// to the secondary axis as a side effect, on every call.
    /// </summary>
    internal bool HasRemainingRows()
    {
        if (workbook.GetSeries().Count <= 1)
        {
            return false;
        }
        if (workbook.Groups.HasSecondaryGroups())
        {
            return true;
        }
        if (!workbook.GetSecondaryValueAxis().IsVisible())
        {
            return false;
        }
        workbook.GetSeries().Get(0).SetOnSecondaryAxis(true);
        return true;
    }

    /// <summary>
    /// Writes record 4166 with the value 1 when only the primary set follows, or 2 when Write will
    /// also emit the secondary set.
    /// </summary>
    private void WriteAxesUsed()
    {
        writer.WriteUInt16(4166);
        writer.WriteUInt16(2);
        if (!HasRemainingRows())
        {
            writer.WriteUInt16(1);
            return;
        }
        writer.WriteUInt16(2);
    }

    /// <summary>
    /// axisIndex is 0 for the primary set and 1 for the secondary set. The plot area's left, top,
    /// width and height follow.
    /// </summary>
    private void WriteAxisParent(int axisIndex)
    {
        writer.WriteUInt16(4161);
        writer.WriteUInt16(18);
        writer.Write((short)axisIndex);
        // A plot area with zero width plus height has all its automatic layout flags switched off.
        // A pending header is written once, in the middle of this record.
        if (workbook.GetPlotArea().GetWidth() + workbook.GetPlotArea().GetHeight() == 0)
        {
            workbook.SetLayoutFlags(false, false);
            workbook.GetPlotArea().SetAutoX(false);
            workbook.GetPlotArea().SetAutoY(false);
            workbook.GetPlotArea().SetAutoWidth(false);
            workbook.GetPlotArea().SetAutoHeight(false);
            workbook.GetPlotArea().SetAutoLayout(false);
            if (workbook.GetPendingHeader() != null)
            {
                // The stream position is saved before the header sequence and written after the
                // header, and the pending header is then cleared so the second call does not
                // repeat it.
                long position = writer.GetPosition();
                writer.Write(workbook.GetPendingHeader().Sequence);
                workbook.GetPendingHeader().ReadHeader(workbook);
                workbook.GetPendingHeader().WriteTo(writer);
                writer.Write(position);
                workbook.SetPendingHeader(null);
            }
        }
        writer.Write(workbook.GetPlotArea().GetLeft());
        writer.Write(workbook.GetPlotArea().GetTop());
        writer.Write(workbook.GetPlotArea().GetWidth());
        writer.Write(workbook.GetPlotArea().GetHeight());
    }

    /// <summary>
    /// Line record 1 is written only when the axis, its major gridlines and a visible gridline node
    /// all exist.
    /// </summary>
    internal void WriteMajorGridlines(CellData axis)
    {
        if (axis == null)
        {
            return;
        }
        if (axis.GetMajorGridlines() == null)
        {
            return;
        }
        if (!axis.GetMajorGridlineNode().IsVisible())
        {
            return;
        }
        CellValueRecord line = new CellValueRecord(1);
        line.WriteTo(writer);
        DrawCommand draw = new DrawCommand(connection, context.GetSettings());
        draw.WriteFlaggedPixel(axis.GetMajorGridlineNode(), false);
        draw.WriteTo(writer);
    }

    /// <summary>
    /// Line record 2 follows the same three checks as the major gridlines.
    /// </summary>
    internal void WriteMinorGridlines(CellData axis)
    {
        if (axis == null)
        {
            return;
        }
        if (axis.GetMinorGridlines() == null)
        {
            return;
        }
        if (!axis.GetMinorGridlineNode().IsVisible())
        {
            return;
        }
        CellValueRecord line = new CellValueRecord(2);
        line.WriteTo(writer);
        DrawCommand draw = new DrawCommand(connection, context.GetSettings());
        draw.WriteFlaggedPixel(axis.GetMinorGridlineNode(), false);
        draw.WriteTo(writer);
    }

    /// <summary>
    /// Does nothing when the display unit is 0. It assumes a non-null axis. The outer block is
    /// tagged 0 for a primary axis and 1 otherwise, and both blocks stay open for the calling axis
    /// writer and axis-set writer to close.
    /// </summary>
    internal void WriteAxisExtensions(CellData axis)
    {
        if (axis.GetDisplayUnit() == 0)
        {
            return;
        }
        if (!isBlockOpen)
        {
            ObjectIdRecord start = new ObjectIdRecord();
            start.Set(0, 0, axis.IsPrimary() ? 0 : 1, 0);
            start.WriteTo(writer);
            isBlockOpen = true;
        }
        if (!isInnerBlockOpen)
        {
            ObjectIdRecord inner = new ObjectIdRecord();
            inner.Set(4, 0, 0, 0);
            inner.WriteTo(writer);
            isInnerBlockOpen = true;
        }
        PaneRecord pane = new PaneRecord();
        pane.SetPaneKind(axis.ShowsUnitLabel(), axis.GetDisplayUnit());
        pane.WriteTo(writer);
        CellStyle6 extension = axis.GetExtension();
        // Without an extension section only the pane record is written. The kind-16 block and its
        // closing ChannelPacket are then omitted together.
        if (extension == null)
        {
            return;
        }
        BlockStartRecord begin = new BlockStartRecord();
        begin.SetKind(16);
        begin.WriteTo(writer);
        // One RecordWriter4 is reused: each Write or Init call prepares a record that the
        // following WriteTo flushes, so every preparation needs its WriteTo before the next one.
        // WriteFormulaRecords writes to the stream itself.
        RecordWriter4 records = new RecordWriter4();
        records.WriteRangeRecord(axis, extension, context.GetConnection());
        records.WriteTo(writer);
        records.InitHeaderA();
        records.WriteTo(writer);
        records.WriteSheetRecord(extension);
        records.WriteTo(writer);
        if (records.TryWriteRecord(extension.GetFont(), extension.GetFontIndex()))
        {
            records.WriteTo(writer);
        }
        records.WriteRawBytes(extension.Data);
        records.WriteTo(writer);
        // The title string record is skipped for a null or empty title. The formatting records are
        // written only when the extension is not default-formatted and reports formatting.
        if (extension.GetTitleText() != null && extension.GetTitleText().Length != 0)
        {
            records.WriteNamedString(context.GetConnection(), extension.GetTitleText());
            records.WriteTo(writer);
        }
        if (!extension.IsDefaultFormat() && extension.HasFormatting())
        {
            records.WriteConditional(extension.IsAutoSize(), (RecordBase5)extension);
            records.WriteTo(writer);
            records.InitHeaderA();
            records.WriteTo(writer);
            records.WriteLocatedRecord(extension.GetBorder(), context.GetConnection(), context.GetSettings());
            records.WriteTo(writer);
            records.WriteLinkedRecord(extension.GetArea(), context.GetConnection(), context.GetSettings());
            records.WriteTo(writer);
            records.WriteFormulaRecords(extension.GetArea(), context.GetSettings(), writer);
            records.InitHeaderB();
            records.WriteTo(writer);
        }
        records.WriteEmptyRecord();
        records.WriteTo(writer);
        records.InitHeaderB();
        records.WriteTo(writer);
        ChannelPacket end = new ChannelPacket();
        end.Configure(16);
        end.WriteTo(writer);
    }

    /// <summary>
    /// Scatter, bubble and surface kinds write a scale record, filled when the axis has a format,
    /// and return. Only the remaining kinds reach WriteTickLabels and its possible rotation blocks.
    /// </summary>
    internal void WriteAxisScale(CellData axis, RecordKind kind)
    {
        switch (kind)
        {
            case RecordKind.Bubble:
            case RecordKind.Bubble3D:
            case RecordKind.ScatterMarkers:
            case RecordKind.ScatterSmoothedLineMarkers:
            case RecordKind.ScatterSmoothedLine:
            case RecordKind.ScatterLineMarkers:
            case RecordKind.ScatterLine:
            case RecordKind.Surface3D:
            case RecordKind.SurfaceNoColor3D:
            case RecordKind.SurfaceContour:
            case RecordKind.SurfaceContourNoColor:
                FontRecord scale = new FontRecord(connection);
                if (axis.HasFormat())
                {
                    scale.FillFromFormat(axis);
                }
                scale.WriteTo(writer);
                return;
        }
        WriteTickLabels(axis);
    }

    /// <summary>
    /// The kind parameter plays no part. Nothing is written unless the axis has a format.
    /// </summary>
    internal void WriteValueScale(CellData axis, RecordKind kind)
    {
        if (!axis.HasFormat())
        {
            return;
        }
        FontRecord scale = new FontRecord(connection);
        scale.FillFromFormat(axis);
        scale.WriteTo(writer);
    }

    /// <summary>
    /// Tick labels carry no text runs, so WriteFont always writes a single font index here.
    /// </summary>
    internal void WriteTickFont(CellData axis)
    {
        if (axis == null)
        {
            return;
        }
        if (axis.GetTickLabels() == null)
        {
            return;
        }
        WriteFont(axis.GetTickLabels().GetFont(), axis.GetTickLabels().GetFontIndex(), 0, null);
    }

    /// <summary>
    /// Resets isInnerBlockOpen before deciding. Missing labels count as rotation 100, which alone
    /// does not open blocks; any other rotation, or text direction 1 on non-vertical text, does.
    /// </summary>
    internal void WriteTickLabels(CellData axis)
    {
        AttributeBag labels = axis.GetTickLabels();
        isInnerBlockOpen = false;
        int rotation;
        if (labels == null)
        {
            rotation = 100;
        }
        else
        {
            rotation = labels.GetRotation();
        }
        if (rotation != 100 || (axis.GetTextDirection() == 1 && !axis.IsTextVertical()))
        {
            isInnerBlockOpen = true;
            // One ObjectIdRecord is reused: it is written with the outer tag only if no outer
            // block is open yet, then set to kind 4 and written again as the inner block.
            ObjectIdRecord block = new ObjectIdRecord();
            if (!isBlockOpen)
            {
                block.Set(0, 0, axis.IsPrimary() ? 0 : 1, 0);
                block.WriteTo(writer);
                isBlockOpen = true;
            }
            block.Set(4, 0, 0, 0);
            block.WriteTo(writer);
            RotationRecord record = new RotationRecord();
            record.Set(rotation, axis.IsTextVertical());
            record.WriteTo(writer);
        }
        FontRecord tick = new FontRecord(connection);
        tick.FillFromFormat(axis);
        tick.WriteTo(writer);
    }

    /// <summary>
    /// A label is skipped when its axis has display unit 0 or does not show the unit label. With
    /// both skipped nothing is written. Otherwise the header carries both font indexes, using -1
    /// for a skipped label.
    /// </summary>
    internal void WriteUnitLabels(CellData first, CellData second)
    {
        bool skipFirst;
        if (first.GetDisplayUnit() == 0)
        {
            skipFirst = true;
        }
        else
        {
            skipFirst = !first.ShowsUnitLabel();
        }
        bool skipSecond;
        if (second.GetDisplayUnit() == 0)
        {
            skipSecond = true;
        }
        else
        {
            skipSecond = !second.ShowsUnitLabel();
        }
        if (skipFirst && skipSecond)
        {
            return;
        }
        int firstIndex = -1;
        int secondIndex = -1;
        if (!skipFirst)
        {
            // The index comes from GetFontIndex when the label has no font, and from its font data
            // otherwise. An index of -1 from either source leaves that label out of the kind-17
            // block.
            if (first.GetUnitLabel().GetFont() == null)
            {
                firstIndex = first.GetUnitLabel().GetFontIndex();
            }
            else
            {
                firstIndex = first.GetUnitLabel().GetFontData().GetIndex();
            }
        }
        if (!skipSecond)
        {
            if (second.GetUnitLabel().GetFont() == null)
            {
                secondIndex = second.GetUnitLabel().GetFontIndex();
            }
            else
            {
                secondIndex = second.GetUnitLabel().GetFontData().GetIndex();
            }
        }
        HeaderRecord header = new HeaderRecord();
        header.WriteHeaderFields(firstIndex, secondIndex);
        header.WriteTo(writer);
        BlockStartRecord begin = new BlockStartRecord();
        begin.SetKind(17);
        begin.WriteTo(writer);
        RecordWriter4 records = new RecordWriter4();
        if (firstIndex != -1)
        {
            records.WriteStreamRecord(first.GetUnitLabel().GetFontData(), context.GetConnection());
            records.WriteTo(writer);
            if (first.GetUnitLabel().IsNamed())
            {
                records.WriteCommand((NameEntry)first.GetUnitLabel().GetFontData().GetName());
                records.WriteTo(writer);
            }
        }
        if (secondIndex != -1)
        {
            records.WriteStreamRecord(second.GetUnitLabel().GetFontData(), context.GetConnection());
            records.WriteTo(writer);
            if (second.GetUnitLabel().IsNamed())
            {
                records.WriteCommand((NameEntry)second.GetUnitLabel().GetFontData().GetName());
                records.WriteTo(writer);
            }
        }
        ChannelPacket end = new ChannelPacket();
        end.Configure(17);
        end.WriteTo(writer);
    }

    /// <summary>
    /// A non-empty custom format string writes its own index. Otherwise a nonzero built-in index is
    /// written, and built-in index 0 writes nothing. In both cases the 2 written after 4174 matches
    /// the two-byte index that follows.
    /// </summary>
    internal void WriteNumberFormat(CellData axis)
    {
        if (axis == null)
        {
            return;
        }
        if (axis.GetTickLabels() == null)
        {
            return;
        }
        AttributeBag labels = axis.GetTickLabels();
        if (labels.GetNumberFormat() != null && labels.GetNumberFormat() != "")
        {
            ushort formatIndex = (ushort)labels.GetNumberFormatIndex();
            writer.WriteUInt16(4174);
            writer.WriteUInt16(2);
            writer.Write(formatIndex);
            return;
        }
        if (labels.GetBuiltInFormatIndex() == 0)
        {
            return;
        }
        writer.WriteUInt16(4174);
        writer.WriteUInt16(2);
        writer.Write((ushort)labels.GetBuiltInFormatIndex());
    }

    private bool IsFirstGroupReadOnly()
    {
        return workbook.Groups.Get(0).IsReadOnly();
    }

    /// <summary>
    /// Writes the chart format record, ordered by group index and flagged for varied colors when
    /// the group is dirty. The kind-specific record follows, then the optional window, legend, drop
    /// bars, lines and default data format, all inside one group.
    /// </summary>
    private void WriteChartGroup(DrawingObject group, bool writeLegend)
    {
        RecordKind kind = group.ObjectKind();
        ChartFormatRecord format = new ChartFormatRecord();
        format.SetOrder(group.Index());
        if (group.IsDirty())
        {
            format.SetVaryColors();
        }
        format.WriteTo(writer);
        writer.Write(BeginRecord);
        switch (kind)
        {
            case RecordKind.Area:
            case RecordKind.AreaStacked:
            case RecordKind.Area100PercentStacked:
            case RecordKind.Area3D:
            case RecordKind.Area3DStacked:
            case RecordKind.Area3D100PercentStacked:
                AlignmentRecord area = new AlignmentRecord();
                area.WriteEnumByte(kind);
                area.WriteTo(writer);
                // Write3DSettings tests the workbook kind, not this group's kind, so a flat group
                // inside a 3D workbook also gets the 3D parameters.
                Write3DSettings();
                break;
            case RecordKind.BarClustered:
            case RecordKind.BarStacked:
            case RecordKind.Bar100PercentStacked:
            case RecordKind.Bar3DClustered:
            case RecordKind.Bar3DStacked:
            case RecordKind.Bar3D100PercentStacked:
            case RecordKind.ColumnClustered:
            case RecordKind.ColumnStacked:
            case RecordKind.Column100PercentStacked:
            case RecordKind.Column3DClustered:
            case RecordKind.Column3DStacked:
            case RecordKind.Column3D100PercentStacked:
            case RecordKind.Column3D:
                // Bar and column kinds take their margin from the group, while the cone, cylinder
                // and pyramid kinds below use the workbook's default margin.
                PositionPacket bar = new PositionPacket(connection, group.Transparency(), group.LeftMargin());
                bar.EncodeKey(kind, group.IsUpdating());
                bar.WriteTo(writer);
                Write3DSettings();
                break;
            case RecordKind.Bubble:
            case RecordKind.Bubble3D:
            case RecordKind.ScatterMarkers:
            case RecordKind.ScatterSmoothedLineMarkers:
            case RecordKind.ScatterSmoothedLine:
            case RecordKind.ScatterLineMarkers:
            case RecordKind.ScatterLine:
                ClientInfoPacket scatter = new ClientInfoPacket(connection, group);
                scatter.WriteTo(writer);
                break;
            case RecordKind.ConeClustered:
            case RecordKind.ConeStacked:
            case RecordKind.Cone100PercentStacked:
            case RecordKind.ConeBarClustered:
            case RecordKind.ConeBarStacked:
            case RecordKind.ConeBar100PercentStacked:
            case RecordKind.Cone3DClustered:
            case RecordKind.CylinderClustered:
            case RecordKind.CylinderStacked:
            case RecordKind.Cylinder100PercentStacked:
            case RecordKind.CylinderBarClustered:
            case RecordKind.CylinderBarStacked:
            case RecordKind.CylinderBar100PercentStacked:
            case RecordKind.Cylinder3DClustered:
            case RecordKind.PyramidClustered:
            case RecordKind.PyramidStacked:
            case RecordKind.Pyramid100PercentStacked:
            case RecordKind.PyramidBarClustered:
            case RecordKind.PyramidBarStacked:
            case RecordKind.PyramidBar100PercentStacked:
            case RecordKind.Pyramid3DClustered:
                PositionPacket shape = new PositionPacket(connection, group.Transparency(), workbook.GetDefaultMargin());
                shape.EncodeKey(kind, group.IsUpdating());
                shape.WriteTo(writer);
                Write3DSettings();
                break;
            case RecordKind.Doughnut:
            case RecordKind.DoughnutExploded:
            case RecordKind.Pie:
            case RecordKind.PieExploded:
                AddressPacket pie = new AddressPacket(group);
                pie.WriteTo(writer);
                break;
            case RecordKind.Pie3D:
            case RecordKind.Pie3DExploded:
                AddressPacket pie3D = new AddressPacket(group);
                pie3D.WriteTo(writer);
                Write3DSettings();
                break;
            case RecordKind.Line:
            case RecordKind.LineStacked:
            case RecordKind.Line100PercentStacked:
            case RecordKind.LineMarkers:
            case RecordKind.LineMarkersStacked:
            case RecordKind.LineMarkers100PercentStacked:
            case RecordKind.Line3D:
                FlagRecord line = new FlagRecord();
                line.SetCheckState(group.ObjectKind());
                line.WriteTo(writer);
                Write3DSettings();
                break;
            case RecordKind.PieOfPie:
            case RecordKind.BarOfPie:
                PieOfPieRecord pieOfPie = new PieOfPieRecord(group);
                pieOfPie.WriteTo(writer);
                // Custom data is written raw after the pie-of-pie record as id 4199, a short
                // length and the bytes.
                if (group.CustomData != null)
                {
                    writer.Write((short)4199);
                    writer.Write((short)group.CustomData.Length);
                    writer.Write(group.CustomData);
                }
                break;
            case RecordKind.Radar:
            case RecordKind.RadarMarkers:
                RadarRecord radar = new RadarRecord(group);
                radar.WriteTo(writer);
                break;
            case RecordKind.RadarFilled:
                RadarAreaRecord radarArea = new RadarAreaRecord(group);
                radarArea.WriteTo(writer);
                break;
            case RecordKind.Surface3D:
            case RecordKind.SurfaceNoColor3D:
            case RecordKind.SurfaceContour:
            case RecordKind.SurfaceContourNoColor:
                SurfaceRecord surface = new SurfaceRecord();
                surface.Load(kind, group);
                surface.WriteTo(writer);
                Write3DSettings();
                break;
            // Any kind not listed above aborts the whole write with a NotSupported
            // RecordException.
            default:
                throw new RecordException(ErrorCode.NotSupported, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14));
        }
        // The window record depends on the primary value axis' display unit, even for groups
        // written in the secondary pass.
        if (workbook.GetPrimaryValueAxis().GetDisplayUnit() != 0)
        {
            WindowRecord window = new WindowRecord();
            window.InitializeHeader();
            window.WriteTo(writer);
        }
        if (workbook.HasLegend() && writeLegend)
        {
            WriteLegend();
        }
        if (group.IsVisible())
        {
            WriteDropBars(group);
        }
        // Line types are written in the order 3, 2, 0, 1, each guarded by its own group flag. Type
        // 3 additionally needs a kind that supports leader lines.
        if (group.IsRepeatable() && AttributeRules.SupportsLeaderLines(kind))
        {
            WriteLine((byte)3, group.DefaultLink());
        }
        if (group.IsAllowed())
        {
            WriteLine((byte)2, group.SecondaryLink());
        }
        if (group.IsLocked())
        {
            WriteLine((byte)0, group.TertiaryLink());
        }
        if (group.IsEnabled())
        {
            WriteLine((byte)1, group.PrimaryLink());
        }
        // Only the kinds listed here get a default data format block. Other kinds, such as plain
        // pie or area, go straight to EndRecord.
        switch (kind)
        {
            case RecordKind.Bubble3D:
            case RecordKind.ConeClustered:
            case RecordKind.ConeStacked:
            case RecordKind.Cone100PercentStacked:
            case RecordKind.ConeBarClustered:
            case RecordKind.ConeBarStacked:
            case RecordKind.ConeBar100PercentStacked:
            case RecordKind.Cone3DClustered:
            case RecordKind.CylinderClustered:
            case RecordKind.CylinderStacked:
            case RecordKind.Cylinder100PercentStacked:
            case RecordKind.CylinderBarClustered:
            case RecordKind.CylinderBarStacked:
            case RecordKind.CylinderBar100PercentStacked:
            case RecordKind.Cylinder3DClustered:
            case RecordKind.DoughnutExploded:
            case RecordKind.Line:
            case RecordKind.LineStacked:
            case RecordKind.Line100PercentStacked:
            case RecordKind.PieExploded:
            case RecordKind.Pie3DExploded:
            case RecordKind.PyramidClustered:
            case RecordKind.PyramidStacked:
            case RecordKind.Pyramid100PercentStacked:
            case RecordKind.PyramidBarClustered:
            case RecordKind.PyramidBarStacked:
            case RecordKind.PyramidBar100PercentStacked:
            case RecordKind.Pyramid3DClustered:
            case RecordKind.Radar:
            case RecordKind.ScatterMarkers:
            case RecordKind.ScatterSmoothedLineMarkers:
            case RecordKind.ScatterSmoothedLine:
            case RecordKind.ScatterLine:
                WriteDefaultDataFormat(group);
                break;
        }
        writer.Write(EndRecord);
    }

    /// <summary>
    /// Writes the line type byte followed by the line's draw command.
    /// </summary>
    private void WriteLine(byte lineType, AttributeNode format)
    {
        ByteValuePacket line = new ByteValuePacket(lineType);
        line.WriteTo(writer);
        DrawCommand draw = new DrawCommand(connection, context.GetSettings());
        draw.WriteFlaggedPixel(format, false);
        draw.WriteTo(writer);
    }

    private void Write3DSettings()
    {
        if (!AttributeRules.Is3D(workbook.GetKind()))
        {
            return;
        }
        ParameterBlock settings = new ParameterBlock();
        settings.EncodeState(workbook);
        settings.WriteTo(writer);
    }

    /// <summary>
    /// Always writes two bracketed groups, the first from the format style and the second from the
    /// format override. Each has a line and a fill, and a null format leaves the default line and
    /// fill. Both use the Excel2007 connection regardless of the sheet's connection.
    /// </summary>
    private void WriteDropBars(DrawingObject group)
    {
        CodeRecord bar = new CodeRecord(group.LeftMargin());
        bar.WriteTo(writer);
        writer.Write(BeginRecord);
        CellBorderInfo format = group.GetFormatStyle();
        DrawCommand line = new DrawCommand(Connection.Excel2007, context.GetSettings());
        // The first group writes a line only when the style's line source exists. The override
        // group writes a line whenever the override is non-null.
        if (format != null && format.GetLineSource() != null)
        {
            line.WriteFlaggedPixel(format.GetLine(), false);
        }
        line.WriteTo(writer);
        FillPattern2 area = new FillPattern2(Connection.Excel2007, context.GetSettings());
        if (format != null)
        {
            area.SetStyle(format.GetArea());
        }
        area.WriteTo(writer);
        if (format != null)
        {
            WriteFill(format.GetArea(), area.HasChanged());
        }
        writer.Write(EndRecord);

        bar = new CodeRecord(group.LeftMargin());
        bar.WriteTo(writer);
        writer.Write(BeginRecord);
        format = group.GetFormatOverride();
        line = new DrawCommand(Connection.Excel2007, context.GetSettings());
        if (format != null)
        {
            line.WriteFlaggedPixel(format.GetLine(), false);
        }
        line.WriteTo(writer);
        area = new FillPattern2(Connection.Excel2007, context.GetSettings());
        if (format != null)
        {
            area.SetStyle(format.GetArea());
        }
        area.WriteTo(writer);
        if (format != null)
        {
            WriteFill(format.GetArea(), area.HasChanged());
        }
        writer.Write(EndRecord);
    }

    private void WriteKindFlags(RecordKind kind)
    {
        FlagBlock flags = new FlagBlock();
        flags.ApplyCode(kind);
        flags.WriteTo(writer);
    }

    /// <summary>
    /// Writes the format record and kind flags. A group without a series record closes the group
    /// immediately; otherwise the line, area, marker, flags and labels parts are each written only
    /// when present.
    /// </summary>
    private void WriteDefaultDataFormat(DrawingObject group)
    {
        NameWriter format = new NameWriter();
        format.SetKind(group.ObjectKind());
        format.WriteTo(writer);
        writer.Write(BeginRecord);
        WriteKindFlags(group.ObjectKind());
        CellRecord3 series = group.Group();
        if (series == null)
        {
            writer.Write(EndRecord);
            return;
        }
        if (series.GetLine() != null)
        {
            DrawCommand line = new DrawCommand(connection, context.GetSettings());
            line.WriteFlaggedPixel(series.GetLine(), false);
            line.WriteTo(writer);
        }
        if (series.GetArea() != null)
        {
            FillPattern2 area = new FillPattern2(connection, context.GetSettings());
            area.SetStyle(series.GetArea());
            area.WriteTo(writer);
        }
        if (series.GetMarker() != null)
        {
            CountWriter marker = new CountWriter();
            marker.Load(series.GetMarker());
            marker.WriteTo(writer);
        }
        // One flags record covers both properties, so it is written when either smoothing or
        // shadow is set.
        if (series.IsSmoothed() || series.HasShadow())
        {
            FlagsRecord flags = new FlagsRecord(series.IsSmoothed(), false, series.HasShadow());
            flags.WriteTo(writer);
        }
        if (series.GetLabelSource() != null)
        {
            ReferenceWriter labels = new ReferenceWriter(context.GetConnection(), context.GetSettings());
            labels.Load(series.GetLabelSource(), 0);
            labels.WriteTo(writer);
        }
        writer.Write(EndRecord);
    }

    /// <summary>
    /// Writes the legend record with the dock position, an optional manual position, the text group
    /// and an optional frame. Extension records are written only when layout or text-properties
    /// data exists.
    /// </summary>
    private void WriteLegend()
    {
        RecordBase5 legend = workbook.GetLegend();
        SheetViewRecord record = new SheetViewRecord(connection);
        if (legend != null)
        {
            record.WriteProperties(workbook.GetLegend());
        }
        record.SetFlagState((byte)workbook.GetLegendText().GetDockPosition());
        record.WriteTo(writer);
        writer.Write(BeginRecord);
        int[] points = null;
        // The position record is written, and points obtained, only when the legend is not both
        // auto-positioned and auto-sized. In the automatic case points stays null and the checksum
        // ignores it.
        if (!workbook.GetLegend().IsAutoPosition() || !workbook.GetLegend().IsAutoSize())
        {
            ObjectPositionRecord position = new ObjectPositionRecord(true);
            points = position.WriteScaledPoints(workbook.GetLegendText());
            position.WriteTo(writer);
        }
        SharedFormulaRecord text = new SharedFormulaRecord(connection);
        // The text record returns five font bounds, which the text-properties extension reads by
        // index 0 through 4.
        int[] fontBounds = text.Load((RecordBase5)workbook.GetLegendText());
        text.WriteTo(writer);
        writer.Write(BeginRecord);
        ObjectPositionRecord textPosition = new ObjectPositionRecord(false);
        textPosition.WriteTo(writer);
        WriteFont(workbook.GetLegendText().GetFont(), workbook.GetLegendText().GetFontIndex(), 0, null);
        BlockWriter link = new BlockWriter();
        link.Initialize();
        link.WriteTo(writer);
        writer.Write(EndRecord);
        if (!workbook.GetLegend().IsDefaultFormat())
        {
            FlagSetter frame;
            // A fixed-size legend uses frame flag 2 and an auto-sized one uses 3, the same mapping
            // WriteFrame applies.
            if (!legend.IsAutoSize())
            {
                frame = new FlagSetter(2);
            }
            else
            {
                frame = new FlagSetter(3);
            }
            frame.UpdateFlags(legend);
            frame.WriteTo(writer);
            writer.Write(BeginRecord);
            DrawCommand border = new DrawCommand(connection, context.GetSettings());
            border.WriteFlaggedPixel(legend.GetBorder(), false);
            border.WriteTo(writer);
            WriteFormat(legend.GetArea());
            writer.Write(EndRecord);
        }
        CellValueWriter legendText = workbook.GetLegendText();
        bool hasExtensions = false;
        if (legendText.LayoutData != null || legendText.TextPropertiesData != null)
        {
            hasExtensions = true;
        }
        if (!hasExtensions)
        {
            writer.Write(EndRecord);
            return;
        }
        // Extension records are wrapped in a kind-9 block, opened with a second value of 1 and
        // closed with 0.
        ObjectIdRecord start = new ObjectIdRecord();
        start.Set(9, 1, 0, 0);
        start.WriteTo(writer);
        if (legendText.LayoutData != null)
        {
            // The checksum overwrites bytes 12 to 15 of the stored layout data, which therefore
            // must be at least 16 bytes long. The record is then built as two header bytes, two
            // bytes of length and the data.
            int checksum = ComputeLayoutChecksum(legendText, points);
            Array.Copy(BitConverter.GetBytes(checksum), 0, legendText.LayoutData, 12, 4);
            int layoutLength = legendText.LayoutData.Length;
            byte[] layoutRecord = new byte[layoutLength + 4];
            layoutRecord[0] = 157;
            layoutRecord[1] = 8;
            // Only the first two bytes of BitConverter's encoding of the length are copied into
            // the header.
            Array.Copy(BitConverter.GetBytes(layoutLength), 0, layoutRecord, 2, 2);
            Array.Copy(legendText.LayoutData, 0, layoutRecord, 4, layoutLength);
            writer.Write(layoutRecord);
        }
        if (legendText.TextPropertiesData != null)
        {
            TextPropertiesBlock properties = new TextPropertiesBlock();
            properties.Load(BiffSheetWriter.BuildFontRecord(legendText.GetFontData(), fontBounds[0], fontBounds[1], fontBounds[2], fontBounds[3], fontBounds[4]));
            int propertiesLength = legendText.TextPropertiesData.Length;
            byte[] propertiesRecord = new byte[propertiesLength + 4];
            propertiesRecord[0] = 165;
            propertiesRecord[1] = 8;
            Array.Copy(BitConverter.GetBytes(propertiesLength), 0, propertiesRecord, 2, 2);
            Array.Copy(legendText.TextPropertiesData, 0, propertiesRecord, 4, propertiesLength);
            writer.Write(propertiesRecord);
        }
        EndBlockRecord end = new EndBlockRecord();
        end.Set(9, 0, 0, 0);
        end.WriteTo(writer);
        writer.Write(EndRecord);
    }

    /// <summary>
    /// XORs the legend's X and Y with the manual position converted from points to pixels, then
    /// toggles the lowest bit once for each of X, Y and size that is not automatic. For example, 36
    /// points at 96 DPI gives 36*96/72+0.5 = 48.5, truncated to 48.
    /// </summary>
    private int ComputeLayoutChecksum(CellValueWriter text, int[] points)
    {
        int checksum = text.GetX() ^ text.GetY();
        if (points != null)
        {
            // Adding 0.5 before the cast rounds positive values to the nearest pixel instead of
            // truncating them.
            checksum ^= (int)(points[0] * context.GetDpi() / 72f + 0.5);
            checksum ^= (int)(points[1] * context.GetDpi() / 72f + 0.5);
        }
        checksum ^= text.HasAutoX() ? 0 : 1;
        checksum ^= text.HasAutoY() ? 0 : 1;
        checksum ^= text.IsAutoSize() ? 0 : 1;
        return checksum;
    }

    /// <summary>
    /// An auto-sized frame uses flag 3 and a fixed one uses 2. The border draw command receives the
    /// caller's flag, and the area fill follows inside the same group.
    /// </summary>
    internal void WriteFrame(RecordBase5 frame, bool flag)
    {
        FlagSetter setter;
        if (frame.IsAutoSize())
        {
            setter = new FlagSetter(3);
        }
        else
        {
            setter = new FlagSetter(2);
        }
        setter.UpdateFlags(frame);
        setter.WriteTo(writer);
        writer.Write(BeginRecord);
        DrawCommand border = new DrawCommand(connection, context.GetSettings());
        border.WriteFlaggedPixel(frame.GetBorder(), flag);
        border.WriteTo(writer);
        WriteFormat(frame.GetArea());
        writer.Write(EndRecord);
    }
}
