/*
 * Wraps one inner BIFF record inside a chart-wrapper record. ParseStructure builds the inner
 * record through RecordFactory from data four bytes past the given offset. InfillInternalData
 * writes a four-byte wrapper header, then the inner record's own type and length header, then its
 * body. GetStoreSize and InfillInternalData both use the inner record, so it must be set or parsed
 * first.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
namespace MellaRio.Core.Parser.Biff_Records
{
    [RecordType(TBIFFRecord.ChartWrapper)]
    [CLSCompliant(false)]
    internal class ChartWrapperRecord : BiffRecordRaw, ICloneable, IRecordStorage
    {
        public ChartWrapperRecord()
        {
        }
        public ChartWrapperRecord(Stream stream, out int iLen) : base(stream, out iLen)
        {
        }
        public ChartWrapperRecord(int version)
            : base(version)
        {
        }

        #region Data
        /// <summary>
        /// The Containee Biff Record
        /// </summary>
        /// <value>The m_RecordBiff property value.</value>
        public BiffRecordRaw WrappedRecord
        {
            get { return m_RecordBiff; }
            // Null is rejected with ArgumentNullException, so after any assignment the store
            // methods have an inner record to use.
            set {
                if (value == null)
            throw new ArgumentNullException("m_RecordBiff");
        m_RecordBiff = value;
            }
        }

        /// <summary>
        /// The inner record begins four bytes into this record's data.
        /// </summary>
        private const int OffsetStart = 4;
        private BiffRecordRaw m_RecordBiff;
        public override void ParseStructure(DataProvider arrData, int iOffset, int iLen, ExcelVersion version)
        {
            this.m_RecordBiff = RecordFactory.GetRecord(arrData, iOffset + OffsetStart, version);
        }

        public override void InfillInternalData(DataProvider data, int iOffset, ExcelVersion version)
        {
            // Example: an inner size of 10 gives m_iLength 18, with the inner header at bytes 4..7
            // and the inner body at bytes 8..17.
            int iRecordLength = this.m_RecordBiff.GetStoreSize(version);
            this.m_iLength = OffsetStart + iRecordLength + 4;
            data.WriteUInt16(iOffset + OffsetStart, (ushort)(int)this.m_RecordBiff.TypeCode);
            data.WriteUInt16(iOffset + OffsetStart + 2, (ushort)iRecordLength);
            this.m_RecordBiff.InfillInternalData(data, iOffset + OffsetStart + 4, version);

            // The wrapper header is written last, with zero in its length field.
            data.WriteUInt16(iOffset, (ushort)(int)this.TypeCode);
            data.WriteUInt16(iOffset + 2, (ushort)0);
        }

            #region IRecordStorage 成员

        public override int GetStoreSize(ExcelVersion version)
        {
           // Adds four wrapper header bytes and four inner header bytes to the inner record's
           // size.
           return 8 + this.m_RecordBiff.GetStoreSize(version);
        }

        #endregion

            #region ICloneable Members

        public new object Clone()
        {
            ChartWrapperRecord clone = (ChartWrapperRecord)base.Clone();
            if (m_RecordBiff != null)
                clone.m_RecordBiff = (BiffRecordRaw)m_RecordBiff.Clone();
            return clone;
        }

        #endregion


        #endregion
    }
}
