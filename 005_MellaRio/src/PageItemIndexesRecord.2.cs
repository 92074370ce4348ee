/*
 * Keeps a record's payload as 16-bit indexes in njw, converting from the raw byte buffer fcb in
 * LoadPageIndexes after reading and back in SavePageIndexes before writing.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.PageItemIndexes)]
internal partial class PageItemIndexesRecord : BiffRecord2
{
	public PageItemIndexesRecord()
		: base()
	{
	}

	public PageItemIndexesRecord(Stream stream, out int itemsRead)
		: base(stream, out itemsRead)
	{
	}

	public PageItemIndexesRecord(int length)
		: base(length)
	{
	}

	public ushort[] GetPageIndexes()
	{
		return njw;
	}

	public void SetPageIndexes(ushort[] indexes)
	{
		// Null is refused because SavePageIndexes reads njw.Length.
		if (indexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0J]F", 2));
		}
		njw = indexes;
	}

	public override void LoadPageIndexes()
	{
		// Two bytes per index, so a 6-byte payload gives three entries.
		int num2 = m_iLength / 2;
		njw = new ushort[num2];
		Buffer.BlockCopy(fcb, 0, njw, 0, m_iLength);
	}

	public override void SavePageIndexes(ExcelVersion version)
	{
		int num2 = njw.Length * 2;
		fcb = new byte[num2];
		Buffer.BlockCopy(njw, 0, fcb, 0, num2);
	}
}
