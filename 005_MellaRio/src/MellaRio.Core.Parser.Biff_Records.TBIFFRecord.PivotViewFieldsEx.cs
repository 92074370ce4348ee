/*
 * Reads and writes a pivot view's extended settings record: a fixed 10-byte block of flag bits, a
 * grid drop-zone byte and OLAP combo dropdown sizes, optionally followed by a counted description
 * string. ParseStructure fills the fields from m_arrData, and UpdateStructure rebuilds m_arrData
 * and m_iLength from them using the same offsets and bit positions, so a layout change must be
 * made in both. The constructors default the combo column count to 10 and autofit to true;
 * IsAutofit is neither parsed nor written by either method.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.PivotViewFieldsEx)]
internal partial class PivotViewFieldsRecord : BiffRecord2
{
	#region Constructors

	public PivotViewFieldsRecord()
	{
		m_iOLAPComboDropdownColumnCount = 0x0A;
		m_bAutofit = true;
	}
	public PivotViewFieldsRecord(int iOffset) : base(iOffset)
	{
		m_iOLAPComboDropdownColumnCount = 0x0A;
		m_bAutofit = true;
	}

	#endregion

	#region Properties

	public ushort InnerFieldsEx
	{
		get
		{
			return m_iInnerFieldsEx;
		}
	}
	public bool ClipboardFormat
	{
		get
		{
			return m_clipboardFormat;
		}
		set
		{
			m_clipboardFormat = value;
		}
	}

	public bool IsUpperCaseNames
	{
		get
		{
			return m_fUpperCaseNames;
		}
		set
		{
			m_fUpperCaseNames = value;
		}
	}

	public bool IsUpperCaseCategories
	{
		get
		{
			return m_fNoLowerCaseCategories2007;
		}
		set
		{
			m_fNoLowerCaseCategories2007 = value;
		}
	}

	public bool IsUpperCaseAddNames
	{
		get
		{
			return m_fNoLowerCaseAddNames2007;
		}
		set
		{
			m_fNoLowerCaseAddNames2007 = value;
		}
	}

	public bool IsSeparateWithTab
	{
		get
		{
			return m_fTabularCopy;
		}
		set
		{
			m_fTabularCopy = value;
		}
	}

	public bool IsPrintErrstrByEmptyCell
	{
		get
		{
			return m_fNoPrintEmptyErrorString;
		}
		set
		{
			m_fNoPrintEmptyErrorString = value;
		}
	}

	public bool IsSortManualyWithCustomOrder
	{
		get
		{
			return m_fSelectedItems;
		}
		set
		{
			m_fSelectedItems = value;
		}
	}

	public bool IsEnableFieldList
	{
		get
		{
			return m_fNoShowFieldNames;
		}
		set
		{
			m_fNoShowFieldNames = value;
		}
	}

	public bool IsShowGrandTotalsForRow
	{
		get
		{
			return m_fRowHiddenDetails;
		}
		set
		{
			m_fRowHiddenDetails = value;
		}
	}
	public bool IsShowGrandTotalsForColumn
	{
		get
		{
			return m_fColumnHiddenDetails;
		}
		set
		{
			m_fColumnHiddenDetails = value;
		}
	}

	public bool IsNoCaptionInColumnAxis
	{
		get
		{
			return m_fNoCaptionInColumnAxis;
		}
		set
		{
			m_fNoCaptionInColumnAxis = value;
		}
	}

	/// <summary>
	/// Read-only here: the value comes only from parsing, so a new record writes back 0.
	/// </summary>
	public byte GridDropZones
	{
		get{return m_iForDropGridDropZones;}
	}

	public byte ComboColumnCount
	{
		get{return m_iOLAPComboDropdownColumnCount;}
		set{m_iOLAPComboDropdownColumnCount = value;}
	}
	public ushort ComboLineCount
	{
		get{return m_iOLAPComboLineCount;}
		set{m_iOLAPComboLineCount = value;}
	}
	public ushort ComboMinWidth
	{
		get{return m_iOLAPComboMinWidth;}
		set{m_iOLAPComboMinWidth = value;}
	}
	public ushort ComboMaxWidth
	{
		get{return m_iOLAPComboMaxWidth;}
		set{m_iOLAPComboMaxWidth = value;}
	}

	public string DataDescription
	{
		get
		{
			return m_strData;
		}
		set
		{
			m_strData = value;
		}
	}
	public bool IsAutofit
	{
		get
		{
			return m_bAutofit;
		}
		set
		{
			m_bAutofit = value;
		}
	}

	#endregion

	#region Methods

	public override void ParseStructure()
	{
		int iOffset = 0;
		int length = 0;

		Encoding enc;

		// The raw ushort and the flags read below come from the same two bytes, so they overlap;
		// bits 5–6 of byte 0 and bits 0, 6 and 7 of byte 1 map to no field.
		m_iInnerFieldsEx = GetUInt16(iOffset);

		m_clipboardFormat = GetBool(iOffset, 0);
		m_fUpperCaseNames = GetBool(iOffset, 1);
		m_fNoLowerCaseCategories2007 = GetBool(iOffset, 2);
		m_fNoLowerCaseAddNames2007 = GetBool(iOffset, 3);
		m_fTabularCopy = GetBool(iOffset, 4);
		m_fNoPrintEmptyErrorString = GetBool(iOffset, 7);

		m_fSelectedItems = GetBool(iOffset + 1, 1);
		m_fNoShowFieldNames = GetBool(iOffset + 1, 2);
		m_fRowHiddenDetails = GetBool(iOffset + 1, 3);
		m_fColumnHiddenDetails = GetBool(iOffset + 1, 4);
		m_fNoCaptionInColumnAxis = GetBool(iOffset + 1, 5);

		m_iForDropGridDropZones = GetByte(iOffset + 2);
		m_iOLAPComboDropdownColumnCount = GetByte(iOffset + 3);
		m_iOLAPComboLineCount = GetUInt16(iOffset + 4);
		m_iOLAPComboMinWidth = GetUInt16(iOffset + 6);
		m_iOLAPComboMaxWidth = GetUInt16(iOffset + 8);
		iOffset = 10;

		// The trailing string exists only when the record is longer than the 10-byte block.
		if (m_iLength > iOffset)
		{
			// Signed read, so the 0xFFFF that UpdateStructure writes for "no string" comes back as
			// -1 and fails the length > 0 test.
			length = GetInt16(iOffset);
			iOffset += 2;
			// Skips 8 bytes that UpdateStructure fills with zeros.
			iOffset += 8;

			if (length > 0)
			{
				byte compression = m_arrData[iOffset];
				iOffset++;

				// A compression byte of 0 means one byte per character.
				if (compression == 0)
					enc = Encoding.Default;
				else
					enc = Encoding.Unicode;

				// length counts characters; UTF-16 needs two bytes each, e.g. 5 characters
				// starting at offset 21 read bytes 21–30.
				if (compression != 0)
					length *= 2;

				m_strData = enc.GetString(m_arrData, iOffset, length);
			}
		}
	}

	public override void UpdateStructure(MellaRio.ExcelVersion version)
	{
		byte[] data;
		int length;

		// Starts at the fixed block size and grows as the string part is appended.
		m_iLength = 10;

		//*** Initialize array
		m_arrData = new byte[m_iLength];

		SetUInt16(0, m_iInnerFieldsEx);					// 2 byte

		// Applied after the raw value, so these flags update bits of bytes 0 and 1 over what
		// m_iInnerFieldsEx wrote.
		SetUInt16(0, m_clipboardFormat, 0);
		SetUInt16(0, m_fUpperCaseNames, 1);
		SetUInt16(0, m_fNoLowerCaseCategories2007, 2);
		SetUInt16(0, m_fNoLowerCaseAddNames2007, 3);
		SetUInt16(0, m_fTabularCopy, 4);
		SetUInt16(0, m_fNoPrintEmptyErrorString, 7);

		SetUInt16(1, m_fSelectedItems, 1);
		SetUInt16(1, m_fNoShowFieldNames, 2);
		SetUInt16(1, m_fRowHiddenDetails, 3);
		SetUInt16(1, m_fColumnHiddenDetails, 4);
		SetUInt16(1, m_fNoCaptionInColumnAxis, 5);

		SetByte(2, m_iForDropGridDropZones);
		SetByte(3, m_iOLAPComboDropdownColumnCount);
		SetUInt16(4, m_iOLAPComboLineCount);
		SetUInt16(6, m_iOLAPComboMinWidth);
		SetUInt16(8, m_iOLAPComboMaxWidth);

		length = m_strData != null ? m_strData.Length : 0;
		// Needed because the next writes start at offset 10, past the end of the 10-byte array.
		AutoGrowData = true;

		if (length != 0)
			SetUInt16(m_iLength, (ushort)length);
		else
			SetUInt16(m_iLength, (ushort)0xFFFF);

		m_iLength += 2;
		// Two zero Int32s fill the 8 bytes the parser skips.
		SetInt32(m_iLength, 0); m_iLength += 4;
		SetInt32(m_iLength, 0); m_iLength += 4;

		if (m_strData != null && 0 < m_strData.Length)
		{
			// Always writes the two-byte form, so a string parsed as one-byte is saved as UTF-16;
			// for "Sum" the record ends up 10 + 2 + 8 + 1 + 6 = 27 bytes.
			SetByte(m_iLength, (byte)0x01);
			++m_iLength;

			data = Encoding.Unicode.GetBytes(m_strData);
			AddData(m_iLength, data);
			m_iLength += data.Length;
		}
	}
	#endregion
}
