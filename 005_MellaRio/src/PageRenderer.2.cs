/*
 * Copies measured chart layout and formatting back onto a sheet's chart model: the plot, chart and
 * title bounds, axis tick and crossing settings, legend placement, and per-series and per-point
 * fill, line and marker values. Render picks one of two layout paths from a settings option, and
 * RenderDocument picks the preview or the static path from the render mode. Each path asks a
 * DrawSession for one measured result and returns early if it is null. A finally block releases
 * the graphics object the result holds, and the using block then disposes the session. Positions
 * are stored in relative units, where the scale's full width or height maps to 4000.
 */
using System;
using System.Drawing;

internal partial class PageRenderer
{
	internal void Render(SheetContext context, bool flag)
	{
		// The options flag chooses the source of the measured layout: TextMetrics when set,
		// ChartData2 otherwise. Both paths write the same context targets.
		if (context.GetSettings().GetOptions().UseTextMetrics())
		{
			LayoutTextMetrics(context, flag);
		}
		else
		{
			LayoutChartData(context, flag);
		}
	}

	private void LayoutChartData(SheetContext context, bool flag)
	{
		// The session is disposed at the end of the using block. The finally block inside it runs
		// first, so the result's graphics are released before the session goes away.
		using (DrawSession session = new DrawSession(null))
		{
			ChartData2 data = null;
			try
			{
				data = session.NextChartData(context);
				// A null result means there is nothing to lay out, so the context is left
				// unchanged. The finally block still runs but skips the release.
				if (data == null)
				{
					return;
				}
				Rectangle rectangle = data.GetPlotBounds();
				Rectangle rectangle2 = data.GetPlotShape().GetScaledArea();
				// With inner layout, the plot area's outer bounds equal the inner scaled shape.
				// Otherwise they come from the overall plot bounds. In both cases the inner bounds
				// are always the scaled shape.
				if (data.UsesInnerLayout())
				{
					context.GetPlotArea().SetBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
				}
				else
				{
					context.GetPlotArea().SetBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				}
				context.GetPlotArea().SetInnerBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
				Rectangle rectangle3 = data.GetChartFrame().GetFrameShape().GetScaledArea();
				Canvas chartArea = context.GetChartArea();
				chartArea.SetBounds(rectangle3.X, rectangle3.Y, rectangle3.Width, rectangle3.Height);
				// Tick styles from the scales are applied first. The BoxValue and format calls
				// that follow then refine those axes, and the BoxValue overload only writes fields
				// the axis still marks as automatic.
				ApplyChartScales(context, data);
				Apply(context.GetSecondaryCategoryAxis(), (BoxValue)data.GetSecondaryCategoryScale());
				ApplyAxisFormat(context.GetCategoryAxis(), data.GetCategoryScale(), data.IsRotated());
				Apply(context.GetSecondaryValueAxis(), (BoxValue)data.GetSecondaryValueScale());
				ApplyAxisFormat(context.GetValueAxis(), data.GetValueScale(), data.IsRotated());
				CellContent title = context.GetTitle();
				if (title != null)
				{
					// Measured title text replaces the model's text only when the title has its
					// own layout and the measured text is not empty. The bounds step then runs
					// only if the title ends up with non-empty text.
					if (title.HasLayout() && data.GetTitle().GetText() != "")
					{
						title.SetText(data.GetTitle().GetText());
					}
					if (title.GetText() != null && title.GetText() != "")
					{
						// The relative bounds use the scaled default area, while the absolute
						// bounds and the X/Y position use the scaled actual area.
						Rectangle rectangle4 = data.GetTitleFrame().GetShape().GetScaledDefaultArea();
						title.SetRelativeBounds(rectangle4.X, rectangle4.Y, rectangle4.Width, rectangle4.Height);
						Rectangle rectangle5 = data.GetTitleFrame().GetShape().GetScaledArea();
						title.SetBounds(rectangle5.X, rectangle5.Y, rectangle5.Width, rectangle5.Height);
						title.SetX(rectangle5.X);
						title.SetY(rectangle5.Y);
					}
				}
				ApplySeriesData(context.GetSeriesList(), data.GetSeries());
			}
			finally
			{
				if (data != null)
				{
					if (data.GetGraphics() != null)
					{
						data.GetGraphics().Release();
					}
				}
			}
		}
	}

	private void ApplyChartScales(SheetContext context, ChartData2 data)
	{
		Apply(context.GetCategoryAxis(), data.GetCategoryAxisScale());
		Apply(context.GetValueAxis(), data.GetValueAxisScale());
		Apply(context.GetSecondaryCategoryAxis(), data.GetSecondaryCategoryScale());
		Apply(context.GetSecondaryValueAxis(), data.GetSecondaryValueScale());
	}

