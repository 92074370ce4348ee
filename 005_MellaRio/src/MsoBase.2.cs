/*
 * Base for records with an 8-byte header: a 16-bit options word split by VersionMask and
 * InstanceMask into Version and Instance, a 16-bit record type and a 32-bit body length in
 * m_iLength. Every constructor first takes a default type code from a static table keyed by the
 * concrete class. Constructors given data then parse the header from a byte array or a stream and
 * check the length against MinimumRecordSize and MaximumRecordSize. Subclasses read and write the
 * body through ParseData and WriteData, while Serialize writes the body first and then seeks back
 * to fill in the header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal abstract class MsoBase : az, ICloneable
{
	/// <summary>
	/// VersionMask (0x000F) and InstanceMask (0xFFF0) together cover all 16 bits of options with no
	/// overlap.
	/// </summary>
	private const ushort VersionMask = 15;

	private const ushort InstanceMask = 65520;

	private const ushort InstanceShift = 4;

	private const int MaxRecordLength = int.MaxValue;

	protected ushort options;

	private ushort recordType;

	private ai parseContext;

	private MsoBase parent;

	private static Dictionary<Type, int> typeCodes;

	public int Version
	{
		get
		{
			return BiffRecordRaw.ᜀ(options, VersionMask);
		}
		set
		{
			BiffRecordRaw.ᜀ(ref options, VersionMask, (ushort)value);
		}
	}

	public int Instance
	{
		get
		{
			return BiffRecordRaw.ᜀ(options, InstanceMask) >> InstanceShift;
		}
		set
		{
			// The shifted value is cast to ushort, so bits above the low 12 of value are dropped:
			// 0x1234 << 4 is 0x12340, which becomes 0x2340.
			BiffRecordRaw.ᜀ(ref options, InstanceMask, (ushort)(value << InstanceShift));
		}
	}

	public MsoRecords RecordType
	{
		get
		{
			return (MsoRecords)recordType;
		}
		set
		{
			recordType = (ushort)value;
		}
	}

	public ai ParseContext
	{
		get
		{
			return parseContext;
		}
		set
		{
			parseContext = value;
		}
	}

	public MsoBase Parent
	{
		get
		{
			return parent;
		}
	}

	public abstract void WriteData(Stream A_0, int A_1, List<int> A_2, List<List<BiffRecordRaw>> A_3);

	public abstract void ParseData(Stream A_0);

	static MsoBase()
	{
		// Dictionary.Add throws on a repeated key, so each type may be listed only once; the codes
		// need not be distinct, and bea and asb both get 0.
		typeCodes = new Dictionary<Type, int>();
		typeCodes.Add(typeof(aei), 61453);
		typeCodes.Add(typeof(ba), 61450);
		typeCodes.Add(typeof(ajh), 61443);
		typeCodes.Add(typeof(bih), 61454);
		typeCodes.Add(typeof(sprὐ), 61456);
		typeCodes.Add(typeof(awq), 61442);
		typeCodes.Add(typeof(sprⳗ), 61720);
		typeCodes.Add(typeof(sprⲨ), 61448);
		typeCodes.Add(typeof(aeh), 61440);
		typeCodes.Add(typeof(aef), 61451);
		typeCodes.Add(typeof(zu), 61444);
		typeCodes.Add(typeof(bmh), 61726);
		typeCodes.Add(typeof(ux), 61446);
		typeCodes.Add(typeof(sprᝋ), 61447);
		typeCodes.Add(typeof(sprᵛ), 61449);
		typeCodes.Add(typeof(sprṨ), 61441);
		typeCodes.Add(typeof(big), 61457);
		typeCodes.Add(typeof(bdz), 65535);
		typeCodes.Add(typeof(bmi), 61455);
		typeCodes.Add(typeof(bea), 0);
		typeCodes.Add(typeof(asb), 0);
	}

	public MsoBase()
	{
		Type type = GetType();
		// For a class missing from the table, TryGetValue sets m_iCode to 0, so recordType starts
		// as 0.
		typeCodes.TryGetValue(type, out m_iCode);
		recordType = (ushort)m_iCode;
	}

	public MsoBase(MsoBase A_0)
		: this()
	{
		parent = A_0;
	}

	public MsoBase(MsoBase A_0, byte[] A_1, int A_2)
		: this(A_0, A_1, A_2, null)
	{
	}

	public MsoBase(MsoBase A_0, byte[] A_1, int A_2, ai A_3)
		: this(A_0)
	{
		// parseContext is stored before Parse runs, so overrides reached during parsing can
		// already read ParseContext.
		parseContext = A_3;
		Parse(A_1, A_2);
	}

	public MsoBase(MsoBase A_0, Stream A_1, ai A_2)
		: this(A_0)
	{
		parseContext = A_2;
		Parse(A_1);
	}

	/// <summary>
	/// Reads the header at offset A_1, little-endian on usual platforms, copies the body into egp
	/// and returns the bytes consumed. Example: a 20-byte array, offset 0 and a stored length of 12
	/// copy bytes 8 to 19 and return 20.
	/// </summary>
	public virtual int Parse(byte[] A_0, int A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		// At least the 8 header bytes must remain after the offset.
		if (A_0.Length - A_1 - 8 < 0)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 4));
		}
		options = BitConverter.ToUInt16(A_0, A_1);
		A_1 += 2;
		recordType = BitConverter.ToUInt16(A_0, A_1);
		A_1 += 2;
		// A record type of 0 in the data is rejected, whatever default the constructor assigned.
		if (recordType == 0)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 4));
		}
		m_iLength = BitConverter.ToInt32(A_0, A_1);
		A_1 += 4;
		if (m_iLength < MinimumRecordSize)
		{
			throw new aiu(string.Concat(new object[6]
			{
				RecordTableEnumerator.b("", 4),
				m_iCode.ToString(),
				RecordTableEnumerator.b("", 4),
				m_iLength,
				RecordTableEnumerator.b("", 4),
				MaximumRecordSize.ToString()
			}));
		}
		if (m_iLength > MaximumRecordSize)
		{
			throw new sprⰊ(string.Concat(new object[7]
			{
				RecordTableEnumerator.b("", 4),
				((MsoRecords)m_iCode).ToString(),
				m_iCode,
				RecordTableEnumerator.b("", 4),
				m_iLength,
				RecordTableEnumerator.b("", 4),
				MaximumRecordSize.ToString()
			}));
		}
		// The whole body must fit in the array after the header; nothing is copied otherwise.
		if (A_0.Length - A_1 - m_iLength < 0)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 4));
		}
		egp = new byte[m_iLength];
		Array.Copy(A_0, A_1, egp, 0, m_iLength);
		// The base ᜂ throws NotSupportedException, so this path completes only in a subclass that
		// overrides ᜂ.
		ᜂ();
		return m_iLength + 8;
	}

	public virtual void Serialize(Stream A_0)
	{
		Serialize(A_0, 0, null, null);
	}

	public virtual void Serialize(Stream A_0, int A_1, List<int> A_2, List<List<BiffRecordRaw>> A_3)
	{
		// The 8 header bytes are skipped first because the header is written only after WriteData
		// returns. Any change WriteData makes to m_iLength therefore reaches the header. The
		// stream must support seeking.
		byte[] array = new byte[8];
		long position = A_0.Position;
		A_0.Position += 8L;
		WriteData(A_0, A_1, A_2, A_3);
		long position2 = A_0.Position;
		A_0.Position = position;
		int num2 = 0;
		BitConverter.GetBytes(options).CopyTo(array, num2);
		num2 += 2;
		BitConverter.GetBytes(recordType).CopyTo(array, num2);
		num2 += 2;
		BitConverter.GetBytes(m_iLength).CopyTo(array, num2);
		num2 += 4;
		A_0.Write(array, 0, num2);
		// Returns to the end of the body so the next record is written after this one.
		A_0.Position = position2;
	}

	public override int __n8e460346e8391531988bbcb9()
	{
		return int.MaxValue;
	}

	public override void ᜀ(ExcelVersion A_0)
	{
		MemoryStream memoryStream = new MemoryStream();
		WriteData(memoryStream, 0, null, null);
	}

	public MsoBase CloneWithParent(MsoBase A_0)
	{
		// Clones through CloneRecord, then points the copy at the new parent. The original record
		// keeps its own parent.
		MsoBase obj = (MsoBase)CloneRecord();
		obj.parent = A_0;
		return obj;
	}

	protected virtual object CloneRecord()
	{
		MsoBase obj = (MsoBase)base.Clone();
		// A null egp stays as base.Clone left it; otherwise the clone gets the result of zx.ᜀ.
		if (egp != null)
		{
			obj.egp = zx.ᜀ(egp);
		}
		return obj;
	}

	/// <summary>
	/// Sends the base clone entry point through CloneRecord, so a subclass override of CloneRecord
	/// applies to both ways of cloning.
	/// </summary>
	public override object ᜑ()
	{
		return CloneRecord();
	}

	public virtual void Prepare()
	{
	}

	public override void ᜂ()
	{
		throw new NotSupportedException(RecordTableEnumerator.b("", 13));
	}

	/// <summary>
	/// On a little-endian platform the low 16 bits of A_0 are the signed whole part and the high 16
	/// bits are fraction bits worth 0.5, 0.25 and so on down. Example: 0x80000002 gives 2 + 0.5 =
	/// 2.5, and 0x4000FFFF gives -1 + 0.25 = -0.75.
	/// </summary>
	public static double FixedPointToDouble(int A_0)
	{
		byte[] array = BitConverter.GetBytes(A_0);
		double result = BitConverter.ToInt16(array, 0);
		ushort fraction = BitConverter.ToUInt16(array, 2);
		double bitValue = 0.5;
		ushort mask = 32768;
		for (int i = 0; i < 16; i++)
		{
			if ((mask & fraction) != 0)
			{
				result += bitValue;
			}
			bitValue /= 2.0;
			mask >>= 1;
		}
		return result;
	}

	public static void WriteInt32(Stream A_0, int A_1)
	{
		byte[] bytes = BitConverter.GetBytes(A_1);
		A_0.Write(bytes, 0, bytes.Length);
	}

	public static void WriteUInt32(Stream A_0, uint A_1)
	{
		byte[] bytes = BitConverter.GetBytes(A_1);
		A_0.Write(bytes, 0, bytes.Length);
	}

	public static void WriteInt16(Stream A_0, short A_1)
	{
		byte[] bytes = BitConverter.GetBytes(A_1);
		A_0.Write(bytes, 0, bytes.Length);
	}

	public static void WriteUInt16(Stream A_0, ushort A_1)
	{
		byte[] bytes = BitConverter.GetBytes(A_1);
		A_0.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Each reader fills a fixed-size buffer and converts it with BitConverter, in the same byte
	/// order the matching writer uses.
	/// </summary>
	public static int ReadInt32(Stream A_0)
	{
		byte[] array = new byte[4];
		A_0.Read(array, 0, 4);
		return BitConverter.ToInt32(array, 0);
	}

	public static uint ReadUInt32(Stream A_0)
	{
		byte[] array = new byte[4];
		A_0.Read(array, 0, 4);
		return BitConverter.ToUInt32(array, 0);
	}

	public static short ReadInt16(Stream A_0)
	{
		byte[] array = new byte[2];
		A_0.Read(array, 0, 2);
		return BitConverter.ToInt16(array, 0);
	}

	public static ushort ReadUInt16(Stream A_0)
	{
		byte[] array = new byte[2];
		A_0.Read(array, 0, 2);
		return BitConverter.ToUInt16(array, 0);
	}

	/// <summary>
	/// Checks the header the same way as the byte-array Parse but copies nothing into egp.
	/// ParseData reads the body directly, starting just past the 8 header bytes. The stream's
	/// Length and Position must be available.
	/// </summary>
	internal void Parse(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (A_0.Length - A_0.Position - 8L < 0L)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 6));
		}
		options = ReadUInt16(A_0);
		recordType = ReadUInt16(A_0);
		if (recordType == 0)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 6));
		}
		m_iLength = ReadInt32(A_0);
		if (m_iLength < MinimumRecordSize)
		{
			throw new aiu(string.Concat(new object[6]
			{
				RecordTableEnumerator.b("", 6),
				m_iCode.ToString(),
				RecordTableEnumerator.b("", 6),
				m_iLength,
				RecordTableEnumerator.b("", 6),
				MaximumRecordSize.ToString()
			}));
		}
		if (m_iLength > MaximumRecordSize)
		{
			throw new sprⰊ(string.Concat(new object[7]
			{
				RecordTableEnumerator.b("", 6),
				((MsoRecords)m_iCode).ToString(),
				m_iCode,
				RecordTableEnumerator.b("", 6),
				m_iLength,
				RecordTableEnumerator.b("", 6),
				MaximumRecordSize.ToString()
			}));
		}
		// The body must fit in what remains of the stream before ParseData is called.
		if (A_0.Length - A_0.Position - m_iLength < 0L)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 6));
		}
		ParseData(A_0);
	}
}
