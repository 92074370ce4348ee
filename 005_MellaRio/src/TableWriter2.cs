/*
 * Reads a table of record offsets and the record data it points into through a BinaryDataReader.
 * From these it either builds a reduced copy of the records or decodes records into point lists.
 * AddRecord runs ReadOffsets, CopyRecords and WriteOffsets in that order: the copy fills
 * recordStream and auxStream and collects newOffsets, and WriteOffsets then encodes those into
 * primaryStream. BuildEntries instead decodes each mapped record into a RecordEntry2, following
 * records with a negative count into the records they name. Both paths share the offsets array
 * from the last ReadOffsets call and the reader's position.
 */
using System;
using System.Collections;
using System.IO;


internal class TableWriter2
{
    private BinaryDataReader reader;
    /// <summary>
    /// Selects the offset encoding for both reading and writing: 16-bit values holding half the
    /// byte offset, or 32-bit byte offsets.
    /// </summary>
    private bool useShortOffsets;
    private SheetContext2 context;
    internal IndexedList lookupTable;
    /// <summary>
    /// Offsets from the data start, as set by ReadOffsets; record i spans offsets[i] up to
    /// offsets[i + 1].
    /// </summary>
    private int[] offsets;
    
    /// <summary>
    /// Start position of each copied record in recordStream, followed by one last entry for the
    /// padded end.
    /// </summary>
    private ArrayList newOffsets;
    private MemoryStream primaryStream;
    private MemoryStream recordStream;
    private MemoryStream auxStream;
    /// <summary>
    /// Record indexes that ReadEntry is currently decoding, so a record that reaches itself through
    /// its own references returns at once instead of recursing without end.
    /// </summary>
    private Hashtable activeEntries = new Hashtable();
    
