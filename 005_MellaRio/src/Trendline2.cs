/*
 * Describes one trendline on a ChartSeries4 and carries the line formatting inherited from
 * FillFormat2. It holds the fit settings (type, polynomial order, moving-average period, forward
 * and backward extension, intercept) plus the equation and R-squared display options. The equation
 * label and effects are created only on first need. PointOffset links the trendline to a
 * data-point entry in the chart's DataPointSet, found at PointOffset plus the series collection's
 * Count. Each constructor applies a default line weight or width, depending on the chart's
 * StyleKind.
 */
using System;

internal class Trendline2 : FillFormat2
{
	private ChartSeries4 series;

	/// <summary>
	/// Order's range check applies only through the Order property; this field is public and can
	/// hold any value.
	/// </summary>
	internal int PolynomialOrder = 2;

	private int period = 2;

	private bool useDefaultName;

	private TrendKind trendlineType;

	private string name;

	private double forward;

	private double backward;

	private bool displayEquation;

	public bool BackwardDirty;

	private bool displayRSquared;

	public bool ForwardDirty;

	private float labelX;

	private float labelY;

	private double intercept;

	private ElementState equationLabel;

	private bool isInterceptSet;

	private int pointOffset;

	private EffectFormat effects;

	internal ChartSeries4 Series
	{
		get
		{
			return series;
		}
		set
		{
			series = value;
		}
	}

	internal Trendline2(ChartSeries4 series, TrendKind trendlineType)
		: base(series.method_17().method_25(), series)
	{
		this.trendlineType = trendlineType;
		useDefaultName = true;
		ApplyDefaultLine(series);
		this.series = series;
	}

	internal Trendline2(ChartSeries4 series)
		: base(series.method_17().method_25(), series)
	{
		useDefaultName = true;
		ApplyDefaultLine(series);
		this.series = series;
	}

	internal Trendline2(ChartSeries4 series, TrendKind trendlineType, string name)
		: base(series.method_17().method_25(), series)
	{
		this.trendlineType = trendlineType;
		this.name = name;
		ApplyDefaultLine(series);
		this.series = series;
	}

	private void ApplyDefaultLine(ChartSeries4 series)
	{
		// Charts with StyleKind const_2 get weight AutoColorKind.const_1; all others get a width
		// of 0.75.
		if (series.method_17().method_25().StyleKind == ChartKind2.const_2)
		{
			SetWeight(AutoColorKind.const_1);
			return;
		}
		SetWidth(0.75);
	}

	public bool UseDefaultName
	{
		get
		{
			return useDefaultName;
		}
		set
		{
			useDefaultName = value;
		}
	}

	public TrendKind TrendlineType
	{
		get
		{
			return trendlineType;
		}
		internal set
		{
			trendlineType = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
			// A non-empty name turns off the default name. Null or empty leaves the flag as it
			// was.
			if (value != null && value != "")
			{
				useDefaultName = false;
			}
		}
	}

	public int Order
	{
		get
		{
			return PolynomialOrder;
		}
		set
		{
			// Accepts 2 through 6 inclusive.
			if (value < 2 || value > 6)
			{
				throw new ArgumentException("Invalid the trendline order");
			}
			PolynomialOrder = value;
		}
	}

	public int Period
	{
		get
		{
			return period;
		}
		set
		{
			// The upper bound is the series point count from method_31().imethod_18(), or 0 when
			// method_31 is null. With 0 points, every value throws. With 5 points, 2..5 is
			// accepted.
			int pointCount = 0;
			if (series.method_31() != null)
			{
				pointCount = series.method_31().imethod_18();
			}
			if (value < 2 || value > pointCount)
			{
				throw new ArgumentException("This value should be between 2 and  the number of the chart points in the series.");
			}
			period = value;
		}
	}

	internal void SetPeriodRaw(int value)
	{
		period = value;
	}

	public double Forward
	{
		get
		{
			return forward;
		}
		set
		{
			if (value < 0d)
			{
				throw new ArgumentException("The forward value must be greater than and equal to zero");
			}
			forward = value;
		}
	}

