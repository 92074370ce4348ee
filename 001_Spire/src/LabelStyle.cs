using System.Drawing;

/// <summary>
/// Holds the settings of a label.
/// </summary>
internal class LabelStyle : ISegmentInfo
{
	/// <summary>
	/// Holds the settings of a data label: whether it is shown, its font and size, text, anchor,
	/// series and background.
	/// </summary>
	private LabelLayout layout;
	private bool isVisible;
	private Font font;
	private int fontSize;
	private string label;
	private ColumnSpan anchor;
	private ChartSeries2 series;
	private BackgroundStyle background;

	/// <summary>
	/// Labels start hidden. The font comes from the layout's measurer.
	/// </summary>
	internal LabelStyle(LabelLayout layout, int fontSize)
	{
		this.layout = layout;
		this.fontSize = fontSize;
		font = layout.GetMeasurer().GetDefaultFont();
		isVisible = false;
	}

	/// <summary>
	/// This form has no layout, so the font stays null until the Font property is set.
	/// </summary>
	internal LabelStyle(int fontSize)
	{
		this.fontSize = fontSize;
		isVisible = false;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the label is shown.
	/// </summary>
	public bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}

	/// <summary>
	/// Gets or sets the label font.
	/// </summary>
	public Font Font
	{
		get { return font; }
		set { font = value; }
	}

	/// <summary>
	/// Gets or sets the font size of the label.
	/// </summary>
	public int FontSize
	{
		get { return fontSize; }
		set { fontSize = value; }
	}

	/// <summary>
	/// Gets the text of this label.
	/// </summary>
	internal string GetLabel()
	{
		return label;
	}

	/// <summary>
	/// Sets the text of this label.
	/// </summary>
	internal void SetLabel(string value)
	{
		// The text is stored as given; null is not replaced by an empty string.
		label = value;
	}

	/// <summary>
	/// Gets the anchor.
	/// </summary>
	internal ColumnSpan GetAnchor()
	{
		return anchor;
	}

	/// <summary>
	/// Sets the anchor.
	/// </summary>
	internal void SetAnchor(ColumnSpan value)
	{
		anchor = value;
	}

	internal ChartSeries2 GetSeries()
	{
		return series;
	}

	internal void SetSeries(ChartSeries2 value)
	{
		series = value;
	}

	internal BackgroundStyle GetBackground()
	{
		return background;
	}

	internal void SetBackground(BackgroundStyle value)
	{
		background = value;
	}
}
