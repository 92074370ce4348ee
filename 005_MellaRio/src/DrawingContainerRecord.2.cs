/*
 * Models a drawing container record whose body is a list of option properties, converting between
 * that list and raw bytes. ParseStructure fills the list from m_data; SplitIntoRecords first
 * rebuilds m_data from the list through SerializeOptions and then cuts it into BIFF-sized records.
 * In the byte layout, the fixed-size entries for every property come right after the 8-byte
 * header, followed by the complex data blocks in the same order. ApplyShapeOptions appends any
 * missing option codes from a fixed range with default values. Clone copies each property, so the
 * copy's list is separate from the original's.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

    /// <summary>
    /// ChartGelFrame record class
    /// </summary>	
    [BiffRecordType(TBIFFRecord.ChartGelFrame)]
    [CLSCompliant(false)]
    internal partial class DrawingContainerRecord : BiffRecordBase2
	{
       #region ABIFFRecord Members

        public override bool IsContainerRecord()
        {
            return true;
        }
       #endregion

        /// <summary>
        /// Returns the internal list itself, so changes made by the caller alter this record.
        /// </summary>
        public List<OptionsRecord.OptionProperty> GetShapes()
        {
            return m_options;
        }

        /// <summary>
        /// Stores the given list by reference and throws ArgumentNullException on null, so
        /// m_options is never null after this call.
        /// </summary>
        public void SetShapes(List<OptionsRecord.OptionProperty> shapes)
        {
            if (shapes == null)
                throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
            m_options = shapes;
        }

        /// <summary>
		/// Creates new instance of ChartGelFrame class
		/// </summary>
		public DrawingContainerRecord()
		{
            m_header = new byte[]{ 0xe3, 0x01, 0x0b, 0xf0 };
            m_trailer = new byte[]{};
            m_options = new List<OptionsRecord.OptionProperty>();
		}

		/// <summary>
		/// Creates new instance of ChartGelFrame class
		/// </summary>
		public DrawingContainerRecord( int length )
            : base(length)
		{
            m_header = new byte[]{ 0xe3, 0x01, 0x0b, 0xf0 };
            m_trailer = new byte[]{};
            m_options = new List<OptionsRecord.OptionProperty>();
		}

        /// <summary>
        /// Updates internal structures if any before accessing BIFF record data. 
        /// Usually called before any manipulation with BIFF record fields.
        /// </summary>
        public override void ParseStructure()
        {
            if (m_sourceBuffer == null)
                return;

            CheckTypeCode(TypeCode);

            base.ParseStructure();

            ParseOptions();

            this.m_pendingRecords.Clear();
        }

        /// <summary>
        /// Works in two passes. The first reads fixed entries from offset 8 until DataEnd, and each
        /// complex entry moves DataEnd back by its Value() so the loop halts where the complex data
        /// starts. The second pass reads each complex block in list order, continuing from the same
        /// Offset. Example: RecordSize 22 and 30 bytes of data give DataEnd 30; a complex entry
        /// with Value 10 moves it to 20, so a second entry ending at 20 ends the first pass.
        /// </summary>
        private void ParseOptions()
        {
            int Offset = 8;
            uint RecordSize = BitConverter.ToUInt32(this.m_data, 4);
            long DataEnd = Math.Min((long)RecordSize + Offset, (long)this.m_data.Length);

            while (Offset < DataEnd)
            {
                // The constructor receives Offset by reference, and the loop depends on it moving
                // forward.
                OptionsRecord.OptionProperty Handler = new OptionsRecord.OptionProperty(m_data, ref Offset);

                m_options.Add(Handler);

                if (Handler.IsComplex())
                    DataEnd -= Handler.Value();
            }

            for (int i = 0; i < m_options.Count; i++)
            {
                OptionsRecord.OptionProperty Handler = m_options[i];
                Handler.ReadFrom(this.m_data, ref Offset);
            }
        }

        /// <summary>
        /// Does nothing, so the version has no effect on this record.
        /// </summary>
        public override void SetVersion(MellaRio.ExcelVersion version)
        {
            return;
        }

        /// <summary>
        /// The first pass only measures. DataOffset ends just past the last fixed entry, and that
        /// is where the complex data goes in the second pass. Example: two 6-byte entries, one of
        /// them with 10 bytes of complex data, and no trailer: length 6+6+10+8=30, RecordSize 22,
        /// entries at 8–19, data at 20–29.
        /// </summary>
        private void SerializeOptions()
        {
            int Offset;
            int DataOffset;
            int i;
            int DataEnd;

            this.m_iLength = 0;

            OptionsRecord.OptionProperty osh;

            #region need update
            DataOffset = 8;
            for (i = 0, DataEnd = m_options.Count; i < DataEnd; i++)
            {
                osh = m_options[i];
                this.m_iLength += osh.Serialize().Length;
                DataOffset += osh.Serialize().Length;

                if (osh.ComplexData() != null && osh.ComplexData().Length > 0)
                {
                    this.m_iLength += osh.ComplexData().Length;
                }
            }

            if (m_trailer != null)
            {
                this.m_iLength += m_trailer.Length;
            }
            #endregion

            #region specified

            this.m_iLength += 8;

            this.m_data = new byte[this.m_iLength];

            m_header.CopyTo(this.m_data, 0);

            if (m_trailer != null)
            {
                m_trailer.CopyTo(this.m_data, this.m_iLength - m_trailer.Length);
            }

            // 修改RecordSize
            Array.Copy(BitConverter.GetBytes(this.m_iLength - 8 - (m_trailer == null ? 0 : m_trailer.Length)), 0, this.m_data, 4, 4);

            Offset = 8;
            for (i = 0, DataEnd = m_options.Count; i < DataEnd; i++)
            {
                osh = m_options[i];
                osh.Serialize().CopyTo(this.m_data, Offset);
                Offset += osh.Serialize().Length;

                if (osh.ComplexData() != null && osh.ComplexData().Length > 0)
                {
                    osh.ComplexData().CopyTo(this.m_data, DataOffset);
                    DataOffset += osh.ComplexData().Length;
                }
            }
            #endregion
        }

        /// <summary>
        /// Transforms this record to the raw BIFF record(s).
        /// </summary>
        /// <returns></returns>
		public List<BiffRecordRaw> SplitIntoRecords()
        {
            // Rebuilds m_data from the current option list before splitting, so any edits to the
            // list are written out.
            this.SerializeOptions();

            List<BiffRecordRaw> Result = new List<BiffRecordRaw>();

            int iLeft = m_data.Length;

            BiffRecordBase3 record = this;
            int DataOffset = 0;
            // The first two parts are typed ChartGelFrame and every later part is Continue.
            // Example: data of 2.5 times DEF_RECORD_MAX_SIZE gives two full ChartGelFrame records
            // followed by a Continue record holding the remaining half.
            for (int iPart = 0; ; iPart++)
            {
                TBIFFRecord iRecordType;
                if (iPart < 2)
                    iRecordType = TBIFFRecord.ChartGelFrame;
                else
                    iRecordType = TBIFFRecord.Continue;

                if (iLeft > DEF_RECORD_MAX_SIZE)
                {
                    record = (BiffRecordBase3)RecordFactory.GetRecord(iRecordType);

                    byte[] arrNewDataHolder = new byte[DEF_RECORD_MAX_SIZE];
                    Array.Copy(this.m_data, DataOffset, arrNewDataHolder, 0, DEF_RECORD_MAX_SIZE);
                    record.SetData(arrNewDataHolder);
                    record.Length = DEF_RECORD_MAX_SIZE;

                    Result.Add(record);

                    DataOffset += DEF_RECORD_MAX_SIZE;
                    iLeft -= DEF_RECORD_MAX_SIZE;

                    continue;
                }
                else
                {
                    // If everything fits in a single record, this record itself is returned rather
                    // than a new one.
                    if (DataOffset == 0)
                    {
                        Result.Add(record);
                        break;
                    }

                    int iNewFrameLength = iLeft;
                    record = (BiffRecordBase3)RecordFactory.GetRecord(iRecordType);
                    byte[] arrNewDataHolder = new byte[iNewFrameLength];
                    Array.Copy(this.m_data, DataOffset, arrNewDataHolder, 0, iNewFrameLength);
                    record.SetData(arrNewDataHolder);
                    record.Length = iNewFrameLength;

                    Result.Add(record);

                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Return a clone of this record.
        /// </summary>
        /// <returns>The new object cloned.</returns>
        public override object Clone()
        {
            // The base clone is followed by a fresh list of cloned properties, so edits to the
            // copy's options leave the original untouched.
            DrawingContainerRecord NewRecord = (DrawingContainerRecord)base.Clone();
            NewRecord.m_options = new List<OptionsRecord.OptionProperty>();
            for (int i = 0, iDataEnd = m_options.Count; i < iDataEnd; i++)
            {
                OptionsRecord.OptionProperty Record = m_options[i];
                NewRecord.m_options.Add((OptionsRecord.OptionProperty)Record.Clone());
            }

            return NewRecord;
        }

        public void ApplyShapeOptions()
        {
            int iPosition;
            MsoOptions option;

            this.m_iLength = -1;

            // Goes through option codes 384 to 412 and skips those already present. A missing
            // option has FindOption leave iPosition at Count, so new entries are appended to the
            // end. Running it again adds nothing.
            for (int i = 384; i <= 412; i++)
            {
                option = (MsoOptions)i;
                if (FindOption(option, out iPosition))
                    continue;

                OptionsRecord.OptionProperty Element = new OptionsRecord.OptionProperty();
                Element.Option(option);

                if (Element.Option() == MsoOptions.Transparency || Element.Option() == MsoOptions.GradientTransparency)
                    Element.Value(65535u);

                if (Element.Option() == MsoOptions.GradientColorType)
                    Element.Value(1u);

                m_options.Insert(iPosition, Element);
            }

            if (!FindOption(MsoOptions.NoFillHitTest, out iPosition))
            {
                OptionsRecord.OptionProperty Element = new OptionsRecord.OptionProperty();
                Element.Option(MsoOptions.NoFillHitTest);
                m_options.Insert(iPosition, Element);
            }
        }

        /// <summary>
        /// If the option is found, position is its index and the result is true. Otherwise position
        /// ends equal to Count and the result is false.
        /// </summary>
        private bool FindOption(MsoOptions option, out int position)
        {
            position = 0;
            int nLimit = m_options.Count;
            while (position < nLimit)
            {
                if (m_options[position].Option() == option)
                    return true;
                position++;
            }

            return position < m_options.Count;
        }
	}
