/*
 * Parses, holds and serializes the fixed 512-byte header of a compound file. The stream
 * constructor checks the 8-byte signature and then reads each field at a fixed offset, and
 * WriteHeader and SaveHeader write the fields back in the same order and at the same offsets.
 * WriteHeader writes at the stream's current position using little-endian helpers, while
 * SaveHeader seeks to position 0 and uses BitConverter. The other methods expose the parsed fields
 * and turn sector numbers into byte offsets using the sector shift.
 */
using System;
using System.IO;

internal partial class CompoundFileHeader
{
	/// <summary>
	/// Size of the Compound File Document Header
	/// </summary>
	public const int HEADERSIZE = 512;

	/// <summary>
	/// Byte length of the signature held in both _signature and _ole_signature.
	/// </summary>
	private const int SIGNATURESIZE = 8;

	/// <summary>
	/// Width of the 16-bit header fields; each one moves the parse position on by this amount.
	/// </summary>
	internal const int SHORTSIZE = 2;

	/// <summary>
	/// Width of the 32-bit header fields; each one moves the parse position on by this amount.
	/// </summary>
	internal const int INTSIZE = 4;

	/// <summary>
	/// Reference signature, filled once by the static constructor; IsSignature compares against it
	/// and the default constructor copies it.
	/// </summary>
	private static readonly byte[] _ole_signature;

	/// <summary>
	/// Read from offset 34 and written back unchanged.
	/// </summary>
	private ushort _reserved1;

	/// <summary>
	/// Read from offset 36.
	/// </summary>
	private uint _directorySectorCount;

	/// <summary>
	/// Read from offset 40.
	/// </summary>
	private uint _fatSectorCount;

	/// <summary>
	/// Read from offset 44; callers can replace it through SetFirstDirectorySector.
	/// </summary>
	private int _firstDirectorySector;

	/// <summary>
	/// Read from offset 52 and written back unchanged.
	/// </summary>
	private int _reserved2;

	/// <summary>
	/// Read from offset 64.
	/// </summary>
	private int _miniFatSectorCount;

	/// <summary>
	/// Read from offset 72.
	/// </summary>
	private int _difatSectorCount;

	/// <summary>
	/// Header signature
	/// </summary>
	private byte[] _signature = new byte[8];

	/// <summary>
	/// Header CLSID
	/// </summary>
	private Guid  _clsid = new Guid();

	/// <summary>
	/// Minor version; this field MUST be set to 0x003E 
	/// if major version is 0x0003
	/// </summary>
	private ushort _minorVersion = 0x3E;

	/// <summary>
	/// Major version; major version MUST be set to 0x0003 (version 3) 
	/// or 0x0004 (version 4) 
	/// </summary>
	private ushort _majorVersion = 0x003;

	/// <summary>
	/// Byte order; this field MUST be set to 0xFFFE; it specifies the byte order
	/// used to represent 16-bit and 32-bit integer fields
	/// </summary>
	private ushort _order = 0xFFFE;

	/// <summary>
	/// Size of sectors in power-of-two; typically, 9 indicating 512-byte sectors for 
	/// version 3
	/// </summary>
	private ushort _sectorshift = 9;

	/// <summary>
	/// Size of short-sectors in power-of-two; typically, 6 indicating 64-byte 
	/// short-sectors
	/// </summary>
	private ushort _minisectorshift = 6;

	/// <summary>
	/// Offset 48; a header built without a stream starts with -1.
	/// </summary>
	private int _transactionSignature = -1;

	/// <summary>
	/// Determines whether a particular stream is a ministorage or a normal storage. 
	/// Streams smaller than this cutoff are ministorage; streams equal to or larger 
	/// are normal storage
	/// </summary>
	private uint _ministreamCutOffSize = 0x1000;

	/// <summary>
	/// Offset 60; a header built without a stream starts with -2.
	/// </summary>
	private int _firstMiniFatSector = -2;

	/// <summary>
	/// Offset 68; a header built without a stream starts with -2.
	/// </summary>
	private int _firstDifatSector = -2;

	/// <summary>
	/// First 109 SECTs of the SAT
	/// </summary>
	private int[]  _difat = new int[109];

	static CompoundFileHeader()
	{
		_ole_signature = new byte[]{0xD0, 0xCF, 0x11, 0xE0, 161, 177, 26, 225};
	}

