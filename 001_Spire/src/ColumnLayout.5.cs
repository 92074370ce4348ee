/*
 * Builds the geometry for doughnut-style charts and their data labels, and trims a chart's
 * bounding box before layout. DrawRings and DrawSegments each make two passes over the series
 * list. The first pass turns every nonzero point into a closed ring-sector GraphicsPath and hands
 * it to that point's entry. The second pass measures, places and draws each point's label at the
 * middle of its sector, replaying the same start angle and sweeps so labels line up with their
 * sectors. DrawSegments also shrinks the radius and pushes the outermost ring's sectors outward.
 * ApplyNodeBounds narrows the rectangle with a fixed inset and a proportional inset, then enforces
 * a minimum size of 10.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ColumnLayout {
	/// <summary>
	/// Each series becomes one concentric ring, with series 0 innermost, and every ring uses the
	/// first series' start angle and hole size. seriesList[0] is read without a check. Example:
	/// width 200, hole size 50 and two series give radius 100, hole radius 50 and ring width 25, so
	/// the rings span 50–75 and 75–100.
	/// </summary>
	private static void DrawRings(RenderContext context, PrintLayout layout, Rectangle bounds, IList seriesList)
	{
		ChartSeries2 firstSeries;
		int startAngle;
		int holeSize;
		double radius;
		double holeRadius;
		double ringWidth;
		double centerX;
		double centerY;
		RectangleF ringRect;
		double ringRadius;
		float pageHeight;
		firstSeries = (ChartSeries2)seriesList[0];
		startAngle = firstSeries.GetFirstSliceAngle();
		holeSize = firstSeries.GetHoleSize();
		radius = bounds.Width / 2d;
		holeRadius = radius * holeSize / 100.0;
		ringWidth = (radius - holeRadius) / seriesList.Count;
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		// Starts as the square around the centre, inset by (radius - holeRadius) on every side to
		// the hole's rectangle. The radius comes from the width only.
		ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
		ringRect.X += (float)(radius - holeRadius);
		ringRect.Y += (float)(radius - holeRadius);
		ringRect.Width -= 2f * (float)(radius - holeRadius);
		ringRect.Height -= 2f * (float)(radius - holeRadius);
		// ringRadius holds the inner radius of the ring being built, and ringRect is the square
		// around that inner circle. Both grow by ringWidth after each series.
		ringRadius = holeRadius;
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			series.GetIndex();
			double total = 0.0;
			PointCollection points = series.GetPoints();
			// total adds absolute values, so a negative point still takes a share by its
			// magnitude.
			for (int valueIndex = 0; valueIndex < points.Count; valueIndex++) {
				total += Math.Abs(points.GetValueItem(valueIndex).GetValue());
			}
			// Angles follow the GDI+ arc convention: degrees clockwise from the positive x-axis,
			// with y pointing down. Subtracting 90 therefore puts a first-slice angle of 0 at the
			// top.
			double angle = startAngle - 90f;
			double sweep = 0.0;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
				AnimationSequence2 entry = points.GetEntry(pointIndex);
				// A zero-valued point gets no path and does not advance the angle.
				if (points.GetValueItem(pointIndex).GetValue() == 0.0) {
					continue;
				}
				sweep = ComputeAngle(points.GetValueItem(pointIndex).GetValue(), total);
				// A zero sweep is replaced by 0.001 degrees, so the path still gets a tiny arc
				// rather than none.
				if (sweep == 0.0) {
					sweep = 0.001;
				}
				// The outline runs along the inner arc from angle, out along a radial line at the
				// end angle, back along the outer arc to the start angle, then in along a radial
				// line.
				GraphicsPath path = new GraphicsPath();
				RectangleF innerRect = ShapeLayoutHelper.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)angle, (float)sweep);
				// Using (360 - a) and subtracting the sine term from centerY works out to centerY
				// + r·sin(a). These end points therefore sit at the same clockwise angles that
				// AddArc uses.
				double radians = (360.0 - angle - sweep) * Math.PI / 180.0;
				double pointX = ringRadius * Math.Cos(radians);
				double pointY = ringRadius * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF innerEnd = new PointF((float)pointX, (float)pointY);
				pointX = (ringRadius + ringWidth) * Math.Cos(radians);
				pointY = (ringRadius + ringWidth) * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF outerEnd = new PointF((float)pointX, (float)pointY);
				path.AddLine(innerEnd, outerEnd);
				// The outer arc's square is ringRect grown by ringWidth on every side.
				RectangleF outerRect = ShapeLayoutHelper.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				path.AddArc(outerRect, (float)(angle + sweep), (float)-sweep);
				radians = (360.0 - angle) * Math.PI / 180.0;
				pointX = ringRadius * Math.Cos(radians);
				pointY = ringRadius * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF innerStart = new PointF((float)pointX, (float)pointY);
				pointX = (ringRadius + ringWidth) * Math.Cos(radians);
				pointY = (ringRadius + ringWidth) * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF outerStart = new PointF((float)pointX, (float)pointY);
				path.AddLine(outerStart, innerStart);
				// The same path object is given to both the timeline and the effects of the entry.
				entry.Timeline().SetPath(path);
				entry.Effects().SetShape(path);
				angle += sweep;
			}
			// This moves the radius and the square out to the next ring's inner edge.
			ringRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}
		pageHeight = layout.GetPageHeightValue();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			int index = series.GetIndex();
			PointCollection points = series.GetPoints();
			// The label pass recomputes angle and total from scratch so that it replays the first
			// pass's sweeps. The 0.001 floor is not applied here.
			double angle = startAngle - 90f;
			double sweep = 0.0;
			double total = 0.0;
			for (int valueIndex = 0; valueIndex < points.Count; valueIndex++) {
				total += Math.Abs(points.GetValueItem(valueIndex).GetValue());
			}
			// Labels sit on the ring's middle radius. In the example above that is 62.5 for series
			// 0 and 87.5 for series 1.
			double labelRadius = holeRadius + seriesIndex * ringWidth + ringWidth / 2d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
				if (points.GetValueItem(pointIndex).GetValue() == 0.0) {
					continue;
				}
				SliceLabel2 label = points.GetEntry(pointIndex).Trigger();
				float fontSize;
				// Labels with the default text style are measured at 0.175 of the layout's base
				// size; any other style uses 0.2.
				if (label.GetLabelFormat().GetTextStyle().IsDefault()) {
					fontSize = layout.GetBaseSize() * 0.175f;
				}
				else {
					fontSize = layout.GetBaseSize() * 0.2f;
				}
				double ratio;
				// ratio is the point's share of the absolute total, with 0.01 used when total is
				// zero.
				if (total == 0.0) {
					ratio = 0.01;
				}
				else {
					ratio = Math.Abs(points.GetValueItem(pointIndex).GetValue()) / total;
				}
				SizeF labelSize = MeasureLabelSize(context, layout.GetPageList(), index, pointIndex, ratio, fontSize, pageHeight, 0.0);
				sweep = ComputeAngle(points.GetValueItem(pointIndex).GetValue(), total);
				// This is the sector's mid-angle in the same convention as the path points. The
				// label box is then centred on that point by subtracting half its size.
				double midAngle = (360.0 - angle - sweep / 2.0) * Math.PI / 180.0;
				double labelX = labelRadius * Math.Cos(midAngle);
				double labelY = labelRadius * Math.Sin(midAngle);
				labelX = centerX + labelX;
				labelY = centerY - labelY;
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				// A label that is not both manual and positioned gets the computed box as
				// AutoBounds, and its position is read back from Bounds after UpdateLayout, so
				// that call's result is what gets drawn. A manual, positioned label keeps the
				// computed point.
				if (!label.GetLabelFormat().IsManual() || !label.GetLabelFormat().IsPositioned()) {
					label.GetLabelFormat().AutoBounds = new Rectangle(ShapeLayoutHelper.RoundUp(labelX), ShapeLayoutHelper.RoundUp(labelY), ShapeLayoutHelper.RoundUp(labelSize.Width), ShapeLayoutHelper.RoundUp(labelSize.Height));
					label.GetLabelFormat().UpdateLayout();
					labelX = label.GetLabelFormat().Bounds.X;
					labelY = label.GetLabelFormat().Bounds.Y;
				}
				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawLabel(context, layout, index, pointIndex, ratio, labelRect, 0.0);
				angle += sweep;
			}
		}
	}
	/// <summary>
	/// Runs the same two passes as DrawRings, but first cuts the radius by 15%. Every sector of the
	/// outermost series is then shifted outward by that amount along its own mid-angle. Example:
	/// width 200, hole size 50 and one series give offset 15, radius 85, hole radius 42.5 and ring
	/// width 42.5.
	/// </summary>
	private static void DrawSegments(RenderContext context, PrintLayout layout, Rectangle bounds, IList seriesList)
	{
		double offsetRatio;
		ChartSeries2 firstSeries;
		int startAngle;
		int holeSize;
		double radius;
		double offset;
		double holeRadius;
		double ringWidth;
		double centerX;
		double centerY;
		double ringRadius;
		RectangleF ringRect;
		float pageHeight;
		offsetRatio = 0.15000000596046448;
		firstSeries = (ChartSeries2)seriesList[0];
		startAngle = firstSeries.GetFirstSliceAngle();
		holeSize = firstSeries.GetHoleSize();
		radius = bounds.Width / 2d;
		offset = offsetRatio * radius;
		radius -= offset;
		holeRadius = radius * holeSize / 100.0;
		ringWidth = (radius - holeRadius) / seriesList.Count;
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		// Here ringRect is built directly from the hole radius, without insetting a larger square.
		ringRadius = holeRadius;
		ringRect = RectangleF.Empty;
		ringRect.X = (float)(centerX - ringRadius);
		ringRect.Y = (float)(centerY - ringRadius);
		ringRect.Width = (float)(2.0 * ringRadius);
		ringRect.Height = (float)(2.0 * ringRadius);
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			series.GetIndex();
			double total = 0.0;
			PointCollection points = series.GetPoints();
			for (int valueIndex = 0; valueIndex < points.Count; valueIndex++) {
				total += Math.Abs(points.GetValueItem(valueIndex).GetValue());
			}
			double angle = startAngle - 90f;
			double sweep = 0.0;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
				AnimationSequence2 entry = points.GetEntry(pointIndex);
				if (points.GetValueItem(pointIndex).GetValue() == 0.0) {
					continue;
				}
				sweep = ComputeAngle(points.GetValueItem(pointIndex).GetValue(), total);
				if (sweep == 0.0) {
					sweep = 0.001;
				}
				// Only the last (outermost) series is shifted. A slice at angle -90 with sweep 90
				// has mid-angle -45, so shiftAngle is 405°. With offset 15 that gives shiftX =
				// shiftY ≈ 10.6, moving the centre right and up. ringRect is then rebuilt around
				// the shifted centre at the current ringRadius.
				if (seriesIndex == seriesList.Count - 1) {
					double shiftAngle = (360.0 - angle - sweep / 2.0) * Math.PI / 180.0;
					double shiftX = offset * Math.Cos(shiftAngle);
					double shiftY = offset * Math.Sin(shiftAngle);
					centerX = bounds.X + bounds.Width / 2d + shiftX;
					centerY = bounds.Y + bounds.Height / 2d - shiftY;
					ringRect.X = (float)(centerX - ringRadius);
					ringRect.Y = (float)(centerY - ringRadius);
					ringRect.Width = (float)(2.0 * ringRadius);
					ringRect.Height = (float)(2.0 * ringRadius);
				}
				GraphicsPath path = new GraphicsPath();
				RectangleF innerRect = ShapeLayoutHelper.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)angle, (float)sweep);
				double radians = (360.0 - angle - sweep) * Math.PI / 180.0;
				double pointX = ringRadius * Math.Cos(radians);
				double pointY = ringRadius * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF innerEnd = new PointF((float)pointX, (float)pointY);
				pointX = (ringRadius + ringWidth) * Math.Cos(radians);
				pointY = (ringRadius + ringWidth) * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF outerEnd = new PointF((float)pointX, (float)pointY);
				path.AddLine(innerEnd, outerEnd);
				RectangleF outerRect = ShapeLayoutHelper.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				path.AddArc(outerRect, (float)(angle + sweep), (float)-sweep);
				radians = (360.0 - angle) * Math.PI / 180.0;
				pointX = ringRadius * Math.Cos(radians);
				pointY = ringRadius * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF innerStart = new PointF((float)pointX, (float)pointY);
				pointX = (ringRadius + ringWidth) * Math.Cos(radians);
				pointY = (ringRadius + ringWidth) * Math.Sin(radians);
				pointX = centerX + pointX;
				pointY = centerY - pointY;
				PointF outerStart = new PointF((float)pointX, (float)pointY);
				path.AddLine(outerStart, innerStart);
				entry.Timeline().SetPath(path);
				entry.Effects().SetShape(path);
				angle += sweep;
			}
			// After the last series, centerX, centerY and ringRect are left at the final slice's
			// shifted position.
			ringRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}
		// The centre is reset here because the first pass left it shifted toward the outer ring's
		// last slice.
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		pageHeight = layout.GetPageHeightValue();
		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
			ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
			int index = series.GetIndex();
			PointCollection points = series.GetPoints();
			double angle = startAngle - 90f;
			double sweep = 0.0;
			double total = 0.0;
			for (int valueIndex = 0; valueIndex < points.Count; valueIndex++) {
				total += Math.Abs(points.GetValueItem(valueIndex).GetValue());
			}
			double labelRadius = holeRadius + seriesIndex * ringWidth + ringWidth / 2d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
				if (points.GetValueItem(pointIndex).GetValue() == 0.0) {
					continue;
				}
				SliceLabel2 label = points.GetEntry(pointIndex).Trigger();
				float fontSize;
				if (label.GetLabelFormat().GetTextStyle().IsDefault()) {
					fontSize = layout.GetBaseSize() * 0.175f;
				}
				else {
					fontSize = layout.GetBaseSize() * 0.2f;
				}
				double ratio;
				if (total == 0.0) {
					ratio = 0.01;
				}
				else {
					ratio = Math.Abs(points.GetValueItem(pointIndex).GetValue()) / total;
				}
				SizeF labelSize = MeasureLabelSize(context, layout.GetPageList(), index, pointIndex, ratio, fontSize, pageHeight, 0.0);
				sweep = ComputeAngle(points.GetValueItem(pointIndex).GetValue(), total);
				// The label pass repeats the per-slice shift so that outer-ring labels follow
				// their displaced sectors. Inner series are handled earlier in the loop and keep
				// the unshifted centre.
				if (seriesIndex == seriesList.Count - 1) {
					double shiftAngle = (360.0 - angle - sweep / 2.0) * Math.PI / 180.0;
					double shiftX = offset * Math.Cos(shiftAngle);
					double shiftY = offset * Math.Sin(shiftAngle);
					centerX = bounds.X + bounds.Width / 2d + shiftX;
					centerY = bounds.Y + bounds.Height / 2d - shiftY;
				}
				double midAngle = (360.0 - angle - sweep / 2.0) * Math.PI / 180.0;
				double labelX = labelRadius * Math.Cos(midAngle);
				double labelY = labelRadius * Math.Sin(midAngle);
				labelX = centerX + labelX;
				labelY = centerY - labelY;
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				if (!label.GetLabelFormat().IsManual() || !label.GetLabelFormat().IsPositioned()) {
					label.GetLabelFormat().AutoBounds = new Rectangle(ShapeLayoutHelper.RoundUp(labelX), ShapeLayoutHelper.RoundUp(labelY), ShapeLayoutHelper.RoundUp(labelSize.Width), ShapeLayoutHelper.RoundUp(labelSize.Height));
					label.GetLabelFormat().UpdateLayout();
					labelX = label.GetLabelFormat().Bounds.X;
					labelY = label.GetLabelFormat().Bounds.Y;
				}
				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawLabel(context, layout, index, pointIndex, ratio, labelRect, 0.0);
				angle += sweep;
			}
		}
	}
	/// <summary>
	/// Trims bounds in place only when the rectangle has positive width and height, the series uses
	/// auto layout and the zoom control is enabled. In every other case it returns with bounds
	/// unchanged.
	/// </summary>
	internal static void ApplyNodeBounds(PrintLayout layout, ref Rectangle bounds, ChartSeries2 series)
	{
		bool shrink;
		int size;
		int inset;
		if (bounds.Width <= 0) {
			return;
		}
		if (bounds.Height <= 0) {
			return;
		}
		if (!series.UsesAutoLayout()) {
			return;
		}
		if (!layout.GetZoomControl().IsEnabled()) {
			return;
		}
		// A fixed inset of 4 is taken off every side.
		inset = 4;
		bounds.X += inset;
		bounds.Y += inset;
		bounds.Width -= 2 * inset;
		bounds.Height -= 2 * inset;
		shrink = false;
		// A circle or exploded-circle symbol set shrinks whenever the series has explosion. Any
		// other symbol set shrinks only with explosion plus triangular or default label placement.
		if (series.GetSymbolSet() == SymbolSet.CIRCLE || series.GetSymbolSet() == SymbolSet.CIRCLE_EXPLODED) {
			if (series.HasExplosion()) {
				shrink = true;
			}
		}
		else if (series.HasExplosion()) {
			if (series.GetLabelOptions().GetPlacement() == LabelPlacement.TRIANGULAR || series.GetLabelOptions().GetPlacement() == LabelPlacement.DEFAULT) {
				shrink = true;
			}
		}
		if (shrink) {
			size = bounds.Width;
			if (bounds.Width > bounds.Height) {
				size = bounds.Height;
			}
			// The extra inset is 7% of the shorter side per edge. Example: 200×100 becomes 192×92
			// after the fixed inset, then 92 / 100 * 7 = 6.44 goes through RoundDown.
			inset = ShapeLayoutHelper.RoundDown(size / 100f * 7f);
			bounds.X += inset;
			bounds.Y += inset;
			bounds.Width -= 2 * inset;
			bounds.Height -= 2 * inset;
		}
		// The clamp raises only Width and Height and leaves X and Y alone, so a box the insets
		// pushed below 10 grows right and down from its inset origin. For example, width 12 drops
		// to 4 after the fixed inset and is then raised to 10.
		if (bounds.Width < 10) {
			bounds.Width = 10;
		}
		if (bounds.Height < 10) {
			bounds.Height = 10;
		}
	}
}
