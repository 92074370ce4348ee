/*
 * Formula token holding one boolean value, two bytes in all. InfillPTG reads the value from the
 * single byte at the offset and moves the offset past it. ToByteArray puts the value at byte 1 of
 * the buffer returned by the base serializer. ToString prints it as "True" or "False".
 */
using System;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tBoolean)]
internal class BooleanPtg : MellaRio.Core.Parser.Biff_Records.Formula.Ptg
{
	private bool m_value;

	public BooleanPtg()
	{
	}

	public BooleanPtg(bool value) : this()
	{
		TokenCode = FormulaToken.tBoolean;
		Value = value;
	}

	/// <summary>
	/// bool.Parse accepts "true" or "false" in any letter case and throws for any other text, so a
	/// bad string fails here rather than building a token.
	/// </summary>
	public BooleanPtg(string value) : this(bool.Parse(value))
	{
	}

	public BooleanPtg(DataProvider provider, int offset, MellaRio.ExcelVersion version) : base(provider, offset, version)
	{
	}

	public bool Value
	{
		get
		{
			return m_value;
		}
		set
		{
			m_value = value;
		}
	}

	public override int GetSize(MellaRio.ExcelVersion version)
	{
		// Byte 0 comes from the base serializer and byte 1 holds the value, matching the index
		// that ToByteArray writes.
		return 2;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int col, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		return string.Format("{0}", m_value);
	}

	public override byte[] ToByteArray(MellaRio.ExcelVersion version)
	{
		byte[] result = base.ToByteArray(version);
		// BitConverter gives one byte for a bool, 1 or 0, copied to index 1.
		BitConverter.GetBytes(m_value).CopyTo(result, 1);
		return result;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
	{
		// The post-increment moves the caller's offset past this one value byte.
		m_value = provider.ReadBoolean(offset++);
	}
}
