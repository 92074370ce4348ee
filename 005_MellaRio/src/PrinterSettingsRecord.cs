/*
 * Keeps a singleton printer-settings record as raw bytes. It reports encrypted data, copies its
 * stored bytes when cloned and stores exactly its current length.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PrinterSettings)]
internal class PrinterSettingsRecord : EncryptedRecordBase
{
	protected override bool HasEncryptedData
	{
		get
		{
			return true;
		}
	}

	public override bool IsSingleton
	{
		get
		{
			return true;
		}
	}

	public PrinterSettingsRecord()
	{
	}

	public override void ResetEncryption()
	{
	}

	public override void PrepareEncryption(ExcelVersion version)
	{
		// A record longer than DEF_RECORD_MAX_SIZE is encrypted starting at that offset, and one
		// that fits within it gets -1.
		encryptedFromIndex = (m_iLength <= DEF_RECORD_MAX_SIZE) ? -1 : DEF_RECORD_MAX_SIZE;
	}

	public override object Clone()
	{
		PrinterSettingsRecord clone = (PrinterSettingsRecord)base.Clone();
		// Only a present, uncleared provider has bytes to copy.
		if (m_dataProvider != null && !m_dataProvider.IsCleared)
		{
			// The clone's buffer is grown first so the copy of m_iLength bytes fits.
			clone.m_dataProvider.EnsureCapacity(m_iLength);
			m_dataProvider.CopyTo(0, clone.m_dataProvider, 0, m_iLength);
		}
		return clone;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return m_iLength;
	}
}
