/*
 * Record holding a list of line items that always requires encryption and is flagged for inclusion
 * in non-binary files by default. Its size comes straight from the stored length, and cloning
 * gives the copy its own list through ArrayCopier.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.LineItemArray)]
[CLSCompliant(false)]
internal class LineItemArrayRecord : EncryptableRecord
{
	private List<LineItem> m_arrLines;

	private bool m_bIncludeInNonBinaryFiles;

	public LineItemArrayRecord()
	{
		m_bIncludeInNonBinaryFiles = true;
	}

	public List<LineItem> LineItems
	{
		get
		{
			return m_arrLines;
		}
		set
		{
			// Null is rejected, so a list assigned here is never null, although the list stays
			// null until it is first assigned.
			if (value == null)
			{
				throw new ArgumentNullException(FilePassRecord.b("\u0086\u009c\u0096\u008d\u008c㚎㚌㚗㚔㚞㚌㗐㗡㗏㗓㗚㗖㜑㜗㜁㜜㜌㜐", 11));
			}
			m_arrLines = value;
		}
	}

	public override bool __n4e07408562bedb8b60ce05c1()
	{
		return m_bIncludeInNonBinaryFiles;
	}

	protected override bool IsEncryptionRequired()
	{
		return true;
	}

	public override void Reset()
	{
	}

	public void Initialize(int iRecordID)
	{
	}

	public override void SetContinueLength(ExcelVersion version)
	{
		// Records longer than DEF_RECORD_MAX_SIZE get EncryptionStart set to that limit, and
		// shorter ones get -1.
		int num = ((m_iLength > DEF_RECORD_MAX_SIZE) ? DEF_RECORD_MAX_SIZE : (-1));
		EncryptionStart = num;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		return m_iLength;
	}

	public override object Clone()
	{
		LineItemArrayRecord lineItemArray = (LineItemArrayRecord)base.Clone();
		// The base clone alone would leave both records sharing m_arrLines, so the copy is given a
		// list produced by ArrayCopier.ezz.
		lineItemArray.m_arrLines = ArrayCopier.ezz<LineItem>(m_arrLines);
		return lineItemArray;
	}
}
