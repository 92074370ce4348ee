/*
 * Reads and writes a drawing record that describes one stored image (blip): a fixed 36-byte
 * header, an optional name, and an optional embedded image record. ReadContent parses the header,
 * then builds the embedded record as a DeflatedBlip or a MetafileBlipRecord, depending on which of
 * the two static type lists holds BlipType. WriteContent writes the header with a zero size
 * placeholder, serializes the embedded record, then seeks back to store its measured size. Cloning
 * copies the embedded record and re-parents it to the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Base image info. 
/// </summary>
[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtBSE)]
internal class BlipStoreEntry : BiffRecordBase2
{
	#region Fields

	private byte m_btWin32;
	private byte m_btMacOS;

	private string m_nameOfReferencedBlip = string.Empty;

	private uint m_imageSize;
	private uint m_blipOffset;
	private uint m_tagValue;
	private byte m_usage;
	private byte m_nameLength;
	private byte m_flags;
	private byte m_options;

	/// <summary>
	/// Embedded image record; null when the entry carries no image data.
	/// </summary>
	protected BiffRecordBase2 m_image = null;

	private int m_level;
	private string m_linkPath;

	/// <summary>
	/// Blip types stored as bitmap data.
	/// </summary>
	private static MsoBlipType[] signatures;

	/// <summary>
	/// Blip types stored as metafile data.
	/// </summary>
	private static MsoBlipType[] tempSignatures;
	#endregion // Fields

	#region Constructors

	public BlipStoreEntry(BiffRecordBase2 parent) : base(parent)
	{
		this.Name = string.Empty;
	}


	public BlipStoreEntry(BiffRecordBase2 parent, byte[] sourceData, int position)
		: base(parent, sourceData, position)
	{
		this.Name = string.Empty;
	}
	#endregion


	#region Properties

	public byte Win32BlipType
	{
		get { return m_btWin32; }
		set { m_btWin32 = value; }
	}

	public byte MacBlipType
	{
		get { return m_btMacOS; }
		set { m_btMacOS = value; }
	}

	public string Name
	{
		get { return m_nameOfReferencedBlip; }
		set
		{
			m_nameOfReferencedBlip = value;
			// Keeps the stored length in step with Name; a null name gives a length of 0.
			m_nameLength = (byte)(m_nameOfReferencedBlip != null ? m_nameOfReferencedBlip.Length : 0);
		}
	}

	public uint BlipSize
	{
		get { return m_imageSize; }
		set { m_imageSize = value; }
	}

	public uint BlipOffset
	{
		get { return m_blipOffset; }
		set { m_blipOffset = value; }
	}

	public uint TagValue
	{
		get { return m_tagValue; }
		set { m_tagValue = value; }
	}

	public MsoBlipUsage Usage
	{
		get { return (MsoBlipUsage)m_usage; }
		set { m_usage = (byte)value; }
	}

	public byte NameLength
	{
		get { return m_nameLength; }
	}

	public byte Flags
	{
		get { return m_flags; }
	}

	public byte Options
	{
		get { return m_options; }
	}

	public MsoBlipType BlipType
	{
		// The blip type is held in the base record's Instance field rather than in a field of its
		// own.
		get { return (MsoBlipType)Instance; }
		set { Instance = (int)value; }
	}

	public IBlipData BlipData
	{
		get { return m_image as IBlipData; }
		set { m_image = value as BiffRecordBase2; }
	}


	public int Level
	{
		get { return m_level; }
		set { m_level = value; }
	}

	public string LinkPath
	{
		get { return m_linkPath; }
		set { m_linkPath = value; }
	}
	#endregion // Properties

	#region Methods

	public override bool DefultSerialize
	{
		get { return true; }
	}


	#endregion //Methods

	#region Helper Methods
	public override void WriteContent(Stream stm, int offset, List<int> lstContinueOffset, List<List<BiffRecordRaw>> arrRecords)
	{
		int imageSizeOffset = -1;

		// The header is 2 type bytes, 18 skipped bytes, three 4-byte values and 4 single bytes, so
		// 2 + 18 + 12 + 4 = 36, which is the starting record length.
		this.BlipSize = 0;
		m_nameLength = 0;
		m_iLength = 36;
		stm.WriteByte(this.Win32BlipType);
		stm.WriteByte(this.MacBlipType);
		// Moves past these 18 bytes without writing them.
		stm.Position += 18;
		// Remembers where the size field goes so it can be patched once the image length is known.
		imageSizeOffset = (int)stm.Position;
		WriteUInt32(stm, this.BlipSize);
		WriteUInt32(stm, this.BlipOffset);
		WriteUInt32(stm, this.TagValue);

		stm.WriteByte(m_usage);
		stm.WriteByte(m_nameLength);
		stm.WriteByte(m_flags);
		stm.WriteByte(m_options);

		if (m_image != null)
		{
			long prevPos = stm.Position;
			m_image.Serialize(stm);
			// The size is the byte count Serialize actually wrote. For example, 1000 bytes gives
			// BlipSize 1000 and a record length of 1036.
			this.BlipSize = (uint)(stm.Position - prevPos);
			m_iLength += (int)BlipSize;
			long distance = stm.Position;
			// Seeks back to overwrite the zero placeholder, then restores the position so later
			// writes follow the image.
			stm.Position = imageSizeOffset;
			WriteUInt32(stm, this.BlipSize);
			stm.Position = distance;
		}

	}

	/// <summary>
	/// Reads record data from stream.
	/// </summary>
	/// <param name="stm">Stream to read from.</param>
	public override void ReadContent(Stream stm)
	{
		// Reads the same layout that WriteContent writes.
		m_btWin32 = (byte)stm.ReadByte();
		m_btMacOS = (byte)stm.ReadByte();
		stm.Position += 18;
		m_imageSize = ReadUInt32(stm);
		m_blipOffset = ReadUInt32(stm);
		m_tagValue = ReadUInt32(stm);
		m_usage = (byte)stm.ReadByte();
		m_nameLength = (byte)stm.ReadByte();
		m_flags = (byte)stm.ReadByte();
		m_options = (byte)stm.ReadByte();

		int lengthOfDataRead = 36;
		if (m_nameLength > 0)
		{
			byte[] asciiBytes = new byte[m_nameLength];
			stm.Read(asciiBytes, 0, (int)m_nameLength);
			// Decodes the bytes as UTF-16, so a length of n bytes yields n/2 characters.
			m_nameOfReferencedBlip = System.Text.Encoding.Unicode.GetString(asciiBytes, 0, asciiBytes.Length);
			lengthOfDataRead += m_nameLength;
		}

		// If the header and name account for the whole record length, there is no embedded image
		// to parse.
		if (lengthOfDataRead == m_iLength)
		{
			m_image = null;
			return;
		}

		// A type found in neither list leaves m_image unchanged.
		if (Array.IndexOf(signatures, this.BlipType) != -1)
		{ // DIB, PNG or JPEG
			m_image = new DeflatedBlip(this, stm);
		}
		else if (Array.IndexOf(tempSignatures, this.BlipType) != -1)
		{
			m_image = new MetafileBlipRecord(this, stm);
		}
	}

	protected override object InternalClone()
	{
		// Clones the embedded record with the new entry as its parent, so the copy does not share
		// its child with the original.
		BlipStoreEntry blip = (BlipStoreEntry)base.InternalClone();
		if (m_image != null)
			blip.m_image = m_image.CloneWithParent(blip);
		return blip;
	}
	#endregion

	/// <summary>
	/// Returns the image format of any MsoBlip type.
	/// </summary>
	/// <param name="type">MsoBlipType</param>
	/// <returns>Image format.</returns>
	public static System.Drawing.Imaging.ImageFormat ToImageFormat(MsoBlipType type)
	{
		// PICT is reported as Png, and any unlisted type also falls back to Png.
		switch (type)
		{
			case MsoBlipType.msoblipEMF: return System.Drawing.Imaging.ImageFormat.Emf;
			case MsoBlipType.msoblipJPEG: return System.Drawing.Imaging.ImageFormat.Jpeg;
			case MsoBlipType.msoblipWMF: return System.Drawing.Imaging.ImageFormat.Wmf;
			case MsoBlipType.msoblipDIB: return System.Drawing.Imaging.ImageFormat.Bmp;
			case MsoBlipType.msoblipPICT: case MsoBlipType.msoblipPNG: return System.Drawing.Imaging.ImageFormat.Png;
		}
		return System.Drawing.Imaging.ImageFormat.Png;
	}

	/// <summary>
	/// Fills both lookup lists once, before any instance can call ReadContent.
	/// </summary>
	static BlipStoreEntry()
	{
		signatures = new MsoBlipType[] {
			MsoBlipType.msoblipDIB,
			MsoBlipType.msoblipPNG,
			MsoBlipType.msoblipJPEG
		};

		tempSignatures = new MsoBlipType[] {
			MsoBlipType.msoblipEMF,
			MsoBlipType.msoblipPICT,
			MsoBlipType.msoblipWMF
		};
	}

}
