/*
 * Defines the shared base for drawing records laid out with an 8-byte header: 2 bytes of version
 * and instance, 2 bytes of record type, then a 4-byte body length. A static table maps each
 * concrete record type to its default type code, which every constructor applies before any
 * parsing. Records are read either from a byte array (ParseFromBytes, which copies the body into
 * Data and calls OnDataChanged) or from a stream (ReadFromStream, which checks the header and
 * passes the stream on to WriteStream). Writing reserves the header, lets WriteBody emit the body,
 * then seeks back to fill in the header. Cloning, parent links and little-endian helper readers
 * and writers complete the type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;



using MellaRio;






[CLSCompliant(false)]

internal abstract class BiffRecordBase2 : SpreadsheetRecordBase, ICloneable
{

    
    
    
    private const ushort VersionMask = 15;
    
    
    
    /// <summary>
    /// 0xffff - 15 is 0xFFF0, the twelve bits above the four version bits.
    /// </summary>
    private const ushort InstanceMask = 0xffff - 15;
    
    
    
    private const ushort InstanceShift = 4;

    
    
    
    private const int MaximumSize = int.MaxValue;

    
    
    
    /// <summary>
    /// Raw first header word; Version and Instance both read and write it.
    /// </summary>
    protected ushort VersionAndInstance;
    
    
    
    private ushort recordType;

    
    
    
    private BiffReadContext container;
    
    
    
    private BiffRecordBase2 parent;

    
    
    
    /// <summary>
    /// Filled once by the static constructor and only read afterwards, so every instance shares the
    /// same lookup.
    /// </summary>
    private static Dictionary<System.Type, int> typeCodes;

    
    
    
    public abstract void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records);
    public abstract void WriteStream(Stream stream);
    static BiffRecordBase2()
    {
        // Dictionary.Add throws on a repeated key, so each type may appear only once in this
        // table.
        typeCodes = new Dictionary<System.Type, int>();
        
        
        
        typeCodes.Add(typeof(DrawingContainerRecord), 0xf00d);
        
        
        
        typeCodes.Add(typeof(DrawingGroupRecord), 0xf00a);
        
        
        
        typeCodes.Add(typeof(BlipStoreRecord), 0xf003);
        
        
        
        typeCodes.Add(typeof(AnchorRecord), 0xf00e);
        
        
        
        typeCodes.Add(typeof(AnchorData), 0xf010);
        
        
        
        typeCodes.Add(typeof(DrawingContainerRecord2), 0xf002);
        
        
        
        typeCodes.Add(typeof(FileBlockRecord), 0xf118);
        
        
        
        typeCodes.Add(typeof(MsoDrawingGroupRecord), 0xf008);
        
        
        
        typeCodes.Add(typeof(ShapeRecord2), 0xf000);
        
        
        
        typeCodes.Add(typeof(ShapePropertiesRecord), 0xf00b);
        
        
        
        typeCodes.Add(typeof(ClientTextboxRecord), 0xf004);
        
        
        
        typeCodes.Add(typeof(ClientDataRecord), 0xf11e);
        
        
        
        typeCodes.Add(typeof(OfficeArtBlipRecord), 0xf006);
        
        
        
        typeCodes.Add(typeof(BlipStoreEntry), 0xf007);
        
        
        
        typeCodes.Add(typeof(OfficeArtOptionsRecord), 0xf009);
        
        
        
        typeCodes.Add(typeof(BlipStoreContainerRecord), 0xf001);
        
        
        
        typeCodes.Add(typeof(ClientDataRecord2), 0xf011);
        
        
        
        typeCodes.Add(typeof(OfficeArtEndRecord), 0xffff);
        
        
        
        typeCodes.Add(typeof(OfficeArtPlaceholderRecord), 0xf00f);
        
        
        
        // MetafileBlipRecord and DeflatedBlip map to 0, so their constructed recordType stays 0
        // until SetRecordType or a parse sets it.
        typeCodes.Add(typeof(MetafileBlipRecord), 0);
        
        
        
        typeCodes.Add(typeof(DeflatedBlip), 0);
    }
    
    
    
    public BiffRecordBase2()
    {
        
        
        
        // GetType gives the runtime subclass, so the lookup finds the derived record's code, not
        // this base class's.
        System.Type type = this.GetType();
        
        
        
        // When the type is not in the table, TryGetValue sets m_iCode to 0.
        typeCodes.TryGetValue(type, out this.m_iCode);
        
        
        
        // m_iCode is an int, so only its low 16 bits are kept here.
        this.recordType = (ushort)this.m_iCode;
    }
    
    
    
    /// <summary>
    /// Chains to the parameterless constructor, so the type code is already set when the parent is
    /// stored.
    /// </summary>
    public BiffRecordBase2(BiffRecordBase2 parentRecord)
        : this()
    {
        
        
        
        this.parent = parentRecord;
    }
    
    
    
    public BiffRecordBase2(BiffRecordBase2 parentRecord, byte[] data, int offset)
        : this(parentRecord, data, offset, null)
    {
    }
    
    
    
    /// <summary>
    /// The order is type code, then parent, then container, then parsing, so ParseFromBytes and any
    /// override already see Parent and Container.
    /// </summary>
    public BiffRecordBase2(BiffRecordBase2 parentRecord, byte[] data, int offset, BiffReadContext context)
        : this(parentRecord)
    {
        
        
        
        container = context;
        
        
        
        this.ParseFromBytes(data, offset);
    }
    
    
    
    public BiffRecordBase2(BiffRecordBase2 parentRecord, Stream stream, BiffReadContext context)
        : this(parentRecord)
    {
        
        
        
        container = context;
        
        
        
        this.ReadFromStream(stream);
    }

    
    
    
    public int Version
    {
        
        
        
        get
        {
            
            
            
            // Passes mask 15, the low four bits of VersionAndInstance.
            return BiffRecordRaw.ctt(VersionAndInstance, 15);
        }
        
        
        
        set
        {
            
            
            
            BiffRecordRaw.ctt(ref VersionAndInstance, 15, (ushort)value);
        }
    }

    
    
    
    public int Instance
    {
        
        
        
        get
        {
            
            
            
            // After masking with 0xFFF0, the value is shifted right by 4 so that Instance starts
            // counting at 0.
            return BiffRecordRaw.ctt(VersionAndInstance, 0xffff - 15) >> 4;
        }
        
        
        
        set
        {
            
            
            
            // The value is shifted left by 4 before being stored, so only its low twelve bits fit
            // under the 0xFFF0 mask.
            BiffRecordRaw.ctt(ref VersionAndInstance, 0xffff - 15, (ushort)(value << 4));
        }
    }

    
    
    
    public MsoRecords RecordType
    {
        
        
        
        get
        {
            
            
            
            return (MsoRecords)recordType;
        }
    }

    
    
    
    /// <summary>
    /// This is the only public way to change the type code after construction or parsing.
    /// </summary>
    public void SetRecordType(MsoRecords value)
    {
        this.recordType = (ushort)value;
    }

    
    
    
    public BiffReadContext Container
    {
        
        
        
        get
        {
            
            
            
            return container;
        }
    }

    
    
    
    public void SetContainer(BiffReadContext value)
    {
        container = value;
    }

    
    
    
    public BiffRecordBase2 Parent
    {
        
        
        
        get
        {
            
            
            
            return parent;
        }
    }
    
    
    
    /// <summary>
    /// Returns the bytes consumed, header included; for example, a 20-byte body gives 28, so the
    /// caller can move to the next record.
    /// </summary>
    public virtual int ParseFromBytes(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }

        // There must be at least the 8 header bytes after offset.
        if (data.Length - offset - 8 < 0)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }

        VersionAndInstance = BitConverter.ToUInt16(data, offset);
        
        
        
        offset += 2;
        
        
        
        // The parsed type replaces the one taken from the table, but m_iCode keeps the table
        // value, and the length errors below report that value.
        recordType = BitConverter.ToUInt16(data, offset);
        
        
        
        offset += 2;

        // A type code of zero is rejected as a record header.
        if (recordType == 0)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        
        
        
        this.m_iLength = BitConverter.ToInt32(data, offset);
        
        
        
        offset += 4;

        // The limits MinimumRecordSize and MaximumRecordSize come from the base class; the body
        // length must fall within them.
        if (m_iLength < MinimumRecordSize)
        {
            throw new RecordDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + m_iCode.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + m_iLength + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + MaximumRecordSize);
        }

        if (m_iLength > MaximumRecordSize)
        {
            throw new RecordLengthException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + ((MsoRecords)this.m_iCode) + m_iCode + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + m_iLength + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + MaximumRecordSize);
        }

        // The declared body must fit in the bytes left after the header.
        if (data.Length - offset - this.m_iLength < 0)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        
        
        
        Data = new byte[this.m_iLength];
        
        
        
        // Data holds only the body and never the 8 header bytes.
        Array.Copy(data, offset, Data, 0, this.m_iLength);
        // This runs after Data is filled, so an override can decode the body from it.
        this.OnDataChanged();
        
        
        return this.m_iLength + 8;
    }
    
    
    
    public virtual void WriteToStream(Stream stream)
    {
        this.WriteRecord(stream, 0, null, null);
    }
    
    
    
    /// <summary>
    /// The stream must allow seeking, because the header is written after the body.
    /// </summary>
    public virtual void WriteRecord(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        
        
        
        byte[] header = new byte[8];
        
        
        
        long position = stream.Position;
        
        
        
        // Skips the 8 header bytes so that WriteBody starts where the body belongs.
        stream.Position += 8L;
        
        
        
        this.WriteBody(stream, offset, breaks, records);
        
        
        
        // The end of the body is kept so the stream can return there after the header is filled
        // in.
        long endPosition = stream.Position;
        
        
        
        stream.Position = position;
        
        
        
        int index = 0;
        
        
        
        BitConverter.GetBytes(this.VersionAndInstance).CopyTo(header, index);
        
        
        
        index += 2;
        
        
        
        BitConverter.GetBytes(this.recordType).CopyTo(header, index);
        
        
        
        index += 2;
        
        
        
        // m_iLength is read only after WriteBody has returned, so the header carries whatever
        // length the body writing left in it.
        BitConverter.GetBytes(this.m_iLength).CopyTo(header, index);
        
        
        
        index += 4;
        
        
        
        stream.Write(header, 0, index);
        
        
        
        // Leaves the stream after the body, ready for the next record.
        stream.Position = endPosition;
    }
    
    
    
    public override int GetMaximumSize()
    {
        // Same value as the MaximumSize constant.
        return int.MaxValue;
    }
    
    
    
    public override void WriteForVersion(ExcelVersion version)
    {
        MemoryStream stream = new MemoryStream();
        
        
        
        this.WriteBody(stream, 0, null, null);
    }
    
    
    
    /// <summary>
    /// Clones the record, then points the copy at the given parent; the original's parent link is
    /// not carried over.
    /// </summary>
    public BiffRecordBase2 CloneWithParent(BiffRecordBase2 parentRecord)
    {
        BiffRecordBase2 result = (BiffRecordBase2)this.InternalClone();
        
        
        
        result.parent = parentRecord;
        
        
        
        return result;
    }
    
    
    
    protected virtual object InternalClone()
    {
        BiffRecordBase2 result = (BiffRecordBase2)base.Clone();

        // A null Data is left as base.Clone returned it.
        if (Data != null)
        {
            result.Data = DeepCopyHelper.CopyByteArray(Data);
        }

        return result;
    }
    
    
    
    public override object Clone2()
    {
        return this.InternalClone();
    }
    
    
    
    public virtual void Reset()
    {
    }
    
    
    
    /// <summary>
    /// The base version always throws NotSupportedException, so derived records are expected to
    /// override this.
    /// </summary>
    public override void OnDataChanged()
    {
        int num = 17;
        throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
    }
    
    
    
    /// <summary>
    /// Reads the value as 16.16 fixed point: on little-endian platforms the low 16 bits become the
    /// signed whole part and the high 16 bits the fraction.
    /// </summary>
    public static double ToDoubleFromBits(int value)
    {
        
        
        
        byte[] bytes = BitConverter.GetBytes(value);
        
        
        
        // The whole part is signed, so the fraction is added to it; for example, whole part -1
        // with fraction 0x4000 gives -0.75.
        double result = BitConverter.ToInt16(bytes, 0);
        
        
        
        ushort fraction = BitConverter.ToUInt16(bytes, 2);
        
        
        
        double step = 0.5;
        
        
        
        ushort mask = 32768;
        
        
        
        int bit = 0;

        // Walks the fraction from its top bit, adding 0.5, 0.25 and so on for each set bit; for
        // example, 3 with fraction 0x8000 gives 3.5, which equals whole + fraction / 65536.
        while (bit < 16)
        {
            if ((mask & fraction) != 0)
            {
                result += step;
            }

            step /= 2.0;
            mask = (ushort)(mask >> 1);
            bit++;
        }

        return result;
    }
    
    
    
    /// <summary>
    /// These writers use BitConverter, so the byte order is the platform's, little-endian on common
    /// platforms, matching the readers below.
    /// </summary>
    public static void WriteInt32(Stream stream, int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        
        
        
        stream.Write(bytes, 0, bytes.Length);
    }
    
    
    
    public static void WriteUInt32(Stream stream, uint value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        
        
        
        stream.Write(bytes, 0, bytes.Length);
    }
    
    
    
    public static void WriteInt16(Stream stream, short value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        
        
        
        stream.Write(bytes, 0, bytes.Length);
    }
    
    
    
    public static void WriteUInt16(Stream stream, ushort value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        
        
        
        stream.Write(bytes, 0, bytes.Length);
    }
    
    
    
    /// <summary>
    /// The four bytes are decoded with BitConverter, the same byte order the writers use.
    /// </summary>
    public static int ReadInt32(Stream stream)
    {
        byte[] array = new byte[4];
        
        
        
        stream.Read(array, 0, 4);
        
        
        return BitConverter.ToInt32(array, 0);
    }
    
    
    
    public static uint ReadUInt32(Stream stream)
    {
        byte[] array = new byte[4];
        
        
        
        stream.Read(array, 0, 4);
        
        
        return BitConverter.ToUInt32(array, 0);
    }
    
    
    
    public static short ReadInt16(Stream stream)
    {
        byte[] array = new byte[2];
        
        
        
        stream.Read(array, 0, 2);
        
        
        return BitConverter.ToInt16(array, 0);
    }
    
    
    
    public static ushort ReadUInt16(Stream stream)
    {
        byte[] array = new byte[2];
        
        
        
        stream.Read(array, 0, 2);
        
        
        return BitConverter.ToUInt16(array, 0);
    }
    
    
    
    /// <summary>
    /// Applies the same header checks as ParseFromBytes, but against stream.Length and
    /// stream.Position, so the stream must allow seeking.
    /// </summary>
    internal void ReadFromStream(Stream stream)
    {
        int num = 6;

        if (stream == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }

        if (stream.Length - stream.Position - 8L < 0L)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }

        // The header is read in the same order as in ParseFromBytes: version and instance, then
        // type, then length.
        VersionAndInstance = ReadUInt16(stream);
        recordType = ReadUInt16(stream);

        if (recordType == 0)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }

        this.m_iLength = ReadInt32(stream);

        if (m_iLength < MinimumRecordSize)
        {
            throw new RecordDataException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + m_iCode.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + m_iLength + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + MaximumRecordSize);
        }

        if (m_iLength > MaximumRecordSize)
        {
            throw new RecordLengthException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + ((MsoRecords)this.m_iCode) + m_iCode + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + m_iLength + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + MaximumRecordSize);
        }

        // The declared body length must fit in what remains of the stream after the header.
        if (stream.Length - stream.Position - (long)this.m_iLength < 0L)
        {
            throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }

        // The stream is positioned at the start of the body when it is handed on.
        this.WriteStream(stream);
    }
}
