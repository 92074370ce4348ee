/*
 * Token holding the row and column of the cell that anchors a shared formula, registered for the
 * tExp and tTbl codes. It reads and writes these two coordinates as 16-bit values for the 97-2003
 * format and as 32-bit values for 2007 and later. It formats itself as ARRAY( followed by the cell
 * name. The class-value and volatile flags are fixed to true, and trying to set either one throws
 * NotSupportedException.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tExp)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tTbl)]
internal class SharedExpPtg : PtgBase
{
	public SharedExpPtg()
	{
	}

	public SharedExpPtg(DataProvider provider, int iOffset, ExcelVersion iVersion) : base(provider, iOffset, iVersion)
	{
	}

	public SharedExpPtg(int row, int column)
	{
		this.SetRow(row);
		this.SetColumn(column);
	}

	public override bool IsClassValue()
	{
		return true;
	}

	public override void SetIsClassValue(bool value)
	{
		throw new NotSupportedException();
	}

	public override bool IsVolatile()
	{
		return true;
	}

	public override void SetIsVolatile(bool value)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Token byte plus two 2-byte fields gives 5; plus two 4-byte fields gives 9.
	/// </summary>
	public override int GetSize(ExcelVersion iVersion)
	{
		switch (iVersion)
		{
			case ExcelVersion.Version97to2003:
				return 5;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				return 9;
			default:
				throw new ArgumentOutOfRangeException("iVersion");
		}
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isDefinedName, NumberFormatInfo iFormat, bool isCondition)
	{
		// Stored coordinates are zero-based, so each is raised by one before formatting; row 0,
		// column 2 passes column 3 and row 1.
		return "ARRAY(" + CellAddressFormatter.GetCellName(this.GetColumn() + 1, this.GetRow() + 1) + ")";
	}

	public override byte[] ToByteArray(ExcelVersion iVersion)
	{
		byte[] array = new byte[this.GetSize(iVersion)];
		array[0] = (byte)base.TokenCode;
		switch (iVersion)
		{
			case ExcelVersion.Version97to2003:
				// Row goes at bytes 1-2 and column at bytes 3-4, both truncated to 16 bits.
				BitConverter.GetBytes((ushort)this.GetRow()).CopyTo(array, 1);
				BitConverter.GetBytes((ushort)this.GetColumn()).CopyTo(array, 3);
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
			{
				int start = 1;
				// Row fills bytes 1-4 and column bytes 5-8, matching the size of 9.
				BitConverter.GetBytes(this.GetRow()).CopyTo(array, start);
				start += 4;
				BitConverter.GetBytes(this.GetColumn()).CopyTo(array, start);
				break;
			}
			default:
				throw new ArgumentOutOfRangeException("iVersion");
		}
		return array;
	}

	/// <summary>
	/// The reference form of this token is always tRef2.
	/// </summary>
	public override FormulaToken GetRefToken()
	{
		return FormulaToken.tRef2;
	}

	/// <summary>
	/// Only the row and column offsets are used; the shift itself is done by Offset.
	/// </summary>
	protected override Ptg ConvertToken(PtgBase token, int row, Rectangle sharedRefRange, int column, int offsetRow, int offsetCol, XlsWorkbook book)
	{
		return this.Offset(offsetRow, offsetCol, book);
	}

	public override void InfillPTG(DataProvider provider, ref int index, ExcelVersion iVersion)
	{
		switch (iVersion)
		{
			case ExcelVersion.Version97to2003:
				this.SetRow((int)provider.ReadUInt16(index));
				index += 2;
				// The column occupies two bytes but only the low byte is kept; the index still
				// advances past both.
				this.SetColumn((int)((byte)provider.ReadUInt16(index)));
				index += 2;
				break;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				// Reads two 32-bit values in the same order as ToByteArray writes them, advancing
				// the index by 8 in total.
				this.SetRow(provider.ReadInt32(index));
				index += 4;
				this.SetColumn(provider.ReadInt32(index));
				index += 4;
				break;
		}
	}
}
