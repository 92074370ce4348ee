/*
 * Keeps a list of child records that together hold a text box's text and its formatting runs. The
 * first child is a RawRecord whose TextLength and FormattingRunsLength say how much text and run
 * data follow. After it come StringRecord7 text pieces, which ReadString walks and joins. The
 * trailing children hold the run bytes, which GetCombinedData gathers into one array. The children
 * come from a getter delegate at construction or from Owner in Finish, and CollectRecordOffsets
 * hands the list to the caller.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
[RecordTypeAttribute2(MsoRecords.msofbtClientTextbox)]
internal class ContinueRecord : BiffRecord4
{
	/// <summary>
	/// Index 0 is the header record, then text records, then formatting-run records.
	/// </summary>
	private List<BiffRecordRaw> m_childs = new List<BiffRecordRaw>(3);

	public RawRecord FirstRecord
	{
		get
		{
			if (this.m_childs.Count > 0)
			{
				return this.m_childs[0] as RawRecord;
			}
			return null;
		}
		set
		{
			// Inserting shifts any existing children up rather than replacing the current first
			// child.
			this.m_childs.Insert(0, (BiffRecordRaw)value);
		}
	}

	public string ReadString
	{
		get
		{
			RawRecord firstRecord = this.FirstRecord;
			// A missing header counts as zero text, so null is returned.
			int textLength = firstRecord != null ? firstRecord.TextLength : 0;
			int count = this.m_childs.Count;
			if (textLength == 0)
			{
				return null;
			}
			if (count <= 1)
			{
				return null;
			}
			int readLength = 0;
			int index = 1;
			// Each text record starts with a flag byte, and a nonzero flag means two bytes per
			// character; Length 11 gives 5 characters with flag 1, or 10 with flag 0.
			while (readLength < textLength)
			{
				StringRecord7 stringRecord = this.m_childs[index] as StringRecord7;
				byte[] data = stringRecord.Data;
				bool isUnicode = data[0] != 0;
				int length = stringRecord.Length - 1;
				readLength += isUnicode ? length / 2 : length;
				index++;
			}
			// index now sits one past the last text record used, so GetText reads records 1 to
			// index-1.
			return this.GetText(1, index);
		}
	}

	public byte[] GetCombinedData
	{
		get
		{
			RawRecord firstRecord = this.FirstRecord;
			byte[] result = null;
			if (firstRecord == null)
			{
				return result;
			}
			int runsLength = this.FirstRecord.FormattingRunsLength;
			int collected = 0;
			int count = this.m_childs.Count;
			int index = count - 1;
			// Walks back from the last child until the summed lengths reach runsLength; with
			// runsLength 16 and two trailing 8-byte children, index ends at count-3.
			while (collected < runsLength)
			{
				BiffRecordRaw record = this.m_childs[index];
				collected += record.Length;
				index--;
			}
			result = runsLength > 0 ? new byte[runsLength] : null;
			int offset = 0;
			// Copying forward keeps the run bytes in their stored order.
			for (int i = index + 1; i < count; i++)
			{
				BiffRecordRaw record = this.m_childs[i];
				int length = record.Length;
				Buffer.BlockCopy(record.Data, 0, result, offset, length);
				offset += length;
			}
			return result;
		}
	}

	public BiffRecordRaw[] GetRecords
	{
		get
		{
			if (this.m_childs == null)
			{
				return null;
			}
			return this.m_childs.ToArray();
		}
	}

	public ContinueRecord(BiffRecord4 parent)
		: base(parent)
	{
		this.m_childs = new List<BiffRecordRaw>(3);
	}

	public ContinueRecord(BiffRecord4 parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
		this.m_childs = new List<BiffRecordRaw>(3);
	}

	public ContinueRecord(BiffRecord4 parent, byte[] data, int offset, BiffRecordGetter getChilds)
		: base(parent, data, offset, getChilds)
	{
		this.m_childs = new List<BiffRecordRaw>(3);
		// Children come from the supplied delegate and replace the list created above.
		BiffRecordRaw[] array = getChilds.Invoke();
		if (array == null)
		{
			throw new ArgumentException("");
		}
		this.m_childs.Clear();
		this.m_childs.AddRange(array);
	}

	private string GetText(int startIndex, int endIndex)
	{
		string result = string.Empty;
		for (int i = startIndex; i < endIndex; i++)
		{
			StringRecord7 stringRecord = (StringRecord7)this.m_childs[i];
			byte[] data = stringRecord.Data;
			int length = stringRecord.Length;
			bool isUnicode = data[0] != 0;
			// Same character count as in ReadString: drop the flag byte and halve when it marks
			// two-byte text.
			int charCount = isUnicode ? (length - 1) / 2 : length - 1;
			result += stringRecord.ReadStringAt(0, charCount);
		}
		return result;
	}

	public override void CollectRecordOffsets(Stream stream, int baseOffset, List<int> listAddOff, List<List<BiffRecordRaw>> listRec)
	{
		// The record reports no length of its own; its offset and its children go to the caller's
		// lists.
		m_iLength = 0;
		if (listAddOff != null && listRec != null)
		{
			listAddOff.Add(m_iLength + baseOffset);
			listRec.Add(m_childs);
		}
	}

	public override void Finish(Stream stream)
	{
	}

	protected override object DoClone()
	{
		ContinueRecord continueRecord = (ContinueRecord)base.DoClone();
		// Children are cloned, so the copy doesn't share the list.
		continueRecord.m_childs = CloneHelper.CloneBiffRecords(m_childs);
		return continueRecord;
	}

	public override void Finish()
	{
		// Reloads the children from the Owner delegate, discarding the current ones.
		BiffRecordRaw[] array = Owner.Invoke();
		if (array == null)
		{
			throw new ArgumentException("");
		}
		m_childs.Clear();
		m_childs.AddRange(array);
	}

	public void AddRecord(BiffRecordRaw child)
	{
		m_childs.Add(child);
	}
}
