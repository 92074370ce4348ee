/*
 * Holds a two-byte record with a single unsigned value, which defaults to 1 for new records.
 * ParseStructure reads the value from the payload start, and InfillInternalData writes it there
 * and sets the record length to 2. Both the fixed and the reported lengths are the two-byte
 * constant.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

//namespace MellaRio.Core.Parser.Biff_Records
//{

	[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SaveRecalc), CLSCompliant(false)]
	class SaveRecalcRecord : BiffRecordRaw
	{
		#region Record Constants
		private const int m_iRecordSize = 2;
		#endregion

		#region Properties

		#region AutoSaveRecalc

		/// <summary>
		/// Set by the initializer only for records built in code; ParseStructure overwrites it with
		/// the value from the file.
		/// </summary>
		[FieldLayout(0, 2)]
		private ushort m_numAutoSave = 0x0001;

		public UInt16 RecalcMode()
		{
			return this.m_numAutoSave;
		}

		public void RecalcMode(UInt16 value)
		{
			this.m_numAutoSave = value;
		}
		#endregion

		#region Properties
		public override int FixedLength()
		{
			return m_iRecordSize;
		}

		public override int ReportedLength()
		{
			return m_iRecordSize;
		}
		#endregion

		#endregion

		#region .ctor
		public SaveRecalcRecord()
		{
		}

		public SaveRecalcRecord(System.IO.Stream iStream, out int iTotalSize)
			: base(iStream, out iTotalSize)
		{
		}

		public SaveRecalcRecord(int iLength)
			: base(iLength)
		{
		}
		#endregion

		#region Methods
		public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iReadSize, MellaRio.ExcelVersion iVersion)
		{
			this.m_numAutoSave = iDataProvider.ReadUInt16(iOffset);
		}
		public override void InfillInternalData(DataProvider iDataProvider, int iOffset, MellaRio.ExcelVersion iVersion)
		{
			// The length is set before the write, so it stays 2 whatever value is stored.
			m_iLength = m_iRecordSize;
			iDataProvider.WriteUInt16(iOffset, this.m_numAutoSave);
		}
		#endregion
	}

//}
