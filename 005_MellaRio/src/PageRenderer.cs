/*
 * Copies the results of a chart layout pass back onto the sheet's chart records. A CellStyleWriter
 * builds either a ChartModel (WriteItems) or a ChartArea (WriteSettings) from the sheet. Its
 * bounds, axis scales, titles, legend, fills, borders and per-point geometry are then written to
 * the sheet's layout, borders, header, tags and cell records. Render(sheet, update) picks the path
 * from the workbook's UseChartArea option, and Render(sheet) runs only for sheets whose
 * HyperlinkHandlerValue is BofType.Chart. Renderer pixels become a scale where the full pixel
 * width or height maps to 4000, and line widths become points through the workbook DPI.
 */
using System;
using System.Drawing;

internal partial class PageRenderer
{
	/// <summary>
	/// Both branches copy the same kinds of results back to the sheet but read them from different
	/// chart object models, chosen by the workbook option.
	/// </summary>
	internal void Render(SheetRenderer2 sheet, bool update)
	{
		if (sheet.WorkbookInfoValue().GetOptions().UseChartArea())
		{
			RenderChartArea(sheet, update);
		}
		else
		{
			RenderChartModel(sheet, update);
		}
	}

	/// <summary>
	/// Builds a ChartModel and writes it back in a fixed order: layout and legend bounds, then axis
	/// line modes and titles through Apply(sheet, model), then axis scales, the header title and
	/// finally the series.
	/// </summary>
	private void RenderChartModel(SheetRenderer2 sheet, bool update)
	{
		using (CellStyleWriter writer = new CellStyleWriter(null))
		{
			ChartModel model = null;
			try
			{
				model = writer.WriteItems(sheet);
				// A null model ends the method with nothing written; the finally block still runs
				// and finds nothing to release.
				if (model == null)
				{
					return;
				}
				Rectangle bounds = model.GetBounds();
				Rectangle plotBounds = model.GetPlotShape().GetRenderedBounds();
				// Under manual layout the outer layout bounds take the plot rectangle instead of
				// the whole chart rectangle; the inner bounds are the plot rectangle either way.
				if (model.HasManualLayout())
				{
					sheet.Layout().SetBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
				}
				else
				{
					sheet.Layout().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				}
				sheet.Layout().SetInnerBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
				Rectangle legendBounds = model.GetLegend().GetFrame().GetRenderedBounds();
				CellFormat5 tags = sheet.Tags();
				tags.SetBounds(legendBounds.X, legendBounds.Y, legendBounds.Width, legendBounds.Height);
				Apply(sheet, model);
				// The IStyleWriter casts send right and top to the two-argument overload, which
				// copies only the scale values whose flags are set on the border. Left and bottom
				// use the three-argument overload, which also stores tick marks.
				Apply(sheet.RightBorder(), (IStyleWriter)model.GetRightAxis());
				Apply(sheet.LeftBorder(), model.GetLeftAxisStyle(), model.IsHorizontal());
				Apply(sheet.TopBorder(), (IStyleWriter)model.GetTopAxis());
				Apply(sheet.BottomBorder(), model.GetBottomAxisStyle(), model.IsHorizontal());
				CellData header = sheet.HeaderField();
				if (header != null)
				{
					// An auto-text header takes the chart title's text, but an empty chart title
					// leaves the header's existing text. Bounds are copied only when the header
					// ends up with non-empty text.
					if (header.IsAutoText())
					{
						if (model.GetTitle().GetText() != "")
						{
							header.SetText(model.GetTitle().GetText());
						}
					}
					if (header.GetText() != null)
					{
						if (header.GetText() != "")
						{
							// Layout bounds come from the shape's inner bounds and drawn bounds
							// from its rendered bounds. On this path Left and Top are also set
							// from the rendered position; the ChartArea path does not set them.
							Rectangle titleBounds = model.GetTitleFrame().GetShape().InnerBounds();
							header.SetLayoutBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);
							Rectangle titleDrawn = model.GetTitleFrame().GetShape().GetRenderedBounds();
							header.SetBounds(titleDrawn.X, titleDrawn.Y, titleDrawn.Width, titleDrawn.Height);
							((ElementState)header).SetLeft(titleDrawn.X);
							header.SetTop(titleDrawn.Y);
						}
					}
				}
				Apply(sheet.Cells(), model.GetSeriesCollection());
			}
			finally
			{
				// Runs after an early return or an exception; a null model or renderer means there
				// is nothing to release. The writer is disposed after this by the using block.
				if (model != null && model.GetRenderer() != null)
				{
					model.GetRenderer().Release();
				}
			}
		}
	}

	/// <summary>
	/// Copies line modes and titles for all four axes; RenderChartModel calls this before it writes
	/// the scale values.
	/// </summary>
	private void Apply(SheetRenderer2 sheet, ChartModel model)
	{
		Apply(sheet.LeftBorder(), model.GetLeftAxis());
		Apply(sheet.BottomBorder(), model.GetBottomAxis());
		Apply(sheet.RightBorder(), model.GetRightAxis());
		Apply(sheet.TopBorder(), model.GetTopAxis());
	}

	/// <summary>
	/// The line mode is always replaced from the axis line style. The title is handled only when
	/// the border already has a drawing element.
	/// </summary>
	private void Apply(ShapeProperties properties, ValueAxis axis)
	{
		properties.SetLineMode(ItemKeyFactory.ToLineMode(axis.GetLineStyle()));
		CellData title = properties.PeekDrawing();
		if (title != null)
		{
			if (title.IsAutoText())
			{
				if (axis.GetTitle().GetText() != "")
				{
					title.SetText(axis.GetTitle().GetText());
				}
			}
			if (title.GetText() != null)
			{
				if (title.GetText() != "")
				{
					// Integer scaling where the renderer's full width or height maps to 4000.
					// Multiplying first means the result is truncated once, e.g. X 203 at width
					// 800 gives 812000 / 800 = 1015. A zero pixel width or height throws
					// DivideByZeroException.
					Rectangle bounds = axis.GetTitleFrame().GetShape().originalBounds;
					bounds.X = bounds.X * 4000 / axis.GetRenderer().GetPixelWidth();
					bounds.Y = bounds.Y * 4000 / axis.GetRenderer().GetPixelHeight();
					bounds.Width = bounds.Width * 4000 / axis.GetRenderer().GetPixelWidth();
					bounds.Height = bounds.Height * 4000 / axis.GetRenderer().GetPixelHeight();
					title.SetLayoutBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					Rectangle drawn = axis.GetTitleFrame().GetShape().GetRenderedBounds();
					title.SetBounds(drawn.X, drawn.Y, drawn.Width, drawn.Height);
					((ElementState)title).SetLeft(drawn.X);
					title.SetTop(drawn.Y);
				}
			}
		}
	}

	/// <summary>
	/// Follows the same sequence as RenderChartModel for a ChartArea, except that scales come
	/// before titles, the legend gets a manual position, and fills, borders and series are applied
	/// at the end.
	/// </summary>
	private void RenderChartArea(SheetRenderer2 sheet, bool update)
	{
		using (CellStyleWriter writer = new CellStyleWriter(null))
		{
			ChartArea area = null;
			try
			{
				area = writer.WriteSettings(sheet);
				if (area == null)
				{
					return;
				}
				Rectangle bounds = area.GetBounds();
				Rectangle plotBounds = area.GetPlotFrame().GetBounds();
				// The manual-layout choice is the same as on the model path, but it reads the plot
				// frame's bounds rather than rendered bounds.
				if (area.HasManualLayout())
				{
					sheet.Layout().SetBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
				}
				else
				{
					sheet.Layout().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				}
				sheet.Layout().SetInnerBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
				Rectangle legendBounds = area.GetLegend().GetFrame().GetBounds();
				CellFormat5 tags = sheet.Tags();
				tags.SetBounds(legendBounds.X, legendBounds.Y, legendBounds.Width, legendBounds.Height);
				Apply(sheet.RightBorder(), (IStyleWriter)area.GetRightAxis());
				Apply(sheet.LeftBorder(), area.GetLeftAxisStyle(), area.IsHorizontal());
				Apply(sheet.TopBorder(), (IStyleWriter)area.GetTopAxis());
				Apply(sheet.BottomBorder(), area.GetBottomAxisStyle(), area.IsHorizontal());
				// The legend position is written only when the area has a manual layout.
				ApplyLegendPosition(sheet, area);
				CellData header = sheet.HeaderField();
				if (header != null)
				{
					if (header.IsAutoText())
					{
						if (area.GetTitle().GetText() != "")
						{
							header.SetText(area.GetTitle().GetText());
						}
					}
					if (header.GetText() != null)
					{
						if (header.GetText() != "")
						{
							// The header gets its layout and drawn bounds from the shape's inner
							// and plain bounds, without the Left and Top setters used on the model
							// path.
							Rectangle titleBounds = area.GetTitleFrame().GetShape().GetInnerBounds();
							header.SetLayoutBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);
							Rectangle titleDrawn = area.GetTitleFrame().GetShape().GetBounds();
							header.SetBounds(titleDrawn.X, titleDrawn.Y, titleDrawn.Width, titleDrawn.Height);
						}
					}
				}
				ApplyAxisTitle(sheet.LeftBorder(), area.GetLeftAxis());
				ApplyAxisTitle(sheet.BottomBorder(), area.GetBottomAxis());
				ApplyAxisTitle(sheet.RightBorder(), area.GetRightAxis());
				ApplyAxisTitle(sheet.TopBorder(), area.GetTopAxis());
				// Fills, borders and series go last, after all bounds and titles above are in
				// place.
				Apply(sheet, area);
			}
			finally
			{
				if (area != null && area.GetRenderer() != null)
				{
					area.GetRenderer().Release();
				}
			}
		}
	}

	/// <summary>
	/// Title-only counterpart of the ValueAxis overload for ChartArea axes. It leaves the line mode
	/// alone and reads layoutBounds instead of originalBounds, scaled with the same truncating
	/// integer math.
	/// </summary>
	private void ApplyAxisTitle(ShapeProperties properties, AxisRange range)
	{
		CellData title = properties.PeekDrawing();
		if (title != null)
		{
			if (title.IsAutoText())
			{
				if (range.GetTitle().GetText() != "")
				{
					title.SetText(range.GetTitle().GetText());
				}
			}
			if (title.GetText() != null)
			{
				if (title.GetText() != "")
				{
					Rectangle bounds = range.GetTitleFrame().GetShape().layoutBounds;
					bounds.X = bounds.X * 4000 / range.GetRenderer().GetPixelWidth();
					bounds.Y = bounds.Y * 4000 / range.GetRenderer().GetPixelHeight();
					bounds.Width = bounds.Width * 4000 / range.GetRenderer().GetPixelWidth();
					bounds.Height = bounds.Height * 4000 / range.GetRenderer().GetPixelHeight();
					title.SetLayoutBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					Rectangle drawn = range.GetTitleFrame().GetShape().GetBounds();
					title.SetBounds(drawn.X, drawn.Y, drawn.Width, drawn.Height);
				}
			}
		}
	}

	/// <summary>
	/// Minimum, maximum, major and minor unit are stored for every orientation. Tick marks and
	/// tick-label position are stored only when the orientation is not Horizontal.
	/// </summary>
	private void Apply(ShapeProperties properties, IStyleWriter writer, bool horizontal)
	{
		// Reversal is copied into IsSelected only for stacked borders whose fill is Automatic or
		// whose axis is vertical; otherwise IsSelected keeps its previous value.
		if (properties.Fill == FillKind.Automatic || writer.GetOrientation() == Orientation3.Vertical)
		{
			if (properties.IsStacked)
			{
				properties.IsSelected = writer.IsReversed();
			}
		}
		properties.StoreScale(writer.GetMinimum());
		if (writer.GetOrientation() != Orientation3.Horizontal)
		{
			properties.StoreAltValue(writer.GetMaximum());
			properties.StoreLeftLine(ToAlignment(writer.GetMajorTickMark()));
			properties.StoreOutline(ToAlignment(writer.GetMinorTickMark()));
		}
		else
		{
			properties.StoreAltValue(writer.GetMaximum());
		}
		properties.StoreFactor(writer.GetMajorUnit());
		if (writer.GetOrientation() != Orientation3.Horizontal)
		{
			properties.StoreNumericValue(writer.GetMinorUnit());
			properties.StoreRightLine(ToAlignment(writer.GetTickLabelPosition()));
		}
		else
		{
			properties.StoreNumericValue(writer.GetMinorUnit());
		}
	}

	/// <summary>
	/// Copies only the scale values whose flags the border has set, so unflagged values stay as
	/// they were. The logarithmic flag is always copied into IsAltered.
	/// </summary>
	private void Apply(ShapeProperties properties, IStyleWriter writer)
	{
		properties.IsAltered = writer.IsLogarithmic();
		if (properties.IsAutoInternal)
		{
			properties.StoreScale(writer.GetMinimum());
		}
		if (properties.IsTextPresent)
		{
			properties.StoreAltValue(writer.GetMaximum());
		}
		if (properties.IsDefaultInternal)
		{
			properties.StoreFactor(writer.GetMajorUnit());
		}
		if (properties.IsNumericSet)
		{
			properties.StoreNumericValue(writer.GetMinorUnit());
		}
	}

	/// <summary>
	/// First tries the series at position index and accepts it when its GetIndex matches; otherwise
	/// it falls back to the sorted search over the whole list. An index at or beyond Count returns
	/// null without searching, including every non-negative index on an empty engine.
	/// </summary>
	private DataSeries2 FindSeries(LayoutEngine engine, int index)
	{
		if (index >= engine.Count)
		{
			return null;
		}
		DataSeries2 series = engine.GetSeries(index);
		if (series.GetIndex() != index)
		{
			return FindSeries(engine, index, 0, engine.Count - 1);
		}
		return series;
	}

	/// <summary>
	/// Recursive search over positions low..high, which relies on series sorted ascending by
	/// GetSortKey. Each level checks both ends before the midpoint, so the recursion leaves them
	/// out. Example with keys 0,2,5,7,9 and index 7: 7 &lt; 9 and 7 &gt; 0; the middle at position
	/// 2 has key 5, and 7 &gt; 5, so the search moves to 3..3, where key 7 matches.
	/// </summary>
	private DataSeries2 FindSeries(LayoutEngine engine, int index, int low, int high)
	{
		switch (high - low)
		{
		case 0:
		{
			DataSeries2 only = engine.GetSeries(low);
			if (index != only.GetSortKey())
			{
				return null;
			}
			return only;
		}
		case 1:
		{
			DataSeries2 first = engine.GetSeries(low);
			DataSeries2 second = engine.GetSeries(high);
			if (index == first.GetSortKey())
			{
				return first;
			}
			if (index == second.GetSortKey())
			{
				return second;
			}
			return null;
		}
		default:
		{
			DataSeries2 first = engine.GetSeries(low);
			DataSeries2 last = engine.GetSeries(high);
			if (index > last.GetSortKey())
			{
				return null;
			}
			if (index == last.GetSortKey())
			{
				return last;
			}
			if (index <= first.GetSortKey())
			{
				if (index != first.GetSortKey())
				{
					return null;
				}
				return first;
			}
			int middle = (high + low) / 2;
			DataSeries2 center = engine.GetSeries(middle);
			if (index > center.GetSortKey())
			{
				// Nothing lies between the middle and the already-checked high end, so the key is
				// absent.
				if (high - middle == 1)
				{
					return null;
				}
				return FindSeries(engine, index, middle + 1, high - 1);
			}
			if (index == center.GetSortKey())
			{
				return center;
			}
			// Nothing lies between the already-checked low end and the middle, so the key is
			// absent.
			if (middle - low == 1)
			{
				return null;
			}
			return FindSeries(engine, index, low + 1, middle - 1);
		}
		}
	}

	/// <summary>
	/// Float form of the 4000-unit scaling that rounds by adding 0.5 before the int cast. X 2 at
	/// width 3 gives 2666.67 + 0.5, stored as 2667, where the integer overloads would give 2666.
	/// </summary>
	private Rectangle ScaleToChart(Rectangle bounds, ILabelRenderer renderer)
	{
		Rectangle result = Rectangle.Empty;
		result.X = (int)(bounds.X * 4000f / renderer.GetPixelWidth() + 0.5);
		result.Y = (int)(bounds.Y * 4000f / renderer.GetPixelHeight() + 0.5);
		result.Width = (int)(bounds.Width * 4000f / renderer.GetPixelWidth() + 0.5);
		result.Height = (int)(bounds.Height * 4000f / renderer.GetPixelHeight() + 0.5);
		return result;
	}

	/// <summary>
	/// Y is the top edge, derived from the vertical center: center 300 and height 100 at pixel
	/// height 600 give (300 - 50) * 4000 / 600 + 0.5, stored as 1667. OffsetX is the right edge on
	/// the same horizontal scale.
	/// </summary>
	private void ApplyLegendPosition(SheetRenderer2 sheet, ChartArea area)
	{
		if (area.HasManualLayout())
		{
			FontStyle2 legend = sheet.Font();
			FontMetrics2 metrics = area.GetLegendMetrics();
			legend.SetPositionX((int)(metrics.GetLeft() * 4000f / area.GetPixelWidth() + 0.5));
			legend.SetPositionY((int)((metrics.GetCenterY() - metrics.GetHeight() / 2f) * 4000f / area.GetPixelHeight() + 0.5));
			legend.SetExtentX((int)(metrics.GetWidth() * 4000f / area.GetPixelWidth() + 0.5));
			legend.SetExtentY((int)(metrics.GetHeight() * 4000f / area.GetPixelHeight() + 0.5));
			legend.SetOffsetX((int)(metrics.GetRight() * 4000f / area.GetPixelWidth() + 0.5));
		}
	}

	/// <summary>
	/// Every value other than Inside and Outside maps to None.
	/// </summary>
	private Alignment5 ToAlignment(AxisScale scale)
	{
		switch (scale)
		{
		case AxisScale.Inside:
			return Alignment5.Inside;
		case AxisScale.Outside:
			return Alignment5.Outside;
		default:
			return Alignment5.None;
		}
	}

	internal void Render(SheetRenderer2 sheet)
	{
		if (sheet.HyperlinkHandlerValue() == BofType.Chart)
		{
			RenderChartSheet(sheet);
		}
	}

	private void RenderChartSheet(SheetRenderer2 sheet)
	{
		using (CellStyleWriter writer = new CellStyleWriter(null))
		{
			// The flag is set before WriteSettings builds the area, so it is in place for that
			// call.
			writer.IsChartSheet = true;
			ChartArea area = null;
			try
			{
				area = writer.WriteSettings(sheet);
				if (area == null)
				{
					return;
				}
				Apply(sheet, area);
				// With a non-auto plot layout and a deleted title, the header is emptied with zero
				// bounds and the layout bounds are overwritten with the area's outer and plot
				// rectangles.
				if (!area.GetPlotFrame().IsAutoLayout())
				{
					if (area.IsTitleDeleted())
					{
						sheet.Header().SetText("");
						sheet.Header().SetBounds(0, 0, 0, 0);
						Rectangle bounds = area.GetBounds();
						sheet.Layout().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
						bounds = area.GetPlotFrame().GetBounds();
						sheet.Layout().SetInnerBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					}
				}
			}
			finally
			{
				if (area != null && area.GetRenderer() != null)
				{
					area.GetRenderer().Release();
				}
			}
		}
	}

	/// <summary>
	/// A null area does nothing. Frames, axes and series are always styled; the plot background and
	/// walls are styled only when the sheet's color mode supports color.
	/// </summary>
	private void Apply(SheetRenderer2 sheet, ChartArea area)
	{
		if (area != null)
		{
			bool colored = ColorGroup.SupportsColor(sheet.ColorModeValue());
			Apply((ElementState)sheet.RowCursorValue(), area.GetChartFrame(), sheet);
			Apply((ElementState)sheet.Layout(), area.GetPlotFrame(), sheet);
			Apply((ElementState)sheet.Tags(), area.GetLegend().GetFrame(), sheet);
			if (sheet.HeaderField() != null)
			{
				Apply((ElementState)sheet.Header(), area.GetTitleFrame().GetShape(), sheet);
			}
			Apply(sheet.LeftBorder(), area.GetLeftAxis());
			Apply(sheet.BottomBorder(), area.GetBottomAxis());
			Apply(sheet.RightBorder(), area.GetRightAxis());
			Apply(sheet.TopBorder(), area.GetTopAxis());
			Apply(sheet.Cells(), area.GetLayoutEngine(), area);
			if (colored)
			{
				// The plot's link kind is cleared from Automatic only here, after the plot frame's
				// fill was already copied above.
				if (sheet.Layout().EnsureLink().GetKind() == AlignmentKind2.Automatic)
				{
					sheet.Layout().EnsureLink().SetKind(AlignmentKind2.None);
				}
				Apply((AreaFill)sheet.Font(), area.GetPlotBackground().GetFill());
				Apply(sheet.Font().GetBorder(), area.GetPlotBackground().GetBorder(), sheet);
				Apply((AreaFill)sheet.Walls(), area.GetWalls().GetFill());
				Apply(sheet.Walls().GetBorder(), area.GetWalls().GetBorder(), sheet);
			}
		}
	}

	/// <summary>
	/// The shape fill goes to the element's link and the shape line goes to its binding; the sheet
	/// is passed on to the border overload.
	/// </summary>
	private void Apply(ElementState element, BarShape shape, SheetRenderer2 sheet)
	{
		Apply(element.EnsureLink(), shape.GetFill());
		Apply(element.EnsureBinding(), shape.GetLine(), sheet);
	}

	/// <summary>
	/// Acts only on an Automatic fill. Image-like and patterned backgrounds have their own fill
	/// mode set to None and leave the fill unchanged. Otherwise a non-empty fore color is copied,
	/// and an empty one also sets the background's fill mode to None.
	/// </summary>
	private void Apply(AreaFill fill, CellBackground background)
	{
		if (fill.GetKind() == AlignmentKind2.Automatic)
		{
			switch (background.Pattern())
			{
			case PatternKind2.Gradient:
			case PatternKind2.Texture:
			case PatternKind2.Picture:
			case PatternKind2.Pattern:
			case PatternKind2.Stretch:
				background.SetFillMode(FillMode.None);
				return;
			}
			Color color = background.GetForeColor();
			if (!color.IsEmpty)
			{
				fill.SetColor(background.GetForeColor());
			}
			else
			{
				background.SetFillMode(FillMode.None);
			}
		}
	}

	/// <summary>
	/// Acts only on an Automatic border line. Width is converted to points as width * 72 / DPI,
	/// e.g. 2 at 96 DPI gives 1.5; a custom width or a zero source width is left alone. An empty
	/// color becomes MergeOptions.Automatic.
	/// </summary>
	private void Apply(BorderInfo border, PlotArea plotArea, SheetRenderer2 sheet)
	{
		if (border.GetLineKind() == AlignmentKind2.Automatic)
		{
			Color color = plotArea.GetLineColor();
			if (!color.IsEmpty)
			{
				border.SetColor(plotArea.GetLineColor());
				if (!border.IsWidthCustom())
				{
					if (plotArea.GetLine().GetWidth() != 0d)
					{
						border.SetWidth(plotArea.GetLine().GetWidth() * 72d / sheet.WorkbookInfoValue().GetDpi());
					}
				}
			}
			else
			{
				border.SetColor(MergeOptions.Automatic);
			}
		}
	}

	/// <summary>
	/// The line mode is replaced only while it is still Automatic. Outline receives the grid fill
	/// and Fill receives the grid border, and the argument types decide which overloads run.
	/// </summary>
	private void Apply(FormatTarget target, GridRenderer3 grid)
	{
		if (target.Mode == LineMode.Automatic)
		{
			target.ReplaceMode(ItemKeyFactory.ToLineMode(grid.GetLineStyle()));
		}
		Apply(target.Outline, grid.GetFill());
		Apply(target.Fill, grid.GetBorder(), target.ResolveSource());
	}

	/// <summary>
	/// Hidden axes are skipped entirely. For the title and tick labels the frame styling is copied
	/// first and only then is an Automatic link kind cleared, because the fill overloads act only
	/// while the kind is Automatic.
	/// </summary>
	private void Apply(ShapeProperties properties, AxisRange range)
	{
		if (range.IsVisible())
		{
			if (properties.PeekDrawing() != null)
			{
				Apply((ElementState)properties.Drawing, range.GetTitleFrame().GetShape(), properties.Owner);
				if (properties.Drawing.EnsureLink().GetKind() == AlignmentKind2.Automatic)
				{
					properties.Drawing.EnsureLink().SetKind(AlignmentKind2.None);
				}
			}
			if (properties.PeekDataBinding() != null)
			{
				Apply((ElementState)properties.DataBinding, range.GetLabels().GetLabelShape(), properties.Owner);
				if (properties.DataBinding.EnsureLink().GetKind() == AlignmentKind2.Automatic)
				{
					properties.DataBinding.EnsureLink().SetKind(AlignmentKind2.None);
				}
			}
			Apply(properties.Format, range.GetLineStyle(), properties.Owner);
			Apply(properties.Shadow, range.GetGridStyle(), properties.Owner);
			Apply(properties.Glow, range.GetGridStyle(), properties.Owner);
		}
	}

	private void Apply(RecordList records, LayoutEngine engine, ChartArea area)
	{
		for (int index = 0; index < records.Count; index++)
		{
			CellValue2 record = records.GetRecord(index);
			// Records whose series can't be found are left unchanged.
			DataSeries2 series = FindSeries(engine, record.GetSeriesIndex());
			if (series == null)
			{
				continue;
			}
			record.SetIsSmooth(series.IsSmooth());
			// Series-level styles go onto the record only when the color mode does not use
			// per-point colors; in that mode the per-point styles below are always applied.
			if (!ColorGroup.UsesPointColors(record.GetColorMode()))
			{
				Apply(record.GetFill(), series.GetFill());
				Apply(record.GetBorder(), series.GetBorder(), records.GetSheet());
				Apply(record.GetFormat(), series.GetFormat());
			}
			// Points are paired by position with the record's items, and a missing item or point
			// skips just that pair.
			for (int pointIndex = 0; pointIndex < series.GetPointList().Count; pointIndex++)
			{
				DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
				CellRecord3 item = record.GetPoints().GetItem(pointIndex);
				if (item == null || point == null)
				{
					continue;
				}
				item.SetLocation(point.GetLocationKind());
				item.SetSize(point.GetSizeKind());
				// Truncating conversion against the series renderer's size: X 1 at width 3 gives
				// 1333.33, stored as 1333.
				float x = point.GetBounds().X * 4000f / series.GetRenderer().GetPixelWidth();
				float y = point.GetBounds().Y * 4000f / series.GetRenderer().GetPixelHeight();
				float width = point.GetBounds().Width * 4000f / series.GetRenderer().GetPixelWidth();
				float height = point.GetBounds().Height * 4000f / series.GetRenderer().GetPixelHeight();
				item.SetLocation((int)x, (int)y);
				item.SetSize((int)width, (int)height);
				// Point styles are copied only when the item already has a custom fill, border or
				// format, or when the record uses per-point colors.
				if (item.GetCustomFill() != null || item.GetCustomBorder() != null || item.GetCustomFormat() != null || ColorGroup.UsesPointColors(record.GetColorMode()))
				{
					Apply(item.GetFill(), point.GetFill());
					Apply(item.GetBorder(), point.GetBorder(), records.GetSheet());
					Apply(item.GetFormat(), point.GetFormat());
				}
				if (point.GetDataLabel().HasFrame())
				{
					// The label rectangle gets LabelPadding added above and below, and left and
					// right too for rotated labels. It is then scaled with rounding against the
					// area's pixel size, not the series renderer's.
					Rectangle labelBounds = point.GetDataLabel().GetFrame().layoutBounds;
					if (point.GetDataLabel().IsRotated())
					{
						labelBounds.X -= TextFormatter2.LabelPadding;
						labelBounds.Width += 2 * TextFormatter2.LabelPadding;
					}
					labelBounds.Y -= TextFormatter2.LabelPadding;
					labelBounds.Height += 2 * TextFormatter2.LabelPadding;
					Rectangle scaled = ScaleToChart(labelBounds, area);
					item.GetLabelFrame().SetLayoutBounds(scaled.X, scaled.Y, scaled.Width, scaled.Height);
					Rectangle drawn = point.GetDataLabel().GetFrame().drawBounds;
					Rectangle scaledDrawn = ScaleToChart(drawn, area);
					item.GetLabelFrame().SetBounds(scaledDrawn.X, scaledDrawn.Y, scaledDrawn.Width, scaledDrawn.Height);
				}
			}
			// Label frames are paired by position with the series labels, and a null series label
			// leaves its frame unchanged.
			for (int labelIndex = 0; labelIndex < record.GetLabels().Count; labelIndex++)
			{
				FrameInfo frame = record.GetLabels().GetLabel(labelIndex);
				DataLabel2 label = series.GetLabels().GetLabel(labelIndex);
				if (label != null)
				{
					Apply((BorderInfo)frame, label.GetStyle(), records.GetSheet());
				}
			}
		}
	}

	/// <summary>
	/// The content renderer goes to the element's link and the frame renderer to its binding.
	/// </summary>
	private void Apply(ElementState element, TextShape shape, SheetRenderer2 sheet)
	{
		Apply(element.EnsureLink(), shape.GetContentRenderer());
		Apply(element.EnsureBinding(), shape.GetFrameRenderer(), sheet);
	}

	/// <summary>
	/// Same rule as the CellBackground overload without the pattern cases: on an Automatic fill a
	/// non-empty fore color is copied, and an empty one sets the palette's fill mode to None.
	/// </summary>
	private void Apply(AreaFill fill, BrushPalette palette)
	{
		if (fill.GetKind() == AlignmentKind2.Automatic)
		{
			Color color = palette.GetForeColor();
			if (!color.IsEmpty)
			{
				fill.SetColor(palette.GetForeColor());
			}
			else
			{
				palette.SetFillMode(FillMode.None);
			}
		}
	}

	/// <summary>
	/// Same rule as the PlotArea overload, with the color and width read from the text style's
	/// line.
	/// </summary>
	private void Apply(BorderInfo border, TextStyle style, SheetRenderer2 sheet)
	{
		if (border.GetLineKind() == AlignmentKind2.Automatic)
		{
			Color color = style.GetLine().GetColor();
			if (!color.IsEmpty)
			{
				border.SetColor(style.GetLine().GetColor());
				if (!border.IsWidthCustom())
				{
					if (style.GetLine().GetWidth() != 0d)
					{
						border.SetWidth(style.GetLine().GetWidth() * 72d / sheet.WorkbookInfoValue().GetDpi());
					}
				}
			}
			else
			{
				border.SetColor(MergeOptions.Automatic);
			}
		}
	}

	/// <summary>
	/// Same steps as the GridRenderer3 overload, reading from a GridLineFormat.
	/// </summary>
	private void Apply(FormatTarget target, GridLineFormat lines)
	{
		if (target.Mode == LineMode.Automatic)
		{
			target.ReplaceMode(ItemKeyFactory.ToLineMode(lines.GetLineStyle()));
		}
		Apply(target.Outline, lines.GetFill());
		Apply(target.Fill, lines.GetBorder(), target.ResolveSource());
	}

	/// <summary>
	/// ChartModel counterpart of the series loop. Series styles always go to the record, point
	/// styles go only to items with a custom fill, border or format, and data labels are not
	/// touched.
	/// </summary>
	private void Apply(RecordList records, SeriesCollection collection)
	{
		for (int index = 0; index < records.Count; index++)
		{
			CellValue2 record = records.GetRecord(index);
			DataSeries series = FindSeries(collection, record.GetSeriesIndex());
			if (series == null)
			{
				continue;
			}
			record.SetIsSmooth(series.IsSmooth());
			Apply(record.GetFill(), series.GetFill());
			Apply(record.GetBorder(), series.GetBorder(), records.GetSheet());
			Apply(record.GetFormat(), series.GetFormat());
			for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
			{
				DataPoint3 point = series.GetPoints().GetPoint(pointIndex);
				CellRecord3 item = record.GetPoints().GetItem(pointIndex);
				if (item == null || point == null)
				{
					continue;
				}
				item.SetLocation(point.GetLocationKind());
				item.SetSize(point.GetSizeKind());
				float x = point.GetBounds().X * 4000f / series.GetRenderer().GetPixelWidth();
				float y = point.GetBounds().Y * 4000f / series.GetRenderer().GetPixelHeight();
				float width = point.GetBounds().Width * 4000f / series.GetRenderer().GetPixelWidth();
				float height = point.GetBounds().Height * 4000f / series.GetRenderer().GetPixelHeight();
				item.SetLocation((int)x, (int)y);
				item.SetSize((int)width, (int)height);
				if (item.GetCustomFill() != null || item.GetCustomBorder() != null || item.GetCustomFormat() != null)
				{
					Apply(item.GetFill(), point.GetFill());
					Apply(item.GetBorder(), point.GetBorder(), records.GetSheet());
					Apply(item.GetFormat(), point.GetFormat());
				}
			}
		}
	}

	/// <summary>
	/// Same direct-then-sorted lookup as the LayoutEngine overload, applied to a SeriesCollection.
	/// </summary>
	private DataSeries FindSeries(SeriesCollection collection, int index)
	{
		if (index >= collection.Count)
		{
			return null;
		}
		DataSeries series = collection.GetSeries(index);
		if (series.GetIndex() != index)
		{
			return FindSeries(collection, index, 0, collection.Count - 1);
		}
		return series;
	}

	/// <summary>
	/// Same search as the LayoutEngine overload; series must be ordered ascending by GetSortKey for
	/// the midpoint comparisons to find a match.
	/// </summary>
	private DataSeries FindSeries(SeriesCollection collection, int index, int low, int high)
	{
		switch (high - low)
		{
		case 0:
		{
			DataSeries only = collection.GetSeries(low);
			if (index != only.GetSortKey())
			{
				return null;
			}
			return only;
		}
		case 1:
		{
			DataSeries first = collection.GetSeries(low);
			DataSeries second = collection.GetSeries(high);
			if (index == first.GetSortKey())
			{
				return first;
			}
			if (index == second.GetSortKey())
			{
				return second;
			}
			return null;
		}
		default:
		{
			DataSeries first = collection.GetSeries(low);
			DataSeries last = collection.GetSeries(high);
			if (index > last.GetSortKey())
			{
				return null;
			}
			if (index == last.GetSortKey())
			{
				return last;
			}
			if (index <= first.GetSortKey())
			{
				if (index != first.GetSortKey())
				{
					return null;
				}
				return first;
			}
			int middle = (high + low) / 2;
			DataSeries center = collection.GetSeries(middle);
			if (index > center.GetSortKey())
			{
				if (high - middle == 1)
				{
					return null;
				}
				return FindSeries(collection, index, middle + 1, high - 1);
			}
			if (index == center.GetSortKey())
			{
				return center;
			}
			if (middle - low == 1)
			{
				return null;
			}
			return FindSeries(collection, index, low + 1, middle - 1);
		}
		}
	}
}