	/// <summary>
	/// Always sets the major tick mark from the scale's tick style. For an axis with a non-empty
	/// title, it also copies the title text and both sets of title bounds.
	/// </summary>
	private void Apply(Cell axis, AxisScale scale)
	{
		axis.SetMajorTickMark(UnitConverter.Convert(scale.GetTickStyle()));
		CellContent title = axis.GetTitle();
		if (title == null)
		{
			return;
		}
		if (title.HasLayout() && scale.GetTitle().GetText() != "")
		{
			title.SetText(scale.GetTitle().GetText());
		}
		if (title.GetText() != null && title.GetText() != "")
		{
			// The default area is mapped to relative units with integer arithmetic, so results
			// truncate. For example, X = 150 on a width of 600 gives 150*4000/600 = 1000, and X =
			// 100 gives 666. A zero width or height throws DivideByZeroException here.
			Rectangle rectangle = scale.GetTitleFrame().GetShape().DefaultArea;
			rectangle.X = rectangle.X * 4000 / scale.GetScale().GetWidth();
			rectangle.Y = rectangle.Y * 4000 / scale.GetScale().GetHeight();
			rectangle.Width = rectangle.Width * 4000 / scale.GetScale().GetWidth();
			rectangle.Height = rectangle.Height * 4000 / scale.GetScale().GetHeight();
			title.SetRelativeBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			Rectangle rectangle2 = scale.GetTitleFrame().GetShape().GetScaledArea();
			title.SetBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
			title.SetX(rectangle2.X);
			title.SetY(rectangle2.Y);
		}
	}

	private void LayoutTextMetrics(SheetContext context, bool flag)
	{
		using (DrawSession session = new DrawSession(null))
		{
			TextMetrics metrics = null;
			try
			{
				metrics = session.NextTextMetrics(context);
				if (metrics == null)
				{
					return;
				}
				Rectangle rectangle = metrics.GetPlotBounds();
				Rectangle rectangle2 = metrics.GetPlotFormat().GetBounds();
				// This path keys the plot-area outer bounds on HasLegend: with a legend the plot
				// format bounds are used, without one the overall plot bounds are used.
				if (metrics.HasLegend())
				{
					context.GetPlotArea().SetBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
				}
				else
				{
					context.GetPlotArea().SetBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				}
				context.GetPlotArea().SetInnerBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
				Rectangle rectangle3 = metrics.GetChartFrame().GetFormat().GetBounds();
				Canvas chartArea = context.GetChartArea();
				chartArea.SetBounds(rectangle3.X, rectangle3.Y, rectangle3.Width, rectangle3.Height);
				Apply(context.GetSecondaryCategoryAxis(), (BoxValue)metrics.GetSecondaryCategoryRange());
				ApplyAxisFormat(context.GetCategoryAxis(), metrics.GetCategoryOptions(), metrics.IsRotated());
				Apply(context.GetSecondaryValueAxis(), (BoxValue)metrics.GetSecondaryValueRange());
				ApplyAxisFormat(context.GetValueAxis(), metrics.GetValueOptions(), metrics.IsRotated());
				ApplyLegendLayout(context, metrics);
				CellContent title = context.GetTitle();
				if (title != null)
				{
					if (title.HasLayout() && metrics.GetTitle().GetText() != "")
					{
						title.SetText(metrics.GetTitle().GetText());
					}
					if (title.GetText() != null && title.GetText() != "")
					{
						// Relative bounds are taken from the raw format bounds as they stand, with
						// no 4000-unit conversion, unlike the axis titles below.
						Rectangle rectangle4 = metrics.GetTitleFrame().GetFormat().GetRawBounds();
						title.SetRelativeBounds(rectangle4.X, rectangle4.Y, rectangle4.Width, rectangle4.Height);
						Rectangle rectangle5 = metrics.GetTitleFrame().GetFormat().GetBounds();
						title.SetBounds(rectangle5.X, rectangle5.Y, rectangle5.Width, rectangle5.Height);
					}
				}
				// Axis titles are placed only after the legend and chart title have been laid out.
				// ApplyFormats then copies colours and widths last, after every bound has been
				// set.
				ApplyAxisTitle(context.GetCategoryAxis(), metrics.GetCategoryRange());
				ApplyAxisTitle(context.GetValueAxis(), metrics.GetValueRange());
				ApplyAxisTitle(context.GetSecondaryCategoryAxis(), metrics.GetSecondaryCategoryRange());
				ApplyAxisTitle(context.GetSecondaryValueAxis(), metrics.GetSecondaryValueRange());
				ApplyFormats(context, metrics);
			}
			finally
			{
				if (metrics != null)
				{
					if (metrics.GetGraphics() != null)
					{
						metrics.GetGraphics().Release();
					}
				}
			}
		}
	}

