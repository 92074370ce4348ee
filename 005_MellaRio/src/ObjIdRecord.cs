using System;
#pragma warning disable 1591
using Spire.License;

using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core;

	/// <summary>
	/// Represents object id subrecord.
	/// </summary>
	[CLSCompliant(false)]
	internal class ObjIdRecord : ObjSubRecord, ICloneable
	{
		#region Propeties
		/// <summary>
		/// Gets the value.
		/// </summary>
		public short GetValue()
		{
			return m_value;
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <b>ObjIdRecord</b> class.
		/// </summary>
		[CLSCompliant(false)]
		public ObjIdRecord(TObjSubRecordType recordId, ushort length, byte[] data) : base(recordId, length, data)
		{
		}
		#endregion
		
		#region Methods
		#region Protected
		/// <summary>
		/// Parses the structure.
		/// </summary>
		/// <param name="data">The data.</param>
		protected override void  ParseBody(byte[] data)
		{
			if (FtSize == 0) {
				FtSize = 2;

				data = new byte[FtSize];
			}

			m_byteData = (byte[])data.Clone();

			m_value = BiffRecordRaw.GetInt16(data, 0);
		}
		
		/// <summary>
		/// Writes the record.
		/// </summary>
		public override void WriteFields(DataProvider dataProvider, int iOffset)
		{
			dataProvider.WriteInt16(iOffset, (short)RecordID);
			iOffset += 2;

			dataProvider.WriteInt16(iOffset, (short)2);
			iOffset += 2;
			
			dataProvider.WriteBytes(iOffset, m_byteData, 0, m_byteData.Length);
		}
		
		/// <summary>
		/// Creates a copy of the record.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ObjIdRecord clone = (ObjIdRecord)base.Clone();
			clone.m_byteData = ArrayCopyHelper.CloneArray(m_byteData);
			return clone;
		}
		
		/// <summary>
		/// Gets the record size.
		/// </summary>
		public override int GetRecordSize(ExcelVersion version)
		{
			return 6;
		}
		#endregion
		#endregion

		#region Fields
		private short m_value;
		private byte[] m_byteData;
		#endregion
	}
