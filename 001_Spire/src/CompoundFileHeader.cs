/*
 * Reads and writes the fixed header at the start of a storage file. The stream constructor checks
 * an eight-byte signature, then reads the class id, the versions, the byte order, the shifts, the
 * sector counts and the start sectors in order with a little-endian BinaryReader, leaving the
 * stream 76 bytes further on. Get and set pairs expose the fields, and sector sizes are kept as
 * shifts. WriteHeader emits the same 76-byte layout, but the signature, class id, versions and
 * shifts are written as constants rather than from the fields.
 */
using System.IO;
using Spire.Presentation.Collections;

internal class CompoundFileHeader
{
	private readonly Stream stream;

	private byte[] signature = new byte[8];

	private long minorVersion;

	private long majorVersion;

	/// <summary>
	/// ReadHeader overwrites this default; WriteHeader writes only its low two bytes.
	/// </summary>
	private long byteOrder = 65534L;

	private long sectorShift;

	private long miniSectorShift;

	private long directorySectorCount;

	private long fatSectorCount;

	private long firstDirectorySector;

	private int transactionSignature;

	private long miniStreamCutoff;

	private long firstMiniFatSector;

	private long miniFatSectorCount;

	private byte[] classId = new byte[16];

	/// <summary>
	/// Every input must begin with these bytes, compared one at a time in ReadHeader.
	/// </summary>
	private static readonly byte[] ExpectedSignature = new byte[8] { 208, 207, 17, 224, 161, 177, 26, 225 };

	/// <summary>
	/// Leaves stream null and every field at its default, so values come only from the setters.
	/// </summary>
	public CompoundFileHeader()
	{
	}

	public CompoundFileHeader(Stream input)
	{
		stream = input;
		// Reads from the stream's current position, so the caller must place it at the header
		// first.
		ReadHeader();
	}

	private void ReadHeader()
	{
		// The reader is never disposed, so the caller's stream stays open after the header is
		// read.
		BinaryReader reader = new BinaryReader(stream);
		signature = reader.ReadBytes(8);
		// Input starting with this four-byte prefix is rejected before the full comparison, with
		// the same exception.
		if (signature[0] == 80 && signature[1] == 75 && signature[2] == 3 && signature[3] == 4)
		{
			throw new InvalidFormatException(AnimationEffectCollection.b("྇ཉ྇ཅ྇", 18));
		}
		// Any byte that differs from ExpectedSignature throws, so a partly matching header is
		// never accepted.
		for (int i = 0; i < 8; i++)
		{
			if (signature[i] != ExpectedSignature[i])
			{
				throw new InvalidFormatException(AnimationEffectCollection.b("྇ཉ྇ཅ྇", 18));
			}
		}
		classId = reader.ReadBytes(16);
		minorVersion = reader.ReadUInt16();
		majorVersion = reader.ReadUInt16();
		byteOrder = reader.ReadUInt16();
		sectorShift = reader.ReadUInt16();
		miniSectorShift = reader.ReadUInt16();
		// These ten bytes are skipped and not kept; WriteHeader writes zeros in their place.
		reader.ReadBytes(10);
		directorySectorCount = reader.ReadUInt32();
		fatSectorCount = reader.ReadUInt32();
		reader.ReadBytes(4);
		firstDirectorySector = reader.ReadUInt32();
		transactionSignature = reader.ReadInt32();
		miniStreamCutoff = reader.ReadUInt32();
		// Read as signed, unlike its neighbours, so an all-ones value comes back as -1.
		firstMiniFatSector = reader.ReadInt32();
		miniFatSectorCount = reader.ReadUInt32();
	}

	public byte[] GetSignature()
	{
		return signature;
	}

	public void SetSignature(byte[] value)
	{
		signature = value;
	}

	public byte[] GetClassId()
	{
		return classId;
	}

	public void SetClassId(byte[] value)
	{
		classId = value;
	}

	public long GetMinorVersion()
	{
		return minorVersion;
	}

	public void SetMinorVersion(short value)
	{
		minorVersion = value;
	}

