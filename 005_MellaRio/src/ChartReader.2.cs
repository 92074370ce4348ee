/*
 * Turns drawing-object records read from a RecordStream2 into ChartShape objects and adds them to
 * a ShapeCollection. ParseRecords gathers the drawing bytes carried by type 60 and 236 records.
 * When a type 93 record follows them, it passes those bytes to CreateShape together with the kind
 * that DecodeRecordType reads from byte 4 of that record's body. CreateShape builds the shape for
 * that kind and fills it through ReadShapeProperties, then may pull further records through
 * ApplyText, ReadFollowingRecord or a kind-specific Read method. All of these share the stream
 * position and the recordType, data and dataLength fields, so they must run in stream order;
 * groupStack carries open groups from one shape to the next until UpdateGroups closes them.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class ChartReader {
    /// <summary>
    /// Produces each record body: FetchNextChunk calls ahef with the stream and then reads the
    /// bytes and their length back from it. The same instance is handed to the SheetRecordReader
    /// that reads an embedded chart.
    /// </summary>
    ChunkReader chunkReader;
    /// <summary>
    /// Two-byte scratch buffer passed to every bbkt call that reads a record type or a record
    /// length.
    /// </summary>
    byte[] lengthBuffer;
    /// <summary>
    /// Read position shared by every method here and by the nested SheetRecordReader. After reading
    /// a type it does not handle, a method calls bbkr(-2), so the caller's next bbkt reads that
    /// type again.
    /// </summary>
    RecordStream2 stream;
    /// <summary>
    /// Type of the record read most recently. Many methods overwrite it, so its value is only
    /// meaningful right after the bbkt call that set it.
    /// </summary>
    ushort recordType;
    /// <summary>
    /// Body of the current record, replaced by every FetchNextChunk. ParseRecords copies the parts
    /// it needs into its own buffer before it fetches the next record.
    /// </summary>
    byte[] data;
    /// <summary>
    /// Number of valid bytes in data; offsets are checked against it rather than against
    /// data.Length. ApplyText also assigns it straight from a length it reads when it skips
    /// records, without loading a body.
    /// </summary>
    ushort dataLength;
    SheetContext3 sheet;
    WorkbookContext workbook;
    /// <summary>
    /// Collection that created shapes join. It is set when a record with id 61442 opens a drawing;
    /// otherwise it is taken from workbook.lpu() on the first shape.
    /// </summary>
    ShapeCollection shapes;
    /// <summary>
    /// Either a WorkbookContext2 or a WorkbookContext. SetShapes casts to one or the other, so any
    /// other type fails there with InvalidCastException.
    /// </summary>
    object owner;
    /// <summary>
    /// True only while range holds the range found at the start of ParseRecords; both fields are
    /// read only by the ComboBox case of CreateShape.
    /// </summary>
    bool hasRange;
    CellRange3 range;
    /// <summary>
    /// Groups whose contained bytes are still being counted down, innermost last. The list is
    /// created on the first ParseRecords call and kept across calls, so a group can stay open
    /// across several shapes.
    /// </summary>
    ArrayList groupStack;

    /// <summary>
    /// Leaves groupStack and shapes unset; ParseRecords creates groupStack, so it has to run before
    /// any path that reads the stack.
    /// </summary>
    internal ChartReader(ChunkReader chunkReader, RecordStream2 stream, SheetContext3 sheet, WorkbookContext workbook, object owner) {
        this.chunkReader = chunkReader;
        this.stream = stream;
        this.lengthBuffer = new byte[2];
        this.workbook = workbook;
        this.sheet = sheet;
        this.owner = owner;
    }

    /// <summary>
    /// Selects between the two owner kinds. When true, ParseRecords skips the range lookup, anchors
    /// with id 61456 are read as four absolute ints, and the workbook registration calls in
    /// CreateShape are skipped.
    /// </summary>
    internal bool IsTargetOwner() {
        return this.owner is WorkbookContext2;
    }

    /// <summary>
    /// Loops record by record until a type it does not handle appears, then steps that type back
    /// and returns. Drawing bytes from consecutive type 60 or 236 records are joined into one
    /// buffer. A type 93 record must follow them, and its body becomes the header that CreateShape
    /// uses.
    /// </summary>
    internal void ParseRecords() {
        byte[] buffer = null;
        ChartShape shape = null;
        if (groupStack == null) {
            groupStack = new ArrayList();
        }
        // This is the same bbkr(-2) the loop uses on exit, so the first bbkt below reads the
        // record type the caller stopped on.
        stream.bbkr(-2);
        this.hasRange = false;
        this.range = null;
        // The filter lookup runs only when the owner is not a WorkbookContext2. hasRange becomes
        // true only when both the formula and its aaet range are non-null.
        if (!IsTargetOwner()) {
            Formula3 filter = sheet.tbx().qpo(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), this.workbook.lpx());
            if (filter != null) {
                this.range = filter.aaet();
                if (this.range != null) {
                    this.hasRange = true;
                }
            }
        }
        while (true) {
            recordType = stream.bbkt(this.lengthBuffer);
            ushort type = recordType;
            // A type 127 record declares, in bytes 4..7, a total that spans later records, and
            // those records are skipped unread. Example: a total of 100 and a first body of 40
            // bytes leave 100 - 36 = 64, and following records are skipped by their lengths until
            // that reaches zero or below.
            if (type == 127) {
                FetchNextChunk();
                int total = BitConverter.ToInt32(this.data, 4);
                int remaining = total - (this.dataLength - 4);
                while (remaining > 0) {
                    recordType = stream.bbkt(this.lengthBuffer);
                    // Each skipped record is read as a type and a length, and its body is then
                    // passed over with bbkr(length).
                    int length = stream.bbkt(this.lengthBuffer);
                    stream.bbkr(length);
                    remaining -= length;
                }
                continue;
            }
            // Any record other than type 60 or 236 ends parsing here.
            if (type != 60 && type != 236) {
                stream.bbkr(-2);
                return;
            }
            FetchNextChunk();
            int position = 0;
            // Bytes 2 and 3, read little-endian, give id 61442, which opens a new collection. The
            // shape count is the 16-bit value at 8 shifted right by 4; for 0x0050 that gives 5.
            if (data[2] == 2 && data[3] == 240) {
                int count = BitConverter.ToInt16(this.data, position + 8) >> 4;
                shapes = new ShapeCollection(sheet, workbook, sheet.tet(), owner, count);
                // Raises the sheet-level value read by atbh to at least this count and never
                // lowers it.
                if (count > sheet.tet().aqlu().atbh()) {
                    sheet.tet().aqlu().atbe((ushort)count);
                }
                SetShapes(shapes);
                // Skips the 16 bytes read above and stores the two ints found at 16 and 20 in
                // DrawingLink().obx(), leaving position at 24.
                position += 16;
                shapes.DrawingLink().obx().wbr(BitConverter.ToInt32(data, position));
                shapes.DrawingLink().obx().wbp(BitConverter.ToInt32(data, position + 4));
                position += 8;
                ushort recordId;
                // Walks the records after the header. A 61720 record is skipped by its 8-byte head
                // plus its size, and a 61728 record is copied whole into oby().ocf. A 61443 record
                // is passed over together with the record right after it, which also ends the
                // walk: position moves 8, then 8 plus the size read at the new position + 4.
                do {
                    recordId = BitConverter.ToUInt16(this.data, position + 2);
                    if (recordId == 61443) {
                        position += 8;
                        position += 8 + BitConverter.ToInt32(this.data, position + 4);
                    } else if (recordId == 61720) {
                        position += 8 + BitConverter.ToInt32(data, position + 4);
                    } else if (recordId == 61728) {
                        byte[] block = CopyBlock(this.data, position, 8 + BitConverter.ToInt32(this.data, position + 4));
                        shapes.DrawingLink().oby().ocf = block;
                        position += block.Length;
                    }
                } while (recordId != 61443 && position < dataLength);
            }
            // When the header records used up the whole chunk, the shapes come in the next record.
            if (position >= dataLength) {
                continue;
            }
            // A drawing that had no 61442 record here shares the collection kept by the workbook.
            if (shapes == null) {
                shapes = workbook.lpu();
            }
            // Bytes 2 and 3 giving id 61445 end the drawing: the record, head included, goes into
            // oca().adhm and parsing stops. CopyAcross follows continuation records when the block
            // runs past this chunk.
            if (data[position + 2] == 5 && data[position + 3] == 240) {
                int size = BitConverter.ToInt32(this.data, position + 4) + 8;
                if (size != 0) {
                    byte[] block = new byte[size];
                    CopyAcross(0, position, block, 0, size);
                    shapes.DrawingLink().oca().adhm = block;
                }
                return;
            }
            // data is overwritten by each fetch, so the rest of this chunk is copied first, and
            // each further 60 or 236 body is appended after it.
            buffer = new byte[this.dataLength - position];
            Array.Copy(this.data, position, buffer, 0, this.dataLength - position);
            recordType = stream.bbkt(this.lengthBuffer);
            while (recordType == 60 || recordType == 236) {
                FetchNextChunk();
                byte[] joined = new byte[buffer.Length + dataLength];
                Array.Copy(buffer, 0, joined, 0, buffer.Length);
                Array.Copy(this.data, 0, joined, buffer.Length, this.dataLength);
                buffer = joined;
                recordType = stream.bbkt(this.lengthBuffer);
            }
            // A type 93 object record must follow the drawing bytes; without it parsing stops and
            // the type is given back.
            if (recordType != 93) {
                stream.bbkr(-2);
                return;
            }
            FetchNextChunk();
            // After this fetch, data holds the type 93 body: byte 4 selects the kind, and
            // ReadShapeProperties reads the id and flags from it as the header.
            shape = CreateShape(buffer, 0, DecodeRecordType(data[4]));
            if (shape != null) {
                // A null result, as from a filtered ComboBox, is neither added nor counted in the
                // open groups.
                shapes.vyn(shape, (Stream)null);
                UpdateGroups(shape);
            }
        }
    }

    /// <summary>
    /// Builds the shape for one kind and reads its drawing records from buffer starting at 0.
    /// consumed is what ReadShapeProperties returns as remaining: the part of the container's
    /// declared size that was not found in buffer. Rectangle, Oval, Arc, Text and OfficeArt read
    /// their following records only when it is nonzero, while Button, CheckBox, OptionButton,
    /// Label, GroupBox and Comment always call ApplyText. Kinds without a case, such as DialogBox
    /// and Form, get a bare ChartShape.
    /// </summary>
    private ChartShape CreateShape(byte[] buffer, int offset, ElementKind4 kind) {
        ChartShape shape = null;
        int consumed;
        switch (kind) {
        // ReadShapeProperties pushes this group onto groupStack when it meets the 61443 record.
        case ElementKind4.Group: {
            CellRange13 group = new CellRange13(shapes);
            shape = group;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            return shape;
        }
        case ElementKind4.Line: {
            ShapeBlockArc line = new ShapeBlockArc(shapes);
            shape = line;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            return shape;
        }
        case ElementKind4.Rectangle: {
            ShapeRectangle rectangle = new ShapeRectangle(shapes);
            shape = rectangle;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            // ApplyText is told to skip one 60 or 236 record before the text record.
            if (consumed != 0) {
                ApplyText(shape, rectangle.Options(), true);
            }
            return shape;
        }
        case ElementKind4.Oval: {
            LinkedSheetObject oval = new LinkedSheetObject(shapes);
            shape = oval;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            if (consumed != 0) {
                // For ovals, the next drawing record decides what follows, which may be text or a
                // new shape container.
                ReadFollowingRecord(shape);
            }
            return shape;
        }
        case ElementKind4.Arc: {
            TypedRecord arc = new TypedRecord(shapes);
            shape = arc;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            if (consumed != 0) {
                ApplyText(shape, arc.Options(), true);
            }
            return shape;
        }
        case ElementKind4.Chart: {
            // For an embedded chart, the WorkbookContext2 gets a sheet from sheet.tco and is
            // registered with the workbook only when the owner is not a WorkbookContext2. A
            // SheetRecordReader on the same stream then reads the chart's own records, so the
            // stream stands after the chart when this returns.
            WorkbookContext2 chart = new WorkbookContext2(sheet.tco(workbook.lov()), shapes);
            if (!IsTargetOwner()) {
                workbook.loj().amnc(chart);
            }
            shape = chart.roc();
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            SheetRecordReader reader = new SheetRecordReader(chunkReader, stream, sheet, workbook);
            reader.ParseRecords(chart);
            return shape;
        }
        case ElementKind4.Text: {
            RecordNode textBox = new RecordNode(shapes);
            if (!IsTargetOwner()) {
                workbook.lor().adft(textBox);
            }
            shape = textBox;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            if (consumed > 0) {
                ApplyText(shape, textBox.Options(), true);
            }
            return shape;
        }
        case ElementKind4.Button: {
            DrawingProperties button = new DrawingProperties(shapes);
            shape = button;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            // Buttons read their text record whatever consumed is.
            ApplyText(shape, button.Options(), true);
            return shape;
        }
        case ElementKind4.Picture: {
            PictureShape picture = new PictureShape(shapes);
            shape = picture;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            // ReadFontRecord reads the render order and page name from the header sub-records.
            // ShouldContinue then decides whether the picture stays a PictureShape or is replaced
            // by a BinaryImageHolder.
            ReadFontRecord(picture);
            if (!ShouldContinue(shape)) {
                if (!IsTargetOwner()) {
                    workbook.lon().awvs(picture);
                }
                return shape;
            }
            // The holder takes over the picture's properties and shape id, and the holder, not the
            // PictureShape, is what ParseRecords adds.
            BinaryImageHolder holder = new BinaryImageHolder(shapes);
            CopyOptions options = new CopyOptions(true);
            holder.CopyFrom(shape, options);
            holder.SetShapeId(shape.GetShapeId());
            shape = holder;
            if (!IsTargetOwner()) {
                workbook.lot().aojq(holder);
            }
            holder.ajzw(true);
            ReadTextRecord(holder);
            return shape;
        }
        case ElementKind4.Polygon: {
            spr3109 polygon = new spr3109(shapes);
            shape = polygon;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            return shape;
        }
        case ElementKind4.CheckBox: {
            // CheckBoxes are registered with the workbook before their properties are read, and
            // only when the owner is not a WorkbookContext2.
            FormulaSource checkBox = new FormulaSource(shapes);
            if (!IsTargetOwner()) {
                workbook.los().wca(checkBox);
            }
            shape = checkBox;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            ApplyText(shape, checkBox.Options(), true);
            // ReadStyleRecord runs after ApplyText has consumed the text records, and it works
            // only on the header sub-records kept in way.
            ReadStyleRecord(checkBox);
            return shape;
        }
        case ElementKind4.OptionButton: {
            ExtensionSettings optionButton = new ExtensionSettings(shapes);
            shape = optionButton;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            ApplyText(shape, optionButton.Options(), true);
            ReadNumberFormat(optionButton);
            return shape;
        }
        case ElementKind4.Label: {
            PageCacheSession label = new PageCacheSession(shapes);
            shape = label;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            ApplyText(shape, label.Options(), true);
            return shape;
        }
        case ElementKind4.Spinner: {
            PageSetupData spinner = new PageSetupData(shapes);
            shape = spinner;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            return shape;
        }
        case ElementKind4.ScrollBar: {
            PageSetup2 scrollBar = new PageSetup2(shapes);
            shape = scrollBar;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            return shape;
        }
        case ElementKind4.ListBox: {
            CellRecord8 listBox = new CellRecord8(shapes);
            shape = listBox;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            ReadFormatRecord(listBox);
            return shape;
        }
        case ElementKind4.GroupBox: {
            BorderSettings groupBox = new BorderSettings(shapes);
            shape = groupBox;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            ApplyText(shape, groupBox.Options(), true);
            return shape;
        }
        case ElementKind4.ComboBox: {
            ChildNode2 dropDown = new ChildNode2(shapes);
            shape = dropDown;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            // With no group open, a drop-down whose anchor lies inside the range found at the
            // start of ParseRecords is dropped by returning null. Example: Bounds aedv 3, aedx 2
            // and aedy 5, with an anchor of group level 3, extent 4, start offset 2 and end offset
            // 4, match, since 4 - 2 >= 1, 4 <= 6 and 2 >= 2.
            if (range != null && hasRange && groupStack.Count == 0) {
                CellLayout layout = shape.GetProperties().awxj();
                if (layout.GetGroupLevel() == range.Bounds.aedv
                    && layout.GetExtent() == range.Bounds.aedv + 1
                    && layout.GetEndOffset() - layout.GetStartOffset() >= 1
                    && layout.GetEndOffset() <= range.Bounds.aedy + 1
                    && layout.GetStartOffset() >= range.Bounds.aedx) {
                    return null;
                }
            }
            // ReadStringTable does nothing for drop-downs whose placement byte marked them
            // visible.
            ReadStringTable(dropDown);
            return shape;
        }
        case ElementKind4.Comment: {
            // Comments are stored in workbook.lnl() rather than in shapes, and the shape filled is
            // the one that comment.tiy() returns.
            CellRange9 comment = new CellRange9(workbook.lnl());
            workbook.lnl().odv(comment);
            shape = comment.tiy();
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            ApplyText(shape, comment.tiw(), true);
            return shape;
        }
        case ElementKind4.OfficeArt: {
            // OfficeArt shapes follow the oval's pattern: the next drawing record is read only
            // when the container extends past buffer.
            ChartHolder holder = new ChartHolder(shapes);
            shape = holder;
            shape = ReadShapeProperties(out consumed, shape, buffer, 0, data);
            if (consumed != 0) {
                ReadFollowingRecord(shape);
            }
            return shape;
        }
        default:
            // None of this shape's header or anchor fields are read from buffer or data.
            shape = new ChartShape(shapes, kind, (object)shapes);
            return shape;
        }
    }

    /// <summary>
    /// Adds a finished shape to the innermost open group, then closes groups whose byte counter
    /// (amah, set through amai in ReadShapeProperties) has reached zero, innermost first. Closing a
    /// group rescales each child's anchor into a 0..4000 space measured against the group bounds
    /// and pops the group.
    /// </summary>
    private void UpdateGroups(ChartShape shape) {
        // Shapes read with no group open are left as they are.
        if (groupStack.Count == 0) {
            return;
        }
        int count = groupStack.Count;
        // A group shape was pushed onto groupStack while its records were read, so it is itself on
        // top. It belongs to the group below it, and that top entry is excluded from the walk.
        if (shape.Dock() != ElementKind4.Group) {
            ((CellRange13)groupStack[count - 1]).amai(shape);
        } else {
            count--;
            if (count > 0) {
                ((CellRange13)groupStack[count - 1]).amai(shape);
            }
        }
        // The walk stops at the first group that still expects bytes, so an outer group never
        // closes before an inner one.
        for (int index = count - 1; index >= 0; index--) {
            if (((CellRange13)groupStack[index]).amah() != 0) {
                return;
            }
            CellRange13 group = (CellRange13)groupStack[index];
            ArrayList children = group.amal();
            bool resized = false;
            double scaleX = 1d;
            double scaleY = 1d;
            // Bounds grow only for groups that are not nested defaults and have nonzero Size and
            // Offset, and only when a child reaches more than 10 units past the right or bottom
            // edge. Example: bounds with left 0 and width 100 and a child ending at 120 give a
            // width of 120 and a scaleX of 1.2.
            if (!group.IsNestedDefault() && group.Size() != 0 && group.Offset() != 0) {
                int right = group.amag().adfv + group.amag().adfu;
                int bottom = group.amag().adfx + group.amag().adfw;
                for (int child = 0; child < children.Count; child++) {
                    ChartShape item = (ChartShape)children[child];
                    int itemRight = item.GetProperties().awxj().GetSpanCount() + item.GetProperties().awxj().GetRowIndex();
                    if (itemRight > right) {
                        right = itemRight;
                    }
                    int itemBottom = item.GetProperties().awxj().GetDepth() + item.GetProperties().awxj().GetColumnIndex();
                    if (itemBottom > bottom) {
                        bottom = itemBottom;
                    }
                }
                resized = right > group.amag().adfv + group.amag().adfu + 10 || bottom > group.amag().adfx + group.amag().adfw + 10;
                if (resized) {
                    double width = right - group.amag().adfu;
                    scaleX = width / group.amag().adfv;
                    double height = bottom - group.amag().adfw;
                    scaleY = height / group.amag().adfx;
                    group.amag().adfv = right - group.amag().adfu;
                    group.amag().adfx = bottom - group.amag().adfw;
                }
            }
            for (int child = 0; child < children.Count; child++) {
                ChartShape item = (ChartShape)children[child];
                // Each child coordinate becomes its fraction of the group width or height times
                // 4000, rounded by adding 0.5. Example: with left 100 and width 200, a child at
                // 150 with span 50 gets (50 / 200) * 4000 = 1000 for both values. Only the left
                // value is clamped at 0.
                item.GetProperties().awxj().SetRowIndex((int)((double)(item.GetProperties().awxj().GetRowIndex() - group.amag().adfu) / group.amag().adfv * 4000d + 0.5));
                if (item.GetProperties().awxj().GetRowIndex() < 0) {
                    item.GetProperties().awxj().SetRowIndex(0);
                }
                item.GetProperties().awxj().SetColumnIndex((int)((double)(item.GetProperties().awxj().GetColumnIndex() - group.amag().adfw) / group.amag().adfx * 4000d + 0.5));
                item.GetProperties().awxj().SetSpanCount((int)((double)item.GetProperties().awxj().GetSpanCount() / group.amag().adfv * 4000d + 0.5));
                item.GetProperties().awxj().SetDepth((int)((double)item.GetProperties().awxj().GetDepth() / group.amag().adfx * 4000d + 0.5));
            }
            // Size and Offset are multiplied by the growth factors and truncated to int.
            if (resized && !group.IsNestedDefault()) {
                group.Size((int)(group.Size() * scaleX));
                group.Offset((int)(group.Offset() * scaleY));
            }
            // Removing by index keeps the lower entries in place, so the walk goes on downward
            // with index--.
            groupStack.RemoveAt(index);
        }
    }

    /// <summary>
    /// Maps byte 4 of the object record to a kind. Both 6 and 13 give Text, and any value without a
    /// case, such as 10 or 21, throws ArgumentException. Example: 20 gives ComboBox.
    /// </summary>
    internal ElementKind4 DecodeRecordType(byte type) {
        switch (type) {
        case 0:
            return ElementKind4.Group;
        case 1:
            return ElementKind4.Line;
        case 2:
            return ElementKind4.Rectangle;
        case 3:
            return ElementKind4.Oval;
        case 4:
            return ElementKind4.Arc;
        case 5:
            return ElementKind4.Chart;
        case 6:
        case 13:
            return ElementKind4.Text;
        case 7:
            return ElementKind4.Button;
        case 8:
            return ElementKind4.Picture;
        case 9:
            return ElementKind4.Polygon;
        case 11:
            return ElementKind4.CheckBox;
        case 12:
            return ElementKind4.OptionButton;
        case 14:
            return ElementKind4.Label;
        case 15:
            return ElementKind4.DialogBox;
        case 16:
            return ElementKind4.Spinner;
        case 17:
            return ElementKind4.ScrollBar;
        case 18:
            return ElementKind4.ListBox;
        case 19:
            return ElementKind4.GroupBox;
        case 20:
            return ElementKind4.ComboBox;
        case 25:
            return ElementKind4.Comment;
        case 29:
            return ElementKind4.Form;
        case 30:
            return ElementKind4.OfficeArt;
        default:
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
    }

    /// <summary>
    /// Splits the bytes from offset into sub-records, each with a one-byte kind, a 16-bit size at
    /// +2 and size bytes after a 4-byte head. A kind 19 sub-record ends the split and takes all
    /// remaining bytes. When its size ends exactly one byte before the end of source, the following
    /// type 60 bodies are appended to it first.
    /// </summary>
    internal ArrayList SplitContinuations(byte[] source, int offset) {
        ArrayList parts = new ArrayList();
        byte[] part = null;
        int size = 0;
        while (offset < source.Length) {
            byte kind = source[offset];
            if (kind == 19) {
                size = BitConverter.ToUInt16(source, offset + 2);
                int total = source.Length - offset;
                // Example: with 40 bytes, offset 30 and size 5, 5 + 30 + 4 = 39 is one short of
                // the end, and 9 is less than the 10 bytes left, so continuations are pulled.
                if (size != 0 && size + 4 < total && size + offset + 4 == source.Length - 1) {
                    ArrayList pieces = new ArrayList();
                    while (true) {
                        recordType = stream.bbkt(this.lengthBuffer);
                        if (recordType != 60) {
                            stream.bbkr(-2);
                            break;
                        }
                        FetchNextChunk();
                        // A body starting with 15, 0, then 4 or 2, then 240 begins a new drawing
                        // container rather than continuing this one. The stream is stepped back
                        // over that body and its 4-byte head so the caller reads it again.
                        if (dataLength > 4 && data[0] == 15 && data[1] == 0 && (data[2] == 4 || data[2] == 2) && data[3] == 240) {
                            stream.bbkr(-(this.dataLength + 4));
                            break;
                        }
                        // total starts at the bytes left in source and grows by each appended
                        // body, so part below is sized exactly.
                        pieces.Add(data);
                        total += dataLength;
                    }
                    part = new byte[total];
                    Array.Copy(source, offset, part, 0, source.Length - offset);
                    total = source.Length - offset;
                    for (int index = 0; index < pieces.Count; index++) {
                        byte[] piece = (byte[])pieces[index];
                        Array.Copy(piece, 0, part, total, piece.Length);
                        total += piece.Length;
                    }
                    parts.Add(part);
                    return parts;
                }
                part = new byte[source.Length - offset];
                Array.Copy(source, offset, part, 0, part.Length);
                parts.Add(part);
                return parts;
            }
            // Fewer than three bytes left cannot hold a size, so the split stops there.
            if (offset + 2 >= source.Length) {
                return parts;
            }
            // Any other kind is copied as size + 4 bytes, and the walk moves past it. Example:
            // size 18 yields a 22-byte part.
            size = BitConverter.ToUInt16(source, offset + 2);
            part = new byte[size + 4];
            Array.Copy(source, offset, part, 0, part.Length);
            parts.Add(part);
            offset += part.Length;
        }
        return parts;
    }

    /// <summary>
    /// Reports whether a picture should become a BinaryImageHolder, judged from the header
    /// sub-records that ReadObjectHeader split out. The first kind 9 record decides: the result is
    /// true when its size at 2 exceeds its length at 4 plus 2 by exactly 4. Otherwise the result is
    /// the bit-2 flag of byte 4 in the latest kind 8 record seen before it. Example: size 20 and
    /// length 14 give 20 - 16 = 4, so true. With no kind 9 record the result is false.
    /// </summary>
    internal bool ShouldContinue(ChartShape shape) {
        ArrayList records = shape.GetTextFormat().way;
        bool flag = false;
        if (records == null || records.Count == 0) {
            return false;
        }
        for (int index = 0; index < records.Count; index++) {
            byte[] record = (byte[])records[index];
            if (record[0] == 9) {
                int size = BitConverter.ToUInt16(record, 2);
                int length = BitConverter.ToUInt16(record, 4) + 2;
                if (size - length != 4) {
                    return flag;
                }
                return true;
            }
            if (record[0] == 8 && record.Length > 4) {
                flag = (record[4] & 2) != 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves the link data from the header sub-records into the holder and rewrites way with the
    /// rest. Kinds 0 and 7 are dropped and kind 9 is consumed, so only other kinds are kept. Each
    /// return below leaves way as it was, dropped records included.
    /// </summary>
    internal void ReadTextRecord(BinaryImageHolder holder) {
        ArrayList records = holder.GetTextFormat().way;
        if (records == null || records.Count == 0) {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = 0; index < records.Count; index++) {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0 || kind == 7) {
                continue;
            }
            // Kind 8 sets the link type from byte 4; only the types 0, 1, 3, 5, 8 and 9 let the
            // walk go on.
            if (kind == 8) {
                holder.ajzy(record[4]);
                switch (holder.ajzx()) {
                case 0:
                case 1:
                case 3:
                case 5:
                case 8:
                case 9:
                    continue;
                default:
                    return;
                }
            }
            if (kind == 9) {
                int position = 2;
                int size = BitConverter.ToUInt16(record, position);
                switch (holder.ajzx()) {
                case 0:
                case 1:
                case 5:
                case 8:
                // For these types the text starts at byte 18: a 16-bit character count, then a
                // flag byte that picks UTF-16 when nonzero, then the characters. The int after the
                // text sits at the offset read at 4, plus 6. Example: a count of 5 with the flag
                // set reads 10 bytes from 21.
                case 9: {
                    int linkOffset = BitConverter.ToUInt16(record, position + 2);
                    position = 18;
                    int textLength = BitConverter.ToUInt16(record, position);
                    if (record[position + 2] != 0) {
                        holder.akao(Encoding.Unicode.GetString(record, position + 3, textLength * 2));
                    } else {
                        holder.akao(TextDecoder.alfu(record, position + 3, textLength));
                    }
                    position = linkOffset + 6;
                    holder.ajzy(BitConverter.ToInt32(record, position));
                    continue;
                }
                case 3: {
                    int length = BitConverter.ToUInt16(record, position + 2);
                    // A length of exactly size - 2 marks a reference to a defined name: a 16-bit
                    // name index at 13 and a 32-bit entry index at 15, which counts from 1. Any
                    // name index outside the collection stops the walk.
                    if (length + 2 == size) {
                        int nameIndex = BitConverter.ToInt16(record, 13);
                        int entryIndex = BitConverter.ToInt32(record, 15);
                        DefinedNameCollection names = sheet.tdq();
                        if (names == null || names.Count == 0 || nameIndex >= names.Count || nameIndex < 0) {
                            return;
                        }
                        PathValue path = names.Item(nameIndex);
                        if (path.Primary() != null) {
                            string value = null;
                            string segment = null;
                            path.SplitValue(out value, out segment);
                            holder.akao(value);
                            holder.ajzy(segment, true, false);
                            holder.akao(nameIndex);
                        }
                        DefinedName entry = (DefinedName)path.Entries()[entryIndex - 1];
                        holder.ajzy(entry.axua());
                        return;
                    }
                    // Other records of this type must have a length of size - 6 to hold text in
                    // the same layout as above; anything else stops the walk.
                    if (length + 6 != size) {
                        return;
                    }
                    int linkOffset = BitConverter.ToUInt16(record, position + 2);
                    position = 18;
                    int textLength = BitConverter.ToUInt16(record, position);
                    if (record[position + 2] != 0) {
                        holder.akao(Encoding.Unicode.GetString(record, position + 3, textLength * 2));
                    } else {
                        holder.akao(TextDecoder.alfu(record, position + 3, textLength));
                    }
                    position = linkOffset + 6;
                    holder.ajzy(BitConverter.ToInt32(record, position));
                    continue;
                }
                default:
                    continue;
                }
            }
            kept.Add(record);
        }
        // An empty kept list is stored as null rather than as an empty list.
        if (kept.Count > 0) {
            holder.GetTextFormat().way = kept;
        } else {
            holder.GetTextFormat().way = null;
        }
    }

    /// <summary>
    /// Reads the picture's render order and page name without changing way. Kind 8 records count
    /// only when byte 2 is 2, and the walk stops on an order other than 0, 1, 3, 8 or 9. The first
    /// kind 9 record with a nonzero length at 4 gives a name of the length found at 6, which aoyo
    /// decodes from offset 12. A name with the expected prefix loses its first character and ends
    /// the walk.
    /// </summary>
    internal void ReadFontRecord(PictureShape picture) {
        ArrayList records = picture.GetTextFormat().way;
        if (records == null || records.Count == 0) {
            return;
        }
        for (int index = 0; index < records.Count; index++) {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 8) {
                if (record[2] != 2) {
                    continue;
                }
                picture.RenderOrder(record[4]);
                byte order = picture.RenderOrder();
                switch (order) {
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
            if (kind == 9) {
                int length = BitConverter.ToUInt16(record, 4);
                if (length == 0) {
                    continue;
                }
                int nameLength = BitConverter.ToUInt16(record, 6);
                picture.SetPageName(sheet.tbt().aoyo(12, nameLength, record, 0, 0, false));
                if (picture.GetPageName() == null || !picture.GetPageName().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))) {
                    continue;
                }
                picture.SetPageName(picture.GetPageName().Substring(1));
                return;
            }
        }
    }

    /// <summary>
    /// Sets the check box's state and formula from its header sub-records and keeps the rest. The
    /// walk runs from the last record backwards, so kept, and with it way, ends up in reverse
    /// order. When several records set the state, the one earliest in way is applied last.
    /// </summary>
    internal void ReadStyleRecord(FormulaSource source) {
        ArrayList records = source.GetTextFormat().way;
        if (records == null || records.Count == 0) {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--) {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0) {
                continue;
            }
            if (kind == 10 || kind == 18) {
                // Byte 4 gives 0, 1 or 2 for the three states, and any other value leaves the
                // state unchanged. Kind 18 adds a flag that is true when bit 0 of byte 10 is
                // clear.
                switch (record[4]) {
                case 0:
                    source.qiv(ShapeAlignment.Unchecked);
                    break;
                case 1:
                    source.qiv(ShapeAlignment.Checked);
                    break;
                case 2:
                    source.qiv(ShapeAlignment.Mixed);
                    break;
                }
                if (record[0] == 18) {
                    source.qiu((record[10] & 1) == 0);
                }
            } else if (kind == 20) {
                int position = 4;
                int length = record[position];
                position += 6;
                byte[] formula = new byte[length];
                Array.Copy(record, position, formula, 0, length);
                source.ImageData(formula);
            } else {
                kept.Add(record);
            }
        }
        if (kept.Count > 0) {
            source.GetTextFormat().way = kept;
        } else {
            source.GetTextFormat().way = null;
        }
    }

    /// <summary>
    /// Same pattern as ReadStyleRecord for option buttons. Kinds 0, 11 and 17 are dropped, kinds 10
    /// and 18 give a flag that is true only when byte 4 is 1, and kind 20 carries a formula.
    /// </summary>
    internal void ReadNumberFormat(ExtensionSettings settings) {
        ArrayList records = settings.GetTextFormat().way;
        if (records == null || records.Count == 0) {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--) {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0 || kind == 11 || kind == 17) {
                continue;
            }
            if (kind == 10 || kind == 18) {
                int position = 4;
                settings.__n6b86b273ff34fce19d6b804e(record[position] == 1);
                if (record[0] == 18) {
                    settings.aojn((record[10] & 1) == 0);
                }
            } else if (kind == 20) {
                int position = 4;
                int length = record[position];
                position += 6;
                byte[] formula = new byte[length];
                Array.Copy(record, position, formula, 0, length);
                settings.ImageData(formula);
            } else {
                kept.Add(record);
            }
        }
        if (kept.Count > 0) {
            settings.GetTextFormat().way = kept;
        } else {
            settings.GetTextFormat().way = null;
        }
    }

    /// <summary>
    /// Reads a drop-down's source formula, selection and item list from its header sub-records,
    /// walking backwards and keeping unhandled kinds in reverse order. Nothing is read when the
    /// anchor was marked visible, which ReadShapeProperties does only for placement byte 1.
    /// </summary>
    internal void ReadStringTable(ChildNode2 dropDown) {
        if (dropDown.GetProperties().awxj().GetVisible()) {
            return;
        }
        ArrayList records = dropDown.GetTextFormat().way;
        if (records == null || records.Count == 0) {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--) {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0 || kind == 12) {
                continue;
            }
            // Kind 14 holds a 16-bit formula length at 4 and the formula from 10.
            if (kind == 14) {
                int position = 4;
                int length = BitConverter.ToUInt16(record, position);
                position += 6;
                byte[] formula = new byte[length];
                Array.Copy(record, position, formula, 0, length);
                dropDown.ImageData(formula);
            } else if (kind == 19) {
                int position = 4;
                int formulaSize = BitConverter.ToUInt16(record, position);
                int itemCount = record[position + 2];
                position += 2;
                if (formulaSize != 0) {
                    byte[] formula = new byte[itemCount];
                    Array.Copy(record, position + 6, formula, 0, itemCount);
                    dropDown.adju(formula);
                    position += formulaSize;
                }
                position += 2;
                int selected = BitConverter.ToUInt16(record, position) - 1;
                if (selected >= 0) {
                    dropDown.adjx(selected);
                }
                dropDown.adju((record[position + 2] & 8) == 0);
                bool hasItems = (record[position + 2] & 2) != 0;
                position += 6;
                dropDown.adjv(BitConverter.ToUInt16(record, position + 2));
                position += 6;
                position += 4;
                // The inline list is read only when no formula supplies the items. Each item is a
                // 16-bit length, then a flag byte that picks UTF-16 when nonzero, then the
                // characters. Example: length 3 and flag 0 read 3 ASCII bytes and advance 6.
                if (hasItems && formulaSize == 0 && itemCount != 0 && position < record.Length) {
                    ArrayList items = new ArrayList();
                    // The loop also stops at the end of the record, so adjn may hold fewer strings
                    // than the count byte gave.
                    for (int item = 0; item < itemCount && position < record.Length; item++) {
                        int length = BitConverter.ToUInt16(record, position);
                        if (record[position + 2] != 0) {
                            items.Add(Encoding.Unicode.GetString(record, position + 3, length * 2));
                            position += 3 + length * 2;
                        } else {
                            items.Add(Encoding.ASCII.GetString(record, position + 3, length));
                            position += 3 + length;
                        }
                    }
                    dropDown.adjn = new string[items.Count];
                    for (int item = 0; item < items.Count; item++) {
                        dropDown.adjn[item] = (string)items[item];
                    }
                }
            } else {
                kept.Add(record);
            }
        }
        if (kept.Count > 0) {
            dropDown.GetTextFormat().way = kept;
        } else {
            dropDown.GetTextFormat().way = null;
        }
    }

    /// <summary>
    /// Reads a list box's size values, formula and selection from its header sub-records. It uses
    /// the same backward walk, visibility check and reversed kept list as ReadStringTable.
    /// </summary>
    internal void ReadFormatRecord(CellRecord8 list) {
        if (list.GetProperties().awxj().GetVisible()) {
            return;
        }
        ArrayList records = list.GetTextFormat().way;
        if (records == null || records.Count == 0) {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--) {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0) {
                continue;
            }
            // Kind 12 stores five 16-bit values, from 8 to 16, through the akb setters; the last
            // one (akbk) is the item count used below. It also stores a flag that is true when bit
            // 7 of byte 22 is clear.
            if (kind == 12) {
                int position = 8;
                list.akbh(BitConverter.ToUInt16(record, position));
                list.akbs(BitConverter.ToUInt16(record, position + 2));
                list.akbg(BitConverter.ToUInt16(record, position + 4));
                list.akbt(BitConverter.ToUInt16(record, position + 6));
                list.akbk(BitConverter.ToUInt16(record, position + 8));
                list.akbh((record[position + 14] & 128) == 0);
            } else if (kind == 14) {
                int position = 4;
                int length = BitConverter.ToUInt16(record, position);
                position += 6;
                byte[] formula = new byte[length];
                Array.Copy(record, position, formula, 0, length);
                list.ImageData(formula);
            } else if (kind == 19) {
                int position = 4;
                int formulaSize = BitConverter.ToUInt16(record, position);
                int formulaLength = record[position + 2];
                position += 2;
                if (formulaSize != 0) {
                    byte[] formula = new byte[formulaLength];
                    Array.Copy(record, position + 6, formula, 0, formulaLength);
                    list.akbh(formula);
                    position += formulaSize;
                }
                position += 2;
                list.akbh((record[position + 2] & 8) == 0);
                int selection = record[position + 2] & 48;
                if (selection == 0) {
                    list.akbh(SeriesKind.Single);
                } else if (selection == 16) {
                    list.akbh(SeriesKind.Multi);
                } else if (selection == 32) {
                    list.akbh(SeriesKind.Extended);
                }
                // A selected index is kept only in Single mode.
                int selected = BitConverter.ToUInt16(record, position) - 1;
                if (selected >= 0 && list.akbn() == SeriesKind.Single) {
                    list.akbl(selected);
                }
                // In the other modes, one byte per item follows from 14, and item i is selected
                // when its byte is nonzero. The count comes from akbk, so it depends on a kind 12
                // record already walked; since the walk runs backwards, that record must sit later
                // in way. Reading stops at the end of the record.
                position += 6;
                int itemCount = list.akbk();
                if (list.akbn() != SeriesKind.Single) {
                    list.akbh(new ArrayList());
                    for (int item = 0; item < itemCount && position + item < record.Length; item++) {
                        if (record[position + item] != 0) {
                            list.akbm().Add((ushort)item);
                        }
                    }
                }
            } else {
                kept.Add(record);
            }
        }
        if (kept.Count > 0) {
            list.GetTextFormat().way = kept;
        } else {
            list.GetTextFormat().way = null;
        }
    }

    /// <summary>
    /// Reads the object record body passed as header. The 16-bit shape id at 6 also raises the
    /// context's next id when it is larger. Five flag bits come from bytes 8 and 9, and when the
    /// body is longer than 26 bytes, the sub-records from 22 onward go into way.
    /// </summary>
    private void ReadObjectHeader(ChartShape shape, byte[] header) {
        shape.SetShapeId(BitConverter.ToUInt16(header, 6));
        if (shape.GetShapeId() > shape.GetContext().GetNextShapeId()) {
            shape.GetContext().SetNextShapeId(shape.GetShapeId());
        }
        shape.GetTextFormat().wbh((header[8] & 1) != 0);
        shape.GetTextFormat().wbj((header[8] & 16) != 0);
        shape.GetTextFormat().wbk((header[9] & 1) != 0);
        shape.GetTextFormat().wbg((header[9] & 32) != 0);
        shape.GetTextFormat().wbi((header[9] & 64) != 0);
        if (header.Length > 26) {
            shape.GetTextFormat().way = SplitContinuations(header, 22);
        }
    }

    /// <summary>
    /// Reads consecutive drawing records from buffer at offset into shape, dispatching on the
    /// 16-bit id at +2, until the container's declared size is used up or buffer ends.
    /// containerSize starts from a 61444 record's size plus 8, and every record then subtracts its
    /// size plus 8; what is left is returned in remaining. Example: a 61444 declaring 50 gives 58;
    /// its own head takes 8, a 61451 with 16 property bytes takes 24 and a 61456 takes 26, which
    /// reaches 0 and ends the loop.
    /// </summary>
    private ChartShape ReadShapeProperties(out int remaining, ChartShape shape, byte[] buffer, int offset, byte[] header) {
        ReadObjectHeader(shape, header);
        shape.GetProperties().awxe().bano();
        shape.GetProperties().awxg();
        CellRange13 group = null;
        int size = 0;
        int containerSize = 0;
        bool counted = true;
        bool isGroup = false;
        while (true) {
            ushort recordId = BitConverter.ToUInt16(buffer, offset + 2);
            switch (recordId) {
            // 61443 opens a group. Its size plus 8 is taken off the parent group's counter, the
            // shape is replaced by a CellRange13 if it is not one already, and the new group is
            // pushed with its own size as the counter.
            case 61443: {
                isGroup = true;
                int groupSize = BitConverter.ToInt32(buffer, offset + 4);
                if (groupStack.Count != 0) {
                    group = (CellRange13)groupStack[groupStack.Count - 1];
                    group.amai(group.amah() - (8 + groupSize));
                }
                if (!(shape is CellRange13)) {
                    shape = new CellRange13(shapes);
                    ReadObjectHeader(shape, header);
                }
                group = (CellRange13)shape;
                group.amai(groupSize);
                groupStack.Add(group);
                offset += 8;
                break;
            }
            // Each 61444 shape container takes its full size plus 8 off the enclosing group's
            // counter, so UpdateGroups sees zero once the group's last shape has been read.
            case 61444:
                containerSize = BitConverter.ToInt32(buffer, offset + 4) + 8;
                size = 0;
                if (groupStack.Count != 0) {
                    group = (CellRange13)groupStack[groupStack.Count - 1];
                    group.amai(group.amah() - containerSize);
                }
                offset += 8;
                break;
            // 61449 gives the top group's bounds as left, top, right and bottom ints, stored as
            // left, top, width and height. Example: 100, 50, 300, 150 store a width of 200 and a
            // height of 100.
            case 61449:
                isGroup = true;
                offset += 8;
                size = 16;
                group = (CellRange13)groupStack[groupStack.Count - 1];
                group.amag().adfu = BitConverter.ToInt32(buffer, offset);
                group.amag().adfw = BitConverter.ToInt32(buffer, offset + 4);
                group.amag().adfv = BitConverter.ToInt32(buffer, offset + 8) - group.amag().adfu;
                group.amag().adfx = BitConverter.ToInt32(buffer, offset + 12) - group.amag().adfw;
                offset += 16;
                break;
            // 61450 puts into awxk the value from the record head (its 16-bit value shifted right
            // by 4) and two ints from the body.
            case 61450:
                size = 8;
                shape.GetProperties().awxk().aomc((short)(BitConverter.ToUInt16(buffer, offset) >> 4));
                offset += 8;
                shape.GetProperties().awxk().aoma(BitConverter.ToInt32(buffer, offset));
                shape.GetProperties().awxk().aome(BitConverter.ToInt32(buffer, offset + 4));
                offset += 8;
                break;
            // 61451 is a property table: count entries of 6 bytes each (a 16-bit id and a 32-bit
            // value), followed by the data for complex entries in order. Id 904 is skipped, and
            // entries with bit 15 clear are plain values. With bit 15 set and a nonzero value, the
            // value is the byte length of data read from valueOffset. size becomes the table plus
            // its data.
            case 61451: {
                int count = BitConverter.ToInt16(buffer, offset) >> 4;
                size = BitConverter.ToInt32(buffer, offset + 4);
                offset += 8;
                int valueOffset = offset + count * 6;
                int start = offset;
                for (int index = 0; index < count; index++) {
                    ushort propertyId = BitConverter.ToUInt16(buffer, offset);
                    int propertyValue = BitConverter.ToInt32(buffer, offset + 2);
                    if (propertyId != 904) {
                        if ((propertyId & 32768) == 0) {
                            // PropertyBag2.banp turns property 4 into an angle, which is negated
                            // when exactly one of IsWrapped and IsFrozen is set and then moved
                            // into 0..360. Example: -30 becomes 330.
                            if (propertyId == 4) {
                                double angle = PropertyBag2.banp(propertyValue);
                                if (shape.IsWrapped ^ shape.IsFrozen) {
                                    angle = -angle;
                                }
                                if (angle < 0d) {
                                    angle += 360d;
                                }
                                shape.GetProperties().awxe().banp(propertyId, (float)angle);
                            } else {
                                shape.GetProperties().awxe().banp(propertyId, AccessFlags2.Value, (object)propertyValue);
                            }
                        } else if (propertyValue != 0) {
                            // For array properties, the value length is checked against count
                            // times element size, both 16-bit values at 0 and 4 of the data; a
                            // mismatch adds the 6-byte array head. An element size of 65520 counts
                            // as 4. Example: 3 elements of 4 bytes and a value of 12 give 18 bytes
                            // copied.
                            if (PropertyBag2.banp(propertyId, propertyValue)) {
                                int elementSize = BitConverter.ToUInt16(buffer, valueOffset + 4);
                                if (elementSize == 65520) {
                                    elementSize = 4;
                                }
                                int arraySize = BitConverter.ToUInt16(buffer, valueOffset) * elementSize;
                                if (arraySize + 6 != propertyValue) {
                                    propertyValue += 6;
                                }
                                byte[] values = CopyBlock(buffer, valueOffset, propertyValue);
                                shape.GetProperties().awxe().banp(propertyId, AccessFlags2.Array, values);
                                valueOffset += propertyValue;
                            } else {
                                byte[] values = CopyBlock(buffer, valueOffset, propertyValue);
                                shape.GetProperties().awxe().banp(propertyId, AccessFlags2.Complex, values);
                                valueOffset += propertyValue;
                            }
                        }
                    }
                    offset += 6;
                }
                size = valueOffset - start;
                offset = valueOffset;
                break;
            }
            // 61455 is a child anchor inside a group. It is read as left, top, right and bottom
            // ints and stored as row index, column index, span and depth, with span right - left
            // and depth bottom - top. A group shape is itself on top of groupStack, so its parent
            // is the second entry.
            case 61455: {
                offset += 8;
                size = 16;
                if (shape is CellRange13) {
                    group = (CellRange13)groupStack[groupStack.Count - 2];
                } else {
                    group = (CellRange13)groupStack[groupStack.Count - 1];
                }
                int left = BitConverter.ToInt32(buffer, offset);
                shape.GetProperties().awxj().SetRowIndex(left);
                int top = BitConverter.ToInt32(buffer, offset + 4);
                shape.GetProperties().awxj().SetColumnIndex(top);
                left = BitConverter.ToInt32(buffer, offset + 8) - left;
                shape.GetProperties().awxj().SetSpanCount(left);
                top = BitConverter.ToInt32(buffer, offset + 12) - top;
                shape.GetProperties().awxj().SetDepth(top);
                offset += 16;
                break;
            }
            // 61456 is the client anchor: after the 8-byte head come a placement byte and one more
            // byte, then 16 bytes. For a WorkbookContext2 owner those are four ints; otherwise
            // they are eight 16-bit values in the order set below, with row index, span and depth
            // clamped to the CellLayout defaults.
            case 61456: {
                size = 18;
                offset += 10;
                if (IsTargetOwner()) {
                    shape.GetProperties().awxj().SetRowIndex(BitConverter.ToInt32(buffer, offset));
                    shape.GetProperties().awxj().SetColumnIndex(BitConverter.ToInt32(buffer, offset + 4));
                    shape.GetProperties().awxj().SetSpanCount(BitConverter.ToInt32(buffer, offset + 8));
                    shape.GetProperties().awxj().SetDepth(BitConverter.ToInt32(buffer, offset + 12));
                } else {
                    shape.GetProperties().awxj().SetStartOffset(BitConverter.ToUInt16(buffer, offset));
                    shape.GetProperties().awxj().SetRowIndex(BitConverter.ToUInt16(buffer, offset + 2));
                    if (shape.GetProperties().awxj().GetRowIndex() > CellLayout.DefaultWidth) {
                        shape.GetProperties().awxj().SetRowIndex((int)CellLayout.DefaultWidth);
                    }
                    shape.GetProperties().awxj().SetGroupLevel(BitConverter.ToUInt16(buffer, offset + 4));
                    shape.GetProperties().awxj().SetColumnIndex(BitConverter.ToUInt16(buffer, offset + 6));
                    shape.GetProperties().awxj().SetEndOffset(BitConverter.ToUInt16(buffer, offset + 8));
                    shape.GetProperties().awxj().SetSpanCount(BitConverter.ToUInt16(buffer, offset + 10));
                    if (shape.GetProperties().awxj().GetSpanCount() > CellLayout.DefaultWidth) {
                        shape.GetProperties().awxj().SetSpanCount((int)CellLayout.DefaultWidth);
                    }
                    shape.GetProperties().awxj().SetExtent(BitConverter.ToUInt16(buffer, offset + 12));
                    shape.GetProperties().awxj().SetDepth(BitConverter.ToUInt16(buffer, offset + 14));
                    if (shape.GetProperties().awxj().GetDepth() > CellLayout.DefaultHeight) {
                        shape.GetProperties().awxj().SetDepth((int)CellLayout.DefaultHeight);
                    }
                }
                shape.GetProperties().awxj().SetLineStyle(AnchorKind2.MoveAndSize);
                offset += 16;
                // offset is now 26 past the record start, so offset - 18 is the byte right after
                // the 8-byte head. Placement 1 also marks the anchor visible, which
                // ReadStringTable and ReadFormatRecord check.
                byte placement = buffer[offset - 18];
                switch (placement) {
                case 1:
                    shape.GetProperties().awxj().DisplayStyle = AnchorKind2.MoveAndSize;
                    shape.GetProperties().awxj().SetVisible(true);
                    break;
                case 2:
                    shape.GetProperties().awxj().DisplayStyle = AnchorKind2.Move;
                    break;
                case 3:
                    shape.GetProperties().awxj().DisplayStyle = AnchorKind2.FreeFloating;
                    break;
                default:
                    shape.GetProperties().awxj().DisplayStyle = AnchorKind2.MoveAndSize;
                    break;
                }
                break;
            }
            // Only the 8-byte head of a 61457 record is read here.
            case 61457:
                size = 0;
                offset += 8;
                break;
            // 61730 is a second property table in the same layout, stored in awxh. When no 61444
            // container came before it and the collection is not empty, it belongs to the last
            // shape already added, and the record is left out of the container count.
            case 61730: {
                int count = BitConverter.ToInt16(buffer, offset) >> 4;
                ChartShape target = shape;
                if (containerSize == 0 && shapes.Count != 0) {
                    target = shapes.ShapeAt(shapes.Count - 1);
                    counted = false;
                }
                size = BitConverter.ToInt32(buffer, offset + 4);
                offset += 8;
                int valueOffset = offset + count * 6;
                for (int index = 0; index < count; index++) {
                    ushort propertyId = BitConverter.ToUInt16(buffer, offset);
                    int propertyValue = BitConverter.ToInt32(buffer, offset + 2);
                    if (propertyId != 904) {
                        if ((propertyId & 32768) == 0) {
                            target.GetProperties().awxh().banp(propertyId, AccessFlags2.Value, (object)propertyValue);
                        } else if (propertyValue != 0) {
                            if (PropertyBag2.banp(propertyId, propertyValue)) {
                                int arraySize = BitConverter.ToUInt16(buffer, valueOffset) * BitConverter.ToUInt16(buffer, valueOffset + 4);
                                if (arraySize + 6 != propertyValue) {
                                    propertyValue += 6;
                                }
                                byte[] values = CopyBlock(buffer, valueOffset, propertyValue);
                                target.GetProperties().awxh().banp(propertyId, AccessFlags2.Array, values);
                                valueOffset += propertyValue;
                            } else {
                                byte[] values = CopyBlock(buffer, valueOffset, propertyValue);
                                target.GetProperties().awxh().banp(propertyId, AccessFlags2.Complex, values);
                                valueOffset += propertyValue;
                            }
                        }
                    }
                    offset += 6;
                }
                offset = valueOffset;
                break;
            }
            // Any other record is copied whole, head included, into awxc and skipped.
            default: {
                size = BitConverter.ToInt32(buffer, offset + 4);
                byte[] record = CopyBlock(buffer, offset, size + 8);
                shape.GetProperties().awxc().Add(record);
                offset += 8 + size;
                break;
            }
            }
            // counted is false only right after a 61730 record that applied to an earlier shape;
            // reaching the buffer end then returns 0 as remaining.
            if (counted) {
                containerSize -= size + 8;
                if (containerSize == 0 || offset == buffer.Length) {
                    break;
                }
            } else if (offset == buffer.Length) {
                remaining = 0;
                return shape;
            }
            counted = true;
        }
        // A Group-kind shape that met no 61443 or 61449 record but has property 16644 is read
        // again from the start of buffer as a PictureShape, and that result is returned.
        if (isGroup || shape.Dock() != ElementKind4.Group || !shape.GetProperties().awxe().banp((ushort)16644)) {
            remaining = containerSize;
            return shape;
        }
        PictureShape picture = new PictureShape(shapes);
        shape = picture;
        int pictureRemaining;
        shape = ReadShapeProperties(out pictureRemaining, shape, buffer, 0, data);
        remaining = pictureRemaining;
        return shape;
    }

    /// <summary>
    /// Reads the next 60 or 236 record and acts on the id of its first drawing record. 61443 or
    /// 61444 means a new shape follows: the current shape is added, groups are updated, and
    /// CreateShape reads the new shape from this buffer using the kind from the type 93 record that
    /// comes next. 61445 stores the closing record, 61453 reads text for ovals and OfficeArt
    /// shapes, and 61730 reads a property table into awxh. Other ids return at once.
    /// </summary>
    private ChartShape ReadFollowingRecord(ChartShape shape) {
        recordType = stream.bbkt(this.lengthBuffer);
        if (recordType != 236 && recordType != 60) {
            stream.bbkr(-2);
            return shape;
        }
        FetchNextChunk();
        byte[] buffer = data;
        int offset = 0;
        while (offset + 2 < buffer.Length) {
            ushort recordId = BitConverter.ToUInt16(buffer, offset + 2);
            switch (recordId) {
            case 61443:
            case 61444:
                UpdateGroups(shape);
                recordType = stream.bbkt(this.lengthBuffer);
                if (recordType != 93) {
                    stream.bbkr(-2);
                    return shape;
                }
                FetchNextChunk();
                shapes.vyn(shape, (Stream)null);
                UpdateGroups(shape);
                return CreateShape(buffer, offset, DecodeRecordType(this.data[4]));
            case 61445: {
                // As in ParseRecords, CopyAcross follows continuation records when the block runs
                // past this chunk; the offset is relative to data, which still holds buffer here.
                int size = BitConverter.ToInt32(data, offset + 4) + 8;
                if (size != 0) {
                    byte[] block = new byte[size];
                    CopyAcross(0, offset, block, 0, size);
                    shapes.DrawingLink().oca().adhm = block;
                }
                return shape;
            }
            case 61453: {
                ElementKind4 kind = shape.Dock();
                // The text record is read without skipping a drawing record, since the record just
                // read was the one to skip.
                if (kind == ElementKind4.Oval) {
                    ApplyText(shape, ((LinkedSheetObject)shape).Options(), false);
                    return shape;
                }
                if (kind == ElementKind4.OfficeArt) {
                    ApplyText(shape, ((ChartHolder)shape).Options(), false);
                    return shape;
                }
                break;
            }
            case 61730: {
                // Uses the same property-table layout as ReadShapeProperties, applied to the shape
                // passed in; only this one record's table is read.
                int count = BitConverter.ToInt16(buffer, offset) >> 4;
                offset += 8;
                int valueOffset = offset + count * 6;
                for (int index = 0; index < count; index++) {
                    ushort propertyId = BitConverter.ToUInt16(buffer, offset);
                    int propertyValue = BitConverter.ToInt32(buffer, offset + 2);
                    if (propertyId != 904) {
                        if ((propertyId & 32768) == 0) {
                            shape.GetProperties().awxh().banp(propertyId, AccessFlags2.Value, (object)propertyValue);
                        } else if (propertyValue != 0) {
                            if (PropertyBag2.banp(propertyId, propertyValue)) {
                                int arraySize = BitConverter.ToUInt16(buffer, valueOffset) * BitConverter.ToUInt16(buffer, valueOffset + 4);
                                if (arraySize + 6 != propertyValue) {
                                    propertyValue += 6;
                                }
                                byte[] values = CopyBlock(buffer, valueOffset, propertyValue);
                                shape.GetProperties().awxh().banp(propertyId, AccessFlags2.Array, values);
                                valueOffset += propertyValue;
                            } else {
                                byte[] values = CopyBlock(buffer, valueOffset, propertyValue);
                                shape.GetProperties().awxh().banp(propertyId, AccessFlags2.Complex, values);
                                valueOffset += propertyValue;
                            }
                        }
                    }
                    offset += 6;
                }
                return shape;
            }
            default:
                return shape;
            }
        }
        return shape;
    }

    /// <summary>
    /// Reads a type 438 text-object record and the type 60 records after it into text: alignments,
    /// orientation, an optional formula, the string and its font runs. With skipDrawing set, one
    /// type 60 or 236 record is first passed over by its length. If an expected type is missing,
    /// bbkr(-2) gives it back and the remaining fields are not set.
    /// </summary>
    private void ApplyText(ChartShape shape, CellValueSource text, bool skipDrawing) {
        if (skipDrawing) {
            recordType = stream.bbkt(this.lengthBuffer);
            if (recordType != 236 && recordType != 60) {
                stream.bbkr(-2);
                return;
            }
            dataLength = stream.bbkt(this.lengthBuffer);
            stream.bbkr(dataLength);
        }
        recordType = stream.bbkt(this.lengthBuffer);
        if (recordType != 438) {
            stream.bbkr(-2);
            return;
        }
        FetchNextChunk();
        // Bits 1 to 3 of byte 0 give the horizontal alignment and bits 4 to 7 the vertical one;
        // other values leave it unchanged. Example: 0x25 gives 2, Center, for both.
        switch ((data[0] & 15) >> 1) {
        case 1:
            text.vxd(TextAlignment3.Left);
            break;
        case 2:
            text.vxd(TextAlignment3.Center);
            break;
        case 3:
            text.vxd(TextAlignment3.Right);
            break;
        case 4:
            text.vxd(TextAlignment3.Justify);
            break;
        case 7:
            text.vxd(TextAlignment3.Distributed);
            break;
        }
        switch ((data[0] & 240) >> 4) {
        case 1:
            text.vxf(TextAlignment3.Top);
            break;
        case 2:
            text.vxf(TextAlignment3.Center);
            break;
        case 3:
            text.vxf(TextAlignment3.Bottom);
            break;
        case 4:
            text.vxf(TextAlignment3.Justify);
            break;
        case 7:
            text.vxf(TextAlignment3.Distributed);
            break;
        }
        text.vxf((data[1] & 2) != 0);
        switch (data[2]) {
        case 0:
            text.vxf(PageLayout2.Horizontal);
            break;
        case 1:
            text.vxf(PageLayout2.Stacked);
            break;
        case 2:
            text.vxf(PageLayout2.CounterClockwise);
            break;
        case 3:
            text.vxf(PageLayout2.Clockwise);
            break;
        }
        // Body layout: character count at 10, byte length of the run list at 12, a nonzero value
        // at 16 when a formula is present, the formula's length at 18 and its bytes from 24.
        int textLength = BitConverter.ToUInt16(data, 10);
        int runsLength = BitConverter.ToUInt16(data, 12);
        int formulaLength = BitConverter.ToUInt16(data, 16);
        if (formulaLength != 0) {
            formulaLength = BitConverter.ToUInt16(data, 18);
            byte[] formula = new byte[formulaLength];
            Array.Copy(data, 24, formula, 0, formulaLength);
            shape.ImageData(formula);
        }
        // With no text, a 60 record of exactly one byte and then another 60 record are passed
        // over. A record of a different length is stepped back with bbkr(-4), covering the type
        // and the length together.
        if (textLength == 0) {
            recordType = stream.bbkt(this.lengthBuffer);
            if (recordType != 60) {
                stream.bbkr(-2);
                return;
            }
            dataLength = stream.bbkt(this.lengthBuffer);
            if (dataLength != 1) {
                stream.bbkr(-4);
                return;
            }
            stream.bbkr(1);
            recordType = stream.bbkt(this.lengthBuffer);
            if (recordType != 60) {
                stream.bbkr(-2);
                return;
            }
            dataLength = stream.bbkt(this.lengthBuffer);
            stream.bbkr(dataLength);
            return;
        }
        string value = "";
        // Text may be split across several type 60 records, each starting with a flag byte: 0
        // means one byte per character, anything else means UTF-16. Example: a count of 10 is met
        // by an 11-byte body with flag 0, or by a 21-byte body with flag 1.
        while (textLength != 0) {
            recordType = stream.bbkt(this.lengthBuffer);
            if (recordType != 60) {
                throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
            }
            FetchNextChunk();
            if (data[0] == 0) {
                value += TextDecoder.alfu(data, 1, dataLength - 1);
                textLength -= dataLength - 1;
            } else {
                value += Encoding.Unicode.GetString(data, 1, dataLength - 1);
                textLength -= (dataLength - 1) / 2;
            }
        }
        text.vxd(value);
        recordType = stream.bbkt(this.lengthBuffer);
        if (recordType != 60) {
            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
        FetchNextChunk();
        // runsLength / 8 > 2 means at least 24 bytes, that is, more than two 8-byte entries. Each
        // entry holds a start character and a font index. A run's length is the next entry's start
        // minus its own, so the last entry only ends the previous run.
        if (runsLength / 8 > 2) {
            for (int position = 0; position < dataLength - 8; position += 8) {
                int start = BitConverter.ToUInt16(data, position);
                int end = BitConverter.ToUInt16(data, position + 8);
                GridCell run = text.vxf(start, end - start);
                int fontIndex = BitConverter.ToUInt16(data, position + 2);
                // Font indexes above 4 are lowered by one before the lookup in sheet.tbm().
                // Example: 6 maps to 5, and 4 stays 4; an index past the end of that list is
                // ignored.
                if (fontIndex > 4) {
                    fontIndex--;
                }
                if (fontIndex < sheet.tbm().Count) {
                    run.GetEntry().xqd((CellData3)sheet.tbm()[fontIndex]);
                }
            }
            return;
        }
        // With two runs or fewer, the font index at 2 of the run list applies to the whole text.
        int index = BitConverter.ToUInt16(data, 2);
        if (index > 4) {
            index--;
        }
        if (index < sheet.tbm().Count) {
            text.vxd().xqd((CellData3)sheet.tbm()[index]);
        }
    }

    /// <summary>
    /// Copies count bytes of the current record into target, starting at offset, and follows
    /// continuation records when they do not fit; each continuation is read from restart. Returns
    /// the offset after the last byte copied. Example: with count 100, offset 20 and bodies of 60
    /// bytes, 40 bytes are copied, a continuation is read, and the last 60 come from restart 0.
    /// </summary>
    private int CopyAcross(int restart, int offset, byte[] target, int targetOffset, int count) {
        if (offset + count <= dataLength) {
            Array.Copy(data, offset, target, targetOffset, count);
            offset += count;
            return offset;
        }
        int length;
        while (count - targetOffset > dataLength) {
            length = dataLength - offset;
            Array.Copy(data, offset, target, targetOffset, length);
            targetOffset += length;
            ReadContinuation();
            offset = restart;
        }
        length = count - targetOffset;
        Array.Copy(data, offset, target, targetOffset, length);
        offset += length;
        return offset;
    }

    /// <summary>
    /// Loads the next body of type 60, 235 or 236; any other type throws RecordException. Empty
    /// bodies are skipped by calling again, so dataLength is nonzero on return.
    /// </summary>
    private void ReadContinuation() {
        recordType = this.stream.bbkt(this.lengthBuffer);
        ushort type = recordType;
        if (type != 60 && type != 235 && type != 236) {
            throw new RecordException(ErrorCode.InvalidRecord, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        FetchNextChunk();
        if (dataLength == 0) {
            ReadContinuation();
        }
    }

    /// <summary>
    /// Stores the collection and passes it to the owner through roj for a WorkbookContext2 or
    /// through lnf for a WorkbookContext.
    /// </summary>
    private void SetShapes(ShapeCollection collection) {
        shapes = collection;
        if (owner is WorkbookContext2) {
            WorkbookContext2 chartOwner = (WorkbookContext2)owner;
            chartOwner.roj(collection);
            return;
        }
        WorkbookContext workbookOwner = (WorkbookContext)owner;
        workbookOwner.lnf(collection);
    }

    /// <summary>
    /// Checks the range with a subtraction, so offset + length can never overflow. Every failure, a
    /// bad offset included, is reported as ArgumentOutOfRangeException on "length". Example: 10
    /// bytes, offset 8 and length 3 fail, since 3 &gt; 2.
    /// </summary>
    private static byte[] CopyBlock(byte[] source, int offset, int length) {
        if (offset < 0 || length < 0 || offset > source.Length || length > source.Length - offset) {
            throw new ArgumentOutOfRangeException("length");
        }
        byte[] block = new byte[length];
        Array.Copy(source, offset, block, 0, length);
        return block;
    }

    /// <summary>
    /// The only place data is assigned. dataLength normally follows it, except where ApplyText sets
    /// it on its own.
    /// </summary>
    internal void FetchNextChunk() {
        chunkReader.ahef(stream);
        data = chunkReader.ahgj();
        dataLength = this.chunkReader.ahgi();
    }
}
