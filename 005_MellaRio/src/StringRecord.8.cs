/*
 * Holds a text record's fields and converts them to and from the record's raw data. ReadFields and
 * WriteFields share one layout: start row, end row and options as 16-bit values at offsets 0, 2
 * and 4, then a string from offset 6. After the string come a 16-bit pair count and four bytes per
 * pair, holding the character index and then the font index. The label also serves as the
 * ITextValue name.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.RString)]
	[CLSCompliant(false)]
	internal partial class StringRecord : BiffRecord2, IRecordData, ITextValue
	{
		#region Properties

		public int RowStart
		{
			get { return m_iRowStart; }
			set { m_iRowStart = value; }
		}

		public int RowEnd
		{
			get { return m_iRowEnd; }
			set { m_iRowEnd = value; }
		}

		public ushort Options
		{
			get { return m_options; }
			set { m_options = value; }
		}


		string ITextValue.Name
		{
			get { return Label; }
		}


		public string Label
		{
			get { return m_label; }
			set { m_label = value; }
		}

		public OffsetPair[] Pairs
		{
			get { return m_pairs; }
			set
			{
				m_pairs = value;
				// Keeps the stored pair count in step with the array; null stores a count of zero,
				// and the length is cut to 16 bits.
				m_iPairCount = (ushort)(value == null ? 0 : value.Length);
			}
		}

		public override int GetDataSize()
		{
			return 8;
		}


		#endregion

		#region Constructors

		public StringRecord()
			: base()
		{
		}

		public StringRecord(Stream stream, out int iLen)
			: base(stream, out iLen)
		{ }

		public StringRecord(int iNamelen)
			: base(iNamelen)
		{ }

		#endregion

		#region Methods

		public override void ReadFields()
		{
			m_iRowStart = ReadUInt16(0);
			m_iRowEnd = ReadUInt16(2);
			m_options = ReadUInt16(4);
			var i = 6;
			m_label = ReadString(ref i);
			m_iPairCount = ReadUInt16(i);
			i += 2;
			// The array is sized from the count read from the data, so a count of zero gives an
			// empty array.
			m_pairs = new OffsetPair[m_iPairCount];
			for (var i1 = 0; i1 < m_iPairCount; i1++)
			{
				m_pairs[i1].CharIndex = ReadUInt16(i);
				m_pairs[i1].FontIndex = ReadUInt16(i + 2);
				i += 4;
			}
		}

		public override void WriteFields(ExcelVersion version)
		{
			// Growing is enabled because the string and pair list make the size depend on content.
			// m_iLength ends as 6 plus the string bytes plus 2 plus 4 per pair; one pair with a
			// 5-byte string gives 17.
			AutoGrowData = true;
			SetUInt16(0, (ushort)m_iRowStart);
			SetUInt16(2, (ushort)m_iRowEnd);
			SetUInt16(4, m_options);
			m_iLength = 6;
			WriteString(ref m_iLength, m_label);
			SetUInt16(m_iLength, m_iPairCount);
			m_iLength += 2;
			for (var i1 = 0; i1 < m_iPairCount; i1++)
			{
				SetUInt16(m_iLength, m_pairs[i1].CharIndex);
				SetUInt16(m_iLength + 2, m_pairs[i1].FontIndex);
				m_iLength += 4;
			}
		}

		#endregion
	}
