/*
 * Renders a doughnut chart from a list of pie serie groups. Each group is drawn as one concentric
 * ring, working outward from the hole, and a data label is then placed in the middle of each
 * nonzero slice. Both drawing methods make two passes over the same groups. The first pass builds
 * each slice as a closed GraphicsPath and renders its fill and border. The second pass recomputes
 * the same angles to measure and draw the labels. The ring geometry comes from the first group's
 * first slice angle and hole size, and only the last, outermost group is offset by per-point
 * explosion. AdjustPlotArea separately insets a plot rectangle to leave room for margins and
 * labels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio.Implementation
{
	/// <summary>
	/// Draws doughnut chart rings and their data labels
	/// </summary>
	internal partial struct ChartPieSerieGroupCollection
	{
		#region Methods

		/// <summary>
		/// Expects at least one group, because groups[0] is read. The radius w is half the plot
		/// width, so the doughnut is sized by width. The hole takes donutHoleSize percent of w, and
		/// the remaining band is split evenly among the groups. Example: width 200, hole 50 and two
		/// groups give w 100, hole radius 50 and ring width 25, so the rings span 50–75 and 75–100.
		/// </summary>
		private static void DrawDoughnut(ChartRenderer renderer, ChartContext context, Rectangle plotArea, IList groups)
		{
			ChartPieSerieGroup firstGroup = (ChartPieSerieGroup)groups[0];
			int firstSliceAngle = firstGroup.GetFirstSliceAngle();
			int donutHoleSize = firstGroup.GetDonutHoleSize();

			double w = plotArea.Width / 2d;
			double donutHoleWidth = w * donutHoleSize / 100d;
			double groupWidth = (w - donutHoleWidth) / groups.Count;

			double orgX = plotArea.X + plotArea.Width / 2d;
			double orgY = plotArea.Y + plotArea.Height / 2d;

			// Starts from the square of side 2w centred on the plot area, then insets it by w
			// minus the hole radius, leaving the bounding square of the hole circle. This rect is
			// the inner edge of the first ring and grows by groupWidth after each group.
			RectangleF chartGroupRect = new RectangleF((float)(orgX - w), (float)(orgY - w), (float)(2d * w), (float)(2d * w));
			chartGroupRect.X += (float)(w - donutHoleWidth);
			chartGroupRect.Y += (float)(w - donutHoleWidth);
			chartGroupRect.Width -= 2f * (float)(w - donutHoleWidth);
			chartGroupRect.Height -= 2f * (float)(w - donutHoleWidth);

			// rad is the inner radius of the ring being drawn.
			double rad = donutHoleWidth;

			// Draw each serie as a ring
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ChartPieSerieGroup group = (ChartPieSerieGroup)groups[groupIndex];
				group.GetSerieIndex();
				// Summing absolute values lets negative points still take a proportional share of
				// the ring.
				double total = 0d;
				ChartPointCollection points = group.GetPoints();
				for (int valueIndex = 0; valueIndex < points.Count; valueIndex++)
					total += Math.Abs(points.ItemAt(valueIndex).GetValue());

				// GDI+ arc angles run clockwise from the positive x axis, so subtracting 90 makes
				// a first slice angle of 0 start at twelve o'clock.
				double startAngle = firstSliceAngle - 90f;
				double sweepAngle = 0d;
				for (int index = 0; index < points.Count; index++)
				{
					ChartPoint point = points.PointAt(index);
					// A zero value gets no slice and does not advance startAngle.
					if (points.ItemAt(index).GetValue() == 0d)
						continue;

					sweepAngle = ComputeSweepAngle(points.ItemAt(index).GetValue(), total);
					// A nonzero value whose sweep comes back as zero is given a tiny arc so the
					// path still has extent.
					if (sweepAngle == 0d)
						sweepAngle = 0.001;

					if (groupIndex == groups.Count - 1)
					{
						// Only the outer ring can be exploded
						double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
						// The centre is pushed out along the slice's middle angle by the point's
						// explosion percent of w. Example: start -90 with sweep 90 gives a middle
						// of -45, so the offset goes toward the upper right. The inner rect is
						// then rebuilt around the moved centre with the current radius.
						double explosion = w * point.GetExplosion() / 100d;
						orgX = plotArea.X + plotArea.Width / 2d + explosion * Math.Cos(middleAngle);
						orgY = plotArea.Y + plotArea.Height / 2d - explosion * Math.Sin(middleAngle);
						chartGroupRect.X = (float)(orgX - rad);
						chartGroupRect.Y = (float)(orgY - rad);
						chartGroupRect.Width = (float)(2d * rad);
						chartGroupRect.Height = (float)(2d * rad);
					}

					// The outline is closed in order: inner arc forward, radial line out at the
					// end angle, outer arc backward, radial line in at the start angle. This way
					// the fill and border follow exactly one ring segment.
					GraphicsPath path = new GraphicsPath();
					RectangleF innerRect = ChartMath.Normalize(chartGroupRect);
					path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);

					// Using 360 minus the angle and subtracting the sine places the point where
					// GDI+'s clockwise arc ends, so the radial lines meet the arc ends.
					double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
					PointF innerEnd = new PointF((float)(orgX + rad * Math.Cos(angle)), (float)(orgY - rad * Math.Sin(angle)));
					PointF outerEnd = new PointF((float)(orgX + (rad + groupWidth) * Math.Cos(angle)), (float)(orgY - (rad + groupWidth) * Math.Sin(angle)));
					path.AddLine(innerEnd, outerEnd);

					// The outer arc uses the inner rect grown by groupWidth on every side, which
					// gives radius rad plus groupWidth.
					RectangleF outerRect = ChartMath.Normalize(chartGroupRect);
					outerRect.X -= (float)groupWidth;
					outerRect.Y -= (float)groupWidth;
					outerRect.Width += 2f * (float)groupWidth;
					outerRect.Height += 2f * (float)groupWidth;
					path.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);

					angle = (360d - startAngle) * Math.PI / 180d;
					PointF innerStart = new PointF((float)(orgX + rad * Math.Cos(angle)), (float)(orgY - rad * Math.Sin(angle)));
					PointF outerStart = new PointF((float)(orgX + (rad + groupWidth) * Math.Cos(angle)), (float)(orgY - (rad + groupWidth) * Math.Sin(angle)));
					path.AddLine(outerStart, innerStart);

					point.GetFill().Render(path);
					point.GetBorder().Render(path);
					startAngle += sweepAngle;
				}

				// Moves outward for the next group: the radius and the rect both grow by one ring
				// width.
				rad += groupWidth;
				chartGroupRect.X -= (float)groupWidth;
				chartGroupRect.Y -= (float)groupWidth;
				chartGroupRect.Width += 2f * (float)groupWidth;
				chartGroupRect.Height += 2f * (float)groupWidth;
			}

			// The centre is reset because the outer group's explosion moved it during the first
			// pass.
			orgX = plotArea.X + plotArea.Width / 2d;
			orgY = plotArea.Y + plotArea.Height / 2d;
			float fontScale = context.GetScaleFactor();

			// Now position the labels of each serie
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ChartPieSerieGroup group = (ChartPieSerieGroup)groups[groupIndex];
				int serieIndex = group.GetSerieIndex();
				ChartPointCollection points = group.GetPoints();
				double startAngle = firstSliceAngle - 90f;
				double sweepAngle = 0d;
				double total = 0d;
				for (int valueIndex = 0; valueIndex < points.Count; valueIndex++)
					total += Math.Abs(points.ItemAt(valueIndex).GetValue());

				// Labels sit mid-ring. With hole 50 and ring width 25, group 0 labels sit at
				// radius 62.5 and group 1 labels at 87.5.
				double labelRadius = donutHoleWidth + groupIndex * groupWidth + groupWidth / 2d;
				for (int index = 0; index < points.Count; index++)
				{
					if (points.ItemAt(index).GetValue() == 0d)
						continue;

					ChartDataLabel label = points.PointAt(index).GetDataLabel();
					float maxLabelWidth;
					// Label width is capped at 20% of the plot area width, or 17.5% for compact
					// text.
					if (!label.GetTextArea().GetTextFormat().IsCompact())
						maxLabelWidth = context.GetPlotAreaWidth() * 0.2f;
					else
						maxLabelWidth = context.GetPlotAreaWidth() * 0.175f;

					double percentage;
					// A zero total would divide by zero, so a fixed 0.01 is used instead.
					if (total == 0d)
						percentage = 0.01;
					else
						percentage = Math.Abs(points.ItemAt(index).GetValue()) / total;

					SizeF minSize = MeasureDataLabel(renderer, context.GetDrawingContext(), serieIndex, index, percentage, maxLabelWidth, fontScale, 0d);
					sweepAngle = ComputeSweepAngle(points.ItemAt(index).GetValue(), total);

					if (groupIndex == groups.Count - 1)
					{
						// Applies the same explosion offset as the first pass, so labels follow
						// the exploded slices of the outer ring.
						double explodeAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
						double explosion = w * points.ItemAt(index).GetExplosion() / 100d;
						orgX = plotArea.X + plotArea.Width / 2d + explosion * Math.Cos(explodeAngle);
						orgY = plotArea.Y + plotArea.Height / 2d - explosion * Math.Sin(explodeAngle);
					}

					double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
					double x = labelRadius * Math.Cos(middleAngle);
					double y = labelRadius * Math.Sin(middleAngle);
					x = orgX + x;
					y = orgY - y;
					// Centres the measured label box on the point at labelRadius along the slice's
					// middle angle.
					x -= minSize.Width / 2f;
					y -= minSize.Height / 2f;

					if (label.GetPosition() == DataLabelPosition.Manual)
					{
						// For manual labels the computed box is handed to the text area and its
						// layout is updated. The resulting position then replaces x and y, so the
						// text area decides where the label finally goes.
						label.GetTextArea().Bounds = new Rectangle(ChartMath.Round(x), ChartMath.Round(y), ChartMath.Round(minSize.Width), ChartMath.Round(minSize.Height));
						label.GetTextArea().UpdateLayout();
						x = label.GetTextArea().Position.X;
						y = label.GetTextArea().Position.Y;
					}

					RectangleF labelRect = new RectangleF((float)x, (float)y, minSize.Width, minSize.Height);
					DrawDataLabel(renderer, context, serieIndex, index, percentage, labelRect, 0d);
					startAngle += sweepAngle;
				}
			}
		}

		/// <summary>
		/// Same as DrawDoughnut, except that the radius w is reduced by the largest explosion of
		/// the outer group, the only ring drawn exploded. The ring rectangle is built from the
		/// centre instead of by insetting the plot area.
		/// </summary>
		private static void DrawScaledDoughnut(ChartRenderer renderer, ChartContext context, Rectangle plotArea, IList groups)
		{
			ChartPieSerieGroup firstGroup = (ChartPieSerieGroup)groups[0];
			int firstSliceAngle = firstGroup.GetFirstSliceAngle();
			int donutHoleSize = firstGroup.GetDonutHoleSize();

			// Example: width 200 and a largest outer explosion of 25 give w = 100 / 1.25 = 80. The
			// exploded centre moves 20, so the outer edge reaches 100, which is half the width.
			// Explosion offsets are measured against this reduced w.
			double w = plotArea.Width / 2d / (1d + GetMaxExplosion((ChartPieSerieGroup)groups[groups.Count - 1]) / 100d);
			double donutHoleWidth = w * donutHoleSize / 100d;
			double groupWidth = (w - donutHoleWidth) / groups.Count;

			double orgX = plotArea.X + plotArea.Width / 2d;
			double orgY = plotArea.Y + plotArea.Height / 2d;

			double rad = donutHoleWidth;
			// The rect starts as the hole circle's bounding square, built around the centre.
			RectangleF chartGroupRect = RectangleF.Empty;
			chartGroupRect.X = (float)(orgX - rad);
			chartGroupRect.Y = (float)(orgY - rad);
			chartGroupRect.Width = (float)(2d * rad);
			chartGroupRect.Height = (float)(2d * rad);

			// Draw each serie as a ring
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ChartPieSerieGroup group = (ChartPieSerieGroup)groups[groupIndex];
				group.GetSerieIndex();
				double total = 0d;
				ChartPointCollection points = group.GetPoints();
				for (int valueIndex = 0; valueIndex < points.Count; valueIndex++)
					total += Math.Abs(points.ItemAt(valueIndex).GetValue());

				double startAngle = firstSliceAngle - 90f;
				double sweepAngle = 0d;
				for (int index = 0; index < points.Count; index++)
				{
					ChartPoint point = points.PointAt(index);
					if (points.ItemAt(index).GetValue() == 0d)
						continue;

					sweepAngle = ComputeSweepAngle(points.ItemAt(index).GetValue(), total);
					if (sweepAngle == 0d)
						sweepAngle = 0.001;

					if (groupIndex == groups.Count - 1)
					{
						// Only the outer ring can be exploded
						double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
						double explosion = w * point.GetExplosion() / 100d;
						orgX = plotArea.X + plotArea.Width / 2d + explosion * Math.Cos(middleAngle);
						orgY = plotArea.Y + plotArea.Height / 2d - explosion * Math.Sin(middleAngle);
						chartGroupRect.X = (float)(orgX - rad);
						chartGroupRect.Y = (float)(orgY - rad);
						chartGroupRect.Width = (float)(2d * rad);
						chartGroupRect.Height = (float)(2d * rad);
					}

					GraphicsPath path = new GraphicsPath();
					RectangleF innerRect = ChartMath.Normalize(chartGroupRect);
					path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);

					double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
					PointF innerEnd = new PointF((float)(orgX + rad * Math.Cos(angle)), (float)(orgY - rad * Math.Sin(angle)));
					PointF outerEnd = new PointF((float)(orgX + (rad + groupWidth) * Math.Cos(angle)), (float)(orgY - (rad + groupWidth) * Math.Sin(angle)));
					path.AddLine(innerEnd, outerEnd);

					RectangleF outerRect = ChartMath.Normalize(chartGroupRect);
					outerRect.X -= (float)groupWidth;
					outerRect.Y -= (float)groupWidth;
					outerRect.Width += 2f * (float)groupWidth;
					outerRect.Height += 2f * (float)groupWidth;
					path.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);

					angle = (360d - startAngle) * Math.PI / 180d;
					PointF innerStart = new PointF((float)(orgX + rad * Math.Cos(angle)), (float)(orgY - rad * Math.Sin(angle)));
					PointF outerStart = new PointF((float)(orgX + (rad + groupWidth) * Math.Cos(angle)), (float)(orgY - (rad + groupWidth) * Math.Sin(angle)));
					path.AddLine(outerStart, innerStart);

					point.GetFill().Render(path);
					point.GetBorder().Render(path);
					startAngle += sweepAngle;
				}

				// Grows the radius and the rect by one ring width before the next group.
				rad += groupWidth;
				chartGroupRect.X -= (float)groupWidth;
				chartGroupRect.Y -= (float)groupWidth;
				chartGroupRect.Width += 2f * (float)groupWidth;
				chartGroupRect.Height += 2f * (float)groupWidth;
			}

			// Restores the unexploded centre before the label pass.
			orgX = plotArea.X + plotArea.Width / 2d;
			orgY = plotArea.Y + plotArea.Height / 2d;
			float fontScale = context.GetScaleFactor();

			// Now position the labels of each serie
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				ChartPieSerieGroup group = (ChartPieSerieGroup)groups[groupIndex];
				int serieIndex = group.GetSerieIndex();
				ChartPointCollection points = group.GetPoints();
				double startAngle = firstSliceAngle - 90f;
				double sweepAngle = 0d;
				double total = 0d;
				for (int valueIndex = 0; valueIndex < points.Count; valueIndex++)
					total += Math.Abs(points.ItemAt(valueIndex).GetValue());

				// rad is reused here as the label radius, at the middle of this group's ring.
				rad = donutHoleWidth + groupIndex * groupWidth + groupWidth / 2d;
				for (int index = 0; index < points.Count; index++)
				{
					if (points.ItemAt(index).GetValue() == 0d)
						continue;

					ChartDataLabel label = points.PointAt(index).GetDataLabel();
					float maxLabelWidth;
					if (!label.GetTextArea().GetTextFormat().IsCompact())
						maxLabelWidth = context.GetPlotAreaWidth() * 0.2f;
					else
						maxLabelWidth = context.GetPlotAreaWidth() * 0.175f;

					double percentage;
					if (total == 0d)
						percentage = 0.01;
					else
						percentage = Math.Abs(points.ItemAt(index).GetValue()) / total;

					// The label is measured before its angle is known, because only its size is
					// needed to centre it.
					SizeF minSize = MeasureDataLabel(renderer, context.GetDrawingContext(), serieIndex, index, percentage, maxLabelWidth, fontScale, 0d);
					sweepAngle = ComputeSweepAngle(points.ItemAt(index).GetValue(), total);

					if (groupIndex == groups.Count - 1)
					{
						double explodeAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
						double explosion = w * points.ItemAt(index).GetExplosion() / 100d;
						orgX = plotArea.X + plotArea.Width / 2d + explosion * Math.Cos(explodeAngle);
						orgY = plotArea.Y + plotArea.Height / 2d - explosion * Math.Sin(explodeAngle);
					}

					double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
					double x = rad * Math.Cos(middleAngle);
					double y = rad * Math.Sin(middleAngle);
					x = orgX + x;
					y = orgY - y;
					x -= minSize.Width / 2f;
					y -= minSize.Height / 2f;

					if (label.GetPosition() == DataLabelPosition.Manual)
					{
						label.GetTextArea().Bounds = new Rectangle(ChartMath.Round(x), ChartMath.Round(y), ChartMath.Round(minSize.Width), ChartMath.Round(minSize.Height));
						label.GetTextArea().UpdateLayout();
						x = label.GetTextArea().Position.X;
						y = label.GetTextArea().Position.Y;
					}

					RectangleF labelRect = new RectangleF((float)x, (float)y, minSize.Width, minSize.Height);
					DrawDataLabel(renderer, context, serieIndex, index, percentage, labelRect, 0d);
					startAngle += sweepAngle;
				}
			}
		}

		/// <summary>
		/// Returns the largest explosion percentage among the points of a group.
		/// </summary>
		private static double GetMaxExplosion(ChartPieSerieGroup group)
		{
			// Starting at 0 means an empty group, or one whose explosions are all zero or
			// negative, returns 0 and leaves w unscaled.
			double max = 0d;
			ChartPointCollection points = group.GetPoints();
			for (int i = 0; i < points.Count; i++)
				max = Math.Max(max, points.ItemAt(i).GetExplosion());
			return max;
		}

		/// <summary>
		/// Shrinks plotArea in place. It does nothing unless the area has positive width and
		/// height, the serie has data and the settings enable auto layout.
		/// </summary>
		internal static void AdjustPlotArea(ChartContext context, ref Rectangle plotArea, ChartPieSerieGroup serie)
		{
			if (plotArea.Width <= 0)
				return;
			if (plotArea.Height <= 0)
				return;
			if (!serie.HasData())
				return;
			if (!context.GetSettings().IsAutoLayout())
				return;

			// Takes a 4-pixel margin from every side.
			int margin = 4;
			plotArea.X += margin;
			plotArea.Y += margin;
			plotArea.Width -= 2 * margin;
			plotArea.Height -= 2 * margin;

			// Leave room for the data labels
			bool shrinkForLabels = false;
			// Doughnut kinds reserve room for any data labels; other kinds reserve it only for
			// OutsideEnd or Automatic label positions.
			if (serie.GetChartKind() == PieChartKind.Doughnut || serie.GetChartKind() == PieChartKind.DoughnutExploded)
			{
				if (serie.HasDataLabels())
					shrinkForLabels = true;
			}
			else if (serie.HasDataLabels())
			{
				if (serie.GetDataLabels().GetPosition() == DataLabelPosition.OutsideEnd
					|| serie.GetDataLabels().GetPosition() == DataLabelPosition.Automatic)
					shrinkForLabels = true;
			}

			if (shrinkForLabels)
			{
				int size;
				if (plotArea.Width <= plotArea.Height)
					size = plotArea.Width;
				else
					size = plotArea.Height;

				// The gap is 7% of the shorter side and is taken from every edge. Example: a 392
				// by 292 area gives 292 / 100 * 7 = 20.44 before ChartMath.ToInt.
				int gap = ChartMath.ToInt(size / 100f * 7f);
				plotArea.X += gap;
				plotArea.Y += gap;
				plotArea.Width -= 2 * gap;
				plotArea.Height -= 2 * gap;
			}

			// Width and height are raised to at least 10, and X and Y stay where the insets put
			// them.
			int minSize = 10;
			if (plotArea.Width < minSize)
				plotArea.Width = minSize;
			if (plotArea.Height < minSize)
				plotArea.Height = minSize;
		}
		#endregion
	}
}
