using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Base of the drawing (MSO) records that the drawing record classes derive from: the 8-byte
/// record header (version and instance, record type, body length) before each record body, read
/// from a byte array or a stream and written back before the body (a new record takes its type
/// from its MsoRecordTypeAttribute), with the stream helpers that the record bodies read and
/// write their values through. Only the members the records and the record factory call.
/// </summary>
[CLSCompliant(false)]
internal abstract class MsoRecord : BiffRecordRaw
{
	private const ushort VersionMask = 0x000F;

	private const ushort InstanceMask = 0xFFF0;

	private const int InstanceShift = 4;

	private const int HeaderSize = 8;

	protected ushort m_usVersionAndInstance;

	private ushort m_usRecordType;

	private MsoRecord m_parent;

	private RecordContext m_context;

	protected byte[] m_pData;

	public MsoRecord(MsoRecord parent)
	{
		m_parent = parent;
		object[] types = GetType().GetCustomAttributes(typeof(MsoRecordTypeAttribute), true);
		if (types.Length > 0)
			m_usRecordType = (ushort)((MsoRecordTypeAttribute)types[0]).RecordType;
	}

	public MsoRecord(MsoRecord parent, byte[] data, int offset)
		: this(parent)
	{
		Initialize(data, offset);
	}

	public MsoRecord(MsoRecord parent, byte[] data, int offset, RecordContext context)
		: this(parent)
	{
		m_context = context;
		Initialize(data, offset);
	}

	public byte[] RecordData
	{
		get { return m_pData; }
		set { m_pData = value; }
	}

	public virtual bool UsesRawData
	{
		get { return NeedDataArray; }
	}

	public abstract void ReadBody(Stream stream);

	public abstract void WriteBody(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records);

	public int GetVersion()
	{
		return m_usVersionAndInstance & VersionMask;
	}

	public void SetVersion(int value)
	{
		m_usVersionAndInstance = (ushort)((m_usVersionAndInstance & InstanceMask) | (value & VersionMask));
	}

	public void SetInstance(int value)
	{
		m_usVersionAndInstance = (ushort)((m_usVersionAndInstance & VersionMask) | ((value << InstanceShift) & InstanceMask));
	}

	public void SetRecordType(MsoRecords type)
	{
		m_usRecordType = (ushort)type;
	}

	// Sets the version.
	public void fdu(int value)
	{
		SetVersion(value);
	}

	// Sets the instance.
	public void fdw(int value)
	{
		SetInstance(value);
	}

	public void Initialize(RecordContext context)
	{
		m_context = context;
	}

	// Reads the header and the body of the record that starts at offset; returns the bytes used.
	public virtual int Initialize(byte[] data, int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		if (data.Length - offset < HeaderSize)
			throw new ArgumentOutOfRangeException("offset");
		m_usVersionAndInstance = BitConverter.ToUInt16(data, offset);
		m_usRecordType = BitConverter.ToUInt16(data, offset + 2);
		m_iLength = BitConverter.ToInt32(data, offset + 4);
		if (m_iLength < 0 || data.Length - offset - HeaderSize < m_iLength)
			throw new ArgumentOutOfRangeException("data");
		using (MemoryStream stream = new MemoryStream(data, offset + HeaderSize, m_iLength, false))
		{
			ReadBody(stream);
		}
		return m_iLength + HeaderSize;
	}

	// Reads the header and the body of the record at the stream's position.
	public virtual void Read(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		if (stream.Length - stream.Position < HeaderSize)
			throw new ArgumentOutOfRangeException("stream");
		m_usVersionAndInstance = ReadUInt16(stream);
		m_usRecordType = ReadUInt16(stream);
		m_iLength = ReadInt32(stream);
		if (m_iLength < 0 || stream.Length - stream.Position < m_iLength)
			throw new ArgumentOutOfRangeException("stream");
		ReadBody(stream);
	}

	// Called after a record is read, for records that build their children from the data read.
	public virtual void ReloadRecords()
	{
	}

	// Writes the header and the body; the header's length is the body's length once written.
	public void __ne7f6c011776e8db7cd330b54(Stream stream)
	{
		long headerPosition = stream.Position;
		stream.Position += HeaderSize;
		WriteBody(stream, 0, null, null);
		long endPosition = stream.Position;
		stream.Position = headerPosition;
		WriteUInt16(stream, m_usVersionAndInstance);
		WriteUInt16(stream, m_usRecordType);
		WriteInt32(stream, m_iLength);
		stream.Position = endPosition;
	}

	// Copy of this record under the given parent.
	public MsoRecord __n6b86b273ff34fce19d6b804e(MsoRecord parent)
	{
		MsoRecord copy = (MsoRecord)__nef2d127de37b942baad06145();
		copy.m_parent = parent;
		return copy;
	}

	protected virtual object __nef2d127de37b942baad06145()
	{
		MsoRecord copy = (MsoRecord)base.Clone();
		if (m_pData != null)
			copy.m_pData = (byte[])m_pData.Clone();
		return copy;
	}

	public override object Clone()
	{
		return __nef2d127de37b942baad06145();
	}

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

	private static void WriteUInt16(Stream stream, ushort value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Write(bytes, 0, bytes.Length);
	}

	public static int ReadInt32(Stream stream)
	{
		return BitConverter.ToInt32(ReadBytes(stream, 4), 0);
	}

	public static uint ReadUInt32(Stream stream)
	{
		return BitConverter.ToUInt32(ReadBytes(stream, 4), 0);
	}

	public static ushort ReadUInt16(Stream stream)
	{
		return BitConverter.ToUInt16(ReadBytes(stream, 2), 0);
	}

	private static byte[] ReadBytes(Stream stream, int count)
	{
		byte[] bytes = new byte[count];
		stream.Read(bytes, 0, count);
		return bytes;
	}

	public static void fbz(Stream stream, uint value)
	{
		WriteUInt32(stream, value);
	}

	public static uint fcd(Stream stream)
	{
		return ReadUInt32(stream);
	}

	public static void fdy(Stream stream, ushort value)
	{
		WriteUInt16(stream, value);
	}

	public static void fdy(Stream stream, uint value)
	{
		WriteUInt32(stream, value);
	}

	public static void fdy(Stream stream, int value)
	{
		WriteInt32(stream, value);
	}

	public static uint fec(Stream stream)
	{
		return ReadUInt32(stream);
	}

	public static int feb(Stream stream)
	{
		return ReadInt32(stream);
	}

	public static ushort __n6b86b273ff34fce19d6b804e(Stream stream)
	{
		return ReadUInt16(stream);
	}
}
