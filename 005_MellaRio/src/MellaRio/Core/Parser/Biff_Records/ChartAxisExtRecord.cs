/*
 * Maps a chart axis record with an 18-byte body onto nine 16-bit fields. These are eight unsigned
 * values followed by a word of flag bits. ParseStructure reads the fields in offset order, and
 * InfillInternalData writes them back in the same order. That order must match the RecordField
 * offsets 0 to 16, or fields would land in each other's slots. The typed and boolean properties
 * are views over the same private fields. No extra state is kept, so whatever a caller sets is
 * exactly what is written next.
 */
using System;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxcext)]
internal class ChartAxisExtRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Each member is one bit of the 16-bit flag word at offset 16, so any combination can be
	/// stored at once.
	/// </summary>
	[Flags]
	private enum ChartAxisFlags
	{
		None = 0x0,
		AutoMinimum = 0x1,
		AutoMaximum = 0x2,
		AutoMajor = 0x4,
		AutoMinor = 0x8,
		DateAxis = 0x10,
		LogScale = 0x20,
		Reversed = 0x40,
		BetweenCategories = 0x80
	}

	/// <summary>
	/// Nine fields of 2 bytes each give 18 bytes, the same figure GetStoreSize8 returns.
	/// </summary>
	private const int StoreSize = 18;

	[RecordField(0, 2)]
	private ushort m_categoryMin;

	[RecordField(2, 2)]
	private ushort m_categoryMax;

	[RecordField(4, 2)]
	private ushort m_majorUnit = 1;

	[RecordField(6, 2)]
	private ushort m_baseUnit;

	[RecordField(8, 2)]
	private ushort m_minorUnit = 1;

	[RecordField(10, 2)]
	private ushort m_majorUnitType;

	[RecordField(12, 2)]
	private ushort m_minorUnitType;

	[RecordField(14, 2)]
	private ushort m_crossesAt;

	/// <summary>
	/// The default combines seven bits to give 0x7F. Only BetweenCategories (0x80) starts cleared.
	/// </summary>
	[RecordField(16, 2)]
	private ChartAxisFlags m_flags = ChartAxisFlags.Reversed | ChartAxisFlags.AutoMinimum | ChartAxisFlags.LogScale | ChartAxisFlags.DateAxis | ChartAxisFlags.AutoMinor | ChartAxisFlags.AutoMajor | ChartAxisFlags.AutoMaximum;

	public ushort CategoryMin
	{
		get
		{
			return m_categoryMin;
		}
		set
		{
			if (value != m_categoryMin)
			{
				m_categoryMin = value;
			}
		}
	}

	public ushort CategoryMax
	{
		get
		{
			return m_categoryMax;
		}
		set
		{
			if (value != m_categoryMax)
			{
				m_categoryMax = value;
			}
		}
	}

	public ushort MajorUnit
	{
		get
		{
			return m_majorUnit;
		}
		set
		{
			if (value != m_majorUnit)
			{
				m_majorUnit = value;
			}
		}
	}

	/// <summary>
	/// The unit fields are stored as raw ushorts and only cast to ChartBaseUnitType when read.
	/// Values that the enum does not name still round-trip.
	/// </summary>
	public ChartBaseUnitType BaseUnit
	{
		get
		{
			return (ChartBaseUnitType)m_baseUnit;
		}
		set
		{
			m_baseUnit = (ushort)value;
		}
	}

	public ushort MinorUnit
	{
		get
		{
			return m_minorUnit;
		}
		set
		{
			if (value != m_minorUnit)
			{
				m_minorUnit = value;
			}
		}
	}

	public ChartBaseUnitType MajorUnitType
	{
		get
		{
			return (ChartBaseUnitType)m_majorUnitType;
		}
		set
		{
			m_majorUnitType = (ushort)value;
		}
	}

	public ChartBaseUnitType MinorUnitType
	{
		get
		{
			return (ChartBaseUnitType)m_minorUnitType;
		}
		set
		{
			m_minorUnitType = (ushort)value;
		}
	}

	public ushort CrossesAt
	{
		get
		{
			return m_crossesAt;
		}
		set
		{
			if (value != m_crossesAt)
			{
				m_crossesAt = value;
			}
		}
	}

	/// <summary>
	/// Exposes the whole flag word, including any bits above 0x80 that were read from a stream.
	/// This is because the enum cast in ParseStructure keeps every bit of the ushort.
	/// </summary>
	public ushort FlagBits
	{
		get
		{
			return (ushort)m_flags;
		}
	}

	/// <summary>
	/// Each boolean property tests or changes one bit and leaves the others alone. Setting true ORs
	/// the bit in, and setting false ANDs with its complement.
	/// </summary>
	public bool IsAutoMinimum
	{
		get
		{
			return (m_flags & ChartAxisFlags.AutoMinimum) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.AutoMinimum;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.AutoMinimum;
			}
		}
	}

	public bool IsAutoMaximum
	{
		get
		{
			return (m_flags & ChartAxisFlags.AutoMaximum) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.AutoMaximum;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.AutoMaximum;
			}
		}
	}

	public bool IsAutoMajor
	{
		get
		{
			return (m_flags & ChartAxisFlags.AutoMajor) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.AutoMajor;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.AutoMajor;
			}
		}
	}

	public bool IsAutoMinor
	{
		get
		{
			return (m_flags & ChartAxisFlags.AutoMinor) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.AutoMinor;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.AutoMinor;
			}
		}
	}

	public bool IsDateAxis
	{
		get
		{
			return (m_flags & ChartAxisFlags.DateAxis) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.DateAxis;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.DateAxis;
			}
		}
	}

	public bool IsLogScale
	{
		get
		{
			return (m_flags & ChartAxisFlags.LogScale) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.LogScale;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.LogScale;
			}
		}
	}

	/// <summary>
	/// For example, with the default flags 0x7F, setting IsReversed to false clears 0x40 and leaves
	/// 0x3F.
	/// </summary>
	public bool IsReversed
	{
		get
		{
			return (m_flags & ChartAxisFlags.Reversed) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.Reversed;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.Reversed;
			}
		}
	}

	public bool IsBetweenCategories
	{
		get
		{
			return (m_flags & ChartAxisFlags.BetweenCategories) != 0;
		}
		set
		{
			if (value)
			{
				m_flags |= ChartAxisFlags.BetweenCategories;
			}
			else
			{
				m_flags &= ~ChartAxisFlags.BetweenCategories;
			}
		}
	}

	public ChartAxisExtRecord()
	{
	}

	public ChartAxisExtRecord(Stream iStream, out int iLen)
		: base(iStream, out iLen)
	{
	}

	public ChartAxisExtRecord(int iReservedSize)
		: base(iReservedSize)
	{
	}

	/// <summary>
	/// Reads nine consecutive ushorts starting at iOffset and advances by 2 after each. The length
	/// and version arguments are not used, so the caller must supply at least 18 readable bytes.
	/// </summary>
	public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion iVersion)
	{
		m_categoryMin = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_categoryMax = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_majorUnit = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_baseUnit = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_minorUnit = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_majorUnitType = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_minorUnitType = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		m_crossesAt = iDataProvider.ReadUInt16(iOffset);
		iOffset += 2;
		// The raw ushort is cast straight to the flags enum, so undefined high bits are kept
		// rather than dropped.
		m_flags = (ChartAxisFlags)iDataProvider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
	{
		// The record length is set from the versioned store size before any field is written.
		m_iLength = GetStoreSize(iVersion);
		iDataProvider.WriteUInt16(iOffset, m_categoryMin);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_categoryMax);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_majorUnit);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_baseUnit);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_minorUnit);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_majorUnitType);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_minorUnitType);
		iOffset += 2;
		iDataProvider.WriteUInt16(iOffset, m_crossesAt);
		iOffset += 2;
		// The flag word goes last, at offset 16 relative to the starting iOffset, mirroring the
		// read order.
		iDataProvider.WriteUInt16(iOffset, (ushort)m_flags);
	}

	/// <summary>
	/// The size does not depend on the version, so every version gets 18 bytes.
	/// </summary>
	public override int GetStoreSize8(ExcelVersion iVersion)
	{
		return 18;
	}
}
