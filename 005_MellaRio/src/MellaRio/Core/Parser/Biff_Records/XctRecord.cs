/*
 * Holds a CRN count and a sheet table index as two 16-bit values in a record body of exactly four
 * bytes. ParseStructure reads the count from offset 0 and the index from offset 2.
 * InfillInternalData writes them back in that same layout, matching the offsets in the BiffField
 * attributes.
 */
using System;
using MellaRio.Core;

namespace MellaRio.Core.Parser.Biff_Records
{
	[BiffRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.XCT)]
	[CLSCompliant(false)]
	internal class XctRecord : BiffRecordRaw
	{
		private const int DefaultRecordSize = 4;

		[BiffField(0, 2)]
		private ushort m_usCRNCount;

		[BiffField(2, 2)]
		private ushort m_usSheetTableIndex;

		public ushort CRNCount
		{
			get
			{
				return m_usCRNCount;
			}
			set
			{
				m_usCRNCount = value;
			}
		}

		public ushort SheetTableIndex
		{
			get
			{
				return m_usSheetTableIndex;
			}
			set
			{
				m_usSheetTableIndex = value;
			}
		}

		/// <summary>
		/// The minimum and maximum sizes are both 4, so the body length is fixed and any other
		/// length falls outside the declared range.
		/// </summary>
		public override int MinimumRecordSize
		{
			get
			{
				return 4;
			}
		}

		public override int MaximumRecordSize
		{
			get
			{
				return 4;
			}
		}

		public XctRecord()
		{
		}

		public XctRecord(System.IO.Stream iStream, out int iReadBytes)
			: base(iStream, out iReadBytes)
		{
		}

		public XctRecord(int iLen)
			: base(iLen)
		{
		}

		public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider iProvider, int iOffset, int iLen, ExcelVersion iVersion)
		{
			m_usCRNCount = iProvider.ReadUInt16(iOffset);
			m_usSheetTableIndex = iProvider.ReadUInt16(iOffset + 2);
		}

		public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider iProvider, int iOffset, ExcelVersion iVersion)
		{
			// The length is reset to 4 before writing, so the stored length always matches the two
			// fields written, whatever length was read.
			m_iLength = 4;
			iProvider.WriteUInt16(iOffset, m_usCRNCount);
			iProvider.WriteUInt16(iOffset + 2, m_usSheetTableIndex);
		}
	}
}
