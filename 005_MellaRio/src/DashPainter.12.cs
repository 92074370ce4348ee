/*
 * Draws multi-level category labels, their divider lines and rotated or clipped text on a
 * RenderContext. LayoutColumns takes one label level at a time. It centres each item's text over a
 * span scaled by its leaf count, draws dividers, and passes the children to LayoutCells for inner
 * dividers. It then steps the row offset to the next level. The text helpers translate and rotate
 * the context, draw, then call ResetTransform. ResolveCellFormat maps an axis kind to another axis
 * of the same chart, and ResetPaintState adjusts axis crossing for a flat value range with a
 * negative gap width.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct DashPainter
{
	/// <summary>
	/// The cell size is A_11 split by the item count along one side and halved along the other,
	/// chosen by A_12. This is integer division before the cast: a height of 100 with 3 items gives
	/// 33. A level with no items throws DivideByZeroException.
	/// </summary>
	private static void LayoutColumns(RenderContext A_0, ArrayList[] A_1, float A_2, float A_3, float A_4, bool A_5, ValueAxis A_6, double A_7, CellStyle5 A_8, TextAlignment A_9, float A_10, Rectangle A_11, bool A_12)
	{
		IList list = null;
		SizeF sizeF = default(SizeF);
		Size size = default(Size);
		int num = 0;
		float num2 = default(float);
		float value = A_3;
		float num3 = default(float);
		LabelItem2 item;
		string text = default(string);
		int num4 = default(int);
		for (int i = 0; i < A_1.Length; i++)
		{
			list = A_1[i];
			sizeF.Width = 0f;
			sizeF.Height = 0f;
			num = 0;
			if (A_12)
			{
				sizeF.Height = (float)(A_11.Height / list.Count);
				sizeF.Width = (float)A_11.Width * 0.5f;
			}
			else
			{
				sizeF.Width = (float)(A_11.Width / list.Count);
				sizeF.Height = (float)A_11.Height * 0.5f;
			}
			// num stays 0, so labels are measured and drawn unrotated.
			size = MeasureWrappedText(A_0, list, num, A_8, sizeF);
			num2 = A_2;
			for (int j = 0; j < list.Count; j++)
			{
				item = (LabelItem2)list[j];
				text = TextFormatter.FormatLabel(A_6.GetChart().GetFormatContext(), item.GetValue(), item.GetFormat(), item.GetText());
				num4 = CountLeafNodes(item);
				// The span is the leaf count times the unit width A_7. For example, 3 leaves at 20
				// give 60, so the text centre sits 30 past num2 and is shifted back by half the
				// measured width.
				float span = (float)((double)num4 * A_7);
				// On a reversed axis the spans run toward smaller coordinates, so the centre is
				// taken on the minus side.
				if (A_6.IsReversed())
				{
					num3 = num2 - span / 2f - (float)(size.Width / 2);
				}
				else
				{
					num3 = num2 + span / 2f - (float)(size.Width / 2);
				}
				float height = value;
				// When A_5 is false, rows stack the other way, so the label's top edge is the row
				// offset minus its height.
				if (!A_5)
				{
					height -= (float)size.Height;
				}
				RectangleF rectangleF = new RectangleF(num3, height, (float)size.Width, (float)size.Height);
				DrawRotatedText(A_0, Rectangle.Round(rectangleF), text, num, A_8.GetFont(), A_8.GetColor(), TextAlignment.Center, A_9);
				// This divider marks the start of the item's span and runs from A_10 to the
				// current row offset.
				StrokeDrawer.DrawLineSegment(A_0, num2, A_10, num2, value, A_6.GetBorder());
				// Children get inner dividers only when label alignment is not Text.
				if (A_6.GetLabelAlignment() != Alignment3.Text && item.GetChildren() != null)
				{
					float num5;
					if (A_5)
					{
						// The children's dividers end one row (gap A_4 plus text height) beyond
						// this level.
						num5 = value + (A_4 + (float)size.Height);
					}
					else
					{
						num5 = value - (A_4 + (float)size.Height);
					}
					LayoutCells(A_0, item.GetChildren(), num2, A_10, num5, A_5, A_6, A_7);
				}
				if (A_6.IsReversed())
				{
					num2 -= span;
				}
				else
				{
					num2 += span;
				}
			}
			// This closing divider marks the end of the level's last span.
			StrokeDrawer.DrawLineSegment(A_0, num2, A_10, num2, value, A_6.GetBorder());
			if (A_5)
			{
				value += A_4 + (float)size.Height;
			}
			else
			{
				value -= A_4 + (float)size.Height;
			}
		}
	}

	/// <summary>
	/// Draws one divider at the far end of each child's span, because the start of the first span
	/// shares the parent's divider. Starting at 100 with spans 40 and 20 draws lines at 140 and
	/// 160. Grandchildren are not visited.
	/// </summary>
	private static void LayoutCells(RenderContext A_0, NodeList2 A_1, float A_2, float A_3, float A_4, bool A_5, ValueAxis A_6, double A_7)
	{
		int count = A_1.Count;
		float num2 = A_2;
		for (int i = 0; i < count; i++)
		{
			LabelItem2 item = (LabelItem2)A_1.GetItem(i);
			int num3 = CountLeafNodes(item);
			float num4 = (float)((double)num3 * A_7);
			if (A_6.IsReversed())
			{
				num2 -= num4;
			}
			else
			{
				num2 += num4;
			}
			StrokeDrawer.DrawLineSegment(A_0, num2, A_3, num2, A_4, A_6.GetBorder());
		}
	}

	/// <summary>
	/// Any kind other than the four listed returns null.
	/// </summary>
	internal static ValueAxis ResolveCellFormat(ValueAxis A_0)
	{
		ValueAxis result = null;
		switch (A_0.GetAxisKind())
		{
		case CellKind4.Bottom:
			result = A_0.GetChart().GetValueAxis();
			break;
		case CellKind4.Top:
			result = A_0.GetChart().GetSecondaryValueAxis();
			break;
		case CellKind4.Left:
			result = A_0.GetChart().GetCategoryAxis();
			break;
		case CellKind4.Right:
			result = A_0.GetChart().GetSecondaryCategoryAxis();
			break;
		}
		return result;
	}

	/// <summary>
	/// Branches on the absolute angle. At 0 the text draws straight into A_1. At 90 the context is
	/// rotated about the rectangle's centre and the width and height are swapped, so 40 by 100
	/// becomes (-50, -20, 100, 40). Any other angle measures the text unwrapped and centres that
	/// box on the rotated centre.
	/// </summary>
	public static void DrawRotatedText(RenderContext A_0, Rectangle A_1, string A_2, int A_3, Font A_4, Color A_5, TextAlignment A_6, TextAlignment A_7)
	{
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.ToStringAlignment(A_6);
		stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(A_7);
		int num = Math.Abs(A_3);
		if (num == 0)
		{
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
		}
		else if (num == 90)
		{
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform(-A_3);
			A_1 = new Rectangle(-A_1.Height / 2, -A_1.Width / 2, A_1.Height, A_1.Width);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			A_0.ResetTransform();
		}
		else
		{
			// The diagonal caps the measuring width: 30 by 40 gives 50.
			double num2 = Math.Sqrt(Math.Pow(A_1.Width, 2.0) + Math.Pow(A_1.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF sizeF = A_0.MeasureString(A_2, A_4, (int)num2, stringFormat);
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform(-A_3);
			RectangleF rectangleF = new RectangleF((0f - sizeF.Width) / 2f, (0f - sizeF.Height) / 2f, sizeF.Width, sizeF.Height);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), rectangleF, stringFormat);
			A_0.ResetTransform();
		}
	}

	/// <summary>
	/// Rotates text about the anchor A_2 and narrows its layout width so the rotated footprint,
	/// width times cos plus height times sin, fits A_3.Width. Ellipsis trimming then cuts the text.
	/// At 45°, text 100 by 20 with a limit of 80 has a footprint of 84.9, so the width becomes (80
	/// - 14.1) / 0.707, about 93.1.
	/// </summary>
	internal static void DrawClippedText(RenderContext A_0, string A_1, PointF A_2, SizeF A_3, int A_4, Font A_5, Color A_6, BorderStyle A_7)
	{
		RectangleF layoutRectangle = default(RectangleF);
		Brush brush = new SolidBrush(A_6);
		try
		{
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			SizeF sizeF = A_0.MeasureString(A_1, A_5, A_2, new StringFormat(StringFormat.GenericTypographic));
			double num = Math.Abs(A_4) / 180.0 * System.Math.PI;
			float num2 = (float)((double)sizeF.Width * Math.Cos(num) + (double)sizeF.Height * Math.Sin(num));
			float width = 0f;
			if (num2 <= A_3.Width)
			{
				width = sizeF.Width;
			}
			else
			{
				width = (float)(((double)A_3.Width - (double)sizeF.Height * Math.Sin(num)) / Math.Cos(num));
			}
			// Half the vertical rise of the rotated text height; it shifts the box along the
			// baseline away from the anchor.
			float num3 = (float)((double)sizeF.Height * Math.Sin(num)) / 2f;
			A_0.TranslateTransform(A_2.X, A_2.Y);
			A_0.RotateTransform(-A_4);
			layoutRectangle = RectangleF.Empty;
			// The border style picks which side of the anchor the text extends to. With None,
			// positive angles run left; with Far they run right. Near always runs left, and any
			// other style runs right. An angle of 0 runs right under both None and Far.
			if (A_7 == BorderStyle.None)
			{
				if (A_4 > 0)
				{
					layoutRectangle = new RectangleF(0f - width, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Far;
					A_0.TranslateTransform(0f - num3, 0f);
				}
				else
				{
					layoutRectangle = new RectangleF(0f, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Near;
					A_0.TranslateTransform(num3, 0f);
				}
				// Centres the box vertically on the anchor.
				layoutRectangle.Y -= sizeF.Height / 2f;
			}
			else if (A_7 == BorderStyle.Far)
			{
				if (A_4 >= 0)
				{
					layoutRectangle = new RectangleF(0f, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Near;
					A_0.TranslateTransform(num3, 0f);
				}
				else
				{
					layoutRectangle = new RectangleF(0f - width, 0f, width, sizeF.Height);
					stringFormat.Alignment = StringAlignment.Far;
					A_0.TranslateTransform(0f - num3, 0f);
				}
				layoutRectangle.Y -= sizeF.Height / 2f;
			}
			else if (A_7 == BorderStyle.Near)
			{
				layoutRectangle = new RectangleF(0f - width, 0f - sizeF.Height / 2f, width, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Far;
				A_0.TranslateTransform(0f - num3, 0f);
			}
			else
			{
				layoutRectangle = new RectangleF(0f, 0f - sizeF.Height / 2f, width, sizeF.Height);
				stringFormat.Alignment = StringAlignment.Near;
				A_0.TranslateTransform(num3, 0f);
			}
			// Adds 3 to the height after centring, so only the bottom edge moves.
			layoutRectangle.Height += 3f;
			A_0.DrawString(A_1, A_5, brush, layoutRectangle, stringFormat);
			A_0.ResetTransform();
		}
		finally
		{
			// The brush is disposed even when drawing throws.
			if (brush != null)
			{
				brush.Dispose();
			}
		}
	}

	/// <summary>
	/// Has the same three angle cases as DrawRotatedText, but uses a typographic format with
	/// LineLimit and ellipsis trimming, so the 0 and 90 cases show only whole lines.
	/// </summary>
	public static void DrawWrappedText(RenderContext A_0, Rectangle A_1, string A_2, int A_3, Font A_4, Color A_5, TextAlignment A_6, TextAlignment A_7)
	{
		StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
		stringFormat.Alignment = TextMeasurer.ToStringAlignment(A_6);
		stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(A_7);
		stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
		stringFormat.Trimming = StringTrimming.EllipsisCharacter;
		int angle = Math.Abs(A_3);
		if (angle == 0)
		{
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, stringFormat);
			return;
		}
		if (angle == 90)
		{
			A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
			A_0.RotateTransform(-A_3);
			Rectangle turned = new Rectangle(-A_1.Height / 2, -A_1.Width / 2, A_1.Height, A_1.Width);
			A_0.DrawString(A_2, A_4, new SolidBrush(A_5), turned, stringFormat);
			A_0.ResetTransform();
			return;
		}
		double diagonal = Math.Sqrt(Math.Pow(A_1.Width, 2.0) + Math.Pow(A_1.Height, 2.0));
		// Assigning replaces the flags, so LineLimit no longer applies in the general case;
		// trimming is kept.
		stringFormat.FormatFlags = StringFormatFlags.NoWrap;
		SizeF textSize = A_0.MeasureString(A_2, A_4, (int)diagonal, stringFormat);
		A_0.TranslateTransform((float)(A_1.Left + A_1.Width / 2), (float)(A_1.Top + A_1.Height / 2));
		A_0.RotateTransform(-A_3);
		RectangleF bounds = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
		A_0.DrawString(A_2, A_4, new SolidBrush(A_5), bounds, stringFormat);
		A_0.ResetTransform();
	}

	/// <summary>
	/// Runs only for a non-empty plot area and a negative gap width. If the value axis minimum
	/// equals its maximum, both the category and series axes switch to CategorySpace crossing with
	/// auto crossing off. Otherwise only a ValueSpace crossing is changed to CategorySpace, and
	/// auto crossing is left as it was.
	/// </summary>
	internal static void ResetPaintState(ChartModel A_0)
	{
		bool flag = false;
		if (!A_0.GetPlotArea().IsEmpty())
		{
			if (A_0.GetValueAxis().GetMinimum() == A_0.GetValueAxis().GetMaximum())
			{
				flag = true;
			}
			if (A_0.GetGapWidth() < 0)
			{
				if (flag)
				{
					A_0.GetCategoryAxis().SetCrossType(ItemKind.CategorySpace);
					A_0.GetSeriesAxis().SetCrossType(ItemKind.CategorySpace);
					A_0.GetCategoryAxis().SetAutoCrossing(false);
					A_0.GetSeriesAxis().SetAutoCrossing(false);
				}
				else if (A_0.GetCategoryAxis().GetCrossType() == ItemKind.ValueSpace)
				{
					A_0.GetCategoryAxis().SetCrossType(ItemKind.CategorySpace);
					A_0.GetSeriesAxis().SetCrossType(ItemKind.CategorySpace);
				}
			}
		}
	}
}
