/*
 * Holds one text value for the BIFF record registered under the CodeName code, reading it from
 * record data and sizing and writing it back. Reading checks that the bytes consumed match the
 * record length; writing sizes the buffer from the 97-2003 store size before filling it.
 */
using System;


using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Parser.Biff_Records
{
    [BiffRecordAttribute(TBIFFRecord.CodeName)]
    [CLSCompliant(false)]
    internal class StringRecord : BiffRecord2
    {
        private string m_strCodeName;

        #region Properties
        public string CodeName
        {
            get { return m_strCodeName; }
            set { m_strCodeName = value; }
        }
        #endregion

        #region Constructors

        public StringRecord()
        {
        }

        public StringRecord(System.IO.Stream stream, out int iReadded)
            : base(stream, out iReadded)
        {
        }

        public StringRecord(int iLen)
            : base(iLen)
        {
        }
        #endregion

        #region Methods

        public override void ReadRecordData()
        {
            // An empty record leaves CodeName unchanged.
            if (Length <= 0)
                return;

            int nStored;
            fcv();
            int num = __n6b51d431df5d7f141cbececc(0);
            m_strCodeName = this.__n5feceb66ffc86f38d952786c(2, num, out nStored);

            // The three header bytes plus the stored string bytes must equal Length exactly;
            // otherwise a format exception is thrown.
            if (3 + nStored != Length)
                throw new RecordFormatException(RecordTableEnumerator.b("", 6));
        }

        public override void WriteContent(ExcelVersion version)
        {
            // The version argument is not used here; sizing always uses the 97-2003 format.
            m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

            if (m_iLength <= 0)
                return;

            fcb = new byte[m_iLength];
            fce(0, m_strCodeName);
        }

        public override int GetRecordSize(ExcelVersion version)
        {
            int length = (m_strCodeName != null) ? m_strCodeName.Length : 0;

            if (length == 0)
                return 0;

            // Three header bytes plus two bytes per character, so "Sheet1" gives 3 + 12 = 15; a
            // null or empty value gives 0 and nothing is written.
            return 3 + m_strCodeName.Length * 2;
        }
        #endregion
    }
}
