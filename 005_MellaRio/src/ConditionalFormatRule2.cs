/*
 * Holds one fixed-layout conditional formatting rule record and moves it between its fields and a
 * DataProvider. Bytes 0 and 1 are the condition type and comparison operator. Bytes 2–3 are an
 * option word whose bits are also mirrored in separate boolean fields. Bytes 4–7 are the two
 * formula lengths. ParseStructure fills the fields from the buffer, InfillInternalData writes them
 * back in the same layout, and GetStoreSize reports the size InfillInternalData writes: 8 bytes,
 * or 12 when a parsed record carried an extra 32-bit value at offset 8.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.RuleData)]
internal class ConditionalFormatRule2 : BiffRecordRaw, IRecordStorage
{
	private const int DefaultRecordSize = 8;

	/// <summary>
	/// 240 is 0xF0, bits 4–7 of the option word, where PatternIndex lives.
	/// </summary>
	private const ushort PatternIndexMask = 240;

	private const ushort PatternIndexShift = 4;

	[BiffField(0, 1)]
	private byte m_conditionType;

	[BiffField(1, 1)]
	private byte m_comparisonOperator;

	/// <summary>
	/// Whole option word; on write the boolean fields below overwrite their own bits, so only bits
	/// 4–7 of byte 2 and bit 0 of byte 3 come from this word alone.
	/// </summary>
	[BiffField(2, 2)]
	private ushort m_optionFlags;

	[BiffField(2, 0, TFieldType.Bit)]
	private bool m_hasFontFormat;

	[BiffField(2, 1, TFieldType.Bit)]
	private bool m_hasAlignmentFormat;

	[BiffField(2, 2, TFieldType.Bit)]
	private bool m_hasBorderFormat;

	[BiffField(2, 3, TFieldType.Bit)]
	private bool m_hasPatternFormat;

	[BiffField(3, 1, TFieldType.Bit)]
	private bool m_hasLeftBorder;

	[BiffField(3, 2, TFieldType.Bit)]
	private bool m_hasRightBorder;

	[BiffField(3, 3, TFieldType.Bit)]
	private bool m_hasTopBorder;

	[BiffField(3, 4, TFieldType.Bit)]
	private bool m_hasBottomBorder;

	[BiffField(3, 5, TFieldType.Bit)]
	private bool m_hasPatternForeground;

	[BiffField(3, 6, TFieldType.Bit)]
	private bool m_hasPatternBackground;

	[BiffField(3, 7, TFieldType.Bit)]
	private bool m_hasProtection;

	[BiffField(4, 2)]
	private ushort m_formula1Length;

	[BiffField(6, 2)]
	private ushort m_formula2Length;

	/// <summary>
	/// Null unless a parsed record was longer than 8 bytes; when set it adds 4 bytes to the stored
	/// size.
	/// </summary>
	private int? m_extraData;

	public ConditionalFormatRule2()
	{
	}

	public ConditionalFormatRule2(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ConditionalFormatRule2(int recordSize)
		: base(recordSize)
	{
	}

	public byte ConditionType
	{
		get
		{
			return m_conditionType;
		}
		set
		{
			m_conditionType = value;
		}
	}

	public byte ComparisonOperator
	{
		get
		{
			return m_comparisonOperator;
		}
		set
		{
			m_comparisonOperator = value;
		}
	}

	public ushort OptionFlags
	{
		get
		{
			return m_optionFlags;
		}
	}

	public bool HasFontFormat
	{
		get
		{
			return m_hasFontFormat;
		}
		set
		{
			m_hasFontFormat = value;
		}
	}

	public bool HasAlignmentFormat
	{
		get
		{
			return m_hasAlignmentFormat;
		}
		set
		{
			m_hasAlignmentFormat = value;
		}
	}

	public bool HasBorderFormat
	{
		get
		{
			return m_hasBorderFormat;
		}
		set
		{
			m_hasBorderFormat = value;
		}
	}

	public bool HasPatternFormat
	{
		get
		{
			return m_hasPatternFormat;
		}
		set
		{
			m_hasPatternFormat = value;
		}
	}

	/// <summary>
	/// Taken from bits 4–7 of m_optionFlags: a word of 0x0053 masks to 0x50 and shifts down to 5,
	/// and setting 5 passes 0x50 with the mask to SetUInt16BitsByMask. It changes only
	/// m_optionFlags, so it reaches the output through the word written in InfillInternalData.
	/// </summary>
	public ushort PatternIndex
	{
		get
		{
			return (ushort)(BiffRecordRaw.GetUInt16BitsByMask(m_optionFlags, PatternIndexMask) >> PatternIndexShift);
		}
		set
		{
			ushort shifted = (ushort)(value << PatternIndexShift);
			BiffRecordRaw.SetUInt16BitsByMask(ref m_optionFlags, PatternIndexMask, shifted);
		}
	}

	public bool HasLeftBorder
	{
		get
		{
			return m_hasLeftBorder;
		}
		set
		{
			m_hasLeftBorder = value;
		}
	}

	public bool HasRightBorder
	{
		get
		{
			return m_hasRightBorder;
		}
		set
		{
			m_hasRightBorder = value;
		}
	}

	public bool HasTopBorder
	{
		get
		{
			return m_hasTopBorder;
		}
		set
		{
			m_hasTopBorder = value;
		}
	}

	public bool HasBottomBorder
	{
		get
		{
			return m_hasBottomBorder;
		}
		set
		{
			m_hasBottomBorder = value;
		}
	}

	public bool HasPatternForeground
	{
		get
		{
			return m_hasPatternForeground;
		}
		set
		{
			m_hasPatternForeground = value;
		}
	}

	public bool HasPatternBackground
	{
		get
		{
			return m_hasPatternBackground;
		}
		set
		{
			m_hasPatternBackground = value;
		}
	}

	public bool HasProtection
	{
		get
		{
			return m_hasProtection;
		}
		set
		{
			m_hasProtection = value;
		}
	}

	public ushort Formula1Length
	{
		get
		{
			return m_formula1Length;
		}
		set
		{
			m_formula1Length = value;
		}
	}

	public ushort Formula2Length
	{
		get
		{
			return m_formula2Length;
		}
		set
		{
			m_formula2Length = value;
		}
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_conditionType = provider.ReadByte(offset);
		m_comparisonOperator = provider.ReadByte(offset + 1);
		// The whole word is read first so bits with no boolean field, such as PatternIndex, stay
		// in m_optionFlags.
		m_optionFlags = provider.ReadUInt16(offset + 2);
		m_hasFontFormat = provider.ReadBit(offset + 2, 0);
		m_hasAlignmentFormat = provider.ReadBit(offset + 2, 1);
		m_hasBorderFormat = provider.ReadBit(offset + 2, 2);
		m_hasPatternFormat = provider.ReadBit(offset + 2, 3);
		m_hasLeftBorder = provider.ReadBit(offset + 3, 1);
		m_hasRightBorder = provider.ReadBit(offset + 3, 2);
		m_hasTopBorder = provider.ReadBit(offset + 3, 3);
		m_hasBottomBorder = provider.ReadBit(offset + 3, 4);
		m_hasPatternForeground = provider.ReadBit(offset + 3, 5);
		m_hasPatternBackground = provider.ReadBit(offset + 3, 6);
		m_hasProtection = provider.ReadBit(offset + 3, 7);
		m_formula1Length = provider.ReadUInt16(offset + 4);
		m_formula2Length = provider.ReadUInt16(offset + 6);
		// Only 4 bytes after offset 8 are read; bytes beyond offset 12 are not kept.
		if (length > DefaultRecordSize)
		{
			m_extraData = provider.ReadInt32(offset + 8);
		}
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteByte(offset, m_conditionType);
		provider.WriteByte(offset + 1, m_comparisonOperator);
		// The word goes first and the bit writes below overwrite their positions, so the boolean
		// fields decide those bits even when m_optionFlags holds other values.
		provider.WriteUInt16(offset + 2, m_optionFlags);
		provider.WriteBit(offset + 2, m_hasFontFormat, 0);
		provider.WriteBit(offset + 2, m_hasAlignmentFormat, 1);
		provider.WriteBit(offset + 2, m_hasBorderFormat, 2);
		provider.WriteBit(offset + 2, m_hasPatternFormat, 3);
		provider.WriteBit(offset + 3, m_hasLeftBorder, 1);
		provider.WriteBit(offset + 3, m_hasRightBorder, 2);
		provider.WriteBit(offset + 3, m_hasTopBorder, 3);
		provider.WriteBit(offset + 3, m_hasBottomBorder, 4);
		provider.WriteBit(offset + 3, m_hasPatternForeground, 5);
		provider.WriteBit(offset + 3, m_hasPatternBackground, 6);
		provider.WriteBit(offset + 3, m_hasProtection, 7);
		provider.WriteUInt16(offset + 4, m_formula1Length);
		provider.WriteUInt16(offset + 6, m_formula2Length);
		// Must agree with GetStoreSize: 8, plus 4 when the extra value is written.
		m_iLength = DefaultRecordSize;
		if (m_extraData.HasValue)
		{
			provider.WriteInt32(offset + 8, m_extraData.Value);
			m_iLength += 4;
		}
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		int size = DefaultRecordSize;
		if (m_extraData.HasValue)
		{
			size += 4;
		}
		return size;
	}

	/// <summary>
	/// Forwards to the override so callers using IRecordStorage get the same 8 or 12.
	/// </summary>
	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}
}
