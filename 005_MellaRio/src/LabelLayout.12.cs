/*
 * Lays out and draws axis labels arranged in rows of cells, along with the text-drawing routines
 * they use. LayoutCellRows walks the rows and keeps a running position. It advances that position
 * by each cell's leaf count times a per-leaf spacing, centres each label over its span, draws
 * separators through the canvas grid lines, and passes nested children to LayoutNodeChildren for
 * more separators. The three rectangle-based text routines share one pattern: translate to the box
 * centre, rotate, draw, then reset the transform; DrawAngledText instead anchors text at a point
 * and shortens it to fit a width. MeasureGrid measures each category label and stores the largest
 * size on the canvas, and UpdateSelectionState sets value and series axis layout modes from the
 * category axis state.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
	/// <summary>
	/// Each element of A_1 is one row of CellValue4 items. Rows stack from A_3, each moving by
	/// label height plus the gap A_4, toward larger coordinates when A_5 is true and smaller ones
	/// otherwise. Within a row, positions run from A_2 and move toward smaller values when the
	/// canvas is reversed. A_12 chooses which side of A_11 is split among the cells when limiting
	/// the measured size.
	/// </summary>
	private static void LayoutCellRows(RenderContext A_0, ArrayList[] A_1, float A_2, float A_3, float A_4, bool A_5, Canvas2 A_6, double A_7, LabelStyle A_8, TextAlignment A_9, float A_10, Rectangle A_11, bool A_12)
	{
		PlotArea2 plotArea = A_8.GetCanvas().GetPlotArea();
		IList list = null;
		float num = A_2;
		float num2 = A_3;
		// num3 stays 0 and is passed as the rotation, so these labels take the unrotated branch of
		// DrawTrimmedRotatedText.
		int num3 = 0;
		SizeF sizeF = default(SizeF);
		foreach (ArrayList arrayList in A_1)
		{
			list = arrayList;
			sizeF = new SizeF(0f, 0f);
			if (A_12)
			{
				// Rectangle sizes are int, so this division truncates before conversion: a height
				// of 100 split over 3 cells gives 33.
				sizeF.Height = A_11.Height / list.Count;
				sizeF.Width = (float)A_11.Width * 0.5f;
			}
			else
			{
				sizeF.Width = A_11.Width / list.Count;
				sizeF.Height = (float)A_11.Height * 0.5f;
			}
			// One size is measured for the whole row and used for every label in it.
			Size size = MeasureTextBlock(A_0, list, num3, A_8, sizeF);
			num = A_2;
			for (int i = 0; i < list.Count; i++)
			{
				CellValue4 cellValue = (CellValue4)list[i];
				string text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), cellValue.GetValue(), cellValue.GetFormatString(), cellValue.GetFormatId());
				// The span is leaf count times A_7. For example, 3 leaves at 20 give 60, so from
				// num = 100 on a non-reversed canvas the label is centred at 130 and the next cell
				// starts at 160.
				int num4 = SumNestedCounts(cellValue);
				float num5 = (float)(num4 * A_7);
				float x;
				if (A_6.IsReversed())
				{
					x = num - num5 / 2f - size.Width / 2;
				}
				else
				{
					x = num + num5 / 2f - size.Width / 2;
				}
				float num6 = num2;
				// When rows grow toward smaller coordinates, the label box ends at num2 instead of
				// starting there.
				if (!A_5)
				{
					num6 = num2 - size.Height;
				}
				RectangleF rectangleF = new RectangleF(x, num6, size.Width, size.Height);
				DrawTrimmedRotatedText(A_0, Rectangle.Round(rectangleF), text, num3, A_8.GetFont(), A_8.GetColor(), TextAlignment.Center, A_9);
				// A separator is drawn at the leading edge of each cell, from A_10 to the current
				// row edge; the trailing edge of the last cell gets its line after the loop.
				A_6.GetGridLines().DrawLine(num, A_10, num, num2);
				// Child separators reach one row further out than the current edge, by the gap
				// plus this row's label height.
				if (A_6.GetLabelPosition() != LabelPosition4.Fixed && cellValue.GetChildren() != null)
				{
					float num7;
					if (A_5)
					{
						num7 = num2 + (A_4 + size.Height);
					}
					else
					{
						num7 = num2 - (A_4 + size.Height);
					}
					LayoutNodeChildren(A_0, cellValue.GetChildren(), num, A_10, num7, A_5, A_6, A_7);
				}
				if (A_6.IsReversed())
				{
					num -= num5;
				}
				else
				{
					num += num5;
				}
			}
			// Closes the row with a line at the position after its last cell.
			A_6.GetGridLines().DrawLine(num, A_10, num, num2);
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
	/// Draws a separator at the trailing edge of each child span, starting from A_2 and stepping by
	/// leaf count times A_7 in the canvas direction. The caller draws the line at A_2 itself.
	/// Example: A_2 = 100 and A_7 = 10 with children of 2 and 3 leaves give lines at 120 and 150,
	/// each running from A_3 to A_4.
	/// </summary>
	private static void LayoutNodeChildren(RenderContext A_0, NodeList2 A_1, float A_2, float A_3, float A_4, bool A_5, Canvas2 A_6, double A_7)
	{
		float num = A_2;
		int i = 0;
		while (i < A_1.Count)
		{
			CellValue4 cellValue = (CellValue4)(object)A_1.GetItem(i);
			int num2 = SumNestedCounts(cellValue);
			float num3 = (float)(num2 * A_7);
			if (A_6.IsReversed())
			{
				num -= num3;
			}
			else
			{
				num += num3;
			}
			A_6.GetGridLines().DrawLine(num, A_3, num, A_4);
			i++;
		}
	}

	/// <summary>
	/// Maps the display mode to the matching axis of the plot area; any other mode yields null, so
	/// callers must check the result.
	/// </summary>
	internal static Canvas2 SelectRangeTarget(Canvas2 A_0)
	{
		Canvas2 canvas;
		switch (A_0.GetDisplayMode())
		{
		case DisplayMode.Category:
			canvas = A_0.GetPlotArea().GetCategoryAxis();
			break;
		case DisplayMode.Value:
			canvas = A_0.GetPlotArea().GetValueAxis();
			break;
		case DisplayMode.SecondaryCategory:
			canvas = A_0.GetPlotArea().GetSecondaryCategoryAxis();
			break;
		case DisplayMode.SecondaryValue:
			canvas = A_0.GetPlotArea().GetSecondaryValueAxis();
			break;
		default:
			canvas = null;
			break;
		}
		return canvas;
	}

	public static void DrawRotatedText(RenderContext A_0, Rectangle A_1, string A_2, int A_3, Font A_4, Color A_5, TextAlignment A_6, TextAlignment A_7)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(A_6);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(A_7);
		// The branch is picked by the absolute angle, so -90 and 90 share the swapped-box path,
		// but the rotation itself uses the signed value.
		int num = Math.Abs(A_3);
		switch (num)
		{
		case 0:
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			break;
		case 90:
			// The rotation is about the box centre, and the box is rebuilt around the origin with
			// width and height swapped. For example, a 20 x 100 box becomes 100 x 20 starting at
			// (-50, -10).
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform((float)((-1) * A_3));
			A_1 = new Rectangle(-A_1.Height / 2, -A_1.Width / 2, A_1.Height, A_1.Width);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			A_0.ResetTransform();
			break;
		default:
		{
			// The diagonal is the longest line that fits in the box, so it serves as the measuring
			// width (30 x 40 gives 50). NoWrap replaces all flags, which keeps the text on one
			// line.
			double num2 = Math.Sqrt(Math.Pow(A_1.Width, 2.0) + Math.Pow(A_1.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = A_0.MeasureString(A_2, A_4, (int)num2, stringFormat);
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform((float)((-1) * A_3));
			// The measured size is centred on the origin, which after the transforms is the box
			// centre.
			RectangleF rectangleF = new RectangleF((0f - sizeF.Width) / 2f, (0f - sizeF.Height) / 2f, sizeF.Width, sizeF.Height);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), rectangleF, stringFormat);
			A_0.ResetTransform();
			break;
		}
		}
	}

	/// <summary>
	/// Uses the same three branches as DrawRotatedText but with a typographic format; only the
	/// 90-degree branch trims with an ellipsis.
	/// </summary>
	public static void DrawTrimmedRotatedText(RenderContext A_0, Rectangle A_1, string A_2, int A_3, Font A_4, Color A_5, TextAlignment A_6, TextAlignment A_7)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(A_6);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(A_7);
		int num = Math.Abs(A_3);
		switch (num)
		{
		case 0:
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			break;
		case 90:
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform((float)((-1) * A_3));
			A_1 = new Rectangle(-A_1.Height / 2, -A_1.Width / 2, A_1.Height, A_1.Width);
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			A_0.ResetTransform();
			break;
		default:
		{
			double num2 = Math.Sqrt(Math.Pow(A_1.Width, 2.0) + Math.Pow(A_1.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = A_0.MeasureString(A_2, A_4, (int)num2, stringFormat);
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform((float)((-1) * A_3));
			RectangleF rectangleF = new RectangleF((0f - sizeF.Width) / 2f, (0f - sizeF.Height) / 2f, sizeF.Width, sizeF.Height);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), rectangleF, stringFormat);
			A_0.ResetTransform();
			break;
		}
		}
	}

	/// <summary>
	/// Anchors text at point A_2, rotated by A_4 degrees, and shortens it so its horizontal
	/// footprint fits A_3.Width. Angles outside -90..90, and 0, throw.
	/// </summary>
	internal static void DrawAngledText(RenderContext A_0, string A_1, PointF A_2, SizeF A_3, int A_4, Font A_5, Color A_6, AlignmentMode A_7)
	{
		if (A_4 > 90 || A_4 < -90 || A_4 == 0)
		{
			throw new Exception("");
		}
		float num = 0f;
		SolidBrush brush = new SolidBrush(A_6);
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		SizeF sizeF = A_0.MeasureString(A_1, A_5, A_2, new StringFormat(StringFormat.GenericTypographic));
		double num2 = Math.Abs(A_4) / 180.0 * Math.PI;
		// The horizontal footprint of the rotated text is its width times cos plus its height
		// times sin.
		float num3 = (float)(sizeF.Width * Math.Cos(num2) + sizeF.Height * Math.Sin(num2));
		if (num3 <= A_3.Width)
		{
			num = sizeF.Width;
		}
		else
		{
			// Solves w cos + h sin = available width for w. Example: at 45 degrees, 100 x 10 text
			// has a footprint of about 77.8; with 50 available, the width becomes (50 - 7.07) /
			// 0.707, about 60.7, and ellipsis trimming cuts the rest.
			num = (float)(((double)A_3.Width - (double)sizeF.Height * Math.Sin(num2)) / Math.Cos(num2));
		}
		// Half of the extent that the text height adds after rotation, used to shift the box along
		// the rotated line away from the anchor.
		float num4 = (float)(sizeF.Height * Math.Sin(num2)) / 2f;
		A_0.TranslateTransform(A_2.X, A_2.Y);
		A_0.RotateTransform((float)(-A_4));
		RectangleF rectangleF = RectangleF.Empty;
		if (A_7 == AlignmentMode.Auto || A_7 == AlignmentMode.Opposite)
		{
			// Auto aligns far, so the text ends at the anchor, for positive angles; Opposite does
			// so for negative angles.
			bool alignFar = (A_7 == AlignmentMode.Auto) ? (A_4 > 0) : (A_4 < 0);
			if (alignFar)
			{
				rectangleF = new RectangleF(-num, 0f, num, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				A_0.TranslateTransform(0f - num4, 0f);
			}
			else
			{
				rectangleF = new RectangleF(0f, 0f, num, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				A_0.TranslateTransform(num4, 0f);
			}
			// Centres the box vertically on the rotated line through the anchor.
			rectangleF.Y -= sizeF.Height / 2f;
		}
		else if (A_7 == AlignmentMode.Right)
		{
			rectangleF = new RectangleF(-num, -sizeF.Height / 2f, num, sizeF.Height);
			stringFormat.Alignment = StringAlignment.Far;
			A_0.TranslateTransform(0f - num4, 0f);
		}
		else
		{
			rectangleF = new RectangleF(0f, -sizeF.Height / 2f, num, sizeF.Height);
			stringFormat.Alignment = StringAlignment.Near;
			A_0.TranslateTransform(num4, 0f);
		}
		rectangleF.Height += 3f;
		A_0.DrawString(A_1, A_5, brush, rectangleF, stringFormat);
		A_0.ResetTransform();
	}

	/// <summary>
	/// Trims with an ellipsis and sets LineLimit, so only whole lines show. The default branch
	/// replaces FormatFlags with NoWrap, which drops LineLimit but keeps the trimming.
	/// </summary>
	public static void DrawEllipsizedText(RenderContext A_0, Rectangle A_1, string A_2, int A_3, Font A_4, Color A_5, TextAlignment A_6, TextAlignment A_7)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextLayoutHelper.ToStringAlignment(A_6);
		stringFormat.LineAlignment = TextLayoutHelper.ToStringAlignment(A_7);
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int num = Math.Abs(A_3);
		switch (num)
		{
		case 0:
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			break;
		case 90:
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform((float)((-1) * A_3));
			A_1 = new Rectangle(-A_1.Height / 2, -A_1.Width / 2, A_1.Height, A_1.Width);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			A_0.ResetTransform();
			break;
		default:
		{
			double num2 = Math.Sqrt(Math.Pow(A_1.Width, 2.0) + Math.Pow(A_1.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = A_0.MeasureString(A_2, A_4, (int)num2, stringFormat);
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform((float)((-1) * A_3));
			RectangleF rectangleF = new RectangleF((0f - sizeF.Width) / 2f, (0f - sizeF.Height) / 2f, sizeF.Width, sizeF.Height);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), rectangleF, stringFormat);
			A_0.ResetTransform();
			break;
		}
		}
	}

	/// <summary>
	/// Returns unchanged when settings are locked or a cross index of 0 or more is set. A category
	/// axis whose minimum equals its maximum turns off layout and auto layout on the value and
	/// series axes. Otherwise both axes get layout None only when the value axis is High or the
	/// category axis is not reversed.
	/// </summary>
	internal static void UpdateSelectionState(PlotArea2 A_0)
	{
		if (A_0.GetSettings().IsLocked())
		{
			return;
		}
		bool flag = false;
		if (A_0.GetCategoryAxis().GetMinimum() == A_0.GetCategoryAxis().GetMaximum())
		{
			flag = true;
		}
		if (A_0.GetCrossIndex() >= 0)
		{
			return;
		}
		if (flag)
		{
			A_0.GetValueAxis().SetLayoutMode(LayoutMode2.None);
			A_0.GetSeriesAxis().SetLayoutMode(LayoutMode2.None);
			A_0.GetValueAxis().SetAutoLayout(false);
			A_0.GetSeriesAxis().SetAutoLayout(false);
			return;
		}
		if (A_0.GetValueAxis().GetLayoutMode() == LayoutMode2.High || !A_0.GetCategoryAxis().IsReversed())
		{
			A_0.GetValueAxis().SetLayoutMode(LayoutMode2.None);
			A_0.GetSeriesAxis().SetLayoutMode(LayoutMode2.None);
		}
	}

	/// <summary>
	/// Returns a zero size when layout is None or A_2 is empty. Otherwise it measures each label
	/// against a cell whose width is the bounds width per item times the skip count and whose
	/// height is half the bounds height, then stores and returns the largest width and height
	/// found.
	/// </summary>
	internal static Size MeasureGrid(RenderContext A_0, Canvas2 A_1, ArrayList A_2, Rectangle A_3)
	{
		if (A_1.GetLayoutMode() == LayoutMode2.None)
		{
			return new Size(0, 0);
		}
		if (A_2.Count == 0)
		{
			return new Size(0, 0);
		}
		LabelStyle style = A_1.GetLabelStyle();
		int num = 250;
		SizeF sizeF = new SizeF(0f, 0f);
		int count = A_2.Count;
		// Integer division comes first: width 405 with 8 items and skip 2 gives 50 * 2 = 100.
		sizeF.Width = (float)(A_3.Width / count * A_1.GetSkipCount());
		sizeF.Height = A_3.Height * 0.5f;
		int num4 = 0;
		int num5 = 0;
		int i = 0;
		string text;
		for (; i < A_2.Count; i++)
		{
			// Text is read from CategoryValues at the same index as A_2, so CategoryValues needs
			// at least A_2.Count entries.
			text = FormatCellValue(A_1, A_1.CategoryValues[i]);
			Size size = TextLayoutHelper.MeasureTextSize2(A_0, text, style.GetRotation(), style.GetFont(), sizeF, TextAlignment.Center, TextAlignment.Center);
			if (num4 < size.Width)
			{
				num4 = size.Width;
			}
			if (num5 < size.Height)
			{
				num5 = size.Height;
			}
			// On the first pass only, the label distance is set from a sample measured with the
			// plot area's render context against the whole bounds, scaled by the style offset and
			// divided by 250.
			if (i == 0)
			{
				Size sampleSize = TextLayoutHelper.MeasureTextSize2(A_1.GetPlotArea().GetRenderContext(), "", style.GetRotation(), style.GetFont(), A_3.Size, TextAlignment.Center, TextAlignment.Center);
				A_1.GetLabelStyle().SetDistance(sampleSize.Width * A_1.GetLabelStyle().GetOffset() / num);
			}
		}
		A_1.LabelWidth = num4;
		A_1.LabelHeight = num5;
		return new Size(num4, num5);
	}
}
