/*
 * Holds the ITERATION record body, which is one 16-bit flag, and moves it between the field and a
 * BIFF data provider. ParseStructure reads the flag at iOffset and ignores iLength and version.
 * InfillInternalData sets m_iLength to two bytes and writes the flag at the offset. RecordSize and
 * DataLength both report the fixed two bytes, and the accessor pair reads or replaces the flag
 * without touching any buffer.
 */
using System;

using MellaRio.Core.Parser.Biff_Records;

    #region Record IT

    [RecordType(TBIFFRecord.Iteration)]
    [CLSCompliant(false)]
    internal class IterationRecord : BiffRecordRaw
    {
        #region Constants

        private const int DefaultRecordSize = 2;

        #endregion

        #region Fields

        [Field(0, DefaultRecordSize)]
        private UInt16 m_usIteration;

        #endregion

        #region Properties

        public UInt16 IterationFlag()
        {
            return m_usIteration;
        }
        /// <summary>
        /// Any value is stored as given, with no equality check or range limit.
        /// </summary>
        public void SetIterationFlag(UInt16 value)
        {
            m_usIteration = value;
        }

        public override int RecordSize()
        {
            return DefaultRecordSize;
        }
        public override int DataLength()
        {
            return DefaultRecordSize;
        }

        #endregion

        #region .ctor

        public IterationRecord()
            : base()
        {
        }
        public IterationRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
        {}
        public IterationRecord(int iReserve) : base(iReserve)
        {
        }

        #endregion

        #region Methods

        public override void ParseStructure(DataProvider provider, int iOffset, int iLength,
            MellaRio.ExcelVersion version)
        {
            m_usIteration = provider.ReadUInt16(iOffset);
        }
        public override void InfillInternalData(DataProvider provider, int iOffset,
            MellaRio.ExcelVersion version)
        {
            // The length is fixed at two bytes whatever was parsed.
            m_iLength = DefaultRecordSize;

            provider.WriteUInt16(iOffset, m_usIteration);
        }

        #endregion
    }

    #endregion
