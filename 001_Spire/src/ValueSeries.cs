/*
 * Holds a series' drawing settings: a format built from the chart data, the series, a ratio, cap
 * and arrow modes, visible and closed flags, two item lists and a list of placed points. AddPoint,
 * AddPrimary and AddSecondary append to these lists, while the setters can replace a list
 * entirely.
 */
using System.Collections;
using System.Drawing;

internal class ValueSeries : ShapeBase2
{
	private ShapeFormat2 format;

	private ChartSeries series;

	private double ratio;

	private AlignmentMode cap;

	private IList primaryItems;

	private IList secondaryItems;

	private LabelMode arrow;

	private bool visible;

	private bool closed;

	internal IList points;

	public ValueSeries(ChartData2 data, ChartSeries series)
	{
		this.format = new ShapeFormat2(data);
		this.series = series;
		this.ratio = 0.0;
		this.cap = AlignmentMode.Center;
		this.primaryItems = new ArrayList();
		this.secondaryItems = new ArrayList();
		this.arrow = LabelMode.Standard;
		this.visible = true;
		this.closed = true;
		this.points = new ArrayList();
	}

	internal void AddPoint(PointF location, float width, float height)
	{
		// Each point is stored with its width and height as one PlacedSize, in call order.
		PlacedSize value = new PlacedSize(location, width, height);
		this.points.Add(value);
	}

	internal ShapeFormat2 GetPath()
	{
		return this.format;
	}

	/// <summary>
	/// Returns the same format object as GetPath, typed as ChartElement; GetStroke likewise returns
	/// the series as a BaseEffect.
	/// </summary>
	public ChartElement GetElement()
	{
		return this.format;
	}

	internal ChartSeries GetFill()
	{
		return this.series;
	}

	public BaseEffect GetStroke()
	{
		return this.series;
	}

	public double GetRatio()
	{
		return this.ratio;
	}

	public void SetRatio(double value)
	{
		this.ratio = value;
	}

	public AlignmentMode GetCap()
	{
		return this.cap;
	}

	public void SetCap(AlignmentMode value)
	{
		this.cap = value;
	}

	public IList GetPrimaryItems()
	{
		return this.primaryItems;
	}

	public void SetPrimaryItems(IList value)
	{
		this.primaryItems = value;
	}

	public IList GetSecondaryItems()
	{
		return this.secondaryItems;
	}

	public void SetSecondaryItems(IList value)
	{
		this.secondaryItems = value;
	}

	public LabelMode GetArrow()
	{
		return this.arrow;
	}

	public void SetArrow(LabelMode value)
	{
		this.arrow = value;
	}

	public bool GetVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public bool GetClosed()
	{
		return this.closed;
	}

	public void SetClosed(bool value)
	{
		this.closed = value;
	}

	public void AddPrimary(params object[] items)
	{
		// An empty call adds nothing, and items land in whatever list the last SetPrimaryItems
		// supplied, so a null list set there makes this throw.
		foreach (object value in items)
		{
			this.primaryItems.Add(value);
		}
	}

	public void AddSecondary(params object[] items)
	{
		foreach (object value in items)
		{
			this.secondaryItems.Add(value);
		}
	}
}