	/// <summary>
	/// Follows the same text-then-bounds rules as the chart title. The raw title area is scaled to
	/// 4000 units by integer division, so values truncate and a zero scale dimension throws.
	/// </summary>
	private void ApplyAxisTitle(Cell axis, AxisRange range)
	{
		CellContent title = axis.GetTitle();
		if (title == null)
		{
			return;
		}
		if (title.HasLayout() && range.GetTitle().GetText() != "")
		{
			title.SetText(range.GetTitle().GetText());
		}
		if (title.GetText() != null && title.GetText() != "")
		{
			Rectangle rectangle = range.GetTitleFrame().GetFormat().RawArea;
			rectangle.X = rectangle.X * 4000 / range.GetScale().GetWidth();
			rectangle.Y = rectangle.Y * 4000 / range.GetScale().GetHeight();
			rectangle.Width = rectangle.Width * 4000 / range.GetScale().GetWidth();
			rectangle.Height = rectangle.Height * 4000 / range.GetScale().GetHeight();
			title.SetRelativeBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
			Rectangle rectangle2 = range.GetTitleFrame().GetFormat().GetBounds();
			title.SetBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
		}
	}

	/// <summary>
	/// Reversal is copied only for category axes or a Reverse direction, and only if the axis
	/// allows it. The direct tick, label-position and crossing values are written every time.
	/// </summary>
	private void ApplyAxisFormat(Cell axis, BoxValue options, bool rotated)
	{
		if (axis.GetAxisType() == AxisType.Category || options.GetDirection() == Direction.Reverse)
		{
			if (axis.CanReverse())
			{
				axis.SetReversed(options.GetReversed());
			}
		}
		axis.SetMajorTickMark(options.GetMajorTickMark());
		if (options.GetDirection() != Direction.Default)
		{
			axis.SetMinorTickMark(options.GetMinorTickMark());
			axis.SetMinorTickMark(ToKind(options.GetMajorTickKind()));
			axis.SetCrossesAt(ToKind(options.GetMinorTickKind()));
		}
		else
		{
			axis.SetMinorTickMark(options.GetMinorTickMark());
		}
		axis.SetTickLabelPosition(options.GetTickLabelPosition());
		axis.SetCrossesAt(options.GetCrossesAt());
		if (options.GetDirection() != Direction.Default)
		{
			axis.SetMajorTickMark(ToKind(options.GetLabelKind()));
		}
	}

	/// <summary>
	/// Visibility is always overwritten. The other four settings are written only while the axis
	/// still reports them as automatic, so values the model fixed explicitly are kept.
	/// </summary>
	private void Apply(Cell axis, BoxValue options)
	{
		axis.SetVisible(options.IsVisible());
		if (axis.IsMajorTickMarkAuto())
		{
			axis.SetMajorTickMark(options.GetMajorTickMark());
		}
		if (axis.IsMinorTickMarkAuto())
		{
			axis.SetMinorTickMark(options.GetMinorTickMark());
		}
		if (axis.IsTickLabelPositionAuto())
		{
			axis.SetTickLabelPosition(options.GetTickLabelPosition());
		}
		if (axis.IsCrossesAtAuto())
		{
			axis.SetCrossesAt(options.GetCrossesAt());
		}
	}

	/// <summary>
	/// Tries the common case first, where the row at position index carries that index. If not, it
	/// falls back to a range search across the whole sheet. An index at or past Count returns null
	/// at once.
	/// </summary>
	private CellFormat4 FindRow(ChartSheet sheet, int index)
	{
		if (index >= sheet.Count)
		{
			return null;
		}
		CellFormat4 row = sheet.GetRow(index);
		if (row.GetIndex() == index)
		{
			return row;
		}
		return FindRowInRange(sheet, index, 0, sheet.Count - 1);
	}

