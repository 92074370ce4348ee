/*
 * Stores an 18-byte chart axis record as nine two-byte fields at offsets 0 through 16, each
 * declared with a FieldLayout attribute. ParseStructure reads the fields from a DataProvider in
 * offset order. InfillInternalData first sets the record length from GetStoreSize, then writes the
 * fields back in that same order, so both methods and the attribute offsets must stay in step.
 * Public properties expose the fields, cast the unit-type words to ChartBaseUnitType, and present
 * each of the eight low bits of the last word as a separate boolean.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;

[RecordType(TBIFFRecord.ChartAxcext), CLSCompliant(false)]
internal class ChartAxisExtRecord : BiffRecordRaw, IRecordStorage
{
	public ushort MinimumCategory
	{
		get
		{
			return this.m_minimumCategory;
		}
		set
		{
			// The equality check only skips a redundant assignment, so the result matches a direct
			// assignment.
			if (value != this.m_minimumCategory)
			{
				this.m_minimumCategory = value;
			}
		}
	}

	public ushort MaximumCategory
	{
		get
		{
			return this.m_maximumCategory;
		}
		set
		{
			if (value != this.m_maximumCategory)
			{
				this.m_maximumCategory = value;
			}
		}
	}

	public ushort MinorUnit
	{
		get
		{
			return this.m_minorUnit;
		}
		set
		{
			if (value != this.m_minorUnit)
			{
				this.m_minorUnit = value;
			}
		}
	}

	/// <summary>
	/// The enum-typed properties cast straight to and from the stored ushort, so the field holds
	/// whatever number the enum value carries.
	/// </summary>
	public ChartBaseUnitType BaseUnit
	{
		get
		{
			return (ChartBaseUnitType)this.m_baseUnit;
		}
		set
		{
			this.m_baseUnit = (ushort)value;
		}
	}

	public ushort MajorUnit
	{
		get
		{
			return this.m_majorUnit;
		}
		set
		{
			if (value != this.m_majorUnit)
			{
				this.m_majorUnit = value;
			}
		}
	}

	public ChartBaseUnitType MajorUnitType
	{
		get
		{
			return (ChartBaseUnitType)this.m_majorUnitType;
		}
		set
		{
			this.m_majorUnitType = (ushort)value;
		}
	}

	public ChartBaseUnitType MinorUnitType
	{
		get
		{
			return (ChartBaseUnitType)this.m_minorUnitType;
		}
		set
		{
			this.m_minorUnitType = (ushort)value;
		}
	}

	public ushort CrossesValue
	{
		get
		{
			return this.m_crossesValue;
		}
		set
		{
			if (value != this.m_crossesValue)
			{
				this.m_crossesValue = value;
			}
		}
	}

	/// <summary>
	/// This is a read-only view of the whole flag word. Single bits are changed through the
	/// OptionOne to OptionEight properties.
	/// </summary>
	public ushort Flags
	{
		get
		{
			return (ushort)this.m_flags;
		}
	}

	public bool OptionOne
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionOne) != ChartAxisFlags.None;
		}
		// Setting true ORs the bit in, and setting false ANDs with the complemented mask, so the
		// other bits stay unchanged.
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionOne;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionOne;
		}
	}

	public bool OptionTwo
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionTwo) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionTwo;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionTwo;
		}
	}

	public bool OptionThree
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionThree) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionThree;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionThree;
		}
	}

	public bool OptionFour
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionFour) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionFour;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionFour;
		}
	}

	public bool OptionFive
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionFive) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionFive;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionFive;
		}
	}

	public bool OptionSix
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionSix) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionSix;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionSix;
		}
	}

	public bool OptionSeven
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionSeven) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionSeven;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionSeven;
		}
	}

	public bool OptionEight
	{
		get
		{
			return (this.m_flags & ChartAxisFlags.OptionEight) != ChartAxisFlags.None;
		}
		set
		{
			if (value)
			{
				this.m_flags |= ChartAxisFlags.OptionEight;
				return;
			}
			this.m_flags &= ~ChartAxisFlags.OptionEight;
		}
	}

	[FieldLayout(0, 2)]
	private ushort m_minimumCategory;

	[FieldLayout(2, 2)]
	private ushort m_maximumCategory;

	/// <summary>
	/// Both unit fields default to 1, so a record built with the parameterless constructor has
	/// nonzero units before any parse.
	/// </summary>
	[FieldLayout(4, 2)]
	private ushort m_minorUnit = (ushort)1;

	[FieldLayout(6, 2)]
	private ushort m_baseUnit;

	[FieldLayout(8, 2)]
	private ushort m_majorUnit = (ushort)1;

	[FieldLayout(10, 2)]
	private ushort m_majorUnitType;

	[FieldLayout(12, 2)]
	private ushort m_minorUnitType;

	[FieldLayout(14, 2)]
	private ushort m_crossesValue;

	/// <summary>
	/// Nine two-byte fields give 9 × 2 = 18 bytes, and GetStoreSize returns this size for every
	/// version.
	/// </summary>
	private const int RecordSize = 18;

	/// <summary>
	/// The default sets bits 0x01 through 0x40 (together 0x7F) and leaves OptionEight cleared.
	/// ParseStructure replaces the whole word.
	/// </summary>
	[FieldLayout(16, 2)]
	private ChartAxisFlags m_flags = ChartAxisFlags.OptionOne | ChartAxisFlags.OptionTwo | ChartAxisFlags.OptionThree
		| ChartAxisFlags.OptionFour | ChartAxisFlags.OptionFive | ChartAxisFlags.OptionSix | ChartAxisFlags.OptionSeven;

	public ChartAxisExtRecord()
	{
	}

	public ChartAxisExtRecord(System.IO.Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ChartAxisExtRecord(int length)
		: base(length)
	{
	}

	/// <summary>
	/// Fields are read in layout order, and offset advances by 2 after each one. Neither length nor
	/// version is consulted, so the provider must hold at least 18 bytes from offset.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		this.m_minimumCategory = provider.ReadUInt16(offset);
		offset += 2;
		this.m_maximumCategory = provider.ReadUInt16(offset);
		offset += 2;
		this.m_minorUnit = provider.ReadUInt16(offset);
		offset += 2;
		this.m_baseUnit = provider.ReadUInt16(offset);
		offset += 2;
		this.m_majorUnit = provider.ReadUInt16(offset);
		offset += 2;
		this.m_majorUnitType = provider.ReadUInt16(offset);
		offset += 2;
		this.m_minorUnitType = provider.ReadUInt16(offset);
		offset += 2;
		this.m_crossesValue = provider.ReadUInt16(offset);
		offset += 2;
		// The last word is cast directly to the flag enum, so any bits above 0x80 are kept in
		// m_flags even though no property names them.
		this.m_flags = (ChartAxisFlags)provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// The length is fixed at 18 bytes whatever version is passed in.
		this.m_iLength = GetStoreSize(version);
		provider.WriteUInt16(offset, this.m_minimumCategory);
		offset += 2;
		provider.WriteUInt16(offset, this.m_maximumCategory);
		offset += 2;
		provider.WriteUInt16(offset, this.m_minorUnit);
		offset += 2;
		provider.WriteUInt16(offset, this.m_baseUnit);
		offset += 2;
		provider.WriteUInt16(offset, this.m_majorUnit);
		offset += 2;
		provider.WriteUInt16(offset, this.m_majorUnitType);
		offset += 2;
		provider.WriteUInt16(offset, this.m_minorUnitType);
		offset += 2;
		provider.WriteUInt16(offset, this.m_crossesValue);
		offset += 2;
		// The full flag word is written, including any unnamed bits kept from parsing.
		provider.WriteUInt16(offset, (ushort)this.m_flags);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}

	/// <summary>
	/// Each named option occupies one bit of the low byte of the two-byte flag word.
	/// </summary>
	[Flags]
	private enum ChartAxisFlags
	{
		None = 0,
		OptionOne = 1,
		OptionTwo = 2,
		OptionThree = 4,
		OptionFour = 8,
		OptionFive = 0x10,
		OptionSix = 0x20,
		OptionSeven = 0x40,
		OptionEight = 0x80
	}
}
