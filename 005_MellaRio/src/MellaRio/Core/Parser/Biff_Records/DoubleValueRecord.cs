using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Parser.Biff_Records
{
	/// <summary>
	/// Represent a Delta record ( only for XLS97)
	/// </summary>
	[RecordType(TBIFFRecord.Delta)]
	[CLSCompliant(false)]
	internal class DoubleValueRecord : BiffRecordRaw
	{
		/// <summary>
		/// Always 0.001
		/// </summary>
		public const double DefaultValue = 0.001;

        /// <summary>
        /// Size of the body: one eight-byte floating-point number.
        /// </summary>
        private const int DEF_LENGTH = 8;

        #region Fields

        /// <summary>
        /// The value occupies the whole eight-byte body, starting at offset zero.
        /// </summary>
        [FieldLayout(0, 8, TFieldType.Float)]
        private double m_Value = DefaultValue;

        #endregion

        #region Constructors
		/// <summary>
		/// A new record keeps the default change limit of 0.001 until a value is set or parsed.
		/// </summary>
		public DoubleValueRecord()
			: base()
		{
		}

        /// <summary>
        /// Parse a Delta record
        /// </summary>
        /// <param name="stream"><see cref="System.IO.Stream"/> object to read data from.</param>
        /// <param name="iLength">Number of bytes to read for this object.</param>
        public DoubleValueRecord( System.IO.Stream stream, out int iLength )
			: base( stream, out iLength )
		{
		}

		public DoubleValueRecord( int iLength )
			: base( iLength )
		{
		}
		#endregion

        #region Methods

        #region Public
        /// <summary>
        /// Parse biff record
        /// </summary>
        /// <param name="provider">Helper class to process array operations</param>
        /// <param name="iOffset">Offset into array where structure begins</param>
        /// <param name="iLength">Length of the structure</param>
		public override void ParseStructure( DataProvider provider, int iOffset, int iLength,
            ExcelVersion version)
		{
			// Only the first eight bytes are read; the size limits below keep the body at exactly
			// that length.
			m_Value = provider.ReadDouble( iOffset );
		}

        /// <summary>
        /// Save table data
        /// </summary>
        /// <param name="provider">Helper class to process array operations</param>
        /// <param name="iOffset">Offset into array where structure begins</param>
        public override void InfillInternalData( DataProvider provider, int iOffset,
            ExcelVersion version)
        {
            // The body is always written as exactly eight bytes, so the stored length is reset
            // here rather than kept from parsing.
            m_iLength = DEF_LENGTH;

            provider.WriteDouble( iOffset, m_Value );
        }
        #endregion

        #endregion

        #region Properties
        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// Minimum and maximum are both eight, so a body of any other size does not fit this
        /// record.
        /// </summary>
        public override int MinimumRecordSize
        {
            get
            {
                return DEF_LENGTH;
            }
        }

        public override int MaximumRecordSize
        {
            get
            {
                return DEF_LENGTH;
            }
        }
        #endregion
    }
}
