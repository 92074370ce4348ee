using System;
using System.Collections;
using System.Drawing;

internal partial class PlotSeries : ISeries
{
	private StrokeFormat stroke;

	private SeriesSettings settings;

	private double offset;

	private SeriesMode mode;

	/// <summary>
	/// Grows only through AddValues unless the Values setter replaces it; AddValues writes to
	/// whichever list is current, so assigning null makes later non-empty AddValues calls throw.
	/// </summary>
	private IList values = new ArrayList();

	private IList categories = new ArrayList();

	private LabelPosition placement;

	private bool visible;

	private bool enabled = true;

	/// <summary>
	/// Filled only by AddPoint here, one PlotMarker per call built from a position and two floats.
	/// </summary>
	internal IList points = new ArrayList();

	internal void AddPoint(PointF A_0, float A_1, float A_2)
	{
		PlotMarker marker = new PlotMarker(A_0, A_1, A_2);
		points.Add(marker);
	}

	/// <summary>
	/// Only the stroke is created here; the settings object is kept as given, and the other fields
	/// start at offset 0, Normal mode, Auto placement and visible, with enabled already true from
	/// its initializer.
	/// </summary>
	public PlotSeries(SeriesSource A_0, SeriesSettings A_1)
	{
		stroke = new StrokeFormat(A_0);
		settings = A_1;
		offset = 0.0;
		mode = SeriesMode.Normal;
		placement = LabelPosition.Auto;
		visible = true;
	}

	internal StrokeFormat Stroke
	{
		get
		{
			return stroke;
		}
	}

	public IAxis StyleView
	{
		get
		{
			return stroke;
		}
	}

	IAxis ISeries.StyleView
	{
		get
		{
			return StyleView;
		}
	}

	internal SeriesSettings Settings
	{
		get
		{
			return settings;
		}
	}

	public ISeriesSettings SettingsView
	{
		get
		{
			return settings;
		}
	}

	ISeriesSettings ISeries.SettingsView
	{
		get
		{
			return SettingsView;
		}
	}

	public double Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	double ISeries.Offset
	{
		get
		{
			return Offset;
		}
	}

	public SeriesMode Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	SeriesMode ISeries.Mode
	{
		get
		{
			return Mode;
		}
	}

	public IList Values
	{
		get
		{
			return values;
		}
		set
		{
			values = value;
		}
	}

	IList ISeries.Values
	{
		get
		{
			return Values;
		}
		set
		{
			Values = value;
		}
	}

	public IList Categories
	{
		get
		{
			return categories;
		}
		set
		{
			categories = value;
		}
	}

	IList ISeries.Categories
	{
		get
		{
			return Categories;
		}
		set
		{
			Categories = value;
		}
	}

	public LabelPosition Placement
	{
		get
		{
			return placement;
		}
		set
		{
			placement = value;
		}
	}

	LabelPosition ISeries.Placement
	{
		get
		{
			return Placement;
		}
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	bool ISeries.Visible
	{
		get
		{
			return Visible;
		}
		set
		{
			Visible = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	bool ISeries.Enabled
	{
		get
		{
			return Enabled;
		}
		set
		{
			Enabled = value;
		}
	}

	/// <summary>
	/// Appends the arguments in order, so AddValues(3, 4.5, true) adds three entries; a null array
	/// makes the foreach throw.
	/// </summary>
	public void AddValues(params object[] A_0)
	{
		object[] array = A_0;
		foreach (object obj in array)
		{
			values.Add(obj);
		}
	}

	void ISeries.AddValues(object[] A_0)
	{
		AddValues(A_0);
	}

	public void AddCategories(params object[] A_0)
	{
		object[] array = A_0;
		foreach (object obj in array)
		{
			categories.Add(obj);
		}
	}

	void ISeries.AddCategories(object[] A_0)
	{
		AddCategories(A_0);
	}

	/// <summary>
	/// Only Int32, Double and Boolean values are converted, true becoming 1.0; null and any other
	/// type, such as float, long or string, give 0.0, so 7 yields 7.0 but 7f yields 0.0.
	/// </summary>
	internal double ToDouble(object A_0)
	{
		double result = 0.0;
		if (A_0 != null)
		{
			switch (Type.GetTypeCode(A_0.GetType()))
			{
			case TypeCode.Int32:
				result = Convert.ToDouble(A_0);
				break;
			case TypeCode.Double:
				result = Convert.ToDouble(A_0);
				break;
			case TypeCode.Boolean:
				result = Convert.ToDouble(A_0);
				break;
			}
		}
		return result;
	}
}
