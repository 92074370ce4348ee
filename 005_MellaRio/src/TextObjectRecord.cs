/*
 * BIFF text-object record laid out as fixed 18-byte fields. ParseFields and WriteFields use the
 * same offsets: options at 0, rotation at 2, control info at 4, a reserved word at 8, text length
 * at 10, formatting runs at 12 and a 32-bit tail at 14. The alignments are packed into bit ranges
 * of the options word.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.TextObject)]
[CLSCompliant(false)]
internal class TextObjectRecord : BiffRecord3
{
	private ushort m_iOpts;

	private bool m_bWrapText;

	private ushort m_iRotation;

	private uint m_iControlInfo;

	private ushort m_iReservedA;

	private ushort m_iTextLen;

	private ushort m_iFormattingRuns;

	private uint m_iReservedTail;

	public CommentHAlignType HorizontalAlignment
	{
		get
		{
			// Mask 14 selects bits 1–3. Horizontal value 2 is stored as 4 within that mask.
			return (CommentHAlignType)(BiffRecordRaw.coe(m_iOpts, (ushort)14) >> 1);
		}
		set
		{
			BiffRecordRaw.coe(ref m_iOpts, (ushort)14, (ushort)((ushort)value << 1));
		}
	}

	public CommentVAlignType VerticalAlignment
	{
		get
		{
			// Mask 112 selects bits 4–6, so vertical value 3 is stored as 48.
			return (CommentVAlignType)(BiffRecordRaw.coe(m_iOpts, (ushort)112) >> 4);
		}
		set
		{
			BiffRecordRaw.coe(ref m_iOpts, (ushort)112, (ushort)((ushort)value << 4));
		}
	}

	public bool WrapText
	{
		get
		{
			return m_bWrapText;
		}
		set
		{
			m_bWrapText = value;
		}
	}

	public TextRotationType Rotation
	{
		get
		{
			return (TextRotationType)m_iRotation;
		}
		set
		{
			m_iRotation = (ushort)value;
		}
	}

	public ushort TextLength
	{
		get
		{
			return m_iTextLen;
		}
		set
		{
			m_iTextLen = value;
		}
	}

	public ushort FormattingRunLength
	{
		get
		{
			return m_iFormattingRuns;
		}
		set
		{
			m_iFormattingRuns = value;
		}
	}

	public uint ControlInfo => m_iControlInfo;

	public ushort ReservedA => m_iReservedA;

	public uint ReservedTail => m_iReservedTail;

	public override int RecordIdentifier()
	{
		return 18;
	}

	public override int FixedRecordSize()
	{
		return 18;
	}

	public TextObjectRecord()
	{
	}

	public TextObjectRecord(Stream iStream, out int iLen)
		: base(iStream, out iLen)
	{
	}

	public TextObjectRecord(int iOpts)
		: base(iOpts)
	{
	}

	public override void ParseFields()
	{
		m_iOpts = ers(0);
		m_bWrapText = erz(1, 1);
		m_iRotation = ers(2);
		m_iControlInfo = erv(4);
		m_iReservedA = ers(8);
		m_iTextLen = ers(10);
		m_iFormattingRuns = ers(12);
		m_iReservedTail = erv(14);
		// Once the fields are parsed, the raw data buffer is replaced by an empty array.
		ero = new byte[0];
	}

	public override void WriteFields(ExcelVersion version)
	{
		// The buffer is rebuilt at MinimumRecordSize before the fields are written back at their
		// parse offsets.
		m_iLength = MinimumRecordSize;
		ero = new byte[m_iLength];
		this.__n5feceb66ffc86f38d952786c(0, m_iOpts);
		this.__n5feceb66ffc86f38d952786c(1, m_bWrapText, 2);
		this.__n5feceb66ffc86f38d952786c(1, m_bWrapText, 1);
		this.__n5feceb66ffc86f38d952786c(2, m_iRotation);
		this.__n5feceb66ffc86f38d952786c(4, m_iControlInfo);
		this.__n5feceb66ffc86f38d952786c(8, m_iReservedA);
		this.__n5feceb66ffc86f38d952786c(10, m_iTextLen);
		this.__n5feceb66ffc86f38d952786c(12, m_iFormattingRuns);
		this.__n5feceb66ffc86f38d952786c(14, m_iReservedTail);
	}
}
