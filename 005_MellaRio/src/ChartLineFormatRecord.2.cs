/*
 * Holds a 12-byte chart line format record: a 4-byte RGB color, 2-byte pattern and weight codes, a
 * 2-byte options word and a 2-byte palette index. ParseStructure reads these fields in layout
 * order from a DataProvider, and InfillInternalData writes them back at the same offsets. The
 * three auto flags live in the options word but are kept as separate booleans that the setters
 * change. On write, the flags are laid over the raw word, so edits to them take effect. The sizes
 * are fixed at 12 whatever the version.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System.IO;

//namespace MellaRio.Core.Parser.Biff_Records
//{
	[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartLineFormat)]
	[CLSCompliant(false)]
	partial class ChartLineFormatRecord : BiffRecordRaw, IRecordStorage
	{
		#region Record Constants
		/// <summary>
		/// Sum of the field widths: 4 + 2 + 2 + 2 + 2 = 12.
		/// </summary>
		public const int RecordSize = 12;
		#endregion

		#region Properties

		#region RGB
		/// <summary>
		/// RGB value for line color
		/// </summary>
		[FieldLayout(0, 4, true)]
		private int m_rgbColor;

		public int LineColor()
		{
			return this.m_rgbColor;
		}

		public void LineColor(int ipValue)
		{
			this.m_rgbColor = ipValue;
		}
		#endregion

		#region Line Pattern
		[FieldLayout(4, 2)]
		private ushort m_linePattern;

		public ChartLinePatternType LinePattern()
		{
			return (ChartLinePatternType)m_linePattern;
		}

		public void LinePattern(ChartLinePatternType value)
		{
			m_linePattern = (ushort)value;
		}
		#endregion

		#region Weight
		[FieldLayout(6, 2)]
		private ushort m_lineWeight;

		public ChartLineWeightType LineWeight()
		{
			return (ChartLineWeightType)m_lineWeight;
		}

		public void LineWeight(ChartLineWeightType value)
		{
			m_lineWeight = (ushort)value;
		}
		#endregion

		#region Format flags
		[FieldLayout(8, 2)]
		private ushort m_options;

		/// <summary>
		/// Returns the options word as last parsed; the auto flag setters do not update it, and
		/// their values are merged in only when the record is written.
		/// </summary>
		public ushort Options()
		{
			return this.m_options;
		}

		public bool IsAutoColor()
		{
			return this.m_isAutoColor;
		}

		public void IsAutoColor(bool value)
		{
			this.m_isAutoColor = value;
		}

		/// <summary>
		/// Auto flag
		/// </summary>
		[FieldLayout(8, 0, TFieldType.Bit)]
		private bool m_isAutoColor = true;

		public bool IsAutoPattern()
		{
			return this.m_isAutoPattern;
		}

		public void IsAutoPattern(bool value)
		{
			this.m_isAutoPattern = value;
		}

		[FieldLayout(8, 2, TFieldType.Bit)]
		private bool m_isAutoPattern;

		public bool IsAutoWeight()
		{
			return this.m_isAutoWeight;
		}

		public void IsAutoWeight(bool value)
		{
			this.m_isAutoWeight = value;
		}

		/// <summary>
		/// Automatic flag
		/// </summary>
		[FieldLayout(8, 3, TFieldType.Bit)]
		private bool m_isAutoWeight = true;
		#endregion

		#region IDX
		/// <summary>
		/// Color palette index
		/// </summary>
		[FieldLayout(10, 2)]
		private ushort m_colorIndex;

		public ushort Extension()
		{
			return this.m_colorIndex;
		}

		public void Extension(ushort value)
		{
			this.m_colorIndex = value;
		}
		#endregion

		#endregion

		#region Properties overrides
		public override int RecordLength()
		{
			return 12;
		}

		public override int PayloadLength()
		{
			return 12;
		}
		#endregion

		#region .ctor
		/// <summary>
		/// New records start with auto color and auto weight on, from the field initializers, and
		/// auto pattern off.
		/// </summary>
		public ChartLineFormatRecord()
		{
		}
		public ChartLineFormatRecord(Stream iStream, out int iTotalSize)
			: base(iStream, out iTotalSize)
		{
		}

		public ChartLineFormatRecord(int iLength)
			: base(iLength)
		{
		}
		#endregion

		#region Methods
		public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iReadSize, MellaRio.ExcelVersion iVersion)
		{
			this.m_rgbColor = iDataProvider.ReadInt32(iOffset);
			iOffset += 4;
			this.m_linePattern = iDataProvider.ReadUInt16(iOffset);
			iOffset += 2;
			this.m_lineWeight = iDataProvider.ReadUInt16(iOffset);
			iOffset += 2;
			this.m_options = iDataProvider.ReadUInt16(iOffset);
			// Bits 0, 2 and 3 are read from the same word just stored in m_options, so the raw
			// word and the flags agree right after parsing.
			this.m_isAutoColor = iDataProvider.ReadBit(iOffset, 0);
			this.m_isAutoPattern = iDataProvider.ReadBit(iOffset, 2);
			this.m_isAutoWeight = iDataProvider.ReadBit(iOffset, 3);
			iOffset += 2;
			this.m_colorIndex = iDataProvider.ReadUInt16(iOffset);
		}
		public override void InfillInternalData(DataProvider iDataProvider, int iOffset, MellaRio.ExcelVersion iVersion)
		{
			iDataProvider.WriteInt32(iOffset, this.m_rgbColor);
			iOffset += 4;
			iDataProvider.WriteUInt16(iOffset, this.m_linePattern);
			iOffset += 2;
			iDataProvider.WriteUInt16(iOffset, this.m_lineWeight);
			iOffset += 2;
			// The whole options word is written first and bits 0, 2 and 3 are then overwritten
			// from the flag fields; in the reverse order the word would erase the flag values, and
			// the other bits of the parsed word are kept.
			iDataProvider.WriteUInt16(iOffset, this.m_options);
			iDataProvider.WriteBit(iOffset, this.m_isAutoColor, 0);
			iDataProvider.WriteBit(iOffset, this.m_isAutoPattern, 2);
			iDataProvider.WriteBit(iOffset, this.m_isAutoWeight, 3);
			iOffset += 2;
			iDataProvider.WriteUInt16(iOffset, this.m_colorIndex);
			// Records the length as computed for this version once the payload has been written.
			this.m_iLength = this.GetStoreSize(iVersion);
		}
		public override int GetStoreSize2(MellaRio.ExcelVersion version)
		{
			return 12;
		}
		#endregion


	}
//}
