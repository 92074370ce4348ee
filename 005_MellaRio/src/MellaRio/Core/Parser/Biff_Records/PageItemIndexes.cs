/*
 * Holds a record body as an array of 16-bit page item indexes, converting between that array and
 * the raw byte buffer in both directions.
 */
using System;
using System.IO;
using MellaRio.Core;

namespace MellaRio.Core.Parser.Biff_Records
{
    [RecordType(TBIFFRecord.PageItemIndexes)]
    [CLSCompliant(false)]
    internal partial class PageItemIndexes : BiffRecord
    {
        #region Constructors.Public

        public PageItemIndexes()
            : base()
        {
        }

        public PageItemIndexes(Stream iStream, out Int32 isizeRecord)
            : base(iStream, out isizeRecord)
        {
        }

        public PageItemIndexes(int planelen)
            : base(planelen)
        {
        }

        #endregion

        #region Properties.Public

        #region Property.Indexes

        public UInt16[] Indexes
        {
            get
            {
                return m_PageItemIndexes;
            }
            set
            {
                // Null is rejected so that serialization can always read the array's length.
                if (value == null)
                    throw new ArgumentNullException(FilePassRecord.b("\u001d\u000f\u001c\u0001\u0005\u001d;\u001e\n\u0002\u0004\u0007+", 6));

                m_PageItemIndexes = value;
            }
        }

        #endregion

        #endregion

        #region Methods.Public

        public override void ParseData()
        {
            // Each index takes two bytes, so a 6-byte body yields three entries; BlockCopy then
            // moves the bytes unchanged, in the machine's byte order.
            int count = m_iLength / 2;
            m_PageItemIndexes = new UInt16[count];

            System.Buffer.BlockCopy(m_data, 0, m_PageItemIndexes, 0, m_iLength);
        }

        public override void SerializeData(ExcelVersion version)
        {
            // Here count is a byte total, not an entry count: three indexes give a 6-byte buffer.
            int count = m_PageItemIndexes.Length * 2;
            m_data = new byte[count];

            Buffer.BlockCopy(m_PageItemIndexes, 0, m_data, 0, count);
        }

        #endregion
    }
}
