/*
 * Holds a list of line items for one BIFF record. The record always reports itself as supported
 * and as continuable. Its size and its continuation split point both come from the stored length.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.LineItemArray)]
internal class LineItemArrayRecord : BiffRecordBase2
{
	private List<LineItem> m_lineItems;

	private bool m_bIsEnded;

	public LineItemArrayRecord()
	{
		m_bIsEnded = true;
	}

	/// <summary>
	/// Returns null until SetLineItems has been called, because the constructor leaves the list
	/// unset; SetLineItems itself rejects null.
	/// </summary>
	public List<LineItem> GetLineItems()
	{
		return m_lineItems;
	}

	public void SetLineItems(List<LineItem> value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		m_lineItems = value;
	}

	public override bool IsSupported()
	{
		return m_bIsEnded;
	}

	protected override bool IsContinuable()
	{
		return true;
	}

	public override void Reset()
	{
	}

	public void ApplyOffset(int offset)
	{
	}

	/// <summary>
	/// The continue index is capped at DEF_RECORD_MAX_SIZE only when the length exceeds it.
	/// Otherwise it is set to -1.
	/// </summary>
	public override void UpdateContinuation(ExcelVersion version)
	{
		int nLength = m_iLength;
		if (nLength > DEF_RECORD_MAX_SIZE)
			nLength = DEF_RECORD_MAX_SIZE;
		else
			nLength = -1;
		this.m_iContinueIndex = nLength;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return m_iLength;
	}

	/// <summary>
	/// The clone gets its list from ListCopier.CloneList rather than keeping the reference left by
	/// the base clone.
	/// </summary>
	public override object CloneRecord()
	{
		LineItemArrayRecord clone = (LineItemArrayRecord)base.CloneRecord();
		clone.m_lineItems = ListCopier.CloneList<LineItem>(m_lineItems);
		return clone;
	}
}
