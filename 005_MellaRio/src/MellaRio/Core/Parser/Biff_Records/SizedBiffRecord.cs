using System;
using System.IO;
using System.Linq;

using MellaRio;
using MellaRio.Core;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// Object that represents "marker to the beginning of an embedded object stream"
	/// </summary>
	[CLSCompliant(false)]
	[BiffRecord(TBIFFRecord.Begin)]
	internal class SizedBiffRecord : BiffRecordBase
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public SizedBiffRecord()
		{
		}

		/// <summary>
		/// Constructor from given Stream
		/// </summary>
		public SizedBiffRecord(Stream ARdr, out Int32 AOpCode):base(ARdr,out AOpCode)
		{
		}
        /// <summary>
        /// Builds the record for a given opcode.
        /// </summary>
        public SizedBiffRecord(Int32 AOpCode)
            : base(AOpCode)
        {

        }
        #region StoreSize
        /// <summary>
        /// Returns the stored size of the record.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public override int GetStoreSize()
        {
            // Matches InfillInternalData: only the header is written, so the stored payload size
            // is zero.
            int result = 0;
            return result;
        }
        #endregion

        /// <summary>
        /// Nothing to parse because the record carries no data.
        /// </summary>
        public override void ParseStructure(DataProvider AProvider, Int32 AOffset, Int32 ASize, ExcelVersion AVersion)
        {
        }

		#region Reset
		/// <summary>
		/// No fields to clear.
		/// </summary>
		public override void Reset()
		{
		}
		#endregion Reset

		#region InfillInternalData
		/// <summary>
		/// Sets the record length to zero
		/// </summary>
		public override void InfillInternalData(ExcelVersion AVersion)
		{
			// The record has no body, so its length stays zero whatever the version; a nonzero
			// length would make readers expect payload bytes after the header.
			m_iLength = 0;
		}


		#endregion InfillInternalData
	}
}
