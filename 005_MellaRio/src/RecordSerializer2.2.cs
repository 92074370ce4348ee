/*
 * Copies a chosen subset of records out of a source byte stream into fresh buffers, walks chosen
 * records to push their points into ScaleContext objects, and separately turns a GDI+ GraphicsPath
 * into figures of Bezier and polyline segments. RecordSerializer2 always reads the offset table
 * first, then either copies records with renumbered component references and rebuilds the offset
 * table (AppendRecord), or reads each chosen record, following compound records recursively
 * (BuildRecordMap). The offsets array, the source stream position and newOffsets are shared
 * between these steps, so the call order inside each entry method matters.
 * PathConverter.ConvertPath keeps no state and is independent of the serializer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

partial class RecordSerializer2
{
    ByteSource source;
    bool shortOffsets;
    FontHeader header;
    /// <summary>
    /// Built by CopyRecords as new index to old index; it can grow while records are copied, when
    /// components pulled in by compound records get new indexes.
    /// </summary>
    internal FontOptions table;
    /// <summary>
    /// Byte offset of each record relative to info.whw, filled by ReadOffsets; entry i+1 marks the
    /// end of record i.
    /// </summary>
    int[] offsets;
    /// <summary>
    /// Indexes of compound records currently being read, so a record that reaches itself through
    /// its components throws instead of recursing forever.
    /// </summary>
    Hashtable activeEntries = new Hashtable();
    /// <summary>
    /// Start position of each copied record in dataBuffer, plus one final end position added after
    /// the copy loop.
    /// </summary>
    ArrayList newOffsets;
    MemoryStream outputBuffer;
    internal MemoryStream OutputBuffer()
    {
        return outputBuffer;
    }
    MemoryStream dataBuffer;
    internal MemoryStream DataBuffer()
    {
        return dataBuffer;
    }
    MemoryStream auxBuffer;
    internal MemoryStream AuxBuffer()
    {
        return auxBuffer;
    }

    /// <summary>
    /// When shortOffsets is true, the offset table holds 16-bit values that are half the real
    /// offset; otherwise it holds full 32-bit values.
    /// </summary>
    internal RecordSerializer2(ByteSource source, bool shortOffsets, FontHeader header)
    {
        this.source = source;
        this.shortOffsets = shortOffsets;
        this.header = header;
    }

    /// <summary>
    /// ReadOffsets must run first because CopyRecords reads offsets, and CopyRecords must run
    /// before WriteOffsets because it fills newOffsets. The result is newOffsets.Count - 1, which
    /// is the number of records written, since newOffsets carries one extra end entry.
    /// </summary>
    internal int AppendRecord(RecordInfo3 offsetInfo, RecordInfo3 dataInfo, FontOptions map)
    {
        ReadOffsets(offsetInfo);
        CopyRecords(dataInfo, map);
        WriteOffsets();
        return newOffsets.Count - 1;
    }

    /// <summary>
    /// The map is inverted so each position yields an old record index to read; each result is
    /// stored under the loop position i, not under the old index.
    /// </summary>
    internal Hashtable BuildRecordMap(RecordInfo3 offsetInfo, RecordInfo3 dataInfo, FontOptions map, int scale)
    {
        this.ReadOffsets(offsetInfo);

        Hashtable hashtable = new Hashtable();
        FontOptions inverted = Invert(map);

        for (int i = 0; i < inverted.adra(); i++)
        {
            ScaleContext context = new ScaleContext(scale);
            int num = (int)inverted.adrh(i);
            this.ReadEntry(num, dataInfo, context);

            hashtable[i] = context;
        }
        return hashtable;
    }

    void ReadEntry(int index, RecordInfo3 info, ScaleContext context)
    {
        // Records are only readable below offsets.Length; an index taken from a compound record
        // that falls outside throws.
        if (index < 0 || index >= offsets.Length)
            throw new ApplicationException();
        source.akmi().Position = info.whw + offsets[index];
        // The leading short is only peeked: the stream steps back two bytes so ReadCompound and
        // ReadSimple both start at the record's first byte. A negative value marks a compound
        // record.
        short contourCount = source.akml();
        source.akmi().Position -= 2;
        if (contourCount < 0)
        {
            if (activeEntries.ContainsKey(index))
                throw new ApplicationException();
            activeEntries.Add(index, null);
            try
            {
                ReadCompound(context, info);
            }
            finally
            {
                // The finally removes the index even when a nested read throws, so the same
                // serializer can read this record again later.
                activeEntries.Remove(index);
            }
        }
        else
        {
            ReadSimple(context);
        }
    }

    void ReadCompound(ScaleContext context, RecordInfo3 info)
    {
        // Skips the leading count and the four following shorts before the first component.
        source.akml();
        source.akml();
        source.akml();
        source.akml();
        source.akml();

        RecordFlags flags;
        do
        {
            flags = (RecordFlags)source.akmm();
            int index = source.akmm();

            // With this bit set the two arguments are read with akmm, otherwise with akmn;
            // ArgumentSize mirrors the same choice when copying.
            if ((flags & RecordFlags.HasNarrowValue) != 0)
            {
                source.akmm();
                source.akmm();
            }
            else
            {
                source.akmn();
                source.akmn();
            }

            // Only one of these three branches applies, in this order, giving one, two or four
            // transform values. The reads just advance the stream past them.
            if ((flags & RecordFlags.HasArray) != 0)
            {
                ReadFixed();
            }
            else if ((flags & RecordFlags.HasSubRecord) != 0)
            {
                ReadFixed();
                ReadFixed();
            }
            else if ((flags & RecordFlags.HasCount) != 0)
            {
                ReadFixed();
                ReadFixed();
                ReadFixed();
                ReadFixed();
            }

            // The recursive read moves the shared stream to another record, so the position is
            // saved and restored to continue with the next component.
            long position = source.akmi().Position;
            ReadEntry(index, info, context);
            source.akmi().Position = position;
        }
        while ((flags & RecordFlags.HasReference) != 0);

        // The flags tested here are those of the last component, which is where the trailing
        // length and its bytes follow.
        if ((flags & RecordFlags.HasLength) != 0)
        {
            int length = source.akmm();
            source.akml(length);
        }
    }

    float ReadFixed()
    {
        short value = source.akml();
        // The top two bits are the signed whole part and the low 14 bits the fraction. For example
        // 16384 gives 1 + 0 = 1.0, -16384 gives -1 + 0 = -1.0, and 8192 gives 0 + 8192/16383,
        // about 0.5.
        int whole = value >> 14;
        float fraction = (float)(value & 16383) / 16383f;
        return whole + fraction;
    }
    void ReadSimple(ScaleContext context)
    {
        int contourCount = source.akml();
        source.akml();
        source.akml();
        source.akml();
        source.akml();
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = source.akmm();
        }
        int pointCount = 0;
        for (int j = 0; j < endPoints.Length; j++)
        {
            // For end points 3 then 7 this gives 1+3 = 4, then 1+7 = 8 points.
            pointCount = 1 + (pointCount < endPoints[j] ? endPoints[j] : pointCount);
        }
        int instructionLength = source.akmm();
        source.akml(instructionLength);
        byte[] pointFlags = new byte[pointCount];
        int index = 0;
        while (index < pointCount)
        {
            byte flag = source.akmn();
            pointFlags[index] = flag;
            bool[] flagArray = BitFlagsReader.aoth(pointFlags[index]);
            // Element 3 means the next byte is a repeat count: the same flag is copied into that
            // many following slots. A flag with repeat 2 at index 0 fills slots 0, 1 and 2,
            // leaving index at 3; a count that would run past pointCount throws.
            if (flagArray[3])
            {
                int repeat = source.akmn();
                if (index + repeat >= pointCount)
                    throw new ApplicationException();
                for (int m = 0; m < repeat; m++)
                {
                    index++;
                    pointFlags[index] = flag;
                }
            }
            index++;
        }
        int[] xValues = new int[pointCount];
        for (int n = 0; n < pointCount; n++)
        {
            bool[] flagArray3 = BitFlagsReader.aoth(pointFlags[n]);
            // Element 1 selects a one-byte value whose sign comes from element 4 (set means
            // positive). Without element 1, element 4 keeps the array's initial zero, otherwise a
            // short is read. Each stored value is what was read for that point alone.
            if (flagArray3[1])
            {
                xValues[n] = source.akmn() * (flagArray3[4] ? 1 : -1);
            }
            else
            {
                xValues[n] = flagArray3[4] ? xValues[n] : source.akml();
            }
        }
        int[] yValues = new int[pointCount];
        for (int k = 0; k < pointCount; k++)
        {
            bool[] flagArray4 = BitFlagsReader.aoth(pointFlags[k]);
            if (flagArray4[2])
            {
                yValues[k] = source.akmn() * (flagArray4[5] ? 1 : -1);
            }
            else
            {
                yValues[k] = flagArray4[5] ? yValues[k] : source.akml();
            }
        }
        int contour = 0;
        for (int p = 0; p < pointCount; p++)
        {
            bool[] flagArray5 = BitFlagsReader.aoth(pointFlags[p]);
            // A point whose index equals the current contour's end point closes that contour,
            // which is passed to attj together with the values and flag element 0.
            bool isEnd = endPoints[contour] == p;
            if (isEnd)
            {
                contour++;
            }
            context.Scale().attj(xValues[p], yValues[p], flagArray5[0], isEnd);
        }
    }

    /// <summary>
    /// Swaps each entry's key and value, so a map of old to new index becomes new to old.
    /// </summary>
    static FontOptions Invert(FontOptions map)
    {
        FontOptions inverted = new FontOptions();
        for (int i = 0; i < map.adra(); i++)
        {
            int num2 = map.adri(i);
            int key = (int)map.adrh(i);
            inverted.adra(key, num2);
        }
        return inverted;
    }

    void ReadOffsets(RecordInfo3 info)
    {
        source.akmi().Position = info.whw;
        if (!shortOffsets)
        {
            // Long offsets are four bytes each, so whx/4 entries are read as they are.
            int num3 = info.whx / 4;
            offsets = new int[num3];
            for (int j = 0; j < num3; j++)
            {
                offsets[j] = source.akmj();
            }
        }
        else
        {
            // Short offsets are two bytes each and hold half the offset: whx = 10 gives 5 entries,
            // and a stored 50 becomes offset 100.
            int num = info.whx / 2;
            offsets = new int[num];
            for (int i = 0; i < num; i++)
            {
                offsets[i] = source.akmm() * 2;
            }
        }
    }

    void WriteOffsets()
    {
        outputBuffer = new MemoryStream();
        IRecordWriter writer = new IRecordWriter(outputBuffer);
        if (!shortOffsets)
        {
            for (int j = 0; j < newOffsets.Count; j++)
            {
                writer.akmf((int)newOffsets[j]);
            }
        }
        else
        {
            for (int i = 0; i < newOffsets.Count; i++)
            {
                // The reverse of ReadOffsets: offset 100 is written as 50.
                writer.akmg((ushort)((int)newOffsets[i] / 2));
            }
        }
        writer.akmg();
    }

    void CopyRecords(RecordInfo3 info, FontOptions map)
    {
        table = new FontOptions();
        for (int j = 0; j < map.adra(); j++)
        {
            int oldIndex = map.adri(j);
            int newIndex = (int)map.adrh(j);
            // A new index already present in table is not added again, so only the first old index
            // seen for it is kept.
            if (!table.adrg(newIndex))
            {
                table.adra(newIndex, oldIndex);
            }
        }
        newOffsets = new ArrayList();
        dataBuffer = new MemoryStream();
        IRecordWriter writer = new IRecordWriter(dataBuffer);
        auxBuffer = new MemoryStream();
        IRecordWriter auxWriter = new IRecordWriter(auxBuffer);
        for (int k = 0; k < table.adra(); k++)
        {
            int index = (int)table.adrh(k);
            // The last offset only marks the end of the final record, so an index without a
            // following offset has no length and is skipped without an offset entry.
            if (index >= offsets.Length - 1)
            {
                continue;
            }

            // Each copied record gets its start position even when its length is zero, so empty
            // records share the next record's start.
            newOffsets.Add((int)writer.akmf().Position);
            source.akmi().Position = info.whw + offsets[index];
            int length = offsets[index + 1] - offsets[index];
            int remaining = length;
            short contourCount = source.akml();

            if (length > 0)
            {
                // A positive count means a plain record, copied byte for byte after stepping back
                // over the two-byte count. A count of zero or below takes the component path,
                // which rewrites each component index.
                if (contourCount > 0)
                {
                    source.akmi().Position -= 2;
                    byte[] buffer = source.akml(length);
                    writer.akmg(buffer, 0, buffer.Length);
                }
                else
                {
                    writer.akmg((int)contourCount);
                    byte[] bounds = source.akml(8);
                    writer.akmg(bounds, 0, bounds.Length);
                    remaining -= bounds.Length;

                    RecordFlags flags;
                    do
                    {
                        flags = (RecordFlags)source.akmm();
                        writer.akmg((ushort)flags);
                        remaining -= 2;
                        int oldComponent = source.akmm();
                        object mapped = map.adrb(oldComponent);
                        int newComponent;
                        // A component not yet in map gets the key at table's last position plus
                        // one, and is added to both maps. Because the loop bound table.adra() is
                        // read on every pass, records added here are copied by later passes of the
                        // same loop.
                        if (mapped == null)
                        {
                            int lastKey = table.adri(table.adra() - 1);
                            newComponent = lastKey + 1;
                            map.adra(oldComponent, newComponent);
                            table.adra(newComponent, oldComponent);
                        }
                        else
                        {
                            newComponent = (int)mapped;
                        }
                        // Arguments are read before the new index is written so the output keeps
                        // the flags, index, arguments order of the source.
                        byte[] arguments = source.akml(ArgumentSize(flags));
                        writer.akmg((ushort)newComponent);
                        remaining -= 2;
                        writer.akmg(arguments, 0, arguments.Length);
                        remaining -= arguments.Length;
                    }
                    while ((flags & RecordFlags.HasReference) != 0);

                    if ((flags & RecordFlags.HasLength) != 0)
                    {
                        int instructionLength = source.akmm();
                        byte[] instructions = source.akml(instructionLength);
                        writer.akmg((ushort)instructionLength);
                        remaining -= 2;
                        writer.akmg(instructions, 0, instructions.Length);
                        remaining -= instructions.Length;
                    }

                    // Any bytes of the source record still not accounted for are skipped in the
                    // source and written as zeros from a 20-byte buffer, so the copy keeps the
                    // original length.
                    if (remaining > 0)
                    {
                        source.akml(remaining);
                        writer.akmg(new byte[20], 0, remaining);
                    }
                }
            }

            // Every copied record, empty or not, also writes its entry from header into auxBuffer,
            // keeping auxBuffer in step with newOffsets.
            ColumnFormat format = header.attt(index);
            format.wib(auxWriter);
        }

        writer.akmg();
        // The end offset is rounded up to a multiple of four: position 1234 gives 1237 & -4 =
        // 1236, and the next line pads 1236 - 1234 = 2 zero bytes so the data really ends there.
        newOffsets.Add(((int)writer.akmf().Position + 3) & -4);
        writer.akmg(new byte[4], 0, (((int)writer.akmf().Position + 3) & -4) - (int)writer.akmf().Position);
        auxWriter.akmg();
    }

    /// <summary>
    /// Byte count of one component's arguments and transform values, matching what ReadCompound
    /// reads. Flags 1 and 64 give 4 + 4 = 8 bytes; flag 8 alone gives 2 + 2 = 4.
    /// </summary>
    static int ArgumentSize(RecordFlags flags)
    {
        int size = (flags & RecordFlags.HasNarrowValue) != 0 ? 4 : 2;
        if ((flags & RecordFlags.HasArray) != 0)
        {
            size += 2;
        }
        else if ((flags & RecordFlags.HasSubRecord) != 0)
        {
            size += 4;
        }
        else if ((flags & RecordFlags.HasCount) != 0)
        {
            size += 8;
        }
        return size;
    }

    /// <summary>
    /// Bits of the per-component flags word. HasReference means another component follows, and
    /// HasLength means a length and that many bytes follow the last component.
    /// </summary>
    [Flags]
    private enum RecordFlags : int
    {
        HasNarrowValue = 1,
        HasWideValue = 2,
        HasBlock = 4,
        HasArray = 8,
        HasFlagSet = 16,
        HasReference = 32,
        HasSubRecord = 64,
        HasCount = 128,
        HasLength = 256,
        HasExtension = 512,
    }
}

internal partial class PathConverter
{
    public PathConverter()
    {
    }

    /// <summary>
    /// Each subpath's points go through mapper.jxg, and each run of same-type points becomes one
    /// Bezier segment per curve or one polyline segment. A first empty figure is created and added
    /// up front, and later figures are added to the container as they are started.
    /// </summary>
    internal static PathContainer ConvertPath(GraphicsPath path, CoordinateMapper mapper)
    {
        PathContainer container;
        int start, end, typeStart, typeEnd;
        bool closed;
        byte type;
        PathFigure figure;
        GraphicsPathIterator iterator;

        container = new PathContainer();
        figure = new PathFigure();
        figure.__n454f63ac30c8322997ef025e(false);
        ((ElementCollection)container).__n454f63ac30c8322997ef025e((Drawable)figure);
        iterator = new GraphicsPathIterator(path);
        while (iterator.NextSubpath(out start, out end, out closed) > 0)
        {
            // A new figure is only started when the current one returns true from this check, so
            // several subpaths can end up in one figure.
            if (figure.__n1253e9373e781b7500266caa())
            {
                figure = new PathFigure();
                figure.__n454f63ac30c8322997ef025e(false);
                ((ElementCollection)container).__n454f63ac30c8322997ef025e((Drawable)figure);
            }
            while (iterator.NextPathType(out type, out typeStart, out typeEnd) > 0)
            {
                // A figure with no elements yet gets its start point from the first point of the
                // current subpath.
                if (((ElementCollection)figure).__n2ac878b0e2180616993b4b6a() == null || ((ElementCollection)figure).__n2ac878b0e2180616993b4b6a().Count == 0)
                    figure.__n454f63ac30c8322997ef025e(new PointF(mapper.jxg(path.PathPoints[start].X), mapper.jxg(path.PathPoints[start].Y)));

                switch (type)
                {
                    // Type 3 is the GDI+ Bezier point type. A run whose first point is shared with
                    // the previous point holds 3k+1 points, so the index difference must divide by
                    // three; for typeStart 0 and typeEnd 6 the curves use points 0 to 3 and 3 to
                    // 6.
                    case 3:
                        {
                            if ((typeEnd - typeStart) % 3 != 0)
                                throw new ApplicationException();

                            int index = typeStart;
                            while (index < typeEnd)
                            {
                                SegmentHolder holder = new SegmentHolder();
                                BezierSegment bezier = new BezierSegment();
                                bezier.__ne7f6c011776e8db7cd330b54(new PointF(mapper.jxg(path.PathPoints[index].X), mapper.jxg(path.PathPoints[index].Y)));
                                bezier.__nef2d127de37b942baad06145(new PointF(mapper.jxg(path.PathPoints[index + 1].X), mapper.jxg(path.PathPoints[index + 1].Y)));
                                bezier.__n4b227777d4dd1fc61c6f884f(new PointF(mapper.jxg(path.PathPoints[index + 2].X), mapper.jxg(path.PathPoints[index + 2].Y)));
                                bezier.__n7902699be42c8a8e46fbbb45(new PointF(mapper.jxg(path.PathPoints[index + 3].X), mapper.jxg(path.PathPoints[index + 3].Y)));
                                holder.__n454f63ac30c8322997ef025e(bezier);
                                ((ElementCollection)figure).__n454f63ac30c8322997ef025e((Drawable)holder);
                                index += 3;
                            }
                        }
                        break;
                    case 1:
                        {
                            // The run is inclusive, so typeStart 2 to typeEnd 4 is three points,
                            // flattened into six floats as x, y pairs.
                            float[] pointArray = new float[(typeEnd - typeStart + 1) * 2];
                            int pointIndex = 0;
                            int index = typeStart;
                            while (index <= typeEnd)
                            {
                                pointArray[pointIndex++] = mapper.jxg(path.PathPoints[index].X);
                                pointArray[pointIndex++] = mapper.jxg(path.PathPoints[index].Y);
                                index++;
                            }
                            PolyLineSegment polyLine = new PolyLineSegment(pointArray);
                            ((ElementCollection)figure).__n454f63ac30c8322997ef025e((Drawable)polyLine);
                        }
                        break;
                    default:
                        throw new NotImplementedException("RLCI7t5o5yq9xR33u38nPV8gHF6gIhuN9IjHWSoomkKHx6koqagU9rDP2lJtcmJn" + type.ToString());
                }

                // A closed subpath marks the current figure closed after each of its runs.
                if (closed)
                {
                    figure.__n454f63ac30c8322997ef025e(true);
                }
            }
        }
        return container;
    }
}
