/*
 * Holds a 4-byte chart record made of a 16-bit value followed by a 16-bit word whose low two bits
 * are also exposed as two boolean flags. ParseStructure fills the fields from a DataProvider at an
 * offset. InfillInternalData writes them back at an offset and records the length. Both size
 * methods report the same fixed 4 bytes.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;
namespace MellaRio.Core.Parser.Chart_Records
{
    [CLSCompliant(false), BiffRecordPos(TBIFFRecord.ChartLegendxn)]
    internal class SerParent : BiffRecordRaw, IRecordStorage
    {
		private const int DATASIZE = 4;
		#region Fields
		[FieldOrder(0, 2)]
		private ushort m_x = 65535;
		[FieldOrder(2, 2)]
		private ushort m_data;
		/// <summary>
		/// This flag and the next one share the word at offset 2 with m_data, as bits 0 and 1.
		/// </summary>
		[FieldOrder(2, 0, TFieldType.Bit)]
		private bool m_bDelete;
		[FieldOrder(2, 1, TFieldType.Bit)]
		private bool m_bDirtyLegend;
		#endregion

		#region Properties

		public ushort Series
		{
			set
			{
				if(m_x != value)
				{
					m_x = value;
				}
			}
			get
			{
				return m_x;
			}
		}

		/// <summary>
		/// Returns the whole word, including the flag bits, and its upper bits are cleared once
		/// InfillInternalData runs.
		/// </summary>
		public ushort LegendID
		{
			get
			{
				return m_data;
			}
		}

		public bool LegendDelete
		{
			set { m_bDelete = value; }
			get
			{
				return m_bDelete;
			}
		}

		public bool LegendDirty
		{
			set { m_bDirtyLegend = value; }
			get
			{
				return m_bDirtyLegend;
			}
		}
		#endregion
	

        public SerParent()
        {
        }

        public SerParent(Stream stream, out int iBytesRead)
            : base(stream, out iBytesRead)
        {
        }

        public SerParent(int iReadSize) : base(iReadSize)
        {
        }

 

        /// <summary>
        /// Parses and fills record fields.
        /// </summary>
        /// <param name="provider">Memory data access provider</param>
        /// <param name="offset">Starting location of the record</param>
        /// <param name="arrLenOffset">Array size field offset.</param>
        /// <param name="version">BIFF version</param>
        public override void ParseStructure(DataProvider provider, int offset, int arrLenOffset, ExcelVersion version)
		{
			m_x = provider.ReadUInt16(offset);
			// The same word is read once as a whole value and then again bit by bit, so m_data and
			// the flags start out agreeing.
			m_data = provider.ReadUInt16(offset + 0x02);
			m_bDelete = provider.ReadBit(offset + 0x02, 0);
			m_bDirtyLegend = provider.ReadBit(offset + 0x02, 1);
        }

        /// <summary>
        /// Infills internal data of the BIFF record to a certain array and position.
        /// </summary>
        /// <param name="provider">Memory data access provider.</param>
        /// <param name="iOffset">Starting position.</param>
        public override void InfillInternalData(DataProvider provider, int iOffset, 
            ExcelVersion version)
        {
			// Only bits 0 and 1 are kept, and the WriteBit calls then overwrite them from the
			// flags. For example, with m_data 0x0005, delete false and dirty true, 0x0001 is
			// written, then bit 0 is cleared and bit 1 is set, giving 0x0002.
			m_data &= (ushort)0x3;

			provider.WriteUInt16(iOffset, m_x);
			provider.WriteUInt16(iOffset + 0x02, m_data);
			provider.WriteBit(iOffset + 0x02, m_bDelete, 0);
			provider.WriteBit(iOffset + 0x02, m_bDirtyLegend, 1);

            // Sets the record length to the same fixed size that GetStoreSize reports.
            m_iLength = DATASIZE;
        }

        public override int GetStoreSize(ExcelVersion version)
        {
            return DATASIZE;
        }

        #region IStoreble Members

        int IRecordStorage.GetStoreSize(ExcelVersion version)
        {
            return GetStoreSize(version);
        }

        #endregion
    }
}
