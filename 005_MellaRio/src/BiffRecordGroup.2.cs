/*
 * Groups the raw records of a client text box into one ordered list, whose first entry may be a
 * RecordBlock and whose following entries carry text. The list is filled from a record-supplying
 * delegate in the options constructor and in ReloadRecords, or edited with PrependRecord and
 * AppendRecord. ReadText decodes characters from the records after the first, and GetCombinedData
 * joins raw bytes from the end of the list. When offsets are collected, the list itself is handed
 * to the parent's per-group record lists.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// msofbtClientTextbox—Text Box Shape
/// </summary>
[ClientTextboxAttribute(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientTextbox)]
[CLSCompliant(false)]
internal partial class BiffRecordGroup : BiffRecordBase
{
	#region Property

	public RecordBlock FirstRecord()
	{
		// Returns null on an empty list, and also when the first record is not a RecordBlock.
		if (m_lRecords.Count <= 0)
			return null;

		return m_lRecords[0] as RecordBlock;
	}

	public void PrependRecord(RecordBlock value)
	{
		m_lRecords.Insert(0, value);
	}

	/// <summary>
	/// Data
	/// </summary>
	public string ReadText()
	{
		RecordBlock first = FirstRecord();
		// yjs() gives the character total to read; no first block means zero, so no text is read.
		int iTotal = (first != null) ? first.yjs() : 0;
		int count = m_lRecords.Count;

		if (iTotal == 0)
			return null;

		if (count <= 1)
			return null;

		int iGet = 0;
		int index = 1;
		// Counts characters per record: the first data byte flags two-byte characters, and the
		// rest of Length is payload. For example, Length 11 with flag 1 gives 5 characters, and
		// with flag 0 gives 10.
		while (iGet < iTotal && index < count)
		{
			ContinueRecord rec = m_lRecords[index] as ContinueRecord;
			if (rec == null)
				break;
			byte[] data = rec.Data;
			if (data == null || data.Length == 0 || rec.Length < 1)
				break;
			bool isUnicode = data[0] != 0;
			int length = rec.Length - 1;
			iGet += isUnicode ? length / 2 : length;
			index++;
		}

		// The stopping index is exclusive, so GetText only sees the ContinueRecords just counted.
		return GetText(1, index);
	}

	private string GetText(int startIndex, int endIndex)
	{
		string text = string.Empty;
		// The cast is safe only for indexes ReadText has already checked as ContinueRecords.
		for (int i = startIndex; i < endIndex; i++)
		{
			ContinueRecord rec = (ContinueRecord)m_lRecords[i];
			byte[] data = rec.Data;
			int length = rec.Length;
			bool isUnicode = data[0] != 0;
			int charCount = isUnicode ? (length - 1) / 2 : length - 1;
			text += rec.fbn(0, charCount);
		}
		return text;
	}

	/// <summary>
	/// This property is raw data, and uses before
	/// First need check RichText of Record is defined.
	/// </summary>
	public byte[] GetCombinedData()
	{
		RecordBlock first = FirstRecord();
		byte[] arrData = null;

		if (first == null)
			return arrData;

		int _nLengthFormat = FirstRecord().yju();
		int collected = 0;
		int count = m_lRecords.Count;
		int begin = count - 1;

		// Walks back from the last record until the summed lengths reach yju(). With a target of
		// 10 and lengths 5, 4 and 6, it stops after 6 and 4, leaving begin at 0.
		while (collected < _nLengthFormat && begin >= 0)
		{
			BiffRecordRaw rec = m_lRecords[begin];
			collected += rec.Length;
			begin--;
		}

		arrData = (_nLengthFormat > 0) ? new byte[_nLengthFormat] : null;

		int _nPos = 0;
		for (int i = begin + 1; i < count; i++)
		{
			BiffRecordRaw rec = m_lRecords[i];
			// Each copy is capped by the bytes still wanted and by the real data length. In the
			// example, this copies 4 bytes and then 6.
			int length = Math.Min(rec.Length, _nLengthFormat - _nPos);
			if (rec.Data == null || length <= 0)
				break;
			length = Math.Min(length, rec.Data.Length);
			Buffer.BlockCopy(rec.Data, 0, arrData, _nPos, length);
			_nPos += length;
		}
		return arrData;
	}

	public BiffRecordRaw[] ToRecordArray()
	{
		if (m_lRecords == null)
			return null;

		return m_lRecords.ToArray();
	}
	#endregion

	#region Constructors

	public BiffRecordGroup(BiffRecordBase parent)
		: base(parent)
	{
		m_lRecords = new List<BiffRecordRaw>(3);
	}

	public BiffRecordGroup(BiffRecordBase parent, byte[] arrRecord, int iOffset)
		: base(parent, arrRecord, iOffset)
	{
		m_lRecords = new List<BiffRecordRaw>(3);
	}

	public BiffRecordGroup(BiffRecordBase parent, byte[] arrRecord, int iOffset, RecordOptions _fevent)
		: base(parent, arrRecord, iOffset, _fevent)
	{
		m_lRecords = new List<BiffRecordRaw>(3);
		#region Set records for msofbt_ClientTextbox
		int strt = 19;
		BiffRecordRaw[] _SetRecord = _fevent.Invoke();
		if (_SetRecord == null)
			throw new ArgumentException(RecordTableEnumerator.b("", strt));
		m_lRecords.Clear();
		m_lRecords.AddRange(_SetRecord);
		#endregion
	}
	#endregion

	#region Methods
	/// <summary>
	/// Collect offsets of the records
	/// </summary>
	/// <param name="stream"> Stream in what
	/// must write object</param>
	/// <param name="arrBeginRecords"> Inicilized in parent method</param>
	/// <param name="arrRecords">Array of record lists</param>
	public override void CollectOffsets(Stream stream, int iBeginIndex, List<int> arrBeginRecords,
						List<List<BiffRecordRaw>> arrRecords)
	{
		// Resetting m_iLength makes the recorded start offset equal iBeginIndex.
		m_iLength = 0;
		if (arrBeginRecords == null)
			return;
		if (arrRecords == null)
			return;
		arrBeginRecords.Add(m_iLength + iBeginIndex);
		// The live list is added, so later edits to this group show in arrRecords.
		arrRecords.Add(m_lRecords);
	}

	public override void WriteTo(Stream stream)
	{
	}

	#region Object members
	protected override object __nef2d127de37b942baad06145()
	{
		BiffRecordGroup _fEscher = (BiffRecordGroup)base.__nef2d127de37b942baad06145();
		// The returned object gets its list from ArrayCopyHelper.sle instead of the base result's
		// list.
		_fEscher.m_lRecords = ArrayCopyHelper.sle(m_lRecords);
		return _fEscher;
	}

	public override void ReloadRecords()
	{
		#region SetEventHandlers
		int strt = 2;
		BiffRecordRaw[] _tmpSetRecords = fcl().Invoke();
		if (_tmpSetRecords == null)
			throw new ArgumentException(RecordTableEnumerator.b("", strt));
		m_lRecords.Clear();
		m_lRecords.AddRange(_tmpSetRecords);
		#endregion
	}
	#endregion

	public void AppendRecord(BiffRecordRaw record)
	{
		m_lRecords.Add(record);
	}

	#endregion
}
