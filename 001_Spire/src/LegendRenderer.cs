/*
 * Draws a chart's data table: a header row of category labels, optional rows of grouped
 * (multi-level) category labels, and one row per series with an optional legend key, the series
 * name and each point's formatted value. Sizing runs before drawing: MeasureLegendBounds stores
 * each series' EntrySize and returns the name column size, and CalculateLegendHeight stores the
 * category row height and returns the height of all category rows. DrawLegend then reads those
 * stored values to place rows, text and grid lines. Every value column has the same width, the
 * body width divided by the category count. When the category axis is reversed, categories and
 * points are laid out from last to first.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;

using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct LegendRenderer
{
    /// <summary>
    /// Returns without drawing when the model has no data table or its table format is hidden. When
    /// anti-aliasing is enabled it switches the render context's text hint and restores the saved
    /// hint at the end.
    /// </summary>
    internal static void DrawLegend(RenderContext3 A_0, ChartOptions A_1, bool A_2)
	{
		if (!A_1.GetModel().HasDataTable())
		{
			return;
		}
		if (A_1.GetModel().GetTableFormat().IsHidden())
		{
			return;
		}
		ChartModel2 toolkitExt = A_1.GetModel();
		TextRenderingHint textRenderingHint = toolkitExt.GetRenderContext().GetTextRenderingHint();
		if (toolkitExt.GetChartSettings().GetRendering().UseAntiAlias())
		{
			toolkitExt.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		toolkitExt.PrepareLayout();
		bool reversed = toolkitExt.GetCategoryAxis().IsReversed();
		int x = A_1.Bounds.X;
		int y = A_1.Bounds.Y;
		int width = A_1.Bounds.Width;
		Size controlSize = A_1.GetBodySize();
		// Full height of the outer frame rec1: the header rows plus the series body.
		int num = (controlSize.Height + A_1.GetHeaderHeight());
		ShapeDrawer2.ApplyMarkerSettings(A_0, A_1.GetModel().GetMarkerSettings());
		ArrayList list = A_1.GetSeriesEntries().GetEntries(true, A_2);
		Rectangle rec1 = new Rectangle(x, y, width, num);
		// The body rectangle starts below the header and extends left of x by the body width, so
		// the series name column sits left of the value grid. Example: x = 100 and body width 60
		// give a left edge of 40 and a width of width + 60.
		Rectangle rec2 = new Rectangle(x - controlSize.Width, y + A_1.GetHeaderHeight(), width + controlSize.Width, controlSize.Height);

		if (A_1.HasOutline())
		{
			PenFactory.DrawRectangle(A_0, rec1, A_1.GetBorderLine());
			PenFactory.DrawRectangle(A_0, rec2, A_1.GetBorderLine());
		}

		if (A_1.HasHorizontalBorder())
		{
			float lineY = rec2.Top;
			// Separators go only between rows, so n series give n - 1 lines. Each line sits at the
			// running sum of entry heights set by MeasureLegendBounds.
			for (int k = 0; k < list.Count - 1; k++)
			{
				ChartSeries2 originTextDescribe = ((ChartNode)list[k]).GetSeries();
				lineY += originTextDescribe.EntrySize.Height;
				PenFactory.DrawLine(A_0, rec2.Left, lineY, rec2.Right, lineY, A_1.GetBorderLine());
			}
		}

        int width1 = toolkitExt.GetCategoryData().GetCategoryCount();
        Font font = A_1.GetFont();
		Brush brush = new SolidBrush(A_1.GetTextColor());
		// Column width shared by header cells, value cells and level labels. Example: width 300
		// and 4 categories give 75.
		float num2 = (float)width / (float)width1;
		for (int i = 0; i < width1; i++)
		{
			if (A_1.HasVerticalBorder())
			{
				float lineX = x + num2 * i;
				float lineTop = rec1.Top;
				PenFactory.DrawLine(A_0, lineX, lineTop, lineX, lineTop + A_1.GetCategoryRowHeight(), A_1.GetBorderLine());
			}
			int index = i;
			if (reversed)
			{
				// Reversed mapping. With 4 categories, column 0 shows category 3.
				index = width1 - i - 1;
			}
            string str;
			// Columns beyond the leaf category list get an empty label, so the header cell is left
			// blank.
			if (index > toolkitExt.GetCategoryData().GetLeafCategories().Count - 1)
			{
				str = "";
			}
			else
			{
				str = ((ChartDataPoint2)toolkitExt.GetCategoryData().GetLeafCategories()[index]).GetValue().ToString();
			}
			RectangleF layoutRectangle = new RectangleF(x + i * num2, (float)(y + A_1.GetVerticalPadding()), num2, (float)(A_1.GetCategoryRowHeight() - A_1.GetVerticalPadding()));
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.LineAlignment = StringAlignment.Near;
			format.Alignment = StringAlignment.Center;
			A_0.DrawString(str, font, brush, layoutRectangle, format);
		}

		ArrayList[] labels = toolkitExt.GetCategoryData().GetCategoryLevels();
		// Level rows are drawn only when levels exist and there is at least one leaf category.
		if (labels != null && labels.Length > 0 && toolkitExt.GetCategoryData().GetLeafCategories().Count > 0)
		{
			ValueAxis axis = toolkitExt.GetCategoryAxis();
			float padding = A_1.GetVerticalPadding();
			IList firstLevel = labels[0];
			ChartDataPoint2 firstPoint = (ChartDataPoint2)firstLevel[0];
			string firstText = TableCellPainter.FormatValue(firstPoint.GetValue(), firstPoint.GetNumberFormat(), firstPoint.IsLinked());
			TextMeasurer.MeasureText(axis.GetModel().GetRenderContext(), firstText, 0, font, new Size(width, A_1.GetHeaderHeight()), TextAlignment.Center, TextAlignment.Center);
			float top = y;
			// On a reversed axis the level cursor starts at the right edge and walks leftwards.
			float startX = reversed ? rec1.Right : rec1.Left;
			// Passing false stacks levels upward from the top of the body, into the header area.
			// Vertical separators run from y down to each level's baseline.
			DrawCategoryLevels(A_0, labels, startX, rec2.Top, padding, false, axis, (double)num2, A_1, TextAlignment.Center, top, rec1, false);
		}

		float rowTop = rec2.Top;
		for (int j = 0; j < list.Count; j++)
		{
			ChartSeries2 series = ((ChartNode)list[j]).GetSeries();
			PointF textOrigin = new PointF((float)(rec2.Left + A_1.GetHorizontalPadding()), rowTop + A_1.GetVerticalPadding());
			float textWidth = series.EntrySize.Width;
			float textHeight = series.EntrySize.Height;
			if (A_1.ShowLegendKeys())
			{
				// The key sits at the key spacing inside the name column. The name text is then
				// shifted right, and narrowed, by spacing plus key width.
				RectangleF keyRect = new RectangleF((float)(rec2.Left + A_1.GetKeySpacing()), rowTop + A_1.GetVerticalPadding(), (float)A_1.GetKeyWidth(), A_1.GetKeyHeight());
				DrawLegendItem(A_0, A_1, keyRect, series);
				textOrigin.X += A_1.GetKeySpacing() + A_1.GetKeyWidth();
				textWidth -= A_1.GetKeySpacing() + A_1.GetKeyWidth();
			}
			string name = series.GetName();
			RectangleF nameRect = new RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
			StringFormat nameFormat = new StringFormat(StringFormat.GenericTypographic);
			A_0.DrawString(name, font, brush, nameRect, nameFormat);

			for (int k = 0; k < series.GetPoints().Count; k++)
			{
				// A separator is drawn after each value cell except the last, at x + (k + 1) *
				// column width. It is drawn before the empty-point check, so blank cells still
				// keep their grid lines.
				if (A_1.HasVerticalBorder() && k < series.GetPoints().Count - 1)
				{
					float lineX = x + (k + 1) * num2;
					PenFactory.DrawLine(A_0, lineX, rowTop, lineX, rowTop + series.EntrySize.Height, A_1.GetBorderLine());
				}
				int pointIndex = k;
				if (reversed)
				{
					// Reversed mapping. Column 0 shows the series' last point.
					pointIndex = series.GetPoints().Count - k - 1;
				}
				DataPoint2 point = series.GetPoints().GetPoint(pointIndex);
				if (point.IsEmpty())
				{
					continue;
				}
				string text = TableCellPainter.FormatValue(point.GetValue(), point.GetNumberFormat(), point.IsLinked());
				// The cell is inset by the vertical padding at top and bottom of the row's entry
				// height.
				RectangleF cellRect = new RectangleF(x + k * num2, rowTop + A_1.GetVerticalPadding(), num2, (float)(series.EntrySize.Height - 2 * A_1.GetVerticalPadding()));
				StringFormat cellFormat = new StringFormat(StringFormat.GenericTypographic);
				cellFormat.Alignment = StringAlignment.Center;
				cellFormat.LineAlignment = StringAlignment.Near;
				A_0.DrawString(text, font, brush, cellRect, cellFormat);
			}
			// Advances by the same entry heights used for the horizontal separators, keeping text
			// and lines aligned.
			rowTop += series.EntrySize.Height;
		}

		if (toolkitExt.GetChartSettings().GetRendering().UseAntiAlias())
		{
			toolkitExt.GetRenderContext().SetTextRenderingHint(textRenderingHint);
		}
	}
    /// <summary>
    /// Chooses the key shape by series type. Bubble series get a filled square of marker size,
    /// centred vertically. Other non-line series get a bar spanning the key width and marker size
    /// tall. Line series get a horizontal line through the middle plus a centred marker, unless the
    /// marker kind is None.
    /// </summary>
    internal static void DrawLegendItem(RenderContext3 A_0, ChartOptions A_1, RectangleF rect, ChartSeries2 origin)
	{
		if (origin.GetChartType() == ChartType_Chart.Bubble || origin.GetChartType() == ChartType_Chart.Bubble3D)
		{
			float size = A_1.GetMarkerSize();
			RectangleF rectF = new RectangleF(rect.X, rect.Y + (rect.Height - size) / 2f, size, size);
			Brush brush = BrushFactory.CreateBrush(origin.GetFill(), rectF);
			Pen pen2 = PenFactory.CreatePen(origin.GetLine());
			A_0.FillRectangle(brush, rectF);
			A_0.DrawRectangle(pen2, rectF);
			return;
		}
		if (!origin.IsLineType())
		{
			float barWidth = rect.Width;
			float barHeight = A_1.GetMarkerSize();
			RectangleF barRect = new RectangleF(rect.X, rect.Y + rect.Height / 2f - barHeight / 2f, barWidth, barHeight);
			BrushFactory.FillRectangle(A_0, barRect, origin.GetFill());
			PenFactory.DrawRectangle(A_0, barRect, origin.GetLine());
			return;
		}
		if (origin.GetLine().IsVisible())
		{
			PenFactory.DrawLine(A_0, rect.X, rect.Y + rect.Height / 2f, rect.X + rect.Width, rect.Y + rect.Height / 2f, origin.GetLine());
		}
		if (origin.GetMarker().GetKind() == ShapeKind3.None)
		{
			return;
		}
		float centerX = rect.X + rect.Width / 2f;
		float centerY = rect.Y + rect.Height / 2f;
		float markerSize;
		if (origin.GetMarker().GetSize() != 0)
		{
			// Converts the source marker size from pixels at the device DPI to points. Example: 20
			// at 96 dpi gives 15.
			int num = (int)(origin.GetSourceMarker().GetSize() * 72 / A_0.GetDpi());
			// A marker that fits within the scaled key height is drawn at its own size.
			if (num <= rect.Height * ShapeDrawer2.MarkerScale)
			{
				markerSize = origin.GetMarker().GetSize();
			}
			else
			{
				// For a larger marker, its ratio to the bubble scale is capped at 1. The marker
				// then grows to between one and two times the scaled key height, and is converted
				// back to pixels, rounded to the nearest whole value.
				float num2 = num / origin.GetModel().GetChartSettings().GetBubbleScale();
				if (num2 > 1f)
				{
					num2 = 1f;
				}
				markerSize = rect.Height * ShapeDrawer2.MarkerScale * (1f + num2);
				markerSize = (int)(markerSize * A_0.GetDpi() / 72f + 0.5);
			}
		}
		else
		{
			// A zero marker size falls back to the scaled key height.
			markerSize = rect.Height * ShapeDrawer2.MarkerScale;
		}
		ShapeDrawer2.DrawMarker(A_0, centerX, centerY, origin.GetMarker(), markerSize);
	}
	/// <summary>
	/// Draws the grouped category labels level by level. All labels in a level share one box size,
	/// the largest label in that level. Each label is centred over the span of leaf columns it
	/// covers. The x cursor advances by that span, to the right or to the left on a reversed axis.
	/// After each level the baseline moves down when A_5 is true, otherwise up, by padding plus
	/// label height.
	/// </summary>
	private static void DrawCategoryLevels(RenderContext3 A_0, ArrayList[] A_1, float A_2, float A_3, float A_4, bool A_5, ValueAxis A_6, double A_7, ChartOptions A_8, TextAlignment A_9, float A_10, Rectangle A_11, bool A_12)
	{
		int rotation = 0;
		float num2 = A_3;
		// Labels are measured within one column width and half the frame height.
		SizeF sizeF = new SizeF((float)A_7, A_11.Height / 2f);

		for (int i = 0; i < A_1.Length; i++)
		{
            IList list = A_1[i];
            Size size = MeasureEntries(A_0, list, rotation, A_8, sizeF);
            float num3 = A_2;
			for (int j = 0; j < list.Count; j++)
			{
                ChartDataPoint2 point = (ChartDataPoint2)list[j];
				string s = TableCellPainter.FormatValue(point.GetValue(), point.GetNumberFormat(), point.IsLinked());
				int num5 = ChartLabelLayout3.CountNestedItems(point);
				// Span of the label across leaf columns. Example: 3 leaves at 75 each give 225, so
				// an unreversed label is centred at cursor + 112.5.
				float num6 = (float)(num5 * A_7);
				float x;
				if (A_6.IsReversed())
				{
					x = num3 - num6 / 2f - size.Width / 2;
				}
				else
				{
					x = num3 + num6 / 2f - size.Width / 2;
				}
                float y = A_5 ? num2 : num2 - size.Height;
                ChartLabelLayout3.DrawLabel(A_0, Rectangle.Round(new RectangleF(x, y, size.Width, size.Height)), s, rotation, A_8.GetFont(), A_8.GetTextColor(), TextAlignment.Center, A_9);

				if (A_6.GetModel().GetDataTable().HasVerticalBorder())
				{
					// The separator at the label's leading edge runs from A_10 to the baseline.
					// Child separators then reach one level further.
					PenFactory.DrawLine(A_0, num3, A_10, num3, num2, A_8.GetBorderLine());
					float nextY = A_5 ? num2 + (A_4 + size.Height) : num2 - (A_4 + size.Height);
					if (point.GetChildren() != null)
						DrawLevelSeparators(A_0, point.GetChildren(), num3, A_10, nextY, A_5, A_6, A_7);
				}

				if (A_6.IsReversed())
				{
					num3 -= num6;
				}
				else
				{
					num3 += num6;
				}
            }
			// Closing separator at the trailing edge of the level's last label.
			if (A_6.GetModel().GetDataTable().HasVerticalBorder())
			{
				PenFactory.DrawLine(A_0, num3, A_10, num3, num2, A_8.GetBorderLine());
			}
			if (A_5)
			{
				num2 += A_4 + size.Height;
			}
			else
			{
				num2 -= A_4 + size.Height;
			}
		}
	}

    /// <summary>
    /// Width and height are maximised independently, so the result may match no single label.
    /// Example: (40,12) and (30,18) give (40,18). An empty list gives (0,0).
    /// </summary>
    internal static Size MeasureEntries(RenderContext3 A_0, IList A_1, int A_2, ChartOptions A_3, SizeF A_4)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < A_1.Count; i++)
		{
			ChartDataPoint2 point = (ChartDataPoint2)A_1[i];
			string s = TableCellPainter.FormatValue(point.GetValue(), point.GetNumberFormat(), point.IsLinked());
			Size sizeExt = TextMeasurer.MeasureText(A_0, s, A_2, A_3.GetFont(), A_4, TextAlignment.Center, TextAlignment.Center);
			if (sizeExt.Width > num2)
			{
				num2 = sizeExt.Width;
			}
			if (sizeExt.Height > num)
			{
				num = sizeExt.Height;
			}
		}
		return new Size(num2, num);
	}
	/// <summary>
	/// The cursor moves past each child's span before drawing, so lines mark the trailing edge of
	/// every child, from A_3 to A_4. The pen comes from the axis model's data table options.
	/// </summary>
	private static void DrawLevelSeparators(RenderContext3 A_0, IItemList A_1, float A_2, float A_3, float A_4, bool A_5, ValueAxis A_6, double A_7)
	{
		float num = A_2;
		for (int i = 0; i < A_1.Count; i++)
		{
			ChartDataPoint2 point = (ChartDataPoint2)(object)A_1.GetItem(i);
			int num4 = ChartLabelLayout3.CountNestedItems(point);
			float num5 = (float)(num4 * A_7);
			if (A_6.IsReversed())
			{
				num -= num5;
			}
			else
			{
				num += num5;
			}
			PenFactory.DrawLine(A_0, num, A_3, num, A_4, A_6.GetModel().GetDataTableOptions().GetBorderLine());
		}
	}
    /// <summary>
    /// Returns (0,0) without a data table. Each series name is measured within a third of the area,
    /// less the key space. Padding is then added on both sides and the key space added back. The
    /// rounded result is stored as the series' EntrySize, which DrawLegend uses for row heights.
    /// The function returns the widest entry and the sum of all entry heights. Example: text 50x14,
    /// padding 3 and 2, key spacing 4 and key width 10 give 70x18.
    /// </summary>
    internal static Size MeasureLegendBounds(RenderContext3 A_0, ChartOptions A_1, Rectangle A_2)
	{
		if (!A_1.GetModel().HasDataTable())
		{
			return new Size(0, 0);
		}
		SizeF sizeF = new SizeF(A_2.Width / 3, A_2.Height / 3);
		int num = A_1.GetKeyWidth();
		if (A_1.ShowLegendKeys())
		{
			sizeF.Width -= A_1.GetKeySpacing() + num;
		}
		SizeF sizeF2 = new SizeF(0f, 0f);
		EntryCollection2 entries = A_1.GetSeriesEntries();
		for (int i = 0; i < entries.Count; i++)
		{
			// Entries are looked up by id from 0 to Count - 1.
			ChartNode node = entries.FindSegmentById(i);
			ChartSeries2 series = node.GetSeries();
			string text = series.GetName();
			SizeF sizeExt = TextMeasurer.MeasureTextF(A_0, text, A_1.GetFont(), sizeF);
			sizeExt.Width += 2 * A_1.GetHorizontalPadding();
			sizeExt.Height += 2 * A_1.GetVerticalPadding();
			if (A_1.ShowLegendKeys())
			{
				sizeExt.Width += A_1.GetKeySpacing() + num;
			}
			series.EntrySize = new Size(MathUtil.Round(sizeExt.Width), MathUtil.Round(sizeExt.Height));
			if (sizeF2.Width < sizeExt.Width)
			{
				sizeF2.Width = sizeExt.Width;
			}
			sizeF2.Height += sizeExt.Height;
		}
		return new Size(MathUtil.Round(sizeF2.Width), MathUtil.Round(sizeF2.Height));
	}
	/// <summary>
	/// Returns the header height made of the category row plus all level rows. It also stores the
	/// category row height that DrawLegend uses. The sample text gives a reference line height that
	/// caps labels at two lines.
	/// </summary>
	internal static int CalculateLegendHeight(RenderContext3 A_0, ChartOptions A_1, System.Drawing.Rectangle A_2)
	{
		int height = 7;
		Size sizeExt = TextMeasurer.MeasureLine(A_0, TextLineFormatCollection.BuildSampleText("", height), A_1.GetFont());
		int num = 0;
		Font font = A_1.GetFont();
		ChartModel2 toolkitExt = A_1.GetModel();
		System.Collections.ArrayList arrayList = toolkitExt.GetCategoryData().GetLeafCategories();
		System.Collections.ArrayList[] array = toolkitExt.GetCategoryData().GetCategoryLevels();
		float num2 = (float)A_2.Width / (float)arrayList.Count;
		SizeF sizeF = new SizeF(num2, A_2.Height / 2f);
		Size a = new Size(0, 0);
		if (arrayList.Count > 0)
		{
			for (int i = 0; i < arrayList.Count; i++)
			{
				ChartDataPoint2 point = (ChartDataPoint2)arrayList[i];
				string s = TableCellPainter.FormatValue(point.GetValue(), point.GetNumberFormat(), point.IsLinked());
				Size sizeExt2 = TextMeasurer.MeasureText(A_0, s, 0, font, sizeF, TextAlignment.Center, TextAlignment.Center);
				if (a.Width < sizeExt2.Width)
				{
					a.Width = sizeExt2.Width;
				}
				if (a.Height < sizeExt2.Height)
				{
					a.Height = sizeExt2.Height;
				}
			}
		}
		else
		{
			// Without leaf categories the row height comes from the sample text, so the row keeps
			// a height.
			a = TextMeasurer.MeasureText(A_0, TextLineFormatCollection.BuildSampleText("", height), 0, font, sizeF, TextAlignment.Center, TextAlignment.Center);
		}
		// Example: line height 15 and tallest label 40 give a capped height of 30.
		if (a.Height > sizeExt.Height * 2)
		{
			a.Height = sizeExt.Height * 2;
		}
		// Example: 30 plus twice a padding of 4 gives a row height of 38.
		A_1.SetCategoryRowHeight(a.Height + A_1.GetVerticalPadding() * 2);
		num += A_1.GetCategoryRowHeight();
		int levelsHeight = 0;
		if (array != null && array.Length > 0 && arrayList.Count > 0)
		{
			// Each level adds one padding plus its tallest label. Example: 2 levels with padding 4
			// add 8 plus both label heights.
			num += A_1.GetVerticalPadding() * array.Length;
			for (int j = 0; j < array.Length; j++)
			{
				System.Collections.IList list = array[j];
				Size sizeExt3 = MeasureEntries(A_0, list, 0, A_1, sizeF);
				levelsHeight += sizeExt3.Height;
			}
		}
		num += levelsHeight;
		return num;
	}
}
