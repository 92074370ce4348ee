/*
 * Holds per-row state: a mark flag, a font, an order number, and optional label, header, series
 * and footer slots that callers fill through the setters. The shape constructor reads the font
 * once, from the shape's text format, while the order-only constructor leaves the shape and font
 * null.
 */
using Spire.Presentation;
using System.Drawing;

internal class CellRow : ISegmentInfo
{
	private TextShape textShape;

	private bool marked;

	private Font font;

	private int order;

	private string label;

	private ColumnSpan header;

	private ChartSeries series;

	private ShapeEffect footer;

	internal CellRow(TextShape shape, int order)
	{
		this.textShape = shape;
		this.order = order;
		this.font = shape.GetTextFormat().GetFont();
		this.marked = false;
	}

	/// <summary>
	/// Leaves the shape and font null until SetFont is called, so GetFont returns null for rows
	/// built this way.
	/// </summary>
	internal CellRow(int order)
	{
		this.order = order;
		this.marked = false;
	}

	public bool IsMarked()
	{
		return this.marked;
	}

	public void SetMarked(bool value)
	{
		this.marked = value;
	}

	public Font GetFont()
	{
		return this.font;
	}

	public void SetFont(Font value)
	{
		this.font = value;
	}

	public int GetOrder()
	{
		return this.order;
	}

	public void SetOrder(int value)
	{
		this.order = value;
	}

	internal string GetLabel()
	{
		return this.label;
	}

	internal void SetLabel(string value)
	{
		this.label = value;
	}

	internal ColumnSpan GetHeader()
	{
		return this.header;
	}

	internal void SetHeader(ColumnSpan value)
	{
		this.header = value;
	}

	internal ChartSeries GetSeries()
	{
		return this.series;
	}

	internal void SetSeries(ChartSeries value)
	{
		this.series = value;
	}

	internal ShapeEffect GetFooter()
	{
		return this.footer;
	}

	internal void SetFooter(ShapeEffect value)
	{
		this.footer = value;
	}
}
