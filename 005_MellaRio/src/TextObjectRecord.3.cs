/*
 * Holds the fixed fields of an 18-byte text-object record, decoding them from raw bytes in
 * ReadFields and writing them back in Serialize. Horizontal and vertical alignment are packed into
 * separate bit ranges of one options word. Rotation, spacing, width and the position values each
 * keep their own field, and Left, Top and Height have no setters.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.TextObject)]
internal partial class TextObjectRecord : BiffRecord
{
	public CommentHAlignType HAlignment
	{
		get
		{
			// Mask 14 covers bits 1–3 of options, which are shifted down by one, so an options
			// value of 0x0006 reads as alignment 3.
			return (CommentHAlignType)(BiffRecordRaw.CheckBit(this.options, 14) >> 1);
		}
		set
		{
			BiffRecordRaw.SetBits(ref this.options, 14, (ushort)((ushort)value << 1));
		}
	}

	public CommentVAlignType VAlignment
	{
		get
		{
			// Mask 0x70 covers bits 4–6 of options, which are shifted down by four; the setter
			// shifts up by the same amount.
			return (CommentVAlignType)(BiffRecordRaw.CheckBit(this.options, 0x70) >> 4);
		}
		set
		{
			BiffRecordRaw.SetBits(ref this.options, 0x70, (ushort)((ushort)value << 4));
		}
	}

	public bool Locked
	{
		get
		{
			return this.locked;
		}
		set
		{
			this.locked = value;
		}
	}

	public TextRotationType TextRotation
	{
		get
		{
			return (TextRotationType)this.orientation;
		}
		set
		{
			this.orientation = (ushort)value;
		}
	}

	public ushort Spacing
	{
		get
		{
			return this.spacing;
		}
		set
		{
			this.spacing = value;
		}
	}

	public ushort Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	public uint Left
	{
		get
		{
			return this.left;
		}
	}

	public ushort Top
	{
		get
		{
			return this.top;
		}
	}

	public uint Height
	{
		get
		{
			return this.height;
		}
	}

	public override int RecordType
	{
		get
		{
			return 18;
		}
	}

	public override int MinimumRecordSize
	{
		get
		{
			return 18;
		}
	}

	public TextObjectRecord()
	{
	}

	public TextObjectRecord(Stream stream, out int size)
		: base(stream, out size)
	{
	}

	public TextObjectRecord(int biffVersion)
		: base(biffVersion)
	{
	}

	public override void ReadFields()
	{
		options = ReadUInt16(0);
		locked = ReadBit(1, 1);
		orientation = ReadUInt16(2);
		left = ReadUInt32(4);
		top = ReadUInt16(8);
		spacing = ReadUInt16(10);
		width = ReadUInt16(12);
		height = ReadUInt32(14);
		// The raw bytes are dropped after parsing, and Serialize rebuilds the buffer from the
		// fields.
		m_arrRawData = new byte[0];
	}

	public override void Serialize(ExcelVersion version)
	{
		// The buffer is always sized to MinimumRecordSize, 18 bytes, so the four-byte height at
		// offset 14 fills it exactly.
		m_iLength = MinimumRecordSize;
		m_arrRawData = new byte[m_iLength];
		WriteByteArray(0, options);
		WriteByteArray(1, locked, 2);
		WriteByteArray(1, locked, 1);
		WriteByteArray(2, orientation);
		WriteByteArray(4, left);
		WriteByteArray(8, top);
		WriteByteArray(10, spacing);
		WriteByteArray(12, width);
		WriteByteArray(14, height);
	}
}
