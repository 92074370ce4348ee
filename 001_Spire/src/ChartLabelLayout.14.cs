/*
 * Lays out and draws tick labels along a chart axis segment whose two endpoints come from
 * GeometryHelper2.avic. DrawLabels may first draw lines through the endpoints, one raised by an
 * offset taken from the model's value range. It then splits the segment into count equal steps.
 * For each entry of scale.ahxb it picks text and color, builds a rectangle whose side and position
 * depend on the label mode, the axis slope and the chart kind, and draws the text centered in it.
 * DrawStroke runs last with the same offset.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout
{
	private static void DrawLabels(RenderContext3 context, AxisScale2 scale)
	{
		ChartModel model = scale.ahxq();
		model.aghe();
		PointF[] points = GeometryHelper2.avic(model);

		// Which pair of bounds is subtracted depends on the flag; range sets offset below, and a
		// zero range turns off the top-center placements.
		double range;
		if (model.agha().__n2c624232cdd221771294dfbb())
		{
			range = model.agha().__nb17ef6d19c7a5b1ee83b907c() - model.agha().__n4b227777d4dd1fc61c6f884f();
		}
		else
		{
			range = model.agha().__n4b227777d4dd1fc61c6f884f() - model.agha().__nf5ca38f748a1d6eaf726b8a4();
		}
		// The offset is range as a share of the full span, scaled by the length from
		// model.aghe().agen() and truncated to int; for example, range 25 over a span of 100 with
		// length 200 gives offset 50.
		int offset = (int)(range / (model.agha().__nb17ef6d19c7a5b1ee83b907c() - model.agha().__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agen());
		if (offset != 0)
		{
			// A nonzero offset draws a copy of the axis line offset pixels higher, since smaller Y
			// is higher on screen.
			scale.ahxs().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset);
		}
		if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
		{
			scale.ahxs().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		// Top-center charts move the endpoints themselves, so every rectangle below is placed
		// against the shifted line; this must come after the two draw calls above, which use the
		// unshifted points.
		if (scale.__n6f4b6612125fb3a0daecd279() == ChartKind.ZTopCenter)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
		}

		model.aggy();
		TextStyle3 style = scale.ahxw();
		ArrayList items = model.aggy().avlq();
		float spacing = scale.ahxw().tcl();
		// Every kind except bottom-center widens the gap between line and label by two amounts
		// that pac and pad derive from the font size.
		if (scale.__n6f4b6612125fb3a0daecd279() != ChartKind.ZBottomCenter)
		{
			float fontSize = scale.ahxw().__n5feceb66ffc86f38d952786c().Size;
			spacing += pac(fontSize) + pad(fontSize);
		}

		// angle is the axis slope from horizontal, between 0 and π/2; equal X values mean a
		// vertical axis, which is set to π/2 directly to avoid dividing by zero.
		double angle;
		if (points[1].X == points[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}

		int startValue = (int)scale.__nb17ef6d19c7a5b1ee83b907c();
		int endValue = (int)scale.__nf5ca38f748a1d6eaf726b8a4();
		PairedIndex pairedIndex = scale.__n4523540f1504cd17100c4835();
		bool inclusive = scale.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();

		// In inclusive mode each label fills the cell from step index to index+1; otherwise each
		// label is centered on the step point itself, and count is kept at least 1 so the step
		// division below never divides by zero.
		int count;
		if (inclusive)
		{
			count = pac(pairedIndex, startValue, endValue, scale.ahxq().__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			count = pac(pairedIndex, startValue, endValue, scale.ahxq().__n9f14025af0065b30e47e23eb());
			if (count == 0)
			{
				count = 1;
			}
		}

		// For example, an axis from X 0 to 300 with count 3 gives stepX 100, so in the
		// non-inclusive horizontal case index 1 yields a rectangle from X 50 to 150, centered on
		// 100.
		float stepX = (points[1].X - points[0].X) / count;
		float stepY = (points[1].Y - points[0].Y) / count;
		ArrayList labels = scale.ahxb;
		for (int index = 0; index < labels.Count; index++)
		{
			int itemIndex = index;
			// With this flag set the labels are read in reverse while positions still advance with
			// index, so the last label lands in the first slot.
			if (scale.__n2c624232cdd221771294dfbb())
			{
				itemIndex = labels.Count - 1 - index;
			}
			pac(pairedIndex, Convert.ToInt32(scale.ahxb[index]), endValue, scale.ahxq().__n9f14025af0065b30e47e23eb());
			string text = "";
			Color color = style.__n6b86b273ff34fce19d6b804e();
			if (itemIndex < scale.ahxb.Count)
			{
				text = pad(scale, scale.ahxb[itemIndex]);
				color = TextLayoutHelper.ResolveColor(scale.ahxb[itemIndex], style.__nd4735e3a265e16eee03f5971(), color);
				// When the style flag is set, text and color come from the matching list item;
				// labels beyond the end of items fall back to empty text and a false flag.
				if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
				{
					string itemText = itemIndex < items.Count ? ((ListItem)items[itemIndex]).__nd4735e3a265e16eee03f5971() : "";
					bool itemFlag = itemIndex < items.Count ? ((ListItem)items[itemIndex]).__n6b86b273ff34fce19d6b804e() : false;
					text = TextLayoutHelper.FormatValue(scale.ahxb[itemIndex], itemText, itemFlag);
					color = TextLayoutHelper.ResolveColor(scale.ahxb[itemIndex], itemText, color);
				}
			}

			// Bottom-center charts resolve each label's text but draw nothing for it.
			if (scale.__n6f4b6612125fb3a0daecd279() == ChartKind.ZBottomCenter)
			{
				continue;
			}

			// If no branch below applies, such as a negative model value on a chart that is not
			// top-center, DrawText receives this zero-size rectangle.
			RectangleF rectangle = new RectangleF(0f, 0f, 0f, 0f);
			if (inclusive)
			{
				if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
				{
					// On a horizontal axis the label takes a full step's width below the line; a
					// negative stepX means the axis runs right to left, so the cell's left edge is
					// at index+1.
					if (points[0].Y == points[1].Y)
					{
						rectangle.X = ((stepX < 0f) ? (points[0].X + (float)(index + 1) * stepX) : (points[0].X + (float)index * stepX));
						rectangle.Y = points[0].Y + spacing;
						rectangle.Width = Math.Abs(stepX);
						rectangle.Height = scale.ahww;
					}
					else if (angle <= 0.7853981633974483)
					{
						rectangle.X = ((stepX < 0f) ? (points[0].X + (float)(index + 1) * stepX) : (points[0].X + (float)index * stepX));
						rectangle.Y = ((stepY > 0f) ? (points[0].Y + (float)(index + 1) * stepY) : (points[0].Y + (float)index * stepY));
						rectangle.Width = scale.ahwv;
						rectangle.Height = scale.ahww;
					}
					else
					{
						// Steep axes put the label beside the line: the sign of stepX*stepY picks
						// the side, and the gap is spacing*sin(angle), with the label width
						// subtracted when it goes left.
						rectangle.X = ((stepY > 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)(index + 1) * stepX));
						rectangle.X = stepX * stepY <= 0f ? (rectangle.X + spacing * (float)Math.Sin(angle)) : (rectangle.X - spacing * (float)Math.Sin(angle) - scale.ahwv);
						rectangle.Y = ((stepY > 0f) ? (points[0].Y + (float)index * stepY) : (points[0].Y + (float)(index + 1) * stepY));
						// This centers the label within the step; with |stepY| 40, height 20 and
						// angle π/2 the label moves down 10.
						rectangle.Y += (Math.Abs(stepY) - scale.ahww) * (float)Math.Sin(angle) / 2f;
						rectangle.Width = scale.ahwv;
						rectangle.Height = scale.ahww;
					}
				}
				else if (range != 0.0 && scale.__n6f4b6612125fb3a0daecd279() == ChartKind.ZTopCenter)
				{
					if (points[0].Y == points[1].Y)
					{
						rectangle.X = ((stepX > 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)(index + 1) * stepX));
						rectangle.Y = points[0].Y - scale.ahww - spacing;
						rectangle.Width = Math.Abs(stepX);
						rectangle.Height = scale.ahww;
					}
					else if (angle <= 0.7853981633974483)
					{
						rectangle.X = ((stepX < 0f) ? (points[0].X + (float)(index + 1) * stepX) : (points[0].X + (float)index * stepX));
						rectangle.Y = ((stepY < 0f) ? (points[0].Y + (float)(index + 1) * stepY) : (points[0].Y + (float)index * stepY));
						rectangle.Y -= scale.ahww;
						rectangle.Width = scale.ahwv;
						rectangle.Height = scale.ahww;
					}
					else
					{
						rectangle.X = ((stepY < 0f) ? (points[0].X + (float)index * stepX) : (points[0].X + (float)(index + 1) * stepX));
						rectangle.X = stepX * stepY >= 0f ? (rectangle.X + spacing * (float)Math.Sin(angle)) : (rectangle.X - spacing * (float)Math.Sin(angle) - scale.ahwv);
						rectangle.Y = ((stepY < 0f) ? (points[0].Y + (float)index * stepY) : (points[0].Y + (float)(index + 1) * stepY));
						rectangle.Y -= (Math.Abs(stepY) - scale.ahww) * (float)Math.Sin(angle) / 2f;
						rectangle.Y -= scale.ahww;
						rectangle.Width = scale.ahwv;
						rectangle.Height = scale.ahww;
					}
				}
			}
			else if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					rectangle.X = ((stepX < 0f) ? (points[0].X + (float)index * stepX + stepX / 2f) : (points[0].X + (float)index * stepX - stepX / 2f));
					rectangle.Y = points[0].Y + spacing;
					rectangle.Width = Math.Abs(stepX);
					rectangle.Height = scale.ahww;
				}
				else if (angle <= 0.7853981633974483)
				{
					rectangle.X = points[0].X + (float)index * stepX - Math.Abs(stepX) / 2f;
					rectangle.Y = points[0].Y + (float)index * stepY + spacing;
					rectangle.Width = Math.Abs(stepX);
					rectangle.Height = scale.ahww;
				}
				else
				{
					rectangle.X = points[0].X + (float)index * stepX;
					rectangle.X = ((stepX * stepY <= 0f) ? (rectangle.X + spacing * (float)Math.Sin(angle)) : (rectangle.X - spacing * (float)Math.Sin(angle) - scale.ahwv));
					rectangle.Y = points[0].Y + (float)index * stepY - scale.ahww / 2f;
					rectangle.Width = scale.ahwv;
					rectangle.Height = scale.ahww;
				}
			}
			else if (range != 0.0 && scale.__n6f4b6612125fb3a0daecd279() == ChartKind.ZTopCenter)
			{
				if (points[0].Y == points[1].Y)
				{
					rectangle.X = ((stepX > 0f) ? (points[0].X + (float)index * stepX - stepX / 2f) : (points[0].X + (float)index * stepX + stepX / 2f));
					rectangle.Y = points[0].Y - scale.ahww - spacing;
					rectangle.Width = Math.Abs(stepX);
					rectangle.Height = scale.ahww;
				}
				else if (angle <= 0.7853981633974483)
				{
					rectangle.X = points[0].X + (float)index * stepX - Math.Abs(stepX) / 2f;
					rectangle.Y = points[0].Y + (float)index * stepY;
					rectangle.Y -= scale.ahww + spacing;
					rectangle.Width = Math.Abs(stepX);
					rectangle.Height = scale.ahww;
				}
				else
				{
					rectangle.X = ((stepY < 0f) ? points[0].X + (float)index * stepX : (points[0].X + (float)index * stepX));
					rectangle.X = ((stepX * stepY >= 0f) ? (rectangle.X + spacing * (float)Math.Sin(angle)) : (rectangle.X - spacing * (float)Math.Sin(angle) - scale.ahwv));
					rectangle.Y = points[0].Y + (float)index * stepY - scale.ahww / 2f;
					rectangle.Width = scale.ahwv;
					rectangle.Height = scale.ahww;
				}
			}

			// The rectangle is rounded to whole pixels, and the text is centered in it both ways.
			DrawText(context, Rectangle.Round(rectangle), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
		}

		// The stroke is drawn after all labels, using the same offset as the raised line.
		DrawStroke(context, scale, offset);
	}
}
