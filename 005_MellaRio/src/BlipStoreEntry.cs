/*
 * Reads and writes a blip store entry record. The record has a fixed 36-byte header holding blip
 * types, size, reference count, file offset, usage and name length, and may be followed by a name
 * and an embedded picture record kept as its single child. ReadContent parses the header, then
 * picks BlipRecord2 or BlipRecord as the child by looking up the blip type in two static arrays.
 * WriteContent2 writes the header with a zero size, saves the child, then seeks back to patch in
 * the real size. GetImageFormat maps a blip type to a System.Drawing image format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[RecordTypeAttribute2(MsoRecords.msofbtBSE)]
[CLSCompliant(false)]
internal class BlipStoreEntry : BiffRecord4
{
	/// <summary>
	/// Blip types whose payload ReadContent parses with BlipRecord2; filled by the static
	/// constructor.
	/// </summary>
	private static MsoBlipType[] brtsTypes;
	/// <summary>
	/// Blip types whose payload ReadContent parses with BlipRecord; filled by the static
	/// constructor.
	/// </summary>
	private static MsoBlipType[] dibTypes;

	private byte win32BlipType;
	private byte macBlipType;
	private uint size;
	private uint referenceCount;
	private uint fileOffset;
	private byte usage;
	private byte nameLength;
	private byte padding1;
	private byte padding2;
	private string name;
	/// <summary>
	/// The embedded picture record; null when the entry carries no payload.
	/// </summary>
	private BiffRecord4 child;
	private int tag;
	private string description;

	public BlipStoreEntry(BiffRecord4 parent)
		: base(parent)
	{
		name = string.Empty;
	}

	public BlipStoreEntry(BiffRecord4 parent, byte[] arrData, int iOffset)
		: base(parent, arrData, iOffset)
	{
		name = string.Empty;
	}

	public byte Win32BlipType
	{
		get { return win32BlipType; }
		set { win32BlipType = value; }
	}

	public byte MacBlipType
	{
		get { return macBlipType; }
		set { macBlipType = value; }
	}

	public string Name
	{
		get { return name; }
		set
		{
			name = value;
			// Keeps nameLength equal to the string's character count; a null name gives 0.
			nameLength = (byte)(value == null ? 0 : name.Length);
		}
	}

	public uint Size
	{
		get { return size; }
		set { size = value; }
	}

	public uint ReferenceCount
	{
		get { return referenceCount; }
		set { referenceCount = value; }
	}

	public uint FileOffset
	{
		get { return fileOffset; }
		set { fileOffset = value; }
	}

	public MsoBlipUsage Usage
	{
		get { return (MsoBlipUsage)usage; }
		set { usage = (byte)value; }
	}

	public byte NameLength
	{
		get { return nameLength; }
	}

	public byte Padding1
	{
		get { return padding1; }
	}

	public byte Padding2
	{
		get { return padding2; }
	}

	public MsoBlipType BlipType
	{
		// The blip type has no field of its own and is stored in the base record's Instance value.
		get { return (MsoBlipType)Instance; }
		set { Instance = (int)value; }
	}

	public BlipPayload BlipData
	{
		// Returns null when the child is not a BlipPayload; the setter likewise stores null for a
		// value that is not a BiffRecord4.
		get { return child as BlipPayload; }
		set { child = value as BiffRecord4; }
	}

	public override bool HasChildren
	{
		get { return true; }
	}

	public int Tag
	{
		get { return tag; }
		set { tag = value; }
	}

	public string Description
	{
		get { return description; }
		set { description = value; }
	}

	public override void WriteContent2(Stream stream, int level, List<int> continueOffset, List<List<BiffRecordRaw>> btRecords)
	{
		this.size = 0u;
		this.nameLength = 0;
		// 36 is the fixed header: two type bytes, 18 skipped bytes, three 4-byte values and four
		// single bytes (2 + 18 + 12 + 4).
		this.m_iLength = 36;

		stream.WriteByte(this.win32BlipType);
		stream.WriteByte(this.macBlipType);

		// These 18 bytes are skipped rather than written, and the position of the size field is
		// remembered so it can be patched once the child's length is known.
		stream.Position += 18;
		long offsetPosition = stream.Position;

		BiffRecord4.WriteUInt32(stream, this.size);
		BiffRecord4.WriteUInt32(stream, this.referenceCount);
		BiffRecord4.WriteUInt32(stream, this.fileOffset);

		stream.WriteByte(this.usage);
		stream.WriteByte(this.nameLength);
		stream.WriteByte(this.padding1);
		stream.WriteByte(this.padding2);

		if (nameLength > 0)
		{
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(name);
			int length = bytes.Length;
			stream.Write(bytes, 0, length);
			this.m_iLength += length;
		}

		if (this.child != null)
		{
			long offset = stream.Position;
			this.child.Save(stream);

			// Size is the number of bytes the child wrote; a child ending 500 bytes after offset
			// gives size 500 and, with no name, m_iLength 536.
			this.size = (uint)(stream.Position - offset);

			this.m_iLength += (int)this.size;

			offset = stream.Position;
			// Seeking back needs a seekable stream; the end position is restored afterwards so the
			// next record follows the child.
			stream.Position = offsetPosition;
			BiffRecord4.WriteUInt32(stream, size);
			stream.Position = offset;
		}
	}

	public override void ReadContent(Stream stream)
	{
		this.win32BlipType = (byte)stream.ReadByte();
		this.macBlipType = (byte)stream.ReadByte();

		stream.Position += 18;
		this.size = BiffRecord4.ReadUInt32(stream);
		this.referenceCount = BiffRecord4.ReadUInt32(stream);
		this.fileOffset = BiffRecord4.ReadUInt32(stream);
		this.usage = (byte)stream.ReadByte();
		this.nameLength = (byte)stream.ReadByte();
		this.padding1 = (byte)stream.ReadByte();
		this.padding2 = (byte)stream.ReadByte();

		int readLength = 36;

		if (nameLength > 0)
		{
			byte[] bytes = new byte[nameLength];
			stream.Read(bytes, 0, nameLength);
			this.name = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
			readLength += nameLength;
		}

		// When the header and name already fill m_iLength, no picture payload follows.
		if (readLength == m_iLength)
		{
			child = null;
			return;
		}

		// A type found in neither array leaves child as it was.
		if (Array.IndexOf(brtsTypes, this.BlipType) != -1)
		{
			child = new BlipRecord2(this, stream);
		}
		else if (Array.IndexOf(dibTypes, this.BlipType) != -1)
		{
			child = new BlipRecord(this, stream);
		}
	}

	protected override object InternalClone()
	{
		BlipStoreEntry copy = (BlipStoreEntry)base.InternalClone();
		if (child != null)
			copy.child = child.CloneWithParent(copy);
		return copy;
	}

	public static System.Drawing.Imaging.ImageFormat GetImageFormat(MsoBlipType type)
	{
		switch (type)
		{
			case MsoBlipType.msoblipEMF:
				return System.Drawing.Imaging.ImageFormat.Emf;
			case MsoBlipType.msoblipJPEG:
				return System.Drawing.Imaging.ImageFormat.Jpeg;
			case MsoBlipType.msoblipWMF:
				return System.Drawing.Imaging.ImageFormat.Wmf;
			case MsoBlipType.msoblipDIB:
				return System.Drawing.Imaging.ImageFormat.Bmp;
			// PICT, PNG and any type not listed above all map to Png.
			case MsoBlipType.msoblipPICT:
			case MsoBlipType.msoblipPNG:
			default:
				return System.Drawing.Imaging.ImageFormat.Png;
		}
	}

	static BlipStoreEntry()
	{
		// The two arrays share no type, so at most one branch in ReadContent can match.
		brtsTypes = new MsoBlipType[] { MsoBlipType.msoblipDIB, MsoBlipType.msoblipPNG,
										  MsoBlipType.msoblipJPEG };
		dibTypes = new MsoBlipType[] { MsoBlipType.msoblipEMF,
										MsoBlipType.msoblipPICT,
										MsoBlipType.msoblipWMF };
	}
}
