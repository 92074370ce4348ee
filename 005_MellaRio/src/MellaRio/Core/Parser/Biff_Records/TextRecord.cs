/*
 * Holds one string as CodeName: ReadBody parses it from a loaded record body, and PrepareData
 * sizes a buffer through GetDataSize and writes the string into it.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Parser.Biff_Records
{
    ///<summary>
    ///This record contains the programmer's code name for the workbook: Used as the name in the VBE Project window. 
    ///</summary>
	[BiffRecord(TBIFFRecord.CodeName)]
	[CLSCompliant(false)]
	class TextRecord
		: BiffRecordBase2
	{
		public string CodeName
		{
			get { return annr; }
			set { annr = value; }
		}

		#region IBiffStorage Members

		public TextRecord()
		{
		}

		public TextRecord(System.IO.Stream stream, out int iOffset)
			:base(stream, out iOffset)
		{
		}

        public TextRecord(Int32 size)
            : base(size) { }

		public override void ReadBody()
		{
			// An empty body leaves CodeName unchanged.
			if (Length <= 0)
				return;

			int iOffset;

			duy();
			int iStrLen = __n6b51d431df5d7f141cbececc(0);
			annr = __n5feceb66ffc86f38d952786c(2, iStrLen, out iOffset);

			// A body whose length is not 3 plus the offset reported by the string read is
			// rejected.
			if (3 + iOffset != Length)
				throw new SpreadsheetRecordException(RecordTableEnumerator.b("", 17));
		}

		public override void PrepareData(ExcelVersion version)
		{
			// The size always uses the 97-2003 layout, whatever version is passed.
			m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
			if (m_iLength <= 0)
				return;
			due = new byte[m_iLength];
			duh(0, annr);
		}

		public override int GetDataSize(ExcelVersion version)
		{
			int strLen = (annr == null) ? 0 : annr.Length;
			if (strLen == 0)
				return 0;
			// Three bytes plus two per character, so a five-character name takes 13 bytes.
			return 3 + strLen * 2;
		}

		#endregion
	}
}