	public long GetMajorVersion()
	{
		return majorVersion;
	}

	public void SetMajorVersion(short value)
	{
		majorVersion = value;
	}

	public long GetByteOrder()
	{
		return byteOrder;
	}

	public void SetByteOrder(short value)
	{
		byteOrder = value;
	}

	/// <summary>
	/// The size is two raised to the stored shift; a shift of 9 gives 512.
	/// </summary>
	public int GetSectorSize()
	{
		return 1 << (int)sectorShift;
	}

	/// <summary>
	/// Counts halvings until one is left, which is the floor of log2: 512 gives 9 and 600 also
	/// gives 9. It expects a positive size. Zero returns 0 and also clears sectorShift, even when
	/// the mini-sector setter is the caller.
	/// </summary>
	private int ToShift(short size)
	{
		if (size == 0)
		{
			sectorShift = 0L;
			return 0;
		}
		int shift = 0;
		while (size != 1)
		{
			size = (short)(size >> 1);
			shift++;
		}
		return shift;
	}

	public void SetSectorShift(short value)
	{
		sectorShift = ToShift(value);
	}

	public int GetMiniSectorSize()
	{
		return 1 << (int)miniSectorShift;
	}

	public void SetMiniSectorShift(short value)
	{
		miniSectorShift = ToShift(value);
	}

	public long GetDirectorySectorCount()
	{
		return directorySectorCount;
	}

	public void SetDirectorySectorCount(int value)
	{
		directorySectorCount = value;
	}

	public long GetFatSectorCount()
	{
		return fatSectorCount;
	}

	public void SetFatSectorCount(int value)
	{
		fatSectorCount = value;
	}

	public long GetFirstDirectorySector()
	{
		return firstDirectorySector;
	}

	public void SetFirstDirectorySector(int value)
	{
		firstDirectorySector = value;
	}

	public int GetTransactionSignature()
	{
		return transactionSignature;
	}

	public void SetTransactionSignature(int value)
	{
		transactionSignature = value;
	}

	public long GetMiniStreamCutoff()
	{
		return miniStreamCutoff;
	}

	public void SetMiniStreamCutoff(int value)
	{
		miniStreamCutoff = value;
	}

	public long GetMiniFatSectorCount()
	{
		return miniFatSectorCount;
	}

	public void SetMiniFatSectorCount(int value)
	{
		miniFatSectorCount = value;
	}

	public long GetFirstMiniFatSector()
	{
		return firstMiniFatSector;
	}

	public void SetFirstMiniFatSector(long value)
	{
		firstMiniFatSector = value;
	}

	public void WriteHeader(Stream output)
	{
		BinaryWriter writer = new BinaryWriter(output);
		byte[] array = new byte[8] { 208, 207, 17, 224, 161, 177, 26, 225 };
		writer.Write(array);
		writer.Write(new byte[16]);
		// Version and shift bytes are fixed values here, so their setters do not change what is
		// written.
		writer.Write((byte)62);
		writer.Write((byte)0);
		writer.Write((byte)3);
		writer.Write((byte)0);
		// Low byte first, which matches the ReadUInt16 that reads it back.
		writer.Write((byte)(byteOrder & 0xFF));
		writer.Write((byte)((byteOrder >> 8) & 0xFF));
		writer.Write((byte)9);
		writer.Write((byte)0);
		writer.Write((byte)6);
		writer.Write((byte)0);
		writer.Write(new byte[10]);
		// The cast keeps the low 32 bits, so a count read as a large uint is written back with the
		// same bits.
		writer.Write((int)directorySectorCount);
		writer.Write((int)fatSectorCount);
		writer.Write(new byte[4]);
		writer.Write((int)firstDirectorySector);
		writer.Write(transactionSignature);
		writer.Write((int)miniStreamCutoff);
		writer.Write((int)firstMiniFatSector);
		writer.Write((int)miniFatSectorCount);
		// Flushes without disposing the writer, so the output stream stays open for whatever
		// follows the header.
		writer.Flush();
	}
}
