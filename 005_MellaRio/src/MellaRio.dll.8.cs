internal partial struct AxisLayout
{
	/// <summary>
	/// Fits an axis's value range and tick list to the available space. The tick list is always
	/// built largest value first. While the major unit is automatic and the labels are too long,
	/// the step grows by one and the ticks are rebuilt. Finally the axis maximum, minimum and units
	/// are written back from the chosen ticks.
	/// </summary>
	internal static void LayoutRow(RenderContext context, ChartAxis axis, double maximum, double minimum, System.Collections.ArrayList ticks, ChartType chartType, System.Drawing.Rectangle bounds, bool horizontal, DataSeries series)
	{
		double originalMaximum = maximum;
		double originalMinimum = minimum;
		axis.GetContext();
		// An all-zero range would give no span to divide into ticks. Such an axis is given maximum
		// 10 and minimum 1, and the local maximum becomes 10 so the tick walk has a range to
		// cover.
		if (maximum == minimum && maximum == 0.0)
		{
			axis.SetMaximum(10.0);
			maximum = 10.0;
			originalMaximum = 10.0;
			axis.SetMinimum(1.0);
		}
		bool autoMaximum = axis.IsAutoMaximum();
		bool autoMinimum = axis.IsAutoMinimum();
		double step = 0.0;
		int mode = 1;
		bool percentStacked = series.IsPercentStacked();
		// For percent-stacked series, a data maximum of exactly 100 is kept as the axis maximum. A
		// data minimum of 1 or more is pinned to 1.
		if (percentStacked)
		{
			if (maximum == 100.0 && axis.IsAutoMaximum())
			{
				axis.SetMaximum(100.0);
			}
			if (minimum >= 1.0 && axis.IsAutoMinimum())
			{
				axis.SetMinimum(1.0);
			}
		}
		double upper = 0.0;
		double lower = 0.0;
		ComputeBounds(ref upper, ref lower, ref minimum, ref maximum, ref step, ref mode, axis, horizontal);
		CollectSpacing(axis, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, autoMaximum, autoMinimum, percentStacked);
		int required = MeasureRowHeight(context, axis, horizontal, series, bounds);
		int available = 0;
		// With a manual layout the labels must fit the plot area. Otherwise they must fit the
		// passed bounds: width for a horizontal row, height for a vertical one.
		if (axis.GetContext().HasManualLayout())
		{
			available = (horizontal ? ((int)axis.GetContext().GetPlotArea().GetWidth()) : ((int)axis.GetContext().GetPlotArea().GetHeight()));
		}
		else
		{
			available = (horizontal ? bounds.Width : bounds.Height);
		}
		// Each pass widens the step by one unit, so there are fewer ticks. The loop stops at three
		// ticks, once the labels fit, or when no space is known (available is 0).
		while (axis.IsAutoMajorUnit() && ticks.Count > 3 && required > available && available != 0)
		{
			step++;
			CollectSpacing(axis, mode, step, lower, upper, ticks, originalMaximum, originalMinimum, autoMaximum, autoMinimum, percentStacked);
			required = MeasureRowHeight(context, axis, horizontal, series, bounds);
		}
		// Fewer than two ticks give no range, so the axis keeps its current settings.
		if (ticks.Count < 2)
		{
			return;
		}
		// ticks[0] is the largest value and the last entry is the smallest, because CollectSpacing
		// stores them in descending order.
		axis.SetMaximum(axis.ToDisplayValue((double)ticks[0]));
		axis.SetMinimum(axis.ToDisplayValue((double)ticks[ticks.Count - 1]));
		if (axis.IsAutoMajorUnit())
		{
			axis.SetMajorUnit(axis.ToDisplayValue(step));
		}
		if (axis.IsAutoMinorUnit())
		{
			axis.SetMinorUnit(axis.GetMajorUnit());
		}
	}

	/// <summary>
	/// Chooses the tick step, the tick range (lower to upper) and how CollectSpacing walks it. Mode
	/// 1 counts down from a fixed maximum; mode 2 counts up from a minimum. Any fixed maximum or
	/// minimum replaces the data value through the ref parameters.
	/// </summary>
	private static void ComputeBounds(ref double upper, ref double lower, ref double minimum, ref double maximum, ref double step, ref int mode, ChartAxis axis, bool horizontal)
	{
		step = 1.0;
		double low;
		double high;
		if (!axis.IsAutoMajorUnit())
		{
			step = axis.FromDisplayValue(axis.GetMajorUnit());
			// With a fixed major unit, the data range is cut to whole numbers and widened by one
			// step at the top. For example, 0.7..9.4 with step 2 gives 0..11.
			low = (int)minimum;
			high = (int)maximum + step;
		}
		else
		{
			// With an automatic major unit the bounds are rounded outward to whole numbers. For
			// example, if FloorToInt drops the fraction, -2.3..7.2 becomes -3..8.
			low = SignedCeiling(minimum);
			high = AbsoluteCeiling(maximum);
		}
		lower = low;
		upper = high;
		if (axis.IsAutoMaximum() && axis.IsAutoMinimum())
		{
			// When both ends are automatic and the data is not negative, the axis starts at zero.
			if (low >= 0.0 && high >= 0.0)
			{
				axis.SetMinimum(axis.ToDisplayValue(0.0));
				mode = 2;
				lower = 0.0;
			}
			else
			{
				axis.SetMinimum(axis.ToDisplayValue(low));
				mode = 2;
				lower = low;
			}
			return;
		}
		if (!axis.IsAutoMaximum() && axis.IsAutoMinimum())
		{
			mode = 1;
			upper = axis.FromDisplayValue(axis.GetMaximumValue());
			maximum = upper;
			return;
		}
		if (axis.IsAutoMaximum() && !axis.IsAutoMinimum())
		{
			mode = 2;
			lower = axis.FromDisplayValue(axis.GetMinimumValue());
			minimum = lower;
			return;
		}
		mode = 2;
		lower = axis.FromDisplayValue(axis.GetMinimumValue());
		upper = axis.FromDisplayValue(axis.GetMaximumValue());
		minimum = axis.FromDisplayValue(axis.GetMinimumValue());
		maximum = axis.FromDisplayValue(axis.GetMaximumValue());
	}

	/// <summary>
	/// Fills ticks in descending order, one step apart, so that together they span lower to upper.
	/// When a bound is fixed, any tick past it is clamped to the axis's scaled limit.
	/// </summary>
	private static void CollectSpacing(ChartAxis axis, int mode, double step, double lower, double upper, System.Collections.ArrayList ticks, double maximum, double minimum, bool autoMaximum, bool autoMinimum, bool percentStacked)
	{
		ticks.Clear();
		if (mode == 1)
		{
			double value = upper;
			// The walk goes one tick past lower, so the lowest tick reaches or passes the bottom
			// of the range.
			while (value >= lower || RenderDefaults.SubtractRounded(lower, value) < step)
			{
				if (!axis.IsAutoMinimum() && value < axis.GetScaledMinimum())
				{
					ticks.Add(axis.GetScaledMinimum());
				}
				else
				{
					ticks.Add(value);
				}
				value -= step;
			}
			return;
		}
		if (mode == 2)
		{
			double value = lower;
			// This condition reduces to value < upper + step. For example, lower 0, upper 5 and
			// step 2 give 0, 2, 4, 6, which the Reverse below turns into 6, 4, 2, 0.
			while (value <= upper || value < upper + step)
			{
				if (!axis.IsAutoMaximum() && value > axis.GetScaledMaximum())
				{
					ticks.Add(axis.GetScaledMaximum());
				}
				else
				{
					ticks.Add(value);
				}
				value += step;
			}
			ticks.Reverse();
			return;
		}
		// Any other mode builds zero and the positive ticks first, reversed to descending order.
		// The negative ticks are then appended below zero, so the whole list stays descending.
		double current = 0.0;
		while (current <= upper || RenderDefaults.SubtractRounded(current, upper) < step)
		{
			if (!axis.IsAutoMaximum() && current > axis.GetScaledMaximum())
			{
				ticks.Add(axis.GetScaledMaximum());
			}
			else
			{
				ticks.Add(current);
			}
			current += step;
		}
		ticks.Reverse();
		current = 0.0 - step;
		while (current >= lower || RenderDefaults.SubtractRounded(lower, current) < step)
		{
			if (!axis.IsAutoMinimum() && current < axis.GetScaledMinimum())
			{
				ticks.Add(axis.GetScaledMinimum());
			}
			else
			{
				ticks.Add(current);
			}
			current -= step;
		}
	}

	/// <summary>
	/// Rounds away from zero. For example, 2.1 gives 3 and -2.1 gives -3.
	/// </summary>
	private static int RoundUpToInt(double A_0)
	{
		if (A_0 >= 0.0)
		{
			return (int)System.Math.Ceiling(A_0);
		}
		return -(int)System.Math.Ceiling(0.0 - A_0);
	}

	/// <summary>
	/// Estimates how much length the tick labels need along the row. It returns 0 when the labels
	/// are hidden. A label takes the first data point's number format only when the axis text
	/// format says to use the source format.
	/// </summary>
	private static int MeasureRowHeight(RenderContext context, ChartAxis axis, bool horizontal, DataSeries series, System.Drawing.Rectangle bounds)
	{
		if (axis.GetTickLabelVisibility() == VisibilityState.None)
		{
			return 0;
		}
		LayoutContext layout = axis.GetContext();
		TextFormat textFormat = axis.GetTextFormat();
		DataPoint point = series.GetPoints().GetItem(0);
		string format = point != null ? point.GetNumberFormat() : "";
		bool sourceLinked = point != null && point.IsSourceLinked();
		bool usePointFormat = false;
		if (textFormat.UsesSourceFormat() && point != null)
		{
			usePointFormat = true;
		}
		int total = 0;
		for (int index = 0; index < axis.TickValues.Count; index++)
		{
			double value = axis.ToDisplayValue((double)axis.TickValues[index]);
			if (series.IsPercentStacked())
			{
				// Percent-stacked ticks are shown as fractions of 100, and the point's number
				// format is dropped for them.
				value /= 100.0;
				format = "";
			}
			string text;
			if (!usePointFormat)
			{
				text = IndexMath.FormatTick(axis, value);
			}
			else
			{
				text = ValueFormatter.Format(layout.GetCulture(), value, format, sourceLinked);
			}
			System.Drawing.Size size = new System.Drawing.Size(bounds.Width, bounds.Height);
			System.Drawing.Size textSize = TextMeasurer2.Measure(axis.GetContext().GetGraphics(), text, textFormat.GetFont(), textFormat.GetRotation(), size, TextAlignment.Center, TextAlignment.Center);
			// The first and last labels count half their size, since they are centred on the ends
			// of the row. Each label then gives back 1 or 2 pixels. For example, three
			// 20-pixel-wide labels give 9 + 18 + 9 = 36.
			bool isEdge = index == 0 || index == axis.TickValues.Count - 1;
			if (horizontal)
			{
				total += (isEdge ? (textSize.Width / 2) : textSize.Width);
			}
			else
			{
				total += (isEdge ? (textSize.Height / 2) : textSize.Height);
			}
			if (isEdge)
			{
				total--;
			}
			else
			{
				total -= 2;
			}
		}
		return (int)(total + 0.5);
	}

	private static double AbsoluteCeiling(double value)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = System.Math.Abs(value);
		if (!positive)
		{
			double floor = RenderDefaults.FloorToInt(value);
			return -floor;
		}
		double result = RenderDefaults.FloorToInt(value);
		if (result == value)
		{
			return result;
		}
		result++;
		return result;
	}

	private static double SignedCeiling(double value)
	{
		bool positive = true;
		if (value < 0.0)
		{
			positive = false;
		}
		value = System.Math.Abs(value);
		if (positive)
		{
			double floor = RenderDefaults.FloorToInt(value);
			return floor;
		}
		double result = RenderDefaults.FloorToInt(value);
		if (result == value)
		{
			return -result;
		}
		result++;
		return -result;
	}

	/// <summary>
	/// Returns false if any chart is a surface type. Otherwise it returns true when at least one
	/// chart is visible, and false when there are no charts.
	/// </summary>
	private static bool IsSequenceValid(LayoutContext layout)
	{
		for (int index = 0; index < layout.GetCharts().Count; index++)
		{
			ChartContext chart = layout.GetCharts().GetItem(index);
			if (chart.GetChartType() == ChartType.Surface3D || chart.GetChartType() == ChartType.SurfaceContour || chart.GetChartType() == ChartType.SurfaceWireframe3D)
			{
				return false;
			}
		}
		for (int index = 0; index < layout.GetCharts().Count; index++)
		{
			ChartContext chart = layout.GetCharts().GetItem(index);
			if (chart.IsVisible())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Copies the axis scale settings from source to target, but does nothing if the target is
	/// locked. An explicit unit, crossing or limit is copied only when the source is not automatic
	/// for it. Otherwise the target keeps its own stored value.
	/// </summary>
	private static void CopyCellState(CellWriter3 target, CellWriter3 source)
	{
		if (target.IsLocked())
		{
			return;
		}
		target.SetDirection(source.GetDirection());
		target.SetPosition(source.GetPosition());
		target.SetAutoCrossing(source.IsAutoCrossing());
		if (!source.IsAutoCrossing())
		{
			target.SetCrossingValue(source.GetCrossingValue());
		}
		target.SetScaleType(source.GetScaleType());
		target.SetDisplayUnit(source.GetDisplayUnit());
		target.SetLabelSpacing(source.GetLabelSpacing());
		target.SetAutoMajorUnit(source.IsAutoMajorUnit());
		if (!source.IsAutoMajorUnit())
		{
			target.SetMajorUnit(source.GetMajorUnit());
		}
		target.SetAutoMinorUnit(source.IsAutoMinorUnit());
		if (!source.IsAutoMinorUnit())
		{
			target.SetMinorUnit(source.GetMinorUnit());
		}
		target.SetAutoMaximum(source.IsAutoMaximum());
		if (!source.IsAutoMaximum())
		{
			target.SetMaximum(source.GetMaximumValue());
		}
		target.SetAutoMinimum(source.IsAutoMinimum());
		if (!source.IsAutoMinimum())
		{
			target.SetMinimum(source.GetMinimumValue());
		}
	}
}