	/// <summary>
	/// This is a recursive bisection over positions low..high. It gives correct results only when
	/// rows are in ascending GetRowIndex order. Each call checks both ends and the middle, then
	/// searches strictly inside the half that can hold the index. For example, with low 0 and high
	/// 5, middle is 2. An index above row 2's index recurses on 3..4, and a two-wide range is
	/// settled directly by the case 1 branch.
	/// </summary>
	private CellFormat4 FindRowInRange(ChartSheet sheet, int index, int low, int high)
	{
		switch (high - low)
		{
		case 0:
		{
			CellFormat4 row = sheet.GetRow(low);
			if (index != row.GetRowIndex())
			{
				return null;
			}
			return row;
		}
		case 1:
		{
			CellFormat4 first = sheet.GetRow(low);
			CellFormat4 second = sheet.GetRow(high);
			if (index == first.GetRowIndex())
			{
				return first;
			}
			if (index != second.GetRowIndex())
			{
				return null;
			}
			return second;
		}
		}
		CellFormat4 lowRow = sheet.GetRow(low);
		CellFormat4 highRow = sheet.GetRow(high);
		// An index above the high row's index, or below the low row's, cannot lie in the range, so
		// null is returned without visiting the middle.
		if (index > highRow.GetRowIndex())
		{
			return null;
		}
		if (index == highRow.GetRowIndex())
		{
			return highRow;
		}
		if (index <= lowRow.GetRowIndex())
		{
			if (index != lowRow.GetRowIndex())
			{
				return null;
			}
			return lowRow;
		}
		int middle = (high + low) / 2;
		CellFormat4 middleRow = sheet.GetRow(middle);
		if (index <= middleRow.GetRowIndex())
		{
			if (index == middleRow.GetRowIndex())
			{
				return middleRow;
			}
			// When middle is next to low, no positions are left between them, so the search ends
			// with null.
			if (middle - low != 1)
			{
				return FindRowInRange(sheet, index, low + 1, middle - 1);
			}
			return null;
		}
		if (high - middle != 1)
		{
			return FindRowInRange(sheet, index, middle + 1, high - 1);
		}
		return null;
	}

	/// <summary>
	/// Unlike the integer conversions, this one rounds to the nearest unit by adding 0.5 before
	/// truncating, for non-negative values. For example, X = 100 on a width of 600 gives 666.67 +
	/// 0.5, which becomes 667.
	/// </summary>
	private Rectangle ToRelative(Rectangle area, ScaleInfo scale)
	{
		Rectangle result = Rectangle.Empty;
		result.X = (int)(area.X * 4000f / scale.GetWidth() + 0.5);
		result.Y = (int)(area.Y * 4000f / scale.GetHeight() + 0.5);
		result.Width = (int)(area.Width * 4000f / scale.GetWidth() + 0.5);
		result.Height = (int)(area.Height * 4000f / scale.GetHeight() + 0.5);
		return result;
	}

	/// <summary>
	/// Only runs when the metrics report a legend, so a chart without one keeps its legend fields
	/// unchanged.
	/// </summary>
	private void ApplyLegendLayout(SheetContext context, TextMetrics metrics)
	{
		if (metrics.HasLegend())
		{
			ExtensionNode legend = context.GetLegend();
			FontMetrics legendMetrics = metrics.GetLegendMetrics();
			legend.SetX((int)(legendMetrics.GetX() * 4000f / metrics.GetWidth() + 0.5));
			// The measured legend is given by its vertical centre, so half the height is
			// subtracted to get the top edge. For example, a centre of 300 and a height of 100
			// give a top of 250. On a height of 1000, that becomes 250*4000/1000 + 0.5, which is
			// 1000.
			legend.SetY((int)((legendMetrics.GetCenterY() - legendMetrics.GetHeight() / 2f) * 4000f / metrics.GetHeight() + 0.5));
			legend.SetWidth((int)(legendMetrics.GetWidth() * 4000f / metrics.GetWidth() + 0.5));
			legend.SetHeight((int)(legendMetrics.GetHeight() * 4000f / metrics.GetHeight() + 0.5));
			legend.SetEntryWidth((int)(legendMetrics.GetEntryWidth() * 4000f / metrics.GetWidth() + 0.5));
		}
	}

	/// <summary>
	/// Only Inside and Outside have a matching kind. Every other value maps to None.
	/// </summary>
	private KindResult ToKind(Affine2D value)
	{
		switch (value)
		{
		case Affine2D.Inside:
			return KindResult.Inside;
		case Affine2D.Outside:
			return KindResult.Outside;
		default:
			return KindResult.None;
		}
	}

	internal void RenderDocument(SheetContext context)
	{
		if (context.GetRenderMode() == RenderMode.Flash)
		{
			RenderPreview(context);
			return;
		}
		RenderStatic(context);
	}

