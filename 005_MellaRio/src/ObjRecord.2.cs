/*
 * Holds an Obj record's data as an ordered list of sub records and converts between that list and
 * raw bytes. ParseStructure walks the record's bytes and lets CreateSubRecord read each four-byte
 * type and size header and build the matching sub record class. It also carries the object type
 * from a Cmo sub record to the sub records after it. InfillInternalData writes the list back in
 * order and rebuilds m_iLength, while CalculateSize sums the same per-sub-record sizes. The list
 * can be searched by type or extended, and Clone gives the copy a list produced by
 * ArrayCopier.slv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// Represent Obj record.
/// </summary>
[RecordTypeAttribute(TBIFFRecord.OBJ)]
[CLSCompliant(false)]
internal partial class ObjRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
	/// <summary>
	/// Sub records in file order; parsing appends to this list, and writing and size calculation
	/// walk it in the same order.
	/// </summary>
	private List<ComboBoxItem> m_records = new List<ComboBoxItem>();

	#region .ctor

	public ObjRecord() : base()
	{
	}

	public ObjRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public ObjRecord(int iReserve) : base(iReserve)
	{
	}
	#endregion

	#region Public properties

	[SpecialName]
	public ComboBoxItem[] GetRecordArray()
	{
		// Returns a new array, so changing the array leaves the list alone, though its elements
		// are the same objects.
		return m_records.ToArray();
	}

	[SpecialName]
	public List<ComboBoxItem> GetRecordList()
	{
		// Returns the live list, so a caller that adds or removes items changes what gets written.
		return m_records;
	}

	[SpecialName]
	public override bool IsComplete()
	{
		return true;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Parse Obj record by sub record.
	/// </summary>
	/// <param name="provider">Data source.</param>
	/// <param name="offset">Offset in source.</param>
	/// <param name="length">Length of the record data.</param>
	/// <param name="version">Excel version.</param>
	public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
		// Keeps the starting offset so CreateSubRecord can measure the remaining space relative to
		// the record while offset moves on.
		int recordStart = offset;
		// The loop bound comes from m_iLength, not from the length argument.
		int end = offset + m_iLength;
		// Sub records read before any Cmo sub record are built with otGroup as their object type.
		TObjType objType = TObjType.otGroup;
		ComboBoxItem subRecord;
		
		while (offset < end)
		{
			subRecord = CreateSubRecord(provider, offset, recordStart, objType);
			m_records.Add(subRecord);
			if (subRecord.fbm() == TObjSubRecordType.ftCmo)
			{
				var cmo = (CmoSubRecord)subRecord;
				// Sub records after this one, such as an ftLbsData one, are created with this
				// object type.
				objType = cmo.yng();
			}
			// Steps over the four header bytes for type and size, plus the amount fbn reports for
			// this sub record.
			offset += subRecord.fbn() + 4;
		}
	}
	/// <summary>
	/// Fills internal raw data array by structure data.
	/// </summary>
	public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		// The length is rebuilt from zero as each sub record is written, so an old value does not
		// add up.
		m_iLength = 0;
		for (int i = 0, count = m_records.Count; i < count; i++)
		{
			var subRecord = m_records[i];
			// Each sub record writes itself at the current offset before the offset moves past it.
			subRecord.__n5feceb66ffc86f38d952786c(provider, offset);

			int size = subRecord.__n5feceb66ffc86f38d952786c(version);
			m_iLength += size;
			offset += size;
		}
	}

	/// <summary>
	/// Gets length of the record data.
	/// </summary>
	public override int CalculateSize(MellaRio.ExcelVersion version)
	{
		// Adds up the size each sub record reports for the version; an empty list gives 0.
		int result = 0;
		for (int i = 0, count = m_records.Count; i < count; i++)
		{
			var subRecord = m_records[i];
			result += subRecord.__n5feceb66ffc86f38d952786c(version);
		}

		return result;
	}

	#endregion

	#region Protected methods

	protected ComboBoxItem CreateSubRecord(DataProvider provider, int offset, int recordStart, TObjType objType)
	{
		// The header is a 16-bit type at offset and a 16-bit data size after it, and the data
		// starts at offset + 4.
		var type = (TObjSubRecordType)provider.ReadInt16(offset);
		ushort size = provider.ReadUInt16(offset + 2);

		// An ftLbsData sub record, or one whose declared size would run past Length, gets its size
		// worked out from the space left in the record.
		if (type == TObjSubRecordType.ftLbsData || size + offset + 4 > Length)
		{
			int padding = 4;
			int lastPosition = Length - 4;

			// If the record's last four bytes are zero, four more bytes are held back, which makes
			// the padding 8.
			if (provider.ReadInt32(lastPosition) == 0)
				padding += 4;

			// Example: Length 30, recordStart 0, offset 10 and a nonzero last int give 30 - 10 - 4
			// + 0 = 16 bytes, and the result is then clamped to 0..65535.
			int available = Length - offset - padding + recordStart;
			size = (ushort)Math.Min(ushort.MaxValue, Math.Max(0, available));
		}

		if (type == TObjSubRecordType.ftEnd)
			size = 0;

		byte[] data = new byte[size];
		provider.ReadArray(offset + 4, data);

		switch (type)
		{
			case TObjSubRecordType.ftEnd:
				return new EndRecord(type, size, data);

			case TObjSubRecordType.ftMacro:
				return new MacroRecord(size, data);

			case TObjSubRecordType.ftCmo:
				return new CmoSubRecord(type, size, data);

			case TObjSubRecordType.ftCf:
				return new ObjUnknownSubRecord(TObjSubRecordType.ftCf, size, data);

			case TObjSubRecordType.ftPioGrbit:
				return new PioGrbitRecord(TObjSubRecordType.ftPioGrbit, size, data);

			case TObjSubRecordType.ftRboData:
				return new RboDataRecord(size, data);

			case TObjSubRecordType.ftCbls:
				return new CblsRecord(type, size, data);

			case TObjSubRecordType.ftCblsData:
				return new CblsDataRecord(type, size, data);

			case TObjSubRecordType.ftLbsData:
				return new ComboBoxRecord(type, size, data, objType);

			case TObjSubRecordType.ftCblsFmla:
				return new CblsFmlaRecord(type, size, data);

			case TObjSubRecordType.ftSbsFormula:
				return new SbsFormulaRecord(type, size, data);

			case TObjSubRecordType.ftNts:
				return new ObjRawSubRecord(type, size, data);

			case TObjSubRecordType.ftSbs:
				return new SbsRecord(type, size, data);

			case TObjSubRecordType.ftRbo:
				return new RboRecord(size, data);

			default:
				// Any type not listed above becomes an UnknownSubRecord that keeps its type, size
				// and data.
				return new UnknownSubRecord(type, size, data);
		}
	}

	#endregion

	#region sub records manipulation

	/// <summary>
	/// Add sub record
	/// </summary>
	/// <param name="record"> Sub record.</param>
	public void AddRecord(ComboBoxItem record)
	{
		// Appends at the end, so the new sub record is written after all the existing ones.
		m_records.Add(record);
	}

	/// <summary>
	/// Gets sub record by it's type.
	/// </summary>
	/// <param name="type">Type of the sub record.</param>
	/// <returns>Sub record instance or null if not found.</returns>
	public ComboBoxItem GetSubRecord(TObjSubRecordType type)
	{
		// Gives the first sub record of that type, so a later duplicate is never returned here.
		int index = IndexOfSubRecord(type);
		if (index >= 0)
			return m_records[index];

		return null;
	}

	public int IndexOfSubRecord(TObjSubRecordType type)
	{
		ComboBoxItem subRecord;
		// Stays -1 when no sub record has the type; the loop stops at the first match.
		int result = -1;

		for (int i = 0, count = m_records.Count; i < count; i++)
		{
			subRecord = m_records[i];
			if (subRecord.fbm() == type)
			{
				result = i;
				break;
			}
		}

		return result;
	}

	#endregion

	public object Clone()
	{
		var clone = (ObjRecord)base.Clone();
		// Puts into the clone a list built by ArrayCopier.slv from this record's list, replacing
		// whatever m_records value base.Clone left in it.
		clone.m_records = ArrayCopier.slv<ComboBoxItem>(m_records);
		return clone;
	}
}
