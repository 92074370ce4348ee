/*
 * Draws a line between two edge points and places labels along it. The cross scale's crossing
 * value becomes a pixel offset, and the line is drawn at the edge points, shifted by that offset,
 * or both. Each kept item of scale.odt then gets a label box in its slot along the line, on a side
 * chosen by chart.__n59e19706d51d39f66711c265() and the LayoutMode2 value. DrawDashedPath runs
 * last with the same offset and item count.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout
{
	// Methods
	internal static void LayoutLabels(RenderContext3 context, AxisScale scale)
	{
		if (scale.oen().afni().aflb())
		{
			return;
		}
		ChartData2 chart = scale.oen();
		chart.afnn();
		PointF[] points = EdgePoints.aqbb(chart);
		AxisScale crossScale = chart.afnj();
		double maximum = crossScale.oew();
		double minimum = crossScale.oex();
		// The crossing value is measured from the minimum, or from the maximum when the reversed
		// flag is set.
		double crossesAt = crossScale.oem();
		bool sameBounds = false;
		if (crossScale.__nf5ca38f748a1d6eaf726b8a4() == crossScale.__n4b227777d4dd1fc61c6f884f())
		{
			sameBounds = true;
		}
		if (crossScale.__n44cb730c420480a0477b505a())
		{
			crossesAt = maximum - crossesAt;
		}
		else
		{
			crossesAt -= minimum;
		}
		// The offset is the range fraction times hci(); for example min 0, max 100, crossesAt 25
		// and hci 200 give 50. Equal bounds give 0, which avoids dividing by zero.
		int offset = (maximum == minimum) ? 0 : (int)(crossesAt / (maximum - minimum) * chart.afnn().hci());
		if (offset != 0)
		{
			LineDrawer.wtv(context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, scale.oeq());
		}
		if (chart.__n59e19706d51d39f66711c265() >= 0)
		{
			LineDrawer.wtv(context, points[0].X, points[0].Y, points[1].X, points[1].Y, scale.oeq());
		}
		if (scale.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Low)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
		}
		chart.afnh();
		TextStyle style = scale.oet();
		chart.afnh().aqbp();
		float spacing = scale.oet().hcx();
		double angle;
		// A vertical line gets π/2 directly, which avoids dividing by zero; otherwise atan of
		// |dy/dx| gives 0..π/2, and whole degrees at or below MathUtil2.awkh count as nearly
		// horizontal.
		if (points[1].X == points[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int degrees = MathUtil2.awkl(180d * angle / 3.141592653589793);
		bool nearlyHorizontal = false;
		if (degrees <= MathUtil2.awkh)
		{
			nearlyHorizontal = true;
		}
		// Items split the line into equal slots, and the anchor is the slot midpoint; for example
		// index 2 of 4 from X 0 to 400 gives 250.
		float stepX = (float)(points[1].X - points[0].X) / scale.odt.Count;
		float stepY = (float)(points[1].Y - points[0].Y) / scale.odt.Count;
		for (int index = 0; index < scale.odt.Count; index++)
		{
			int itemIndex = index;
			// With the reversed flag, the text and the interval test use the mirrored item, while
			// the slot position still comes from index.
			if (scale.__n44cb730c420480a0477b505a())
			{
				itemIndex = scale.odt.Count - 1 - index;
			}
			string text = FormatCellValue(scale, scale.odt[itemIndex]);
			if (scale.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
			{
				continue;
			}
			if (itemIndex % scale.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			RectangleF bounds = RectangleF.Empty;
			TextAlignment horizontal = TextAlignment.Center;
			TextAlignment vertical = TextAlignment.Center;
			float centerX = points[0].X + index * stepX + stepX / 2f;
			if (chart.__n59e19706d51d39f66711c265() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = centerX - scale.odn / 2f;
					bounds.Y = points[0].Y + spacing;
					vertical = TextAlignment.Top;
					bounds.Width = scale.odn;
					bounds.Height = scale.odo;
				}
				else if (nearlyHorizontal)
				{
					bounds.X = centerX - scale.odn / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y += spacing;
					vertical = TextAlignment.Top;
					bounds.Width = scale.odn;
					bounds.Height = scale.odo;
				}
				else
				{
					// This is the X distance from the slot point that lets a box of height odo,
					// plus spacing, clear a line at this angle; for example 45°, odo 20 and
					// spacing 4 give 10 + 5.66 ≈ 15.66. The signs of stepX and stepY pick the side
					// and the alignment.
					float gap = (float)(scale.odo / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
					if (stepX > 0f && stepY > 0f)
					{
						bounds.X = centerX - gap - scale.odn;
						horizontal = TextAlignment.Right;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = centerX + gap;
						horizontal = TextAlignment.Left;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = centerX - gap - scale.odn;
						horizontal = TextAlignment.Right;
					}
					else
					{
						bounds.X = centerX + gap;
						horizontal = TextAlignment.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - scale.odo / 2f;
					bounds.Width = scale.odn;
					bounds.Height = scale.odo;
				}
			}
			else if (!sameBounds && scale.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Low)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = centerX - scale.odn / 2f;
					bounds.Y = points[0].Y - scale.odo - spacing;
					bounds.Width = scale.odn;
					bounds.Height = scale.odo;
				}
				else if (nearlyHorizontal)
				{
					bounds.X = centerX - scale.odn / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y -= spacing;
					bounds.Y -= scale.odo;
					vertical = TextAlignment.Bottom;
					bounds.Width = scale.odn;
					bounds.Height = scale.odo;
				}
				else
				{
					float gap = (float)(scale.odo / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
					if (stepX > 0f && stepY < 0f)
					{
						bounds.X = centerX - gap - scale.odn;
						horizontal = TextAlignment.Right;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = centerX + gap;
						horizontal = TextAlignment.Left;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = centerX - scale.odn - gap;
						horizontal = TextAlignment.Right;
					}
					else
					{
						bounds.X = centerX + gap;
						horizontal = TextAlignment.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - scale.odo / 2f;
					bounds.Width = scale.odn;
					bounds.Height = scale.odo;
				}
			}
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
			{
				DrawAlignedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), horizontal, vertical);
			}
		}
		DrawDashedPath(context, scale, offset, scale.odt.Count);
	}
}
