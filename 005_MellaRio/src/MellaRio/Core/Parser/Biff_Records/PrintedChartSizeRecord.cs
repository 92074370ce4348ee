/*
 * Reads and writes a two-byte BIFF record that holds the printed chart size as one 16-bit value,
 * shown as an enum through Size. ParseStructure loads the value from the provider at an offset,
 * and InfillInternalData writes it back at an offset and records the fixed length.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

namespace MellaRio.Core.Parser.Biff_Records
{
    [RecordType(TBIFFRecord.PrintedChartSize)]
    [CLSCompliant(false)]
    internal class PrintedChartSizeRecord : BiffRecordRaw, IRecordStorage
    {
        #region Const
            public const int RecordLength = 2;
        #endregion

        #region Field
            /// <summary>
            /// Holds the value 3 until a parse or the Size setter replaces it.
            /// </summary>
            [FieldLayout(0, 2)]
            private UInt16 m_size = 3;
        #endregion

        #region Property
            public PrintedChartSizeType Size
            {
                // The raw value is cast without range checking, so a value with no matching enum
                // member passes through unchanged.
                get { return (PrintedChartSizeType)m_size; }
                set { m_size = (UInt16)value; }
            }

            public override int RecordSize
            {
                get { return 2; }
            }

            public override int MaximumRecordSize
            {
                get { return 2; }
            }
        #endregion

        #region Methods
            public PrintedChartSizeRecord()
            {
            }

            public PrintedChartSizeRecord(System.IO.Stream stream, out int lengthRead)
                : base(stream, out lengthRead)
            {
            }

            public PrintedChartSizeRecord(int recordSize)
                : base(recordSize)
            {
            }

            public override void ParseStructure(Core.Parser.Biff_Records.DataProvider provider, int offset, int recordSize, ExcelVersion version)
            {
                // Reads two bytes whatever recordSize says.
                m_size = provider.ReadUInt16(offset);
            }

            public override void InfillInternalData(Core.Parser.Biff_Records.DataProvider provider, int offset, ExcelVersion version)
            {
                provider.WriteUInt16(offset, m_size);
                // Records the two-byte length after writing the value.
                this.m_iLength = this.RecordSize;
            }

            public override int Length(ExcelVersion version)
            {
                return this.RecordSize;
            }
        #endregion
    }
}
