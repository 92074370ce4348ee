/*
 * Holds a record's payload as an array of 16-bit page item indexes and converts between it and the
 * raw byte buffer by a direct byte copy. Loading sizes the array from the record length at two
 * bytes per entry, and saving rebuilds the buffer from the array.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records
{
	[CLSCompliant(false)]
	[BiffRecord(TBIFFRecord.PageItemIndexes)]
	class PageItemIndexesRecord : BiffRecord2
	{
		#region Constructors
		public PageItemIndexesRecord()
			:base()
		{
		}

		public PageItemIndexesRecord(Stream iStream, out int iLength)
			:base(iStream, out iLength)
		{
		}

		public PageItemIndexesRecord(int iRecordCode)
			:base(iRecordCode)
		{
		}

		#endregion

		#region Properties

		public UInt16[] PageItemIndexes
		{
			get
			{
				return m_arrPageItemIdx;
			}
			set
			{
			    
				// Null is rejected so that SaveToBytes can always read the array's Length.
				if (value == null)
					throw new ArgumentNullException(RecordTableEnumerator.b("\\MfPmvr\u004f\u0010cnu1n~\u007fux40uyqu\u001ca\u003a\u0016mp{|w)6un,\u001dk\u000fouauix?5\0018\"fo{uqaun\u007fE\u000eboP\u0007cn\u0016o|vu0", 6));
				
                m_arrPageItemIdx = value;
			}
		}

		#endregion

		#region Methods

		public override void LoadFromBytes()
		{
			// A 6-byte payload gives 3 indexes.
			int iCount = (int)(m_iLength / 2);
			m_arrPageItemIdx = new UInt16[iCount];

			// Bytes are copied as-is, so each entry is read in the machine's byte order.
			Buffer.BlockCopy(m_iData, 0, m_arrPageItemIdx, 0, m_iLength);
		}

		public override void SaveToBytes(ExcelVersion version)
		{
			// Three indexes give a 6-byte buffer.
			int length = m_arrPageItemIdx.Length * 2;
			m_iData = new byte[length];

			Buffer.BlockCopy(m_arrPageItemIdx, 0, m_iData, 0, length);
		}
		#endregion

		private UInt16[] m_arrPageItemIdx;
	}
}
