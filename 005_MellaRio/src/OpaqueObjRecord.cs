using System;
using System.Collections.Generic;

#pragma warning disable 1591
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Shapes;

	/// <summary>
	/// Represents msofbtUnknown record.
	/// </summary>
	[MsoRecord(TMSORecordType.msoUnknown)]
	[CLSCompliant(false)]
	internal class OpaqueObjRecord : BiffRecordBase
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OpaqueObjRecord"/> class.
		/// </summary>
		/// <param name="record"></param>
		public OpaqueObjRecord(BiffRecordBase record)
			: base(record)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OpaqueObjRecord"/> class.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="data"></param>
		/// <param name="iStart"></param>
		public OpaqueObjRecord(BiffRecordBase record, byte[] data, int iStart)
			: base(record, data, iStart)
		{
		}
		#endregion

		#region Methods
		#region Protected

		/// <summary>
		/// Parses the structure of the record.
		/// </summary>
		/// <param name="reader">Stream of the current opened BIFF file</param>		
		public override void ParseStructure(Stream reader)
		{
			if (m_iLength > 0) {
				m_bData = new byte[m_iLength];
				reader.Read(m_bData, 0, m_iLength);
			}
		}
		
		/// <summary>
		/// Writes the record data to the stream.
		/// </summary>
		public override void Write(Stream stream, int offset, List<int> iOffsets, List<List<BiffRecordRaw>> continueRecords)
		{
			if (m_iLength > 0) {
				stream.Write(m_bData, 0, m_iLength);
			}
		}

		/// <summary>
		/// Indicates whether parsing of msofbtUnknown is supported.
		/// </summary>
		public override bool IsParsingStructureSupported
		{
			get { return true; }
		}
		#endregion
		#endregion
	}