	/// <summary>
	/// Builds a header with the field defaults above, an empty CLSID and all 109 DIFAT slots set to
	/// zero, so only the signature needs filling in.
	/// </summary>
	public CompoundFileHeader()
	{
		// Copies the bytes instead of sharing the array, so _signature and the static reference
		// stay separate arrays.
		Buffer.BlockCopy(_ole_signature, 0, _signature, 0, 8);
	}

	/// <summary>
	/// Reads header from stream (update fields)
	/// </summary>
	/// <param name="inStream"></param>
	public CompoundFileHeader(Stream inStream)
	{
		// A null stream is rejected before Length is touched.
		if ( inStream == null )
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// This compares the total stream length, not what remains after the current position,
		// against the 512-byte header.
		if ( inStream.Length < HEADERSIZE )
		{
			throw new CompoundFileException();
		}

		byte[] testheader = 
			new byte[CompoundFileHeader.HEADERSIZE];

		// Reading starts at the stream's current position, so the caller must place it at the
		// start of the header.
		inStream.Read(testheader, 0, CompoundFileHeader.HEADERSIZE);
		Buffer.BlockCopy(testheader, 0, _signature, 0, 8);

		// The signature is checked before any other field is parsed, so a bad signature throws
		// CompoundFileException and leaves every other field at its default.
		this.VerifySignature();

		// Fields follow back to back from here: CLSID 8, minor 24, major 26, order 28, sector
		// shift 30, mini shift 32, reserved 34, then 32-bit fields from 36 to 72, and the DIFAT
		// from 76.
		int pos = 8;
		byte[] guidholder = new byte[16];
		Buffer.BlockCopy(testheader, pos, guidholder, 0, 16);
		pos += 16;

		this._clsid = new Guid(guidholder);
		// BitConverter decodes in the host's byte order.
		this._minorVersion = BitConverter.ToUInt16(testheader, pos);
		pos += 2;
		this._majorVersion = BitConverter.ToUInt16(testheader, pos);
		pos += 2;
		this._order = BitConverter.ToUInt16(testheader, pos);
		pos += 2;
		this._sectorshift = BitConverter.ToUInt16(testheader, pos);
		pos += 2;
		this._minisectorshift = BitConverter.ToUInt16(testheader, pos);
		pos += 2;
		this._reserved1 = BitConverter.ToUInt16(testheader, pos);
		pos += 2;
		this._directorySectorCount = BitConverter.ToUInt32(testheader, pos);
		pos += 4;
		this._fatSectorCount = BitConverter.ToUInt32(testheader, pos);
		pos += 4;
		this._firstDirectorySector = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		this._transactionSignature = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		this._reserved2 = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		this._ministreamCutOffSize = BitConverter.ToUInt32(testheader, pos);
		pos += 4;
		this._firstMiniFatSector = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		this._miniFatSectorCount = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		this._firstDifatSector = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		this._difatSectorCount = BitConverter.ToInt32(testheader, pos);
		pos += 4;
		// BlockCopy counts bytes, so 109 entries × 4 = 436 bytes fill offsets 76 to 511, exactly
		// the end of the 512-byte header.
		Buffer.BlockCopy(testheader, pos, this._difat, 0, this._difat.Length * 4);
	}

	/// <summary>
	/// Writes header to Stream
	/// </summary>
	public void WriteHeader(Stream inStream)
	{
		if ( inStream == null )
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}

		byte[] testheader = 
			new byte[CompoundFileHeader.HEADERSIZE];

		// The layout matches the stream constructor offset for offset, so a parsed header written
		// here reproduces the same positions.
		Buffer.BlockCopy(this._signature, 0, testheader, 0, 8);
		int pos = 8;
		byte[] guidholder = this._clsid.ToByteArray();
		Buffer.BlockCopy(guidholder, 0, testheader, pos, 16);
		pos += 16;
		// The helpers always emit little-endian bytes whatever the host order is.
		this.WriteUInt16(testheader, pos, this._minorVersion);
		pos += 2;
		this.WriteUInt16(testheader, pos, this._majorVersion);
		pos += 2;
		this.WriteUInt16(testheader, pos, this._order);
		pos += 2;
		this.WriteUInt16(testheader, pos, this._sectorshift);
		pos += 2;
		this.WriteUInt16(testheader, pos, this._minisectorshift);
		pos += 2;
		this.WriteUInt16(testheader, pos, this._reserved1);
		pos += 2;
		this.WriteUInt32(testheader, pos, this._directorySectorCount);
		pos += 4;
		this.WriteUInt32(testheader, pos, this._fatSectorCount);
		pos += 4;
		this.WriteInt32(testheader, pos, this._firstDirectorySector);
		pos += 4;
		this.WriteInt32(testheader, pos, this._transactionSignature);
		pos += 4;
		this.WriteInt32(testheader, pos, this._reserved2);
		pos += 4;
		this.WriteUInt32(testheader, pos, this._ministreamCutOffSize);
		pos += 4;
		this.WriteInt32(testheader, pos, this._firstMiniFatSector);
		pos += 4;
		this.WriteInt32(testheader, pos, this._miniFatSectorCount);
		pos += 4;
		this.WriteInt32(testheader, pos, this._firstDifatSector);
		pos += 4;
		this.WriteInt32(testheader, pos, this._difatSectorCount);
		pos += 4;
		// BlockCopy copies the int array's raw memory, so these entries follow the host's byte
		// order, unlike the scalar fields above.
		Buffer.BlockCopy(this._difat, 0, testheader, pos, this._difat.Length * 4);