	/// <summary>
	/// MeasureOnly is set on the session, and only formatting plus the title-deleted adjustment are
	/// applied here, not the full bounds layout.
	/// </summary>
	private void RenderPreview(SheetContext context)
	{
		using (DrawSession session = new DrawSession(null)
		{
			MeasureOnly = true
		})
		{
			TextMetrics metrics = null;
			try
			{
				metrics = session.NextTextMetrics(context);
				// Called before the null check because ApplyFormats returns straight away on null
				// metrics itself.
				ApplyFormats(context, metrics);
				if (metrics == null)
				{
					return;
				}
				// A deleted title on a plot with a non-automatic format clears the title text and
				// zeroes its bounds. The plot's outer and inner bounds are then reset from the
				// metrics, so the plot can take the space the title used.
				if (!metrics.GetPlotFormat().IsAutomatic() && metrics.IsTitleDeleted())
				{
					context.GetTitleArea().SetText("");
					context.GetTitleArea().SetBounds(0, 0, 0, 0);
					Rectangle rectangle = metrics.GetPlotBounds();
					context.GetPlotArea().SetBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
					rectangle = metrics.GetPlotFormat().GetBounds();
					context.GetPlotArea().SetInnerBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				}
			}
			finally
			{
				if (metrics != null)
				{
					if (metrics.GetGraphics() != null)
					{
						metrics.GetGraphics().Release();
					}
				}
			}
		}
	}

	private void ApplyFormats(SheetContext context, TextMetrics metrics)
	{
		if (metrics == null)
		{
			return;
		}
		// Only for chart types that ChartTypeRules marks as special, the automatic plot fill is
		// cleared and the legend and data table formats are copied further down.
		bool flag = ChartTypeRules.IsSpecialType(context.GetChartType());
		Apply((CellTarget)context.GetWalls(), metrics.GetWallsFormat(), context);
		Apply((CellTarget)context.GetPlotArea(), metrics.GetPlotFormat(), context);
		Apply((CellTarget)context.GetChartArea(), metrics.GetChartFrame().GetFormat(), context);
		if (context.GetTitle() != null)
		{
			Apply((CellTarget)context.GetTitleArea(), metrics.GetTitleFrame().GetFormat(), context);
		}
		Apply(context.GetCategoryAxis(), metrics.GetCategoryRange());
		Apply(context.GetValueAxis(), metrics.GetValueRange());
		Apply(context.GetSecondaryCategoryAxis(), metrics.GetSecondaryCategoryRange());
		Apply(context.GetSecondaryValueAxis(), metrics.GetSecondaryValueRange());
		ApplySeriesFormats(context.GetSeriesList(), metrics.GetSheet(), metrics);
		if (flag)
		{
			if (context.GetPlotArea().GetFill().GetFillType() == FillType.Automatic)
			{
				context.GetPlotArea().GetFill().SetFillType(FillType.None);
			}
			Apply((CellReference)context.GetLegend(), metrics.GetLegendFormat().GetFill());
			Apply(context.GetLegend().GetLine(), metrics.GetLegendFormat().GetLine(), context);
			Apply((CellReference)context.GetDataTable(), metrics.GetDataTableFormat().GetFill());
			Apply(context.GetDataTable().GetLine(), metrics.GetDataTableFormat().GetLine(), context);
		}
	}

	private void Apply(CellTarget target, FormatSpec format, SheetContext context)
	{
		Apply(target.GetFill(), format.GetFill());
		Apply(target.GetLine(), format.GetLine(), context);
	}

	/// <summary>
	/// Only an automatic fill is touched, so explicit fills set in the model are kept. Gradient,
	/// texture, pattern, picture and background codes carry no single colour, so the colour spec's
	/// border style is set to None and no colour is copied. A plain colour is copied when it is
	/// set, and an empty one also sets the spec's border style to None.
	/// </summary>
	private void Apply(CellReference fill, ColorSpec color)
	{
		if (fill.GetFillType() != FillType.Automatic)
		{
			return;
		}
		switch (color.GetColorCode())
		{
		case ColorCode.Gradient:
		case ColorCode.Texture:
		case ColorCode.Pattern:
		case ColorCode.Picture:
		case ColorCode.Background:
			color.SetBorderStyle(BorderStyle3.None);
			return;
		}
		Color value = color.GetColor();
		if (!value.IsEmpty)
		{
			fill.SetColor(color.GetColor());
		}
		else
		{
			color.SetBorderStyle(BorderStyle3.None);
		}
	}

