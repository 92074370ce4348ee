/*
 * Holds a list of 16-bit sheet identifiers, read from and written to consecutive two-byte slots
 * starting at the given offset. ParseStructure checks that the record length is even before sizing
 * the array. InfillInternalData sets m_iLength from the store size and then writes the ids in
 * array order.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// TABID - stores the list of sheet identifiers.
	/// </summary>
	[CLSCompliant(false)]
	[RecordType(TBIFFRecord.TabId)]
	internal class TabIdRecord : BiffRecordRaw, IRecordStorage
	{
		/// <summary>
		/// Gets/sets the list of OBJIDs of all sheets in the document except the macro sheet and the Visual Basic module sheet
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public ushort[] get_TabIds()
        {
            return m_arrTabIds;
        }

		[System.Runtime.CompilerServices.SpecialName]
		public void set_TabIds(ushort[] value)
        {
            m_arrTabIds = value;
        }

        /// <summary>
        /// A new record holds a single id of 1.
        /// </summary>
        private ushort[] m_arrTabIds = new ushort[]{1};
		public TabIdRecord()
		{
		}

		public TabIdRecord(System.IO.Stream stream, out int itemSize)
			: base(stream, out itemSize)
		{
		}

		public TabIdRecord(int iReserve)
			: base(iReserve)
		{
		}

        public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
		{
			CheckLength();
			// There is one id for every two bytes, so a 6-byte record yields three ids.
			m_arrTabIds = new ushort[Length / 2];
			int index = 0;
            for (int end = m_iLength + iOffset; iOffset < end; iOffset += 2)
            {
                m_arrTabIds[index] = provider.ReadUInt16(iOffset);
                index++;
            }
		}

        public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
		{
			// m_iLength is set from GetStoreSize before writing, so it matches the current array
			// rather than any length parsed earlier.
			m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
			int index = 0;
            for (int count = m_arrTabIds.Length; index < count; index++)
            {
                provider.WriteUInt16(iOffset, m_arrTabIds[index]);
                iOffset += 2;
            }
		}

		private void CheckLength()
		{
			// An odd length would leave half an id, so it is rejected with InvalidRecordException.
			if (m_iLength % 2 != 0)
			{
				throw new InvalidRecordException(RecordTableEnumerator.b("0QYkw%Dkqchf}M|{Ua^_jZm*)c", 21));
			}
		}

		public override int GetStoreSize6(ExcelVersion version)
		{
			// Each id takes two bytes.
			return m_arrTabIds.Length * 2;
		}
	}
}
