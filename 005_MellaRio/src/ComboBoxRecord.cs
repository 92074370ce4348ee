/*
 * Reads and writes a list or combo box object subrecord. ParseBody keeps a raw copy of the bytes
 * and reads an optional length-prefixed formula, the item count and the selected index. Unless the
 * data ends there, it goes on to read the flags, a secondary value, a drop-down block for combo
 * boxes and one byte per item when multi-selection is on. WriteFields emits the same fields in the
 * same order, and GetRecordSize sizes them. The flag setters keep m_iFlags and the per-item
 * selection array in step, and SetItemCount and SetListSelectionType resize or drop that array.
 */
using System;
#pragma warning disable 1591
using Spire.License;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

	/// <summary>
	/// Represents ftLbs record.
	/// </summary>
	[CLSCompliant(false)]
	internal partial class ComboBoxRecord : ObjSubRecord, ICloneable
	{
		#region Fields		
		#region Defaults
		static ComboBoxRecord()
		{
			defaults = new byte[] {
				                      0x00, 0x00, 0x08, 0x00, 0x04, 0x00, 0x01, 0x03,
				                      0x00, 0x00, 0x02, 0x00, 0x14, 0x00, 0xA2, 0x00
			                      };
		}
		#endregion
		#endregion
		
		#region Propeties
		public byte[] GetRawData()
		{
			return this.m_byteData;
		}

		public void SetRawData(byte[] value)
		{
			m_byteData = value;
		}

		public bool GetStoredFlag()
		{
			// Reads bit 3 of byte 10 of the raw copy kept by ParseBody or SetRawData, not any of
			// the parsed fields.
			return BiffRecordRaw.GetBit(m_byteData, 10, 3);
		}

		public void SetStoredFlag(bool value)
		{
			BiffRecordRaw.SetBit(m_byteData, 10, value, 3);
		}
		
		/// <summary>
		/// Gets the number of items.
		/// </summary>
		public int GetItemCount()
		{
			return m_iCb;
		}

		/// <summary>
		/// Sets the number of items.
		/// </summary>
		public void SetItemCount(int value)
		{
			// Returning early when the count is unchanged leaves the existing selection array
			// untouched.
			if (m_iCb == value)
				return;

			m_iCb = value;

			if (m_byteValues != null) {
				bool[] temparray = m_byteValues;
				m_byteValues = new bool[value];
				// Buffer.BlockCopy counts bytes, and each bool element is one byte, so the count
				// equals the element count; shrinking 5 items to 3 keeps the first 3, while
				// growing to 8 keeps 5 and leaves 3 false.
				Buffer.BlockCopy(temparray, 0, m_byteValues, 0, Math.Min(temparray.Length, value));
			}
		}
		
		public Ptg[] GetFormulas()
		{
			return m_arrParsedFormula;
		}

		public void SetFormulas(Ptg[] value)
		{
			m_arrParsedFormula = value;
		}
		
		public int GetSelectedIndex()
		{
			return m_iSelectedIndex;
		}

		public void SetSelectedIndex(int value)
		{
			m_iSelectedIndex = value;
		}
		
		public int GetOptions()
		{
			return m_iFlags;
		}

		public void SetOptions(int value)
		{
			m_iFlags = value;
		}
		
		public int GetSecondaryOptions()
		{
			return m_iEditValue;
		}

		public void SetSecondaryOptions(int value)
		{
			m_iEditValue = value;
		}
		
		public LayoutBlock GetListItems()
		{
			return m_drDropData;
		}
		
		public bool HasComboType()
		{
			return (m_iFlags & 0x0001) != 0;
		}

		public void SetHasComboType(bool value)
		{
			m_iFlags = (value) ? m_iFlags | 0x0001 : m_iFlags & ~0x0001;
		}
		
		public ExcelComboType GetComboType()
		{
			// The combo type sits in the high byte and counts only when bit 0 is set; flags 0x0301
			// give type 3, but 0x0300 gives Regular.
			return HasComboType() ? (ExcelComboType)((m_iFlags & 0xFF00) >> 8) : ExcelComboType.Regular;
		}

		public void SetComboType(ExcelComboType value)
		{
			int str3dStyle = (int)value << 8;
			m_iFlags &= ~0xFF00;
			m_iFlags |= str3dStyle;

			// Choosing Regular clears bit 0, so the getter returns Regular whatever the high byte
			// holds.
			SetHasComboType(value != ExcelComboType.Regular);
		}
		
		public bool GetAllowMultiSelect()
		{
			return (m_iFlags & 0x0008) != 0;
		}

		public void SetAllowMultiSelect(bool value)
		{
			if (value)
				m_iFlags |= 0x0008;
			else
				m_iFlags &= ~0x0008;
		}
		
		public ExcelListSelectionType GetListSelectionType()
		{
			// The selection type is bits 4 and 5; flags 0x0020 give value 2.
			return (ExcelListSelectionType)((m_iFlags & 0x0030) >> 4);
		}

		public void SetListSelectionType(ExcelListSelectionType value)
		{
			if (value == GetListSelectionType())
				return;

			int iMulselType = (int)value << 4;
			m_iFlags &= ~0x0030;
			m_iFlags |= iMulselType;

			// Single drops the array, so no selection bytes are sized or written; any other type
			// allocates a fresh all-false array of the item count, discarding earlier selections.
			if (value == ExcelListSelectionType.Single)
				m_byteValues = null;
			else
				m_byteValues = new bool[GetItemCount()];
		}
		
		public bool IsMultiSelection()
		{
			return (GetListSelectionType() != ExcelListSelectionType.Single);
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <b>ComboBoxRecord</b> class.
		/// </summary>
		public ComboBoxRecord() : base(
			                                TObjSubRecordType.ftLbsData)
		{
			m_drDropData = new LayoutBlock();
			m_enumType = TObjType.otComboBox;
		}

		/// <summary>
		/// Initializes a new instance of the <b>ComboBoxRecord</b> class.
		/// </summary>
		public ComboBoxRecord(TObjSubRecordType recordId, UInt16 length, byte[] data)
			: base(recordId, length, data)
		{
			m_drDropData = new LayoutBlock();
			m_enumType = TObjType.otComboBox;
		}

		/// <summary>
		/// Initializes a new instance of the <b>ComboBoxRecord</b> class.
		/// </summary>
		public ComboBoxRecord(TObjSubRecordType recordId, UInt16 length, byte[] data, TObjType objType)
			: base(recordId)
		{
			m_drDropData = new LayoutBlock();
			m_enumType = TObjType.otComboBox;

			FtSize = length;
			// This replaces the default type set just above, and it must come before ParseBody,
			// which uses it to decide whether to read the drop-down block.
			m_enumType = objType;

			ParseBody(data);
		}

		#endregion
		
		#region Methods
		#region Protected
		/// <summary>
		/// Parses the structure.
		/// </summary>
		/// <param name="data">The data.</param>
		protected override void ParseBody(byte[] data)
		{
			m_byteData = (byte[])data.Clone();
			int index = 0;

			// The first Int16 is the byte size of the formula block after itself; a size of 10
			// puts the item count at index 12, whatever formula parsing consumed.
			int size = BitConverter.ToInt16(data, index);
			index += 2;

			if (size > 0) {
				int formulaSize = BitConverter.ToInt16(data, index);
				index += 2;
				// The 4-byte value after the formula length is read but not kept; WriteFields
				// writes zero there.
				int id = BitConverter.ToInt32(data, index);
				index += 4;
				// Clamps the declared formula length to the bytes actually left, so a too-large
				// length cannot read past the array.
				formulaSize = Math.Max(0, Math.Min(formulaSize, data.Length - index));
				byte[] expand = new byte[formulaSize];
				Buffer.BlockCopy(m_byteData, index, expand, 0, formulaSize);

				var dataProvider = new BiffDataWriter(expand);
				m_arrParsedFormula = FormulaUtil.ParseFormula(dataProvider, formulaSize, ExcelVersion.Version97to2003);

				index = size + 2;
			}

			m_iCb = BitConverter.ToInt16(data, index);
			index += 2;
			m_iSelectedIndex = BitConverter.ToInt16(data, index);
			index += 2;

			// If the data ends after the selected index, the record is marked truncated and the
			// flags and secondary value keep their prior values; WriteFields then stops after the
			// same two fields.
			if (index >= data.Length) {
				m_bTruncated = true;
				return;
			}

			m_iFlags = BitConverter.ToInt16(data, index);
			index += 2;
			m_iEditValue = BitConverter.ToInt16(data, index);
			index += 2;
			
			if (m_enumType == TObjType.otComboBox) {
				// ReadFrom returns the index just past the drop-down block.
				index = m_drDropData.ReadFrom(new BiffDataWriter(data), index);
			}

			if (IsMultiSelection()) {
				index = ParseSelections(data, index);
			}
		}

		private int ParseSelections(byte[] data, int index)
		{
			// Max with zero guards a negative count; reading stops at the end of the data, leaving
			// any remaining entries false.
			m_byteValues = new bool[Math.Max(m_iCb, 0)];

			int iBMask = 0;
			while (iBMask < m_iCb && index < data.Length) {
				byte val = data[index];
				m_byteValues[iBMask] = (val != 0);
				iBMask++;
				index++;
			}

			return index;
		}
		
		/// <summary>
		/// Creates a copy of the record.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Arrays and the drop-down block are copied so that edits to the clone do not reach
			// the original.
			ComboBoxRecord clone = (ComboBoxRecord)base.Clone();
			clone.m_byteData = ArrayCopyHelper.CloneArray(m_byteData);
			clone.m_arrParsedFormula = ArrayCopyHelper.CloneArray(m_arrParsedFormula);
			clone.m_drDropData = m_drDropData.Duplicate();
			clone.m_byteValues = ArrayCopyHelper.CloneArray(m_byteValues);
			return clone;
		}

		/// <summary>
		/// Gets the record size.
		/// </summary>
		public override int GetRecordSize(ExcelVersion version)
		{
			int recordSize = DataValidationRecord.GetFormulasSize(m_arrParsedFormula, ExcelVersion.Version97to2003, false);

			// The formula part is rounded up to an even length, matching the pad byte WriteFields
			// adds.
			if (recordSize % 2 != 0)
				recordSize++;

			if (recordSize > 0)
				recordSize += 8;

			if (!m_bTruncated)
				recordSize += 6;

			recordSize += 8;

			if (m_enumType == TObjType.otComboBox)
				recordSize += m_drDropData.GetSize();

			if (m_byteValues != null)
				recordSize += m_byteValues.Length;

			return recordSize;
		}

        protected override void WriteFields(DataProvider stream, int iOffset)
        {
            byte[] formula = null;
            int iLength = 0;
            int cbExpand = 0;
            if (m_arrParsedFormula != null) {
                formula = FormulaUtil.GetBytesWithNoLength(m_arrParsedFormula, ExcelVersion.Version97to2003);
            } else {
                formula = new byte[0];
            }
            iLength = formula.Length;

            // cbExpand counts the 2-byte formula length, the 4-byte zero value and the formula
            // bytes; 5 formula bytes give 11, padded to 12 with a 0xF0 byte after the formula.
            cbExpand = (iLength > 0) ? iLength + 2 + 4 : 0;
            bool bPadding = (cbExpand % 2) != 0;
            if (bPadding)
                cbExpand++;

            stream.WriteInt16(iOffset, (Int16)cbExpand);
            iOffset += 2;

            if (iLength > 0) {
                stream.WriteInt16(iOffset, (Int16)iLength);
                iOffset += 2;
                stream.WriteInt32(iOffset, 0);
                iOffset += 4;
                stream.WriteBytes(iOffset, formula);
                iOffset += iLength;

                if (bPadding) {
                    stream.WriteByte(iOffset, 0xf0);
                    iOffset++;
                }
            }

            stream.WriteInt16(iOffset, (Int16)m_iCb);
            iOffset += 2;
            stream.WriteInt16(iOffset, (Int16)m_iSelectedIndex);
            iOffset += 2;

            if (m_bTruncated)
                return;

            stream.WriteInt16(iOffset, (Int16)m_iFlags);
            iOffset += 2;
            stream.WriteInt16(iOffset, (Int16)m_iEditValue);
            iOffset += 2;

            if (m_enumType == TObjType.otComboBox) {
                // Writing changes the drop-down block itself: its weight becomes the item count,
                // and its style becomes 2 for AutoFilter.
                m_drDropData.SetWeight((short)m_iCb);
                if (GetComboType() == ExcelComboType.AutoFilter)
                    m_drDropData.SetStyle((short)2);
                m_drDropData.WriteTo(stream, iOffset);
            }

            if (m_byteValues != null)
                iOffset = WriteSelections(stream, iOffset);
        }

		private int WriteSelections(DataProvider stream, int iOffset)
		{
			// Writes one byte per item, 1 for selected and 0 otherwise; ParseSelections reads any
			// nonzero byte as selected.
			int count = m_byteValues.Length;
			for (int i = 0; i < count; i++) {
				if (m_byteValues[i])
					stream.WriteByte(iOffset, 0x01);
				else
					stream.WriteByte(iOffset, 0x0);

				iOffset++;
			}
			return iOffset;
		}
		#endregion
		#endregion
		
		#region Fields
		byte[] m_byteData;
		/// <summary>
		/// Per-item selection state; null in single-selection mode.
		/// </summary>
		bool[] m_byteValues;
		int m_iCb;
		/// <summary>
		/// Set when the parsed data stopped after the selected index; both sizing and writing then
		/// leave out the later fields.
		/// </summary>
		bool m_bTruncated;

		LayoutBlock m_drDropData;

		private TObjType m_enumType;

#pragma warning disable 169
		private static readonly byte[] defaults;
#pragma warning restore 169
		private Ptg[] m_arrParsedFormula;

		private int m_iSelectedIndex;
		private int m_iEditValue;

		/// <summary>
		/// Bit 0 marks that a combo type is present, bit 3 allows multi-select, bits 4 and 5 hold
		/// the selection type, and bits 8 to 15 hold the combo type.
		/// </summary>
		private int m_iFlags;
		#endregion
	}