	/// <summary>
	/// Only an automatic line is changed. An empty measured colour turns the line off by setting
	/// its kind to None.
	/// </summary>
	private void Apply(CellValue5 line, FontSpec2 font, SheetContext context)
	{
		if (line.GetKind() != ReferenceKind.Automatic)
		{
			return;
		}
		Color color = font.GetColor();
		if (color.IsEmpty)
		{
			line.SetKind(ReferenceKind.None);
			return;
		}
		line.SetColor(font.GetColor());
		if (!line.HasFixedWidth() && font.GetWidth().GetValue() != 0.0)
		{
			// The measured width is in device pixels, and multiplying by 72/dpi converts it to
			// points. For example, 2 px at 96 dpi gives 1.5. A zero width is skipped, and so is a
			// line with a fixed width.
			line.SetWidth(font.GetWidth().GetValue() * 72.0 / context.GetSettings().GetDpi());
		}
	}

	/// <summary>
	/// The marker style is converted only while the marker is automatic. Fill and line are always
	/// passed on, and each of those calls has its own automatic check.
	/// </summary>
	private void Apply(CellRecord4 marker, RunSpec2 run)
	{
		if (marker.GetMarkerKind() == MarkerKind.Automatic)
		{
			marker.SetStyle(UnitConverter.Convert(run.GetStyle()));
		}
		Apply(marker.GetFill(), run.GetFill());
		Apply(marker.GetLine(), run.GetLine(), marker.GetContext());
	}

	/// <summary>
	/// Hidden axis ranges are skipped completely. For shown ones, any title or axis-line fill still
	/// Automatic after the copy is set to None, so these elements have no automatic fill left.
	/// </summary>
	private void Apply(Cell axis, AxisRange range)
	{
		if (!range.IsVisible())
		{
			return;
		}
		if (axis.GetTitle() != null)
		{
			Apply((CellTarget)axis.GetTitleArea(), range.GetTitleFrame().GetFormat(), axis.GetContext());
			if (axis.GetTitleArea().GetFill().GetFillType() == FillType.Automatic)
			{
				axis.GetTitleArea().GetFill().SetFillType(FillType.None);
			}
		}
		if (axis.GetTickLabels() != null)
		{
			Apply((CellTarget)axis.GetAxisLine(), range.GetLineFrame().GetFormat(), axis.GetContext());
			if (axis.GetAxisLine().GetFill().GetFillType() == FillType.Automatic)
			{
				axis.GetAxisLine().GetFill().SetFillType(FillType.None);
			}
		}
		Apply(axis.GetMajorGridlines(), range.GetMajorGridlines(), axis.GetContext());
		Apply(axis.GetMinorGridlines(), range.GetMinorGridlines(), axis.GetContext());
		Apply(axis.GetDropLines(), range.GetMinorGridlines(), axis.GetContext());
	}

