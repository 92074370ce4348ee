/*
 * Holds the drawing option entries of a record whose bytes are a four-byte header, a 32-bit body
 * length at offset 4, all fixed-size entry parts, then the entries' complex data. Reset parses raw
 * bytes into the entry list, AddOptions fills in missing default entries, and SplitRecords
 * rebuilds the bytes through ComposeData and cuts them into size-limited records. The entries list
 * is the state all of these share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
#pragma warning disable 1591

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartGelFrame)]
internal class MsoOptionsRecord : RecordBase2
{
	/// <summary>
	/// Copied to offset 0 of the composed data; ComposeData then overwrites bytes 4 to 7 with the
	/// body length.
	/// </summary>
	private byte[] header = new byte[]
	{
		0xE3, 0x01, 0x0B, 0xF0
	};
	/// <summary>
	/// Empty, so it adds nothing to the composed length, though ComposeData still places and counts
	/// it.
	/// </summary>
	private byte[] trailer = new byte[0];
	private List<OptionsRecord.OptionEntry> entries = new List<OptionsRecord.OptionEntry>();

	public override bool IsSerialized
	{
		get { return true; }
	}

	public List<OptionsRecord.OptionEntry> Entries
	{
		get { return entries; }
	}

	/// <summary>
	/// The caller's list is kept by reference, so its later changes show up here; null is rejected
	/// so other members can iterate without checks.
	/// </summary>
	public void SetEntries(List<OptionsRecord.OptionEntry> value)
	{
		if (value == null)
			throw new ArgumentNullException();
		entries = value;
	}

	#region Ctor

	public MsoOptionsRecord()
	{
	}
	public MsoOptionsRecord(int iBOFOffset)
		: base(iBOFOffset)
	{
	}

	#endregion
	/// <summary>
	/// Does nothing until raw data exists; base state is reset before the entries are parsed, and
	/// the data parts are cleared only afterwards.
	/// </summary>
	public override void Reset()
	{
		if (m_rawData == null)
			return;
		InitializeCode(TypeCode);
		base.Reset();
		ParseFromByteArray();
		m_dataParts.Clear();
	}

	private void ParseFromByteArray()
	{
		OptionsRecord.OptionEntry option;
		// Entries start after the 8-byte header; the declared length is capped at the buffer size
		// so the scan cannot run past the end.
		int iPos = 8;
		uint iRecordLen = BitConverter.ToUInt32(data, 4);
		long iRecordLenEnd = Math.Min((long)iRecordLen + iPos, (long)data.Length);
		while (iPos < iRecordLenEnd)
		{
			option = new OptionsRecord.OptionEntry(data, ref iPos);
			entries.Add(option);

			// Complex data follows all fixed parts, so each such entry shrinks the fixed area:
			// with length 30 and one entry of Value 6 the scan stops at 32, not 38.
			if (option.IsBid)
				iRecordLenEnd -= option.Value;
		}

		// iPos now sits at the start of the complex-data area, and each entry reads its own part
		// in list order.
		for (int i = 0; i < entries.Count; i++)
		{
			OptionsRecord.OptionEntry optCur = entries[i];
			optCur.ReadFrom(data, ref iPos);
		}
	}

	public override void SetVersion(ExcelVersion version)
	{
		return;
	}

	private void ComposeData()
	{
		OptionsRecord.OptionEntry option;
		int iPos;
		OptionsRecord.OptionEntry opt;
		m_iLength = 0;
		iPos = 8;

		// Sums fixed and complex sizes and leaves iPos at 8 plus all fixed parts, which is where
		// complex data begins.
		for (int i = 0; i < entries.Count; i++)
		{
			option = entries[i];
			m_iLength += option.ToBytes().Length;

			iPos += option.ToBytes().Length;

			if (option.ComplexData != null && option.ComplexData.Length > 0)
				m_iLength += option.ComplexData.Length;
		}

		// Example: two 6-byte entries, one with 10 bytes of complex data, give 12 + 10 + 8 = 30
		// bytes, and offset 4 receives 22.
		m_iLength += trailer.Length + 8;

		data = new byte[m_iLength];
		header.CopyTo(data, 0);
		trailer.CopyTo(data, m_iLength - trailer.Length);
		Array.Copy(BitConverter.GetBytes(m_iLength - 8 - trailer.Length), 0, data, 4, 4);

		int iFixedPos = 8;

		// Fixed parts go back to back from offset 8 while complex data goes from iPos in the same
		// entry order, the layout ParseFromByteArray reads.
		for (int i = 0; i < entries.Count; i++)
		{
			opt = entries[i];
			opt.ToBytes().CopyTo(data, iFixedPos);
			iFixedPos += opt.ToBytes().Length;

			if (opt.ComplexData != null && opt.ComplexData.Length > 0)
			{
				opt.ComplexData.CopyTo(data, iPos);
				iPos += opt.ComplexData.Length;
			}
		}
	}

	/// <summary>
	/// Chunks hold at most DEF_RECORD_MAX_SIZE bytes; the first two use ChartGelFrame and later
	/// ones Continue, so data of 2.5 times the limit gives two full ChartGelFrame chunks and a
	/// half-size Continue chunk.
	/// </summary>
	public List<BiffRecordRaw> SplitRecords()
	{
		ComposeData();

		List<BiffRecordRaw> rec = new List<BiffRecordRaw>();
		TBIFFRecord obj;
		BiffRecordBase2 biffRec = this;
		int curLen = data.Length;
		int startPos = 0;
		int iSize = 0;
		while (curLen > DEF_RECORD_MAX_SIZE)
		{
			if (iSize < 2)
				obj = TBIFFRecord.ChartGelFrame;
			else
				obj = TBIFFRecord.Continue;

			biffRec = (BiffRecordBase2)RecordFactory.GetRecordInstance(obj);
			byte[] mByteData = new byte[DEF_RECORD_MAX_SIZE];
			Array.Copy(data, startPos, mByteData, 0, DEF_RECORD_MAX_SIZE);
			biffRec.InitializeData(mByteData);
			biffRec.Length = DEF_RECORD_MAX_SIZE;
			rec.Add((BiffRecordRaw)biffRec);
			startPos = startPos + DEF_RECORD_MAX_SIZE;
			iSize++;
			curLen = curLen - DEF_RECORD_MAX_SIZE;
		}

		// The data fit in one record, so this instance itself is returned.
		if (startPos == 0)
		{
			rec.Add((BiffRecordRaw)biffRec);
			return rec;
		}

		if (iSize < 2)
			obj = TBIFFRecord.ChartGelFrame;
		else
			obj = TBIFFRecord.Continue;

		BiffRecordBase2 biffRec1 = (BiffRecordBase2)RecordFactory.GetRecordInstance(obj);
		int len = data.Length - startPos;
		byte[] mBField = new byte[len];
		Array.Copy(data, startPos, mBField, 0, len);
		biffRec1.InitializeData(mBField);
		biffRec1.Length = len;
		rec.Add((BiffRecordRaw)biffRec1);
		return rec;
	}

	/// <summary>
	/// Entries are cloned one by one so the copy shares neither the list nor its entries with this
	/// record.
	/// </summary>
	public override object Clone()
	{
		MsoOptionsRecord frmGel = (MsoOptionsRecord)base.Clone();

		frmGel.entries = new List<OptionsRecord.OptionEntry>();

		for (int i = 0; i < entries.Count; i++)
		{
			OptionsRecord.OptionEntry optCur = entries[i];
			frmGel.entries.Add((OptionsRecord.OptionEntry)optCur.Clone());
		}

		return frmGel;
	}

	/// <summary>
	/// Sets the length to -1, then inserts a default entry for each option id from 0x0180 to 0x019C
	/// that is missing, and finally NoFillHitTest if missing.
	/// </summary>
	public void AddOptions()
	{
		m_iLength = -1;

		const int iStartOptions = 0x0180;
		const int iEndOptions = 0x019C;
		int iIndex;
		for (int i = iStartOptions; i <= iEndOptions; i++)
		{
			MsoDrawing.MsoOptions optType = (MsoDrawing.MsoOptions)i;
			if (HasOption(optType, out iIndex))
				continue;

			OptionsRecord.OptionEntry optCur = new OptionsRecord.OptionEntry();
			optCur.Options = optType;
			if (optCur.Options == MsoDrawing.MsoOptions.Transparency
				|| optCur.Options == MsoDrawing.MsoOptions.GradientTransparency)
			{
				optCur.Value = 0xFFFF;
			}
			if (optCur.Options == MsoDrawing.MsoOptions.GradientColorType)
			{
				optCur.Value = 1u;
			}
			// For a missing option HasOption leaves iIndex at the entry count, so Insert appends.
			entries.Insert(iIndex, optCur);
		}

		if (!HasOption(MsoDrawing.MsoOptions.NoFillHitTest, out iIndex))
		{
			OptionsRecord.OptionEntry opt = new OptionsRecord.OptionEntry();
			opt.Options = MsoDrawing.MsoOptions.NoFillHitTest;
			entries.Insert(iIndex, opt);
		}
	}

	/// <summary>
	/// Linear search; returns true with the first matching index, or false with iFoundIndex equal
	/// to the entry count.
	/// </summary>
	private bool HasOption(MsoDrawing.MsoOptions optType, out int iFoundIndex)
	{
		int iCount;

		iCount = entries.Count;
		iFoundIndex = 0;
		while (iFoundIndex < iCount)
		{
			if (entries[iFoundIndex].Options == optType)
				break;
			iFoundIndex++;
		}

		return (iFoundIndex < entries.Count);
	}

}
