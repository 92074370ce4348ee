/*
 * Holds a chart drop-bar record whose whole body is one 16-bit gap width. ParseStructure reads
 * that width at the given offset and InfillInternalData writes it back there. The stored size is
 * fixed at two bytes, and the explicit IRecordStorage member forwards to the overridable
 * GetStoreSize.
 */
using System;
using System.IO;
namespace MellaRio.Core.Parser.Biff_Records
{
	[CLSCompliant(false), RecordAttribute(TBIFFRecord.ChartDropBar)]
	internal class ChartDropBarRecord : BiffRecordRaw, IRecordStorage
	{
		private const int DEF_RECORD_SIZE = 2;

		[FieldAttribute(0, 2)]
		private ushort m_usGapWidth;

		public ushort GapWidth
		{
			get
			{
				return m_usGapWidth;
			}
			set
			{
				// Widths above 500 are rejected, while 500 itself is allowed.
				if (value > 500)
				{
					throw new ArgumentOutOfRangeException("\x375C", "\x375A");
				}
				if (value != m_usGapWidth)
				{
					m_usGapWidth = value;
				}
			}
		}
		public ChartDropBarRecord()
		{
		}
		public ChartDropBarRecord(Stream stream,out int itemsRead) : base(stream,out itemsRead)
		{
		}
		public ChartDropBarRecord(int reserve) : base(reserve)
		{
		}
		public override void ParseStructure(DataProvider provider,int offset,int length,ExcelVersion version)
		{
			m_usGapWidth = provider.ReadUInt16(offset);
		}

		public override void InfillInternalData(DataProvider provider,int offset,ExcelVersion version)
		{
			provider.WriteUInt16(offset, m_usGapWidth);
			// Records the written body length, which matches the two bytes GetStoreSize reports.
			m_iLength = 2;
		}

		public override int GetStoreSize(ExcelVersion version)
		{
			return 2;
		}
		int IRecordStorage.GetStoreSize(ExcelVersion version)
		{
			return GetStoreSize(version);
		}
	}
}
