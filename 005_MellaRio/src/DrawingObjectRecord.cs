/*
 * Keeps a drawing's shape properties as a list of ShapeOption entries and converts them to and
 * from the raw body array due. Reset parses due into the list through ParseFopt. SplitRecords
 * first rebuilds due from the list through SerializeFopt, then cuts it into records no larger than
 * DEF_RECORD_MAX_SIZE. InsertDefaultOptions uses FindOption to add missing entries, and Clone
 * gives the copy its own cloned entries.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

[BiffRecord(TBIFFRecord.ChartGelFrame)]
[CLSCompliant(false)]
internal class DrawingObjectRecord : MsoContainerRecord
{
	/// <summary>
	/// Four header bytes that SerializeFopt copies to the start of due. Bytes 4 to 7 are then
	/// overwritten with the property data size.
	/// </summary>
	private byte[] m_arrMsoDwg;

	/// <summary>
	/// Bytes that SerializeFopt places at the very end of due. Both constructors leave this empty,
	/// so it adds nothing to the output.
	/// </summary>
	private byte[] m_arrFopt;

	private List<ShapeOptionTable.ShapeOption> m_msoPropertiesList;

	/// <returns>Always true</returns>
	public override bool IsFixedSize()
	{
		return true;
	}

	/// <summary>
	/// MSO properties collection.
	/// </summary>
	public List<ShapeOptionTable.ShapeOption> Entries
	{
		get
		{
			return this.m_msoPropertiesList;
		}
		set
		{
			// Rejecting null keeps the list usable by SerializeFopt, Clone and
			// InsertDefaultOptions, which all read Count without checking.
			if (value == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
			}

			this.m_msoPropertiesList = value;
		}
	}

	public DrawingObjectRecord()
	{
		m_arrMsoDwg = new byte[4] { 227, 1, 11, 240 };
		m_arrFopt = new byte[0];
		m_msoPropertiesList = new List<ShapeOptionTable.ShapeOption>();
	}

	public DrawingObjectRecord(int length)
		: base(length)
	{
		m_arrMsoDwg = new byte[4] { 227, 1, 11, 240 };
		m_arrFopt = new byte[0];
		m_msoPropertiesList = new List<ShapeOptionTable.ShapeOption>();
	}

	/// <summary>
	/// Parses Gel Frame from raw data.
	/// </summary>
	public override void Reset()
	{
		// With no jre there is nothing to parse, so the list and due are left as they are.
		if (jre == null)
		{
			return;
		}

		__n5feceb66ffc86f38d952786c(TypeCode);
		base.Reset();
		ParseFopt();
		jrg.Clear();
	}

	/// <summary>
	/// Parses the option entries from the raw data.
	/// </summary>
	private void ParseFopt()
	{
		// Entries start after an 8-byte header whose bytes 4 to 7 hold the data size. End is
		// clamped to due.Length, so a size of 60 with a 50-byte array stops the scan at 50.
		int offset = 8;
		uint size = BitConverter.ToUInt32(due, 4);
		long end = Math.Min((long)size + offset, due.Length);

		while (offset < end)
		{
			ShapeOptionTable.ShapeOption propertyInfo = new ShapeOptionTable.ShapeOption(due, ref offset);
			m_msoPropertiesList.Add(propertyInfo);

			// Each entry reporting tkr shrinks end by tks, so the first pass stops that many bytes
			// before the declared end.
			if (propertyInfo.tkr())
			{
				end -= propertyInfo.tks();
			}
		}

		// A second pass hands each entry due at the running offset, in list order, continuing from
		// where the first pass stopped.
		int count = m_msoPropertiesList.Count;
		for (int index = 0; index < count; index++)
		{
			ShapeOptionTable.ShapeOption propertyInfo = m_msoPropertiesList[index];
			propertyInfo.tkp(due, ref offset);
		}
	}

	public override void ApplyVersion(ExcelVersion version)
	{
	}

	/// <summary>
	/// Serializes the option entries to the raw data array.
	/// </summary>
	private void SerializeFopt()
	{
		// The output layout is the header, then every tkv block, then every non-empty tku block,
		// then m_arrFopt. For example, two entries with 6-byte tkv blocks, one of which has a
		// 10-byte tku, give a length of 30. The tkv blocks go at 8 and 14, the tku block at 20,
		// and the size field holds 22.
		m_iLength = 0;
		int complexOffset = 8;
		int count = m_msoPropertiesList.Count;

		for (int index = 0; index < count; index++)
		{
			ShapeOptionTable.ShapeOption propertyInfo = m_msoPropertiesList[index];
			m_iLength += propertyInfo.tkv().Length;
			complexOffset += propertyInfo.tkv().Length;

			if (propertyInfo.tku() != null && propertyInfo.tku().Length > 0)
			{
				m_iLength += propertyInfo.tku().Length;
			}
		}

		m_iLength += m_arrFopt.Length + 8;
		due = new byte[m_iLength];
		m_arrMsoDwg.CopyTo(due, 0);
		m_arrFopt.CopyTo(due, m_iLength - m_arrFopt.Length);
		// The size field excludes the 8-byte header and the trailing m_arrFopt bytes.
		Array.Copy(BitConverter.GetBytes(m_iLength - 8 - m_arrFopt.Length), 0, due, 4, 4);

		int fixedOffset = 8;
		int total = m_msoPropertiesList.Count;

		for (int index = 0; index < total; index++)
		{
			ShapeOptionTable.ShapeOption propertyInfo = m_msoPropertiesList[index];
			propertyInfo.tkv().CopyTo(due, fixedOffset);
			fixedOffset += propertyInfo.tkv().Length;

			if (propertyInfo.tku() != null && propertyInfo.tku().Length > 0)
			{
				propertyInfo.tku().CopyTo(due, complexOffset);
				complexOffset += propertyInfo.tku().Length;
			}
		}
	}

	public List<BiffRecordRaw> SplitRecords()
	{
		// If due fits in DEF_RECORD_MAX_SIZE, the loop never runs and offset stays 0, so only this
		// record is returned. For 2.5 times the maximum, the pieces are ChartGelFrame,
		// ChartGelFrame, then Continue for the half-size remainder.
		SerializeFopt();
		List<BiffRecordRaw> records = new List<BiffRecordRaw>();
		int remaining = due.Length;
		BiffRecordBase2 record = this;
		int offset = 0;
		int recordCount = 0;

		while (remaining > DEF_RECORD_MAX_SIZE)
		{
			TBIFFRecord code = recordCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
			record = (BiffRecordBase2)BiffRecordFactory.lwf(code);
			byte[] part = new byte[DEF_RECORD_MAX_SIZE];
			Array.Copy(due, offset, part, 0, DEF_RECORD_MAX_SIZE);
			record.dug(part);
			record.Length = DEF_RECORD_MAX_SIZE;
			records.Add((BiffRecordRaw)record);
			offset += DEF_RECORD_MAX_SIZE;
			recordCount++;
			remaining -= DEF_RECORD_MAX_SIZE;
		}

		if (offset != 0)
		{
			TBIFFRecord lastCode = recordCount < 2 ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
			record = (BiffRecordBase2)BiffRecordFactory.lwf(lastCode);
			int size = due.Length - offset;
			byte[] lastPart = new byte[size];
			Array.Copy(due, offset, lastPart, 0, size);
			record.dug(lastPart);
			record.Length = size;
			records.Add((BiffRecordRaw)record);
		}
		else
		{
			records.Add((BiffRecordRaw)record);
		}

		return records;
	}

	public override object Clone()
	{
		DrawingObjectRecord result = (DrawingObjectRecord)base.Clone();
		// The clone gets a new list holding clones of each entry, so changing the clone's entries
		// leaves this record unchanged.
		result.m_msoPropertiesList = new List<ShapeOptionTable.ShapeOption>();
		int count = m_msoPropertiesList.Count;

		for (int index = 0; index < count; index++)
		{
			ShapeOptionTable.ShapeOption propertyInfo = m_msoPropertiesList[index];
			result.m_msoPropertiesList.Add((ShapeOptionTable.ShapeOption)propertyInfo.Clone());
		}

		return result;
	}

	public void InsertDefaultOptions()
	{
		m_iLength = -1;
		int index;

		// Covers the 29 option ids from 384 to 412. A missing id is appended, because FindOption
		// reports Count as the index on a miss.
		for (int id = 384; id <= 412; id++)
		{
			MsoOptions option = (MsoOptions)id;

			if (FindOption(option, out index))
			{
				continue;
			}

			ShapeOptionTable.ShapeOption propertyInfo = new ShapeOptionTable.ShapeOption();
			propertyInfo.tkp(option);

			if (propertyInfo.tko() == MsoOptions.Transparency || propertyInfo.tko() == MsoOptions.GradientTransparency)
			{
				// Transparency and GradientTransparency default to 65535, and GradientColorType
				// defaults to 1. All other new entries keep the default state of a new
				// ShapeOption.
				propertyInfo.tkp(65535u);
			}

			if (propertyInfo.tko() == MsoOptions.GradientColorType)
			{
				propertyInfo.tkp(1u);
			}

			m_msoPropertiesList.Insert(index, propertyInfo);
		}

		if (!FindOption(MsoOptions.NoFillHitTest, out index))
		{
			ShapeOptionTable.ShapeOption fopt = new ShapeOptionTable.ShapeOption();
			fopt.tkp(MsoOptions.NoFillHitTest);
			m_msoPropertiesList.Insert(index, fopt);
		}
	}

	/// <summary>
	/// Tries to find MSO property in collection.
	/// </summary>
	/// <param name="option">Property option.</param>
	/// <param name="index">Index of first fitted property.</param>
	/// <returns>True if required property was found, otherwise False.</returns>
	private bool FindOption(MsoOptions option, out int index)
	{
		// This is a linear search for the first match. On a miss, index ends equal to Count, which
		// callers use as the insert position.
		index = 0;
		int count = m_msoPropertiesList.Count;

		while (index < count)
		{
			if (m_msoPropertiesList[index].tko() == option)
			{
				break;
			}

			index++;
		}

		return index < m_msoPropertiesList.Count;
	}
}
