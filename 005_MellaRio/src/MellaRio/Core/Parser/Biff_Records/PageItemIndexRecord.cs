/*
 * Stores a record's payload as an array of 16-bit values and converts between that array and the
 * raw byte buffer inherited from BiffRecord2. ReadRecordData splits the loaded bytes into values,
 * and WriteRecordData packs them back into a new buffer of two bytes per value.
 */
using System;
using System.IO;

namespace MellaRio.Core.Parser.Biff_Records
{
    [System.CLSCompliant(false)]
    [RecordTypeAttribute(TBIFFRecord.PageItemIndexes)]
    internal partial class PageItemIndexRecord : BiffRecord2
    {
        private const int DEF_PAGE_ITEM_SIZE = 2;

        public PageItemIndexRecord()
        {
        }

        public PageItemIndexRecord(Stream stream, out int iLastPos)
            : base(stream, out iLastPos)
        {
        }

        public PageItemIndexRecord(int iLength)
            : base(iLength)
        {
        }

        public ushort[] PageItems
        {
            get
            {
                return _pageItems;
            }
            set
            {
                // Rejecting null keeps WriteRecordData able to read the array's Length.
                if (value == null) throw new ArgumentNullException("value");

                _pageItems = value;
            }
        }

        public override void ReadRecordData()
        {
            // A 6-byte payload gives 3 values.
            int count = m_iLength / DEF_PAGE_ITEM_SIZE;

            _pageItems = new ushort[count];
            // BlockCopy copies raw bytes, so each value takes the platform's byte order.
            Buffer.BlockCopy(m_ar, 0, _pageItems, 0, m_iLength);
        }

        public override void WriteRecordData(MellaRio.ExcelVersion version)
        {
            int iLength = _pageItems.Length * DEF_PAGE_ITEM_SIZE;
            m_ar = new byte[iLength];

            Buffer.BlockCopy(_pageItems, 0, m_ar, 0, iLength);
        }
    }
}