	public double Backward
	{
		get
		{
			return backward;
		}
		set
		{
			if (value < 0d)
			{
				throw new ArgumentException("The backward value must greater than and equal to zero");
			}
			// Backward above 0.5 is rejected unless the series type passes smethod_12 or
			// smethod_18. So 0.75 throws for such a series, while 0.4 does not.
			if (!ChartElementRules.smethod_12(series.method_60()) && !ChartElementRules.smethod_18(series.method_60()) && value > 0.5)
			{
				throw new ArgumentException("The backward value must be between 0 and 0.5 when the chart type is column");
			}
			backward = value;
		}
	}

	internal void SetBackwardRaw(double value)
	{
		backward = value;
	}

	public bool DisplayEquation
	{
		get
		{
			return displayEquation;
		}
		set
		{
			displayEquation = value;
			// Turning the display on creates the shared equation label if it is missing. Turning
			// it off keeps an existing label.
			if (value && equationLabel == null)
			{
				equationLabel = new ElementState(this, series.method_17().method_25());
			}
			// BackwardDirty is set on every assignment, whatever the value. DisplayRSquared sets
			// ForwardDirty in the same way.
			BackwardDirty = true;
		}
	}

	public bool DisplayRSquared
	{
		get
		{
			return displayRSquared;
		}
		set
		{
			displayRSquared = value;
			if (value && equationLabel == null)
			{
				equationLabel = new ElementState(this, series.method_17().method_25());
			}
			ForwardDirty = true;
		}
	}

	public float LabelX
	{
		get
		{
			return labelX;
		}
		set
		{
			labelX = value;
		}
	}

	public float LabelY
	{
		get
		{
			return labelY;
		}
		set
		{
			labelY = value;
		}
	}

	public double Intercept
	{
		get
		{
			return intercept;
		}
		set
		{
			intercept = value;
			// Once any intercept is assigned, IsInterceptSet stays true; nothing here clears it.
			isInterceptSet = true;
		}
	}

	public ElementState EquationLabel
	{
		get
		{
			if (equationLabel == null)
			{
				equationLabel = new ElementState(this, series.method_17().method_25());
			}
			return equationLabel;
		}
	}

	internal ElementState ExistingEquationLabel()
	{
		return equationLabel;
	}

	internal bool IsInterceptSet
	{
		get
		{
			return isInterceptSet;
		}
	}

	internal int PointOffset
	{
		get
		{
			return pointOffset;
		}
		set
		{
			pointOffset = value;
		}
	}

	internal void SetPointOffsetRaw(int value)
	{
		pointOffset = value;
	}

	public PointFormat GetDataPoint()
	{
		// The entry index is PointOffset plus the series collection's Count. With 4 series and
		// offset 2, entry 6 is requested through method_0.
		return series.method_17().method_25().DataPointSet.method_85().method_0(pointOffset + series.method_17().Count);
	}

	internal PointFormat FindDataPoint()
	{
		// Returns null without creating anything when the DataPointSet has no method_90 value.
		// Otherwise it looks the entry up through method_2.
		if (series.method_17().method_25().DataPointSet.method_90() == null)
		{
			return null;
		}
		return series.method_17().method_25().DataPointSet.method_85().method_2(pointOffset + series.method_17().Count);
	}

	internal void CopyFrom(Trendline2 source)
	{
		// Type and name come from the constructor the caller used. PointOffset, useDefaultName and
		// the equation label are not copied.
		base.CopyFrom(source);
		PolynomialOrder = source.PolynomialOrder;
		period = source.period;
		forward = source.forward;
		backward = source.backward;
		intercept = source.intercept;
		isInterceptSet = source.isInterceptSet;
		displayEquation = source.displayEquation;
		displayRSquared = source.displayRSquared;
		labelX = source.labelX;
		labelY = source.labelY;
		if (source.effects != null)
		{
			// Effects are copied only if the source has them, into a new EffectFormat owned by
			// this trendline.
			effects = new EffectFormat(series.method_64().method_0().method_1(), this, EffectType.const_6);
			effects.method_11(source.effects);
		}
	}

	internal EffectFormat Effects
	{
		get
		{
			if (effects == null)
			{
				effects = new EffectFormat(series.method_64().method_0().method_1(), this, EffectType.const_6);
			}
			return effects;
		}
	}
}
