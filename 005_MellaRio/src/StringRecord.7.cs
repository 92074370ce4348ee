/*
 * Holds a cell's text label and moves it between the record's binary form and the Text property,
 * which the value interfaces expose as well.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Record that holds a string value.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Label)]
internal class StringRecord : BiffValueBase, IStringValue, IRecordText
{
	#region Fields
	private string m_strLabel;
	#endregion

	#region Properties
	public string Text
	{
		get { return m_strLabel; }
		set { m_strLabel = value; }
	}

	public override int FixedLength
	{
		get { return 8; }
	}

	#endregion

	#region Constructors
	public StringRecord()
	{
		m_strLabel = string.Empty;
	}

	#endregion

	#region Methods
	protected override void ReadData(DataProvider iter, int iLength, ExcelVersion version)
	{
		int nRealLength;
		m_strLabel = iter.ReadString16Bit(iLength, out nRealLength);
	}

	protected override void WriteData(DataProvider iter, int iLength, ExcelVersion version)
	{
		// m_iLength serves as the running write offset and ends as the bytes written, e.g. start
		// 8, end 20 gives 12.
		m_iLength = iLength;

		iter.WriteString16BitUpdateOffset(ref m_iLength, m_strLabel);

		m_iLength -= iLength;
	}

	public override int GetSize(ExcelVersion version)
	{
		if (m_strLabel == null)
		{
			m_strLabel = string.Empty;
		}

		// 9 fixed bytes plus two per UTF-16 code unit: "abc" gives 15, or 19 for versions other
		// than 97-2003.
		int nSize = 9 + System.Text.Encoding.Unicode.GetByteCount(m_strLabel);

		if (version != ExcelVersion.Version97to2003)
		{
			nSize += 4;
		}

		return nSize;
	}

	string IStringValue.Value
	{
		get { return Text; }
	}

	public object Value
	{
		get { return Text; }
	}

	public void SetValue(object value)
	{
		// A non-string value fails the cast.
		Text = (string)value;
	}
	#endregion
}