	/// <summary>
	/// Each model series is matched to a measured row by the series index. Series with no row are
	/// skipped and keep their current formats.
	/// </summary>
	private void ApplySeriesFormats(ExpressionList seriesList, ChartSheet sheet, TextMetrics metrics)
	{
		for (int i = 0; i < seriesList.Count; i++)
		{
			CellContainer series = seriesList.GetItem(i);
			CellFormat4 row = FindRow(sheet, series.GetIndex());
			if (row == null)
			{
				continue;
			}
			series.SetName(row.GetName());
			// Series-level fill, line and marker are copied only for non-line chart kinds. Line
			// kinds instead get formats on every point, through the condition further down.
			if (!ChartTypeRules.IsLineType(series.GetChartKind()))
			{
				Apply(series.GetFill(), row.GetFill());
				Apply(series.GetLine(), row.GetLine(), seriesList.GetContext());
				Apply(series.GetMarker(), row.GetMarker());
			}
			for (int j = 0; j < row.GetPoints().Count; j++)
			{
				CellStyle style = row.GetPointStyles().GetItem(j);
				FormulaCell point = series.GetPoints().GetItem(j);
				if (point == null || style == null)
				{
					continue;
				}
				point.SetSize(style.GetSize());
				point.SetLocation(style.GetLocation());
				RectangleF rectangleF = style.GetArea();
				// The point area is scaled to 4000 units and then cast, which truncates. For
				// example, X = 150 on a row width of 600 gives 1000.0, which becomes 1000. These
				// values replace the size and location copied just above.
				float x = rectangleF.X * 4000f / row.GetScale().GetWidth();
				RectangleF rectangleF2 = style.GetArea();
				float y = rectangleF2.Y * 4000f / row.GetScale().GetHeight();
				RectangleF rectangleF3 = style.GetArea();
				float width = rectangleF3.Width * 4000f / row.GetScale().GetWidth();
				RectangleF rectangleF4 = style.GetArea();
				float height = rectangleF4.Height * 4000f / row.GetScale().GetHeight();
				point.SetLocation((int)x, (int)y);
				point.SetSize((int)width, (int)height);
				// Point formats are copied when the point already has its own line, marker or fill
				// format, or when the series is a line type.
				if (point.GetLineFormat() != null || point.GetMarkerFormat() != null || point.GetFillFormat() != null || ChartTypeRules.IsLineType(series.GetChartKind()))
				{
					Apply(point.GetFill(), style.GetFill());
					Apply(point.GetLine(), style.GetLine(), seriesList.GetContext());
					Apply(point.GetMarker(), style.GetMarker());
				}
				if (style.GetFrame().HasLayout())
				{
					Rectangle rectangle = style.GetFrame().GetFormat().RawArea;
					if (style.GetFrame().IsExpanded())
					{
						// The raw label frame is padded by BorderWidth on the top and bottom every
						// time, and on the left and right only when the frame is expanded. It is
						// then rounded to relative units for the relative bounds, while the
						// absolute bounds use the unpadded area.
						rectangle.X -= TextFormatter2.BorderWidth;
						rectangle.Width += 2 * TextFormatter2.BorderWidth;
					}
					rectangle.Y -= TextFormatter2.BorderWidth;
					rectangle.Height += 2 * TextFormatter2.BorderWidth;
					Rectangle rectangle2 = ToRelative(rectangle, metrics);
					point.GetLabel().SetRelativeBounds(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
					Rectangle rectangle3 = style.GetFrame().GetFormat().Area;
					Rectangle rectangle4 = ToRelative(rectangle3, metrics);
					point.GetLabel().SetBounds(rectangle4.X, rectangle4.Y, rectangle4.Width, rectangle4.Height);
				}
			}
			// Labels and measured label views are paired by position k. Only the label's line is
			// formatted, and only when a view exists at that position.
			for (int k = 0; k < series.GetLabels().Count; k++)
			{
				CellRecord label = series.GetLabels().GetItem(k);
				ItemView view = row.GetLabelViews().GetItem(k);
				if (view != null)
				{
					Apply((CellValue5)label, view.GetLine(), seriesList.GetContext());
				}
			}
		}
	}

	private void RenderStatic(SheetContext context)
	{
	}

	private void Apply(CellTarget target, TextShape2 shape, SheetContext context)
	{
		Apply(target.GetFill(), shape.GetFrame());
		Apply(target.GetLine(), shape.GetShadow(), context);
	}

	/// <summary>
	/// Same automatic-only rule as the ColorSpec overload, but with no special colour codes: a set
	/// colour is copied, and an empty one sets the spec's border style to None.
	/// </summary>
	private void Apply(CellReference fill, FillSpec spec)
	{
		if (fill.GetFillType() != FillType.Automatic)
		{
			return;
		}
		Color color = spec.GetColor();
		if (!color.IsEmpty)
		{
			fill.SetColor(spec.GetColor());
		}
		else
		{
			spec.SetBorderStyle(BorderStyle3.None);
		}
	}

	/// <summary>
	/// Mirrors the FontSpec2 line overload. Only automatic lines change, an empty colour turns the
	/// line off, and a non-zero width is converted from pixels to points unless the line's width is
	/// fixed.
	/// </summary>
	private void Apply(CellValue5 line, ShadowFormat shadow, SheetContext context)
	{
		if (line.GetKind() != ReferenceKind.Automatic)
		{
			return;
		}
		Color color = shadow.GetColor();
		if (color.IsEmpty)
		{
			line.SetKind(ReferenceKind.None);
			return;
		}
		line.SetColor(shadow.GetColor());
		if (!line.HasFixedWidth() && shadow.GetWidth().GetValue() != 0.0)
		{
			line.SetWidth(shadow.GetWidth().GetValue() * 72.0 / context.GetSettings().GetDpi());
		}
	}

	private void Apply(CellRecord4 marker, RunSpec run)
	{
		if (marker.GetMarkerKind() == MarkerKind.Automatic)
		{
			marker.SetStyle(UnitConverter.Convert(run.GetStyle()));
		}
		Apply(marker.GetFill(), run.GetFill());
		Apply(marker.GetLine(), run.GetLine(), marker.GetContext());
	}

	/// <summary>
	/// This is the ChartData2 counterpart of ApplySeriesFormats. Series-level fill, line and marker
	/// are always copied here, whatever the chart kind. Point formats are copied only for points
	/// that already carry one of their own.
	/// </summary>
	private void ApplySeriesData(ExpressionList seriesList, SeriesCollection seriesCollection)
	{
		for (int i = 0; i < seriesList.Count; i++)
		{
			CellContainer series = seriesList.GetItem(i);
			ChartSeries2 seriesData = FindSeries(seriesCollection, series.GetIndex());
			if (seriesData == null)
			{
				continue;
			}
			series.SetName(seriesData.GetName());
			Apply(series.GetFill(), seriesData.GetFill());
			Apply(series.GetLine(), seriesData.GetLine(), seriesList.GetContext());
			Apply(series.GetMarker(), seriesData.GetMarker());
			for (int j = 0; j < seriesData.GetPoints().Count; j++)
			{
				DataPoint dataPoint = seriesData.GetPoints().GetItem(j);
				FormulaCell point = series.GetPoints().GetItem(j);
				if (point == null || dataPoint == null)
				{
					continue;
				}
				point.SetSize(dataPoint.GetSize());
				point.SetLocation(dataPoint.GetLocation());
				RectangleF rectangleF = dataPoint.GetArea();
				// Point areas are scaled to 4000 units with truncation, in the same way as in
				// ApplySeriesFormats, using the series' own scale.
				float x = rectangleF.X * 4000f / seriesData.GetScale().GetWidth();
				RectangleF rectangleF2 = dataPoint.GetArea();
				float y = rectangleF2.Y * 4000f / seriesData.GetScale().GetHeight();
				RectangleF rectangleF3 = dataPoint.GetArea();
				float width = rectangleF3.Width * 4000f / seriesData.GetScale().GetWidth();
				RectangleF rectangleF4 = dataPoint.GetArea();
				float height = rectangleF4.Height * 4000f / seriesData.GetScale().GetHeight();
				point.SetLocation((int)x, (int)y);
				point.SetSize((int)width, (int)height);
				if (point.GetLineFormat() != null || point.GetMarkerFormat() != null || point.GetFillFormat() != null)
				{
					Apply(point.GetFill(), dataPoint.GetFill());
					Apply(point.GetLine(), dataPoint.GetLine(), seriesList.GetContext());
					Apply(point.GetMarker(), dataPoint.GetMarker());
				}
			}
		}
	}

	/// <summary>
	/// Tries the series at position index first, then falls back to a range search over all series.
	/// An index at or past Count returns null.
	/// </summary>
	private ChartSeries2 FindSeries(SeriesCollection seriesCollection, int index)
	{
		if (index >= seriesCollection.Count)
		{
			return null;
		}
		ChartSeries2 series = seriesCollection.GetSeries(index);
		if (series.GetIndex() == index)
		{
			return series;
		}
		return FindSeriesInRange(seriesCollection, index, 0, seriesCollection.Count - 1);
	}

	/// <summary>
	/// Works the same way as FindRowInRange: a recursive bisection that checks both ends and the
	/// middle. It relies on the series being in ascending GetRowIndex order, and it ends with null
	/// once no positions are left between the checked ones.
	/// </summary>
	private ChartSeries2 FindSeriesInRange(SeriesCollection seriesCollection, int index, int low, int high)
	{
		switch (high - low)
		{
		case 0:
		{
			ChartSeries2 series = seriesCollection.GetSeries(low);
			if (index != series.GetRowIndex())
			{
				return null;
			}
			return series;
		}
		case 1:
		{
			ChartSeries2 first = seriesCollection.GetSeries(low);
			ChartSeries2 second = seriesCollection.GetSeries(high);
			if (index == first.GetRowIndex())
			{
				return first;
			}
			if (index != second.GetRowIndex())
			{
				return null;
			}
			return second;
		}
		}
		ChartSeries2 lowSeries = seriesCollection.GetSeries(low);
		ChartSeries2 highSeries = seriesCollection.GetSeries(high);
		if (index > highSeries.GetRowIndex())
		{
			return null;
		}
		if (index == highSeries.GetRowIndex())
		{
			return highSeries;
		}
		if (index <= lowSeries.GetRowIndex())
		{
			if (index != lowSeries.GetRowIndex())
			{
				return null;
			}
			return lowSeries;
		}
		int middle = (high + low) / 2;
		ChartSeries2 middleSeries = seriesCollection.GetSeries(middle);
		if (index <= middleSeries.GetRowIndex())
		{
			if (index == middleSeries.GetRowIndex())
			{
				return middleSeries;
			}
			if (middle - low != 1)
			{
				return FindSeriesInRange(seriesCollection, index, low + 1, middle - 1);
			}
			return null;
		}
		if (high - middle != 1)
		{
			return FindSeriesInRange(seriesCollection, index, middle + 1, high - 1);
		}
		return null;
	}
}
