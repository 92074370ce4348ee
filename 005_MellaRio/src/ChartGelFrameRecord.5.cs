/*
 * Holds a chart frame's drawing option list and converts it to and from a raw byte block. Update
 * reads the incoming record through ParseOptions into m_plOptions, and InitDefaultOptions appends
 * any missing options. Save rebuilds m_Data from the list in this layout: an 8-byte header, then
 * each entry's raw bytes, then any blip payloads, then a fixed trailer. SplitIntoRecords calls
 * Save first and cuts the result into records of at most DEF_RECORD_MAX_SIZE bytes. The list is
 * shared state that every method reads or changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core;

[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.ChartGelFrame)]
internal class ChartGelFrameRecord : ContainerRecordBase
{
	#region FIELDS

	/// <summary>
	/// Its four bytes open every block Save writes, and bytes 4 to 7 are then overwritten with the
	/// payload length.
	/// </summary>
	private byte[] m_defaultData = new byte[] { 0xE3, 0x01, 0x0B, 0xF0 };
	/// <summary>
	/// Trailer that Save copies unchanged into the last bytes of m_Data, after all option entries
	/// and blip payloads.
	/// </summary>
	private byte[] m_lastRawByte = new byte[] {0xb3, 0, 0x22, 0xf1, 0x42, 0, 0, 0, 0x9e, 01, 0xff, 0xff, 0xff, 0xff, 
		0x9f, 01, 0xff, 0xff, 0xff, 0xff, 0xa0, 01, 00, 00, 00, 0x20, 0xa1, 0xc1, 00, 00, 00, 00, 0xa2, 01, 0xff, 0xff, 0xff, 0xff,
		0xa3, 01, 0xff, 0xff, 0xff, 0xff, 0xa4, 01, 00, 00, 00, 0x20, 0xa5, 0xc1, 00, 00, 00, 00, 0xa6, 01, 0xff, 0xff, 0xff, 0xff,
		0xa7, 01, 0xff, 0xff, 0xff, 0xff, 0xbf, 01, 00, 00, 0x60, 00
	};

	/// <summary>
	/// Never null: both constructors create it and the OptionList setter rejects null, so Save,
	/// ParseOptions and Contains can use it without a check.
	/// </summary>
	private List<MsoOptionRecords.OptionEntry> m_plOptions;

	#endregion

	#region Constructors

	public ChartGelFrameRecord(): base()
	{
		m_plOptions = new List<MsoOptionRecords.OptionEntry>();
	}

	public ChartGelFrameRecord(int offset): base(offset)
	{
		m_plOptions = new List<MsoOptionRecords.OptionEntry>();
	}

	#endregion

	#region Properties

	public override bool IsEnabled
	{
		get { return true; }
	}

	/// <summary>
	/// The list of options
	/// </summary>
	public List<MsoOptionRecords.OptionEntry> OptionList
	{
		get { return m_plOptions; }
		set
		{
			// The null check keeps the list non-null, which every other method relies on.
			if (value == null)
			{
				throw new ArgumentNullException("OptionList");
			}
			m_plOptions = value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	///  Convert from byte[] to concrete structure when get from record.
	/// </summary>
	public override void Update()
	{
		if (m_recordSource != null)
		{
			// The type is checked before anything is parsed. ParseOptions reads m_Data, so it must
			// run after base.Update.
			CheckTypeCode(TypeCode);
			base.Update();
			ParseOptions();
			m_continueRecords.Clear();
		}
	}

	private void ParseOptions()
	{
		// Entries start after the 8-byte header, and the header's bytes 4 to 7 hold the payload
		// length. For example, a length field of 24 gives total 32, so entries are read from byte
		// 8 up to byte 32, or to the end of m_Data if that is shorter.
		Int32 offset = 8;

		Int64 total = (Int64)BitConverter.ToUInt32(m_Data, 4) + 8;
		if (total > m_Data.Length)
		{
			total = m_Data.Length;
		}
		while (offset < total)
		{
			MsoOptionRecords.OptionEntry option = new MsoOptionRecords.OptionEntry(m_Data, ref offset);
			m_plOptions.Add(option);

			// A blip payload is stored after the fixed entries, so its length is taken off the
			// bound. Otherwise the loop would read that payload as more entries.
			if (option.IsBlipOption)
			{
				total -= option.BlipLength;
			}
		}

		// Second pass: offset now points just past the last fixed entry, so each entry completes
		// its extra data in list order from that position.
		int count = m_plOptions.Count;
		for (int i = 0; i < count; i++)
		{
			MsoOptionRecords.OptionEntry option = m_plOptions[i];
			option.Complete(m_Data, ref offset);
		}
	}

	/// <summary>
	/// Version for Excel
	/// </summary>
	/// <param name="version">version of excel</param>
	public override void ApplyExcelVersion(ExcelVersion version)
	{
		
	}

	private void Save()
	{
		// m_iLength becomes the total block size: raw entry bytes, plus blip bytes, plus the
		// trailer, plus the 8-byte header.
		m_iLength = 0;
		Int32 iOffset = 8;
		int count = m_plOptions.Count;
		for (int i = 0; i < count; i++)
		{
			MsoOptionRecords.OptionEntry optinfo = m_plOptions[i];
			m_iLength += optinfo.RawBytes.Length;
			
			// After this loop, iOffset is 8 plus all raw entry bytes, which is where the first
			// blip payload starts.
			iOffset += optinfo.RawBytes.Length;
			if (optinfo.BlipData != null && optinfo.BlipData.Length > 0)
			{
				m_iLength += optinfo.BlipData.Length;
			}
		}

		m_iLength += m_lastRawByte.Length + 8;
		m_Data = new Byte[m_iLength];

		m_defaultData.CopyTo(m_Data, 0);
		m_lastRawByte.CopyTo(m_Data, m_iLength - m_lastRawByte.Length);
		// The length field excludes the header and trailer. For example, two 6-byte entries and
		// one 10-byte blip give 22, with the entries at 8 and 14 and the blip at 20.
		Array.Copy(BitConverter.GetBytes(m_iLength - 8 - m_lastRawByte.Length), 0, m_Data, 4, 4);
		Int32 pos = 8;
		for (int i = 0; i < count; i++)
		{
			MsoOptionRecords.OptionEntry optinfo = m_plOptions[i];
			optinfo.RawBytes.CopyTo(m_Data, pos);
			pos += optinfo.RawBytes.Length;

			if (optinfo.BlipData != null && optinfo.BlipData.Length > 0)
			{
				optinfo.BlipData.CopyTo(m_Data, iOffset);
				iOffset += optinfo.BlipData.Length;
			}
		}
	}

	/// <summary>
	/// Convert to the records list.
	/// </summary>
	/// <returns></returns>
	public List<BiffRecordRaw> SplitIntoRecords()
	{
		Save();
		List<BiffRecordRaw> result = new List<BiffRecordRaw>();
		Int32 contlength = m_Data.Length;
		BiffRecordBase2 record = this;

		Int32 iStart = 0;
		Int32 iRecordCount = 0;

		#region CopyValue
		while (contlength > DEF_RECORD_MAX_SIZE)
		{
			// The first two full-size chunks keep this record's type, and every later chunk is a
			// Continue record.
			TBIFFRecord recordid = (iRecordCount < 2) ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
			record = (BiffRecordBase2)RecordFactory.CreateEmptyRecord(recordid);

			Byte[] byConent = new Byte[DEF_RECORD_MAX_SIZE];
			Array.Copy(m_Data, iStart, byConent, 0, DEF_RECORD_MAX_SIZE);
			record.CloneRecord(byConent);
			record.Length = DEF_RECORD_MAX_SIZE;
			result.Add((BiffRecordRaw)record);

			iStart += DEF_RECORD_MAX_SIZE;
			iRecordCount++;
			contlength -= DEF_RECORD_MAX_SIZE;
		}
		#endregion

		#region Last Bytes Copy
		// If the data fits in one record, the loop never runs and this record itself, just rebuilt
		// by Save, is returned.
		if (iStart == 0)
		{
			result.Add((BiffRecordRaw)record);
		}
		else
		{
			// For example, data 2.5 times the maximum size gives two full ChartGelFrame chunks and
			// then a Continue chunk for the remaining half.
			TBIFFRecord recordid = (iRecordCount < 2) ? TBIFFRecord.ChartGelFrame : TBIFFRecord.Continue;
			record = (BiffRecordBase2)RecordFactory.CreateEmptyRecord(recordid);
			contlength = m_Data.Length - iStart;
			Byte[] byConent = new Byte[contlength];
			Array.Copy(m_Data, iStart, byConent, 0, contlength);
			record.CloneRecord(byConent);
			record.Length = contlength;
			result.Add((BiffRecordRaw)record);
		}
		#endregion

		return result;
	}

	#region ICloneable Members

	public override object CreateCopy()
	{
		ChartGelFrameRecord copy = (ChartGelFrameRecord)base.CreateCopy();
		// Each entry is cloned, so the copy never shares entries with this record.
		copy.m_plOptions = new List<MsoOptionRecords.OptionEntry>();
		int iCount = m_plOptions.Count;
		for(int i = 0; i < iCount; i++)
		{
			MsoOptionRecords.OptionEntry Option = m_plOptions[i];
			copy.m_plOptions.Add((MsoOptionRecords.OptionEntry)Option.Clone());
		}
		return copy;
	}

	#endregion
	#endregion

	#region metoda

	public void InitDefaultOptions()
	{
		m_iLength = -1;
		// Walks each option id in this range. An id missing from the list gets a new entry, added
		// at the end because Contains reports Count when the id is not found.
		for (int i = 384; i <= 412; i++)
		{
			MsoOptions Opt = (MsoOptions)i;
			switch(Opt)
			{
				case MsoOptions.Transparency:	// Transparent=FF, Opaque=0

				int iTransparencyIndex;
					
				if (!Contains( Opt, out iTransparencyIndex))
				{
					MsoOptionRecords.OptionEntry TransparencyOption = new MsoOptionRecords.OptionEntry();
					TransparencyOption.SetOption(Opt);
					TransparencyOption.SetOptionValue(0xFFFF);
					m_plOptions.Insert(iTransparencyIndex, TransparencyOption);
				}
				break;
				case MsoOptions.GradientColorType:

				int gradienttypeindex;
					
				if (!Contains( Opt, out gradienttypeindex))
				{
					MsoOptionRecords.OptionEntry GradientTypeOption = new MsoOptionRecords.OptionEntry();
					GradientTypeOption.SetOption(Opt);
					GradientTypeOption.SetOptionValue(1);
					m_plOptions.Insert(gradienttypeindex, GradientTypeOption);
				}
				break;
				case MsoOptions.GradientTransparency:

				int gradienttransparencyindex;
					
				if (!Contains( Opt, out gradienttransparencyindex))
				{
					MsoOptionRecords.OptionEntry GradientTransparencyOption = new MsoOptionRecords.OptionEntry();
					GradientTransparencyOption.SetOption(Opt);
					GradientTransparencyOption.SetOptionValue(0xFFFF);
					m_plOptions.Insert(gradienttransparencyindex, GradientTransparencyOption);
				}
				break;
				default:
					int iIndex;
					if (!Contains(Opt, out iIndex))
					{
						MsoOptionRecords.OptionEntry MsoOption = new MsoOptionRecords.OptionEntry();
						MsoOption.SetOption(Opt);
						m_plOptions.Insert(iIndex, MsoOption);
					}
					break;
			}
		}


		int Offset;

		if (!Contains(MsoOptions.NoFillHitTest, out Offset))
		{
			MsoOptionRecords.OptionEntry CopyOption = new MsoOptionRecords.OptionEntry();
			CopyOption.SetOption(MsoOptions.NoFillHitTest);
			m_plOptions.Insert(Offset, CopyOption);
		}

	}
	private bool Contains(MsoOptions itemOption, out int offset)
	{
		offset = 0;
		Int32 count = m_plOptions.Count;
		while (offset < count)
		{
			if (m_plOptions[offset].Option == itemOption)
			{
				break;
			}
			offset++;
		}
		return offset < m_plOptions.Count;
	}
	#endregion
}
