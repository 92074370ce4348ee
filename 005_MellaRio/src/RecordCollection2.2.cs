/*
 * Holds a text box's record group: a TxORecord first, then continue records holding the text, then
 * records holding the formatting runs. ReadText walks the text records until TextLength characters
 * are covered, and GetText joins their strings. JoinedBytes collects the trailing records that
 * hold the formatting runs. SaveTo writes nothing itself; it hands the record list and its offset
 * to the caller for later serialization.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System;
using System.Collections.Generic;
using System.IO;

[MsoRecordAttribute(MsoRecords.msofbtClientTextbox)]
[CLSCompliant(false)]
internal partial class RecordCollection2 : BiffRecordBase
{
	public TxORecord FirstRecord
	{
		get
		{
			if (this.m_records.Count <= 0)
			{
				return null;
			}
			return this.m_records[0] as TxORecord;
		}
		set
		{
			// Inserts at the front and does not replace an existing first record.
			this.m_records.Insert(0, value);
		}
	}

	public string ReadText
	{
		get
		{
			int textLength;
			int count;
			int readLength;
			int index;
			bool isUnicode;
			int charCount;
			TxORecord txoRecord;
			ContinuedBiffRecord record;
			byte[] bt;

			txoRecord = this.FirstRecord;
			textLength = txoRecord != null ? txoRecord.TextLength : 0;
			count = this.m_records.Count;

			if (textLength == 0 || count <= 1)
			{
				return null;
			}

			readLength = 0;
			index = 1;

			while (readLength < textLength && index < count)
			{
				record = this.m_records[index] as ContinuedBiffRecord;
				bt = record.Data;
				// The first data byte flags 16-bit characters; the remaining length - 1 bytes are
				// halved in that case. A flag of 0 with length 11 gives 10 characters.
				isUnicode = bt[0] != 0;
				charCount = record.Length - 1;

				if (isUnicode)
				{
					charCount /= 2;
				}
				readLength += charCount;
				index++;
			}
			// index ends one past the last record needed, so GetText reads records 1 through index
			// - 1.
			return this.GetText(1, index);
		}
	}

	private string GetText(int startIndex, int endIndex)
	{
		ContinuedBiffRecord record;
		int lengthDivider;
		string text = string.Empty;
		byte[] data;
		bool encode;
		for (int i = startIndex; i < endIndex; i++)
		{
			record = (ContinuedBiffRecord)this.m_records[i];
			data = record.Data;
			encode = (data[0] != 0);
			lengthDivider = record.Length - 1;

			if (encode)
			{
				lengthDivider /= 2;
			}
			text += record.ReadString(0, lengthDivider);
		}
		return text;
	}

	public byte[] JoinedBytes
	{
		get
		{
			int num;
			int num2;
			int count;
			int num3;
			byte[] array;
			BiffRecordRaw record;
			int length;
			if (this.FirstRecord != null)
			{
				num = this.FirstRecord.FormattingRunsLength;
				num2 = 0;
				num3 = (count = this.m_records.Count) - 1;
				// Walks back from the last record, adding lengths until the formatting-runs length
				// is covered. With a length of 16 and two final records of 8 bytes each, the copy
				// starts at record count - 2.
				while (num2 < num)
				{
					BiffRecordRaw lastRecord = this.m_records[num3];
					num2 += lastRecord.Length;
					num3--;
				}
				int firstIndex = ++num3;
				num3 = 0;
				// With a length of zero the loop above never runs, firstIndex equals count, and
				// nothing is copied into the null array.
				array = num > 0 ? new byte[num] : null;
				for (int i = firstIndex; i < count; i++)
				{
					record = this.m_records[i];
					length = record.Length;
					Buffer.BlockCopy(record.Data, 0, array, num3, length);
					num3 += length;
				}
				return array;
			}
			return null;
		}
	}

	public BiffRecordRaw[] GetRecords
	{
		get
		{
			if (this.m_records != null)
			{
				return this.m_records.ToArray();
			}
			return null;
		}
	}

	public RecordCollection2(BiffRecordBase recordStore) : base(recordStore)
	{
		this.m_records = new List<BiffRecordRaw>(3);
	}

	public RecordCollection2(BiffRecordBase recordStore, byte[] data, int pos) : base(recordStore, data, pos)
	{
		this.m_records = new List<BiffRecordRaw>(3);
	}

	public RecordCollection2(BiffRecordBase recordStore, byte[] data, int offSet, OfficeParentRecord recordLoader) : base(recordStore, data, offSet, recordLoader)
	{
		this.m_records = new List<BiffRecordRaw>(3);
		BiffRecordRaw[] loadedRecords = recordLoader.Invoke();
		if (loadedRecords == null)
		{
			throw new ArgumentException("Records could not be loaded.");
		}
		this.m_records.Clear();
		this.m_records.AddRange(loadedRecords);
	}

	public override void SaveTo(Stream stream, int offSet, List<int> inds, List<List<BiffRecordRaw>> valuesToSerialize)
	{
		// The length is reported as zero because the grouped records are written by the caller
		// from valuesToSerialize.
		this.m_iLength = 0;
		if (inds != null && valuesToSerialize != null)
		{
			inds.Add(this.m_iLength + offSet);
			valuesToSerialize.Add(this.m_records);
		}
	}

	public override void WriteData(Stream stream)
	{
	}

	protected override object InternalClone()
	{
		RecordCollection2 biffRecordRaw = (RecordCollection2)base.InternalClone();
		// The clone gets its own list so that later edits to it do not change this collection.
		biffRecordRaw.m_records = ArrayCopyHelper.CloneList(this.m_records);
		return biffRecordRaw;
	}

	public override void LoadRecords()
	{
		BiffRecordRaw[] loadedRecords = this.GetRecordLoader().Invoke();
		if (loadedRecords == null)
		{
			throw new ArgumentException("Records could not be loaded.");
		}
		// Replaces the whole content instead of appending to it.
		this.m_records.Clear();
		this.m_records.AddRange(loadedRecords);
	}

	public void AddRecord(BiffRecordRaw baseRecord)
	{
		this.m_records.Add(baseRecord);
	}

	/// <summary>
	/// Starts with capacity 3 and holds the first record followed by its continuation records.
	/// </summary>
	private List<BiffRecordRaw> m_records;
}
