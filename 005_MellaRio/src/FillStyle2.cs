/*
 * Holds a fill's scale, its percent and a PropertyBag named borders, and builds a CellsColor from
 * them. Scale and percent are stored as integers in thousandths, and the tint is worked out from
 * the percent as (100 - percent) / 100.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FillStyle2
{
	private ConverterContext2 context;

	/// <summary>
	/// Scale in thousandths, so 1.235 is stored as 1235.
	/// </summary>
	private int scale;

	internal PropertyBag borders;

	/// <summary>
	/// Percent in thousandths of a percent; the default of 100000 means 100 percent, which gives a
	/// tint of 0.
	/// </summary>
	private int rawPercent = 100000;

	internal FillStyle2(ConverterContext2 context)
	{
		this.context = context;
		borders = new PropertyBag(true);
	}

	public double GetScale()
	{
		return (double)scale / 1000.0;
	}

	public void SetScale(double value)
	{
		// Rounds half up for non-negative values: 1.2345 gives 1234.5 + 0.5 = 1235, and GetScale
		// then returns 1.235.
		scale = (int)(value * 1000.0 + 0.5);
	}

	public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetColor()
	{
		WorkbookContext workbook = context.aoca().tjt;
		MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor result = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(workbook);
		result.bbut = borders;
		return result;
	}

	internal int GetRawPercent()
	{
		return rawPercent;
	}

	internal void SetRawPercent(int value)
	{
		rawPercent = value;
	}

	internal int GetPercent()
	{
		// Integer division drops the fractional percent: 75500 gives 75.
		return rawPercent / 1000;
	}

	internal void SetPercent(int value)
	{
		rawPercent = value * 1000;
	}

	public double GetTint()
	{
		return Math.Round((double)(100 - GetPercent()) / 100.0, 2);
	}

	public void SetTint(double value)
	{
		if (value < 0.0 || value > 1.0)
		{
			throw new FormulaException(ErrorCode3.ArgumentOutOfRange, RecordTableEnumerator.b("", 12));
		}
		// Example: 0.25 gives percent 75, rawPercent 75000, and GetTint returns 0.25 again.
		int percent = 100 - (int)(value * 100.0);
		SetPercent(percent);
	}

	internal void CopyFrom(FillStyle2 other)
	{
		rawPercent = other.rawPercent;
		// Passes the other bag to gxn rather than reassigning the field, so borders keeps its own
		// reference.
		borders.gxn(other.borders);
		scale = other.scale;
	}
}
