/*
 * Draws a grid of series values below a chart, with one column per category, one row per series,
 * and each series name (plus an optional key shape) in a column to the left. DrawLegend does the
 * drawing. DrawCategoryGroups, MeasureCategory and DrawGroupSeparators handle any multi-level
 * category group labels above the rows. MeasureLegend and MeasureSeriesNames work out the size of
 * the name column. ComputeLegendHeight works out the height of the label band and stores part of
 * it on the chart through chart.ᜁ(int). Both the drawing and the height code offset labels by a
 * measured text width times a value, divided by 300.
 */
using Spire.Presentation.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct LegendRenderer
{
	/// <summary>
	/// Returns early when either of the two chart checks fails. The header band starts at (left,
	/// top), and the row area starts chart.ᜄ() below top and reaches size.Width to the left of
	/// left, so the names sit outside the value columns.
	/// </summary>
	internal static void DrawLegend(LayoutContext context, ChartModel chart, int left, int top, int width, bool includeTotals)
	{
		if (!chart.ᜊ().__n7e6de8310002e8a3b1672ab1())
		{
			return;
		}
		if (chart.ᜊ().wbg().vey())
		{
			return;
		}
		Size sampleSize = FontMetrics.ᜃ(context, GradientStopDataCollection.b("", 10), chart.ᜌ());
		// Integer arithmetic truncates: a sample width of 50 and a factor of 100 give 5000 / 300 =
		// 16.
		int labelOffset = sampleSize.Width * chart.ᜊ().wbe().__n8e460346e8391531988bbcb9().ᜄ() / 300;
		DataSource viewDate = chart.ᜊ();
		// The hint is saved before it may be forced to AntiAlias. It is restored at the end under
		// the same condition, so it is only touched when it was changed.
		TextRenderingHint textRenderingHint = viewDate.ᝀ().__ndaa8f60f065c43639695d66b();
		if (viewDate.ᜬ().ves().ᜁ())
		{
			viewDate.ᝀ().ᜀ(TextRenderingHint.AntiAlias);
		}
		viewDate.__n353581f5e56762bc03effb33();
		bool reversed = viewDate.wbe().ᜎ();
		Size size = chart.ᜅ();
		int height = size.Height + chart.ᜄ();
		SizeF keyBlock = sprᾡ.MeasureBlock(context, chart.ᜊ().wbf());
		ArrayList rows = chart.ᜑ().ᜀ(true, includeTotals);
		Rectangle bounds = new Rectangle(left, top, width, height);
		// With left = 100 and size.Width = 60, the row area starts at x = 40 and is width + 60
		// wide.
		Rectangle boundsLabels = new Rectangle(left - size.Width, top + chart.ᜄ(), width + size.Width, size.Height);
		if (chart.ᜇ())
		{
			chart.ᜁ().ᜀ(bounds);
			chart.ᜁ().ᜀ(boundsLabels);
		}
		// The row area height is split evenly across the rows: a height of 90 with 3 rows gives
		// rows 30 high.
		float rowHeight = (float)size.Height / (float)rows.Count;
		if (chart.__n01485efd6a05ab365aec7ee8())
		{
			// Starting at r = 1 draws only the lines between rows, never on the outer top or
			// bottom edge.
			for (int r = 1; r < rows.Count; r++)
			{
				float lineY = boundsLabels.Top + r * rowHeight;
				chart.ᜁ().ᜀ(boundsLabels.Left, lineY, boundsLabels.Right, lineY);
			}
		}
		int categoryCount = viewDate.ᜨ().ᜐ();
		Font fontData = chart.ᜌ();
		Brush foreground = new SolidBrush(chart.ᜃ());
		float categoryWidth = (float)width / (float)categoryCount;
		bool useDisplayNames = false;
		Axis2 axis = viewDate.wbe();
		ArrayList rowNames = viewDate.ᜨ().ᜅ();
		ArrayList[] rowGroupNames = viewDate.ᜨ().ᜉ();
		FillStyle fill = axis.ᜆ();
		// Formatted display names are used when the fill check holds or when group names exist,
		// but only if there is at least one category name.
		if (fill.ᜃ() && rowNames.Count > 0)
		{
			useDisplayNames = true;
		}
		if (rowGroupNames != null && rowGroupNames.Length > 0 && rowNames.Count > 0)
		{
			useDisplayNames = true;
		}
		for (int j = 0; j < categoryCount; j++)
		{
			if (chart.ᜂ())
			{
				float lineX = left + categoryWidth * j;
				float lineTop = bounds.Top;
				chart.ᜁ().ᜀ(lineX, lineTop, lineX, lineTop + chart.ᜏ());
			}
			// When reversed, column j shows the category from the other end: with 4 categories,
			// column 0 shows index 3.
			int index = reversed ? categoryCount - j - 1 : j;
			string text = "";
			// A column with no matching category name still gets a text rectangle, but its text is
			// empty.
			if (index <= viewDate.ᜨ().ᜅ().Count - 1)
			{
				DataItem item = (DataItem)rowNames[index];
				if (useDisplayNames)
				{
					text = Measure.ᜀ(item.ᜁ(), item.ᜆ(), item.ᜅ());
				}
				else
				{
					text = LayoutMath.ᜀ(axis, item.ᜁ());
				}
			}
			// The label cell starts labelOffset below top and is top-aligned and centred
			// horizontally within the column.
			RectangleF textBounds = new RectangleF(left + j * categoryWidth, (float)(top + labelOffset), categoryWidth, (float)(chart.ᜏ() - labelOffset));
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.LineAlignment = StringAlignment.Near;
			format.Alignment = StringAlignment.Center;
			context.ᜀ(text, fontData, foreground, textBounds, format);
		}
		if (rowGroupNames != null && rowGroupNames.Length > 0 && viewDate.ᜨ().ᜅ().Count > 0)
		{
			Axis2 groupAxis = viewDate.wbe();
			float spacing = labelOffset;
			DataItem firstItem = (DataItem)rowGroupNames[0][0];
			string firstText = Measure.ᜀ(firstItem.ᜁ(), firstItem.ᜆ(), firstItem.ᜅ());
			FontMetrics.ᜁ(groupAxis.ᜈ().ᝀ(), firstText, 0, fontData, new Size(width, chart.ᜄ()), DefaultOptions.ᜁ, DefaultOptions.ᜁ);
			// Group labels are walked from the right edge when reversed, and from the left edge
			// otherwise. Passing downward = false stacks the group levels upward from the top of
			// the row area.
			float startX = reversed ? bounds.Right : bounds.Left;
			DrawCategoryGroups(context, rowGroupNames, startX, boundsLabels.Top, spacing, false, groupAxis, (double)categoryWidth, chart, DefaultOptions.ᜁ, top, bounds, false);
		}
		for (int k = 0; k < rows.Count; k++)
		{
			Cell3 row = (Cell3)rows[k];
			sprẼ series = row.ᜀ();
			float rowTop = boundsLabels.Top + k * rowHeight;
			float nameOffset = 0f;
			// When the key is shown, the series name moves right by the key width plus the margin.
			if (chart.ᜉ())
			{
				RectangleF keyBounds = new RectangleF((float)(boundsLabels.Left + sprᾡ.Margin), rowTop, keyBlock.Width, rowHeight);
				sprᾡ.RenderShape(context, viewDate.wbf(), keyBounds, row);
				nameOffset = keyBlock.Width + sprᾡ.Margin;
			}
			string seriesName = series.__n8b3ded6986c981496ff2e029();
			SizeF nameSize = FontMetrics.ᜂ(context, seriesName, fontData);
			// The name is centred vertically in its row: rowTop 40, rowHeight 30 and name height
			// 12 give y = 49.
			PointF namePoint = new PointF(left - size.Width + nameOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
			context.ᜀ(seriesName, fontData, foreground, namePoint);
			for (int t = 0; t < series.ᜏ().Count; t++)
			{
				// Separators are drawn only after cells that are not the last one, so no line
				// falls on the right edge.
				if (chart.ᜂ() && t < series.ᜏ().Count - 1)
				{
					float lineX = left + (t + 1) * categoryWidth;
					chart.ᜁ().ᜀ(lineX, rowTop, lineX, rowTop + rowHeight);
				}
				int pointIndex = reversed ? series.ᜏ().Count - t - 1 : t;
				DataPoint point = series.ᜏ().ᜁ(pointIndex);
				// Points are skipped when point.ᜁ() is true or when their value text equals the
				// given string, which leaves the cell blank.
				if (point.ᜁ())
				{
					continue;
				}
				if (point.__n6235e2d6b703075f237d6e78() != null && point.__n6235e2d6b703075f237d6e78().ToString().Equals(GradientStopDataCollection.b("", 10)))
				{
					continue;
				}
				string valueFormat = point.ᜅ();
				bool valueFlag = point.ᜀ();
				string valueText = Measure.ᜀ((object)point.__n8e460346e8391531988bbcb9(), valueFormat, valueFlag);
				SizeF valueSize = FontMetrics.ᜂ(context, valueText, fontData);
				// The value is centred in its cell: left 100, t = 1, a cell width of 50 and a text
				// width of 20 give x = 100 + 50 + 25 - 10 = 165.
				PointF valuePoint = new PointF(left + t * categoryWidth + categoryWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
				context.ᜀ(valueText, fontData, foreground, valuePoint, new StringFormat(StringFormat.GenericTypographic));
			}
		}
		if (viewDate.ᜬ().ves().ᜁ())
		{
			viewDate.ᝀ().ᜀ(textRenderingHint);
		}
	}

	/// <summary>
	/// Each group level is measured once, so every label in that level shares the same box. x
	/// advances by span × categoryWidth per item, moving leftward when axis.ᜎ() holds. rowY then
	/// moves spacing plus the level's label height up or down for the next level.
	/// </summary>
	private static void DrawCategoryGroups(LayoutContext context, ArrayList[] groups, float startX, float startY, float spacing, bool downward, Axis2 axis, double categoryWidth, ChartModel chart, DefaultOptions options, float lineTop, Rectangle bounds, bool nested = false)
	{
		int textRotation = 0;
		float rowY = startY;
		SizeF containerBound = new SizeF((float)categoryWidth, (float)bounds.Height / 2f);
		for (int i = 0; i < groups.Length; i++)
		{
			IList list = groups[i];
			Size size = MeasureCategory(context, list, textRotation, chart, containerBound);
			float x = startX;
			for (int j = 0; j < list.Count; j++)
			{
				DataItem item = (DataItem)list[j];
				string oneRowNameColor = Measure.ᜀ(item.ᜁ(), item.ᜆ(), item.ᜅ());
				int span = LayoutMath.ᜀ(item);
				float groupWidth = (float)(span * categoryWidth);
				// The label is centred on the group's midpoint: x = 100, span 2, width 40 and a
				// label width of 30 give 100 + 40 - 15 = 125 when moving right.
				float labelX = axis.ᜎ() ? x - groupWidth / 2f - size.Width / 2 : x + groupWidth / 2f - size.Width / 2;
				float labelY = downward ? rowY : rowY - size.Height;
				RectangleF rect = new RectangleF(labelX, labelY, size.Width, size.Height);
				LayoutMath.ᜁ(context, Rectangle.Round(rect), oneRowNameColor, textRotation, chart.ᜌ(), chart.ᜃ(), DefaultOptions.ᜁ, options);
				if (axis.ᜈ().__n72e339a6c48df2d7f70e5ceb().ᜄ())
				{
					// A boundary line runs from lineTop to the current level at the group's
					// leading edge. Any nested items get separators reaching past this level.
					chart.ᜁ().ᜀ(x, lineTop, x, rowY);
					float separatorEnd = downward ? rowY + (spacing + size.Height) : rowY - (spacing + size.Height);
					if (item.ᜂ() != null)
						DrawGroupSeparators(context, item.ᜂ(), x, lineTop, separatorEnd, downward, axis, categoryWidth);
				}
				if (axis.ᜎ())
				{
					x -= groupWidth;
				}
				else
				{
					x += groupWidth;
				}
			}
			if (axis.ᜈ().__n72e339a6c48df2d7f70e5ceb().ᜄ())
			{
				// This closes the last group with a line at its trailing edge.
				chart.ᜁ().ᜀ(x, lineTop, x, rowY);
			}
			if (downward)
			{
				rowY += spacing + size.Height;
			}
			else
			{
				rowY -= spacing + size.Height;
			}
		}
	}

	/// <summary>
	/// The maximum width and maximum height are taken independently, so they may come from
	/// different labels. An empty list gives 0 × 0.
	/// </summary>
	internal static Size MeasureCategory(LayoutContext context, IList items, int rotation, ChartModel chart, SizeF containerBound)
	{
		int val = 0;
		int val2 = 0;
		for (int i = 0; i < items.Count; i++)
		{
			DataItem item = (DataItem)items[i];
			string oneRowNameColor = Measure.ᜀ(item.ᜁ(), item.ᜆ(), item.ᜅ());
			Size size = FontMetrics.ᜂ(context, oneRowNameColor, rotation, chart.ᜌ(), containerBound, DefaultOptions.ᜁ, DefaultOptions.ᜁ);
			if (size.Width > val)
			{
				val = size.Width;
			}
			if (size.Height > val2)
			{
				val2 = size.Height;
			}
		}
		return new Size(val, val2);
	}

	/// <summary>
	/// x moves before each line is drawn, so lines mark the trailing edge of every item, not startX
	/// itself. The pen comes from the axis, not from chart.ᜁ().
	/// </summary>
	private static void DrawGroupSeparators(LayoutContext context, sprⷯ items, float startX, float lineTop, float lineBottom, bool downward, Axis2 axis, double categoryWidth)
	{
		float x = startX;
		for (int i = 0; i < items.Count; i++)
		{
			DataItem item = (DataItem)items.ᜀ(i);
			int span = LayoutMath.ᜀ(item);
			float groupWidth = (float)(span * categoryWidth);
			if (axis.ᜎ())
			{
				x -= groupWidth;
			}
			else
			{
				x += groupWidth;
			}
			axis.ᜈ().ᜉ().ᜁ()
				.ᜀ(x, lineTop, x, lineBottom);
		}
	}

	/// <summary>
	/// The width is the widest name plus the key block and margin, plus 1. Without a key and
	/// without any name width, the margin alone is added. The width is then capped by two chart
	/// limits, the second reduced by 2 × ColumnCollector.mby. The height per row rounds up from .5:
	/// 14.6 becomes 15, then 1 and the margin are added. That is multiplied by the collection
	/// count.
	/// </summary>
	internal static Size MeasureLegend(LayoutContext context, ChartModel chart)
	{
		int num = 16;
		SizeF result = MeasureSeriesNames(context, chart);
		int width;
		int height;
		if (chart.ᜉ())
		{
			SizeF keyBlock = sprᾡ.MeasureBlock(context, chart.ᜊ().wbf());
			width = (int)(keyBlock.Width + result.Width) + sprᾡ.Margin + 1;
		}
		else
		{
			width = (int)result.Width + 1;
			if (result.Width == 0f)
			{
				width += sprᾡ.Margin;
			}
		}
		if (result.Height != 0f)
		{
			height = (int)(result.Height + 0.5) + 1 + sprᾡ.Margin;
		}
		else
		{
			// When no series name has any height, a fixed sample string is measured so that rows
			// still get a height.
			SizeF sizeF = context.ᜀ(GradientStopDataCollection.b("", num), chart.ᜌ());
			height = (int)(sizeF.Height + 0.5) + 1 + sprᾡ.Margin;
		}
		if (width > chart.ᜊ().ᜟ())
		{
			width = chart.ᜊ().ᜟ();
		}
		if (width > chart.ᜊ().ᜬ().__ne22aa5195d3e052c35b9387e() - 2 * ColumnCollector.mby)
		{
			width = chart.ᜊ().ᜬ().__ne22aa5195d3e052c35b9387e() - 2 * ColumnCollector.mby;
		}
		return new Size(width, height * chart.ᜊ().ᜮ().Count);
	}

	/// <summary>
	/// Returns the widest and the tallest series name separately. With no series it returns 0 × 0,
	/// which sends MeasureLegend into its fallbacks.
	/// </summary>
	private static SizeF MeasureSeriesNames(LayoutContext context, ChartModel chart)
	{
		sprᩮ seriesList = chart.ᜊ().ᜨ();
		SizeF sizeF = new SizeF(0f, 0f);
		for (int i = 0; i < seriesList.Count; i++)
		{
			sprẼ series = seriesList.ᜁ(i);
			SizeF sizeF2 = context.ᜀ(series.__n8b3ded6986c981496ff2e029(), chart.ᜌ());
			if (sizeF.Width < sizeF2.Width)
			{
				sizeF.Width = sizeF2.Width;
			}
			if (sizeF.Height < sizeF2.Height)
			{
				sizeF.Height = sizeF2.Height;
			}
		}
		return sizeF;
	}

	/// <summary>
	/// The height is the offset plus the tallest category name, measured in a box one column wide
	/// and half the bounds high. That subtotal is stored on the chart before the group levels are
	/// added. Each level adds the offset plus its tallest label: an offset of 4 and a name height
	/// of 14 store 18, and two levels of 12 and 13 return 18 + 8 + 25 = 51.
	/// </summary>
	internal static int ComputeLegendHeight(LayoutContext context, ChartModel chart, Rectangle bounds)
	{
		Size size = FontMetrics.ᜃ(context, GradientStopDataCollection.b("", 5), chart.ᜌ());
		int num = size.Width * chart.ᜊ().wbe().__n8e460346e8391531988bbcb9().ᜄ() / 300;
		int num2 = 0;
		num2 += num;
		Font fontData = chart.ᜌ();
		DataSource viewDate = chart.ᜊ();
		ArrayList arrayList = viewDate.ᜨ().ᜅ();
		ArrayList[] array = viewDate.ᜨ().ᜉ();
		float num3 = (float)bounds.Width / (float)arrayList.Count;
		SizeF containerBound = new SizeF(num3, bounds.Height / 2f);
		Size maxSizeRowNameHeight = new Size(0, 0);
		// With no category names, a fixed sample string gives the label height.
		if (arrayList.Count <= 0)
		{
			maxSizeRowNameHeight = FontMetrics.ᜂ(context, GradientStopDataCollection.b("", 5), 0, fontData, containerBound, DefaultOptions.ᜁ, DefaultOptions.ᜁ);
		}
		else
		{
			for (int i = 0; i < arrayList.Count; i++)
			{
				DataItem item = (DataItem)arrayList[i];
				string oneRowNameColor = Measure.ᜀ(item.ᜁ(), item.ᜆ(), item.ᜅ());
				Size sizeRowName = FontMetrics.ᜂ(context, oneRowNameColor, 0, fontData, containerBound, DefaultOptions.ᜁ, DefaultOptions.ᜁ);
				if (sizeRowName.Width > maxSizeRowNameHeight.Width)
				{
					maxSizeRowNameHeight.Width = sizeRowName.Width;
				}
				if (sizeRowName.Height > maxSizeRowNameHeight.Height)
				{
					maxSizeRowNameHeight.Height = sizeRowName.Height;
				}
			}
		}
		num2 += maxSizeRowNameHeight.Height;
		chart.ᜁ(num2);
		int groupHeight = 0;
		if (array != null && array.Length > 0 && arrayList.Count > 0)
		{
			num2 += num * array.Length;
			for (int num4 = 0; num4 < array.Length; num4++)
			{
				Size sizeRowNameHeight = MeasureCategory(context, array[num4], 0, chart, containerBound);
				groupHeight += sizeRowNameHeight.Height;
			}
		}
		num2 += groupHeight;
		return num2;
	}
}
