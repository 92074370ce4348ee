/*
 * Stores one picture record in two forms: a 16-byte header, a version byte and an Image, plus a
 * MemoryStream holding the picture bytes as read from a record stream. On read, the header and
 * version are consumed, the rest of the record goes into pictureStream and the Image is decoded
 * from it; for a DIB blip a 14-byte file header is synthesised in front first. On write, the Image
 * is re-encoded in the parent entry's blip format and the first 14 bytes are dropped for DIB, so
 * reading and writing mirror each other. Setting a picture recomputes the header as a hash of the
 * encoded image. FormulaToken2 wraps an extended formula token as a slice of a shared byte array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal partial class BlipRecord : BiffRecord, IDisposable, BlipPayload
{
	/// <summary>
	/// Every constructor starts with a zeroed 16-byte header and version 255; SetHeader later
	/// enforces that same length.
	/// </summary>
	public BlipRecord(BiffRecord parent) : base(parent)
	{
		header = new byte[16];
		version = 255;
	}

	public BlipRecord(BiffRecord parent, byte[] data, int offset) : base(parent, data, offset)
	{
		header = new byte[16];
		version = 255;
	}

	public BlipRecord(BiffRecord parent, Stream stream) : base(parent, stream, (RecordContext2)null)
	{
		header = new byte[16];
		version = 255;
	}

	[SpecialName]
	public Image GetPicture()
	{
		return picture;
	}

	[SpecialName]
	public void SetPicture(Image image)
	{
		if (image == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
		}
		picture = image;
		ComputeHeader();
	}

	[SpecialName]
	public byte[] GetHeader()
	{
		return header;
	}

	[SpecialName]
	public void SetHeader(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 1));
		}
		// The replacement must match the current length, so the header stays exactly 16 bytes and
		// WriteRecordData's fixed 16-byte write stays valid.
		if (data.Length != header.Length)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecodeString("", 1));
		}
		header = data;
	}

	[SpecialName]
	public byte GetVersion()
	{
		return version;
	}

	[SpecialName]
	public void SetVersion(byte value)
	{
		version = value;
	}

	[SpecialName]
	public int GetDataOffset()
	{
		return dataOffset;
	}

	[SpecialName]
	public void SetDataOffset(int value)
	{
		dataOffset = value;
	}

	[SpecialName]
	public bool HasDibBlip()
	{
		// The parent must be a BlipStoreEntryRecord, otherwise the as-cast yields null and this
		// throws.
		return (GetParent() as BlipStoreEntryRecord).BlipType() == MsoBlipType.msoblipDIB;
	}

	public override void WriteRecordData(Stream stream, int offset, List<int> offsets, List<List<BiffRecordRaw>> records)
	{
		if (GetRecordType() == 0)
		{
			SetRecordType(MsoRecords.msofbtBlipPNG);
		}
		// Record length is rebuilt from what is written: 16 header bytes plus 1 version byte plus
		// the encoded image minus the skipped prefix, e.g. a 1014-byte DIB encoding gives 17 +
		// 1000 = 1017.
		m_iLength = 0;
		stream.Write(header, 0, 16);
		m_iLength += 16;
		stream.WriteByte(version);
		m_iLength++;
		// A DIB blip holds the bitmap without its 14-byte file header, so those bytes of the
		// encoding are left out here, matching the header ReadPicture adds back.
		int skip = HasDibBlip() ? 14 : 0;
		MemoryStream memoryStream = new MemoryStream();
		picture.Save(memoryStream, BlipStoreEntryRecord.ToImageFormat((GetParent() as BlipStoreEntryRecord).BlipType()));
		memoryStream.Position = 0L;
		int length = (int)memoryStream.Length;
		byte[] buffer = new byte[10240];
		memoryStream.Position = skip;
		offset = skip;
		while (offset < length)
		{
			int read = memoryStream.Read(buffer, 0, 10240);
			stream.Write(buffer, 0, read);
			offset += read;
		}
		m_iLength += length - skip;
	}

	public override void ReadRecordData(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 12));
		}
		stream.Read(header, 0, 16);
		// Picture data starts right after the header, the extra header length (always 0 here) and
		// the version byte, i.e. at 17.
		int offset = GetExtraHeaderLength(stream) + 16;
		version = (byte)stream.ReadByte();
		offset++;
		dataOffset = offset;
		ReadPicture(stream, offset);
		picture = UnitConverter.ImageFromStream(pictureStream);
	}

	private int GetExtraHeaderLength(Stream stream)
	{
		return 0;
	}

	protected override object CloneRecord()
	{
		BlipRecord clone = (BlipRecord)base.CloneRecord();
		if (header != null)
		{
			clone.header = ArrayCopier.Copy(header);
		}
		if (pictureStream != null)
		{
			clone.pictureStream = UtilityMethods.CloneStream(pictureStream);
		}
		if (picture != null)
		{
			clone.picture = pictureStream != null ? UnitConverter.ImageFromStream(clone.pictureStream) : (Image)picture.Clone();
		}
		return clone;
	}

	private void ReadPicture(Stream stream, int offset)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 13));
		}
		if (pictureStream != null)
		{
			pictureStream.Close();
		}
		// Remaining payload is the record length minus bytes already consumed, clamped to what the
		// stream still holds; e.g. m_iLength 1017 and offset 17 give 1000 bytes.
		int length = m_iLength - offset;
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		long available = stream.Length - stream.Position;
		if (length > available)
		{
			length = (int)Math.Max(0L, available);
		}
		bool isDib = HasDibBlip();
		// For DIB, the synthesised file header adds 14 bytes, so 1000 payload bytes give a
		// fileSize of 1014.
		int fileSize = length + (isDib ? 14 : 0);
		pictureStream = new MemoryStream(length + 14);
		int remaining = length;
		if (isDib)
		{
			uint headerSize = BiffRecord.ReadUInt32(stream);
			// The peek is undone so the payload copy below starts at the bitmap header itself,
			// which it must include.
			stream.Position -= 4L;
			WriteBitmapHeader(pictureStream, fileSize, headerSize, ReadColorsUsed(stream, offset));
		}
		byte[] buffer = new byte[10240];
		int read;
		// Each read is capped by the bytes still owed, so the copy never goes past this record's
		// payload.
		while ((read = stream.Read(buffer, 0, Math.Min(10240, remaining))) > 0)
		{
			pictureStream.Write(buffer, 0, read);
			remaining -= read;
		}
		// Rewound so ImageFromStream in ReadRecordData decodes from the first byte.
		pictureStream.Position = 0L;
	}

	private uint ReadColorsUsed(Stream stream, int offset)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 2));
		}
		byte[] array = new byte[4];
		// Peeks at the 4 bytes located 32 bytes ahead, then moves back 36 so the stream position
		// is unchanged on return.
		stream.Position += 32L;
		stream.Read(array, 0, 4);
		stream.Position -= 36L;
		return BitConverter.ToUInt32(array, 0);
	}

	private void ComputeHeader()
	{
		MemoryStream memoryStream = new MemoryStream();
		// Encodes in the same format WriteRecordData uses, so the header hashes the bytes that
		// will be written.
		picture.Save(memoryStream, BlipStoreEntryRecord.ToImageFormat((GetParent() as BlipStoreEntryRecord).BlipType()));
		memoryStream.Position = 0L;
		try
		{
			// The hash overwrites the header from index 0; an MD5 digest is 16 bytes, filling it
			// exactly.
			new MD5CryptoServiceProvider().ComputeHash(memoryStream).CopyTo(header, 0);
		}
		catch (InvalidOperationException)
		{
			new MACTripleDES().ComputeHash(memoryStream).CopyTo(header, 0);
		}
	}

	public static void WriteBitmapHeader(MemoryStream ms, int fileSize, uint headerSize, uint colorsUsed)
	{
		byte[] bytes = BitConverter.GetBytes(fileSize);
		ms.Write(bitmapSignature, 0, bitmapSignature.Length);
		ms.Write(bytes, 0, bytes.Length);
		ms.Write(reservedBytes, 0, reservedBytes.Length);
		// The data offset points past the 14-byte file header, the bitmap header and 4 bytes per
		// colour entry; e.g. headerSize 40 and 256 colours give 40 + 14 + 1024 = 1078.
		uint value = headerSize + 14u + colorsUsed * 4u;
		bytes = BitConverter.GetBytes(value);
		ms.Write(bytes, 0, bytes.Length);
	}

	protected override void ReleaseStream()
	{
		if (pictureStream != null)
		{
			pictureStream.Close();
			pictureStream = null;
		}
	}

	static BlipRecord()
	{
		bitmapSignature = new byte[2] { 66, 77 };
		reservedBytes = new byte[4];
	}
}

internal partial class FormulaToken2 : ExpressionNode
{
	/// <summary>
	/// The token does not copy data; it reads size bytes of the shared array starting at offset.
	/// </summary>
	public FormulaToken2(byte[] data, int offset, int size)
	{
		this.data = data;
		this.offset = offset;
		this.size = size;
	}

	[SpecialName]
	public byte[] Data()
	{
		return data;
	}

	[SpecialName]
	public int Offset()
	{
		return offset;
	}

	[SpecialName]
	public override ValueKind2 GetTokenKind()
	{
		return ValueKind2.Extended;
	}

	[SpecialName]
	public override object GetValue()
	{
		return null;
	}

	[SpecialName]
	public override byte GetTokenCode()
	{
		return data[offset];
	}

	public override Cell Parse(FormulaContext context)
	{
		byte code = data[offset];
		if (code != 24)
		{
			return null;
		}
		byte subCode = data[offset + 1];
		if (subCode == 7)
		{
			// Sub-code 7 yields a range in one column from the stored row plus one down to row
			// 65535; stored row 4 and column 2 give rows 5 to 65535 in column 2.
			int row = BitConverter.ToUInt16(data, offset + 2) + 1;
			int column = data[offset + 4] & 0xFF;
			return new RangeReferenceToken(new CellArea2(null, row, column, 65535, column));
		}
		// Any other sub-code under code 24 evaluates to a not-available error.
		return new ErrorConstant(CalcError.NotAvailable);
	}

	public override void AppendTo(StringBuilder sb, FormulaContext context)
	{
		byte code = data[offset];
		if (code != 24)
		{
			return;
		}
		byte subCode = data[offset + 1];
		// Sub-code 7 appends the referenced cell's computed value only when it is a string; other
		// cases fall through to the fixed text at the end.
		if (subCode == 7)
		{
			CellRecord3 cell = context.Workbook.GetCells().GetCell(BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 0xFF);
			if (cell != null)
			{
				object value = cell.ComputedValue();
				if (value is string)
				{
					sb.Append((string)value);
					return;
				}
			}
		}
		else if (subCode == 29 && context != null && context.Flag == RecordFlag.Pivot)
		{
			// In pivot context, a 4-byte index names an item that the source object appends
			// itself.
			int index = BitConverter.ToInt32(data, offset + 2);
			if (context.Source is CacheField)
			{
				((CacheField)context.Source).AppendItemName(sb, index, context.GetOptions());
				return;
			}
			if (context.Source is DrawingKey)
			{
				((DrawingKey)context.Source).AppendName(sb, index);
				return;
			}
		}
		// Reached whenever nothing above appended text and returned, so some text is always
		// produced for code 24.
		sb.Append(RecordTableEnumerator.DecodeString("", 17));
	}

	public override bool IsEqualTo(Cell other)
	{
		if (other.GetKind() != ValueKind2.Extended)
		{
			return false;
		}
		FormulaToken2 token = (FormulaToken2)other;
		// Tokens of different sizes never match; the same array and offset is a fast match,
		// otherwise the bytes are compared one by one.
		if (size != token.size)
		{
			return false;
		}
		if (data == token.data && offset == token.offset)
		{
			return true;
		}
		for (int i = 0; i < size; i++)
		{
			if (data[offset + i] != token.data[token.offset + i])
			{
				return false;
			}
		}
		return true;
	}
}
