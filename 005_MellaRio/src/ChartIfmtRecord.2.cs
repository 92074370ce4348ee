/*
 * Holds the CHARTIFMT record body, which is one 16-bit format index, and moves it between the
 * field and a BIFF data provider. ParseStructure reads the value at iOffset and ignores iLength
 * and version. InfillInternalData writes the value back at the offset and fixes m_iLength at two
 * bytes, the same size RecordSize reports for every version. FormatIndex and SetFormatIndex touch
 * only the field, so a new index reaches the output only through the next InfillInternalData call.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;


    #region Record CHARTIFMT

    [RecordType(TBIFFRecord.ChartIfmt)]
    [CLSCompliant(false)]
    internal partial class ChartIfmtRecord : BiffRecordRaw,
        IRecordStorage
    {
        #region Constants

        private const int DefaultRecordSize = 2;

        #endregion

        #region Fields

        [Field(0, DefaultRecordSize)]
        private UInt16 m_usFormatIndex;

        #endregion

        #region Properties

        public ushort FormatIndex()
        {
            return m_usFormatIndex;
        }
        public void SetFormatIndex(ushort value)
        {
            // An equal value returns early, which leaves the field exactly as the assignment
            // would.
            if (m_usFormatIndex == value)
                return;

            m_usFormatIndex = value;
        }

        #endregion

        #region .ctor

        public ChartIfmtRecord()
            : base()
        {
        }
        public ChartIfmtRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
        {}
        public ChartIfmtRecord(int iReserve) : base(iReserve)
        {
        }

        #endregion

        #region Methods

        public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, int iLength,
            MellaRio.ExcelVersion version)
        {
            m_usFormatIndex = provider.ReadUInt16(iOffset);
        }
        public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset,
            MellaRio.ExcelVersion version)
        {
            provider.WriteUInt16(iOffset, m_usFormatIndex);
            // The length is always two bytes, whatever was read or the version requested.
            m_iLength = DefaultRecordSize;
        }
        public override int RecordSize(ExcelVersion version)
        {
            return DefaultRecordSize;
        }

        #endregion
    }

    #endregion
