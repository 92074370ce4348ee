/*
 * Reads drawing objects from a record stream. ReadDrawings takes records of type 60 and 236, finds
 * a container header, then collects each object's bytes, joining any following 60/236 records,
 * until a type 93 record gives the object kind. CreateObject builds a typed CellObject for that
 * kind. ReadShape walks the object's sub-records to fill properties, anchors and group bounds, and
 * the Apply* methods consume the entries that SplitRecords cut from the type 93 payload. The
 * shared state is m_data and m_length (refreshed by each ReadRecord), m_factory, and the m_groups
 * stack, whose per-group byte budgets AdjustGroup counts down so it can close finished groups.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DrawingRecordReader
{
    private RecordSource m_source;
    /// <summary>
    /// Two-byte scratch buffer handed to every azlf call when reading a record type or length.
    /// </summary>
    private byte[] m_buffer;
    private ByteStreamReader m_reader;
    private ushort m_recordType;
    /// <summary>
    /// Payload of the last record loaded by ReadRecord. NextContinueRecord, SplitRecords and the
    /// text readers overwrite it, so code that still needs an earlier payload keeps its own
    /// reference, as ReadTrailingRecords does with its local data.
    /// </summary>
    private byte[] m_data;
    /// <summary>
    /// Length of m_data as set by ReadRecord, or a raw length read with azlf when a record is
    /// skipped rather than loaded.
    /// </summary>
    private ushort m_length;
    private WorkbookContext m_workbook;
    private RecordContext m_context;
    /// <summary>
    /// Receives the parsed objects. It is set from a container header or, failing that, from
    /// m_context.kwp(), and it must be non-null before CreateObject runs.
    /// </summary>
    private ObjectFactory m_factory;
    private object m_owner;
    /// <summary>
    /// Set only when the owner is not a SheetContext and the workbook lookup in ReadDrawings
    /// returns a node with a range; CreateObject case 20 tests it together with m_range.
    /// </summary>
    private bool m_hasRange;
    private CellRange2 m_range;
    /// <summary>
    /// Stack of open TokenGroup objects, innermost last. Each group's ArrayIndex holds the bytes of
    /// its container not yet consumed, and AdjustGroup pops a group once that reaches zero.
    /// ReadDrawings creates the list lazily.
    /// </summary>
    private ArrayList m_groups;

    /// <summary>
    /// Only stores its collaborators; m_groups and m_factory stay null until ReadDrawings runs.
    /// </summary>
    internal DrawingRecordReader(RecordSource source, ByteStreamReader reader, WorkbookContext workbook, RecordContext context, object owner)
    {
        m_source = source;
        m_reader = reader;
        m_buffer = new byte[2];
        m_context = context;
        m_workbook = workbook;
        m_owner = owner;
    }

    /// <summary>
    /// True when the owner is a SheetContext. In that case new objects are not registered in
    /// m_context's collections, and anchors are read as four 32-bit values instead of the clamped
    /// 16-bit form.
    /// </summary>
    internal bool HasChartOwner()
    {
        return m_owner is SheetContext;
    }

    /// <summary>
    /// Main loop: handles records until a type other than 60, 236 or 127 appears, or until an
    /// object's bytes are not followed by a type 93 record, and each time it returns it first calls
    /// azld(-2). Type 127 records and the records after them are skipped by byte count. A 60/236
    /// record may carry a container header, then object bytes that are registered with the factory
    /// and fitted into open groups.
    /// </summary>
    internal void ReadDrawings()
    {
        if (m_groups == null)
            m_groups = new ArrayList();
        // Passes -2 to azld before the first azlf, the same call used below whenever a type read
        // with the two-byte buffer is not handled here.
        m_reader.azld(-2);
        m_hasRange = false;
        m_range = null;
        // The workbook range lookup is done only for non-SheetContext owners; m_hasRange records
        // whether it produced a range.
        if (!HasChartOwner())
        {
            ChunkNode node = m_workbook.ses().pty(RecordTableEnumerator.b("", 11), m_context.kws());
            if (node != null)
            {
                m_range = node.yvv();
                if (m_range != null)
                    m_hasRange = true;
            }
        }

        while (true)
        {
            m_recordType = m_reader.azlf(m_buffer);
            ushort type = m_recordType;
            // For type 127, the 32-bit value at payload offset 4 is a byte total, and the bytes
            // already in this record (m_length - 4) count against it. Following records are
            // skipped by passing their read length to azld until the total is used up. Example:
            // total 100 and m_length 40 give 64 remaining, so records of 30 and 34 bytes are
            // skipped.
            if (type == 127)
            {
                ReadRecord();
                int total = BitConverter.ToInt32(m_data, 4);
                int remaining = total - (m_length - 4);
                while (remaining > 0)
                {
                    m_recordType = m_reader.azlf(m_buffer);
                    int length = m_reader.azlf(m_buffer);
                    m_reader.azld(length);
                    remaining -= length;
                }
                continue;
            }
            // Any other type ends the drawing section: azld(-2) is called so the caller can read
            // the type itself.
            if (type != 60 && type != 236)
            {
                m_reader.azld(-2);
                return;
            }

            ReadRecord();
            int pos = 0;
            // Payload bytes 2 and 3 equal to 2 and 240 mark a container header. The shape count is
            // the 16-bit value at offset 8 shifted right by 4 (0x0035 gives 3), and it raises the
            // workbook's stored maximum when larger.
            if (m_data[2] == 2 && m_data[3] == 240)
            {
                int shapeCount = BitConverter.ToInt16(m_data, pos + 8) >> 4;
                m_factory = new ObjectFactory(m_workbook, m_context, m_workbook.shp(), m_owner, shapeCount);
                if (shapeCount > m_workbook.shp().aopz().areh())
                    m_workbook.shp().aopz().aree((ushort)shapeCount);
                SetFactory(m_factory);
                // Skips a 16-byte header; the two 32-bit values at offsets 16 and 20 go to utq and
                // uto before the sub-record walk starts at offset 24.
                pos += 16;
                m_factory.uqe().nhf().utq(BitConverter.ToInt32(m_data, pos));
                m_factory.uqe().nhf().uto(BitConverter.ToInt32(m_data, pos + 4));
                pos += 8;
                ushort recordId;
                do
                {
                    recordId = BitConverter.ToUInt16(m_data, pos + 2);
                    // Each sub-record has an 8-byte header: id at +2 and body size at +4. For
                    // 61443, pos moves past that header and then past the whole record that
                    // follows it, and the loop then stops. Example: pos 24 and a following body of
                    // 16 give 24+8=32, then 32+8+16=56.
                    if (recordId == 61443)
                    {
                        pos += 8;
                        pos += 8 + BitConverter.ToInt32(m_data, pos + 4);
                    }
                    else if (recordId == 61720)
                    {
                        pos += 8 + BitConverter.ToInt32(m_data, pos + 4);
                    }
                    else if (recordId == 61728)
                    {
                        // The 61728 record is copied whole, header included, after a bounds check,
                        // so a size field that overruns the payload throws instead of copying
                        // garbage.
                        int blockSize = 8 + BitConverter.ToInt32(m_data, pos + 4);
                        CheckAvailable(blockSize, m_data, pos);
                        byte[] block = new byte[blockSize];
                        Array.Copy(m_data, pos, block, 0, block.Length);
                        m_factory.uqe().nhg().nhn = block;
                        pos += block.Length;
                    }
                }
                while (recordId != 61443 && pos < m_length);
            }

            // The header filled the entire record, so no object bytes follow and the loop reads
            // the next record.
            if (pos >= m_length)
                continue;

            if (m_factory == null)
                m_factory = m_context.kwp();

            // A sub-record whose bytes 2 and 3 are 5 and 240 ends the drawing. Its header plus
            // body is copied through CopyData, which may pull continuation records when the block
            // spans beyond this payload.
            if (m_data[pos + 2] == 5 && m_data[pos + 3] == 240)
            {
                int size = BitConverter.ToInt32(m_data, pos + 4) + 8;
                if (size != 0)
                {
                    byte[] block = new byte[size];
                    CopyData(0, pos, block, 0, size);
                    m_factory.uqe().nhi().abtb = block;
                }
                return;
            }

            // Everything from pos to the end is the object's bytes, and consecutive 60/236 records
            // are appended to it. Example: m_length 200 and pos 24 give 176 bytes; a following
            // 50-byte record grows this to 226.
            byte[] objectData = new byte[m_length - pos];
            Array.Copy(m_data, pos, objectData, 0, m_length - pos);
            m_recordType = m_reader.azlf(m_buffer);
            while (m_recordType == 60 || m_recordType == 236)
            {
                ReadRecord();
                byte[] combined = new byte[objectData.Length + m_length];
                Array.Copy(objectData, 0, combined, 0, objectData.Length);
                Array.Copy(m_data, 0, combined, objectData.Length, (int)m_length);
                objectData = combined;
                m_recordType = m_reader.azlf(m_buffer);
            }
            // The object must be followed by a type 93 record; without one, azld(-2) is called and
            // reading ends.
            if (m_recordType != 93)
            {
                m_reader.azld(-2);
                return;
            }

            ReadRecord();
            // Byte 4 of the type 93 payload selects the kind. CreateObject also takes the current
            // m_data, which is this type 93 payload, as the header for the new object.
            CellObject item = CreateObject(objectData, 0, GetItemKind(m_data[4]));
            if (item != null)
            {
                // A null result (only possible from the list filter in case 20) skips both
                // registration and group fitting. Otherwise the item is registered before
                // AdjustGroup runs, and the same order is used in ReadTrailingRecords.
                m_factory.uqm(item, (Stream)null);
                AdjustGroup(item);
            }
        }
    }

    /// <summary>
    /// Builds the object for one kind and fills it through ReadShape, passing the current m_data as
    /// its header. Several kinds then read a text record or trailing records from the reader, or
    /// post-process their split entries. The size returned by ReadShape, its remaining byte budget,
    /// decides whether some kinds read text or trailing records.
    /// </summary>
    private CellObject CreateObject(byte[] data, int offset, ItemKind2 kind)
    {
        CellObject item = null;
        int size;
        switch (kind)
        {
            case (ItemKind2)0:
                {
                    TokenGroup group = new TokenGroup(m_factory);
                    item = ReadShape(out size, group, data, 0, m_data);
                    break;
                }
            case (ItemKind2)1:
                {
                    spr9260 shape = new spr9260(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    break;
                }
            case (ItemKind2)2:
                {
                    spr531 shape = new spr531(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    if (size != 0)
                        ReadText(item, shape.fnl(), true);
                    break;
                }
            case (ItemKind2)3:
                {
                    spr8396 shape = new spr8396(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    if (size != 0)
                        ReadTrailingRecords(item);
                    break;
                }
            case (ItemKind2)4:
                {
                    spr1320 shape = new spr1320(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    if (size != 0)
                        ReadText(item, shape.fnl(), true);
                    break;
                }
            case (ItemKind2)5:
                {
                    // Builds a SheetContext for the sheet returned by sfk, takes its item from
                    // qsj, and fills that item from the bytes. A StyleComparer holding the same
                    // source, reader, workbook and context is then given the new sheet through
                    // aeyv.
                    SheetContext sheet = new SheetContext(m_workbook.sfk(m_context.kvq()), m_factory);
                    if (!HasChartOwner())
                        m_context.kve().akuw(sheet);
                    item = sheet.qsj();
                    item = ReadShape(out size, item, data, 0, m_data);
                    StyleComparer comparer = new StyleComparer(m_source, m_reader, m_workbook, m_context);
                    comparer.aeyv(sheet);
                    break;
                }
            case (ItemKind2)6:
                {
                    ShapeObject shape = new ShapeObject(m_factory);
                    if (!HasChartOwner())
                        m_context.kvm().abrm(shape);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    if (size > 0)
                        ReadText(item, shape.fnl(), true);
                    break;
                }
            case (ItemKind2)7:
                {
                    spr10426 shape = new spr10426(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    ReadText(item, shape.fnl(), true);
                    break;
                }
            case (ItemKind2)8:
                {
                    // Named objects stay NamedRange unless HasLinkFormula finds a link entry. In
                    // that case they are wrapped in a BundleItem that copies the item's fkf value,
                    // and the bundle is returned instead of the named object. Registration goes to
                    // kvi or kvo depending on which path is taken.
                    NamedRange named = new NamedRange(m_factory);
                    item = ReadShape(out size, named, data, 0, m_data);
                    ApplyNameData(named);
                    if (!HasLinkFormula(item))
                    {
                        if (!HasChartOwner())
                            m_context.kvi().auxn(named);
                        break;
                    }
                    BundleItem bundle = new BundleItem(m_factory);
                    CellStyle2 style = new CellStyle2(true);
                    bundle.fiv(item, style);
                    bundle.fiv(item.fkf());
                    item = bundle;
                    if (!HasChartOwner())
                        m_context.kvo().ampa(bundle);
                    bundle.aiip(true);
                    ApplyLinkData(bundle);
                    break;
                }
            case (ItemKind2)9:
                {
                    spr2781 shape = new spr2781(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    break;
                }
            case (ItemKind2)11:
                {
                    spr9136 chart = new spr9136(m_factory);
                    if (!HasChartOwner())
                        m_context.kvn().utz(chart);
                    item = ReadShape(out size, chart, data, 0, m_data);
                    ReadText(item, chart.fnl(), true);
                    ApplyChartData(chart);
                    break;
                }
            case (ItemKind2)12:
                {
                    Cell4 cell = new Cell4(m_factory);
                    item = ReadShape(out size, cell, data, 0, m_data);
                    ReadText(item, cell.fnl(), true);
                    ApplyCellData(cell);
                    break;
                }
            case (ItemKind2)14:
                {
                    belsarel357 shape = new belsarel357(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    ReadText(item, shape.fnl(), true);
                    break;
                }
            case (ItemKind2)16:
                {
                    spr3194 shape = new spr3194(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    break;
                }
            case (ItemKind2)17:
                {
                    spr5775 shape = new spr5775(m_factory);
                    item = ReadShape(out size, shape, data, 0, m_data);
                    break;
                }
            case (ItemKind2)18:
                {
                    spr7479 dropDown = new spr7479(m_factory);
                    item = ReadShape(out size, dropDown, data, 0, m_data);
                    ApplyDropDownData(dropDown);
                    break;
                }
            case (ItemKind2)19:
                {
                    ItemCollection2 collection = new ItemCollection2(m_factory);
                    item = ReadShape(out size, collection, data, 0, m_data);
                    ReadText(item, collection.fnl(), true);
                    break;
                }
            case (ItemKind2)20:
                {
                    spr10954 list = new spr10954(m_factory);
                    item = ReadShape(out size, list, data, 0, m_data);
                    // When a range was found and no group is open, a list whose anchor values
                    // compare to the range bounds as tested below is dropped: the null return
                    // stops ReadDrawings from registering it.
                    if (m_range != null && m_hasRange && m_groups.Count == 0)
                    {
                        belsarel15 anchor = item.fki().auze();
                        if (anchor.fhj() == m_range.lbc().acpk
                            && anchor.fhp() == m_range.lbc().acpk + 1
                            && anchor.fhk() - anchor.fhm() >= 1
                            && anchor.fhk() <= m_range.lbc().acpn + 1
                            && anchor.fhm() >= m_range.lbc().acpm)
                            return null;
                    }
                    ApplyListData(list);
                    break;
                }
            case (ItemKind2)25:
                {
                    // This chart is built from m_context.kuh() and registered there instead of
                    // with m_factory. Its shape item comes from slu, and its text goes to sls.
                    spr3717 chart = new spr3717(m_context.kuh());
                    m_context.kuh().njd(chart);
                    item = chart.slu();
                    item = ReadShape(out size, item, data, 0, m_data);
                    ReadText(item, chart.sls(), true);
                    break;
                }
            case (ItemKind2)30:
                {
                    ShapeCollection shapes = new ShapeCollection(m_factory);
                    item = ReadShape(out size, shapes, data, 0, m_data);
                    if (size != 0)
                        ReadTrailingRecords(item);
                    break;
                }
            // GetItemKind lets through only 15 and 29 without a case above. These become a bare
            // CellObject, and their bytes are not parsed.
            default:
                item = new CellObject(m_factory, kind, (object)m_factory);
                break;
        }
        return item;
    }

    /// <summary>
    /// Places a newly read item in the innermost open group, then closes every enclosing group
    /// whose byte budget has reached zero, working outward. A group item is already on top of the
    /// stack, so it is added to the group beneath it, and the closing scan starts below it. Closing
    /// converts children's anchors into a 0..4000 range relative to the group's bounds.
    /// </summary>
    private void AdjustGroup(CellObject item)
    {
        if (m_groups.Count == 0)
            return;
        int count = m_groups.Count;
        if ((int)item.fky() != 0)
        {
            ((TokenGroup)m_groups[count - 1]).AddItem(item);
        }
        else
        {
            count--;
            if (count > 0)
                ((TokenGroup)m_groups[count - 1]).AddItem(item);
        }

        for (int index = count - 1; index >= 0; index--)
        {
            // The first group that still has bytes to consume stops the scan, so outer groups stay
            // open too.
            if (((TokenGroup)m_groups[index]).ArrayIndex != 0)
                return;
            TokenGroup group = (TokenGroup)m_groups[index];
            ArrayList children = group.Items;
            bool grown = false;
            double scaleX = 1d;
            double scaleY = 1d;
            // When the group has nonzero flt and fly and fko is false, the children's far edges
            // are measured. If any child reaches more than 10 units past the stored bounds, the
            // bounds are widened and the scale factors are kept for flt and fly.
            if (!group.fko() && group.flt() != 0 && group.fly() != 0)
            {
                int right = group.Flags.abro + group.Flags.abrn;
                int bottom = group.Flags.abrq + group.Flags.abrp;
                for (int i = 0; i < children.Count; i++)
                {
                    CellObject child = (CellObject)children[i];
                    int childRight = child.fki().auze().fhn() + child.fki().auze().fho();
                    if (childRight > right)
                        right = childRight;
                    int childBottom = child.fki().auze().fhq() + child.fki().auze().fhl();
                    if (childBottom > bottom)
                        bottom = childBottom;
                }
                // Example: abrn 100 and abro 200 give a right edge of 300. A child reaching 315
                // exceeds 310, so width becomes 215, scaleX is 215/200 = 1.075, and abro becomes
                // 215.
                grown = right > group.Flags.abro + group.Flags.abrn + 10 || bottom > group.Flags.abrq + group.Flags.abrp + 10;
                if (grown)
                {
                    double width = right - group.Flags.abrn;
                    scaleX = width / group.Flags.abro;
                    double height = bottom - group.Flags.abrp;
                    scaleY = height / group.Flags.abrq;
                    group.Flags.abro = right - group.Flags.abrn;
                    group.Flags.abrq = bottom - group.Flags.abrp;
                }
            }

            for (int i = 0; i < children.Count; i++)
            {
                CellObject child = (CellObject)children[i];
                belsarel15 anchor = child.fki().auze();
                // Child positions become fractions of the group extent times 4000, rounded by
                // adding 0.5. Example: abrn 100, abro 200 and fho 150 give (50/200)*4000 = 1000.
                anchor.fhp((int)((double)(anchor.fho() - group.Flags.abrn) / (double)group.Flags.abro * 4000d + 0.5));
                // A negative source value from fho makes the written result 0.
                if (anchor.fho() < 0)
                    anchor.fhp(0);
                anchor.fhe((int)((double)(anchor.fhl() - group.Flags.abrp) / (double)group.Flags.abrq * 4000d + 0.5));
                anchor.fhg((int)((double)anchor.fhn() / (double)group.Flags.abro * 4000d + 0.5));
                anchor.fhq((int)((double)anchor.fhq() / (double)group.Flags.abrq * 4000d + 0.5));
            }

            if (grown && !group.fko())
            {
                // The group's own flt and fly values grow by the same factors as its widened
                // bounds.
                group.fja((int)(group.flt() * scaleX));
                group.flz((int)(group.fly() * scaleY));
            }
            m_groups.RemoveAt(index);
        }
    }

    /// <summary>
    /// Maps the kind byte of a type 93 payload: 13 becomes 6. The values 10, 21 to 28 except 25,
    /// and anything above 30 throw an ArgumentException, and the rest pass through unchanged.
    /// </summary>
    internal ItemKind2 GetItemKind(byte value)
    {
        if (value == 13)
            return (ItemKind2)6;
        if (value == 10 || value > 30 || (value >= 21 && value <= 28 && value != 25))
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        return (ItemKind2)value;
    }

    /// <summary>
    /// Cuts the payload from offset into entries, each with a 4-byte header: a kind byte at 0 and a
    /// 16-bit body length at 2. Example: length 18 at offset 22 gives a 22-byte entry and the next
    /// entry at 44. A kind 19 entry always ends the list and may absorb following type 60 records.
    /// </summary>
    internal ArrayList SplitRecords(byte[] data, int offset)
    {
        ArrayList result = new ArrayList();
        while (offset < data.Length)
        {
            byte kind = data[offset];
            if (kind == 19)
            {
                int size = BitConverter.ToUInt16(data, offset + 2);
                int total = data.Length - offset;
                // If the kind 19 size is zero, or too large, or does not end exactly one byte
                // short of the data, the rest of the data is taken as a single entry.
                if (size == 0 || size + 4 >= total || size + offset + 4 != data.Length - 1)
                {
                    byte[] rest = new byte[data.Length - offset];
                    Array.Copy(data, offset, rest, 0, rest.Length);
                    result.Add(rest);
                    return result;
                }

                ArrayList parts = new ArrayList();
                while (true)
                {
                    // Appends payloads of following type 60 records. It stops at any other type,
                    // or at a type 60 record starting with bytes 15, 0, then 2 or 4, then 240. In
                    // that case azld is passed -(m_length + 4), covering the payload and its
                    // 4-byte type and length, so ReadDrawings meets that record again.
                    m_recordType = m_reader.azlf(m_buffer);
                    if (m_recordType != 60)
                    {
                        m_reader.azld(-2);
                        break;
                    }
                    ReadRecord();
                    if (m_length > 4 && m_data[0] == 15 && m_data[1] == 0
                        && (m_data[2] == 4 || m_data[2] == 2) && m_data[3] == 240)
                    {
                        m_reader.azld(-(m_length + 4));
                        break;
                    }
                    parts.Add(m_data);
                    total += m_length;
                }

                // The merged entry is the rest of the original data followed by each absorbed
                // payload in read order. Its length is total, which counted the rest of the data
                // plus every absorbed length.
                byte[] combined = new byte[total];
                Array.Copy(data, offset, combined, 0, data.Length - offset);
                int pos = data.Length - offset;
                for (int i = 0; i < parts.Count; i++)
                {
                    byte[] part = (byte[])parts[i];
                    Array.Copy(part, 0, combined, pos, part.Length);
                    pos += part.Length;
                }
                result.Add(combined);
                return result;
            }

            // With fewer than three bytes left there is no complete length field, so the tail is
            // dropped.
            if (offset + 2 >= data.Length)
                return result;
            int length = BitConverter.ToUInt16(data, offset + 2);
            byte[] entry = new byte[length + 4];
            Array.Copy(data, offset, entry, 0, entry.Length);
            result.Add(entry);
            offset += entry.Length;
        }
        return result;
    }

    /// <summary>
    /// Decides whether a named object carries a link. The first kind 9 entry settles it: true when
    /// its size at offset 2 minus (the 16-bit value at 4 plus 2) equals 4. Example: 30 - (24 + 2) =
    /// 4. Otherwise the result is bit 2 of byte 4 of the latest earlier kind 8 entry. With no kind
    /// 9 entry the result is false.
    /// </summary>
    internal bool HasLinkFormula(CellObject item)
    {
        ArrayList entries = item.fkj().usx;
        bool flag = false;
        if (entries == null || entries.Count == 0)
            return false;
        for (int i = 0; i < entries.Count; i++)
        {
            byte[] entry = (byte[])entries[i];
            if (entry[0] == 9)
            {
                int size = BitConverter.ToUInt16(entry, 2);
                int length = BitConverter.ToUInt16(entry, 4) + 2;
                if (size - length != 4)
                    return flag;
                return true;
            }
            if (entry[0] == 8 && entry.Length > 4)
                flag = (entry[4] & 2) != 0;
        }
        return false;
    }

    /// <summary>
    /// Moves link fields from the split entries into the bundle and keeps the entries it does not
    /// handle. Kinds 0 and 7 are dropped. Kind 8 sets the mode, and kind 9 is read according to
    /// that mode. An early return leaves usx exactly as it was.
    /// </summary>
    internal void ApplyLinkData(BundleItem item)
    {
        ArrayList entries = item.fkj().usx;
        if (entries == null || entries.Count == 0)
            return;
        ArrayList remaining = new ArrayList();
        for (int i = 0; i < entries.Count; i++)
        {
            byte[] entry = (byte[])entries[i];
            byte kind = entry[0];
            if (kind == 0 || kind == 7)
                continue;
            if (kind == 8)
            {
                item.aiir(entry[4]);
                byte mode = item.aiiq();
                // These modes stop processing at once, so later entries, including kind 9, are
                // never read.
                if (mode == 2 || mode == 4 || mode == 6 || mode == 7 || mode > 9)
                    return;
                continue;
            }
            if (kind == 9)
            {
                int size = BitConverter.ToUInt16(entry, 2);
                byte mode = item.aiiq();
                switch (mode)
                {
                    case 0:
                    case 1:
                    case 5:
                    case 8:
                    case 9:
                        ReadLinkText(item, entry);
                        break;
                    // Mode 3 tells the two layouts apart by the 16-bit value at 4: inner size + 2
                    // equal to the entry size means an external workbook reference, and inner size
                    // + 6 means inline text. Any other size stops processing.
                    case 3:
                        {
                            int referenceSize = BitConverter.ToUInt16(entry, 4);
                            if (referenceSize + 2 == size)
                            {
                                ReadExternalLink(item, entry);
                                return;
                            }
                            if (referenceSize + 6 != size)
                                return;
                            ReadLinkText(item, entry);
                            break;
                        }
                }
                continue;
            }
            remaining.Add(entry);
        }
        // Unhandled entries are written back in their original order, or null when none remain.
        item.fkj().usx = remaining.Count > 0 ? remaining : null;
    }

    /// <summary>
    /// The character count is the 16-bit value at 18, and byte 20 chooses the encoding. Nonzero
    /// means count*2 bytes of UTF-16 from offset 21, so 5 characters take 10 bytes. A zero byte
    /// means count bytes decoded by StringCodec. The 16-bit value at 4 locates a trailing 32-bit
    /// value at that value plus 6.
    /// </summary>
    private void ReadLinkText(BundleItem item, byte[] entry)
    {
        int end = BitConverter.ToUInt16(entry, 4);
        int length = BitConverter.ToUInt16(entry, 18);
        if (entry[20] != 0)
            item.aijh(Encoding.Unicode.GetString(entry, 21, length * 2));
        else
            item.aijh(StringCodec.DecodeUnicode(entry, 21, length));
        item.aiir(BitConverter.ToInt32(entry, end + 6));
    }

    private void ReadExternalLink(BundleItem item, byte[] entry)
    {
        // The book index is 16 bits at 13, and the range index at 15 is 1-based, as the rangeIndex
        // - 1 lookup shows. An index outside the workbook's book collection returns without
        // changing the item.
        int bookIndex = BitConverter.ToInt16(entry, 13);
        int rangeIndex = BitConverter.ToInt32(entry, 15);
        CellCollection books = m_workbook.sgm();
        if (books == null || books.Count == 0 || bookIndex >= books.Count || bookIndex < 0)
            return;
        ElementBuilder book = books.aigs(bookIndex);
        // The name and path are copied only when amom is non-null; the range lookup below runs
        // either way.
        if (book.amom() != null)
        {
            string name = null;
            string path = null;
            book.amoh(out name, out path);
            item.aijh(name);
            item.aiir(path, true, false);
            item.aijh(bookIndex);
        }
        CellRange4 range = (CellRange4)book.amoi()[rangeIndex - 1];
        item.aiir(range.avvu());
    }

    /// <summary>
    /// Reads the mode and formula of a named object from its entries; unlike the other Apply
    /// methods it leaves usx unchanged. A kind 8 entry counts only when byte 2 is 2. Modes other
    /// than 0, 1, 3, 8 and 9 stop the scan.
    /// </summary>
    internal void ApplyNameData(NamedRange item)
    {
        ArrayList entries = item.fkj().usx;
        if (entries == null || entries.Count == 0)
            return;
        for (int i = 0; i < entries.Count; i++)
        {
            byte[] entry = (byte[])entries[i];
            byte kind = entry[0];
            if (kind == 8)
            {
                if (entry[2] != 2)
                    continue;
                item.nfj(entry[4]);
                byte mode = item.nfz();
                if (mode != 0 && mode != 1 && mode != 3 && mode != 8 && mode != 9)
                    return;
            }
            else if (kind == 9)
            {
                // A kind 9 entry with a zero 16-bit size at 4 is skipped. Otherwise the whole
                // entry is converted through andy using the length at 6. The result loses its
                // first character when it begins with the marker string from
                // RecordTableEnumerator.b.
                int size = BitConverter.ToUInt16(entry, 4);
                if (size == 0)
                    continue;
                int formulaLength = BitConverter.ToUInt16(entry, 6);
                item.fju(m_workbook.seo().andy(12, formulaLength, entry, 0, 0, false));
                if (item.fny() != null && item.fny().StartsWith(RecordTableEnumerator.b("", 15)))
                    item.fju(item.fny().Substring(1));
            }
        }
    }

    /// <summary>
    /// Walks the entries from last to first, so the kept entries are written back in reverse order.
    /// Kinds 10 and 18 set pnc from byte 4 (only 0, 1 and 2 are used), and kind 18 also sets pnb
    /// when bit 0 of byte 10 is clear. Kind 20 carries a formula whose length is byte 4, copied
    /// from offset 10.
    /// </summary>
    internal void ApplyChartData(spr9136 item)
    {
        ArrayList entries = item.fkj().usx;
        if (entries == null || entries.Count == 0)
            return;
        ArrayList remaining = new ArrayList();
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            byte[] entry = (byte[])entries[index];
            byte kind = entry[0];
            if (kind == 0)
                continue;
            if (kind == 10 || kind == 18)
            {
                switch (entry[4])
                {
                    case 0:
                        item.pnc((spr4671)0);
                        break;
                    case 1:
                        item.pnc((spr4671)1);
                        break;
                    case 2:
                        item.pnc((spr4671)2);
                        break;
                }
                if (entry[0] == 18)
                    item.pnb((entry[10] & 1) == 0);
            }
            else if (kind == 20)
            {
                int size = entry[4];
                byte[] formula = new byte[size];
                Array.Copy(entry, 10, formula, 0, size);
                item.fjv(formula);
            }
            else
            {
                remaining.Add(entry);
            }
        }
        item.fkj().usx = remaining.Count > 0 ? remaining : null;
    }

    /// <summary>
    /// Follows the same reverse walk and write-back as ApplyChartData. Kinds 0, 11 and 17 are
    /// dropped, and byte 4 equal to 1 marks the cell modified.
    /// </summary>
    internal void ApplyCellData(Cell4 item)
    {
        ArrayList entries = item.fkj().usx;
        if (entries == null || entries.Count == 0)
            return;
        ArrayList remaining = new ArrayList();
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            byte[] entry = (byte[])entries[index];
            byte kind = entry[0];
            if (kind == 0 || kind == 11 || kind == 17)
                continue;
            if (kind == 10 || kind == 18)
            {
                item.SetModified(entry[4] == 1);
                if (entry[0] == 18)
                    item.ReadOnly((entry[10] & 1) == 0);
            }
            else if (kind == 20)
            {
                int size = entry[4];
                byte[] formula = new byte[size];
                Array.Copy(entry, 10, formula, 0, size);
                item.fjv(formula);
            }
            else
            {
                remaining.Add(entry);
            }
        }
        item.fkj().usx = remaining.Count > 0 ? remaining : null;
    }

    /// <summary>
    /// Skipped entirely when the anchor's fhf is true. The reverse walk drops kinds 0 and 12. Kind
    /// 14 holds a formula with a 16-bit length at 4, copied from offset 10, and kind 19 holds the
    /// list state and its items.
    /// </summary>
    internal void ApplyListData(spr10954 item)
    {
        if (item.fki().auze().fhf())
            return;
        ArrayList entries = item.fkj().usx;
        if (entries == null || entries.Count == 0)
            return;
        ArrayList remaining = new ArrayList();
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            byte[] entry = (byte[])entries[index];
            byte kind = entry[0];
            if (kind == 0 || kind == 12)
                continue;
            if (kind == 14)
            {
                int size = BitConverter.ToUInt16(entry, 4);
                byte[] formula = new byte[size];
                Array.Copy(entry, 10, formula, 0, size);
                item.fjv(formula);
                continue;
            }
            if (kind != 19)
            {
                remaining.Add(entry);
                continue;
            }

            // Kind 19 layout: formulaSize is at 4 and count is the byte at 6. With a formula,
            // count bytes from offset 12 are copied, and formulaSize is skipped. Next come the
            // 1-based selection at pos, the flag byte at pos+2 and the value at pos+8. With
            // formulaSize 0 that is selection at 8, flags at 10, value at 16, and items from 24.
            int pos = 4;
            int formulaSize = BitConverter.ToUInt16(entry, pos);
            int count = entry[pos + 2];
            pos += 2;
            if (formulaSize != 0)
            {
                byte[] formula = new byte[count];
                Array.Copy(entry, pos + 6, formula, 0, count);
                item.abvj(formula);
                pos += formulaSize;
            }
            pos += 2;
            int selected = BitConverter.ToUInt16(entry, pos) - 1;
            if (selected >= 0)
                item.abvm(selected);
            // In the flag byte, a clear bit 8 sets abvj true, and bit 2 says inline items follow.
            item.abvj((entry[pos + 2] & 8) == 0);
            bool hasItems = (entry[pos + 2] & 2) != 0;
            pos += 6;
            item.abvk((int)BitConverter.ToUInt16(entry, pos + 2));
            pos += 6;
            pos += 4;
            // Inline items are read only when there is no formula. In that case count is reused as
            // the item count.
            if (!hasItems || formulaSize != 0 || count == 0 || pos >= entry.Length)
                continue;

            ArrayList items = new ArrayList();
            for (int i = 0; i < count && pos < entry.Length; i++)
            {
                // Each item has a 16-bit character count and an encoding byte, then either UTF-16
                // (two bytes per character) or ASCII text. Example: count 4 with encoding 1 spans
                // 3 + 8 bytes.
                int length = BitConverter.ToUInt16(entry, pos);
                if (entry[pos + 2] != 0)
                {
                    items.Add(Encoding.Unicode.GetString(entry, pos + 3, length * 2));
                    pos += 3 + length * 2;
                }
                else
                {
                    items.Add(Encoding.ASCII.GetString(entry, pos + 3, length));
                    pos += 3 + length;
                }
            }
            item.abvc = new string[items.Count];
            for (int i = 0; i < items.Count; i++)
                item.abvc[i] = (string)items[i];
        }
        item.fkj().usx = remaining.Count > 0 ? remaining : null;
    }

    /// <summary>
    /// Skipped when the anchor's fhf is true. The reverse walk drops kind 0. Kind 12 carries five
    /// 16-bit values from offset 8 and bit 128 of byte 22, kind 14 carries a formula, and kind 19
    /// carries the selection state.
    /// </summary>
    internal void ApplyDropDownData(spr7479 item)
    {
        if (item.fki().auze().fhf())
            return;
        ArrayList entries = item.fkj().usx;
        if (entries == null || entries.Count == 0)
            return;
        ArrayList remaining = new ArrayList();
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            byte[] entry = (byte[])entries[index];
            byte kind = entry[0];
            if (kind == 0)
                continue;
            if (kind == 12)
            {
                int pos = 8;
                item.aika((int)BitConverter.ToUInt16(entry, pos));
                item.aikl((int)BitConverter.ToUInt16(entry, pos + 2));
                item.aijz((int)BitConverter.ToUInt16(entry, pos + 4));
                item.aikm((int)BitConverter.ToUInt16(entry, pos + 6));
                item.aikd((int)BitConverter.ToUInt16(entry, pos + 8));
                item.aika((entry[pos + 14] & 128) == 0);
                continue;
            }
            if (kind == 14)
            {
                int size = BitConverter.ToUInt16(entry, 4);
                byte[] formula = new byte[size];
                Array.Copy(entry, 10, formula, 0, size);
                item.fjv(formula);
                continue;
            }
            if (kind != 19)
            {
                remaining.Add(entry);
                continue;
            }

            // Kind 19 uses the same front layout as in ApplyListData. Bits 16 and 32 of the flag
            // byte select the selection type: 0, 16 and 32 map to 0, 1 and 2, and 48 leaves it
            // unset. The 1-based selected index is stored only for type 0.
            int offset = 4;
            int formulaSize = BitConverter.ToUInt16(entry, offset);
            int count = entry[offset + 2];
            offset += 2;
            if (formulaSize != 0)
            {
                byte[] formula = new byte[count];
                Array.Copy(entry, offset + 6, formula, 0, count);
                item.aika(formula);
                offset += formulaSize;
            }
            offset += 2;
            item.aika((entry[offset + 2] & 8) == 0);
            int selectionType = entry[offset + 2] & 48;
            if (selectionType == 0)
                item.aika((spr6827)0);
            else if (selectionType == 16)
                item.aika((spr6827)1);
            else if (selectionType == 32)
                item.aika((spr6827)2);
            int selected = BitConverter.ToUInt16(entry, offset) - 1;
            if (selected >= 0 && (int)item.aikg() == 0)
                item.aike(selected);
            offset += 6;
            // aikd is read here. Because the walk runs backwards, a kind 12 entry in this same
            // call has set it only when that entry sits later in the list.
            int itemCount = item.aikd();
            if ((int)item.aikg() == 0)
                continue;
            // For multi-selection types, index i is recorded when byte offset+i is nonzero.
            // Example: itemCount 3 with bytes 0, 1, 1 records 1 and 2.
            item.aika(new ArrayList());
            for (int i = 0; i < itemCount && offset + i < entry.Length; i++)
            {
                if (entry[offset + i] != 0)
                    item.aikf().Add((ushort)i);
            }
        }
        item.fkj().usx = remaining.Count > 0 ? remaining : null;
    }

    /// <summary>
    /// Reads an object's id, the 16-bit value at 6, and raises the factory's maximum id when this
    /// one is larger. Bits of bytes 8 and 9 set five flags. Headers longer than 26 bytes have their
    /// entries from offset 22 split into usx.
    /// </summary>
    private void ReadObjectHeader(CellObject item, byte[] header)
    {
        item.fiv(BitConverter.ToUInt16(header, 6));
        if (item.fkf() > item.fke().uqc())
            item.fke().uql((int)item.fkf());
        item.fkj().utg((header[8] & 1) != 0);
        item.fkj().uti((header[8] & 16) != 0);
        item.fkj().utj((header[9] & 1) != 0);
        item.fkj().utf((header[9] & 32) != 0);
        item.fkj().uth((header[9] & 64) != 0);
        if (header.Length > 26)
            item.fkj().usx = SplitRecords(header, 22);
    }

    /// <summary>
    /// Walks the object's sub-records (id at +2, size at +4) from offset, filling the item and
    /// pushing group records onto m_groups. left holds the byte budget set by a 61444 record. After
    /// each record, size + 8 is subtracted, and the walk stops at zero or at the end of data. The
    /// left value returned through remaining gives callers a nonzero test. Example: a body of 52
    /// holding an 18-byte 61451 and a 61456 gives 52-26-26 = 0.
    /// </summary>
    private CellObject ReadShape(out int remaining, CellObject item, byte[] data, int offset, byte[] header)
    {
        ReadObjectHeader(item, header);
        item.fki().auyz().ayob();
        item.fki().auzb();
        int size = 0;
        int left = 0;
        bool pending = true;
        bool isGroup = false;
        while (true)
        {
            ushort recordId = BitConverter.ToUInt16(data, offset + 2);
            switch (recordId)
            {
                // A 61443 record charges 8 plus its size against the enclosing group's budget. If
                // the item is not already a TokenGroup it is replaced by a new one, with the
                // header applied again. The group is pushed with its size as its budget.
                case 61443:
                    {
                        isGroup = true;
                        int groupSize = BitConverter.ToInt32(data, offset + 4);
                        if (m_groups.Count != 0)
                        {
                            TokenGroup parent = (TokenGroup)m_groups[m_groups.Count - 1];
                            parent.ArrayIndex -= 8 + groupSize;
                        }
                        if (!(item is TokenGroup))
                        {
                            item = new TokenGroup(m_factory);
                            ReadObjectHeader(item, header);
                        }
                        TokenGroup group = (TokenGroup)item;
                        group.ArrayIndex = groupSize;
                        m_groups.Add(group);
                        offset += 8;
                        break;
                    }
                case 61444:
                    {
                        // left becomes the size plus 8, and size is set to 0 so the post-step
                        // subtraction of 8 leaves the bare body size. The same size + 8 is charged
                        // to the innermost open group. Example: a group budget of 200 and a body
                        // of 52 leave 140 for the children.
                        left = BitConverter.ToInt32(data, offset + 4) + 8;
                        size = 0;
                        if (m_groups.Count != 0)
                        {
                            TokenGroup group = (TokenGroup)m_groups[m_groups.Count - 1];
                            group.ArrayIndex -= left;
                        }
                        offset += 8;
                        break;
                    }
                case 61449:
                    {
                        isGroup = true;
                        offset += 8;
                        size = 16;
                        // Expects a group on the stack. The four 32-bit values are two origins and
                        // two far edges, and the edges are stored as extents: 10, 20, 110, 70 give
                        // abro 100 and abrq 50.
                        TokenGroup group = (TokenGroup)m_groups[m_groups.Count - 1];
                        group.Flags.abrn = BitConverter.ToInt32(data, offset);
                        group.Flags.abrp = BitConverter.ToInt32(data, offset + 4);
                        group.Flags.abro = BitConverter.ToInt32(data, offset + 8) - group.Flags.abrn;
                        group.Flags.abrq = BitConverter.ToInt32(data, offset + 12) - group.Flags.abrp;
                        offset += 16;
                        break;
                    }
                case 61450:
                    size = 8;
                    item.fki().auzf().amrm((int)(short)(BitConverter.ToUInt16(data, offset) >> 4));
                    offset += 8;
                    item.fki().auzf().amrk(BitConverter.ToInt32(data, offset));
                    item.fki().auzf().amro(BitConverter.ToInt32(data, offset + 4));
                    offset += 8;
                    break;
                case 61451:
                    {
                        // Property table: count is the 16-bit value >> 4. Each 6-byte entry is an
                        // id and a 32-bit value, and the variable-length data of complex
                        // properties starts right after all entries. size becomes the bytes
                        // consumed, complex data included.
                        int count = BitConverter.ToInt16(data, offset) >> 4;
                        size = BitConverter.ToInt32(data, offset + 4);
                        offset += 8;
                        int complexOffset = offset + count * 6;
                        int start = offset;
                        for (int index = 0; index < count; index++)
                        {
                            ushort propertyId = BitConverter.ToUInt16(data, offset);
                            int value = BitConverter.ToInt32(data, offset + 2);
                            if (propertyId != 904)
                            {
                                if ((propertyId & 32768) == 0)
                                {
                                    if (propertyId != 4)
                                    {
                                        item.fki().auyz().ayoc(propertyId, (PropertyOption)0, (object)value);
                                    }
                                    else
                                    {
                                        // Property 4 is converted by PropertySet.ayoc, negated
                                        // when exactly one of fne and fnf holds, and shifted into
                                        // the positive range, so -30 becomes 330.
                                        double angle = PropertySet.ayoc(value);
                                        if (item.fne() ^ item.fnf())
                                            angle = -angle;
                                        if (angle < 0d)
                                            angle += 360d;
                                        item.fki().auyz().ayoc(propertyId, (float)angle);
                                    }
                                }
                                else if (value != 0)
                                {
                                    // A complex property's value is its byte length. If
                                    // PropertySet.ayoc says it is an array, the element count is
                                    // at +0 and the element size at +4, with 65520 read as 4. If
                                    // count times size plus 6 differs from the value, 6 header
                                    // bytes are added. Example: 3 elements of 8 with value 24
                                    // become 30 bytes.
                                    if (!PropertySet.ayoc(propertyId, value))
                                    {
                                        CheckAvailable(value, data, complexOffset);
                                        byte[] blob = new byte[value];
                                        Array.Copy(data, complexOffset, blob, 0, value);
                                        item.fki().auyz().ayoc(propertyId, (PropertyOption)4, (object)blob);
                                        complexOffset += value;
                                    }
                                    else
                                    {
                                        int elementSize = BitConverter.ToUInt16(data, complexOffset + 4);
                                        if (elementSize == 65520)
                                            elementSize = 4;
                                        int arraySize = BitConverter.ToUInt16(data, complexOffset) * elementSize;
                                        if (arraySize + 6 != value)
                                            value += 6;
                                        CheckAvailable(value, data, complexOffset);
                                        byte[] blob = new byte[value];
                                        Array.Copy(data, complexOffset, blob, 0, value);
                                        item.fki().auyz().ayoc(propertyId, (PropertyOption)5, (object)blob);
                                        complexOffset += value;
                                    }
                                }
                            }
                            offset += 6;
                        }
                        size = complexOffset - start;
                        offset = complexOffset;
                        break;
                    }
                case 61455:
                    {
                        offset += 8;
                        size = 16;
                        // Stores x and y, then turns the third and fourth values into width and
                        // height by subtracting x and y.
                        int x = BitConverter.ToInt32(data, offset);
                        item.fki().auze().fhp(x);
                        int y = BitConverter.ToInt32(data, offset + 4);
                        item.fki().auze().fhe(y);
                        item.fki().auze().fhg(BitConverter.ToInt32(data, offset + 8) - x);
                        item.fki().auze().fhq(BitConverter.ToInt32(data, offset + 12) - y);
                        offset += 16;
                        break;
                    }
                case 61456:
                    {
                        // The first body byte holds the placement, read back as data[offset - 18]
                        // after the 26-byte advance. For non-SheetContext owners eight 16-bit
                        // values follow 2 skipped bytes, with three of them clamped to
                        // belsarel15.fgq or fgr. SheetContext owners use four 32-bit values
                        // instead.
                        size = 18;
                        offset += 10;
                        belsarel15 anchor = item.fki().auze();
                        if (!HasChartOwner())
                        {
                            anchor.fhn((int)BitConverter.ToUInt16(data, offset));
                            anchor.fhp((int)BitConverter.ToUInt16(data, offset + 2));
                            if (anchor.fho() > belsarel15.fgq)
                                anchor.fhp((int)belsarel15.fgq);
                            anchor.fhk((int)BitConverter.ToUInt16(data, offset + 4));
                            anchor.fhe((int)BitConverter.ToUInt16(data, offset + 6));
                            anchor.fhl((int)BitConverter.ToUInt16(data, offset + 8));
                            anchor.fhg((int)BitConverter.ToUInt16(data, offset + 10));
                            if (anchor.fhn() > belsarel15.fgq)
                                anchor.fhg((int)belsarel15.fgq);
                            anchor.fho((int)BitConverter.ToUInt16(data, offset + 12));
                            anchor.fhq((int)BitConverter.ToUInt16(data, offset + 14));
                            if (anchor.fhq() > belsarel15.fgr)
                                anchor.fhq((int)belsarel15.fgr);
                        }
                        else
                        {
                            anchor.fhp(BitConverter.ToInt32(data, offset));
                            anchor.fhe(BitConverter.ToInt32(data, offset + 4));
                            anchor.fhg(BitConverter.ToInt32(data, offset + 8));
                            anchor.fhq(BitConverter.ToInt32(data, offset + 12));
                        }
                        anchor.fhe((CellReference2)2);
                        offset += 16;
                        byte placement = data[offset - 18];
                        switch (placement)
                        {
                            case 1:
                                anchor.fgu = (CellReference2)2;
                                anchor.fhe(true);
                                break;
                            case 2:
                                anchor.fgu = (CellReference2)1;
                                break;
                            case 3:
                                anchor.fgu = (CellReference2)0;
                                break;
                            default:
                                anchor.fgu = (CellReference2)2;
                                break;
                        }
                        break;
                    }
                case 61457:
                    size = 0;
                    offset += 8;
                    break;
                case 61730:
                    {
                        int count = BitConverter.ToInt16(data, offset) >> 4;
                        CellObject target = item;
                        // When no 61444 budget is active and the factory already holds objects,
                        // these properties go to the last registered object, and this record is
                        // not charged against left.
                        if (left == 0 && m_factory.Count != 0)
                        {
                            target = m_factory.uqe(m_factory.Count - 1);
                            pending = false;
                        }
                        size = BitConverter.ToInt32(data, offset + 4);
                        offset += 8;
                        offset = ReadExtendedProperties(target, data, offset, count);
                        break;
                    }
                default:
                    {
                        // Unrecognized records are copied whole, after a bounds check, into the
                        // item's auyx list.
                        size = BitConverter.ToInt32(data, offset + 4);
                        CheckAvailable(size + 8, data, offset);
                        byte[] record = new byte[size + 8];
                        Array.Copy(data, offset, record, 0, record.Length);
                        item.fki().auyx().Add(record);
                        offset += 8 + size;
                        break;
                    }
            }

            // pending is false only after extended properties were routed to an earlier object.
            // That round skips the budget check and returns 0 if the data is exhausted.
            if (pending)
            {
                left -= size + 8;
                if (left == 0 || offset == data.Length)
                    break;
            }
            else if (offset == data.Length)
            {
                remaining = 0;
                return item;
            }
            pending = true;
        }

        // An item that has no group record, has kind 0 and has property 16644 set is parsed again
        // from the start as a NamedRange, using the current m_data as header.
        if (isGroup || (int)item.fky() != 0 || !item.fki().auyz().ayoc((ushort)16644))
        {
            remaining = left;
            return item;
        }
        NamedRange named = new NamedRange(m_factory);
        int namedSize = 0;
        item = ReadShape(out namedSize, named, data, 0, m_data);
        remaining = namedSize;
        return item;
    }

    /// <summary>
    /// Reads count 6-byte property entries into auzc, with complex data following the table, as in
    /// the 61451 case. There is no angle conversion and no element-size remap. Returns the offset
    /// after the last complex blob.
    /// </summary>
    private int ReadExtendedProperties(CellObject target, byte[] data, int offset, int count)
    {
        int complexOffset = offset + count * 6;
        for (int index = 0; index < count; index++)
        {
            ushort propertyId = BitConverter.ToUInt16(data, offset);
            int value = BitConverter.ToInt32(data, offset + 2);
            if (propertyId != 904)
            {
                if ((propertyId & 32768) == 0)
                {
                    target.fki().auzc().ayoc(propertyId, (PropertyOption)0, (object)value);
                }
                else if (value != 0)
                {
                    if (!PropertySet.ayoc(propertyId, value))
                    {
                        CheckAvailable(value, data, complexOffset);
                        byte[] blob = new byte[value];
                        Array.Copy(data, complexOffset, blob, 0, value);
                        target.fki().auzc().ayoc(propertyId, (PropertyOption)4, (object)blob);
                        complexOffset += value;
                    }
                    else
                    {
                        int arraySize = BitConverter.ToUInt16(data, complexOffset) * BitConverter.ToUInt16(data, complexOffset + 4);
                        if (arraySize + 6 != value)
                            value += 6;
                        CheckAvailable(value, data, complexOffset);
                        byte[] blob = new byte[value];
                        Array.Copy(data, complexOffset, blob, 0, value);
                        target.fki().auzc().ayoc(propertyId, (PropertyOption)5, (object)blob);
                        complexOffset += value;
                    }
                }
            }
            offset += 6;
        }
        return complexOffset;
    }

    /// <summary>
    /// Reads the next 60/236 record and walks its sub-records for the item. The walk ends at a text
    /// record, an end block, any unknown id, or a new shape. For a new shape it closes the current
    /// item (AdjustGroup, type 93, registration) and returns the next object built by CreateObject.
    /// </summary>
    private CellObject ReadTrailingRecords(CellObject item)
    {
        m_recordType = m_reader.azlf(m_buffer);
        if (m_recordType != 236 && m_recordType != 60)
        {
            m_reader.azld(-2);
            return item;
        }
        ReadRecord();
        byte[] data = m_data;
        int offset = 0;
        while (offset + 2 < data.Length)
        {
            ushort recordId = BitConverter.ToUInt16(data, offset + 2);
            switch (recordId)
            {
                case 61443:
                case 61444:
                    AdjustGroup(item);
                    m_recordType = m_reader.azlf(m_buffer);
                    // The next object's kind must come from a following type 93 record; without
                    // one, azld(-2) is called and the current item is returned.
                    if (m_recordType != 93)
                    {
                        m_reader.azld(-2);
                        return item;
                    }
                    ReadRecord();
                    m_factory.uqm(item, (Stream)null);
                    AdjustGroup(item);
                    return CreateObject(data, offset, GetItemKind(m_data[4]));
                case 61445:
                    {
                        // As in ReadDrawings, the header and body are copied through CopyData so
                        // the block may continue into later records.
                        int size = BitConverter.ToInt32(m_data, offset + 4) + 8;
                        if (size != 0)
                        {
                            byte[] block = new byte[size];
                            CopyData(0, offset, block, 0, size);
                            m_factory.uqe().nhi().abtb = block;
                        }
                        return item;
                    }
                case 61453:
                    {
                        ItemKind2 kind = item.fky();
                        // This record was already loaded, so text is read without skipping a
                        // 60/236 record first. Only kinds 3 and 30 read text.
                        if (kind == (ItemKind2)3)
                            ReadText(item, ((spr8396)item).fnl(), false);
                        else if (kind == (ItemKind2)30)
                            ReadText(item, ((ShapeCollection)item).fnl(), false);
                        return item;
                    }
                case 61730:
                    {
                        int count = BitConverter.ToInt16(data, offset) >> 4;
                        offset += 8;
                        offset = ReadExtendedProperties(item, data, offset, count);
                        break;
                    }
                default:
                    return item;
            }
        }
        return item;
    }

    /// <summary>
    /// Reads a type 438 text record for the item, its text from following type 60 records, then a
    /// type 60 run record. With skipFirst, one 60/236 record is passed over first. A wrong type
    /// makes it call azld(-2) and return, except while reading the text itself.
    /// </summary>
    private void ReadText(CellObject item, FormattedText text, bool skipFirst)
    {
        if (skipFirst)
        {
            m_recordType = m_reader.azlf(m_buffer);
            if (m_recordType == 236 || m_recordType == 60)
            {
                m_length = m_reader.azlf(m_buffer);
                m_reader.azld((int)m_length);
            }
            else
            {
                m_reader.azld(-2);
                return;
            }
        }

        m_recordType = m_reader.azlf(m_buffer);
        if (m_recordType != 438)
        {
            m_reader.azld(-2);
            return;
        }
        ReadRecord();

        // Bits 1 to 3 of byte 0 set the start style and bits 4 to 7 the end style. Example: 0x36
        // gives (6 >> 1) = 3, so StartStyle 8, and 0x30 >> 4 = 3, so EndStyle 0. Unlisted values
        // leave the styles unset.
        switch ((m_data[0] & 15) >> 1)
        {
            case 1:
                text.StartStyle((AlignmentKind)7);
                break;
            case 2:
                text.StartStyle((AlignmentKind)1);
                break;
            case 3:
                text.StartStyle((AlignmentKind)8);
                break;
            case 4:
                text.StartStyle((AlignmentKind)6);
                break;
            case 7:
                text.StartStyle((AlignmentKind)3);
                break;
        }
        switch ((m_data[0] & 240) >> 4)
        {
            case 1:
                text.EndStyle((AlignmentKind)9);
                break;
            case 2:
                text.EndStyle((AlignmentKind)1);
                break;
            case 3:
                text.EndStyle((AlignmentKind)0);
                break;
            case 4:
                text.EndStyle((AlignmentKind)6);
                break;
            case 7:
                text.EndStyle((AlignmentKind)3);
                break;
        }
        text.IsModified((m_data[1] & 2) != 0);
        switch (m_data[2])
        {
            case 0:
                text.Alignment((ReadMode)2);
                break;
            case 1:
                text.Alignment((ReadMode)3);
                break;
            case 2:
                text.Alignment((ReadMode)1);
                break;
            case 3:
                text.Alignment((ReadMode)0);
                break;
        }

        // Offset 10 gives the text length in characters and offset 12 the run bytes. A nonzero
        // value at 16 means a formula whose length is at 18 and whose bytes start at 24.
        int textLength = BitConverter.ToUInt16(m_data, 10);
        int runsLength = BitConverter.ToUInt16(m_data, 12);
        int formulaLength = BitConverter.ToUInt16(m_data, 16);
        if (formulaLength != 0)
        {
            formulaLength = BitConverter.ToUInt16(m_data, 18);
            byte[] formula = new byte[formulaLength];
            Array.Copy(m_data, 24, formula, 0, formulaLength);
            item.fjv(formula);
        }

        // Empty text still has two type 60 records after it. The first must be exactly one byte
        // long, and otherwise azld gets -4, covering its type and length. The second is skipped
        // whole.
        if (textLength == 0)
        {
            m_recordType = m_reader.azlf(m_buffer);
            if (m_recordType != 60)
            {
                m_reader.azld(-2);
                return;
            }
            m_length = m_reader.azlf(m_buffer);
            if (m_length != 1)
            {
                m_reader.azld(-4);
                return;
            }
            m_reader.azld(1);
            m_recordType = m_reader.azlf(m_buffer);
            if (m_recordType != 60)
            {
                m_reader.azld(-2);
                return;
            }
            m_length = m_reader.azlf(m_buffer);
            m_reader.azld((int)m_length);
            return;
        }

        string value = "";
        while (textLength != 0)
        {
            m_recordType = m_reader.azlf(m_buffer);
            if (m_recordType != 60)
                throw new IOException(RecordTableEnumerator.b("", 17));
            ReadRecord();
            // The first payload byte picks the encoding. Nonzero gives UTF-16, so a 13-byte record
            // gives 6 characters and 12 characters become 6 left. Zero gives m_length - 1
            // single-byte characters decoded by StringCodec.
            if (m_data[0] != 0)
            {
                value += Encoding.Unicode.GetString(m_data, 1, m_length - 1);
                textLength -= (m_length - 1) / 2;
            }
            else
            {
                value += StringCodec.DecodeUnicode(m_data, 1, m_length - 1);
                textLength -= m_length - 1;
            }
        }
        text.Text(value);

        m_recordType = m_reader.azlf(m_buffer);
        if (m_recordType != 60)
            throw new IOException(RecordTableEnumerator.b("", 17));
        ReadRecord();

        // More than two 8-byte run entries means per-run formats. Each run spans from its start to
        // the next entry's start, so the last entry only closes the one before it. Font indexes
        // above 4 drop by one (6 becomes 5, 4 stays), and out-of-range indexes are ignored.
        if (runsLength / 8 > 2)
        {
            for (int pos = 0; pos < m_length - 8; pos += 8)
            {
                int start = BitConverter.ToUInt16(m_data, pos);
                int end = BitConverter.ToUInt16(m_data, pos + 8);
                ParsedToken run = text.GetOrAddRun(start, end - start);
                int fontIndex = BitConverter.ToUInt16(m_data, pos + 2);
                if (fontIndex > 4)
                    fontIndex--;
                if (fontIndex < m_workbook.seh().Count)
                    run.akst().whx((CellFormat6)m_workbook.seh()[fontIndex]);
            }
            return;
        }

        // With two runs or fewer, a single font index at offset 2 formats the whole text, adjusted
        // the same way.
        int index = BitConverter.ToUInt16(m_data, 2);
        if (index > 4)
            index--;
        if (index < m_workbook.seh().Count)
            text.Format().whx((CellFormat6)m_workbook.seh()[index]);
    }

    /// <summary>
    /// Copies count bytes from m_data at offset. When they run past this record, it copies what is
    /// left, loads the next continuation record, and carries on from start. Returns the position
    /// after the last copied byte in the current m_data. Example: m_length 100, offset 90 and count
    /// 30 copy 10 bytes, load the next record, copy 20 from 0, and return 20.
    /// </summary>
    private int CopyData(int start, int offset, byte[] target, int targetOffset, int count)
    {
        if (offset + count <= m_length)
        {
            Array.Copy(m_data, offset, target, targetOffset, count);
            return offset + count;
        }
        while (count - targetOffset > m_length - offset)
        {
            int part = m_length - offset;
            Array.Copy(m_data, offset, target, targetOffset, part);
            targetOffset += part;
            NextContinueRecord();
            offset = start;
        }
        int rest = count - targetOffset;
        Array.Copy(m_data, offset, target, targetOffset, rest);
        return offset + rest;
    }

    /// <summary>
    /// Accepts types 60, 235 and 236, and throws a FormulaException for any other. It calls itself
    /// again to pass over records with an empty payload.
    /// </summary>
    private void NextContinueRecord()
    {
        m_recordType = m_reader.azlf(m_buffer);
        ushort type = m_recordType;
        if (type != 60 && type != 235 && type != 236)
            throw new FormulaException((ErrorCode2)18, RecordTableEnumerator.b("", 10));
        ReadRecord();
        if (m_length == 0)
            NextContinueRecord();
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for a negative length or offset, or a span past the end.
    /// The test compares length with data.Length - offset, so an offset-plus-length sum is never
    /// formed.
    /// </summary>
    private static void CheckAvailable(int length, byte[] data, int offset)
    {
        if (length < 0 || offset < 0 || offset > data.Length || length > data.Length - offset)
            throw new ArgumentOutOfRangeException("length");
    }

    /// <summary>
    /// Installs the factory on the owner. SheetContext owners take it through qsq, and any other
    /// owner is cast to RecordContext, so the cast throws for other types.
    /// </summary>
    private void SetFactory(ObjectFactory factory)
    {
        m_factory = factory;
        if (m_owner is SheetContext)
        {
            SheetContext sheet = (SheetContext)m_owner;
            sheet.qsq(factory);
            return;
        }
        RecordContext context = (RecordContext)m_owner;
        context.kub(factory);
    }

    /// <summary>
    /// Every call site has already read the record type with azlf. This loads the payload through
    /// afpp and replaces m_data and m_length.
    /// </summary>
    internal void ReadRecord()
    {
        m_source.afpp(m_reader);
        m_data = m_source.afrt();
        m_length = m_source.afrs();
    }
}
