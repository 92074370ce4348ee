/*
 * Keeps one chart series's display state: its data series, a PlotArea created in just_shape mode,
 * opacity, marker shape, label position, visible and enabled flags, and lists of labels, values
 * and DataPoints that callers fill through the add methods. Data and Border return the same
 * PlotArea object, and Area and Host return the same series object.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Drawing;

internal partial class PlotSeries : SeriesBase
{
	private DataSeries2 series;
	private double opacity;
	private ValueKind4 markerShape;
	PlotArea data;

	private System.Collections.IList labels = new ArrayList();
	private System.Collections.IList values = new ArrayList();
	private LabelPosition2 kind;
	private bool visible;
	private bool enabled = true;

	/// <summary>
	/// Grows by one DataPoint per AddPoint call, kept in call order.
	/// </summary>
	internal System.Collections.IList points = new System.Collections.ArrayList();

	internal void AddPoint(System.Drawing.PointF location, float width, float height)
	{
		DataPoint point = new DataPoint(location, width, height);
		points.Add(point);
	}

	public PlotSeries(ChartArea area, DataSeries2 dataSeries)
	{
		data = new PlotArea(area, DataMode.just_shape);
		series = dataSeries;
		opacity = 0;
		markerShape = ValueKind4.Standard;
		kind = LabelPosition2.Default;
		visible = true;
	}

	internal PlotArea Data
	{
		get { return data; }
	}

	public BorderSink Border
	{
		get { return data; }
	}

	internal DataSeries2 Area
	{
		get { return series; }
	}

	public IPlotHost Host
	{
		get { return series; }
	}

	public double Opacity
	{
		get { return opacity; }
		set { opacity = value; }
	}

	public ValueKind4 MarkerShape
	{
		get { return markerShape; }
		set { markerShape = value; }
	}

	public System.Collections.IList Labels
	{
		get { return labels; }
		// Setting replaces the list object, so later AddLabels calls append to the new list rather
		// than the original ArrayList; Values and AddValues behave the same way.
		set { labels = value; }
	}

	public System.Collections.IList Values
	{
		get { return values; }
		set { values = value; }
	}

	public LabelPosition2 Kind
	{
		get { return kind; }
		set { kind = value; }
	}

	public bool Visible
	{
		get { return visible; }
		set { visible = value; }
	}

	public bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public void AddLabels(params object[] items)
	{
		foreach (object item in items)
		{
			labels.Add(item);
		}
	}

	public void AddValues(params object[] items)
	{
		foreach (object item in items)
		{
			values.Add(item);
		}
	}

	/// <summary>
	/// Null and every type code other than Int32, Boolean or Double give 0: true gives 1, 7 gives
	/// 7.0, but 7L, 2.5f or "3" all give 0.
	/// </summary>
	internal double ConvertToDouble(object value)
	{
		if (value == null)
			return 0;
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Int32:
			case TypeCode.Boolean:
			case TypeCode.Double:
				return Convert.ToDouble(value);
			default:
				return 0;
		}
	}
}
