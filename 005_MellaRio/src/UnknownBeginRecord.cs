/*
 * Record type with no payload: parsing reads nothing, and writing emits no bytes and sets the
 * stored length to zero. The stream and length constructors pass through to the base record.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;

//namespace MellaRio.Core.Parser.Biff_Records
//{
	[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.UnkBegin)]
	[CLSCompliant(false)]
	class UnknownBeginRecord : BiffRecordRaw
	{
		#region Properties
		public override int __n5feceb66ffc86f38d952786c()
		{
			return 0;
		}
		#endregion

		#region .ctor
		public UnknownBeginRecord()
		{
		}

		public UnknownBeginRecord(System.IO.Stream iStream, out int iTotalSize)
			: base(iStream, out iTotalSize)
		{
		}

		public UnknownBeginRecord(int iLength)
			: base(iLength)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Nothing is read, so any bytes in the read range are ignored and do not survive a round
		/// trip.
		/// </summary>
		public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iReadSize, MellaRio.ExcelVersion iVersion)
		{
			
		}
		public override void InfillInternalData(DataProvider iDataProvider, int iOffset, MellaRio.ExcelVersion iVersion)
		{
			this.m_iLength = 0;
		}
		#endregion
	    
	}
//}
