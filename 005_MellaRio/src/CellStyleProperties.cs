/*
 * Holds a cell style's color, tint and an opacity entry kept in an extended property list,
 * creating the color and the list lazily on first use. Opacity is an integer where 100000 means
 * fully opaque; ScalePercent, RawScale and Transparency read and write that one entry at different
 * scales.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellStyleProperties
{
	private StyleSource styleSource;

	internal CellsColor cellsColor;

	private EntryList5 extendedProps;

	internal int tintValue;

	internal CellStyleProperties(StyleSource source)
	{
		styleSource = source;
	}

	/// <summary>
	/// A nonzero tint alone counts as having a color, even when no CellsColor exists.
	/// </summary>
	internal bool HasColor()
	{
		if (cellsColor != null || tintValue != 0)
		{
			return true;
		}
		return false;
	}

	public CellsColor Color()
	{
		if (cellsColor == null)
		{
			cellsColor = new CellsColor(styleSource.aonr());
		}
		return cellsColor;
	}

	/// <summary>
	/// Null is ignored here, whereas SetColor stores null and so clears the color.
	/// </summary>
	public void Color(CellsColor value)
	{
		if (value == null)
		{
			return;
		}
		cellsColor = value;
	}

	internal CellsColor GetColor()
	{
		return cellsColor;
	}

	internal void SetColor(CellsColor value)
	{
		cellsColor = value;
	}

	internal EntryList5 GetExtendedProps()
	{
		return extendedProps;
	}

	internal EntryList5 ExtendedProps()
	{
		if (extendedProps == null)
		{
			extendedProps = new EntryList5();
		}
		return extendedProps;
	}

	/// <summary>
	/// Converts the stored opacity to a percent, e.g. 75000 gives 75, and with no entry the default
	/// is 100. Calling this creates the property list if it is absent.
	/// </summary>
	internal int ScalePercent()
	{
		object obj = ExtendedProps().riz(ValueKind5.Opacity);
		if (obj != null)
		{
			return (int)obj / 1000;
		}
		return 100;
	}

	internal void ScalePercent(int value)
	{
		ExtendedProps().SetValue(ValueKind5.Opacity, value * 1000);
	}

	internal int RawScale()
	{
		object obj = ExtendedProps().riz(ValueKind5.Opacity);
		if (obj != null)
		{
			return (int)obj;
		}
		return 100000;
	}

	/// <summary>
	/// Updates an existing entry in place, so its position in the list is kept; otherwise a new
	/// entry is added.
	/// </summary>
	internal void RawScale(int value)
	{
		Entry entry = ExtendedProps().Find(ValueKind5.Opacity);
		if (entry == null)
		{
			ExtendedProps().SetValue(ValueKind5.Opacity, value);
		}
		else
		{
			entry.ayay = value;
		}
	}

	/// <summary>
	/// For example, a raw value of 75000 gives 1 - 0.75 = 0.25, and the default 100000 gives 0.
	/// </summary>
	public double Transparency()
	{
		return Math.Round(1.0 - (double)RawScale() / 100000.0, 2);
	}

	public void Transparency(double value)
	{
		int num = 4;
		if (value < 0.0 || value > 1.0)
		{
			throw new FormulaException(ErrorCode3.ArgumentOutOfRange, RecordTableEnumerator.b("", num));
		}
		RawScale((int)((1.0 - value) * 100000.0));
	}

	/// <summary>
	/// Reads the color's alpha adjustment and falls back to 100000 when there is no color or no
	/// alpha entry.
	/// </summary>
	internal int AttributeValue()
	{
		if (cellsColor != null && cellsColor.bhk.hao() != null)
		{
			SessionSlot slot = cellsColor.bhk.hao().advb(AdjustmentKind.Alpha);
			if (slot != null)
			{
				return slot.apee;
			}
		}
		return 100000;
	}

	internal void SetAttributeValue(int value)
	{
		Color().bhk.hap().advb(AdjustmentKind.Alpha, value);
	}

	public double Tint()
	{
		return tintValue / AngleUnits.mjm;
	}

	public void Tint(double value)
	{
		tintValue = (int)(value * AngleUnits.mjm);
	}

	internal void CopyFrom(CellStyleProperties source)
	{
		if (source.extendedProps != null)
		{
			extendedProps = new EntryList5();
			extendedProps.AddRange(source.extendedProps);
		}
		else
		{
			extendedProps = null;
		}
		if (source.cellsColor != null)
		{
			cellsColor = new CellsColor(styleSource.aonr());
			cellsColor.bhk = source.cellsColor.bhk;
		}
		tintValue = source.tintValue;
	}
}
