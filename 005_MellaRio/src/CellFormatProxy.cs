/*
 * Exposes one cell's formatting settings by reading and writing a property bag taken from a
 * ChartShape, together with a few values kept only on this object. Four double settings are stored
 * in that bag under integer keys 256 to 259 as floats. The border color is held as a BorderState
 * whose two color slots share one bgu value. Row height, column width, wrap, indent and
 * shrink-to-fit live only in fields.
 */
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellFormatProxy
{
	/// <summary>
	/// The bag comes from the row's GetProperties().awxe(); every later Get or Set on the four
	/// keyed settings goes through it.
	/// </summary>
	internal CellFormatProxy(ChartShape row)
	{
		this.properties = row.GetProperties().awxe();
	}

	public double GetSpacing()
	{
		return this.properties.bant(256, 0f);
	}

	public void SetSpacing(double value)
	{
		// The cast narrows to float, so a value such as 0.1 reads back as roughly 0.100000001
		// through GetSpacing.
		this.properties.banp(256, (float)value);
	}

	public double GetPadding()
	{
		return this.properties.bant(257, 0f);
	}

	public void SetPadding(double value)
	{
		this.properties.banp(257, (float)value);
	}

	public double GetMargin()
	{
		return this.properties.bant(258, 0f);
	}

	public void SetMargin(double value)
	{
		this.properties.banp(258, (float)value);
	}

	public double GetOffset()
	{
		return this.properties.bant(259, 0f);
	}

	public void SetOffset(double value)
	{
		this.properties.banp(259, (float)value);
	}

	public CellsColor GetBorderColor()
	{
		CellsColor excelColor = null;
		if (this.borderState != null)
		{
			// A color is returned only when both slots exist and match in gzo and gzp, amat is 0
			// and amar is -1; any other state yields null.
			if (this.borderState.amaq != null && this.borderState.amas != null && this.borderState.amaq.bgu.gzo() == this.borderState.amas.bgu.gzo() && this.borderState.amaq.bgu.gzp() == this.borderState.amas.bgu.gzp() && this.borderState.amat == 0 && this.borderState.amar == -1)
			{
				// A new color is built through the bag's factory chain and given amaq's bgu.
				excelColor = this.properties.banu().tcn().afoa();
				excelColor.bgu = this.borderState.amaq.bgu;
			}
		}
		return excelColor;
	}

	public void SetBorderColor(CellsColor value)
	{
		// A null or gzn color clears the border state, so GetBorderColor then returns null.
		if (value == null || value.bgu.gzn())
		{
			this.borderState = null;
			return;
		}
		// Both slots get the same bgu and amat is 0, so the getter's equality tests pass.
		this.borderState = new BorderState();
		this.borderState.amaq = this.properties.banu().tcn().afoa();
		this.borderState.amaq.bgu = value.bgu;
		this.borderState.amas = this.properties.banu().tcn().afoa();
		this.borderState.amas.bgu = value.bgu;
		this.borderState.amat = 0;
	}

	/// <summary>
	/// These values are not written to the property bag.
	/// </summary>
	public double GetRowHeight()
	{
		return this.rowHeight;
	}

	public void SetRowHeight(double value)
	{
		this.rowHeight = value;
	}

	public double GetColumnWidth()
	{
		return this.columnWidth;
	}

	public void SetColumnWidth(double value)
	{
		this.columnWidth = value;
	}

	public bool GetWrapText()
	{
		return this.wrapText;
	}

	public void SetWrapText(bool value)
	{
		this.wrapText = value;
	}

	public double GetIndentLevel()
	{
		return this.indentLevel;
	}

	public void SetIndentLevel(double value)
	{
		this.indentLevel = value;
	}

	public bool GetShrinkToFit()
	{
		return this.shrinkToFit;
	}

	public void SetShrinkToFit(bool value)
	{
		this.shrinkToFit = value;
	}

	private PropertyBag2 properties;

	private double rowHeight;

	private double columnWidth;

	private bool shrinkToFit;

	private bool wrapText;

	private double indentLevel;

	internal BorderState borderState;

	internal ArrayList PendingItems;
}
