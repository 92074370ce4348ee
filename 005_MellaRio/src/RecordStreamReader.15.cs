/*
 * Reads drawing records from a binary record stream and turns them into shape objects stored in a
 * ShapeCollection. ReadDrawing drives the loop: it gathers a shape's drawing bytes from type 60
 * and 236 records, requires a following type 93 object record, and hands both to CreateShape,
 * which picks a shape class by object kind and fills it through ParseShapeRecords. groupStack
 * holds the open group containers: ParseShapeRecords pushes groups and charges their byte counts,
 * and AttachToGroup adds children and closes finished groups. The kind-specific readers then
 * consume either further stream records (text, continuations) or the sub-record list parsed from
 * the object record. Every method shares recordType, recordData and recordLength, which each read
 * overwrites, and peeks at a type word, seeking back 2 bytes when the record is not the one it
 * wants.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordStreamReader
{
    /// <summary>
    /// ReadRecord calls this with reader to advance one record, then copies that record's payload
    /// and length into recordData and recordLength.
    /// </summary>
    private ByteOffsetCalculator recordSource;
    /// <summary>
    /// Two-byte scratch buffer passed to every reader.ReadUInt16 call; allocated once in the
    /// constructor.
    /// </summary>
    private byte[] buffer;
    private BinaryRecordReader reader;
    /// <summary>
    /// recordType, recordData and recordLength are shared by all methods and overwritten by each
    /// read. recordType and recordLength are also set by bare ReadUInt16 calls that skip a record
    /// by its header only, so at times they describe a different record than recordData does.
    /// </summary>
    private ushort recordType;
    private byte[] recordData;
    private ushort recordLength;
    private SheetContext3 sheet;
    private Workbook2 workbook;
    /// <summary>
    /// Collection that receives created shapes. ReadDrawing replaces it whenever a record begins
    /// with type word 61442, and falls back to workbook.lpf() while it is still null; CreateShape
    /// passes it to each new shape.
    /// </summary>
    private ShapeCollection shapes;
    /// <summary>
    /// Decides IsTableHandler and where SetShapes registers a new collection: a SheetContext2, or
    /// otherwise a value cast to Workbook2.
    /// </summary>
    private object owner;
    /// <summary>
    /// Set by ReadDrawing from a sheet area lookup, and only outside table mode; CreateShape uses
    /// both fields to discard certain top-level combo boxes.
    /// </summary>
    private bool hasTableRange;
    private CellRange2 tableRange;
    /// <summary>
    /// Stack of open RecordContainer2 groups, innermost last. ParseShapeRecords pushes one per
    /// 61443 container with its payload size as RecordType() and subtracts each nested container's
    /// size from the parent; AttachToGroup pops groups whose count is zero. It is created in
    /// ReadDrawing, so ParseShapeRecords and AttachToGroup depend on ReadDrawing having run first.
    /// </summary>
    private ArrayList groupStack;

    /// <summary>
    /// Only stores collaborators and allocates the scratch buffer; shapes, groupStack and the table
    /// range stay unset until ReadDrawing runs.
    /// </summary>
    internal RecordStreamReader(ByteOffsetCalculator source, BinaryRecordReader recordReader, SheetContext3 sheetContext, Workbook2 book, object shapeOwner)
    {
        recordSource = source;
        reader = recordReader;
        buffer = new byte[2];
        workbook = book;
        sheet = sheetContext;
        owner = shapeOwner;
    }

    /// <summary>
    /// True when the owner is a SheetContext2. In that mode workbook registrations are skipped, no
    /// table range is looked up, and client anchors are read as four Int32 values instead of eight
    /// UInt16 values.
    /// </summary>
    internal bool IsTableHandler()
    {
        return owner is SheetContext2;
    }

    /// <summary>
    /// Consumes drawing records until a type other than 127, 60 or 236 appears, pushing that type
    /// back before returning. For each drawing record it may start a new ShapeCollection, collects
    /// the shape bytes together with any following 60/236 records, and creates one shape only when
    /// a type 93 record follows. A 61445 record ends the call early once its bytes are stored.
    /// </summary>
    internal void ReadDrawing()
    {
        if (groupStack == null)
        {
            groupStack = new ArrayList();
        }
        // Rewinds the 2-byte type the caller already read, so the loop below reads it again as the
        // first record type.
        reader.SeekRelative(-2);
        // Reset on each call so that a range found by an earlier call does not carry over; in
        // table mode it stays cleared.
        hasTableRange = false;
        tableRange = null;
        if (!IsTableHandler())
        {
            // Looks up a named area on the sheet; when it resolves to a CellRange2, hasTableRange
            // is set and the ComboBox branch of CreateShape compares anchors against its bounds.
            AreaReference area = sheet.tbi().qoz(RecordTableEnumerator.b("", 18), workbook.lpi());
            if (area != null)
            {
                tableRange = area.aaee();
                if (tableRange != null)
                {
                    hasTableRange = true;
                }
            }
        }
        // Each pass reads one record type word; the method leaves only through the returns below.
        while (true)
        {
            recordType = reader.ReadUInt16(buffer);
            ushort type = recordType;
            // Type 127: the Int32 at byte 4 of its payload is a total size, and whatever exceeds
            // this record's payload minus 4 is skipped by reading the following record headers and
            // seeking over their payloads. Example: a total of 100 with recordLength 40 leaves 64,
            // so one following record of length 64 ends the skip.
            if (type == 127)
            {
                ReadRecord();
                int totalSize = BitConverter.ToInt32(recordData, 4);
                int remaining = totalSize - (recordLength - 4);
                while (remaining > 0)
                {
                    recordType = reader.ReadUInt16(buffer);
                    int length = reader.ReadUInt16(buffer);
                    reader.SeekRelative(length);
                    remaining -= length;
                }
                continue;
            }
            // Any type other than 60 or 236 ends the drawing; seeking back 2 bytes leaves that
            // type for the caller.
            if (type != 60 && type != 236)
            {
                reader.SeekRelative(-2);
                return;
            }
            ReadRecord();
            int offset = 0;
            // Bytes 2 and 3 equal to 2 and 240 form the little-endian type word 61442, which
            // starts a new collection. Its instance value, the upper 12 bits of the word at byte
            // 8, becomes the drawing ID; for example word 0x0012 gives ID 1.
            if (recordData[2] == 2 && recordData[3] == 240)
            {
                int drawingId = BitConverter.ToInt16(recordData, offset + 8) >> 4;
                shapes = new ShapeCollection(sheet, workbook, sheet.tee(), owner, drawingId);
                // Raises the stored maximum drawing ID on sheet.tee().aqle() when this ID is
                // larger.
                if (drawingId > sheet.tee().aqle().ataq())
                {
                    sheet.tee().aqle().atan((ushort)drawingId);
                }
                // Stores the collection in the shapes field and registers it with the owner,
                // either a SheetContext2 or a Workbook2.
                SetShapes(shapes);
                // Skips the 8-byte outer header and the 8-byte header at byte 8; the two Int32
                // values at bytes 16 and 20 go to shapes.vxq().obh(), which leaves offset at 24.
                offset += 16;
                shapes.vxq().obh().wbc(BitConverter.ToInt32(recordData, offset));
                shapes.vxq().obh().wba(BitConverter.ToInt32(recordData, offset + 4));
                offset += 8;
                ushort childType;
                // Walks the records after those values: 61720 records are skipped whole, 61728
                // records are copied with header and payload into obi().obq, and a 61443 container
                // is entered with its first nested record stepped over, which also ends the walk.
                // The loop also stops once offset reaches recordLength.
                do
                {
                    childType = BitConverter.ToUInt16(recordData, offset + 2);
                    if (childType == 61443)
                    {
                        offset += 8;
                        offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
                    }
                    else if (childType == 61720)
                    {
                        offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
                    }
                    else if (childType == 61728)
                    {
                        // CheckLength throws when the declared payload is negative or longer than
                        // the bytes left after this record's 8-byte header.
                        byte[] childData = new byte[8 + CheckLength(BitConverter.ToInt32(recordData, offset + 4), recordLength - offset - 8)];
                        Array.Copy(recordData, offset, childData, 0, childData.Length);
                        shapes.vxq().obi().obq = childData;
                        offset += childData.Length;
                    }
                }
                while (childType != 61443 && offset < recordLength);
            }
            // No shape bytes remain in this record, so the next record type is read.
            if (offset >= recordLength)
            {
                continue;
            }
            // When no 61442 record has been seen in this call or an earlier one, shapes go to the
            // workbook's collection.
            if (shapes == null)
            {
                shapes = workbook.lpf();
            }
            // Bytes 5 and 240 form type word 61445. Its header and payload are copied into
            // shapes.vxq().obl().adgw through CopyRecordData, which can pull continuation records
            // when the payload runs past this record, and the method returns without pushing
            // anything back.
            if (recordData[offset + 2] == 5 && recordData[offset + 3] == 240)
            {
                int solverLength = BitConverter.ToInt32(recordData, offset + 4) + 8;
                if (solverLength != 0)
                {
                    byte[] solverData = new byte[solverLength];
                    CopyRecordData(0, offset, solverData, 0, solverLength);
                    shapes.vxq().obl().adgw = solverData;
                }
                return;
            }
            // The rest of this record starts one shape's drawing data, and each directly following
            // 60 or 236 record is appended whole. Example: 30 bytes left here plus a 20-byte
            // follower give a 50-byte array.
            byte[] objectData = new byte[recordLength - offset];
            Array.Copy(recordData, offset, objectData, 0, recordLength - offset);
            recordType = reader.ReadUInt16(buffer);
            while (recordType == 60 || recordType == 236)
            {
                ReadRecord();
                byte[] combined = new byte[objectData.Length + recordLength];
                Array.Copy(objectData, 0, combined, 0, objectData.Length);
                Array.Copy(recordData, 0, combined, objectData.Length, (int)recordLength);
                objectData = combined;
                recordType = reader.ReadUInt16(buffer);
            }
            // A shape's drawing data must be followed by a 93 record; without one the type is
            // pushed back and no shape is created for these bytes.
            if (recordType != 93)
            {
                reader.SeekRelative(-2);
                return;
            }
            // ReadRecord replaces recordData with the 93 record. Its byte 4 picks the ObjectKind,
            // and CreateShape and ParseShapeRecords read that array as the object header while
            // objectData supplies the drawing records.
            ReadRecord();
            Cell4 shape = CreateShape(objectData, 0, GetObjectKind(recordData[4]));
            // CreateShape returns null only for a combo box filtered by the table range; such a
            // shape is neither added nor attached to a group.
            if (shape != null)
            {
                // Added before AttachToGroup, so the collection holds the shape even when it also
                // becomes a group child.
                shapes.vxy(shape, (Stream)null);
                AttachToGroup(shape);
            }
        }
    }

    /// <summary>
    /// Builds the shape class paired with kind, fills it through ParseShapeRecords from data and
    /// from the object record held in recordData, then lets kind-specific readers consume more
    /// stream records (text, chart, continuation) or the shape's parsed sub-record list.
    /// ParseShapeRecords can return a different object, so shape may not be the instance created at
    /// the start of a case. Chart, Text, Picture and CheckBox objects are registered with the
    /// workbook only outside table mode, while Comment objects are registered in every mode.
    /// </summary>
    private Cell4 CreateShape(byte[] data, int offset, ObjectKind kind)
    {
        Cell4 shape = null;
        switch (kind)
        {
            case ObjectKind.Group:
            {
                RecordContainer2 group = new RecordContainer2(shapes);
                shape = group;
                int remaining;
                // The remaining count is not used for groups; child shapes are attached later, one
                // by one, through AttachToGroup.
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                break;
            }
            case ObjectKind.Line:
            {
                GroupRecord line = new GroupRecord(shapes);
                shape = line;
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                break;
            }
            case ObjectKind.Rectangle:
            {
                AutoShape rectangle = new AutoShape(shapes);
                shape = rectangle;
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // Text is read only when the shape container left a nonzero byte count;
                // ReadTextObject then skips one 60/236 record before looking for a 438 record.
                if (remaining != 0)
                {
                    ReadTextObject(shape, rectangle.fwk(), true);
                }
                break;
            }
            case ObjectKind.Oval:
            {
                ControlRecord oval = new ControlRecord(shapes);
                shape = oval;
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // For ovals, leftover bytes are handled by ReadShapeContinuation, which reads the
                // next 60/236 record and may read text, properties or the next shape from it.
                if (remaining != 0)
                {
                    ReadShapeContinuation(shape);
                }
                break;
            }
            case ObjectKind.Arc:
            {
                ControlShape arc = new ControlShape(shapes);
                shape = arc;
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                if (remaining != 0)
                {
                    ReadTextObject(shape, arc.fwk(), true);
                }
                break;
            }
            case ObjectKind.Chart:
            {
                // The chart context is created from sheet.tbz(workbook.lof()) and bound to the
                // current collection; outside table mode it is registered through workbook.lnt().
                SheetContext2 chart = new SheetContext2(sheet.tbz(workbook.lof()), shapes);
                if (!IsTableHandler())
                {
                    workbook.lnt().ammm(chart);
                }
                shape = chart.rnn();
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // The ColorMatcher shares recordSource and reader, so its call on the chart reads
                // on from the current stream position, and whatever it consumes is no longer seen
                // by ReadDrawing.
                ColorMatcher matcher = new ColorMatcher(recordSource, reader, sheet, workbook);
                matcher.agmv(chart);
                break;
            }
            case ObjectKind.Text:
            {
                FormulaRecord2 textBox = new FormulaRecord2(shapes);
                if (!IsTableHandler())
                {
                    workbook.lob().adfd(textBox);
                }
                shape = textBox;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // Unlike Button or Label, a text box reads its text object only when bytes
                // remained after the shape container.
                if (remaining > 0)
                {
                    ReadTextObject(shape, textBox.fwk(), true);
                }
                break;
            }
            case ObjectKind.Button:
            {
                BorderRecord button = new BorderRecord(shapes);
                shape = button;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // Buttons always try to read text; ReadTextObject pushes back the type and returns
                // when the expected records are absent.
                ReadTextObject(shape, button.fwk(), true);
                break;
            }
            case ObjectKind.Picture:
            {
                CommentShape picture = new CommentShape(shapes);
                shape = picture;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // ReadPictureData leaves the sub-record list intact, and IsEmbeddedObject then
                // inspects that list to choose between a plain picture and an EmbeddedObject.
                ReadPictureData(picture);
                if (!IsEmbeddedObject(shape))
                {
                    if (!IsTableHandler())
                    {
                        workbook.lnx().awva(picture);
                    }
                    break;
                }
                // The embedded object takes state from the parsed picture (fru with a new
                // CellFormat9(true), then with its fte() value) and replaces it as the returned
                // shape; the picture itself is not registered on this path.
                EmbeddedObject embedded = new EmbeddedObject(shapes);
                CellFormat9 format = new CellFormat9(true);
                embedded.fru(shape, format);
                embedded.fru(shape.fte());
                shape = embedded;
                if (!IsTableHandler())
                {
                    workbook.lod().aoja(embedded);
                }
                embedded.ajzg(true);
                // Consumes the embedded object's sub-records, keeping only the kinds it does not
                // handle.
                ReadEmbeddedObjectData(embedded);
                break;
            }
            case ObjectKind.Polygon:
            {
                HeaderRecord3 polygon = new HeaderRecord3(shapes);
                shape = polygon;
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                break;
            }
            case ObjectKind.CheckBox:
            {
                StyleRecord checkBox = new StyleRecord(shapes);
                if (!IsTableHandler())
                {
                    workbook.loc().wbl(checkBox);
                }
                shape = checkBox;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // ReadTextObject consumes stream records first; ReadCheckBoxData then works only
                // on the in-memory sub-records.
                ReadTextObject(shape, checkBox.fwk(), true);
                ReadCheckBoxData(checkBox);
                break;
            }
            case ObjectKind.OptionButton:
            {
                OleShape optionButton = new OleShape(shapes);
                shape = optionButton;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                ReadTextObject(shape, optionButton.fwk(), true);
                ReadOptionButtonData(optionButton);
                break;
            }
            case ObjectKind.Label:
            {
                HyperlinkRecord label = new HyperlinkRecord(shapes);
                shape = label;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                ReadTextObject(shape, label.fwk(), true);
                break;
            }
            case ObjectKind.Spinner:
            {
                AndRecord spinner = new AndRecord(shapes);
                shape = spinner;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                break;
            }
            case ObjectKind.ScrollBar:
            {
                ComboBoxShape scrollBar = new ComboBoxShape(shapes);
                shape = scrollBar;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                break;
            }
            case ObjectKind.ListBox:
            {
                ChartFrameShape listBox = new ChartFrameShape(shapes);
                shape = listBox;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                ReadListBoxData(listBox);
                break;
            }
            case ObjectKind.GroupBox:
            {
                AxisRecord groupBox = new AxisRecord(shapes);
                shape = groupBox;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                ReadTextObject(shape, groupBox.fwk(), true);
                break;
            }
            case ObjectKind.ComboBox:
            {
                ButtonShape dropDown = new ButtonShape(shapes);
                shape = dropDown;
                int remaining = 0;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                // Checked only when a table range was found and no group is open. Returning null
                // drops the combo box: ReadDrawing neither stores nor attaches it, and
                // ReadDropDownData is not called.
                if (tableRange != null && hasTableRange && groupStack.Count == 0)
                {
                    RowLimits anchor = shape.fth().awwr();
                    // The anchor has to pass all five comparisons against the range bounds.
                    // Example with aedf 4, aedh 2 and aedi 6: fqi 4, fqo 5, fql 3 and fqj 5 pass
                    // (5 - 3 >= 1, 5 <= 7, 3 >= 2), so the shape is dropped; fqi 5 would keep it.
                    if (anchor.fqi() == tableRange.Bounds().aedf
                        && anchor.fqo() == tableRange.Bounds().aedf + 1
                        && anchor.fqj() - anchor.fql() >= 1
                        && anchor.fqj() <= tableRange.Bounds().aedi + 1
                        && anchor.fql() >= tableRange.Bounds().aedh)
                    {
                        return null;
                    }
                }
                ReadDropDownData(dropDown);
                break;
            }
            case ObjectKind.Comment:
            {
                // Comments are built from the workbook's lmw() collection and registered there in
                // every mode; the shape taken from the cursor is parsed, and its text goes into
                // cursor.tih().
                CellCursor cursor = new CellCursor(workbook.lmw());
                workbook.lmw().odg(cursor);
                shape = cursor.tij();
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                ReadTextObject(shape, cursor.tih(), true);
                break;
            }
            case ObjectKind.OfficeArt:
            {
                AverageRecord officeArt = new AverageRecord(shapes);
                shape = officeArt;
                int remaining;
                shape = ParseShapeRecords(out remaining, shape, data, 0, recordData);
                if (remaining != 0)
                {
                    ReadShapeContinuation(shape);
                }
                break;
            }
            // Kinds with no case here (DialogBox and Custom from GetObjectKind) get a plain Cell4,
            // and none of their drawing data is parsed.
            default:
                shape = new Cell4(shapes, kind, (object)shapes);
                break;
        }
        return shape;
    }

    /// <summary>
    /// Adds shape as a child of the innermost open group, then closes groups from the inside out
    /// while their remaining byte count is zero, stopping at the first group that still expects
    /// bytes. Closing a group may grow its rectangle to fit its children, and it rewrites every
    /// child's anchor relative to the group on a 0 to 4000 scale.
    /// </summary>
    private void AttachToGroup(Cell4 shape)
    {
        if (groupStack.Count == 0)
        {
            return;
        }
        int count = groupStack.Count;
        // A group shape was already pushed by ParseShapeRecords, so it is added to the group below
        // it, and the closing scan starts at that parent rather than at the new group. Example:
        // with stack [A, B] and B the new group, B is added to A and the scan starts at A.
        if (shape.ftx() != ObjectKind.Group)
        {
            ((RecordContainer2)groupStack[count - 1]).AddChild(shape);
        }
        else
        {
            count--;
            if (count > 0)
            {
                ((RecordContainer2)groupStack[count - 1]).AddChild(shape);
            }
        }
        int index = count - 1;
        while (index >= 0)
        {
            // A nonzero RecordType() means nested bytes of this group are still to come, so this
            // group and all outer ones stay open.
            if (((RecordContainer2)groupStack[index]).RecordType() != 0)
            {
                return;
            }
            RecordContainer2 group = (RecordContainer2)groupStack[index];
            ArrayList children = group.Children();
            bool resized = false;
            double scaleX = 1d;
            double scaleY = 1d;
            // Growth is considered only when ftn() is false and both fus() and fux() are nonzero.
            // right and bottom start at the group's own right and bottom edges (left plus width,
            // top plus height) and are raised by any child's fqm()+fqn() and fqp()+fqk().
            if (!group.ftn() && group.fus() != 0 && group.fux() != 0)
            {
                int right = group.Properties().adff + group.Properties().adfe;
                int bottom = group.Properties().adfh + group.Properties().adfg;
                for (int i = 0; i < children.Count; i++)
                {
                    Cell4 child = (Cell4)children[i];
                    int childRight = child.fth().awwr().fqm() + child.fth().awwr().fqn();
                    if (childRight > right)
                    {
                        right = childRight;
                    }
                    int childBottom = child.fth().awwr().fqp() + child.fth().awwr().fqk();
                    if (childBottom > bottom)
                    {
                        bottom = childBottom;
                    }
                }
                // A child has to pass an edge by more than 10 units to cause growth. Example: left
                // 0, width 100 and a child reaching 150 give width 150, scaleX 1.5 and a stored
                // width of 150; a child reaching 108 changes nothing.
                resized = right > group.Properties().adff + group.Properties().adfe + 10
                    || bottom > group.Properties().adfh + group.Properties().adfg + 10;
                if (resized)
                {
                    double width = right - group.Properties().adfe;
                    scaleX = width / group.Properties().adff;
                    double height = bottom - group.Properties().adfg;
                    scaleY = height / group.Properties().adfh;
                    group.Properties().adff = right - group.Properties().adfe;
                    group.Properties().adfh = bottom - group.Properties().adfg;
                }
            }
            // Each child's values are rescaled against the group rectangle into a 0 to 4000 range,
            // rounded by adding 0.5 before truncation; a negative horizontal result is set to 0.
            // Example: fqn() of 50 with group left 0 and width 100 gives 50 / 100 * 4000 + 0.5 =
            // 2000.5, stored through fqo as 2000.
            for (int i = 0; i < children.Count; i++)
            {
                Cell4 child = (Cell4)children[i];
                child.fth().awwr().fqo((int)((double)(child.fth().awwr().fqn() - group.Properties().adfe) / group.Properties().adff * 4000d + 0.5));
                if (child.fth().awwr().fqn() < 0)
                {
                    child.fth().awwr().fqo(0);
                }
                child.fth().awwr().fqd((int)((double)(child.fth().awwr().fqk() - group.Properties().adfg) / group.Properties().adfh * 4000d + 0.5));
                child.fth().awwr().fqf((int)((double)child.fth().awwr().fqm() / group.Properties().adff * 4000d + 0.5));
                child.fth().awwr().fqp((int)((double)child.fth().awwr().fqp() / group.Properties().adfh * 4000d + 0.5));
            }
            // The group's fus() and fux() values are scaled by the same growth factors and
            // truncated; for example 200 * 1.5 gives 300.
            if (resized && !group.ftn())
            {
                group.frz((int)(group.fus() * scaleX));
                group.fuy((int)(group.fux() * scaleY));
            }
            // Removes the closed group from the stack and moves one level outward.
            groupStack.RemoveAt(index);
            index--;
        }
    }

    /// <summary>
    /// Maps the object type byte (byte 4 of a 93 record) to an ObjectKind. Both 6 and 13 give Text,
    /// while 10, 21 to 24, 26 to 28 and values above 30 throw ArgumentException, which propagates
    /// out of the calling read.
    /// </summary>
    internal ObjectKind GetObjectKind(byte objectType)
    {
        switch (objectType)
        {
            case 0:
                return ObjectKind.Group;
            case 1:
                return ObjectKind.Line;
            case 2:
                return ObjectKind.Rectangle;
            case 3:
                return ObjectKind.Oval;
            case 4:
                return ObjectKind.Arc;
            case 5:
                return ObjectKind.Chart;
            case 6:
                return ObjectKind.Text;
            case 7:
                return ObjectKind.Button;
            case 8:
                return ObjectKind.Picture;
            case 9:
                return ObjectKind.Polygon;
            case 11:
                return ObjectKind.CheckBox;
            case 12:
                return ObjectKind.OptionButton;
            case 13:
                return ObjectKind.Text;
            case 14:
                return ObjectKind.Label;
            case 15:
                return ObjectKind.DialogBox;
            case 16:
                return ObjectKind.Spinner;
            case 17:
                return ObjectKind.ScrollBar;
            case 18:
                return ObjectKind.ListBox;
            case 19:
                return ObjectKind.GroupBox;
            case 20:
                return ObjectKind.ComboBox;
            case 25:
                return ObjectKind.Comment;
            case 29:
                return ObjectKind.Custom;
            case 30:
                return ObjectKind.OfficeArt;
            default:
                throw new ArgumentException(RecordTableEnumerator.b("", 2));
        }
    }

    /// <summary>
    /// Cuts object bytes from offset into sub-records, each copied with its 4-byte header: the kind
    /// in byte 0 and a UInt16 payload length at byte 2. A kind 19 sub-record, when present, is
    /// always the last one returned and may be extended with type 60 records read from the stream;
    /// this overwrites recordType, recordData and recordLength.
    /// </summary>
    internal ArrayList SplitSubRecords(byte[] data, int offset)
    {
        ArrayList subRecords = new ArrayList();
        byte[] subRecord = null;
        int length = 0;
        while (offset < data.Length)
        {
            byte kind = data[offset];
            if (kind == 19)
            {
                length = BitConverter.ToUInt16(data, offset + 2);
                int available = data.Length - offset;
                // The kind 19 chunk is copied to the end of data as is, unless its declared length
                // is nonzero, is less than the bytes left minus 4, and ends exactly one byte
                // before the end of data. Example: data length 40, offset 22 and length 13 end at
                // 39, so continuation records are read; length 14 ends at 40 and is copied as is.
                if (length == 0 || length + 4 >= available || length + offset + 4 != data.Length - 1)
                {
                    subRecord = new byte[data.Length - offset];
                    Array.Copy(data, offset, subRecord, 0, subRecord.Length);
                    subRecords.Add(subRecord);
                    return subRecords;
                }
                ArrayList continuations = new ArrayList();
                while (true)
                {
                    // Reads the following type 60 records into a list, each adding its length to
                    // the final size; any other type ends the loop with its word pushed back.
                    recordType = reader.ReadUInt16(buffer);
                    if (recordType != 60)
                    {
                        reader.SeekRelative(-2);
                        break;
                    }
                    ReadRecord();
                    // A type 60 record whose payload starts with bytes 15, 0, then 4 or 2, then
                    // 240 begins new drawing data, so the whole record (the 4 header bytes and the
                    // payload) is rewound and left for the next read.
                    if (recordLength > 4 && recordData[0] == 15 && recordData[1] == 0
                        && (recordData[2] == 4 || recordData[2] == 2) && recordData[3] == 240)
                    {
                        reader.SeekRelative(-(recordLength + 4));
                        break;
                    }
                    continuations.Add(recordData);
                    available += recordLength;
                }
                // The result holds the rest of data followed by every collected payload in stream
                // order.
                subRecord = new byte[available];
                Array.Copy(data, offset, subRecord, 0, data.Length - offset);
                available = data.Length - offset;
                for (int i = 0; i < continuations.Count; i++)
                {
                    byte[] part = (byte[])continuations[i];
                    Array.Copy(part, 0, subRecord, available, part.Length);
                    available += part.Length;
                }
                subRecords.Add(subRecord);
                return subRecords;
            }
            // Fewer than three bytes left ends the split, and those bytes are not returned.
            if (offset + 2 >= data.Length)
            {
                return subRecords;
            }
            length = BitConverter.ToUInt16(data, offset + 2);
            // Other kinds are copied as header plus declared payload, and the split moves past
            // them.
            subRecord = new byte[length + 4];
            Array.Copy(data, offset, subRecord, 0, subRecord.Length);
            subRecords.Add(subRecord);
            offset += subRecord.Length;
        }
        return subRecords;
    }

    /// <summary>
    /// The first kind 9 sub-record decides: the result is true when its UInt16 at byte 2 exceeds
    /// the UInt16 at byte 4 plus 2 by exactly 4, and otherwise it is the 2 bit of byte 4 of the
    /// last kind 8 sub-record longer than 4 bytes seen before it. Example: values 20 and 14 give 20
    /// - 16 = 4, so true. Without a kind 9 sub-record the result is false.
    /// </summary>
    internal bool IsEmbeddedObject(Cell4 shape)
    {
        ArrayList subRecords = shape.fti().waj;
        bool linked = false;
        if (subRecords == null || subRecords.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < subRecords.Count; i++)
        {
            byte[] subRecord = (byte[])subRecords[i];
            if (subRecord[0] == 9)
            {
                int formulaLength = BitConverter.ToUInt16(subRecord, 2);
                int innerLength = BitConverter.ToUInt16(subRecord, 4) + 2;
                if (formulaLength - innerLength != 4)
                {
                    return linked;
                }
                return true;
            }
            if (subRecord[0] == 8 && subRecord.Length > 4)
            {
                linked = (subRecord[4] & 2) != 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Consumes the embedded object's sub-records: kinds 0 and 7 are dropped, kind 8 stores an
    /// option byte, kind 9 reads a name and an Int32 according to that option, and all other kinds
    /// are kept in fti().waj, which is set to null when none are left. The early returns leave
    /// fti().waj as it was.
    /// </summary>
    internal void ReadEmbeddedObjectData(EmbeddedObject embedded)
    {
        ArrayList subRecords = embedded.fti().waj;
        if (subRecords == null || subRecords.Count == 0)
        {
            return;
        }
        ArrayList remaining = new ArrayList();
        for (int index = 0; index < subRecords.Count; index++)
        {
            byte[] subRecord = (byte[])subRecords[index];
            byte kind = subRecord[0];
            if (kind == 0 || kind == 7)
            {
                continue;
            }
            if (kind == 8)
            {
                // Byte 4 is stored through ajzi and read back with ajzh(); any option other than
                // 0, 1, 3, 5, 8 or 9 stops processing at once.
                embedded.ajzi(subRecord[4]);
                byte options = embedded.ajzh();
                switch (options)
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
            }
            else if (kind == 9)
            {
                // Kind 9 relies on the option stored by an earlier kind 8 sub-record; with other
                // option values the sub-record is consumed without effect.
                int position = 2;
                int formulaLength = BitConverter.ToUInt16(subRecord, position);
                byte options = embedded.ajzh();
                switch (options)
                {
                    case 0:
                    case 1:
                    case 5:
                    case 8:
                    case 9:
                    {
                        // For these options the UInt16 at byte 4 is an offset used below. The name
                        // is a UInt16 count at byte 18, a flag byte at 20 and characters from byte
                        // 21, decoded as UTF-16 (count * 2 bytes) when the flag is nonzero and
                        // otherwise by StringEncoder.alfe. The Int32 at nameOffset + 6 is stored
                        // next; for example nameOffset 20 reads bytes 26 to 29.
                        int nameOffset = BitConverter.ToUInt16(subRecord, position + 2);
                        position = 18;
                        int nameLength = BitConverter.ToUInt16(subRecord, position);
                        if (subRecord[position + 2] != 0)
                        {
                            embedded.ajzy(Encoding.Unicode.GetString(subRecord, position + 3, nameLength * 2));
                        }
                        else
                        {
                            embedded.ajzy(StringEncoder.alfe(subRecord, position + 3, nameLength));
                        }
                        position = nameOffset + 6;
                        embedded.ajzi(BitConverter.ToInt32(subRecord, position));
                        break;
                    }
                    case 3:
                    {
                        // Option 3 has two layouts, told apart by the UInt16 at byte 4. When it
                        // equals the formula length minus 2, an Int16 at byte 13 indexes
                        // sheet.tdb(), and an Int32 at byte 15 is a 1-based index into that
                        // entry's aoii() list.
                        int innerLength = BitConverter.ToUInt16(subRecord, position + 2);
                        if (innerLength + 2 == formulaLength)
                        {
                            int entryIndex = BitConverter.ToInt16(subRecord, 13);
                            int formatIndex = BitConverter.ToInt32(subRecord, 15);
                            RecordCollection3 entries = sheet.tdb();
                            // An index outside the entry list stops the whole method and keeps the
                            // sub-record list unchanged.
                            if (entries == null || entries.Count == 0 || entryIndex >= entries.Count || entryIndex < 0)
                            {
                                return;
                            }
                            SheetEntry entry = entries.ajxj(entryIndex);
                            // Only entries whose aoim() is non-null supply the two strings passed
                            // to ajzy and ajzi, along with the entry index.
                            if (entry.aoim() != null)
                            {
                                string first = null;
                                string second = null;
                                entry.aoih(out first, out second);
                                embedded.ajzy(first);
                                embedded.ajzi(second, true, false);
                                embedded.ajzy(entryIndex);
                            }
                            CellFormat6 format = (CellFormat6)entry.aoii()[formatIndex - 1];
                            embedded.ajzi(format.axti());
                            return;
                        }
                        // Second layout: when the UInt16 at byte 4 equals the formula length minus
                        // 6, the name is read at byte 18 as above and the Int32 follows at
                        // innerLength + 6. Any other length stops the method.
                        if (innerLength + 6 != formulaLength)
                        {
                            return;
                        }
                        position = 18;
                        int linkLength = BitConverter.ToUInt16(subRecord, position);
                        if (subRecord[position + 2] != 0)
                        {
                            embedded.ajzy(Encoding.Unicode.GetString(subRecord, position + 3, linkLength * 2));
                        }
                        else
                        {
                            embedded.ajzy(StringEncoder.alfe(subRecord, position + 3, linkLength));
                        }
                        position = innerLength + 6;
                        embedded.ajzi(BitConverter.ToInt32(subRecord, position));
                        break;
                    }
                }
            }
            else
            {
                remaining.Add(subRecord);
            }
        }
        if (remaining.Count > 0)
        {
            embedded.fti().waj = remaining;
            return;
        }
        embedded.fti().waj = null;
    }

    /// <summary>
    /// Reads the option byte and a formula-derived string from the picture's sub-records without
    /// removing any of them.
    /// </summary>
    internal void ReadPictureData(CommentShape picture)
    {
        ArrayList subRecords = picture.fti().waj;
        if (subRecords == null || subRecords.Count == 0)
        {
            return;
        }
        for (int index = 0; index < subRecords.Count; index++)
        {
            byte[] subRecord = (byte[])subRecords[index];
            byte kind = subRecord[0];
            if (kind == 8)
            {
                // Only kind 8 sub-records whose byte 2 is 2 carry the option: byte 4 is stored
                // through nzl and read back through oab(), and values other than 0, 1, 3, 8 and 9
                // end the scan.
                if (subRecord[2] != 2)
                {
                    continue;
                }
                picture.nzl(subRecord[4]);
                byte options = picture.oab();
                switch (options)
                {
                    case 0:
                    case 1:
                    case 3:
                    case 8:
                    case 9:
                        break;
                    default:
                        return;
                }
            }
            else if (kind == 9)
            {
                // A kind 9 sub-record with zero at byte 4 is skipped; otherwise the UInt16 at byte
                // 6 and the whole sub-record go to sheet.tbe().aoxy, whose string result is stored
                // through fst.
                int formulaLength = BitConverter.ToUInt16(subRecord, 4);
                if (formulaLength == 0)
                {
                    continue;
                }
                int length = BitConverter.ToUInt16(subRecord, 6);
                picture.fst(sheet.tbe().aoxy(12, length, subRecord, 0, 0, false));
                // When fwx() starts with the string from RecordTableEnumerator.b("", 13), fst
                // receives fwx() without its first character.
                if (picture.fwx() != null && picture.fwx().StartsWith(RecordTableEnumerator.b("", 13)))
                {
                    picture.fst(picture.fwx().Substring(1));
                }
            }
        }
    }

    /// <summary>
    /// Walks the sub-records from last to first, so the kept list is stored in reverse order. Kinds
    /// 10 and 18 set the check state from byte 4 (0 Unchecked, 1 Checked, 2 Mixed, other values
    /// leave it), kind 18 also sets qif to true when bit 0 of byte 10 is clear, kind 20 stores
    /// formula bytes, kind 0 is dropped, and other kinds are kept.
    /// </summary>
    internal void ReadCheckBoxData(StyleRecord checkBox)
    {
        ArrayList subRecords = checkBox.fti().waj;
        if (subRecords == null || subRecords.Count == 0)
        {
            return;
        }
        ArrayList remaining = new ArrayList();
        for (int index = subRecords.Count - 1; index >= 0; index--)
        {
            byte[] subRecord = (byte[])subRecords[index];
            byte kind = subRecord[0];
            if (kind == 0)
            {
                continue;
            }
            if (kind == 10 || kind == 18)
            {
                switch (subRecord[4])
                {
                    case 0:
                        checkBox.qig(DisplayFlag.Unchecked);
                        break;
                    case 1:
                        checkBox.qig(DisplayFlag.Checked);
                        break;
                    case 2:
                        checkBox.qig(DisplayFlag.Mixed);
                        break;
                }
                if (subRecord[0] == 18)
                {
                    checkBox.qif((subRecord[10] & 1) == 0);
                }
            }
            else if (kind == 20)
            {
                // Kind 20 takes its length from the single byte 4 and copies that many bytes from
                // byte 10 into fsu; for example length 7 copies bytes 10 to 16.
                int length = subRecord[4];
                byte[] data = new byte[length];
                Array.Copy(subRecord, 10, data, 0, length);
                checkBox.fsu(data);
            }
            else
            {
                remaining.Add(subRecord);
            }
        }
        if (remaining.Count > 0)
        {
            checkBox.fti().waj = remaining;
            return;
        }
        checkBox.fti().waj = null;
    }

    /// <summary>
    /// Same walk and layout as ReadCheckBoxData, except that kinds 11 and 17 are also dropped and
    /// the state is a bool that is true only when byte 4 is 1.
    /// </summary>
    internal void ReadOptionButtonData(OleShape optionButton)
    {
        ArrayList subRecords = optionButton.fti().waj;
        if (subRecords == null || subRecords.Count == 0)
        {
            return;
        }
        ArrayList remaining = new ArrayList();
        for (int index = subRecords.Count - 1; index >= 0; index--)
        {
            byte[] subRecord = (byte[])subRecords[index];
            byte kind = subRecord[0];
            if (kind == 0 || kind == 11 || kind == 17)
            {
                continue;
            }
            if (kind == 10 || kind == 18)
            {
                optionButton.__n6b86b273ff34fce19d6b804e(subRecord[4] == 1);
                if (subRecord[0] == 18)
                {
                    optionButton.aoix((subRecord[10] & 1) == 0);
                }
            }
            else if (kind == 20)
            {
                int length = subRecord[4];
                byte[] data = new byte[length];
                Array.Copy(subRecord, 10, data, 0, length);
                optionButton.fsu(data);
            }
            else
            {
                remaining.Add(subRecord);
            }
        }
        if (remaining.Count > 0)
        {
            optionButton.fti().waj = remaining;
            return;
        }
        optionButton.fti().waj = null;
    }

    /// <summary>
    /// Returns without touching the sub-records when fqe() on the anchor is true. Walking from last
    /// to first, kind 14 supplies formula bytes, kind 19 supplies the selection, flags, a count and
    /// optional literal items, kinds 0 and 12 are dropped, and other kinds are kept.
    /// </summary>
    internal void ReadDropDownData(ButtonShape dropDown)
    {
        if (dropDown.fth().awwr().fqe())
        {
            return;
        }
        ArrayList subRecords = dropDown.fti().waj;
        if (subRecords == null || subRecords.Count == 0)
        {
            return;
        }
        ArrayList remaining = new ArrayList();
        for (int index = subRecords.Count - 1; index >= 0; index--)
        {
            byte[] subRecord = (byte[])subRecords[index];
            byte kind = subRecord[0];
            if (kind == 0 || kind == 12)
            {
                continue;
            }
            if (kind == 14)
            {
                // Kind 14: the UInt16 at byte 4 is the length, and the bytes start at byte 10.
                int dataOffset = 4;
                int dataLength = BitConverter.ToUInt16(subRecord, dataOffset);
                dataOffset += 6;
                byte[] data = new byte[dataLength];
                Array.Copy(subRecord, dataOffset, data, 0, dataLength);
                dropDown.fsu(data);
                continue;
            }
            if (kind != 19)
            {
                remaining.Add(subRecord);
                continue;
            }
            // Kind 19 layout without a formula: UInt16 formula length at 4, a count byte at 6 used
            // as the formula byte count or the item limit, a 1-based selected index at 8 (0 means
            // none), a flag byte at 10 and a UInt16 at 16 for adjf; items start at 24. A nonzero
            // formula length shifts everything from byte 8 onward by that length, and count bytes
            // from byte 12 are copied as the formula.
            int position = 4;
            int formulaLength = BitConverter.ToUInt16(subRecord, position);
            int length = subRecord[position + 2];
            position += 2;
            if (formulaLength != 0)
            {
                byte[] formula = new byte[length];
                Array.Copy(subRecord, position + 6, formula, 0, length);
                dropDown.adje(formula);
                position += formulaLength;
            }
            position += 2;
            int selectedIndex = BitConverter.ToUInt16(subRecord, position) - 1;
            if (selectedIndex >= 0)
            {
                dropDown.adjh(selectedIndex);
            }
            // A clear 8 bit in the flag byte sets adje(true); the 2 bit marks literal items.
            dropDown.adje((subRecord[position + 2] & 8) == 0);
            bool hasItems = (subRecord[position + 2] & 2) != 0;
            position += 6;
            dropDown.adjf((int)BitConverter.ToUInt16(subRecord, position + 2));
            position += 6;
            position += 4;
            // Literal items are read only when the 2 bit is set, there is no formula, the count is
            // nonzero and bytes remain.
            if (!hasItems || formulaLength != 0 || length == 0 || position >= subRecord.Length)
            {
                continue;
            }
            ArrayList items = new ArrayList();
            // Each item is a UInt16 character count, a flag byte and the characters, UTF-16 when
            // the flag is nonzero and ASCII otherwise. Example: bytes 3, 0, 0, 'a', 'b', 'c' give
            // "abc" and move position by 6.
            for (int item = 0; item < length && position < subRecord.Length; item++)
            {
                int itemLength = BitConverter.ToUInt16(subRecord, position);
                if (subRecord[position + 2] != 0)
                {
                    items.Add(Encoding.Unicode.GetString(subRecord, position + 3, itemLength * 2));
                    position += 3 + itemLength * 2;
                }
                else
                {
                    items.Add(Encoding.ASCII.GetString(subRecord, position + 3, itemLength));
                    position += 3 + itemLength;
                }
            }
            dropDown.adix = new string[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                dropDown.adix[i] = (string)items[i];
            }
            // Returning here skips storing the kept list, so fti().waj keeps every sub-record once
            // items have been read.
            return;
        }
        if (remaining.Count > 0)
        {
            dropDown.fti().waj = remaining;
            return;
        }
        dropDown.fti().waj = null;
    }

    /// <summary>
    /// Same layout as kind 14 in the drop-down and list box readers: the UInt16 at byte 4 is the
    /// length, and that many bytes from byte 10 are stored through fsu.
    /// </summary>
    private void ReadSubRecordData(Cell4 shape, byte[] subRecord)
    {
        int position = 4;
        int length = BitConverter.ToUInt16(subRecord, position);
        position += 6;
        byte[] data = new byte[length];
        Array.Copy(subRecord, position, data, 0, length);
        shape.fsu(data);
    }

    /// <summary>
    /// Same early exit and backward walk as ReadDropDownData. Kind 12 supplies five UInt16 values
    /// and a flag, kind 14 formula bytes, and kind 19 the formula, selection mode, selected index
    /// and, for non-single modes, the list of selected items; kinds 0, 12 and 14 are consumed and
    /// all others kept.
    /// </summary>
    internal void ReadListBoxData(ChartFrameShape listBox)
    {
        if (listBox.fth().awwr().fqe())
        {
            return;
        }
        ArrayList subRecords = listBox.fti().waj;
        if (subRecords == null || subRecords.Count == 0)
        {
            return;
        }
        ArrayList remaining = new ArrayList();
        for (int index = subRecords.Count - 1; index >= 0; index--)
        {
            byte[] subRecord = (byte[])subRecords[index];
            byte kind = subRecord[0];
            if (kind == 0)
            {
                continue;
            }
            if (kind == 12)
            {
                // Kind 12: UInt16 values at bytes 8, 10, 12, 14 and 16, with a clear 128 bit in
                // byte 22 setting akar(true). The value at 16, stored through akau, is the item
                // count read by the kind 19 branch.
                int scrollOffset = 8;
                listBox.akar((int)BitConverter.ToUInt16(subRecord, scrollOffset));
                listBox.akbc((int)BitConverter.ToUInt16(subRecord, scrollOffset + 2));
                listBox.akaq((int)BitConverter.ToUInt16(subRecord, scrollOffset + 4));
                listBox.akbd((int)BitConverter.ToUInt16(subRecord, scrollOffset + 6));
                listBox.akau((int)BitConverter.ToUInt16(subRecord, scrollOffset + 8));
                listBox.akar((subRecord[scrollOffset + 14] & 128) == 0);
                continue;
            }
            if (kind == 14)
            {
                int dataOffset = 4;
                int dataLength = BitConverter.ToUInt16(subRecord, dataOffset);
                dataOffset += 6;
                byte[] data = new byte[dataLength];
                Array.Copy(subRecord, dataOffset, data, 0, dataLength);
                listBox.fsu(data);
                continue;
            }
            if (kind != 19)
            {
                remaining.Add(subRecord);
                continue;
            }
            int position = 4;
            int formulaLength = BitConverter.ToUInt16(subRecord, position);
            int length = subRecord[position + 2];
            position += 2;
            if (formulaLength != 0)
            {
                byte[] formula = new byte[length];
                Array.Copy(subRecord, position + 6, formula, 0, length);
                listBox.akar(formula);
                position += formulaLength;
            }
            position += 2;
            listBox.akar((subRecord[position + 2] & 8) == 0);
            // The 16 and 32 bits of the flag byte choose the mode: 0 Single, 16 Multi, 32 Extend,
            // while 48 leaves the mode unchanged.
            int selection = subRecord[position + 2] & 48;
            if (selection == 0)
            {
                listBox.akar(ColumnFlags.Single);
            }
            else if (selection == 16)
            {
                listBox.akar(ColumnFlags.Multi);
            }
            else if (selection == 32)
            {
                listBox.akar(ColumnFlags.Extend);
            }
            // The 1-based selected index is kept only in Single mode, and Single mode reads
            // nothing further.
            int selectedIndex = BitConverter.ToUInt16(subRecord, position) - 1;
            if (selectedIndex >= 0 && listBox.akax() == ColumnFlags.Single)
            {
                listBox.akav(selectedIndex);
            }
            position += 6;
            // Because the walk runs backwards, akau() holds the count from a kind 12 sub-record
            // only when that sub-record came later in the list; otherwise it is whatever value the
            // list box already had.
            int itemCount = listBox.akau();
            if (listBox.akax() == ColumnFlags.Single)
            {
                continue;
            }
            // Multi and Extend modes read one byte per item from the current position into a new
            // list, and each nonzero byte adds its item index. Example: count 4 and bytes 0, 1, 0,
            // 1 give indices 1 and 3.
            listBox.akar(new ArrayList());
            for (int item = 0; item < itemCount && position + item < subRecord.Length; item++)
            {
                if (subRecord[position + item] != 0)
                {
                    listBox.akaw().Add((ushort)item);
                }
            }
        }
        if (remaining.Count > 0)
        {
            listBox.fti().waj = remaining;
            return;
        }
        listBox.fti().waj = null;
    }

    /// <summary>
    /// Reads the object record: the UInt16 at byte 6 becomes the shape ID, raising the collection's
    /// vxo() maximum when larger; bits 0 and 4 of byte 8 and bits 0, 5 and 6 of byte 9 become five
    /// flags; and when the record has more than 26 bytes, the sub-records from byte 22 are split
    /// into fti().waj.
    /// </summary>
    private void ReadObjectHeader(Cell4 shape, byte[] objectData)
    {
        shape.fru(BitConverter.ToUInt16(objectData, 6));
        if (shape.fte() > shape.ftd().vxo())
        {
            shape.ftd().vxx((int)shape.fte());
        }
        shape.fti().was((objectData[8] & 1) != 0);
        shape.fti().wau((objectData[8] & 16) != 0);
        shape.fti().wav((objectData[9] & 1) != 0);
        shape.fti().war((objectData[9] & 32) != 0);
        shape.fti().wat((objectData[9] & 64) != 0);
        // Splitting may read type 60 records from the stream (see SplitSubRecords), which
        // overwrites recordData.
        if (objectData.Length > 26)
        {
            shape.fti().waj = SplitSubRecords(objectData, 22);
        }
    }

    /// <summary>
    /// Walks records with 8-byte headers in data from offset: the word at +0 holds an instance in
    /// its upper 12 bits, +2 holds the type and +4 an Int32 payload length. Group containers are
    /// pushed onto groupStack, anchors and property tables fill the shape, and unknown records are
    /// kept raw. containerSize counts the bytes left in the current shape container; when it
    /// reaches zero or data ends, the shape is returned with containerSize as remaining, and it can
    /// differ from the shape passed in.
    /// </summary>
    private Cell4 ParseShapeRecords(out int remaining, Cell4 shape, byte[] data, int offset, byte[] objectData)
    {
        ReadObjectHeader(shape, objectData);
        shape.fth().awwm().bamw();
        shape.fth().awwo();
        RecordContainer2 group = null;
        int recordSize = 0;
        int containerSize = 0;
        bool inContainer = true;
        bool isGroup = false;
        while (true)
        {
            ushort type = BitConverter.ToUInt16(data, offset + 2);
            switch (type)
            {
                // Group container: the parent group's remaining count drops by this container's
                // 8-byte header plus payload, a RecordContainer2 replaces a non-group shape (with
                // its header read again), and the group is pushed with its payload size as the
                // count. Only the header is skipped, so the nested records are parsed next.
                case 61443:
                {
                    isGroup = true;
                    int groupSize = BitConverter.ToInt32(data, offset + 4);
                    if (groupStack.Count != 0)
                    {
                        group = (RecordContainer2)groupStack[groupStack.Count - 1];
                        group.SetRecordType(group.RecordType() - (8 + groupSize));
                    }
                    if (!(shape is RecordContainer2))
                    {
                        shape = new RecordContainer2(shapes);
                        ReadObjectHeader(shape, objectData);
                    }
                    group = (RecordContainer2)shape;
                    group.SetRecordType(groupSize);
                    groupStack.Add(group);
                    offset += 8;
                    break;
                }
                case 61444:
                    // Shape container: containerSize is its full size including the header, and
                    // recordSize 0 makes the later subtraction remove just this header, leaving
                    // the payload count. Example: payload 120 gives 128, then 120 after the
                    // subtraction.
                    containerSize = BitConverter.ToInt32(data, offset + 4) + 8;
                    recordSize = 0;
                    if (groupStack.Count != 0)
                    {
                        group = (RecordContainer2)groupStack[groupStack.Count - 1];
                        group.SetRecordType(group.RecordType() - containerSize);
                    }
                    offset += 8;
                    break;
                // Group rectangle: four Int32 values (left, top, right, bottom) are stored on the
                // innermost group as adfe, adfg, width adff = right - left and height adfh =
                // bottom - top; a group must already be on the stack. Example: 100, 50, 1100, 550
                // give width 1000 and height 500.
                case 61449:
                    isGroup = true;
                    offset += 8;
                    recordSize = 16;
                    group = (RecordContainer2)groupStack[groupStack.Count - 1];
                    group.Properties().adfe = BitConverter.ToInt32(data, offset);
                    group.Properties().adfg = BitConverter.ToInt32(data, offset + 4);
                    group.Properties().adff = BitConverter.ToInt32(data, offset + 8) - group.Properties().adfe;
                    group.Properties().adfh = BitConverter.ToInt32(data, offset + 12) - group.Properties().adfg;
                    offset += 16;
                    break;
                case 61450:
                    recordSize = 8;
                    // The instance (the header word shifted right by 4 and sign-extended through
                    // short) goes to aolm, and the two Int32 payload values go to aolk and aolo.
                    shape.fth().awws().aolm((int)(short)(BitConverter.ToUInt16(data, offset) >> 4));
                    offset += 8;
                    shape.fth().awws().aolk(BitConverter.ToInt32(data, offset));
                    shape.fth().awws().aolo(BitConverter.ToInt32(data, offset + 4));
                    offset += 8;
                    break;
                case 61451:
                {
                    // Property table: the instance is the entry count, entries are 6 bytes each
                    // (UInt16 id, Int32 value), and all variable-length data follows the entries,
                    // tracked by complexOffset. Example: 3 entries starting at offset 8 put the
                    // complex data at 26.
                    int propertyCount = BitConverter.ToInt16(data, offset) >> 4;
                    recordSize = BitConverter.ToInt32(data, offset + 4);
                    offset += 8;
                    int complexOffset = offset + propertyCount * 6;
                    int start = offset;
                    for (int index = 0; index < propertyCount; index++)
                    {
                        ushort propertyId = BitConverter.ToUInt16(data, offset);
                        int propertyValue = BitConverter.ToInt32(data, offset + 2);
                        // Id 904 is skipped and never advances complexOffset. Ids without the
                        // 32768 bit store their value directly; ids with it and a nonzero value
                        // take that many bytes of complex data.
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                if (propertyId != 4)
                                {
                                    shape.fth().awwm().bamx(propertyId, PropertyKind2.Simple, (object)propertyValue);
                                }
                                else
                                {
                                    // Id 4 is converted to degrees by PropertyBitsHelper.bamx,
                                    // negated when exactly one of fwd() and fwe() is true, and
                                    // brought into 0 to 360 by adding 360 when negative. Example:
                                    // 30 with one flag set gives -30, stored as 330.
                                    double rotation = PropertyBitsHelper.bamx(propertyValue);
                                    if (shape.fwd() ^ shape.fwe())
                                    {
                                        rotation = -rotation;
                                    }
                                    if (rotation < 0d)
                                    {
                                        rotation += 360d;
                                    }
                                    shape.fth().awwm().bamx(propertyId, (float)rotation);
                                }
                            }
                            else if (propertyValue != 0)
                            {
                                if (!PropertyBitsHelper.bamx(propertyId, propertyValue))
                                {
                                    byte[] complexData = new byte[CheckLength(propertyValue, data.Length - complexOffset)];
                                    Array.Copy(data, complexOffset, complexData, 0, propertyValue);
                                    shape.fth().awwm().bamx(propertyId, PropertyKind2.Complex, (object)complexData);
                                    complexOffset += propertyValue;
                                }
                                else
                                {
                                    // Array data: a UInt16 count at +0 and a UInt16 element size
                                    // at +4, with 65520 read as 4. The value is extended by the
                                    // 6-byte array header when it equals count times size or is
                                    // not exactly that plus 6. Example: 3 elements of 4 bytes with
                                    // value 12 copy 18 bytes; value 18 also copies 18.
                                    int elementSize = BitConverter.ToUInt16(data, complexOffset + 4);
                                    if (elementSize == 65520)
                                    {
                                        elementSize = 4;
                                    }
                                    int arraySize = BitConverter.ToUInt16(data, complexOffset) * elementSize;
                                    if (arraySize == propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    else if (arraySize + 6 != propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    byte[] arrayData = new byte[CheckLength(propertyValue, data.Length - complexOffset)];
                                    Array.Copy(data, complexOffset, arrayData, 0, propertyValue);
                                    shape.fth().awwm().bamx(propertyId, PropertyKind2.Array, (object)arrayData);
                                    complexOffset += propertyValue;
                                }
                            }
                        }
                        offset += 6;
                    }
                    // recordSize covers the entries plus the complex data but not the 8-byte
                    // header, which the container bookkeeping adds.
                    recordSize = complexOffset - start;
                    offset = complexOffset;
                    break;
                }
                // Child anchor: four Int32 values (left, top, right, bottom) stored as left, top,
                // width and height. Example: 10, 20, 110, 70 give width 100 and height 50.
                case 61455:
                {
                    offset += 8;
                    recordSize = 16;
                    if (!(shape is RecordContainer2))
                    {
                        group = (RecordContainer2)groupStack[groupStack.Count - 1];
                    }
                    else
                    {
                        group = (RecordContainer2)groupStack[groupStack.Count - 2];
                    }
                    int left = BitConverter.ToInt32(data, offset);
                    shape.fth().awwr().fqo(left);
                    int top = BitConverter.ToInt32(data, offset + 4);
                    shape.fth().awwr().fqd(top);
                    left = BitConverter.ToInt32(data, offset + 8) - left;
                    shape.fth().awwr().fqf(left);
                    top = BitConverter.ToInt32(data, offset + 12) - top;
                    shape.fth().awwr().fqp(top);
                    offset += 16;
                    break;
                }
                case 61456:
                {
                    // Client anchor: an 18-byte payload made of a flag word and eight UInt16
                    // values; offset skips the header and the flag word.
                    recordSize = 18;
                    offset += 10;
                    if (!IsTableHandler())
                    {
                        // Outside table mode the eight UInt16 values are stored in order, with
                        // three checks against RowLimits.fpp or RowLimits.fpq that replace a value
                        // by that limit. In table mode four Int32 values are read from the same
                        // place.
                        shape.fth().awwr().fqm((int)BitConverter.ToUInt16(data, offset));
                        shape.fth().awwr().fqo((int)BitConverter.ToUInt16(data, offset + 2));
                        if (shape.fth().awwr().fqn() > RowLimits.fpp)
                        {
                            shape.fth().awwr().fqo((int)RowLimits.fpp);
                        }
                        shape.fth().awwr().fqj((int)BitConverter.ToUInt16(data, offset + 4));
                        shape.fth().awwr().fqd((int)BitConverter.ToUInt16(data, offset + 6));
                        shape.fth().awwr().fqk((int)BitConverter.ToUInt16(data, offset + 8));
                        shape.fth().awwr().fqf((int)BitConverter.ToUInt16(data, offset + 10));
                        if (shape.fth().awwr().fqm() > RowLimits.fpp)
                        {
                            shape.fth().awwr().fqf((int)RowLimits.fpp);
                        }
                        shape.fth().awwr().fqn((int)BitConverter.ToUInt16(data, offset + 12));
                        shape.fth().awwr().fqp((int)BitConverter.ToUInt16(data, offset + 14));
                        if (shape.fth().awwr().fqp() > RowLimits.fpq)
                        {
                            shape.fth().awwr().fqp((int)RowLimits.fpq);
                        }
                    }
                    else
                    {
                        shape.fth().awwr().fqo(BitConverter.ToInt32(data, offset));
                        shape.fth().awwr().fqd(BitConverter.ToInt32(data, offset + 4));
                        shape.fth().awwr().fqf(BitConverter.ToInt32(data, offset + 8));
                        shape.fth().awwr().fqp(BitConverter.ToInt32(data, offset + 12));
                    }
                    shape.fth().awwr().fqd(ColumnStyleKind.MoveAndSize);
                    offset += 16;
                    // After the further 16-byte advance, offset - 18 points back at the first
                    // payload byte, the flag: 1 gives MoveAndSize plus fqd(true), 2 Move, 3
                    // FreeFloating, and anything else MoveAndSize.
                    byte anchorFlags = data[offset - 18];
                    switch (anchorFlags)
                    {
                        case 1:
                            shape.fth().awwr().fpt = ColumnStyleKind.MoveAndSize;
                            shape.fth().awwr().fqd(true);
                            break;
                        case 2:
                            shape.fth().awwr().fpt = ColumnStyleKind.Move;
                            break;
                        case 3:
                            shape.fth().awwr().fpt = ColumnStyleKind.FreeFloating;
                            break;
                        default:
                            shape.fth().awwr().fpt = ColumnStyleKind.MoveAndSize;
                            break;
                    }
                    break;
                }
                // Client data: header only, with no payload consumed.
                case 61457:
                    recordSize = 0;
                    offset += 8;
                    break;
                // Second property table, stored in awwp(). When no shape container is open and the
                // collection already holds shapes, the properties go to the last stored shape, and
                // container bookkeeping is skipped for this record.
                case 61730:
                {
                    int propertyCount = BitConverter.ToInt16(data, offset) >> 4;
                    Cell4 target = shape;
                    if (containerSize == 0 && shapes.Count != 0)
                    {
                        target = shapes.vxq(shapes.Count - 1);
                        inContainer = false;
                    }
                    recordSize = BitConverter.ToInt32(data, offset + 4);
                    offset += 8;
                    int complexOffset = offset + propertyCount * 6;
                    for (int index = 0; index < propertyCount; index++)
                    {
                        ushort propertyId = BitConverter.ToUInt16(data, offset);
                        int propertyValue = BitConverter.ToInt32(data, offset + 2);
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                target.fth().awwp().bamx(propertyId, PropertyKind2.Simple, (object)propertyValue);
                            }
                            else if (propertyValue != 0)
                            {
                                if (!PropertyBitsHelper.bamx(propertyId, propertyValue))
                                {
                                    byte[] complexData = new byte[CheckLength(propertyValue, data.Length - complexOffset)];
                                    Array.Copy(data, complexOffset, complexData, 0, propertyValue);
                                    target.fth().awwp().bamx(propertyId, PropertyKind2.Complex, (object)complexData);
                                    complexOffset += propertyValue;
                                }
                                else
                                {
                                    // Unlike the first property table, the element size is used as
                                    // read, with no 65520 substitution.
                                    int arraySize = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
                                    if (arraySize + 6 != propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    byte[] arrayData = new byte[CheckLength(propertyValue, data.Length - complexOffset)];
                                    Array.Copy(data, complexOffset, arrayData, 0, propertyValue);
                                    target.fth().awwp().bamx(propertyId, PropertyKind2.Array, (object)arrayData);
                                    complexOffset += propertyValue;
                                }
                            }
                        }
                        offset += 6;
                    }
                    offset = complexOffset;
                    break;
                }
                default:
                {
                    // Other records are kept whole in awwk(); CheckLength throws when the payload
                    // is negative or longer than the remaining data.
                    recordSize = CheckLength(BitConverter.ToInt32(data, offset + 4), data.Length - offset - 8);
                    byte[] record = new byte[recordSize + 8];
                    Array.Copy(data, offset, record, 0, record.Length);
                    shape.fth().awwk().Add(record);
                    offset += 8 + recordSize;
                    break;
                }
            }
            // Each record's size plus its 8-byte header is taken from containerSize, and parsing
            // continues until that reaches zero or data is exhausted.
            if (inContainer)
            {
                containerSize -= recordSize + 8;
                if (containerSize != 0 && offset != data.Length)
                {
                    continue;
                }
                // A Group-kind object that met no group container or rectangle, and whose
                // awwm().bamx(16644) is true, is parsed again from offset 0 as a CommentShape; any
                // other shape is returned as is.
                if (isGroup || shape.ftx() != ObjectKind.Group || !shape.fth().awwm().bamx((ushort)16644))
                {
                    remaining = containerSize;
                    return shape;
                }
                CommentShape picture = new CommentShape(shapes);
                shape = picture;
                int pictureRemaining = 0;
                shape = ParseShapeRecords(out pictureRemaining, shape, data, 0, recordData);
                remaining = pictureRemaining;
                return shape;
            }
            // Outside a container, reaching the end of data returns 0; otherwise container
            // tracking resumes for the next record.
            if (offset == data.Length)
            {
                remaining = 0;
                return shape;
            }
            inContainer = true;
        }
    }

    /// <summary>
    /// Reads one following 60 or 236 record for the shape and walks its records: a group or shape
    /// container finishes this shape and builds the next one, 61445 stores bytes on the collection,
    /// 61453 reads text for ovals and OfficeArt shapes, 61730 adds properties, and any other type
    /// stops. A stream type that is not a 60/236 record is pushed back.
    /// </summary>
    private Cell4 ReadShapeContinuation(Cell4 shape)
    {
        recordType = reader.ReadUInt16(buffer);
        if (recordType != 236 && recordType != 60)
        {
            reader.SeekRelative(-2);
            return shape;
        }
        ReadRecord();
        byte[] data = recordData;
        int offset = 0;
        while (offset + 2 < data.Length)
        {
            ushort type = BitConverter.ToUInt16(data, offset + 2);
            switch (type)
            {
                // A container here means the next shape begins: the current shape is attached to
                // its group, a 93 record is required, the shape is stored and attached again, and
                // the next shape is built from this record's data with the kind from the new 93
                // record.
                case 61443:
                case 61444:
                    AttachToGroup(shape);
                    recordType = reader.ReadUInt16(buffer);
                    if (recordType != 93)
                    {
                        reader.SeekRelative(-2);
                        return shape;
                    }
                    ReadRecord();
                    shapes.vxy(shape, (Stream)null);
                    AttachToGroup(shape);
                    return CreateShape(data, offset, GetObjectKind(recordData[4]));
                case 61445:
                {
                    // Same handling as the 61445 branch of ReadDrawing; here recordData and data
                    // are the same array.
                    int solverLength = BitConverter.ToInt32(recordData, offset + 4) + 8;
                    if (solverLength != 0)
                    {
                        byte[] solverData = new byte[solverLength];
                        CopyRecordData(0, offset, solverData, 0, solverLength);
                        shapes.vxq().obl().adgw = solverData;
                    }
                    return shape;
                }
                case 61453:
                {
                    ObjectKind kind = shape.ftx();
                    if (kind == ObjectKind.Oval)
                    {
                        // The continuation record has already been consumed, so text reading
                        // begins directly with the 438 record check.
                        ReadTextObject(shape, ((ControlRecord)shape).fwk(), false);
                        return shape;
                    }
                    if (kind == ObjectKind.OfficeArt)
                    {
                        ReadTextObject(shape, ((AverageRecord)shape).fwk(), false);
                        return shape;
                    }
                    break;
                }
                case 61730:
                {
                    // Same property-table layout as the second table in ParseShapeRecords, stored
                    // in this shape's awwp().
                    int propertyCount = BitConverter.ToInt16(data, offset) >> 4;
                    offset += 8;
                    int complexOffset = offset + propertyCount * 6;
                    for (int index = 0; index < propertyCount; index++)
                    {
                        ushort propertyId = BitConverter.ToUInt16(data, offset);
                        int propertyValue = BitConverter.ToInt32(data, offset + 2);
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                shape.fth().awwp().bamx(propertyId, PropertyKind2.Simple, (object)propertyValue);
                            }
                            else if (propertyValue != 0)
                            {
                                if (!PropertyBitsHelper.bamx(propertyId, propertyValue))
                                {
                                    byte[] complexData = new byte[CheckLength(propertyValue, data.Length - complexOffset)];
                                    Array.Copy(data, complexOffset, complexData, 0, propertyValue);
                                    shape.fth().awwp().bamx(propertyId, PropertyKind2.Complex, (object)complexData);
                                    complexOffset += propertyValue;
                                }
                                else
                                {
                                    int arraySize = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
                                    if (arraySize + 6 != propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    byte[] arrayData = new byte[CheckLength(propertyValue, data.Length - complexOffset)];
                                    Array.Copy(data, complexOffset, arrayData, 0, propertyValue);
                                    shape.fth().awwp().bamx(propertyId, PropertyKind2.Array, (object)arrayData);
                                    complexOffset += propertyValue;
                                }
                            }
                        }
                        offset += 6;
                    }
                    offset = complexOffset;
                    break;
                }
                default:
                    return shape;
            }
        }
        return shape;
    }

    /// <summary>
    /// Reads a 438 text-object record and its continuations into section: alignment, orientation,
    /// an optional formula, the text and its font runs. With skipDrawing it first skips one 60 or
    /// 236 record by header. Unexpected types are pushed back, except a missing text or run record,
    /// which throws IOException.
    /// </summary>
    private void ReadTextObject(Cell4 shape, SheetSection section, bool skipDrawing)
    {
        if (skipDrawing)
        {
            recordType = reader.ReadUInt16(buffer);
            if (recordType != 236 && recordType != 60)
            {
                reader.SeekRelative(-2);
                return;
            }
            // Skips by header only, so recordLength changes while recordData still holds the
            // previous record.
            recordLength = reader.ReadUInt16(buffer);
            reader.SeekRelative((int)recordLength);
        }
        recordType = reader.ReadUInt16(buffer);
        if (recordType != 438)
        {
            reader.SeekRelative(-2);
            return;
        }
        ReadRecord();
        // Bits 1 to 3 of byte 0 give the horizontal alignment and bits 4 to 7 the vertical one;
        // unlisted values leave the section unchanged. Example: 0x32 gives (2 >> 1) = 1, Left, and
        // 3, Bottom.
        switch ((recordData[0] & 15) >> 1)
        {
            case 1:
                section.HorizontalAlignment(FillKind2.Left);
                break;
            case 2:
                section.HorizontalAlignment(FillKind2.Center);
                break;
            case 3:
                section.HorizontalAlignment(FillKind2.Right);
                break;
            case 4:
                section.HorizontalAlignment(FillKind2.Justify);
                break;
            case 7:
                section.HorizontalAlignment(FillKind2.Distributed);
                break;
        }
        switch ((recordData[0] & 240) >> 4)
        {
            case 1:
                section.VerticalAlignment(FillKind2.Top);
                break;
            case 2:
                section.VerticalAlignment(FillKind2.Center);
                break;
            case 3:
                section.VerticalAlignment(FillKind2.Bottom);
                break;
            case 4:
                section.VerticalAlignment(FillKind2.Justify);
                break;
            case 7:
                section.VerticalAlignment(FillKind2.Distributed);
                break;
        }
        // The 2 bit of byte 1 sets Modified, and values 0 to 3 of byte 2 pick the text direction.
        section.Modified((recordData[1] & 2) != 0);
        switch (recordData[2])
        {
            case 0:
                section.Style(TextDirection2.Horizontal);
                break;
            case 1:
                section.Style(TextDirection2.Vertical);
                break;
            case 2:
                section.Style(TextDirection2.CounterClockwise);
                break;
            case 3:
                section.Style(TextDirection2.Clockwise);
                break;
        }
        // Character count at byte 10 and run data length at 12; a nonzero UInt16 at 16 means the
        // formula length is at 18 and its bytes start at 24.
        int textLength = BitConverter.ToUInt16(recordData, 10);
        int runsLength = BitConverter.ToUInt16(recordData, 12);
        int formulaLength = BitConverter.ToUInt16(recordData, 16);
        if (formulaLength != 0)
        {
            formulaLength = BitConverter.ToUInt16(recordData, 18);
            byte[] formula = new byte[formulaLength];
            Array.Copy(recordData, 24, formula, 0, formulaLength);
            shape.fsu(formula);
        }
        bool hasText = textLength != 0;
        // With no text, an empty pattern is consumed: a type 60 record with a 1-byte payload, then
        // another type 60 record skipped by header. When the first part does not match, only what
        // was read is rewound: 2 bytes for a wrong type, 4 for a wrong length.
        if (!hasText)
        {
            recordType = reader.ReadUInt16(buffer);
            if (recordType != 60)
            {
                reader.SeekRelative(-2);
                return;
            }
            recordLength = reader.ReadUInt16(buffer);
            if (recordLength != 1)
            {
                reader.SeekRelative(-4);
                return;
            }
            reader.SeekRelative(1);
            recordType = reader.ReadUInt16(buffer);
            if (recordType != 60)
            {
                reader.SeekRelative(-2);
                return;
            }
            recordLength = reader.ReadUInt16(buffer);
            reader.SeekRelative((int)recordLength);
            return;
        }
        string text = "";
        // Type 60 records are read until textLength characters are collected. Each starts with a
        // flag byte, nonzero for UTF-16 (two bytes per character) and zero for single-byte text
        // through StringEncoder.alfe. Example: 5 characters and an 11-byte record with flag 1
        // decode 10 bytes into 5 characters, which ends the loop.
        while (textLength != 0)
        {
            recordType = reader.ReadUInt16(buffer);
            if (recordType != 60)
            {
                throw new IOException(RecordTableEnumerator.b("", 4));
            }
            ReadRecord();
            if (recordData[0] != 0)
            {
                text += Encoding.Unicode.GetString(recordData, 1, recordLength - 1);
                textLength -= (recordLength - 1) / 2;
            }
            else
            {
                text += StringEncoder.alfe(recordData, 1, recordLength - 1);
                textLength -= recordLength - 1;
            }
        }
        section.Name(text);
        // The text must be followed by a type 60 record holding the formatting runs.
        recordType = reader.ReadUInt16(buffer);
        if (recordType != 60)
        {
            throw new IOException(RecordTableEnumerator.b("", 4));
        }
        ReadRecord();
        int fontIndex = 0;
        // More than two 8-byte entries (runsLength of 24 or more) are applied run by run;
        // otherwise the font index of the first entry formats the whole section.
        if (runsLength / 8 > 2)
        {
            // Each entry holds a start position at +0 and a font index at +2, and a run lasts
            // until the next entry's start, so the last entry only closes the run before it.
            // Example: entries starting at 0 and 5 make a run of length 5.
            for (int position = 0; position < recordLength - 8; position += 8)
            {
                int start = BitConverter.ToUInt16(recordData, position);
                int end = BitConverter.ToUInt16(recordData, position + 8);
                AreaRecord run = section.FindOrAddEntry(start, end - start);
                fontIndex = BitConverter.ToUInt16(recordData, position + 2);
                // Font indices above 4 are reduced by 1 before indexing sheet.tax(), so 6 becomes
                // 5 and 4 stays 4; an index past the end of the list leaves the run unformatted.
                if (fontIndex > 4)
                {
                    fontIndex--;
                }
                if (fontIndex < sheet.tax().Count)
                {
                    run.amkj().xpo((CellInfo3)sheet.tax()[fontIndex]);
                }
            }
            return;
        }
        fontIndex = BitConverter.ToUInt16(recordData, 2);
        if (fontIndex > 4)
        {
            fontIndex--;
        }
        if (fontIndex < sheet.tax().Count)
        {
            section.PrepareTable().xpo((CellInfo3)sheet.tax()[fontIndex]);
        }
    }

    /// <summary>
    /// Copies length bytes of record payload from offset into destination and returns the offset
    /// after the last byte copied. When the span passes recordLength, the rest of the current
    /// record is copied, ReadContinueRecord loads the next one and copying resumes at
    /// restartOffset, repeating while the bytes still needed exceed a whole record. The callers
    /// here pass 0 for both restartOffset and destinationIndex.
    /// </summary>
    private int CopyRecordData(int restartOffset, int offset, byte[] destination, int destinationIndex, int length)
    {
        if (offset + length <= recordLength)
        {
            Array.Copy(recordData, offset, destination, destinationIndex, length);
            offset += length;
            return offset;
        }
        int count;
        while (length - destinationIndex > recordLength)
        {
            count = recordLength - offset;
            Array.Copy(recordData, offset, destination, destinationIndex, count);
            destinationIndex += count;
            ReadContinueRecord();
            offset = restartOffset;
        }
        count = length - destinationIndex;
        Array.Copy(recordData, offset, destination, destinationIndex, count);
        offset += count;
        return offset;
    }

    /// <summary>
    /// Reads the next record, which must be of type 60, 235 or 236; any other type throws a
    /// SpreadsheetException with ErrorCode.UnexpectedRecord. A record of length 0 is passed over by
    /// reading again, so recordData ends on a non-empty record.
    /// </summary>
    private void ReadContinueRecord()
    {
        recordType = reader.ReadUInt16(buffer);
        ushort type = recordType;
        if (type != 60 && type != 235 && type != 236)
        {
            throw new SpreadsheetException(ErrorCode.UnexpectedRecord, RecordTableEnumerator.b("", 7));
        }
        ReadRecord();
        if (recordLength == 0)
        {
            ReadContinueRecord();
        }
    }

    /// <summary>
    /// Stores the collection and registers it with the owner, through rnu on a SheetContext2 and
    /// otherwise through lmq after casting owner to Workbook2, so owner has to be one of those two
    /// types.
    /// </summary>
    private void SetShapes(ShapeCollection collection)
    {
        shapes = collection;
        if (owner is SheetContext2)
        {
            SheetContext2 chart = (SheetContext2)owner;
            chart.rnu(collection);
            return;
        }
        Workbook2 book = (Workbook2)owner;
        book.lmq(collection);
    }

    /// <summary>
    /// Returns length when it lies between 0 and available inclusive and throws
    /// ArgumentOutOfRangeException otherwise, which bounds array sizes by the bytes left. Example:
    /// length 12 with 10 bytes available throws.
    /// </summary>
    private static int CheckLength(int length, int available)
    {
        if (length < 0 || length > available)
        {
            throw new ArgumentOutOfRangeException("length");
        }
        return length;
    }

    /// <summary>
    /// Has recordSource read the next record from reader, then takes its payload and length. Every
    /// call here comes after a reader.ReadUInt16 that consumed the type word, and the rewind of
    /// recordLength + 4 in SplitSubRecords matches a read that covers a 2-byte length plus the
    /// payload after that type.
    /// </summary>
    internal void ReadRecord()
    {
        recordSource.ahdp(reader);
        recordData = recordSource.ahft();
        recordLength = recordSource.ahfs();
    }
}
