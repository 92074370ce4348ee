/*
 * Keeps an ordered list of CellRecord objects for one sheet, tagged with a CellFlag that says
 * which category of record the list holds; a None-flagged list holds uncategorized source records.
 * AddRecord and InsertRecord move a record into this list's category. They validate it, check its
 * formula token count, pull it out of its previous category list through ReleaseRecord (or Detach
 * it), stamp the new flag and store it. A Shared list instead keeps a new wrapper record and keeps
 * the sheet's ActiveRecord in step: each shared entry is mirrored by a CellProperty on it. Each of
 * these moves clears Sheet.IsIndexed.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class CellRecordList
{
	/// <summary>
	/// Untyped list of CellRecord instances; every read casts back to CellRecord.
	/// </summary>
	internal ArrayList Records;

	internal SheetModel Sheet;

	/// <summary>
	/// Category this list holds; AddRecord, InsertRecord, RemoveRecord and DetachRecord all branch
	/// on it, and a None list refuses additions.
	/// </summary>
	internal CellFlag Flag;

	internal int Position;

	internal CellRecordList(SheetModel sheet, CellFlag flag)
	{
		this.Sheet = sheet;
		this.Records = new ArrayList();
		this.Flag = flag;
	}

	/// <summary>
	/// Builds a None-flagged list with one record per source.Count entry, numbered from 0; when
	/// DataList is shorter, e.g. Count 3 and two data items, the third record gets no Data
	/// assigned.
	/// </summary>
	internal CellRecordList(SheetModel sheet, RecordSource source)
	{
		this.Sheet = sheet;
		this.Records = new ArrayList();
		this.Flag = CellFlag.None;
		for (int i = 0; i < source.Count; i++)
		{
			CellRecord record = new CellRecord(this);
			if (i < source.DataList.Count)
			{
				record.Data = (CellData)source.DataList[i];
			}
			record.SetIndex(i);
			this.Records.Add(record);
		}
	}

	/// <summary>
	/// Builds count records, each holding a fresh CellData made from the same source, numbered 0 to
	/// count-1.
	/// </summary>
	internal CellRecordList(SheetModel sheet, RecordSource source, int count)
	{
		this.Sheet = sheet;
		this.Records = new ArrayList();
		this.Flag = CellFlag.None;
		for (int i = 0; i < count; i++)
		{
			CellRecord record = new CellRecord(this);
			record.Data = new CellData(source);
			record.SetIndex(i);
			this.Records.Add(record);
		}
	}

	/// <summary>
	/// The new record's index equals the current count, so the first append gets 0; header options
	/// and format version are reset to fixed values before it is stored.
	/// </summary>
	internal void AppendData(CellData data)
	{
		CellRecord record = new CellRecord(this);
		record.Header.Options = 0;
		record.Format.Version = 13328;
		record.Data = data;
		record.SetIndex(this.Count());
		this.Records.Add(record);
	}

	public CellFlag GetFlag()
	{
		return this.Flag;
	}

	public int Count()
	{
		return this.Records.Count;
	}

	public CellRecord GetRecord(int index)
	{
		return (CellRecord)this.Records[index];
	}

	/// <summary>
	/// Case-insensitive search returning the first match or null; unnamed records are skipped, and
	/// unlike FindByName the name argument must not be null.
	/// </summary>
	public CellRecord FindRecord(string name)
	{
		foreach (CellRecord record in this.Records)
		{
			if (record.GetName() == null)
			{
				continue;
			}
			if (record.GetName().ToUpper().Equals(name.ToUpper()))
			{
				return record;
			}
		}
		return null;
	}

	internal void ValidateIndex(int index)
	{
	}

	internal int CountVisibleRecords()
	{
		int visible = 0;
		for (int i = 0; i < this.Records.Count; i++)
		{
			CellRecord record = (CellRecord)this.Records[i];
			if (record.IsVisible)
			{
				visible++;
			}
		}
		return visible;
	}

	/// <summary>
	/// Moves the source record at index into this list and returns its position here, not its
	/// position in the source list.
	/// </summary>
	public int IndexOfSourceRecord(int index)
	{
		return this.AddRecord(this.Sheet.GetSourceRecords().GetRecord(index));
	}

	/// <summary>
	/// Blank, locked or data-less records pass. Existing tokens are only counted; otherwise the
	/// data is parsed with its source's parser, if any, and any error or a count above limit
	/// throws, so with limit 255 a formula of 256 tokens is rejected.
	/// </summary>
	private void CheckLimits(CellRecord record, int limit)
	{
		if (record.IsBlank())
		{
			return;
		}
		if (record.IsLocked())
		{
			return;
		}
		CellData data = record.Data;
		if (data == null)
		{
			return;
		}
		if (data.Tokens != null)
		{
			if (data.Tokens.Count > limit)
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 2));
			}
			return;
		}
		if (data.HasError())
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 2));
		}
		if (data.GetSource().Parser != null)
		{
			data.GetSource().Parser.Parse(data);
		}
		if (data.HasError())
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 2));
		}
		if (data.Tokens == null)
		{
			return;
		}
		if (data.Tokens.Count > limit)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 2));
		}
	}

	public int AddRecord(CellRecord record)
	{
		if (record == null)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
		}
		// The record must still belong to a None-flagged list; records reached through a
		// categorized owner are refused.
		if (record.Owner.Flag != CellFlag.None)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
		}
		CellFlag previousFlag = record.Flag;
		// A record already in this category is not added twice; its position here is returned, or
		// -1 if it sits in another list with the same flag.
		if (this.Flag == previousFlag)
		{
			return this.IndexOf(record);
		}
		this.Sheet.IsIndexed = false;
		switch (this.Flag)
		{
		case CellFlag.None:
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
		case CellFlag.Defined:
		{
			if (!record.CanDefine())
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
			}
			// For Defined records the token limit applies only when the workbook is not in Open
			// XML format.
			if (!this.Sheet.Owner.Application.GetWorkbook().IsOpenXmlFormat())
			{
				this.CheckLimits(record, 32767);
			}
			// A categorized record is first removed from its current category list; an
			// uncategorized one is detached instead.
			if (previousFlag != CellFlag.None)
			{
				this.ReleaseRecord(record);
			}
			else
			{
				record.Detach();
			}
			record.Flag = this.Flag;
			int index = this.Records.Add(record);
			this.UpdateContinuation(index);
			return index;
		}
		case CellFlag.Computed:
		{
			if (!record.CanCompute())
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
			}
			// Computed records get a format-dependent token limit: 16383 for Open XML workbooks,
			// 255 otherwise.
			int limit = 0;
			if (this.Sheet.Owner.Application.GetWorkbook().IsOpenXmlFormat())
			{
				limit = 16383;
			}
			else
			{
				limit = 255;
			}
			this.CheckLimits(record, limit);
			if (previousFlag != CellFlag.None)
			{
				this.ReleaseRecord(record);
			}
			else
			{
				record.Detach();
			}
			record.Flag = this.Flag;
			this.Records.Add(record);
			return this.Count() - 1;
		}
		case CellFlag.Linked:
		{
			if (!record.CanLink())
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
			}
			// A record that already has a link target cannot be linked again.
			if (record.LinkTarget != null)
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 19));
			}
			this.CheckLimits(record, 32767);
			if (previousFlag != CellFlag.None)
			{
				this.ReleaseRecord(record);
			}
			else
			{
				record.Detach();
			}
			// Grows MaxRecords ahead of the add: with 5 records and MaxRecords 5 it becomes 7;
			// with 4 records and MaxRecords 5 it becomes 6.
			if (this.Count() + 1 > this.Sheet.MaxRecords)
			{
				this.Sheet.MaxRecords += 2;
			}
			else if (this.Count() + 1 == this.Sheet.MaxRecords)
			{
				this.Sheet.MaxRecords++;
			}
			record.Link = new RecordLink(record);
			record.Flag = this.Flag;
			this.Records.Add(record);
			return this.Count() - 1;
		}
		case CellFlag.Shared:
		{
			// The original record stays in place and is only marked shared; a new wrapper record
			// is stored, numbered by its list position, and a matching property is then added to
			// the active record.
			record.SetShared(true);
			CellRecord sharedRecord = new CellRecord(this, record);
			sharedRecord.SetIndex(this.Records.Add(sharedRecord));
			this.UpdateActiveRecord(true, this.Count() - 1);
			return this.Count() - 1;
		}
		default:
			return -1;
		}
	}

	/// <summary>
	/// Mirrors AddRecord but places the record at index; the Defined branch checks the 32767 limit
	/// whatever the workbook format, and the Shared branch appends rather than inserts and also
	/// rejects records with a link target.
	/// </summary>
	internal int InsertRecord(CellRecord record, int index)
	{
		if (record == null)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
		}
		if (record.Owner.Flag != CellFlag.None)
		{
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
		}
		CellFlag previousFlag = record.Flag;
		if (this.Flag == previousFlag)
		{
			return this.IndexOf(record);
		}
		this.Sheet.IsIndexed = false;
		switch (this.Flag)
		{
		case CellFlag.None:
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
		case CellFlag.Defined:
			if (!record.CanDefine())
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
			}
			this.CheckLimits(record, 32767);
			if (previousFlag != CellFlag.None)
			{
				this.ReleaseRecord(record);
			}
			else
			{
				record.Detach();
			}
			record.Flag = this.Flag;
			// ArrayList.Insert throws when index is negative or greater than the current count.
			this.Records.Insert(index, record);
			this.UpdateContinuation(index);
			return index;
		case CellFlag.Computed:
		{
			if (!record.CanCompute())
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
			}
			int limit = 0;
			if (this.Sheet.Owner.Application.GetWorkbook().IsOpenXmlFormat())
			{
				limit = 16383;
			}
			else
			{
				limit = 255;
			}
			this.CheckLimits(record, limit);
			if (previousFlag != CellFlag.None)
			{
				this.ReleaseRecord(record);
			}
			else
			{
				record.Detach();
			}
			record.Flag = this.Flag;
			this.Records.Insert(index, record);
			return this.Count() - 1;
		}
		case CellFlag.Linked:
			if (!record.CanLink())
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
			}
			if (record.LinkTarget != null)
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
			}
			this.CheckLimits(record, 32767);
			if (previousFlag != CellFlag.None)
			{
				this.ReleaseRecord(record);
			}
			else
			{
				record.Detach();
			}
			if (this.Count() + 1 > this.Sheet.MaxRecords)
			{
				this.Sheet.MaxRecords += 2;
			}
			else if (this.Count() + 1 == this.Sheet.MaxRecords)
			{
				this.Sheet.MaxRecords++;
			}
			record.Link = new RecordLink(record);
			record.Flag = this.Flag;
			this.Records.Insert(index, record);
			return this.Count() - 1;
		case CellFlag.Shared:
		{
			if (record.LinkTarget != null)
			{
				throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 6));
			}
			record.SetShared(true);
			CellRecord sharedRecord = new CellRecord(this, record);
			sharedRecord.SetIndex(this.Records.Add(sharedRecord));
			this.UpdateActiveRecord(true, this.Count() - 1);
			return this.Count() - 1;
		}
		default:
			return -1;
		}
	}

	/// <summary>
	/// Lists of zero or one record are left alone. For the first group of kinds, inserting at 0
	/// into [A, B] marks the new first record continued and A, now second, not continued; any other
	/// position only clears the new record's mark. The second group does the reverse around the
	/// last record.
	/// </summary>
	private void UpdateContinuation(int index)
	{
		if (this.Count() <= 1)
		{
			return;
		}
		switch (this.Sheet.GetKind())
		{
		case RecordKind.Workbook:
		case RecordKind.Worksheet:
		case RecordKind.Chart:
		case RecordKind.Template:
		case RecordKind.AddIn:
		case RecordKind.Csv:
		case RecordKind.Text:
		case RecordKind.Html:
		case RecordKind.Xml:
		case RecordKind.OpenDocument:
		case RecordKind.Xps:
			if (index != 0)
			{
				this.GetRecord(index).SetContinued(false);
				return;
			}
			this.GetRecord(0).SetContinued(true);
			this.GetRecord(1).SetContinued(false);
			return;
		case RecordKind.MacroSheet:
		case RecordKind.DialogSheet:
		case RecordKind.Module:
		case RecordKind.International:
		case RecordKind.Workspace:
			if (index != this.Count() - 1)
			{
				this.GetRecord(index).SetContinued(true);
				return;
			}
			this.GetRecord(index).SetContinued(false);
			this.GetRecord(index - 1).SetContinued(true);
			return;
		case RecordKind.Pdf:
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Appends with no validation, flag change or index invalidation.
	/// </summary>
	internal void AddRecordDirect(CellRecord record)
	{
		this.Records.Add(record);
	}

	/// <summary>
	/// Nothing happens for a None list. Shared records only lose their shared mark; others return
	/// to the None flag.
	/// </summary>
	internal void RemoveRecord(CellRecord record)
	{
		if (this.Flag == CellFlag.None)
		{
			return;
		}
		this.Sheet.IsIndexed = false;
		this.Records.Remove(record);
		if (this.Flag == CellFlag.Shared)
		{
			record.SetShared(false);
			return;
		}
		record.Flag = CellFlag.None;
	}

	/// <summary>
	/// Unlike RemoveRecord, also refreshes the sheet's records and tidies the active record. The
	/// shared count is read before removal so the later test sees the size the list had beforehand.
	/// </summary>
	internal void DetachRecord(CellRecord record)
	{
		if (this.Flag == CellFlag.None)
		{
			return;
		}
		this.Sheet.IsIndexed = false;
		int sharedCount = this.Sheet.GetSharedRecords().Count();
		this.Records.Remove(record);
		this.Sheet.RefreshRecords();
		// Removing a shared entry detaches the active record from whichever category list holds it
		// and clears the matching sheet reference.
		if (this.Flag == CellFlag.Shared)
		{
			record.SetShared(false);
			if (this.Sheet.ActiveRecord.Flag == CellFlag.Defined)
			{
				this.Sheet.GetDefinedRecords().DetachRecord(this.Sheet.ActiveRecord);
				this.Sheet.ActiveDefinedRecord = null;
			}
			else if (this.Sheet.ActiveRecord.Flag == CellFlag.Computed)
			{
				this.Sheet.GetComputedRecords().DetachRecord(this.Sheet.ActiveRecord);
				this.Sheet.ActiveComputedRecord = null;
			}
			this.Sheet.ActiveRecord = null;
			return;
		}
		// If the active record itself is removed while more than one shared entry existed, the
		// shared list is emptied and every source record loses its shared mark.
		if ((object)record == (object)this.Sheet.ActiveRecord && sharedCount > 1)
		{
			this.Sheet.Stores.SharedRecords.Records.Clear();
			this.Sheet.ActiveRecord = null;
			for (int i = 0; i < this.Sheet.GetSourceRecords().Count(); i++)
			{
				CellRecord sourceRecord = this.Sheet.GetSourceRecords().GetRecord(i);
				if (sourceRecord.IsShared())
				{
					sourceRecord.SetShared(false);
				}
			}
		}
		record.Flag = CellFlag.None;
	}

	/// <summary>
	/// The active record's owner is the defined list if it is found there, otherwise the computed
	/// list. With more than one shared entry, a missing active record is created and appended
	/// straight to the defined list; an existing one gains or loses the property for the shared
	/// entry at index. With one or none, the active record is detached and cleared.
	/// </summary>
	private void UpdateActiveRecord(bool addProperty, int index)
	{
		CellRecordList sharedRecords = this.Sheet.GetSharedRecords();
		CellRecord activeRecord = this.Sheet.ActiveRecord;
		CellRecordList ownerList = null;
		if (activeRecord != null)
		{
			if (this.Sheet.GetDefinedRecords().IndexOf(activeRecord) != -1)
			{
				ownerList = this.Sheet.GetDefinedRecords();
			}
			else
			{
				ownerList = this.Sheet.GetComputedRecords();
			}
		}
		if (sharedRecords.Count() > 1)
		{
			if (activeRecord == null)
			{
				CellRecord newRecord = new CellRecord(this.Sheet, sharedRecords);
				this.Sheet.ActiveRecord = newRecord;
				newRecord.SetIndex(65534);
				ownerList = this.Sheet.GetDefinedRecords();
				ownerList.Records.Add(newRecord);
				return;
			}
			if (addProperty)
			{
				CellProperty property = new CellProperty(activeRecord.Properties);
				activeRecord.Properties.Add(property);
				property.SetIndex(index);
				property.Record = sharedRecords.GetRecord(index);
				return;
			}
			int previousCount = activeRecord.Properties.GetCount();
			activeRecord.Properties.RemoveAt(index);
			// Removing the last property leaves the rest correctly numbered; otherwise all are
			// renumbered, e.g. removing 1 from 0,1,2 leaves 0,1.
			if (index == previousCount - 1)
			{
				return;
			}
			int position = 0;
			foreach (CellProperty item in activeRecord.Properties.Items)
			{
				item.SetIndex(position++);
			}
			return;
		}
		if (activeRecord != null)
		{
			ownerList.DetachRecord(activeRecord);
			this.Sheet.ActiveRecord = null;
		}
	}

	/// <summary>
	/// Matches by reference identity, not Equals, and returns -1 when absent.
	/// </summary>
	internal int IndexOf(CellRecord record)
	{
		int index = -1;
		foreach (CellRecord item in this.Records)
		{
			index++;
			if ((object)item == (object)record)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same case-insensitive search as FindRecord, but a null name returns null.
	/// </summary>
	internal object FindByName(string name)
	{
		if (name == null)
		{
			return null;
		}
		foreach (CellRecord record in this.Records)
		{
			string recordName = record.GetName();
			if (recordName != null && recordName.ToUpper().Equals(name.ToUpper()))
			{
				return record;
			}
		}
		return null;
	}

	/// <summary>
	/// Dispatches on the record's current flag to the store list of that category. A linked record
	/// has its link cleared on both sides; a shared record loses its owner and its source record's
	/// shared mark. None or unknown flags throw.
	/// </summary>
	internal void ReleaseRecord(CellRecord record)
	{
		SheetStores stores = this.Sheet.Stores;
		switch (record.Flag)
		{
		case CellFlag.None:
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 1));
		case CellFlag.Defined:
			stores.DefinedRecords.RemoveRecord(record);
			return;
		case CellFlag.Computed:
			stores.ComputedRecords.RemoveRecord(record);
			return;
		case CellFlag.Linked:
			record.Link.Record = null;
			record.Link = null;
			stores.LinkedRecords.RemoveRecord(record);
			return;
		case CellFlag.Shared:
			record.Owner = null;
			stores.SharedRecords.RemoveRecord(record);
			record.SourceRecord.SetShared(false);
			return;
		default:
			throw new FormulaException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetString("", 1));
		}
	}
}
