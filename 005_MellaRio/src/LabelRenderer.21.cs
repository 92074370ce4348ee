/*
 * Draws the item labels along one segment of a chart series. It takes the segment's two end points
 * from GeometryHelper and derives a pixel offset from the values of the LayoutNode returned by
 * agbg. It then draws the segment and, when the offset is nonzero, a raised copy of it. Next it
 * splits the segment into one equal slot per entry of A_1.ope and places each label's box beside
 * its slot, choosing the side by the line's slope and the series sign or the axis kind. Each box
 * goes to DrawAlignedText, and DrawDashes runs last with the same offset and item count.
 */
using System;
using MellaRio.Base;
using Spire.License;
using LanvoDex;
using System.Drawing;
using System.Web;

internal partial struct LabelRenderer
{
	internal static void RenderLabels(RenderContext A_0, LayoutNode A_1)
	{
		if (A_1.opz().agbf().afyx())
		{
			return;
		}
		ChartSeries series = A_1.opz();
		series.agbk();
		System.Drawing.PointF[] points = GeometryHelper.aqpz(series);
		LayoutNode axis = series.agbg();
		double max = axis.oqf();
		double min = axis.oqg();
		double span = axis.__nd4735e3a265e16eee03f5971();
		bool sameBounds = false;
		// sameBounds later blocks the High placement branch when the two values compared here are
		// equal.
		if (axis.__nf5ca38f748a1d6eaf726b8a4() == axis.__n5f9c4ab08cac7457e9111a30())
		{
			sameBounds = true;
		}
		// The value becomes a distance from max or from min, then a share of the pixel length: max
		// 10, min 0, value 4, length 200 gives offset 80, or 120 with the flag set.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			span = max - span;
		}
		else
		{
			span -= min;
		}
		int offset = (int)(span / (max - min) * series.agbk().hkc());
		if (offset != 0)
		{
			LineRenderer.xgn(A_0, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, A_1.oqc());
		}
		if (series.__n59e19706d51d39f66711c265() >= 0)
		{
			LineRenderer.xgn(A_0, points[0].X, points[0].Y, points[1].X, points[1].Y, A_1.oqc());
		}
		// For the High kind, labels follow the raised copy of the line instead of the original.
		if (A_1.__n6f4b6612125fb3a0daecd279() == AxisKind2.High)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
		}
		series.agbe();
		TextStyle style = A_1.__ne7f6c011776e8db7cd330b54();
		series.agbe().aqqn();
		float labelGap = A_1.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		double angle;
		// Angle from horizontal in 0..π/2; a vertical segment is set directly to avoid dividing by
		// zero. For dx 100 and dy 100, atan(1) gives 45 degrees.
		if (points[1].X == points[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int degrees = MathHelper3.axac(180.0 * angle / Math.PI);
		bool smallAngle = false;
		if (!(degrees > MathHelper3.awzy))
		{
			smallAngle = true;
		}
		// Each label is centred at index*step + step/2. A 300-pixel run with 3 items gives
		// midpoints 50, 150 and 250. With Count 0 the loop never runs.
		float stepX = (float)(points[1].X - points[0].X) / (float)A_1.ope.Count;
		float stepY = (float)(points[1].Y - points[0].Y) / (float)A_1.ope.Count;
		for (int index = 0; index < A_1.ope.Count; index++)
		{
			int itemIndex = index;
			// When reversed, index still picks the slot but itemIndex walks the items from last to
			// first, so text order flips along the line.
			if (A_1.__n2c624232cdd221771294dfbb())
			{
				itemIndex = A_1.ope.Count - 1 - index;
			}
			string text = FormatCellText(A_1, A_1.ope[itemIndex]);
			if (A_1.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
			{
				continue;
			}
			// Only every Nth item is labelled, tested on itemIndex, so the kept labels depend on
			// the reversal.
			if (itemIndex % A_1.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
			Alignment4 hAlign = Alignment4.Center;
			Alignment4 vAlign = Alignment4.Center;
			// A non-negative series puts labels below the line, top-aligned at the gap.
			if (series.__n59e19706d51d39f66711c265() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.ooy / 2f;
					bounds.Y = points[0].Y + labelGap;
					vAlign = Alignment4.Top;
					bounds.Width = A_1.ooy;
					bounds.Height = A_1.ooz;
				}
				else if (smallAngle)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.ooy / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y += labelGap;
					vAlign = Alignment4.Top;
					bounds.Width = A_1.ooy;
					bounds.Height = A_1.ooz;
				}
				else
				{
					// For steep lines the box is moved sideways so it clears the slant. For height
					// 20, gap 5 and 45 degrees, the shift is 10/1 + 5/0.707 ≈ 17.07.
					float shift = (float)(A_1.ooz / 2f / Math.Tan(angle) + labelGap / Math.Sin(angle));
					// The slope direction picks the side: a right-aligned box ending left of the
					// point, or a left-aligned box starting right of it.
					if (stepX > 0f && stepY > 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.ooy;
						hAlign = Alignment4.Right;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
						hAlign = Alignment4.Left;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.ooy;
						hAlign = Alignment4.Right;
					}
					else
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
						hAlign = Alignment4.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - A_1.ooz / 2f;
					bounds.Width = A_1.ooy;
					bounds.Height = A_1.ooz;
				}
			}
			else if (!sameBounds && A_1.__n6f4b6612125fb3a0daecd279() == AxisKind2.High)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.ooy / 2f;
					bounds.Y = points[0].Y - A_1.ooz - labelGap;
					bounds.Width = A_1.ooy;
					bounds.Height = A_1.ooz;
				}
				else if (smallAngle)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.ooy / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y -= labelGap;
					bounds.Y -= A_1.ooz;
					vAlign = Alignment4.Bottom;
					bounds.Width = A_1.ooy;
					bounds.Height = A_1.ooz;
				}
				else
				{
					float shift = (float)(A_1.ooz / 2f / Math.Tan(angle) + labelGap / Math.Sin(angle));
					if (stepX > 0f && stepY < 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - shift - A_1.ooy;
						hAlign = Alignment4.Right;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
						hAlign = Alignment4.Left;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - A_1.ooy - shift;
						hAlign = Alignment4.Right;
					}
					else
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
						hAlign = Alignment4.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - A_1.ooz / 2f;
					bounds.Width = A_1.ooy;
					bounds.Height = A_1.ooz;
				}
			}
			// A box that no branch filled stays empty and is skipped.
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
			{
				DrawAlignedText(A_0, System.Drawing.Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), style.__n6b86b273ff34fce19d6b804e(), hAlign, vAlign);
			}
		}
		DrawDashes(A_0, A_1, offset, A_1.ope.Count);
	}
}
