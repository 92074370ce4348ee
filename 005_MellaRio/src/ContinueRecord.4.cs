/*
 * Represents a record whose reported size is the stored m_iLength and that always declares a
 * continuation. SetContinuation compares that length with DEF_RECORD_MAX_SIZE to set where
 * continuation data starts. The record also holds a list of ContinueFragment items; Clone passes
 * that list through ListCopier.svq and gives the result to the clone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.LineItemArray)]
[CLSCompliant(false)]
internal partial class ContinueRecord : EncryptedRecordBase
{
	/// <summary>
	/// New instances start active, and the active getter below returns this flag unchanged.
	/// </summary>
	public ContinueRecord()
	{
		isActive = true;
	}

	[SpecialName]
	public List<ContinueFragment> Items()
	{
		return items;
	}

	[SpecialName]
	public void Items(List<ContinueFragment> value)
	{
		int stringKey = 2;
		// A null list is rejected, so this setter never leaves items null.
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		items = value;
	}

	[SpecialName]
	public override bool __n4e07408562bedb8b60ce05c1()
	{
		return isActive;
	}

	[SpecialName]
	protected override bool HasContinuation()
	{
		return true;
	}

	public override void Reset()
	{
	}

	public void SetLength(int length)
	{
	}

	public override void SetContinuation(ExcelVersion version)
	{
		// A length at or below the maximum yields -1. Any larger length splits at the maximum
		// itself; for example, a length one byte over the maximum gives an index equal to the
		// maximum.
		ContinuationIndex = m_iLength <= DEF_RECORD_MAX_SIZE ? -1 : DEF_RECORD_MAX_SIZE;
	}

	public override int GetLength(ExcelVersion version)
	{
		return m_iLength;
	}

	public override object Clone()
	{
		ContinueRecord clone = (ContinueRecord)base.Clone();
		clone.items = ListCopier.svq<ContinueFragment>(items);
		return clone;
	}
}