    /// <summary>
    /// This class tests only Flag1 (wide arguments), Flag4, Flag7 and Flag8 (one, two or four scale
    /// values), Flag6 (another component follows) and Flag9 (trailing byte block).
    /// </summary>
    [Flags]
    private enum RecordFlags
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag3 = 4,
        Flag4 = 8,
        Flag5 = 0x10,
        Flag6 = 0x20,
        Flag7 = 0x40,
        Flag8 = 0x80,
        Flag9 = 0x100,
        Flag10 = 0x200
    }
    
    /// <summary>
    /// Null until AddRecord has reached WriteOffsets.
    /// </summary>
    internal MemoryStream PrimaryStream()
    {
        // return field
        return this.primaryStream;
    }
    
    /// <summary>
    /// Null until AddRecord has run CopyRecords.
    /// </summary>
    internal MemoryStream RecordStream()
    {
        // return field
        return this.recordStream;
    }
    
    internal MemoryStream AuxStream()
    {
        // return field
        return this.auxStream;
    }
    
    internal TableWriter2(BinaryDataReader dataReader, bool shortOffsets, SheetContext2 sheetContext)
    {
        // initialize fields
        this.reader = dataReader;
        this.useShortOffsets = shortOffsets;
        this.context = sheetContext;
    }
    
    /// <summary>
    /// Returns the number of copied records: newOffsets holds one start per record plus the end
    /// entry, so three records give Count 4 and a result of 3.
    /// </summary>
    internal int AddRecord(RecordInfo offsetInfo, RecordInfo dataInfo, IndexedList indexMap)
    {
        this.ReadOffsets(offsetInfo);
        this.CopyRecords(dataInfo, indexMap);
        this.WriteOffsets();
        return this.newOffsets.Count - 1;
    }
    
    /// <summary>
    /// The result is keyed by position i in the copied map, not by record index; an index that is
    /// out of range leaves its entry with no points.
    /// </summary>
    internal Hashtable BuildEntries(RecordInfo offsetInfo, RecordInfo dataInfo, IndexedList indexMap, int entryType)
    {
        this.ReadOffsets(offsetInfo);
        Hashtable hashtable = new Hashtable();
        IndexedList table = CopyTable(indexMap);
        for (int i = 0; i < table.adrq(); i++)
        {
            RecordEntry2 entry = new RecordEntry2(entryType);
            int index = (int) table.adrx(i);
            this.ReadEntry(index, dataInfo, entry);
            hashtable[i] = entry;
        }
        return hashtable;
    }
    
    private void ReadEntry(int index, RecordInfo dataInfo, RecordEntry2 entry)
    {
        if (index < 0 || index >= this.offsets.Length || this.activeEntries.ContainsKey(index))
        {
            return;
        }
        this.activeEntries[index] = true;
        try
        {
            // The stored offset is relative to dataInfo.wil, the same base that ReadOffsets reads
            // the table from.
            this.reader.akmy().Position = dataInfo.wil + (long) this.offsets[index];
            
            int contourCount = (int) this.reader.aknb();
            // Stepping back two bytes lets the simple or composite reader read the count again as
            // part of its own header.
            this.reader.akmy().Position -= 2L;
            if (contourCount < 0)
            {
                this.ReadCompositeEntry(entry, dataInfo);
                return;
            }
            this.ReadSimpleEntry(entry);
        }
        finally
        {
            this.activeEntries.Remove(index);
        }
    }

    private void ReadCompositeEntry(RecordEntry2 entry, RecordInfo dataInfo)
    {
        // These five reads skip the count and the four 16-bit values that follow it.
        this.reader.aknb();
        this.reader.aknb();
        this.reader.aknb();
        this.reader.aknb();
        this.reader.aknb();
        RecordFlags flags;
        do
        {
            flags = (RecordFlags) this.reader.aknc();
            int index = this.reader.aknc();
            // The two placement arguments take two 16-bit reads when Flag1 is set and two single
            // bytes when it is not; GetComponentDataSize gives the same sizes.
            if ((flags & RecordFlags.Flag1) != 0)
            {
                this.reader.aknc();
                this.reader.aknc();
            }
            else
            {
                this.reader.aknd();
                this.reader.aknd();
            }
            // The scale values are read only to move past them; they are not applied to the
            // points.
            if ((flags & RecordFlags.Flag4) != 0)
            {
                this.ReadScaledValue();
            }
            else if ((flags & RecordFlags.Flag7) != 0)
            {
                this.ReadScaledValue();
                this.ReadScaledValue();
            }
            else if ((flags & RecordFlags.Flag8) != 0)
            {
                this.ReadScaledValue();
                this.ReadScaledValue();
                this.ReadScaledValue();
                this.ReadScaledValue();
            }
            // The referenced record adds its points to this same entry, and restoring the position
            // afterwards lets the loop read the next component of this record.
            long position = this.reader.akmy().Position;
            this.ReadEntry(index, dataInfo, entry);
            this.reader.akmy().Position = position;
        }
        while ((flags & RecordFlags.Flag6) != 0);
        if ((flags & RecordFlags.Flag9) != 0)
        {
            int length = this.reader.aknc();
            this.reader.aknb(length);
        }
    }
    
    /// <summary>
    /// Value in 2.14 form, where the top two bits are the signed whole part and the low 14 bits are
    /// divided by 16383: 0x4000 gives 1.0, -16384 gives -1.0, and 0x2000 gives about 0.50003.
    /// </summary>
    private float ReadScaledValue()
    {
        short value = this.reader.aknb();
        int integerPart = value >> 14;
        float fraction = (value & 0x3fff) / 16383f;
        return integerPart + fraction;
    }
    
    private void ReadSimpleEntry(RecordEntry2 entry)
    {
        int contourCount = (int) this.reader.aknb();
        this.reader.aknb();
        this.reader.aknb();
        this.reader.aknb();
        this.reader.aknb();
        // Each value is the index of the last point in one contour.
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = (int) this.reader.aknc();
        }
        int pointCount = 0;
        for (int j = 0; j < endPoints.Length; j++)
        {
            // For ascending end points {3, 7}, the count goes 0 to 4 to 8, which is the last end
            // point plus one.
            pointCount = 1 + ((pointCount < endPoints[j]) ? endPoints[j] : pointCount);
        }
        // This block of bytes is skipped and not kept.
        int instructionLength = (int) this.reader.aknc();
        this.reader.aknb(instructionLength);
        byte[] pointFlags = new byte[pointCount];
        int flagIndex = 0;
        while (flagIndex < pointCount)
        {
            byte flag = this.reader.aknd();
            pointFlags[flagIndex] = flag;
            bool[] bits = BitFlagsHelper.aotx(pointFlags[flagIndex]);
            // When this bit is set, the next byte repeats the same flag into that many following
            // slots, and the copy is capped at pointCount.
            if (bits[3])
            {
                int repeatCount = this.reader.aknd();
                for (int k = 0; k < repeatCount && flagIndex + 1 < pointCount; k++)
                {
                    flagIndex++;
                    pointFlags[flagIndex] = flag;
                }
            }
            flagIndex++;
        }
        int[] xValues = new int[pointCount];
        for (int m = 0; m < pointCount; m++)
        {
            bool[] bits = BitFlagsHelper.aotx(pointFlags[m]);
            // Short form: a single byte that is positive when bits[4] is set, so a byte of 5 with
            // bits[4] clear gives -5.
            if (bits[1])
            {
                xValues[m] = (int) this.reader.aknd() * (bits[4] ? 1 : -1);
            }
            else
            {
                // When bits[4] is set in long form, no bytes are read and the slot keeps the
                // array's zero.
                xValues[m] = bits[4] ? xValues[m] : ((int) this.reader.aknb());
            }
        }
        int[] yValues = new int[pointCount];
        for (int n = 0; n < pointCount; n++)
        {
            bool[] bits = BitFlagsHelper.aotx(pointFlags[n]);
            if (bits[2])
            {
                yValues[n] = (int) this.reader.aknd() * (bits[5] ? 1 : -1);
            }
            else
            {
                yValues[n] = bits[5] ? yValues[n] : ((int) this.reader.aknb());
            }
        }
        int contourIndex = 0;
        for (int p = 0; p < pointCount; p++)
        {
            bool[] bits = BitFlagsHelper.aotx(pointFlags[p]);
            // The contour index only moves forward, so end points are matched in order as p passes
            // each one.
            bool isEndPoint = contourIndex < endPoints.Length && endPoints[contourIndex] == p;
            if (isEndPoint)
            {
                contourIndex++;
            }
            entry.lwm().atua(xValues[p], yValues[p], bits[0], isEndPoint);
        }
    }
    
    /// <summary>
    /// Builds a copy whose pairs are added as (adrx(i), adry(i)).
    /// </summary>
    private static IndexedList CopyTable(IndexedList source)
    {
        IndexedList table = new IndexedList();
        for (int i = 0; i < source.adrq(); i++)
        {
            int value = (int) source.adry(i);
            int key = (int) source.adrx(i);
            table.adrq(key, (int) value);
        }
        return table;
    }
    
    private void ReadOffsets(RecordInfo offsetInfo)
    {
        this.reader.akmy().Position = (long) offsetInfo.wil;
        if (useShortOffsets)
        {
			// wim counts bytes, so 10 bytes give 5 entries, and a stored 12 becomes offset 24.
			Int32 shortCount = offsetInfo.wim / 2;
			offsets = new Int32[shortCount];
			Int32 shortIndex = 0;
			while (shortIndex < shortCount)
			{
				offsets[shortIndex] = reader.aknc() * 2;
				shortIndex++;
			}
        }
        else
        {
			int longCount = offsetInfo.wim / 4;
			offsets = new int[longCount];
			int longIndex = 0;
			while (longIndex < longCount)
			{
				offsets[longIndex] = (int)reader.akmz();
				longIndex++;
			}
        }

    }
    
    private void WriteOffsets()
    {
        this.primaryStream = new MemoryStream();
        PrimitiveWriter writer = new PrimitiveWriter(this.primaryStream);
        if (this.useShortOffsets)
        {
            for (int i = 0; i < this.newOffsets.Count; i++)
            {
                // This reverses the doubling done in ReadOffsets, so offset 40 is written as 20.
                writer.WriteUInt16((ushort) ((int) this.newOffsets[i] / 2));
            }
        }
        else
        {
            for (int j = 0; j < this.newOffsets.Count; j++)
            {
                writer.WriteInt32((int) this.newOffsets[j]);
            }
        }
        writer.Flush();
    }
    
    private void CopyRecords(RecordInfo dataInfo, IndexedList indexMap)
    {
        this.lookupTable = new IndexedList();
        for (int i = 0; i < indexMap.adrq(); i++)
        {
            int value = indexMap.adry(i);
            int key = (int) indexMap.adrx(i);
            // When indexMap has duplicate pairs, only the first pair for a given key is kept.
            if (!this.lookupTable.adrw(key))
            {
                this.lookupTable.adrq(key, value);
            }
        }
        this.newOffsets = new ArrayList();
        this.recordStream = new MemoryStream();
        PrimitiveWriter writer = new PrimitiveWriter(this.recordStream);
        this.auxStream = new MemoryStream();
        PrimitiveWriter auxWriter = new PrimitiveWriter(this.auxStream);
        for (int j = 0; j < this.lookupTable.adrq(); j++)
        {
            int index = (int) this.lookupTable.adrx(j);
            // The record's length comes from the next offset, so the last table entry cannot
            // itself be copied.
            if (index >= this.offsets.Length - 1)
            {
                continue;
            }
            this.newOffsets.Add((int) writer.Output().Position);
            this.reader.akmy().Position = (long) (dataInfo.wil + this.offsets[index]);
            int length = this.offsets[index + 1] - this.offsets[index];
            int remaining = length;
            short contourCount = this.reader.aknb();
            if (length > 0)
            {
                // A positive count is copied byte for byte; a zero or negative count is rewritten
                // field by field so that component indexes can be changed.
                if (contourCount > 0)
                {
                    this.reader.akmy().Position -= 2L;
                    byte[] data = this.reader.aknb(length);
                    writer.WriteBytes(data, 0, data.Length);
                }
                else
                {
                    writer.WriteInt16((int) contourCount);
                    byte[] header = this.reader.aknb(8);
                    writer.WriteBytes(header, 0, header.Length);
                    remaining -= header.Length;
                    RecordFlags flags;
                    do
                    {
                        flags = (RecordFlags) this.reader.aknc();
                        writer.WriteUInt16((ushort) flags);
                        remaining -= 2;
                        int oldIndex = this.reader.aknc();
                        object mapped = indexMap.adrr(oldIndex);
                        int newIndex;
                        if (mapped == null)
                        {
                            // An old index not yet in the map takes the last new index plus one,
                            // so if the last is 4 and old 17 is unmapped, 17 maps to 5. The loop
                            // bound is read again on each pass, so this added entry can be copied
                            // later.
                            int lastIndex = this.lookupTable.adry(this.lookupTable.adrq() - 1);
                            newIndex = lastIndex + 1;
                            indexMap.adrq(oldIndex, newIndex);
                            this.lookupTable.adrq(newIndex, oldIndex);
                        }
                        else
                        {
                            newIndex = (int) mapped;
                        }
                        // The arguments and scale values are copied unchanged; only the index is
                        // rewritten.
                        byte[] arguments = this.reader.aknb(GetComponentDataSize(flags));
                        writer.WriteUInt16((ushort) newIndex);
                        remaining -= 2;
                        writer.WriteBytes(arguments, 0, arguments.Length);
                        remaining -= arguments.Length;
                    }
                    while ((flags & RecordFlags.Flag6) != 0);
                    if ((flags & RecordFlags.Flag9) != 0)
                    {
                        int instructionLength = this.reader.aknc();
                        byte[] instructions = this.reader.aknb(instructionLength);
                        writer.WriteUInt16((ushort) instructionLength);
                        remaining -= 2;
                        writer.WriteBytes(instructions, 0, instructions.Length);
                        remaining -= instructions.Length;
                    }
                    // Any bytes left over by this count are skipped in the source and written as
                    // zeros.
                    if (remaining > 0)
                    {
                        this.reader.aknb(remaining);
                        writer.WriteBytes(new byte[20], 0, remaining);
                    }
                }
            }
            // One entry is written to auxStream for each record copied, in the same order as the
            // records.
            CellInfo2 info = this.context.atuk(index);
            info.wiq(auxWriter);
        }
        writer.Flush();
        // The end offset is rounded up to a multiple of 4, so position 37 gives 40, and 3 zero
        // bytes are written to reach it.
        this.newOffsets.Add(((int) writer.Output().Position + 3) & -4);
        writer.WriteBytes(new byte[4], 0, (((int) writer.Output().Position + 3) & -4) - (int) writer.Output().Position);
        auxWriter.Flush();
    }
    
    /// <summary>
    /// Flag1 together with Flag4 gives 4 + 2 = 6 bytes; with no flags set the size is 2.
    /// </summary>
    private static int GetComponentDataSize(RecordFlags flags)
    {
        int size = (flags & RecordFlags.Flag1) != 0 ? 4 : 2;
        if ((flags & RecordFlags.Flag4) != 0)
        {
            size += 2;
        }
        else if ((flags & RecordFlags.Flag7) != 0)
        {
            size += 4;
        }
        else if ((flags & RecordFlags.Flag8) != 0)
        {
            size += 8;
        }
        return size;
    }
}
