/*
 * Models a BIFF record tagged with TBIFFRecord.Begin that carries no payload. It requires zero
 * bytes, reads nothing from its data when parsed, and sets its stored length to zero when its
 * internal data is filled.
 */
using System;
using System.IO;

namespace MellaRio.Core.Parser.Biff_Records
{
    [CLSCompliant(false)]
    [BiffRkRecordAttribute(TBIFFRecord.Begin)]
    internal class ExcelBiffRecord : BiffRecordBase2 {
        #region Constructors
        public ExcelBiffRecord() : base() {
        }

        public ExcelBiffRecord(Stream stream, out int iReadBytes) : base(stream, out iReadBytes) {
        }

        public ExcelBiffRecord(int dataLength) : base(dataLength) {
        }
        #endregion

        #region Methods
        #region ParseMethods
        /// <summary>
        /// Zero means a record with an empty body still meets the minimum size.
        /// </summary>
        public override int MinimumRecordSize
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The record has no fields, so the offset, length and version are ignored.
        /// </summary>
        public override void ParseStructure(DataProvider driver, int iOffset, int iLength, ExcelVersion version)
        {
        }

        public override void Initialize()
        {
        }

        public override void FillInternalData(ExcelVersion version)
        {
            // Setting the length to zero matches the empty body that parsing reads.
            m_iLength = 0;
        }
        #endregion ParseMethods

        #endregion Methods
    }
}