		// Writes at the current position without seeking; SaveHeader is the variant that moves to
		// position 0 first.
		inStream.Write(testheader, 0, CompoundFileHeader.HEADERSIZE);
	}

	/// <summary>
	/// Checks whether the stream starts with the compound document signature;
	/// the stream position is restored afterwards
	/// </summary>
	public static bool HasSignature(Stream inStream)
	{
		bool result = false;
		if ( inStream != null )
		{
			byte[] buffer = new byte[8];
			// The position is saved because the probe read advances the stream and must not
			// disturb the caller; restoring it requires a seekable stream.
			long position = inStream.Position;
			// A short read (fewer than 8 bytes available) leaves the result false.
			if ( inStream.Read(buffer, 0, 8) == 8 )
			{
				result = IsSignature(buffer);
			}
			inStream.Position = position;
		}
		return result;
	}

	/// <summary>
	/// Used by the stream constructor to reject input whose first 8 bytes differ from the reference
	/// signature.
	/// </summary>
	private void VerifySignature()
	{
		if ( !IsSignature(this._signature) )
		{
			throw new CompoundFileException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
	}

	/// <summary>
	/// Returns false for a null array or any length other than 8, and otherwise compares byte by
	/// byte, stopping at the first mismatch.
	/// </summary>
	private static bool IsSignature(byte[] signature)
	{
		if ( signature == null || signature.Length != 8 )
		{
			return false;
		}
		for ( int i = 0; i < 8; i++ )
		{
			if ( signature[i] != _ole_signature[i] )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Stores low byte first; for example, 0xFFFE becomes FE FF. An offset past the buffer end
	/// throws from the array indexer.
	/// </summary>
	private void WriteUInt16(byte[] buffer, int offset, ushort value)
	{
		if ( buffer == null )
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		buffer[offset] = (byte)(value & 0xFF);
		buffer[offset + 1] = (byte)((value & 0xFF00) >> 8);
	}

	/// <summary>
	/// Stores the four bytes least significant first by masking and shifting right; for example,
	/// 0x1000 becomes 00 10 00 00.
	/// </summary>
	private void WriteUInt32(byte[] buffer, int offset, uint value)
	{
		if ( buffer == null )
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		buffer[offset] = (byte)(value & 0xFFu);
		value >>= 8;
		buffer[offset + 1] = (byte)(value & 0xFFu);
		value >>= 8;
		buffer[offset + 2] = (byte)(value & 0xFFu);
		value >>= 8;
		buffer[offset + 3] = (byte)(value & 0xFFu);
	}

	/// <summary>
	/// The shift is arithmetic, but masking each byte still yields the two's-complement bytes; for
	/// example, -2 becomes FE FF FF FF.
	/// </summary>
	private void WriteInt32(byte[] buffer, int offset, int value)
	{
		if ( buffer == null )
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		buffer[offset] = (byte)(value & 0xFF);
		value >>= 8;
		buffer[offset + 1] = (byte)(value & 0xFF);
		value >>= 8;
		buffer[offset + 2] = (byte)(value & 0xFF);
		value >>= 8;
		buffer[offset + 3] = (byte)(value & 0xFF);
	}

	/// <summary>
	/// A shift of 9 gives 512-byte sectors and a shift of 12 gives 4096.
	/// </summary>
	public int GetSectorSize()
	{
		return 1 << this._sectorshift;
	}

	public ushort GetMinorVersion()
	{
		return this._minorVersion;
	}

	public ushort GetMajorVersion()
	{
		return this._majorVersion;
	}

	public ushort GetByteOrder()
	{
		return this._order;
	}

	public ushort GetSectorShift()
	{
		return this._sectorshift;
	}

	public ushort GetMiniSectorShift()
	{
		return this._minisectorshift;
	}

	public ushort GetReservedWord()
	{
		return this._reserved1;
	}

	public uint GetDirectorySectorCount()
	{
		return this._directorySectorCount;
	}

	public uint GetFatSectorCount()
	{
		return this._fatSectorCount;
	}

	public int GetFirstDirectorySector()
	{
		return this._firstDirectorySector;
	}

	public void SetFirstDirectorySector(int value)
	{
		this._firstDirectorySector = value;
	}

	public int GetTransactionSignature()
	{
		return this._transactionSignature;
	}

	public void SetTransactionSignature(int value)
	{
		this._transactionSignature = value;
	}

	public int GetReserved2()
	{
		return this._reserved2;
	}

	public uint GetMiniStreamCutoff()
	{
		return this._ministreamCutOffSize;
	}

	public int GetFirstMiniFatSector()
	{
		return this._firstMiniFatSector;
	}

	public void SetFirstMiniFatSector(int value)
	{
		this._firstMiniFatSector = value;
	}

	public int GetMiniFatSectorCount()
	{
		return this._miniFatSectorCount;
	}

	public void SetMiniFatSectorCount(int value)
	{
		this._miniFatSectorCount = value;
	}

	public int GetFirstDifatSector()
	{
		return this._firstDifatSector;
	}

	public void SetFirstDifatSector(int value)
	{
		this._firstDifatSector = value;
	}

	public int GetDifatSectorCount()
	{
		return this._difatSectorCount;
	}

	public void SetDifatSectorCount(int value)
	{
		this._difatSectorCount = value;
	}

	/// <summary>
	/// Returns the live array, so changes made by the caller alter what WriteHeader and SaveHeader
	/// emit.
	/// </summary>
	public int[] GetDifatEntries()
	{
		return this._difat;
	}

	/// <summary>
	/// Writes header to the beginning of the Stream
	/// </summary>
	internal void SaveHeader(Stream inStream)
	{
		// The offsets are the same as in WriteHeader, but BitConverter.GetBytes follows the host's
		// byte order instead of always producing little-endian bytes.
		byte[] testheader = 
			new byte[CompoundFileHeader.HEADERSIZE];

		Buffer.BlockCopy(this._signature, 0, testheader, 0, 8);
		int pos = 8;
		byte[] bytes = this._clsid.ToByteArray();
		Buffer.BlockCopy(bytes, 0, testheader, pos, 16);
		pos += 16;
		bytes = BitConverter.GetBytes(this._minorVersion);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 2);
		pos += 2;
		bytes = BitConverter.GetBytes(this._majorVersion);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 2);
		pos += 2;
		bytes = BitConverter.GetBytes(this._order);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 2);
		pos += 2;
		bytes = BitConverter.GetBytes(this._sectorshift);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 2);
		pos += 2;
		bytes = BitConverter.GetBytes(this._minisectorshift);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 2);
		pos += 2;
		bytes = BitConverter.GetBytes(this._reserved1);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 2);
		pos += 2;
		bytes = BitConverter.GetBytes(this._directorySectorCount);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._fatSectorCount);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._firstDirectorySector);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._transactionSignature);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._reserved2);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._ministreamCutOffSize);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._firstMiniFatSector);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._miniFatSectorCount);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._firstDifatSector);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		bytes = BitConverter.GetBytes(this._difatSectorCount);
		Buffer.BlockCopy(bytes, 0, testheader, pos, 4);
		pos += 4;
		Buffer.BlockCopy(this._difat, 0, testheader, pos, this._difat.Length * 4);

		// Seeking to 0 makes the header overwrite the start of the stream wherever the caller left
		// the position, which requires a seekable stream.
		inStream.Position = 0L;
		inStream.Write(testheader, 0, CompoundFileHeader.HEADERSIZE);
	}

	internal long GetSectorOffset(int sector)
	{
		// Sector numbering starts after the header, so with shift 9 sector 0 is at byte 512 and
		// sector 3 at 1536 + 512 = 2048; the shift is evaluated in int before widening to long.
		return (sector << this._sectorshift) + HEADERSIZE;
	}

	internal long ComputeOffset(int sector, int offset)
	{
		// Unlike GetSectorOffset, no header size is added; ComputeOffset(3, 512) equals
		// GetSectorOffset(3) for the same shift.
		return (sector << this._sectorshift) + offset;
	}
}
