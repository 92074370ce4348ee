/*
 * Serves as the abstract base for drawing records that carry an 8-byte header: a 16-bit word
 * packing version and instance, a 16-bit record type and a 32-bit body length. The static
 * constructor fills a table mapping concrete record types to codes, and each new instance looks up
 * its own runtime type there to set m_iCode and its starting record type. Parsing from a byte
 * array or a stream reads and checks the header, then either copies the body into egv and calls ᜂ
 * or leaves the stream at the body for ParseData. Serialize reserves the header, lets
 * SerializeData write the body and then fills the header in. Static helpers read and write
 * integers and convert 16.16 fixed-point values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal abstract class MsoBase : BiffRecord, ICloneable
{
    #region Consts

    /// <summary>
    /// VersionMask covers the low 4 bits of m_usVersionAndInstance and InstanceMask the upper 12;
    /// InstanceShift moves instance values between those bits and a plain number.
    /// </summary>
    private const ushort VersionMask = 0x0F;
    private const ushort InstanceMask = 0xFFF0;
    private const ushort InstanceShift = 4;
    private const int MaxRecordLength = 0x7FFFFFFF;

    #endregion
    #region Fields

    /// <summary>
    /// Version and instance of the record
    /// </summary>
    protected ushort m_usVersionAndInstance;

    /// <summary>
    /// Record type
    /// </summary>
    private ushort m_usRecordType;

    /// <summary>
    /// Flags
    /// </summary>
    private ai m_propertyFlags;

    /// <summary>
    /// Shared by all instances and filled only in the static constructor; any type absent from it
    /// gets code 0.
    /// </summary>
    private static Dictionary<Type, int> s_recordCodes;
    #endregion

    /// <summary>
    /// Writes the record body at the stream's current position; Serialize calls it after skipping
    /// the 8 header bytes.
    /// </summary>
    public abstract void SerializeData(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records);
    /// <summary>
    /// Reads the body; Parse(Stream) calls it with the stream just past a header whose length has
    /// been checked against the bytes left.
    /// </summary>
    public abstract void ParseData(Stream stream);

    #region .ctor

    /// <summary>
    /// Two types are registered with code 0, the same value TryGetValue yields for unregistered
    /// types. Adding one type twice would make Dictionary.Add throw ArgumentException during type
    /// initialization.
    /// </summary>
    static MsoBase()
    {
        s_recordCodes = new Dictionary<Type, int>();
        s_recordCodes.Add(typeof(aec), 0xF00D);
        s_recordCodes.Add(typeof(bb), 0xF00A);
        s_recordCodes.Add(typeof(aiy), 0xF003);
        s_recordCodes.Add(typeof(bih), 0xF00E);
        s_recordCodes.Add(typeof(azs), 0xF010);
        s_recordCodes.Add(typeof(awk), 0xF002);
        s_recordCodes.Add(typeof(sprⳔ), 0xF118);
        s_recordCodes.Add(typeof(sprⲥ), 0xF008);
        s_recordCodes.Add(typeof(aeb), 0xF000);
        s_recordCodes.Add(typeof(adz), 0xF00B);
        s_recordCodes.Add(typeof(zo), 0xF004);
        s_recordCodes.Add(typeof(bmd), 0xF11E);
        s_recordCodes.Add(typeof(uv), 0xF006);
        s_recordCodes.Add(typeof(sprᝎ), 0xF007);
        s_recordCodes.Add(typeof(sprᵞ), 0xF009);
        s_recordCodes.Add(typeof(sprṩ), 0xF001);
        s_recordCodes.Add(typeof(big), 0xF011);
        s_recordCodes.Add(typeof(beb), 0xFFFF);
        s_recordCodes.Add(typeof(bme), 0xF00F);
        s_recordCodes.Add(typeof(bec), 0);
        s_recordCodes.Add(typeof(sprᢀ), 0);

    }
    /// <summary>
    /// For a type not in the table, TryGetValue sets m_iCode to 0, so m_usRecordType also starts at
    /// 0.
    /// </summary>
    public MsoBase()
    {
        Type recordType = GetType();
        s_recordCodes.TryGetValue(recordType, out m_iCode);
        m_usRecordType = (ushort)m_iCode;
    }

    public MsoBase(MsoBase parent):this()
    {m_parentRecord= parent;
    }

    public MsoBase(MsoBase parent, byte[] data, int offset)
        : this(parent, data, offset, null)
    {
      
    }
    /// <summary>
    /// Flags are stored before Parse runs, and Parse runs inside this base constructor, so a
    /// derived override sees the flags but nothing that a derived constructor body sets afterwards.
    /// </summary>
    public MsoBase(MsoBase parent, byte[] data, int offset,ai flags)
        : this(parent)
    {
        m_propertyFlags = flags;
        this.Parse(data, offset);
    }
    /// <summary>
    /// Same order as the byte-array constructor: flags first, then the stream is parsed from its
    /// current position.
    /// </summary>
    public MsoBase(MsoBase parent, Stream stream,ai flags)
        : this(parent)
    {
        m_propertyFlags = flags;
        Parse(stream);
    }
    #endregion

    #region Properties
    
    #region Version

    public int Version
    {
        get
        {
            return BiffRecordRaw.ᜀ(m_usVersionAndInstance, VersionMask);
        }
        set
        {
            BiffRecordRaw.ᜀ(ref m_usVersionAndInstance, VersionMask, (ushort)value);
        }
    }
    #endregion

    #region Instance

    /// <summary>
    /// The value read under InstanceMask is shifted right by 4, and the setter shifts left by 4
    /// before storing; for example, setting 18 passes 18 &lt;&lt; 4 = 0x120 to be kept under
    /// InstanceMask.
    /// </summary>
    public int Instance
    {
        get
        {
            return BiffRecordRaw.ᜀ(m_usVersionAndInstance, InstanceMask) >> InstanceShift;
        }
        set
        {
            BiffRecordRaw.ᜀ(ref m_usVersionAndInstance, InstanceMask, (ushort)(value << InstanceShift));
        }
    }
    #endregion

    #region IdType
    /// <summary>
    /// Casts the raw 16-bit type to MsoRecords and back; a set value wider than 16 bits is cut down
    /// by the ushort cast.
    /// </summary>
    public MsoRecords RecordType
    {
        get
        {
            return (MsoRecords)m_usRecordType;
        }
        set
        {
            m_usRecordType = (ushort)value;
        }
    }
    #endregion
    #region PropertyFlags

    public ai PropertyFlags
    {
        get
        {
            return m_propertyFlags;
        }
        set
        {
            m_propertyFlags = value;
        }
    }
    #endregion
    #region ParentRecord
    private MsoBase m_parentRecord;

    /// <summary>
    /// Read-only here; set by the constructors that take a parent and by Clone(parent).
    /// </summary>
    public MsoBase ParentRecord
    {
        get
        {
            return m_parentRecord;
        }

    }
    #endregion
    #endregion

    #region Methods
    /// <summary>
    /// Returns the number of bytes consumed, header plus body: a header with length 16 gives 24.
    /// Checks run in this order: null data, at least 8 bytes after offset, non-zero type, length
    /// within MinimumRecordSize and MaximumRecordSize, and enough bytes left for the body.
    /// </summary>
    public virtual int Parse(byte[] data, int offset)
    {
        int startOffset = offset; int result = 0;

        const int exceptionPlace = 10;

        try
        {
            if ((data == null))
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));

            if ((data.Length - offset - 8) < 0)
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));

            // Header fields are decoded with BitConverter, so byte order follows the machine,
            // which is little-endian on common platforms.
            m_usVersionAndInstance = BitConverter.ToUInt16(data, offset); offset += 2;
            m_usRecordType = BitConverter.ToUInt16(data, offset); offset += 2;

            if (m_usRecordType == 0)
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));

            m_iLength = BitConverter.ToInt32(data, offset); offset += 4;

            // The error messages use m_iCode, the code from the type table, not the type just read
            // from the header.
            if (m_iLength < MinimumRecordSize)
                throw new aik(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace) + m_iCode.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace) + m_iLength + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace) + MaximumRecordSize.ToString());

            if (m_iLength > MaximumRecordSize)
                throw new sprⰈ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace) + ((MsoRecords)m_iCode).ToString() + m_iCode + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace) + m_iLength + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace) + MaximumRecordSize.ToString());

            if (data.Length - offset - m_iLength < 0)
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));

            // The body goes into a new egv array of exactly m_iLength bytes before ᜂ is called.
            egv = new byte[m_iLength];

            Array.Copy(data, offset, egv, 0, m_iLength);
            ᜂ();

            result = m_iLength + 8;
        }
        catch (ApplicationException )
        {
            offset = startOffset;
            throw;
        }
        return (result);
    }
    /// <summary>
    /// Writes at the current position with offset 0 and no breaks or records lists.
    /// </summary>
    public virtual void Serialize(Stream stream)
    {
        Serialize(stream, 0, null, null);
    }

    /// <summary>
    /// Needs a seekable stream. The 8 header bytes are skipped, SerializeData writes the body, then
    /// the position jumps back to write the header and finally returns to the end of the body,
    /// where the next record can follow.
    /// </summary>
    public virtual void Serialize(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        byte[] localConvBuffer = new byte[8];

        //Overall length of the record header.
        const int overallLength = 8;

        long local_pos = stream.Position;

        stream.Position += overallLength;

        SerializeData(stream, offset, breaks, records);

        long local_save_pos = stream.Position;

        stream.Position = local_pos;

        int local_used = 0;

        // The header carries whatever m_iLength holds after SerializeData has run, not a length
        // measured from the bytes just written.
        BitConverter.GetBytes(m_usVersionAndInstance).CopyTo(localConvBuffer, local_used);
        local_used += 2;

        BitConverter.GetBytes(m_usRecordType).CopyTo(localConvBuffer, local_used);
        local_used += 2;

        //insert length of the record in the bytes at pos 4 to 7

        BitConverter.GetBytes(m_iLength).CopyTo(localConvBuffer, local_used);
        local_used += 4;

        //write bytes into the stream
        stream.Write(localConvBuffer, 0, local_used);

        stream.Position = local_save_pos;
    }
    public override int __n8e460346e8391531988bbcb9()
    {
        return 0x7FFFFFFF;
    }
    public override void ᜀ(MellaRio.ExcelVersion version)
    {


        MemoryStream local_buffer = new MemoryStream();

        //write data onto the buffer
        this.SerializeData(local_buffer, 0, null, null);


    }
    #endregion

    #region Methods
    #region Clone

    /// <summary>
    /// The copy comes from CloneRecord, so subclass overrides of CloneRecord apply; only its parent
    /// link is then pointed at the given record.
    /// </summary>
    public MsoBase Clone(MsoBase parent)
    {
        MsoBase result = (MsoBase)this.CloneRecord();
        result.m_parentRecord = parent;
        return result;
    }
    /// <summary>
    /// Starts from the base class clone and, when egv is set, replaces the clone's egv with the
    /// result of zs.ᜀ; a null egv stays null.
    /// </summary>
    protected virtual object CloneRecord()
    {

        MsoBase result = (MsoBase)base.Clone();

        if (egv != null)
            result.egv = zs.ᜀ(egv);
        return result;
    }

    /// <summary>
    /// Routes ᜑ to CloneRecord, so both clone entry points produce the same kind of copy.
    /// </summary>
    public override object ᜑ()
    {
        return CloneRecord();
    }
    #endregion

    public virtual void Cleanup()
    { }
    /// <summary>
    /// Parse(byte[], int) calls this after copying the body, so a subclass that does not override
    /// it fails byte-array parsing with NotSupportedException, which the ApplicationException
    /// handler there does not catch.
    /// </summary>
    public override void ᜂ()
    {const int exceptionPlace = 0x08;
        throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", exceptionPlace));
    }
    #endregion
    #region Statics

    /// <summary>
    /// Takes the low 16 bits of value (bytes 0 and 1 on a little-endian machine) as the signed
    /// whole part and the high 16 bits as a binary fraction, adding 0.5, 0.25 and so on for each
    /// set bit from the top. For example, the bit pattern 0x80000003 gives 3 + 0.5 = 3.5, and
    /// 0x0000FFFF gives -1.
    /// </summary>
    public static double FixedPointToDouble(int value)
    {
        //Fixed16.16 MUST convert into a double.
        byte[] localConvBuffer = BitConverter.GetBytes(value);

        double result = (double)BitConverter.ToInt16(localConvBuffer, 0);

        ushort fraction = BitConverter.ToUInt16(localConvBuffer, 2);

        double step = 0.5;

        ushort mask = 0x8000;

        // Sixteen passes cover every fraction bit; the smallest step added is 1/65536.
        for (int i = 0; i < 16; i++)
        {
            if ((mask & fraction) > 0)
            {
                result += step;
            }

            step /= 2.0;
            mask >>= 1;
        }
        return (result);
    }
    /// <summary>
    /// The write helpers emit the value's bytes in machine byte order, the same order that the read
    /// helpers and the BitConverter-based header parsing use.
    /// </summary>
    public static void WriteInt32(Stream stream, int value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    public static void WriteUInt32(Stream stream, uint value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    public static void WriteInt16(Stream stream, short value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    public static void WriteUInt16(Stream stream, ushort value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }
    /// <summary>
    /// Each read helper takes 2 or 4 bytes from the current position and converts them with
    /// BitConverter.
    /// </summary>
    public static int ReadInt32(Stream stream)
    {
        byte[] bytes = new byte[4];
        stream.Read(bytes, 0, 4);

        return (BitConverter.ToInt32(bytes, 0));
    }
    public static uint ReadUInt32(Stream stream)
    {
        byte[] bytes = new byte[4];
        stream.Read(bytes, 0, 4);

        return (BitConverter.ToUInt32(bytes, 0));
    }
    public static short ReadInt16(Stream stream)
    {
        byte[] bytes = new byte[2];
        stream.Read(bytes, 0, 2);

        return (BitConverter.ToInt16(bytes, 0));
    }
    public static ushort ReadUInt16(Stream stream)
    {
        byte[] bytes = new byte[2];
        stream.Read(bytes, 0, 2);

        return (BitConverter.ToUInt16(bytes, 0));
    }
    #endregion
    #region Internals

    /// <summary>
    /// Runs the same header checks as Parse(byte[], int), but the body is neither copied into egv
    /// nor passed to ᜂ; the stream is left at the start of the body for ParseData.
    /// </summary>
    internal void Parse(Stream stream)
    {
        const int exceptionPlace = 12;

        if ((stream == null))
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace));

        try
        {
            // Uses Length and Position, so the stream must support seeking.
            if ((stream.Length - stream.Position - 8) < 0)
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace));

            m_usVersionAndInstance = ReadUInt16(stream);
            m_usRecordType = ReadUInt16(stream);

            if ((m_usRecordType == 0))
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace));

            m_iLength = ReadInt32(stream);

            if ((m_iLength < MinimumRecordSize))
                throw new aik(
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace) + m_iCode.ToString() +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace) + m_iLength +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace) + MaximumRecordSize.ToString());

            if ((m_iLength > MaximumRecordSize))
                throw new sprⰈ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace) +
                    ((MsoRecords)m_iCode).ToString() + m_iCode +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace) + m_iLength +
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace) +
                    MaximumRecordSize.ToString());

            // Checked after the header is read, so Position already sits at the start of the body.
            if ((stream.Length - stream.Position - m_iLength < 0))
                throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",exceptionPlace));

            ParseData(stream);
        }
        catch (ApplicationException )
        {
            throw;
        }
    }
    #endregion
}
