/*
 * Parses the drawing objects of a worksheet or chart from a stream of records and turns each one
 * into a typed shape that is added to a CellList. ReadRecords drives the work: it pulls record
 * bodies through LoadNextChunk, reads the drawing container header once, collects the drawing
 * bytes of each object, reads the object record that follows and hands both to ParseRecord.
 * ParseRecord builds the shape for the object type, fills it through ParseProperties, then lets a
 * per-kind reader consume text, formula and control sub-records. Nested groups sit on a stack that
 * tracks how many bytes each still expects, and CloseGroups closes them and rescales their
 * children. All readers share the cursor position and the recordId, data and length fields, so
 * each must leave the cursor exactly where the next reader expects it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Source of record bodies; LoadNextChunk asks it to read the record at the cursor and then
    /// takes its data and length.
    /// </summary>
    private BlockReader reader;

    /// <summary>
    /// Two-byte buffer reused by every cursor.ReadUInt16 call, so it holds nothing between calls.
    /// </summary>
    private byte[] scratch;

    /// <summary>
    /// Shared read position. Readers peek at the next two-byte id and Seek(-2) when it is not
    /// theirs, which leaves the id for the next reader.
    /// </summary>
    private RecordCursor cursor;

    /// <summary>
    /// Id of the record most recently peeked at; each peek overwrites it.
    /// </summary>
    private ushort recordId;

    /// <summary>
    /// Body of the chunk loaded last. Each LoadNextChunk replaces it, so an offset into it is only
    /// good until the next load.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// Byte count of the body in data. It is also overwritten directly by ReadTextRecords when that
    /// method only skips a record.
    /// </summary>
    private ushort length;

    /// <summary>
    /// Workbook-level source of defined names, the drawing group, fonts, the formula parser,
    /// external links and chart sources.
    /// </summary>
    private RowCollection workbook;

    private WorksheetRecord sheet;

    /// <summary>
    /// List that receives parsed shapes. It is set by SetCellList when a drawing container is met,
    /// otherwise taken from sheet.GetSorter(), and ParseRecord passes it to every new shape.
    /// </summary>
    private CellList cells;

    /// <summary>
    /// Either a SheetRenderer2 for a chart or the WorksheetRecord. SetCellList casts to
    /// WorksheetRecord when it is not a renderer, so any other type throws InvalidCastException
    /// there.
    /// </summary>
    private object owner;

    /// <summary>
    /// Set only when ReadRecords finds a defined range for the sheet; ParseRecord checks it
    /// together with namedRange before dropping combo boxes.
    /// </summary>
    private bool inNamedRange;

    /// <summary>
    /// Range found through the defined-name lookup in ReadRecords; its first row and column bounds
    /// decide which combo boxes are dropped.
    /// </summary>
    private CellRange5 namedRange;

    /// <summary>
    /// Stack of open CellContainer groups with the innermost on top. ParseProperties pushes a group
    /// when a group container starts, and CloseGroups pops groups once their remaining byte count
    /// reaches zero.
    /// </summary>
    private ArrayList groups;

    /// <summary>
    /// Only stores collaborators and sizes scratch to two bytes; groups is created by ReadRecords
    /// and cells stays null until a drawing container or the sorter supplies it.
    /// </summary>
    internal SheetRecordReader(BlockReader reader, RecordCursor cursor, RowCollection workbook, WorksheetRecord sheet, object owner)
    {
        this.reader = reader;
        this.cursor = cursor;
        scratch = new byte[2];

        this.sheet = sheet;
        this.workbook = workbook;
        this.owner = owner;
    }

    /// <summary>
    /// True when the parsed objects belong to a chart. In that case shapes are not registered in
    /// the sheet's lists and client anchors are read as four 32-bit values instead of cell
    /// positions.
    /// </summary>
    internal bool IsTableOwner
    {
        get
        {
            return owner is SheetRenderer2;
        }
    }

    /// <summary>
    /// Reads consecutive drawing and object records until an id it does not handle, then rewinds
    /// over that id and returns. Each pass handles one object, or skips the records that belong to
    /// id 127. The method also returns early after a solver container, or when an object record
    /// does not follow the drawing bytes.
    /// </summary>
    internal void ReadRecords()
    {
        // The stack is created once and kept across calls, so groups left open by an earlier call
        // are still on it.
        if (groups == null)
            groups = new ArrayList();

        // Steps back over the id the caller already consumed, so the first pass of the loop reads
        // it again.
        cursor.Seek(-2);
        inNamedRange = false;
        namedRange = null;

        // Charts skip the lookup, so for them namedRange stays null and no combo box is dropped.
        if (!IsTableOwner)
        {
            AreaReference area = workbook.GetDefinedNames().Find(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 2),
                sheet.GetItemCountValue());
            // A found name without a resolvable range leaves inNamedRange false, which also
            // disables the combo-box filter.
            if (area != null)
            {
                namedRange = area.GetRange();
                if (namedRange != null)
                    inNamedRange = true;
            }
        }

        // Every branch either loops for the next record or rewinds and returns, so the loop ends
        // at the first record that is not part of the drawing.
        while (true)
        {
            // Ids 60 and 236 are the ones this reader treats as carrying drawing bytes.
            recordId = cursor.ReadUInt16(scratch);

            if (recordId == 60 || recordId == 236)
            {
                LoadNextChunk();
                int offset = 0;

                // drawing container of the sheet
                if (data[2] == 2 && data[3] == 240)
                {
                    // The drawing id is the upper 12 bits of the 16-bit word at offset 8, the
                    // header of the container's first child. For example, the bytes 0x30 0x00 give
                    // 0x0030 >> 4 = 3.
                    int drawingId = BitConverter.ToInt16(data, offset + 8) >> 4;
                    cells = new CellList(workbook, sheet, workbook.GetDrawingGroup(), owner, drawingId);
                    // Keeps the drawing group's maximum id at least as large as any id read, so it
                    // never decreases.
                    if (drawingId > workbook.GetDrawingGroup().GetDrawingSettings().GetMaxDrawingId())
                        workbook.GetDrawingGroup().GetDrawingSettings().SetMaxDrawingId((ushort)drawingId);

                    // Must run before the next lines, which reach the drawing through cells.
                    SetCellList(cells);
                    // Skips the container header and the child header (8 bytes each) to land on
                    // the two 32-bit counts.
                    offset += 16;
                    cells.GetDrawing().GetDgRecord().SetShapeCount(BitConverter.ToInt32(data, offset));
                    cells.GetDrawing().GetDgRecord().SetLastShapeId(BitConverter.ToInt32(data, offset + 4));
                    // Offset 24 is the first record after the counts.
                    offset += 8;

                    byte[] blip = null;
                    ushort childType = 0;
                    // Walks the records after the counts. Type 0xF018 records are skipped whole,
                    // and a 0xF020 record is copied as the blip store data. The walk ends at the
                    // first 0xF003 record or at the end of the chunk.
                    do
                    {
                        childType = BitConverter.ToUInt16(data, offset + 2);
                        // For 0xF003 the header is skipped, then the whole record that follows it
                        // (8 plus its declared size), so offset lands on the next child inside the
                        // group.
                        if (childType == 0xF003)
                        {
                            offset += 8;
                            offset += 8 + BitConverter.ToInt32(data, offset + 4);
                        }
                        else if (childType == 0xF018)
                        {
                            offset += 8 + BitConverter.ToInt32(data, offset + 4);
                        }
                        else if (childType == 0xF020)
                        {
                            // The copy includes the 8-byte header. CheckRange throws
                            // ArgumentOutOfRangeException when the declared size runs past the end
                            // of data.
                            int blipSize = 8 + BitConverter.ToInt32(data, offset + 4);
                            CheckRange(data, offset, blipSize);
                            blip = new byte[blipSize];
                            Array.Copy(data, offset, blip, 0, blip.Length);
                            cells.GetDrawing().GetBlipStore().Data = blip;
                            offset += blip.Length;
                        }
                    }
                    while (childType != 0xF003 && offset < length);
                }

                // A chunk that held only the container header has no object bytes, so the loop
                // moves to the next record.
                if (offset >= length)
                    continue;

                // Chunks without a drawing container reuse the list already held by the sheet.
                if (cells == null)
                    cells = sheet.GetSorter();

                // solver container closes the drawing
                if (data[offset + 2] == 5 && data[offset + 3] == 240)
                {
                    // The copy size includes the 8-byte header. PartialRead follows continuation
                    // chunks when the record is longer than the rest of data. Reading ends after
                    // it.
                    int solverSize = BitConverter.ToInt32(data, offset + 4) + 8;
                    if (solverSize != 0)
                    {
                        byte[] solver = new byte[solverSize];
                        PartialRead(0, offset, solver, 0, solverSize);
                        cells.GetDrawing().GetSolverContainer().Data = solver;
                    }
                    return;
                }

                // The drawing bytes of one object, from offset to the end of this chunk.
                byte[] chunk = new byte[length - offset];
                Array.Copy(data, offset, chunk, 0, length - offset);
                recordId = cursor.ReadUInt16(scratch);

                // Drawing records that follow directly are appended. For example, a 100-byte chunk
                // followed by a 20-byte record gives 120 bytes, then 20 more bytes give 140.
                while (recordId == 60 || recordId == 236)
                {
                    LoadNextChunk();
                    byte[] joined = new byte[chunk.Length + length];
                    Array.Copy(chunk, 0, joined, 0, chunk.Length);
                    Array.Copy(data, 0, joined, chunk.Length, (int)length);
                    chunk = joined;
                    recordId = cursor.ReadUInt16(scratch);
                }

                // Object bytes must be followed by record 93. Otherwise the id is put back and
                // reading stops, and the collected bytes are discarded.
                if (recordId != 93)
                {
                    cursor.Seek(-2);
                    return;
                }

                // After this load, data holds the object record. ParseRecord reads its header from
                // data and walks the collected drawing bytes in chunk, with byte 4 choosing the
                // kind.
                LoadNextChunk();
                RecordBase record = ParseRecord(chunk, 0, MapRecordKind(data[4]));
                // Null is returned only for combo boxes on the defined range, which are neither
                // added nor attached to a group. Adding before CloseGroups lets the group code see
                // the shape already listed.
                if (record != null)
                {
                    cells.Add(record, (Stream)null);
                    CloseGroups(record);
                }
            }
            else if (recordId == 127)
            {
                // Records with id 127 are skipped. The 32-bit value at byte 4 is a total byte
                // count, and the first body covers length − 4 of it.
                LoadNextChunk();
                int total = BitConverter.ToInt32(data, 4);
                // For example, total 100 with length 40 leaves 64. Following records of 30 and 34
                // bytes are skipped by id, size and Seek, and the count reaches 0. Only each body
                // size is subtracted, not the 4 header bytes.
                int remaining = total - (length - 4);
                while (remaining > 0)
                {
                    recordId = cursor.ReadUInt16(scratch);
                    int size = cursor.ReadUInt16(scratch);
                    cursor.Seek(size);
                    remaining -= size;
                }
            }
            else
            {
                // Any other id ends the drawing. It is put back so the caller reads it next.
                cursor.Seek(-2);
                return;
            }
        }
    }

    /// <summary>
    /// Creates the shape object for kind, lets ParseProperties fill the header, flags and drawing
    /// properties from source and data, then runs the kind's own reader. Those readers take further
    /// records from the cursor, so the call order inside each case matches the record order.
    /// Charts, text boxes, pictures, check boxes and comments are also registered in sheet-level
    /// lists unless a chart owns the table. The result is null only for a combo box dropped by the
    /// defined-range filter.
    /// </summary>
    private RecordBase ParseRecord(byte[] source, int offset, RecordKind3 kind)
    {
        RecordBase record = null;
        int remaining = 0;

        switch (kind)
        {
            case RecordKind3.Group:
            {
                CellContainer group = new CellContainer(cells);
                record = group;
                // ParseProperties may return a different object than it was given, for example a
                // new container when a group record appears or a picture when a group carries
                // property 16644. The return value must therefore replace record.
                record = ParseProperties(out remaining, record, source, 0, data);
                break;
            }

            case RecordKind3.Line:
            {
                ButtonRecord line = new ButtonRecord(cells);
                record = line;
                record = ParseProperties(out remaining, record, source, 0, data);
                break;
            }

            case RecordKind3.Rectangle:
            {
                CellValue3 rectangle = new CellValue3(cells);
                record = rectangle;
                record = ParseProperties(out remaining, record, source, 0, data);
                // A nonzero remaining means the shape container is not complete in this chunk, so
                // its text box is read from the following records.
                if (remaining != 0)
                    ReadTextRecords(record, rectangle.GetTextBody(), true);
                break;
            }

            case RecordKind3.Oval:
            {
                ControlRecord oval = new ControlRecord(cells);
                record = oval;
                record = ParseProperties(out remaining, record, source, 0, data);
                if (remaining != 0)
                    ReadContinuation(record);
                break;
            }

            case RecordKind3.Arc:
            {
                ExpressionRecord arc = new ExpressionRecord(cells);
                record = arc;
                record = ParseProperties(out remaining, record, source, 0, data);
                if (remaining != 0)
                    ReadTextRecords(record, arc.GetTextBody(), true);
                break;
            }

            case RecordKind3.Chart:
            {
                // The chart source is picked by the sheet's item count. The shape is the chart's
                // view state, not the renderer itself.
                SheetRenderer2 chart = new SheetRenderer2(workbook.GetChartSource(sheet.GetItemCount()), cells);
                if (!IsTableOwner)
                    sheet.GetFormulas().Add(chart);
                record = chart.ViewState();
                record = ParseProperties(out remaining, record, source, 0, data);
                // The chart's own records follow directly, so a nested parser reads them from the
                // same cursor before control returns to ReadRecords.
                RecordParser2 parser = new RecordParser2(reader, cursor, workbook, sheet);
                parser.ReadSheetRecords(chart);
                break;
            }

            case RecordKind3.Text:
            {
                DerivedRecord textBox = new DerivedRecord(cells);
                // Text boxes are kept in the sheet's filter list as well as in cells.
                if (!IsTableOwner)
                    sheet.GetFilters().Add(textBox);
                record = textBox;
                record = ParseProperties(out remaining, record, source, 0, data);
                if (remaining > 0)
                    ReadTextRecords(record, textBox.GetTextBody(), true);
                break;
            }

            case RecordKind3.Button:
            {
                BooleanRecord button = new BooleanRecord(cells);
                record = button;
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadTextRecords(record, button.GetTextBody(), true);
                break;
            }

            case RecordKind3.Picture:
            {
                PictureData picture = new PictureData(cells);
                record = picture;
                record = ParseProperties(out remaining, record, source, 0, data);
                // ReadLabelRecord only reads from the sub-record chunks and does not replace them.
                // HasPendingChunk can still inspect them, and ReadCellValue can consume them
                // afterwards.
                ReadLabelRecord(picture);
                // When no embedded data is signalled, the object stays a plain picture and is
                // registered in the validations list.
                if (!HasPendingChunk(record))
                {
                    if (!IsTableOwner)
                        sheet.GetValidations().Add(picture);
                    break;
                }

                // The picture becomes an embedded object. Its fields are copied, its id is kept,
                // and its class name, storage id and link data come from the chunks through
                // ReadCellValue.
                CellValueRecord embedded = new CellValueRecord(cells);
                CopyContext context = new CopyContext(true);
                embedded.CopyFrom(record, context);
                embedded.SetId(record.GetId());
                record = embedded;
                if (!IsTableOwner)
                    sheet.GetMerges().Add(embedded);
                embedded.SetEmbedded(true);
                ReadCellValue(embedded);
                break;
            }

            case RecordKind3.Polygon:
            {
                SecondaryRecord polygon = new SecondaryRecord(cells);
                record = polygon;
                record = ParseProperties(out remaining, record, source, 0, data);
                break;
            }

            case RecordKind3.CheckBox:
            {
                FlagRecord2 checkBox = new FlagRecord2(cells);
                // Check boxes read their text first and then their state and link formula,
                // matching the order of the records that follow.
                if (!IsTableOwner)
                    sheet.GetComments().Add(checkBox);
                record = checkBox;
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadTextRecords(record, checkBox.GetTextBody(), true);
                ReadFormulaRecord(checkBox);
                break;
            }

            case RecordKind3.OptionButton:
            {
                CommentSource optionButton = new CommentSource(cells);
                record = optionButton;
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadTextRecords(record, optionButton.GetTextBody(), true);
                ReadSharedRecord(optionButton);
                break;
            }

            case RecordKind3.Label:
            {
                LinkedElement label = new LinkedElement(cells);
                record = label;
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadTextRecords(record, label.GetTextBody(), true);
                break;
            }

            case RecordKind3.Spinner:
            {
                ArrayRecord spinner = new ArrayRecord(cells);
                record = spinner;
                record = ParseProperties(out remaining, record, source, 0, data);
                break;
            }

            case RecordKind3.ScrollBar:
            {
                MergeRecord scrollBar = new MergeRecord(cells);
                record = scrollBar;
                record = ParseProperties(out remaining, record, source, 0, data);
                break;
            }

            case RecordKind3.ListBox:
            {
                CellFormula listBox = new CellFormula(cells);
                record = listBox;
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadNoteRecord(listBox);
                break;
            }

            case RecordKind3.GroupBox:
            {
                ExtensionListRecord groupBox = new ExtensionListRecord(cells);
                record = groupBox;
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadTextRecords(record, groupBox.GetTextBody(), true);
                break;
            }

            case RecordKind3.ComboBox:
            {
                ColumnRecord comboBox = new ColumnRecord(cells);
                record = comboBox;
                record = ParseProperties(out remaining, record, source, 0, data);

                // drop-downs of the filter range are not kept as shapes
                if (namedRange != null && inNamedRange && groups.Count == 0)
                {
                    // For example, with the range starting at row 4, columns 2 to 5, an anchor
                    // from row 4 to row 5 and from column 3 to column 4 meets every test, so the
                    // combo box is dropped. A box nested in a group (groups not empty) is always
                    // kept.
                    CellRange2 anchor = record.GetShape().GetAnchor();
                    if (anchor.GetTopRow() == namedRange.GetBounds().FirstRow
                        && anchor.GetBottomRow() == namedRange.GetBounds().FirstRow + 1
                        && anchor.GetRightColumn() - anchor.GetLeftColumn() >= 1
                        && anchor.GetRightColumn() <= namedRange.GetBounds().LastColumn + 1
                        && anchor.GetLeftColumn() >= namedRange.GetBounds().FirstColumn)
                        return null;
                }

                ReadColumnRecord(comboBox);
                break;
            }

            case RecordKind3.Comment:
            {
                // Comments are created in and added to the sheet's column collection rather than
                // cells, and their record comes from the comment object.
                CellEntry3 comment = new CellEntry3(sheet.GetColumns());
                sheet.GetColumns().Add(comment);
                record = comment.GetRecord();
                record = ParseProperties(out remaining, record, source, 0, data);
                ReadTextRecords(record, comment.GetTextBody(), true);
                break;
            }

            case RecordKind3.OfficeArt:
            {
                ColumnGroupRecord shape = new ColumnGroupRecord(cells);
                record = shape;
                record = ParseProperties(out remaining, record, source, 0, data);
                if (remaining != 0)
                    ReadContinuation(record);
                break;
            }

            default:
                // Kinds with no case, such as DialogBox and Form, get a bare record with no header
                // or drawing data read.
                record = new RecordBase(cells, kind, (object)cells);
                break;
        }

        return record;
    }

    /// <summary>
    /// Attaches a finished shape to the innermost open group and then closes every group, innermost
    /// first, whose remaining byte count has reached zero. Closing can grow a group to fit its
    /// children, and it rescales each child anchor from group coordinates to a 0–4000 scale of the
    /// group bounds. A record that is itself a group was just pushed by ParseProperties, so it is
    /// attached to the group below it and is not checked for closing.
    /// </summary>
    private void CloseGroups(RecordBase record)
    {
        if (groups.Count == 0)
            return;

        // count bounds which stack entries may be closed. For example, with groups [A, B] and B
        // just parsed, count drops to 1, B becomes a child of A, and only A can close.
        int count = groups.Count;
        if (record.GetKind() != RecordKind3.Group)
        {
            ((CellContainer)groups[count - 1]).AddChild(record);
        }
        else
        {
            count--;
            if (count > 0)
                ((CellContainer)groups[count - 1]).AddChild(record);
        }

        // The walk stops at the first group that still expects bytes, so an outer group never
        // closes before an inner one.
        for (int index = count - 1; index >= 0; index--)
        {
            if (((CellContainer)groups[index]).GetRemainingSize() != 0)
                return;

            CellContainer group = (CellContainer)groups[index];
            ArrayList children = group.GetChildren();
            bool grown = false;
            double scaleX = 1d;
            double scaleY = 1d;

            // Growing is only tried for groups without a fixed size and with nonzero pixel width
            // and height. It looks for the farthest right and bottom edge among the children.
            if (!group.HasFixedSize() && group.GetPixelWidth() != 0 && group.GetPixelHeight() != 0)
            {
                int right = group.GetBounds().Width + group.GetBounds().X;
                int bottom = group.GetBounds().Height + group.GetBounds().Y;
                for (int child = 0; child < children.Count; child++)
                {
                    RecordBase item = (RecordBase)children[child];
                    int itemRight = item.GetShape().GetAnchor().GetWidth() + item.GetShape().GetAnchor().GetLeft();
                    if (itemRight > right)
                        right = itemRight;
                    int itemBottom = item.GetShape().GetAnchor().GetHeight() + item.GetShape().GetAnchor().GetTop();
                    if (itemBottom > bottom)
                        bottom = itemBottom;
                }

                // A group grows only when a child passes its edge by more than 10 units. For
                // example, bounds X=0, Width=100 and a child reaching 150 give a new width of 150
                // and scaleX = 1.5.
                grown = right > group.GetBounds().Width + group.GetBounds().X + 10
                    || bottom > group.GetBounds().Height + group.GetBounds().Y + 10;

                if (grown)
                {
                    double width = right - group.GetBounds().X;
                    scaleX = width / group.GetBounds().Width;
                    double height = bottom - group.GetBounds().Y;
                    scaleY = height / group.GetBounds().Height;
                    group.GetBounds().Width = right - group.GetBounds().X;
                    group.GetBounds().Height = bottom - group.GetBounds().Y;
                }
            }

            // Each child anchor is turned into a fraction of the group bounds times 4000, rounded
            // half up. For example, with X=100 and Width=200, a left of 150 becomes 50/200·4000 +
            // 0.5 → 1000, and a width of 50 also becomes 1000. Only a negative left is clamped to
            // 0.
            for (int child = 0; child < children.Count; child++)
            {
                RecordBase item = (RecordBase)children[child];
                CellRange2 anchor = item.GetShape().GetAnchor();
                anchor.SetLeft((int)((double)(anchor.GetLeft() - group.GetBounds().X) / (double)group.GetBounds().Width * 4000d + 0.5));
                if (anchor.GetLeft() < 0)
                    anchor.SetLeft(0);
                anchor.SetTop((int)((double)(anchor.GetTop() - group.GetBounds().Y) / (double)group.GetBounds().Height * 4000d + 0.5));
                anchor.SetWidth((int)((double)anchor.GetWidth() / (double)group.GetBounds().Width * 4000d + 0.5));
                anchor.SetHeight((int)((double)anchor.GetHeight() / (double)group.GetBounds().Height * 4000d + 0.5));
            }

            // Pixel size is scaled by the same ratio as the bounds, so a group grown from 100 to
            // 150 units with a pixel width of 80 becomes 120.
            if (grown && !group.HasFixedSize())
            {
                group.SetPixelWidth((int)(group.GetPixelWidth() * scaleX));
                group.SetPixelHeight((int)(group.GetPixelHeight() * scaleY));
            }

            // Removing by index keeps the walk valid, because it moves toward the bottom of the
            // stack.
            groups.RemoveAt(index);
        }
    }

    /// <summary>
    /// Maps the object type byte at offset 4 of an object record to a kind. Types 6 and 13 both
    /// give Text. Unmapped values (10, 21–24, 26–28 and anything above 30) throw ArgumentException,
    /// which ends the read of the drawing.
    /// </summary>
    internal RecordKind3 MapRecordKind(byte objectType)
    {
        switch (objectType)
        {
            case 0:
                return RecordKind3.Group;
            case 1:
                return RecordKind3.Line;
            case 2:
                return RecordKind3.Rectangle;
            case 3:
                return RecordKind3.Oval;
            case 4:
                return RecordKind3.Arc;
            case 5:
                return RecordKind3.Chart;
            case 6:
                return RecordKind3.Text;
            case 7:
                return RecordKind3.Button;
            case 8:
                return RecordKind3.Picture;
            case 9:
                return RecordKind3.Polygon;
            case 11:
                return RecordKind3.CheckBox;
            case 12:
                return RecordKind3.OptionButton;
            case 13:
                return RecordKind3.Text;
            case 14:
                return RecordKind3.Label;
            case 15:
                return RecordKind3.DialogBox;
            case 16:
                return RecordKind3.Spinner;
            case 17:
                return RecordKind3.ScrollBar;
            case 18:
                return RecordKind3.ListBox;
            case 19:
                return RecordKind3.GroupBox;
            case 20:
                return RecordKind3.ComboBox;
            case 25:
                return RecordKind3.Comment;
            case 29:
                return RecordKind3.Form;
            case 30:
                return RecordKind3.OfficeArt;
            default:
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("Lfvcsd", 13));
        }
    }

    /// <summary>
    /// Cuts the object record from offset into its sub-records. Each one is a type byte, then a
    /// 16-bit body size at +2, then the body, for size + 4 bytes in all. A type 19 sub-record takes
    /// all bytes to the end of source. It may also take the bodies of following records with id 60,
    /// which changes the shared cursor, data and length.
    /// </summary>
    internal ArrayList SplitRecordChunks(byte[] source, int offset)
    {
        ArrayList chunks = new ArrayList();
        byte[] chunk = null;
        int size = 0;

        while (offset < source.Length)
        {
            // Type 19 is treated as the last sub-record, so the method returns from inside this
            // branch in every case.
            byte type = source[offset];
            if (type == 19)
            {
                // The extension to following records is taken only when the declared size stops
                // exactly one byte before the end and is smaller than what is left.
                size = BitConverter.ToUInt16(source, offset + 2);
                int total = source.Length - offset;

                if (size != 0 && size + 4 < total && size + offset + 4 == source.Length - 1)
                {
                    // list data continues in the following records
                    ArrayList parts = new ArrayList();
                    // Following id-60 records are appended until one does not have that id, or its
                    // body starts with the bytes 15, 0, 2 or 4, 240. Either record is left in
                    // place for the caller.
                    while (true)
                    {
                        recordId = cursor.ReadUInt16(scratch);
                        if (recordId != 60)
                        {
                            cursor.Seek(-2);
                            break;
                        }

                        LoadNextChunk();
                        // A record that starts with these bytes is drawing data, not list data.
                        // The Seek rewinds over its whole body and its 4 header bytes.
                        if (length > 4 && data[0] == 15 && data[1] == 0
                            && (data[2] == 4 || data[2] == 2) && data[3] == 240)
                        {
                            cursor.Seek(-(length + 4));
                            break;
                        }

                        parts.Add(data);
                        total += length;
                    }

                    // For example, source 50 bytes at offset 30 gives total 20. Parts of 10 and 5
                    // bytes make the chunk 35 bytes: 20 from source, then 10 and 5.
                    chunk = new byte[total];
                    Array.Copy(source, offset, chunk, 0, source.Length - offset);
                    total = source.Length - offset;
                    for (int index = 0; index < parts.Count; index++)
                    {
                        byte[] part = (byte[])parts[index];
                        Array.Copy(part, 0, chunk, total, part.Length);
                        total += part.Length;
                    }
                    chunks.Add(chunk);
                    return chunks;
                }

                // Without extension, the type 19 chunk is copied from offset to the end of source.
                chunk = new byte[source.Length - offset];
                Array.Copy(source, offset, chunk, 0, chunk.Length);
                chunks.Add(chunk);
                return chunks;
            }

            // Stops when the size field would start at or past the end of source. Trailing bytes
            // that cannot hold a size are dropped.
            if (offset + 2 >= source.Length)
                return chunks;

            // A declared size that runs past the end of source makes Array.Copy throw.
            size = BitConverter.ToUInt16(source, offset + 2);
            chunk = new byte[size + 4];
            Array.Copy(source, offset, chunk, 0, chunk.Length);
            chunks.Add(chunk);
            offset += chunk.Length;
        }

        return chunks;
    }

    /// <summary>
    /// Decides whether a picture carries an embedded object. The first type 9 chunk decides. If its
    /// 16-bit size at offset 2, minus (its 16-bit value at offset 4 plus 2), equals 4, the answer
    /// is true. Otherwise the answer is the flag from the last type 8 chunk before it. Without
    /// chunks, or without a type 9 chunk, the result is false.
    /// </summary>
    internal bool HasPendingChunk(RecordBase record)
    {
        ArrayList chunks = record.GetObjectData().Chunks;
        bool embedded = false;

        if (chunks == null || chunks.Count == 0)
            return false;

        for (int index = 0; index < chunks.Count; index++)
        {
            byte[] chunk = (byte[])chunks[index];
            // For example, size 20 and a value of 14 give 20 − 16 = 4, so the result is true.
            if (chunk[0] == 9)
            {
                int size = BitConverter.ToUInt16(chunk, 2);
                int formulaSize = BitConverter.ToUInt16(chunk, 4) + 2;
                if (size - formulaSize != 4)
                    return embedded;
                return true;
            }

            // Bit 1 of byte 4 sets the fallback flag. A later type 8 chunk overrides an earlier
            // one.
            if (chunk[0] == 8 && chunk.Length > 4)
                embedded = (chunk[4] & 2) != 0;
        }

        return false;
    }

    /// <summary>
    /// Consumes the sub-records of an embedded object. Type 0 and type 7 chunks are dropped. Type 8
    /// sets the options and checks the link type. Type 9 gives the class name and storage id, and
    /// all other chunks are kept. When the method runs to the end, the kept chunks replace the
    /// list, or it becomes null when none remain. The early returns leave the list untouched.
    /// </summary>
    internal void ReadCellValue(CellValueRecord record)
    {
        ArrayList chunks = record.GetObjectData().Chunks;
        if (chunks == null || chunks.Count == 0)
            return;

        ArrayList kept = new ArrayList();
        byte[] chunk = null;
        int offset = 0;

        for (int index = 0; index < chunks.Count; index++)
        {
            chunk = (byte[])chunks[index];
            byte type = chunk[0];
            // Type 0 chunks are skipped and not kept.
            if (type == 0)
                continue;

            switch (type)
            {
                // Type 7 chunks are dropped.
                case 7:
                    break;

                case 8:
                    // The link type is read after SetOptions, so it reflects this chunk's byte 4.
                    // A link type not in the list stops the whole method.
                    record.SetOptions(chunk[4]);
                    switch (record.GetLinkType())
                    {
                        case 0:
                        case 1:
                        case 3:
                        case 5:
                        case 8:
                        case 9:
                            break;
                        default:
                            return;
                    }
                    break;

                case 9:
                {
                    // formulaSize is the 16-bit value at offset 2.
                    offset = 2;
                    int formulaSize = BitConverter.ToUInt16(chunk, offset);
                    switch (record.GetLinkType())
                    {
                        case 0:
                        case 1:
                        case 5:
                        case 8:
                        case 9:
                        {
                            // The class name is at offset 18: a 16-bit character count, a flag
                            // byte, then the text. A nonzero flag means UTF-16 (two bytes per
                            // character), otherwise the compressed form. The storage id is 32 bits
                            // at the 16-bit value from offset 4, plus 6. For example, a value of
                            // 30 puts the id at 36.
                            int streamOffset = BitConverter.ToUInt16(chunk, offset + 2);
                            offset = 18;
                            int nameLength = BitConverter.ToUInt16(chunk, offset);
                            if (chunk[offset + 2] != 0)
                                record.SetClassName(Encoding.Unicode.GetString(chunk, offset + 3, nameLength * 2));
                            else
                                record.SetClassName(LengthPrefixWriter.ReadCompressedString(chunk, offset + 3, nameLength));
                            offset = streamOffset + 6;
                            record.SetStorageId(BitConverter.ToInt32(chunk, offset));
                            break;
                        }

                        case 3:
                        {
                            // For link type 3, the 16-bit value at offset 4 is compared with
                            // formulaSize. Equal to formulaSize − 2 means an external name
                            // reference; equal to formulaSize − 6 means the same layout as the
                            // other link types.
                            int linkSize = BitConverter.ToUInt16(chunk, offset + 2);
                            if (linkSize + 2 == formulaSize)
                            {
                                // Book index (16 bits at 13) and name index (32 bits at 15). The
                                // method returns early when the external link list is empty or the
                                // book index is out of range.
                                int bookIndex = BitConverter.ToInt16(chunk, 13);
                                int nameIndex = BitConverter.ToInt32(chunk, 15);
                                BlockList links = workbook.GetExternalLinks();
                                if (links == null || links.Count == 0 || bookIndex >= links.Count)
                                    return;
                                if (bookIndex < 0)
                                    return;

                                CellBlock3 link = links.GetItem(bookIndex);
                                if (link.GetFileName() != null)
                                {
                                    string className = null;
                                    string sourcePath = null;
                                    link.GetPaths(out className, out sourcePath);
                                    record.SetClassName(className);
                                    record.SetSourcePath(sourcePath, true, false);
                                    record.SetLinkIndex(bookIndex);
                                }

                                // The name index is 1-based, so index 1 reads entry 0. This branch
                                // returns before the chunk list is replaced.
                                DefinedName name = (DefinedName)link.GetNames()[nameIndex - 1];
                                record.SetStorageId(name.GetIndex());
                                return;
                            }

                            // Any other size relation ends the method without replacing the chunk
                            // list.
                            if (linkSize + 6 != formulaSize)
                                return;

                            int streamOffset = BitConverter.ToUInt16(chunk, offset + 2);
                            offset = 18;
                            int nameLength = BitConverter.ToUInt16(chunk, offset);
                            if (chunk[offset + 2] != 0)
                                record.SetClassName(Encoding.Unicode.GetString(chunk, offset + 3, nameLength * 2));
                            else
                                record.SetClassName(LengthPrefixWriter.ReadCompressedString(chunk, offset + 3, nameLength));
                            offset = streamOffset + 6;
                            record.SetStorageId(BitConverter.ToInt32(chunk, offset));
                            break;
                        }

                        default:
                            break;
                    }
                    break;
                }

                default:
                    kept.Add(chunk);
                    break;
            }
        }

        // Replacing the list here stops later passes from treating these chunks as unknown data.
        if (kept.Count > 0)
            record.GetObjectData().Chunks = kept;
        else
            record.GetObjectData().Chunks = null;
    }

    /// <summary>
    /// Reads a picture's link flags and source formula from its sub-records without removing them,
    /// so HasPendingChunk and ReadCellValue can still use them. A flag value outside the accepted
    /// set stops the scan.
    /// </summary>
    internal void ReadLabelRecord(PictureData picture)
    {
        ArrayList chunks = picture.GetObjectData().Chunks;
        if (chunks == null || chunks.Count == 0)
            return;

        byte[] chunk = null;
        for (int index = 0; index < chunks.Count; index++)
        {
            chunk = (byte[])chunks[index];
            byte type = chunk[0];
            if (type == 0)
                continue;

            // Only a type 8 chunk whose byte 2 is 2 is used.
            if (type == 8)
            {
                if (chunk[2] != 2)
                    continue;

                // The value is stored through Opacity(byte) and read back. Values 0, 1, 3, 8 and 9
                // let the scan go on; any other value returns.
                picture.Opacity(chunk[4]);
                byte flags = picture.Opacity();
                switch (flags)
                {
                    case 0:
                    case 1:
                    case 3:
                    case 8:
                    case 9:
                        continue;
                    default:
                        return;
                }
            }
            else if (type == 9)
            {
                // A zero formula size at offset 4 means no formula. The token size at offset 6 is
                // handed to the workbook's parser together with the chunk.
                int formulaSize = BitConverter.ToUInt16(chunk, 4);
                if (formulaSize == 0)
                    continue;

                int tokensSize = BitConverter.ToUInt16(chunk, 6);
                picture.SetFormula(workbook.GetFormulaParser().ParseFormula(12, tokensSize, chunk, 0, 0, false));
                // When the parsed text starts with the prefix returned by Decrypt, its first
                // character is removed.
                if (picture.GetFormula() != null
                    && picture.GetFormula().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 12)))
                    picture.SetFormula(picture.GetFormula().Substring(1));
            }
        }
    }

    /// <summary>
    /// Takes the check state, 3D flag and link formula of a check box from its sub-records. All
    /// other nonzero types are kept. The loop runs from the last chunk back, so kept ends in
    /// reverse of the original order.
    /// </summary>
    internal void ReadFormulaRecord(FlagRecord2 checkBox)
    {
        ArrayList chunks = checkBox.GetObjectData().Chunks;
        if (chunks == null || chunks.Count == 0)
            return;

        ArrayList kept = new ArrayList();
        byte[] chunk = null;
        int offset = 0;

        for (int index = chunks.Count - 1; index >= 0; index--)
        {
            chunk = (byte[])chunks[index];
            byte type = chunk[0];
            if (type == 0)
                continue;

            // Byte 4 gives the state: 0 unchecked, 1 checked, 2 mixed. Other values leave the
            // state unchanged.
            if (type == 10 || type == 18)
            {
                offset = 4;
                switch (chunk[offset])
                {
                    case 0:
                        checkBox.SetCheckState(FlagState.Unchecked);
                        break;
                    case 1:
                        checkBox.SetCheckState(FlagState.Checked);
                        break;
                    case 2:
                        checkBox.SetCheckState(FlagState.Mixed);
                        break;
                }

                // Only type 18 has the 3D bit. A clear bit 0 in byte 10 means 3D.
                if (chunk[0] == 18)
                    checkBox.SetIs3D((chunk[10] & 1) == 0);
            }
            else if (type == 20)
            {
                // The formula length is the single byte at 4, and the formula starts at byte 10.
                // For example, chunk[4] = 5 copies bytes 10 to 14.
                offset = 4;
                int formulaSize = chunk[offset];
                offset += 6;
                byte[] formula = new byte[formulaSize];
                Array.Copy(chunk, offset, formula, 0, formulaSize);
                checkBox.SetLinkFormula(formula);
            }
            else
            {
                kept.Add(chunk);
            }
        }

        // The list becomes null when every chunk was consumed, or when all were type 0.
        if (kept.Count > 0)
            checkBox.GetObjectData().Chunks = kept;
        else
            checkBox.GetObjectData().Chunks = null;
    }

    /// <summary>
    /// Handles option buttons the same way as check boxes: checked only when byte 4 is exactly 1,
    /// 3D from bit 0 of byte 10 for type 18, and the link formula from type 20. Types 11 and 17 are
    /// dropped. Other chunks are kept in reverse order.
    /// </summary>
    internal void ReadSharedRecord(CommentSource optionButton)
    {
        ArrayList chunks = optionButton.GetObjectData().Chunks;
        if (chunks == null || chunks.Count == 0)
            return;

        ArrayList kept = new ArrayList();
        byte[] chunk = null;
        int offset = 0;

        for (int index = chunks.Count - 1; index >= 0; index--)
        {
            chunk = (byte[])chunks[index];
            byte type = chunk[0];
            if (type == 0)
                continue;

            switch (type)
            {
                case 10:
                case 18:
                    offset = 4;
                    // Any byte value other than 1, including 2, is read as unchecked.
                    optionButton.SetChecked(chunk[offset] == 1);
                    if (chunk[0] == 18)
                        optionButton.SetIs3D((chunk[10] & 1) == 0);
                    break;

                // These types are consumed without storing anything.
                case 11:
                case 17:
                    break;

                case 20:
                {
                    offset = 4;
                    int formulaSize = chunk[offset];
                    offset += 6;
                    byte[] formula = new byte[formulaSize];
                    Array.Copy(chunk, offset, formula, 0, formulaSize);
                    optionButton.SetLinkFormula(formula);
                    break;
                }

                default:
                    kept.Add(chunk);
                    break;
            }
        }

        if (kept.Count > 0)
            optionButton.GetObjectData().Chunks = kept;
        else
            optionButton.GetObjectData().Chunks = null;
    }

    /// <summary>
    /// Reads a combo box's link formula, list source, selection, 3D flag, drop line count and
    /// inline items. A combo box whose anchor is hidden is left untouched. Type 12 chunks are
    /// dropped, and unknown chunks are kept in reverse order.
    /// </summary>
    internal void ReadColumnRecord(ColumnRecord comboBox)
    {
        if (comboBox.GetShape().GetAnchor().IsHidden())
            return;

        ArrayList chunks = comboBox.GetObjectData().Chunks;
        if (chunks == null || chunks.Count == 0)
            return;

        ArrayList kept = new ArrayList();
        byte[] chunk = null;
        int offset = 0;
        int count = 0;

        for (int index = chunks.Count - 1; index >= 0; index--)
        {
            chunk = (byte[])chunks[index];
            byte type = chunk[0];
            if (type == 0)
                continue;

            switch (type)
            {
                // Type 12 is consumed without storing anything.
                case 12:
                    break;

                case 14:
                {
                    // The formula length is 16 bits at 4, and the formula bytes start at 10.
                    offset = 4;
                    count = BitConverter.ToUInt16(chunk, offset);
                    offset += 6;
                    byte[] formula = new byte[count];
                    Array.Copy(chunk, offset, formula, 0, count);
                    comboBox.SetLinkFormula(formula);
                    break;
                }

                case 19:
                {
                    // Type 19 layout: a 16-bit formula length at 4 and a count byte at 6. When the
                    // formula length is nonzero, count bytes from offset 12 become the link data,
                    // and offset moves past the formula.
                    offset = 4;
                    int formulaLength = BitConverter.ToUInt16(chunk, offset);
                    count = chunk[offset + 2];
                    offset += 2;
                    if (formulaLength != 0)
                    {
                        byte[] link = new byte[count];
                        Array.Copy(chunk, offset + 6, link, 0, count);
                        comboBox.SetLinkData(link);
                        offset += formulaLength;
                    }

                    // With no formula, the fields fall as follows: selection at 8, flags at 10,
                    // drop lines at 16 and items from 24. A formula of length n moves each of
                    // these by n.
                    offset += 2;
                    int selected = BitConverter.ToUInt16(chunk, offset) - 1;
                    if (selected >= 0)
                        comboBox.SetSelectedIndex(selected);

                    // Bit 3 clear means 3D, and bit 1 set means the chunk holds inline items. The
                    // selection is stored minus one, so 0 means nothing selected.
                    comboBox.SetIs3D((chunk[offset + 2] & 8) == 0);
                    bool hasItems = (chunk[offset + 2] & 2) != 0;
                    // Two steps of 6 and one of 4 bring offset to the start of the item list.
                    offset += 6;
                    comboBox.SetDropLines((int)BitConverter.ToUInt16(chunk, offset + 2));
                    offset += 6;
                    offset += 4;

                    // Items are read only for an inline list with no formula. count is a byte, so
                    // at most 255 items are read, and reading stops at the end of the chunk.
                    if (hasItems && formulaLength == 0 && count != 0 && offset < chunk.Length)
                    {
                        ArrayList items = new ArrayList();
                        for (int item = 0; item < count && offset < chunk.Length; item++)
                        {
                            // Each item is a 16-bit length, a flag byte, then UTF-16 or ASCII
                            // text. For example, length 3 with flag 0 reads 3 ASCII bytes and
                            // moves offset by 6.
                            int textLength = BitConverter.ToUInt16(chunk, offset);
                            if (chunk[offset + 2] != 0)
                            {
                                items.Add(Encoding.Unicode.GetString(chunk, offset + 3, textLength * 2));
                                offset += 3 + textLength * 2;
                            }
                            else
                            {
                                items.Add(Encoding.ASCII.GetString(chunk, offset + 3, textLength));
                                offset += 3 + textLength;
                            }
                        }

                        // The items are copied into a new array, which replaces any earlier list.
                        comboBox.Items = new string[items.Count];
                        for (int item = 0; item < items.Count; item++)
                            comboBox.Items[item] = (string)items[item];
                    }
                    break;
                }

                default:
                    kept.Add(chunk);
                    break;
            }
        }

        if (kept.Count > 0)
            comboBox.GetObjectData().Chunks = kept;
        else
            comboBox.GetObjectData().Chunks = null;
    }

    /// <summary>
    /// Shared layout of a link formula sub-record: a 16-bit length at 4, formula bytes from 10.
    /// </summary>
    private void ReadLinkFormula(RecordBase record, byte[] chunk)
    {
        int offset = 4;
        int formulaSize = BitConverter.ToUInt16(chunk, offset);
        offset += 6;
        byte[] formula = new byte[formulaSize];
        Array.Copy(chunk, offset, formula, 0, formulaSize);
        record.SetLinkFormula(formula);
    }

    /// <summary>
    /// Reads a list box's sub-records. A type 12 chunk fills six settings, a type 14 chunk gives
    /// the link formula, and a type 19 chunk gives the list source, the selection mode and the
    /// selected items. A hidden anchor leaves the chunks untouched. Chunks of other types are kept,
    /// in reverse of their original order.
    /// </summary>
    internal void ReadNoteRecord(CellFormula listBox)
    {
        if (listBox.GetShape().GetAnchor().IsHidden())
            return;

        ArrayList chunks = listBox.GetObjectData().Chunks;
        if (chunks == null || chunks.Count == 0)
            return;

        ArrayList kept = new ArrayList();
        byte[] chunk = null;
        int offset = 0;
        int count = 0;

        for (int index = chunks.Count - 1; index >= 0; index--)
        {
            chunk = (byte[])chunks[index];
            byte type = chunk[0];
            if (type == 0)
                continue;

            switch (type)
            {
                // Five 16-bit values from offset 8 to 16 and bit 7 of byte 22 are read. Because
                // the loop runs backwards, this chunk's IsShared wins over a type 19 chunk that
                // comes after it.
                case 12:
                    offset = 8;
                    listBox.RowIndex((int)BitConverter.ToUInt16(chunk, offset));
                    listBox.ColumnIndex((int)BitConverter.ToUInt16(chunk, offset + 2));
                    listBox.SheetIndex((int)BitConverter.ToUInt16(chunk, offset + 4));
                    listBox.FormatVersion((int)BitConverter.ToUInt16(chunk, offset + 6));
                    listBox.TokenLimit((int)BitConverter.ToUInt16(chunk, offset + 8));
                    listBox.IsShared((chunk[offset + 14] & 128) == 0);
                    break;

                case 14:
                {
                    offset = 4;
                    count = BitConverter.ToUInt16(chunk, offset);
                    offset += 6;
                    byte[] formula = new byte[count];
                    Array.Copy(chunk, offset, formula, 0, count);
                    listBox.SetLinkFormula(formula);
                    break;
                }

                case 19:
                {
                    // The offsets match the combo box layout. With no formula, the selection is at
                    // 8, the flags at 10 and the per-item bytes start at 14.
                    offset = 4;
                    int formulaLength = BitConverter.ToUInt16(chunk, offset);
                    count = chunk[offset + 2];
                    offset += 2;
                    if (formulaLength != 0)
                    {
                        byte[] link = new byte[count];
                        Array.Copy(chunk, offset + 6, link, 0, count);
                        listBox.Data(link);
                        offset += formulaLength;
                    }

                    offset += 2;
                    // Bit 3 clear gives true. Bits 4 and 5 choose the selection mode: 0 single, 16
                    // multiple, 32 extended. The value 48 leaves the mode as it was.
                    listBox.IsShared((chunk[offset + 2] & 8) == 0);
                    int selectionType = chunk[offset + 2] & 48;
                    if (selectionType == 0)
                        listBox.FormulaType(AlignmentKind.Single);
                    else if (selectionType == 16)
                        listBox.FormulaType(AlignmentKind.Multiple);
                    else if (selectionType == 32)
                        listBox.FormulaType(AlignmentKind.Extended);

                    // A stored selection of 0 means none. Only single selection builds the indexes
                    // from it.
                    int selected = BitConverter.ToUInt16(chunk, offset) - 1;
                    if (selected >= 0 && listBox.FormulaType() == AlignmentKind.Single)
                        listBox.BuildIndexes(selected);

                    // Multiple and extended modes read one byte per cell, and a nonzero byte marks
                    // that item selected. For example, three cells with bytes 0, 1, 1 give the
                    // indexes 1 and 2. Reading stops at the end of the chunk.
                    offset += 6;
                    int cellCount = listBox.CellCount();
                    if (listBox.FormulaType() != AlignmentKind.Single)
                    {
                        listBox.Indexes(new ArrayList());
                        for (int item = 0; item < cellCount && offset + item < chunk.Length; item++)
                        {
                            if (chunk[offset + item] != 0)
                                listBox.Indexes().Add((ushort)item);
                        }
                    }
                    break;
                }

                default:
                    kept.Add(chunk);
                    break;
            }
        }

        if (kept.Count > 0)
            listBox.GetObjectData().Chunks = kept;
        else
            listBox.GetObjectData().Chunks = null;
    }

    /// <summary>
    /// Reads the common fixed part of an object record: the 16-bit id at 6 and flag bits in bytes 8
    /// and 9. Any bytes from 22 on are split into sub-record chunks when the record is longer than
    /// 26 bytes.
    /// </summary>
    private void ReadObjectHeader(RecordBase record, byte[] header)
    {
        // Raising the owner's maximum keeps it at least as large as any id read, so newly created
        // shapes can use a higher one.
        record.SetId(BitConverter.ToUInt16(header, 6));
        if (record.GetId() > record.GetOwner().GetMaxId())
            record.GetOwner().SetMaxId((int)record.GetId());

        record.GetObjectData().SetLocked((header[8] & 1) != 0);
        record.GetObjectData().SetPrintable((header[8] & 16) != 0);
        record.GetObjectData().SetUserInterface((header[9] & 1) != 0);
        record.GetObjectData().SetAutoFill((header[9] & 32) != 0);
        record.GetObjectData().SetAutoLine((header[9] & 64) != 0);

        // SplitRecordChunks may read following records and so replace the shared data and length.
        // The header array passed in stays as it was.
        if (header.Length > 26)
            record.GetObjectData().Chunks = SplitRecordChunks(header, 22);
    }

    /// <summary>
    /// Reads the object header into record, then walks the drawing records in source from offset.
    /// Each record's type is read at offset + 2 and the offset moves past the record. Group and
    /// shape containers charge their full size to the innermost open group, which is how
    /// CloseGroups later knows a group is done. containerSize counts the unread bytes of the
    /// current shape container. The walk stops when it reaches zero or the end of source, and what
    /// is left is returned in remaining.
    /// </summary>
    private RecordBase ParseProperties(out int remaining, RecordBase record, byte[] source, int offset, byte[] header)
    {
        ReadObjectHeader(record, header);
        record.GetShape().GetProperties().Clear();
        record.GetShape().Reset();

        // Properties and the shape state were cleared just before this, so nothing from an earlier
        // parse of the same record stays.
        CellContainer group = null;
        int size = 0;
        int containerSize = 0;
        ushort propertyId = 0;
        int propertySize = 0;
        // Cleared only for a 0xF122 record that went to an earlier shape, so that record is not
        // charged to containerSize; it is set again at the end of each pass.
        bool tracking = true;
        bool isGroup = false;

        // Example: a shape container of size 100 sets containerSize to 108. Its own header takes
        // 8, leaving 100. A following 0xF00A record with size 8 takes 16, leaving 84, and so on
        // until 0.
        while (true)
        {
            ushort type = BitConverter.ToUInt16(source, offset + 2);
            switch (type)
            {
                // A group container opens a group. Its full size plus header is charged to the
                // enclosing group, and the new group starts with its own size as remaining. Only
                // its header is skipped, so its children are walked next.
                case 0xF003:
                {
                    isGroup = true;
                    int groupSize = BitConverter.ToInt32(source, offset + 4);
                    // The charge to the enclosing group is made before the new group is pushed, so
                    // a group is never charged for itself.
                    if (groups.Count != 0)
                    {
                        group = (CellContainer)groups[groups.Count - 1];
                        group.SetRemainingSize(group.GetRemainingSize() - (8 + groupSize));
                    }

                    // If the record is not a container yet, it is replaced by a new one with the
                    // header read again. The caller gets this container back.
                    if (!(record is CellContainer))
                    {
                        record = new CellContainer(cells);
                        ReadObjectHeader(record, header);
                    }

                    group = (CellContainer)record;
                    group.SetRemainingSize(groupSize);
                    groups.Add(group);
                    offset += 8;
                    break;
                }

                // The shape container sets containerSize, including its 8-byte header, and charges
                // that amount to the innermost group.
                case 0xF004:
                    containerSize = BitConverter.ToInt32(source, offset + 4) + 8;
                    size = 0;
                    if (groups.Count != 0)
                    {
                        group = (CellContainer)groups[groups.Count - 1];
                        group.SetRemainingSize(group.GetRemainingSize() - containerSize);
                    }
                    offset += 8;
                    break;

                // Group bounds are stored as left, top, right and bottom, and kept as position and
                // size. For example, 0, 0, 400, 300 gives Width 400 and Height 300.
                case 0xF009:
                    isGroup = true;
                    offset += 8;
                    size = 16;
                    group = (CellContainer)groups[groups.Count - 1];
                    group.GetBounds().X = BitConverter.ToInt32(source, offset);
                    group.GetBounds().Y = BitConverter.ToInt32(source, offset + 4);
                    // CloseGroups divides by these widths and heights when it rescales the
                    // children.
                    group.GetBounds().Width = BitConverter.ToInt32(source, offset + 8) - group.GetBounds().X;
                    group.GetBounds().Height = BitConverter.ToInt32(source, offset + 12) - group.GetBounds().Y;
                    offset += 16;
                    break;

                // The shape type is the upper 12 bits of the first header word. The 32-bit id and
                // flags follow the header.
                case 0xF00A:
                    size = 8;
                    record.GetShape().GetShapeRecord().SetShapeType((int)(short)(BitConverter.ToUInt16(source, offset) >> 4));
                    offset += 8;
                    record.GetShape().GetShapeRecord().SetShapeId(BitConverter.ToInt32(source, offset));
                    record.GetShape().GetShapeRecord().SetShapeFlags(BitConverter.ToInt32(source, offset + 4));
                    offset += 8;
                    break;

                // A property table. Each entry is 6 bytes (a 16-bit id and a 32-bit value).
                // Entries whose id has bit 15 set have extra bytes, stored after the table in
                // entry order, and valueOffset walks through them.
                case 0xF00B:
                {
                    // The entry count is the upper 12 bits of the header word. For example, 0x0043
                    // >> 4 gives 4 entries, so the extra bytes start 24 bytes after the header.
                    int count = BitConverter.ToInt16(source, offset) >> 4;
                    size = BitConverter.ToInt32(source, offset + 4);
                    offset += 8;
                    // size is set again below from the bytes actually walked, so the containerSize
                    // bookkeeping uses that figure.
                    int valueOffset = offset + count * 6;
                    int start = offset;

                    for (int index = 0; index < count; index++)
                    {
                        propertyId = BitConverter.ToUInt16(source, offset);
                        propertySize = BitConverter.ToInt32(source, offset + 2);

                        // Entries with id 904 are passed over without being stored.
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                if (propertyId != 4)
                                {
                                    record.GetShape().GetProperties().SetProperty(propertyId, CellValueType.Simple, (object)propertySize);
                                }
                                else
                                {
                                    // Property 4 holds a fixed-point angle. It is negated when
                                    // exactly one flip is set, then moved into 0–360. For example,
                                    // 30 with one flip becomes −30 and then 330.
                                    double rotation = BlockWriter.FixedToDouble(propertySize);
                                    if (record.IsFlippedHorizontally() ^ record.IsFlippedVertically())
                                        rotation = -rotation;
                                    if (rotation < 0d)
                                        rotation += 360d;
                                    record.GetShape().GetProperties().SetRotation(propertyId, (float)rotation);
                                }
                            }
                            else if (propertySize != 0)
                            {
                                // Entries with extra bytes are stored as raw byte copies.
                                // CheckRange throws ArgumentOutOfRangeException when they run past
                                // source.
                                if (!BlockWriter.IsArrayProperty(propertyId, propertySize))
                                {
                                    CheckRange(source, valueOffset, propertySize);
                                    byte[] value = new byte[propertySize];
                                    Array.Copy(source, valueOffset, value, 0, propertySize);
                                    record.GetShape().GetProperties().SetProperty(propertyId, CellValueType.Complex, (object)value);
                                }
                                else
                                {
                                    // In an array value, the element count is the 16-bit value at
                                    // 0 and the element size the 16-bit value at 4, with 65520
                                    // read as 4.
                                    int elementSize = BitConverter.ToUInt16(source, valueOffset + 4);
                                    if (elementSize == 65520)
                                        elementSize = 4;
                                    // When count × size + 6 differs from the declared size, 6 is
                                    // added to it. For example, 3 elements of 4 bytes declared as
                                    // 12 become 18 copied bytes, and valueOffset moves by 18.
                                    int arraySize = BitConverter.ToUInt16(source, valueOffset) * elementSize;
                                    if (arraySize + 6 != propertySize)
                                        propertySize += 6;

                                    CheckRange(source, valueOffset, propertySize);
                                    byte[] value = new byte[propertySize];
                                    Array.Copy(source, valueOffset, value, 0, propertySize);
                                    record.GetShape().GetProperties().SetProperty(propertyId, CellValueType.ComplexArray, (object)value);
                                }
                                valueOffset += propertySize;
                            }
                        }

                        offset += 6;
                    }

                    // The whole table is charged against containerSize: entries plus extra bytes.
                    size = valueOffset - start;
                    offset = valueOffset;
                    break;
                }

                // The anchor inside a group is read as left, top, right and bottom and stored as
                // position and size. CloseGroups later rescales these values to the 0–4000 scale.
                case 0xF00F:
                {
                    offset += 8;
                    size = 16;
                    if (!(record is CellContainer))
                        group = (CellContainer)groups[groups.Count - 1];
                    else
                        group = (CellContainer)groups[groups.Count - 2];

                    // For example, left 100, top 50, right 300, bottom 150 give width 200 and
                    // height 100.
                    int left = BitConverter.ToInt32(source, offset);
                    record.GetShape().GetAnchor().SetLeft(left);
                    int top = BitConverter.ToInt32(source, offset + 4);
                    record.GetShape().GetAnchor().SetTop(top);
                    left = BitConverter.ToInt32(source, offset + 8) - left;
                    record.GetShape().GetAnchor().SetWidth(left);
                    top = BitConverter.ToInt32(source, offset + 12) - top;
                    record.GetShape().GetAnchor().SetHeight(top);
                    offset += 16;
                    break;
                }

                // The sheet anchor follows the 8-byte header and 2 flag bytes. After the 16 anchor
                // bytes, the flag byte sits at offset − 18.
                case 0xF010:
                {
                    size = 18;
                    offset += 10;
                    CellRange2 anchor = record.GetShape().GetAnchor();

                    // For a chart, the four values are 32-bit numbers stored as they are.
                    if (IsTableOwner)
                    {
                        anchor.SetLeft(BitConverter.ToInt32(source, offset));
                        anchor.SetTop(BitConverter.ToInt32(source, offset + 4));
                        anchor.SetWidth(BitConverter.ToInt32(source, offset + 8));
                        anchor.SetHeight(BitConverter.ToInt32(source, offset + 12));
                    }
                    else
                    {
                        // For a worksheet, the anchor is four pairs of 16-bit values. Each pair is
                        // a cell index and an offset inside that cell, and the offsets are capped
                        // at the CellRange2 maxima.
                        anchor.SetLeftColumn((int)BitConverter.ToUInt16(source, offset));
                        anchor.SetLeft((int)BitConverter.ToUInt16(source, offset + 2));
                        if (anchor.GetLeft() > CellRange2.MaxColumnOffset)
                            anchor.SetLeft((int)CellRange2.MaxColumnOffset);

                        anchor.SetTopRow((int)BitConverter.ToUInt16(source, offset + 4));
                        anchor.SetTop((int)BitConverter.ToUInt16(source, offset + 6));
                        anchor.SetRightColumn((int)BitConverter.ToUInt16(source, offset + 8));
                        anchor.SetWidth((int)BitConverter.ToUInt16(source, offset + 10));
                        if (anchor.GetWidth() > CellRange2.MaxColumnOffset)
                            anchor.SetWidth((int)CellRange2.MaxColumnOffset);

                        anchor.SetBottomRow((int)BitConverter.ToUInt16(source, offset + 12));
                        anchor.SetHeight((int)BitConverter.ToUInt16(source, offset + 14));
                        if (anchor.GetHeight() > CellRange2.MaxRowOffset)
                            anchor.SetHeight((int)CellRange2.MaxRowOffset);
                    }

                    anchor.SetAnchorType(Alignment.MoveAndSize);
                    offset += 16;

                    // The flag byte chooses placement: 1 move and size with size locked, 2 move
                    // only, 3 free floating, and anything else move and size.
                    switch (source[offset - 18])
                    {
                        case 1:
                            anchor.Placement = Alignment.MoveAndSize;
                            anchor.SetSizeLocked(true);
                            break;
                        case 2:
                            anchor.Placement = Alignment.Move;
                            break;
                        case 3:
                            anchor.Placement = Alignment.FreeFloating;
                            break;
                        default:
                            anchor.Placement = Alignment.MoveAndSize;
                            break;
                    }
                    break;
                }

                // An empty record: only its header is skipped.
                case 0xF011:
                    size = 0;
                    offset += 8;
                    break;

                // Tertiary properties use the same table layout as the main property table, but
                // each entry with extra bytes takes exactly the size it declares.
                case 0xF122:
                {
                    int count = BitConverter.ToInt16(source, offset) >> 4;
                    RecordBase target = record;
                    // With no shape container seen yet in this chunk, the properties go to the
                    // last shape already added. This one record is then not charged against
                    // containerSize.
                    if (containerSize == 0 && cells.Count != 0)
                    {
                        target = cells.GetItem(cells.Count - 1);
                        tracking = false;
                    }

                    size = BitConverter.ToInt32(source, offset + 4);
                    offset += 8;
                    int valueOffset = offset + count * 6;

                    for (int index = 0; index < count; index++)
                    {
                        propertyId = BitConverter.ToUInt16(source, offset);
                        propertySize = BitConverter.ToInt32(source, offset + 2);

                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                target.GetShape().GetTertiaryProperties().SetProperty(propertyId, CellValueType.Simple, (object)propertySize);
                            }
                            else if (propertySize != 0)
                            {
                                if (!BlockWriter.IsArrayProperty(propertyId, propertySize))
                                {
                                    CheckRange(source, valueOffset, propertySize);
                                    byte[] value = new byte[propertySize];
                                    Array.Copy(source, valueOffset, value, 0, propertySize);
                                    target.GetShape().GetTertiaryProperties().SetProperty(propertyId, CellValueType.Complex, (object)value);
                                }
                                else
                                {
                                    int arraySize = BitConverter.ToUInt16(source, valueOffset) * BitConverter.ToUInt16(source, valueOffset + 4);
                                    if (arraySize + 6 != propertySize)
                                        propertySize += 6;

                                    CheckRange(source, valueOffset, propertySize);
                                    byte[] value = new byte[propertySize];
                                    Array.Copy(source, valueOffset, value, 0, propertySize);
                                    target.GetShape().GetTertiaryProperties().SetProperty(propertyId, CellValueType.ComplexArray, (object)value);
                                }
                                valueOffset += propertySize;
                            }
                        }

                        offset += 6;
                    }

                    offset = valueOffset;
                    break;
                }

                // Records of any other type are kept whole, header included, among the shape's
                // unknown records, after a range check.
                default:
                {
                    size = BitConverter.ToInt32(source, offset + 4);
                    CheckRange(source, offset, size + 8);
                    byte[] unknown = new byte[size + 8];
                    Array.Copy(source, offset, unknown, 0, unknown.Length);
                    record.GetShape().GetUnknownRecords().Add(unknown);
                    offset += 8 + size;
                    break;
                }
            }

            // The walk ends when the container is used up or the source ends. An untracked record
            // ends it only at the end of source, and then reports no remaining bytes.
            if (tracking)
            {
                containerSize -= size + 8;
                if (containerSize == 0 || offset == source.Length)
                    break;
            }
            else if (offset == source.Length)
            {
                remaining = 0;
                return record;
            }

            tracking = true;
        }

        // A record read as a group kind, with no group container seen and property 16644 set, is
        // parsed again from offset 0 as a picture. The picture's result is returned instead.
        if (!isGroup && record.GetKind() == RecordKind3.Group
            && record.GetShape().GetProperties().Contains((ushort)16644))
        {
            PictureData picture = new PictureData(cells);
            record = picture;
            int pictureRemaining = 0;
            record = ParseProperties(out pictureRemaining, record, source, 0, data);
            remaining = pictureRemaining;
            return record;
        }

        // A nonzero value tells ParseRecord that the shape container goes on in the following
        // records.
        remaining = containerSize;
        return record;
    }

    /// <summary>
    /// Reads the drawing record that follows an oval or OfficeArt shape and applies its contents.
    /// If it finds the start of the next shape, it finishes this one, reads that shape's object
    /// record and returns the shape ParseRecord builds for it. Without a following drawing record,
    /// the id is put back and the shape is returned unchanged.
    /// </summary>
    private RecordBase ReadContinuation(RecordBase record)
    {
        recordId = cursor.ReadUInt16(scratch);
        if (recordId != 236 && recordId != 60)
        {
            cursor.Seek(-2);
            return record;
        }

        LoadNextChunk();
        byte[] chunk = data;
        int offset = 0;
        int propertyId = 0;
        int propertySize = 0;

        // The loop stops at the end of the chunk, and most branches return from inside it.
        while (offset + 2 < chunk.Length)
        {
            ushort type = BitConverter.ToUInt16(chunk, offset + 2);
            switch (type)
            {
                // A new group or shape container means the current shape is complete. It is added
                // and its groups are closed before the next object record is read.
                case 0xF003:
                case 0xF004:
                    CloseGroups(record);
                    recordId = cursor.ReadUInt16(scratch);
                    if (recordId != 93)
                    {
                        cursor.Seek(-2);
                        return record;
                    }

                    // This load puts the next object record into data, and its byte 4 picks the
                    // kind. The drawing bytes stay in chunk, which still refers to the earlier
                    // array.
                    LoadNextChunk();
                    cells.Add(record, (Stream)null);
                    CloseGroups(record);
                    return ParseRecord(chunk, offset, MapRecordKind(data[4]));

                // A solver container ends the drawing. It is copied, header included, through
                // PartialRead, which can cross into continuation chunks.
                case 0xF005:
                {
                    int solverSize = BitConverter.ToInt32(data, offset + 4) + 8;
                    if (solverSize == 0)
                        return record;

                    byte[] solver = new byte[solverSize];
                    PartialRead(0, offset, solver, 0, solverSize);
                    cells.GetDrawing().GetSolverContainer().Data = solver;
                    offset += solverSize;
                    return record;
                }

                // Text records follow only for these two kinds. The drawing record was already
                // consumed here, so ReadTextRecords is told not to skip one.
                case 0xF00D:
                {
                    RecordKind3 kind = record.GetKind();
                    if (kind == RecordKind3.Oval)
                    {
                        ReadTextRecords(record, ((ControlRecord)record).GetTextBody(), false);
                        return record;
                    }
                    if (kind == RecordKind3.OfficeArt)
                    {
                        ReadTextRecords(record, ((ColumnGroupRecord)record).GetTextBody(), false);
                        return record;
                    }
                    break;
                }

                // Tertiary properties are applied to this shape with the same layout as in
                // ParseProperties. The size field is read but not used, and offset moves past the
                // values.
                case 0xF122:
                {
                    int count = BitConverter.ToInt16(chunk, offset) >> 4;
                    BitConverter.ToInt32(chunk, offset + 4);
                    offset += 8;
                    int valueOffset = offset + count * 6;

                    for (int index = 0; index < count; index++)
                    {
                        propertyId = BitConverter.ToUInt16(chunk, offset);
                        propertySize = BitConverter.ToInt32(chunk, offset + 2);

                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                record.GetShape().GetTertiaryProperties().SetProperty((ushort)propertyId, CellValueType.Simple, (object)propertySize);
                            }
                            else if (propertySize != 0)
                            {
                                if (!BlockWriter.IsArrayProperty((ushort)propertyId, propertySize))
                                {
                                    CheckRange(chunk, valueOffset, propertySize);
                                    byte[] value = new byte[propertySize];
                                    Array.Copy(chunk, valueOffset, value, 0, propertySize);
                                    record.GetShape().GetTertiaryProperties().SetProperty((ushort)propertyId, CellValueType.Complex, (object)value);
                                }
                                else
                                {
                                    int arraySize = BitConverter.ToUInt16(chunk, valueOffset) * BitConverter.ToUInt16(chunk, valueOffset + 4);
                                    if (arraySize + 6 != propertySize)
                                        propertySize += 6;

                                    CheckRange(chunk, valueOffset, propertySize);
                                    byte[] value = new byte[propertySize];
                                    Array.Copy(chunk, valueOffset, value, 0, propertySize);
                                    record.GetShape().GetTertiaryProperties().SetProperty((ushort)propertyId, CellValueType.ComplexArray, (object)value);
                                }
                                valueOffset += propertySize;
                            }
                        }

                        offset += 6;
                    }

                    offset = valueOffset;
                    break;
                }

                // Any other record ends the continuation and leaves the rest of the chunk unread.
                default:
                    return record;
            }
        }

        return record;
    }

    /// <summary>
    /// Reads a text object record (id 438) and its continuation records into text: alignment, lock,
    /// orientation, an optional link formula, the characters and the font runs. A missing 438
    /// record puts the id back and returns. Missing continuation records after text was announced
    /// throw IOException.
    /// </summary>
    private void ReadTextRecords(RecordBase record, BindingHandler text, bool skipDrawing)
    {
        // When asked, one drawing record of id 236 or 60 is skipped first by its length. If a
        // different id is there, the method returns with that id put back.
        if (skipDrawing)
        {
            recordId = cursor.ReadUInt16(scratch);
            if (recordId != 236 && recordId != 60)
            {
                cursor.Seek(-2);
                return;
            }

            length = cursor.ReadUInt16(scratch);
            cursor.Seek((int)length);
        }

        // Only the length field was read above, so the cursor now sits on the next record's id.
        recordId = cursor.ReadUInt16(scratch);
        if (recordId != 438)
        {
            cursor.Seek(-2);
            return;
        }

        LoadNextChunk();

        // Bits 1–3 of byte 0 give horizontal alignment: 1 left, 2 center, 3 right, 4 justify, 7
        // distributed. Other values leave the alignment unchanged.
        switch ((data[0] & 15) >> 1)
        {
            case 1:
                text.SetHorizontalAlignment(ValueKind3.Left);
                break;
            case 2:
                text.SetHorizontalAlignment(ValueKind3.Center);
                break;
            case 3:
                text.SetHorizontalAlignment(ValueKind3.Right);
                break;
            case 4:
                text.SetHorizontalAlignment(ValueKind3.Justify);
                break;
            case 7:
                text.SetHorizontalAlignment(ValueKind3.Distributed);
                break;
        }

        // The upper four bits give vertical alignment, using the same codes for top, center,
        // bottom, justify and distributed.
        switch ((data[0] & 240) >> 4)
        {
            case 1:
                text.SetVerticalAlignment(ValueKind3.Top);
                break;
            case 2:
                text.SetVerticalAlignment(ValueKind3.Center);
                break;
            case 3:
                text.SetVerticalAlignment(ValueKind3.Bottom);
                break;
            case 4:
                text.SetVerticalAlignment(ValueKind3.Justify);
                break;
            case 7:
                text.SetVerticalAlignment(ValueKind3.Distributed);
                break;
        }

        // Bit 1 of byte 1 is the lock flag. Byte 2 gives orientation: 0 to 3 set a value, and
        // anything else leaves it.
        text.SetLocked((data[1] & 2) != 0);

        // Byte 2 selects horizontal, stacked, counter-clockwise or clockwise orientation.
        switch (data[2])
        {
            case 0:
                text.SetOrientation(FillKind.Horizontal);
                break;
            case 1:
                text.SetOrientation(FillKind.Stacked);
                break;
            case 2:
                text.SetOrientation(FillKind.CounterClockwise);
                break;
            case 3:
                text.SetOrientation(FillKind.Clockwise);
                break;
        }

        // The character count is at 10 and the run table length in bytes at 12. A nonzero value at
        // 16 means a link formula, whose byte length is at 18 and whose bytes start at 24.
        int textLength = BitConverter.ToUInt16(data, 10);
        int runsLength = BitConverter.ToUInt16(data, 12);
        int formulaSize = BitConverter.ToUInt16(data, 16);
        if (formulaSize != 0)
        {
            formulaSize = BitConverter.ToUInt16(data, 18);
            byte[] formula = new byte[formulaSize];
            Array.Copy(data, 24, formula, 0, formulaSize);
            record.SetLinkFormula(formula);
        }

        // Without text, two following id-60 records are skipped only when the first has a body of
        // exactly one byte. Otherwise the id and length (4 bytes) are put back.
        bool hasText = textLength != 0;
        if (!hasText)
        {
            recordId = cursor.ReadUInt16(scratch);
            if (recordId != 60)
            {
                cursor.Seek(-2);
                return;
            }

            // length is read directly from the cursor here and overwrites the shared field without
            // loading data.
            length = cursor.ReadUInt16(scratch);
            if (length != 1)
            {
                cursor.Seek(-4);
                return;
            }

            cursor.Seek(1);
            recordId = cursor.ReadUInt16(scratch);
            if (recordId != 60)
            {
                cursor.Seek(-2);
                return;
            }

            length = cursor.ReadUInt16(scratch);
            cursor.Seek((int)length);
            return;
        }

        // Characters are collected across id-60 records until the announced count is used up. Each
        // body starts with a flag byte. For example, a count of 10 is met by one 11-byte body with
        // flag 0, or by one 21-byte body with a nonzero flag, which means UTF-16.
        string value = "";
        while (textLength != 0)
        {
            recordId = cursor.ReadUInt16(scratch);
            if (recordId != 60)
                throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));

            // Each piece replaces data, so the text is copied out into value before the next load.
            LoadNextChunk();
            if (data[0] != 0)
            {
                value += Encoding.Unicode.GetString(data, 1, length - 1);
                textLength -= (length - 1) / 2;
            }
            else
            {
                value += LengthPrefixWriter.ReadCompressedString(data, 1, length - 1);
                textLength -= length - 1;
            }
        }

        text.SetText(value);
        // The run table must follow the text in its own id-60 record.
        recordId = cursor.ReadUInt16(scratch);
        if (recordId != 60)
            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));

        LoadNextChunk();
        int fontIndex = 0;

        // With more than two 8-byte runs, each run starts at a 16-bit character position with a
        // 16-bit font index, and ends where the next run starts. The loop stops 8 bytes before the
        // end, so the last entry only marks where the run before it ends.
        if (runsLength / 8 > 2)
        {
            int end = 0;
            int start = 0;
            int position = 0;
            while (position < length - 8)
            {
                start = BitConverter.ToUInt16(data, position);
                end = BitConverter.ToUInt16(data, position + 8);
                RichTextRun run = text.AddRun(start, end - start);
                // Indexes above 4 are lowered by one before the font list is used. For example, 6
                // reads entry 5. An index past the end of the list leaves the run's font
                // unchanged.
                fontIndex = BitConverter.ToUInt16(data, position + 2);
                if (fontIndex > 4)
                    fontIndex--;
                if (fontIndex < workbook.GetFonts().Count)
                    run.GetFont().Apply((FontInfo2)workbook.GetFonts()[fontIndex]);
                position += 8;
            }
            return;
        }

        // With two or fewer runs, the font at byte 2 applies to the whole text, using the same
        // index adjustment.
        fontIndex = BitConverter.ToUInt16(data, 2);
        if (fontIndex > 4)
            fontIndex--;
        if (fontIndex < workbook.GetFonts().Count)
            text.GetFont().Apply((FontInfo2)workbook.GetFonts()[fontIndex]);
    }

    /// <summary>
    /// Copies count bytes of the shared data, from offset, into target. When the range goes past
    /// length, it copies up to the end of the chunk, loads a continuation through
    /// ReadContinueChunk, and goes on from startOffset in the new chunk. It returns the offset just
    /// after the last byte copied.
    /// </summary>
    private int PartialRead(int startOffset, int offset, byte[] target, int position, int count)
    {
        // The simple case: the whole range fits in the current chunk.
        if (offset + count <= length)
        {
            Array.Copy(data, offset, target, position, count);
            offset += count;
            return offset;
        }

        // Each pass copies what is left of the chunk and moves to the next one, so data and length
        // change as a side effect.
        int chunkSize = 0;
        while (count - position > length)
        {
            chunkSize = length - offset;
            Array.Copy(data, offset, target, position, chunkSize);
            position += chunkSize;
            ReadContinueChunk();
            offset = startOffset;
        }

        chunkSize = count - position;
        Array.Copy(data, offset, target, position, chunkSize);
        offset += chunkSize;
        return offset;
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException unless the range from offset of count bytes lies inside
    /// source. Comparing count with Length − offset avoids overflowing offset + count. For example,
    /// length 10, offset 8 and count 3 throw, because 3 &gt; 2.
    /// </summary>
    private static void CheckRange(byte[] source, int offset, int count)
    {
        if (count < 0 || offset < 0 || offset > source.Length || count > source.Length - offset)
            throw new ArgumentOutOfRangeException("count");
    }

    /// <summary>
    /// Loads the next continuation body. Only ids 60, 235 and 236 are accepted; any other id throws
    /// FormulaException with InvalidRecord. Empty bodies are skipped by calling again.
    /// </summary>
    private void ReadContinueChunk()
    {
        recordId = cursor.ReadUInt16(scratch);
        ushort id = recordId;
        if (id != 60 && id != 235 && id != 236)
            throw new FormulaException(ErrorCode3.InvalidRecord, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 6));

        // A run of zero-length records recurses once per record until a body with data is found.
        LoadNextChunk();
        if (length == 0)
            ReadContinueChunk();
    }

    /// <summary>
    /// Makes list the target for new shapes, both here and in the owner, so later parsing and the
    /// owner share the same list.
    /// </summary>
    private void SetCellList(CellList list)
    {
        cells = list;

        if (owner is SheetRenderer2)
        {
            SheetRenderer2 renderer = (SheetRenderer2)owner;
            renderer.SetRowRange(list);
            return;
        }

        // The cast throws InvalidCastException when owner is neither a renderer nor a worksheet.
        WorksheetRecord worksheet = (WorksheetRecord)owner;
        worksheet.SetSorter(list);
    }

    /// <summary>
    /// Reads the record at the cursor through the block reader and points data and length at its
    /// result. Every parse step that follows reads these shared fields.
    /// </summary>
    internal void LoadNextChunk()
    {
        reader.ReadRecord(cursor);
        data = reader.GetData();
        length = reader.GetLength();
    }
}
