/*
 * Reads and writes a drawing record with a 36-byte header, an optional Unicode name and an
 * optional embedded blip record. ReadBody fills the header fields from the stream, reads the name,
 * and creates a child record only when the record length exceeds header plus name. Which child
 * class is built depends on whether BlipType is in the bitmap or the metafile group. WriteBody
 * writes the header with a zero size, serializes the child, then seeks back to patch the size
 * field. Clone deep-copies the child, and GetImageFormat maps blip types to System.Drawing image
 * formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Encapsules a reference to a blip within the associated form control or underlying drawing object (if any).
/// </summary>
[CLSCompliant(false)]
[MsoRecordType(MsoRecords.msofbtBSE)]
internal class MulRkRecord2 : MsoDrawingRecord
{
	private const int DEF_BSE_RECORD_SIZE = 0x24;
	/// <summary>
	/// These two groups decide which child record ReadBody creates, so a type in neither group gets
	/// no child.
	/// </summary>
	private static readonly MsoBlipType[] bitmap = new MsoBlipType[] { MsoBlipType.msoblipDIB, MsoBlipType.msoblipPNG, MsoBlipType.msoblipJPEG };
	private static readonly MsoBlipType[] metafile = new MsoBlipType[] { MsoBlipType.msoblipEMF, MsoBlipType.msoblipPICT, MsoBlipType.msoblipWMF };
	[BiffField(0, 1)]
	private byte m_bBlipType;
	[BiffField(1, 1)]
	private byte m_bTag;
	[BiffField(20, 4)]
	private uint m_cb;
	[BiffField(24, 4)]
	private uint m_dwRefCount;
	[BiffField(28, 4)]
	private uint m_ref;
	[BiffField(32, 1)]
	private byte m_tag;
	[BiffField(33, 1)]
	private byte m_cbName;
	[BiffField(34, 1)]
	private byte m_unUsed1;
	[BiffField(35, 1)]
	private byte m_unUsed2;
	private MsoDrawingRecord m_blip;
	private int m_bseiPos;
	private string ascName;
	private string m_name = string.Empty;

	public MulRkRecord2(MsoDrawingRecord parent)
		: base(parent)
	{
	}

	public MulRkRecord2(MsoDrawingRecord parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}

	public byte WinBlipType
	{
		get { return m_bBlipType; }
		set { m_bBlipType = value; }
	}

	public byte MacBlipType
	{
		get { return m_bTag; }
		set { m_bTag = value; }
	}

	public string Name
	{
		get { return m_name; }
		set
		{
			m_name = value;
			// The cast keeps only the low byte of the length, so a 300-character name stores 44
			// here.
			m_cbName = (byte)(m_name == null ? 0 : m_name.Length);
		}
	}

	public uint StreamOffset
	{
		get { return m_ref; }
		set { m_ref = value; }
	}

	public uint BlipSize
	{
		get { return m_cb; }
		set { m_cb = value; }
	}

	public uint ReferenceCount
	{
		get { return m_dwRefCount; }
		set { m_dwRefCount = value; }
	}

	public MsoBlipUsage Usage
	{
		get { return (MsoBlipUsage)m_tag; }
		set { m_tag = (byte)value; }
	}

	public byte NameLength
	{
		get { return m_cbName; }
	}

	public byte Reserved1
	{
		get { return m_unUsed1; }
	}

	public byte Reserved2
	{
		get { return m_unUsed2; }
	}

	public MsoBlipType BlipType
	{
		// The blip type is kept in the base record type, not in m_bBlipType.
		get { return (MsoBlipType)MsoRecordType; }
		set { MsoRecordType = (int)value; }
	}

	public MsoObject Blip
	{
		get { return m_blip as MsoObject; }
		set { m_blip = value as MsoDrawingRecord; }
	}

	public override bool IsComplex
	{
		get { return true; }
	}

	public int Tag
	{
		get { return m_bseiPos; }
		set { m_bseiPos = value; }
	}

	public string LinkPath
	{
		get { return ascName; }
		set { ascName = value; }
	}

	public override void WriteBody(System.IO.Stream iStream, int iOffset, List<int> lstContinue, List<List<BiffRecordRaw>> records)
	{
		m_cb = 0;
		m_cbName = 0;

		m_iLength = DEF_BSE_RECORD_SIZE;
		iStream.WriteByte(m_bBlipType);
		iStream.WriteByte(m_bTag);

		// Skips 18 bytes after the two type bytes, so the size field lands at offset 20 as its
		// BiffField attribute declares.
		iStream.Position += 0x12;

		// Position of the size field, saved so it can be overwritten once the child's serialized
		// length is known.
		long recLenPos = iStream.Position;
		MsoDrawingRecord.Write(iStream, m_cb);
		MsoDrawingRecord.Write(iStream, m_dwRefCount);
		MsoDrawingRecord.Write(iStream, m_ref);

		iStream.WriteByte(m_tag);
		iStream.WriteByte(m_cbName);
		iStream.WriteByte(m_unUsed1);
		iStream.WriteByte(m_unUsed2);

		if (m_cbName > 0)
		{
			byte[] tmpArray = System.Text.Encoding.Unicode.GetBytes(m_name);
			int length = tmpArray.Length;
			iStream.Write(tmpArray, 0, length);
			m_iLength += length;
		}

		if (null != m_blip)
		{
			long tmpPos = iStream.Position;
			m_blip.Serialize(iStream);

			// The child's size comes from the stream positions before and after Serialize, not
			// from anything stored in the child.
			m_cb = (uint)(iStream.Position - tmpPos);

			m_iLength += (int)m_cb;

			long pos = iStream.Position;
			// Seek back, overwrite the zero size written earlier, then return to the end so later
			// writes follow the child.
			iStream.Position = recLenPos;

			MsoDrawingRecord.Write(iStream, (m_cb));

			iStream.Position = pos;
		}
	}

	public override void ReadBody(System.IO.Stream iStream)
	{
		m_bBlipType = (byte)iStream.ReadByte();
		m_bTag = (byte)iStream.ReadByte();

		// Skips the same 18 bytes that WriteBody skips, so both methods agree on the offsets of
		// the remaining fields.
		iStream.Position += 18;

		m_cb = MsoDrawingRecord.ReadUInt32(iStream);
		m_dwRefCount = MsoDrawingRecord.ReadUInt32(iStream);
		m_ref = MsoDrawingRecord.ReadUInt32(iStream);
		m_tag = (byte)iStream.ReadByte();

		m_cbName = (byte)iStream.ReadByte();
		m_unUsed1 = (byte)iStream.ReadByte();
		m_unUsed2 = (byte)iStream.ReadByte();

		// Header size 36 = 2 type bytes + 18 skipped + 12 for three uints + 4 single bytes.
		int iLength = DEF_BSE_RECORD_SIZE;

		if (m_cbName > 0)
		{
			byte[] b = new byte[m_cbName];
			iStream.Read(b, 0, m_cbName);

			this.m_name = System.Text.Encoding.Unicode.GetString(b, 0, b.Length);
			iLength += (int)m_cbName;
		}

		// When header plus name fill the whole record length, no child follows, so any previous
		// child is dropped.
		if (iLength == m_iLength)
		{
			m_blip = null;
			return;
		}

		if (Array.IndexOf<MsoBlipType>(bitmap, this.BlipType) != -1)
		{
			// Bitmap types get a NullRecord and metafile types a PlaceholderRecord, each reading
			// from the same stream position.
			m_blip = new NullRecord(this, iStream);
			return;
		}

		if (Array.IndexOf<MsoBlipType>(metafile, this.BlipType) != -1)
		{
			m_blip = new PlaceholderRecord(this, iStream);
		}
	}

	protected override object Clone()
	{
		MulRkRecord2 ret = (MulRkRecord2)base.Clone();

		if (m_blip != null)
		{
			// The child is cloned with the copy as its parent, so the two records never share one
			// child.
			ret.m_blip = (MsoDrawingRecord)m_blip.Clone(ret);
		}

		return ret;
	}
	#region Static methods

	public static ImageFormat GetImageFormat(MsoBlipType blipType)
	{
		switch (blipType)
		{
			case MsoBlipType.msoblipEMF:
				return ImageFormat.Emf;
			case MsoBlipType.msoblipJPEG:
				return ImageFormat.Jpeg;
			case MsoBlipType.msoblipWMF:
				return ImageFormat.Wmf;
			case MsoBlipType.msoblipDIB:
				return ImageFormat.Bmp;
			case MsoBlipType.msoblipPICT:
			case MsoBlipType.msoblipPNG:
			// PICT and any type not listed fall back to Png.
			default:
				return ImageFormat.Png;
		}
	}

	#endregion
}
