/*
 * Draws circular charts: pies with slices that can be pushed outward, concentric rings with one
 * ring per series, a main pie whose last points are merged into one slot and broken out into a
 * second pie or a stacked bar, and a multilevel ring chart built from a category tree. DrawSeries
 * picks the drawer by chart kind, and each drawer turns absolute values into sweeps, fills and
 * outlines the slices, then places and draws the labels. PlaceSliceLabels stores each DataLabel's
 * rectangle and mid-angle, which the collision and stacking helpers and the pie drawers read
 * later, so it must run first. Two angle conventions appear: clockwise screen angles for
 * GraphicsPath, and counterclockwise, y-up angles elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Chooses the drawer for the series' chart kind. Nothing is drawn when method_23 returns
	/// anything other than 0, or for kinds without a case. Kinds const_45 and const_48 are accepted
	/// but produce no output from this method.
	/// </summary>
	internal static void DrawSeries(IGraphicsCanvas canvas, Rectangle bounds, ChartSeries series)
	{
		ChartArea chart = series.method_2();
		// seriesList holds the series that method_21 returns for method_22() and this series'
		// kind. The ring and multilevel drawers draw every series in it in one call.
		IList seriesList = chart.method_7().method_21(series.method_22(), new ChartKind[] { series.__nc67fd9afce6a35f293257508() });
		if (chart.method_7().method_23(series, series.method_22(), new ChartKind[] { series.__nc67fd9afce6a35f293257508() }) != 0)
		{
			return;
		}
		switch (series.__nc67fd9afce6a35f293257508())
		{
		default:
			return;
		case ChartKind.const_35:
			DrawDoughnut(canvas, chart, bounds, seriesList);
			break;
		case ChartKind.const_36:
			DrawExplodedDoughnut(canvas, chart, bounds, seriesList);
			break;
		case ChartKind.const_44:
			// DrawPlotBackground runs first because it computes every label's rectangleF_0 and
			// mid-angle. DrawPie's label pass reads those rectangles rather than placing the
			// labels itself.
			DrawPlotBackground(canvas, chart, bounds, series);
			DrawPie(canvas, chart, bounds, series);
			break;
		case ChartKind.const_45:
		case ChartKind.const_48:
			break;
		case ChartKind.const_46:
			DrawPieOfPie(canvas, chart, bounds, series);
			break;
		case ChartKind.const_47:
			// Same order as the plain pie: DrawExplodedPie also reads rectangleF_0, so the labels
			// must be laid out beforehand.
			DrawPlotBackground(canvas, chart, bounds, series);
			DrawExplodedPie(canvas, chart, bounds, series);
			break;
		case ChartKind.const_49:
			DrawBarOfPie(canvas, chart, bounds, series);
			break;
		case ChartKind.const_75:
			DrawSunburst(canvas, chart, bounds, seriesList);
			break;
		}
	}

	/// <summary>
	/// Draws one pie in four passes over the points: fills, borders, rounded percentage strings,
	/// and finally labels with optional leader lines. The first two passes walk identical angles,
	/// so each border sits on its fill. Exploded slices are moved by a canvas translation from
	/// ApplyExplosionTransform rather than by offsetting their paths, so slicePaths and outline
	/// keep the unmoved geometry.
	/// </summary>
	private static void DrawPie(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, ChartSeries series)
	{
		int seriesIndex = series.method_30();
		// Negative values count by their magnitude: values 3 and -1 give a total of 4, so the -1
		// point gets a 90° slice.
		double total = 0.0;
		DataPointCollection points = series.method_11();
		for (int j = 0; j < points.Count; j++)
		{
			total += Math.Abs(points.imethod_0(j).imethod_26());
		}
		// An empty or all-zero series draws nothing, which also means no later division by total
		// divides by zero.
		if (total == 0.0)
		{
			return;
		}
		// GraphicsPath angles run clockwise from the positive x axis, so subtracting 90 starts the
		// first slice at twelve o'clock when the series angle is 0. ccwAngle names the same
		// direction counterclockwise: a series angle of 30 gives startAngle -60 and ccwAngle 60,
		// and both point 30° clockwise from the top.
		double startAngle = series.__ncd7ec0cc608e342dd6be7433() - 90f;
		double sweep = 0.0;
		double ccwAngle = 90 - series.__ncd7ec0cc608e342dd6be7433();
		GraphicsPath outline = new GraphicsPath();
		ArrayList slicePaths = new ArrayList();
		// The radius is half the bounds width divided by one plus __nf791074b8ce929ef5819c08c()
		// percent, so width 200 with a value of 10 gives 100 / 1.1 ≈ 90.9. Only the width is used,
		// so bounds taller than they are wide leave vertical space unused.
		double radius = (double)bounds.Width / 2.0 / (1f + series.__nf791074b8ce929ef5819c08c() / 100f);
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		// A square with sides of 2 × radius, centred on the bounds; every slice in both passes is
		// built on it.
		RectangleF rect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2.0 * radius), (float)(2.0 * radius));
		for (int k = 0; k < points.Count; k++)
		{
			DataPoint point = points.method_1(k);
			// The sweep is proportional to the absolute value: 3 out of a total of 12 gives 90°.
			sweep = ToSweepAngle(points.imethod_0(k).imethod_26(), total);
			// A positive percentage from __n6323b71aadf323130510fad4() marks a slice that is
			// pushed out along its mid-angle. ApplyExplosionTransform puts a translation on the
			// canvas before the fill, and ResetClip is called once the slice is filled.
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				// A zero sweep is passed as 0.01°, so the path and the explosion bounds still have
				// a shape.
				ApplyExplosionTransform(point, rect, startAngle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
				GraphicsPath slicePath = new GraphicsPath();
				slicePath.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)startAngle, (float)((sweep == 0.0) ? 0.01 : sweep));
				point.method_4().method_11(slicePath);
				// outline gathers every slice so that its bounds can serve as pieBounds for the
				// leader lines, and slicePaths feeds IsLeaderClear; both hold the untranslated
				// paths.
				outline.AddPath(slicePath, connect: false);
				slicePaths.Add(slicePath);
				canvas.ResetClip();
			}
			else
			{
				GraphicsPath slicePath = new GraphicsPath();
				slicePath.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)startAngle, (float)((sweep == 0.0) ? 0.01 : sweep));
				point.method_4().method_11(slicePath);
				outline.AddPath(slicePath, connect: false);
				slicePaths.Add(slicePath);
			}
			startAngle += sweep;
			ccwAngle -= sweep;
		}
		// The border pass restarts from the same angles as the fill pass, so each outline lies on
		// its fill.
		startAngle = series.__ncd7ec0cc608e342dd6be7433() - 90f;
		sweep = 0.0;
		PointF arcStart = PointF.Empty;
		PointF arcEnd = PointF.Empty;
		PointF center = new PointF((float)centerX, (float)centerY);
		ccwAngle = 90 - series.__ncd7ec0cc608e342dd6be7433();
		bool centerDrawn = false;
		for (int l = 0; l < points.Count; l++)
		{
			DataPoint point = points.method_1(l);
			sweep = ToSweepAngle(points.imethod_0(l).imethod_26(), total);
			// arcStart is computed only for the first slice. After that, each slice starts where
			// the previous one ended, because arcStart takes arcEnd at the bottom of the loop, so
			// neighbouring radii share exact points.
			if (l == 0)
			{
				arcStart = PointOnCircle(centerX, centerY, ccwAngle, radius);
			}
			// arcEnd is taken before the zero-sweep substitute is applied, so a zero slice's two
			// radii coincide.
			arcEnd = PointOnCircle(centerX, centerY, ccwAngle - sweep, radius);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, rect, startAngle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			if (sweep == 0.0)
			{
				// This is 0.01f widened to double, matching the float 0.01 used for the fill.
				sweep = 0.009999999776482582;
			}
			GraphicsPath borderPath = new GraphicsPath();
			// A slice that covers the whole circle draws only its arc when one of its end points
			// equals PointF.Empty, that is, lies at (0, 0). Otherwise it is outlined like any
			// other slice, with both radii.
			if (sweep == 360.0 && (arcStart == PointF.Empty || arcEnd == PointF.Empty))
			{
				borderPath.AddArc(rect, (float)startAngle, (float)sweep);
			}
			else
			{
				// Closed wedge outline: from the centre to the arc start, along the arc, then from
				// the arc end back to the centre.
				borderPath.AddLine(center, arcStart);
				borderPath.AddArc(rect, (float)startAngle, (float)sweep);
				borderPath.AddLine(arcEnd, center);
			}
			point.method_5().method_17(borderPath);
			// A one-pixel black dot is filled at the centre at most once per pie, for the first
			// non-exploded point whose method_5().method_3() is true.
			if (!centerDrawn && point.method_5().method_3() && point.__n6323b71aadf323130510fad4() <= 0f)
			{
				canvas.FillEllipseFloats(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
				centerDrawn = true;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			startAngle += sweep;
			ccwAngle -= sweep;
			arcStart = arcEnd;
		}
		// The label pass uses the counterclockwise convention, and its angle falls by each sweep,
		// so it runs clockwise on screen like the slices.
		startAngle = 90f - series.__ncd7ec0cc608e342dd6be7433();
		sweep = 0.0;
		// The leader segment length is LeaderLengthRatio of the radius; a radius of 90 gives 4.5
		// pixels.
		float leaderLength = (float)(radius * (double)LeaderLengthRatio);
		RectangleF pieBounds = FontFamilyResolver.smethod_1(outline);
		// One row per point. Column 0 is the share printed with 17 decimals, column 1 is the
		// percent text the label would show, and column 2 is a signed number taken from column 0's
		// trailing digits, which AdjustPercentages uses to pick the rows to correct.
		string[,] percents = new string[points.Count, 3];
		for (int m = 0; m < points.Count; m++)
		{
			DataPoint point = points.method_1(m);
			DataLabel label = point.method_7();
			// total cannot be zero here because of the early return, so the 0.01 branch is not
			// reached; the share uses the value from __na85700f27edee9e1be1fc1c1().
			double fraction = ((total != 0.0) ? (Math.Abs(point.__na85700f27edee9e1be1fc1c1()) / total) : 0.01);
			// When __na91fb38ba5fbf775d2248c69() is true, the percent is formatted with the fixed
			// pattern "0%"; otherwise the label's own format decides.
			if (label.__na91fb38ba5fbf775d2248c69())
			{
				string format = "0%";
				// N17 keeps 17 decimals, so 0.25 becomes 0.25000000000000000 in a culture that
				// uses a period as the decimal separator.
				percents[m, 0] = $"{fraction:N17}";
				percents[m, 1] = LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, "0%", false);
				percents[m, 2] = (Convert.ToDouble(percents[m, 0].Substring(4, 15)) - 5.0 * Math.Pow(10.0, percents[m, 0].Length - 5)).ToString();
				// AdjustPercentages changes nothing until the row for the last point is filled, so
				// the corrections are made once, across the whole series.
				percents = AdjustPercentages(m, percents, format.Length - 1);
			}
			else
			{
				// An empty label format falls back to "0%".
				string numberFormat = ((label.__nd10bf05c0ccd864bb1e079cd() == "") ? "0%" : label.__nd10bf05c0ccd864bb1e079cd());
				// Only formats ending in % get a precision derived from the format; the others
				// take the "0%" path below.
				if (numberFormat.Substring(numberFormat.Length - 1, 1) == "%")
				{
					// format is the pattern without its % sign: "0.00%" gives "0.00", of length 4.
					// Its length sets the substring offsets and the decimals handed to
					// AdjustPercentages.
					string format = numberFormat.Substring(0, numberFormat.Length - 1);
					// A one-character pattern such as "0" is handled here. Patterns of three or
					// more characters take the next branch, and a two-character pattern matches
					// neither.
					if (format.Length == 1)
					{
						percents[m, 0] = $"{fraction:N17}";
						percents[m, 1] = LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, numberFormat, label.__nc3a29c5a9d0d723c759d85a3());
						percents[m, 2] = (Convert.ToDouble(percents[m, 0].Substring(format.Length + 3, 15)) - 5.0 * Math.Pow(10.0, percents[m, 0].Length - format.Length - 4)).ToString();
						percents = AdjustPercentages(m, percents, format.Length);
					}
					else if (format.Length > 2)
					{
						percents[m, 0] = $"{fraction:N17}";
						percents[m, 1] = LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, numberFormat, label.__nc3a29c5a9d0d723c759d85a3());
						percents[m, 2] = (Convert.ToDouble(percents[m, 0].Substring(format.Length + 2, percents[m, 0].Length - format.Length - 2)) - 5.0 * Math.Pow(10.0, percents[m, 0].Length - format.Length - 3)).ToString();
						percents = AdjustPercentages(m, percents, format.Length);
					}
				}
				else
				{
					// Non-percent formats are treated as "0%" and give the same strings as the
					// fixed-format case above.
					string format = "0%";
					percents[m, 0] = $"{fraction:N17}";
					percents[m, 1] = LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, "0%", false);
					percents[m, 2] = (Convert.ToDouble(percents[m, 0].Substring(4, 15)) - 5.0 * Math.Pow(10.0, percents[m, 0].Length - 5)).ToString();
					percents = AdjustPercentages(m, percents, format.Length - 1);
				}
			}
		}
		// Labels are drawn only for points whose label's method_1() is true, or when the series
		// has a __n95fd180b2f5e64f94ba91cad() list. Points with imethod_10() true are skipped, and
		// neither skipped nor unlabelled points advance startAngle.
		for (int n = 0; n < points.Count; n++)
		{
			DataPoint point = points.method_1(n);
			DataLabel label = point.method_7();
			if (label.method_1() || series.__n95fd180b2f5e64f94ba91cad() != null)
			{
				if (point.imethod_10())
				{
					continue;
				}
				// The share from column 0, possibly corrected, is what DrawLabelText prints as the
				// percentage.
				double percent = Convert.ToDouble(percents[n, 0]);
				sweep = ToSweepAngle(point.__na85700f27edee9e1be1fc1c1(), total);
				// Mid-angle of the slice in counterclockwise radians: a slice starting at 90 and
				// sweeping 90 has its middle at 45°.
				double midRadians = ((startAngle - sweep / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0));
				double explosion = point.__n6323b71aadf323130510fad4() / 100f;
				// The anchor lies on the rim, pushed out by the explosion share: radius 90 with
				// explosion 10 puts it 99 pixels from the centre.
				double offsetX = (1.0 + explosion) * radius * Math.Cos(midRadians);
				double offsetY = (1.0 + explosion) * radius * Math.Sin(midRadians);
				// This rectangle was laid out earlier by PlaceSliceLabels and may since have been
				// moved by the collision and stacking helpers.
				RectangleF labelRect = label.rectangleF_0;
				chart.method_35(ref labelRect);
				DrawLabelText(canvas, chart, seriesIndex, n, percent, labelRect, 0.0);
				// pointF_0 keeps the anchor in screen coordinates, with y flipped;
				// MoveOverlappingLabels positions labels relative to it.
				label.pointF_0 = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
				// Leader lines are drawn only when the series' __nfe9a9ac9d27ee99fcbe20de0() is
				// true and the label is aligned const_9.
				if (series.__nfe9a9ac9d27ee99fcbe20de0() && label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
				{
					DrawLeaderLine(canvas, pieBounds, slicePaths, series.method_16(), labelRect, label.pointF_0, leaderLength);
				}
				startAngle -= sweep;
			}
		}
	}

	/// <summary>
	/// Draws a two-segment leader from one edge of the label to the slice anchor. GetLabelSide
	/// reports where the label lies relative to the anchor. The line leaves from an edge point a
	/// third of the way along, runs length pixels straight out, then bends to the anchor. Each
	/// candidate is widened with the pen, checked with IsLeaderClear, and drawn only if it passes
	/// and its bend does not overshoot the anchor. For the diagonal positions 2, 4, 6 and 8, a
	/// second edge is tried when the first fails; position 0 draws nothing.
	/// </summary>
	private static void DrawLeaderLine(IGraphicsCanvas canvas, RectangleF pieBounds, ArrayList slicePaths, ChartGridLines lineFormat, RectangleF labelRect, PointF anchor, float length)
	{
		PointF center = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
		PointF target = anchor;
		// The tested path ends one pixel further from the pie centre on each axis than the drawn
		// line does, nudging the tested end away from the slice the anchor sits on.
		target.X = ((anchor.X < center.X) ? (target.X - 1f) : (target.X + 1f));
		target.Y = ((anchor.Y < center.Y) ? (target.Y - 1f) : (target.Y + 1f));
		// Edge anchors sit a third of the way along each edge: the left and right ones at a third
		// of the height from the top, the top and bottom ones at a third of the width from the
		// left.
		PointF leftAnchor = new PointF(labelRect.Left, labelRect.Top + labelRect.Height / 3f);
		PointF topAnchor = new PointF(labelRect.Left + labelRect.Width / 3f, labelRect.Top);
		PointF rightAnchor = new PointF(labelRect.Right, labelRect.Top + labelRect.Height / 3f);
		PointF bottomAnchor = new PointF(labelRect.Left + labelRect.Width / 3f, labelRect.Bottom);
		int side = GetLabelSide(anchor, labelRect);
		GraphicsPath path = new GraphicsPath();
		PointF bend = PointF.Empty;
		Pen pen = null;
		switch (side)
		{
		// The label lies wholly left of the anchor, with the anchor inside its vertical span, so
		// the leader leaves the right edge heading right.
		case 1:
		{
			bend = new PointF(rightAnchor.X + length, rightAnchor.Y);
			path.AddLine(rightAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			// bend.X <= anchor.X rejects a bend beyond the anchor, which would make the second
			// segment double back.
			if (IsLeaderClear(canvas, path, slicePaths) && bend.X <= anchor.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(rightAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			break;
		}
		// The label lies left of and above the anchor: the right edge is tried first, then a drop
		// from the bottom edge.
		case 2:
		{
			bend = new PointF(rightAnchor.X + length, rightAnchor.Y);
			path.AddLine(rightAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.X <= anchor.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(rightAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			else
			{
				// Fallback from the bottom edge. The previous pen is disposed before a new one is
				// made for this path.
				path = new GraphicsPath();
				bend = new PointF(bottomAnchor.X, bottomAnchor.Y + length);
				path.AddLine(bottomAnchor, bend);
				path.AddLine(bend, target);
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = lineFormat.method_18(path);
				path.Widen(pen);
				if (IsLeaderClear(canvas, path, slicePaths) && bend.Y <= anchor.Y)
				{
					GraphicsPath line = new GraphicsPath();
					line.AddLine(bottomAnchor, bend);
					line.AddLine(bend, anchor);
					canvas.DrawPathSimple(pen, line);
					line.Dispose();
				}
			}
			break;
		}
		// The label lies directly above the anchor: the leader drops from the bottom edge and must
		// not bend below the anchor.
		case 3:
		{
			path = new GraphicsPath();
			bend = new PointF(bottomAnchor.X, bottomAnchor.Y + length);
			path.AddLine(bottomAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.Y <= anchor.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(bottomAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			break;
		}
		// The label lies right of and above the anchor: the left edge is tried first, then the
		// bottom edge.
		case 4:
		{
			path = new GraphicsPath();
			bend = new PointF(leftAnchor.X - length, leftAnchor.Y);
			path.AddLine(leftAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.X >= anchor.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(leftAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			else
			{
				path = new GraphicsPath();
				bend = new PointF(bottomAnchor.X, bottomAnchor.Y + length);
				path.AddLine(bottomAnchor, bend);
				path.AddLine(bend, target);
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = lineFormat.method_18(path);
				path.Widen(pen);
				if (IsLeaderClear(canvas, path, slicePaths) && bend.Y <= anchor.Y)
				{
					GraphicsPath line = new GraphicsPath();
					line.AddLine(bottomAnchor, bend);
					line.AddLine(bend, anchor);
					canvas.DrawPathSimple(pen, line);
					line.Dispose();
				}
			}
			break;
		}
		// The label lies right of the anchor, within its vertical span: the leader leaves the left
		// edge heading left.
		case 5:
		{
			path = new GraphicsPath();
			bend = new PointF(leftAnchor.X - length, leftAnchor.Y);
			path.AddLine(leftAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.X >= anchor.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(leftAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			break;
		}
		// The label lies right of and below the anchor: the left edge is tried first, then a rise
		// from the top edge.
		case 6:
		{
			path = new GraphicsPath();
			bend = new PointF(leftAnchor.X - length, leftAnchor.Y);
			path.AddLine(leftAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.X >= anchor.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(leftAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			else
			{
				path = new GraphicsPath();
				bend = new PointF(topAnchor.X, topAnchor.Y - length);
				path.AddLine(topAnchor, bend);
				path.AddLine(bend, target);
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = lineFormat.method_18(path);
				path.Widen(pen);
				if (IsLeaderClear(canvas, path, slicePaths) && bend.Y >= anchor.Y)
				{
					GraphicsPath line = new GraphicsPath();
					line.AddLine(topAnchor, bend);
					line.AddLine(bend, anchor);
					canvas.DrawPathSimple(pen, line);
					line.Dispose();
				}
			}
			break;
		}
		// The label lies directly below the anchor: the leader rises from the top edge and must
		// not bend above it.
		case 7:
		{
			path = new GraphicsPath();
			bend = new PointF(topAnchor.X, topAnchor.Y - length);
			path.AddLine(topAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.Y >= anchor.Y)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(topAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			break;
		}
		// The label lies left of and below the anchor: the right edge is tried first, then the top
		// edge.
		case 8:
		{
			path = new GraphicsPath();
			bend = new PointF(rightAnchor.X + length, rightAnchor.Y);
			path.AddLine(rightAnchor, bend);
			path.AddLine(bend, target);
			pen = lineFormat.method_18(path);
			path.Widen(pen);
			if (IsLeaderClear(canvas, path, slicePaths) && bend.X <= anchor.X)
			{
				GraphicsPath line = new GraphicsPath();
				line.AddLine(rightAnchor, bend);
				line.AddLine(bend, anchor);
				canvas.DrawPathSimple(pen, line);
				line.Dispose();
			}
			else
			{
				path = new GraphicsPath();
				bend = new PointF(topAnchor.X, topAnchor.Y - length);
				path.AddLine(topAnchor, bend);
				path.AddLine(bend, target);
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = lineFormat.method_18(path);
				path.Widen(pen);
				if (IsLeaderClear(canvas, path, slicePaths) && bend.Y >= anchor.Y)
				{
					GraphicsPath line = new GraphicsPath();
					line.AddLine(topAnchor, bend);
					line.AddLine(bend, anchor);
					canvas.DrawPathSimple(pen, line);
					line.Dispose();
				}
			}
			break;
		}
		}
		// The last pen created is disposed here; pens replaced in the fallback branches were
		// disposed as they were replaced.
		if (pen != null)
		{
			pen.Dispose();
		}
	}

	/// <summary>
	/// Intersects the widened leader with each slice path in turn and passes each intersection to
	/// the buffer's imethod_5. The first rejection returns false, and an empty slice list returns
	/// true. The Region is disposed at the end of every iteration.
	/// </summary>
	private static bool IsLeaderClear(IGraphicsCanvas canvas, GraphicsPath leaderPath, ArrayList slicePaths)
	{
		for (int i = 0; i < slicePaths.Count; i++)
		{
			GraphicsPath slicePath = (GraphicsPath)slicePaths[i];
			using Region region = new Region(leaderPath);
			region.Intersect(slicePath);
			if (!canvas.GetBuffer().imethod_5(region))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Classifies where the label lies around the anchor. It returns 1, 2 or 8 when the label is
	/// wholly left of the anchor (spanning its height, above it, below it), 5, 4 or 6 when wholly
	/// right in the same order, 3 when directly above, 7 when directly below, and 0 when the anchor
	/// falls inside the label. Example: right edge 50, top 10, bottom 30 and an anchor at (80, 20)
	/// give 1.
	/// </summary>
	private static int GetLabelSide(PointF anchor, RectangleF labelRect)
	{
		int result = 0;
		if ((double)labelRect.Right < (double)anchor.X)
		{
			// These are screen coordinates, so a Bottom smaller than anchor.Y means the label is
			// above the anchor.
			result = ((!((double)labelRect.Bottom < (double)anchor.Y)) ? (((double)labelRect.Top <= (double)anchor.Y) ? 1 : 8) : 2);
		}
		else if ((double)labelRect.Left > (double)anchor.X)
		{
			result = ((!((double)labelRect.Bottom < (double)anchor.Y)) ? (((double)labelRect.Top <= (double)anchor.Y) ? 5 : 6) : 4);
		}
		else if ((double)labelRect.Bottom < (double)anchor.Y)
		{
			result = 3;
		}
		else if ((double)labelRect.Top > (double)anchor.Y)
		{
			result = 7;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Converts a counterclockwise angle in degrees to a screen point, subtracting the sine term
	/// because screen y grows downward: centre (100, 100), angle 90 and radius 50 give (100, 50).
	/// The remainder keeps the sign of the angle and changes neither the cosine nor the sine.
	/// </summary>
	private static PointF PointOnCircle(double centerX, double centerY, double angle, double radius)
	{
		double radians = angle * Math.PI / 180.0 % (Math.PI * 2.0);
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		x = centerX + x;
		y = centerY - y;
		return new PointF((float)x, (float)y);
	}

	/// <summary>
	/// Widens the integer rectangle to floats and delegates to IsInsideF.
	/// </summary>
	private static bool IsInside(RectangleF inner, Rectangle outer)
	{
		RectangleF rect = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
		return IsInsideF(inner, rect);
	}

	/// <summary>
	/// True when inner lies within outer, edges included: a rectangle touching outer's right edge
	/// still counts as inside.
	/// </summary>
	private static bool IsInsideF(RectangleF inner, RectangleF outer)
	{
		if ((double)inner.Left >= (double)outer.Left && (double)inner.Right <= (double)outer.Right && (double)inner.Top >= (double)outer.Top && (double)inner.Bottom <= (double)outer.Bottom)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Puts a translation on the point's chart canvas that moves a slice outward along its
	/// mid-angle by the point's explosion percentage of the radius. The chart area is anchored at
	/// (0, 0) and sized by the chart's two size values. If the moved slice's outline would leave
	/// that area, the percentage is stepped toward zero by 1 per try until the slice fits or the
	/// percentage reaches zero; the point's own setting is untouched. Example: radius 100 and
	/// explosion 25 start with a 25-pixel shift, then try 24, 23 and so on.
	/// </summary>
	private static void ApplyExplosionTransform(DataPoint point, RectangleF pieRect, double startAngle, double sweep, double ccwAngle)
	{
		ChartArea chart = point.method_3();
		IGraphicsCanvas canvas = chart.__n0961b355f556faa2ab4820cc();
		Rectangle chartBounds = new Rectangle(0, 0, chart.__n978b63399f0c1b0421ab4d4b(), chart.__nde1d977e385a8f47558e30b5());
		float explosion = point.__n6323b71aadf323130510fad4();
		double centerX = (double)pieRect.X + (double)pieRect.Width / 2.0;
		double centerY = (double)pieRect.Y + (double)pieRect.Height / 2.0;
		double radius = (double)pieRect.Width / 2.0;
		double shift = radius * (double)explosion / 100.0;
		// The mid-angle is ccwAngle minus half the sweep, in the counterclockwise convention that
		// PointOnCircle expects.
		PointF center = PointOnCircle(centerX, centerY, ccwAngle - sweep / 2.0, shift);
		// The test rectangle keeps the pie's size and is recentred on the moved centre;
		// GetPieOutline returns the bounds of the widened slice.
		RectangleF outline = GetPieOutline(new RectangleF((float)((double)center.X - radius), (float)((double)center.Y - radius), pieRect.Width, pieRect.Height), startAngle, sweep);
		while (explosion > 0f)
		{
			if (IsInside(outline, chartBounds))
			{
				break;
			}
			explosion -= 1f;
			shift = radius * (double)explosion / 100.0;
			center = PointOnCircle(centerX, centerY, ccwAngle - sweep / 2.0, shift);
			outline = GetPieOutline(new RectangleF((float)((double)center.X - radius), (float)((double)center.Y - radius), pieRect.Width, pieRect.Height), startAngle, sweep);
		}
		// Negative percentages are stepped up toward zero the same way. A positive start never
		// enters this loop, because the first loop stops at zero or above.
		while (explosion < 0f)
		{
			if (IsInside(outline, chartBounds))
			{
				break;
			}
			explosion += 1f;
			shift = radius * (double)explosion / 100.0;
			center = PointOnCircle(centerX, centerY, ccwAngle - sweep / 2.0, shift);
			outline = GetPieOutline(new RectangleF((float)((double)center.X - radius), (float)((double)center.Y - radius), pieRect.Width, pieRect.Height), startAngle, sweep);
		}
		Matrix matrix = new Matrix();
		// Only the offset from the unmoved centre is applied, so callers keep building their paths
		// in unmoved coordinates.
		matrix.Translate((float)((double)center.X - centerX), (float)((double)center.Y - centerY));
		canvas.SetTransform(matrix);
	}

	/// <summary>
	/// Draws a pie in which each slice is built on its own rectangle, offset along its mid-angle by
	/// that point's explosion share, so neither a canvas transform nor the fit-to-chart reduction
	/// is involved. Fill and border are drawn in one pass per slice. The labels then come from the
	/// rectangles that PlaceSliceLabels stored, with optional leader lines.
	/// </summary>
	private static void DrawExplodedPie(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, ChartSeries series)
	{
		chart.method_7();
		int seriesIndex = series.method_30();
		double total = 0.0;
		DataPointCollection points = series.method_11();
		for (int i = 0; i < points.Count; i++)
		{
			total += Math.Abs(points.imethod_0(i).imethod_26());
		}
		if (total == 0.0)
		{
			return;
		}
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		GraphicsPath outline = new GraphicsPath();
		ArrayList slicePaths = new ArrayList();
		// The screen start and the counterclockwise angle begin in the same direction, as in
		// DrawPie.
		double startAngle = series.__ncd7ec0cc608e342dd6be7433() - 90f;
		double sweep = 0.0;
		double ccwAngle = 90f - series.__ncd7ec0cc608e342dd6be7433();
		// Same radius reduction as the plain pie, so every slice uses the same radius and only its
		// centre moves.
		double radius = (double)bounds.Width / 2.0 / (1f + series.__nf791074b8ce929ef5819c08c() / 100f);
		for (int j = 0; j < points.Count; j++)
		{
			points.method_1(j).method_7();
			sweep = ToSweepAngle(points.imethod_0(j).imethod_26(), total);
			double midRadians = ((ccwAngle - sweep / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0));
			DataPoint point = points.method_1(j);
			double explosion = point.__n6323b71aadf323130510fad4() / 100f;
			// Offset in pixels: radius 90 and explosion 20 move the slice's centre 18 pixels
			// outward.
			double shift = radius * explosion;
			double shiftX = shift * Math.Cos(midRadians);
			double shiftY = shift * Math.Sin(midRadians);
			double sliceCenterX = centerX + shiftX;
			// Screen y is flipped, so a positive sine moves the centre up.
			double sliceCenterY = centerY - shiftY;
			// The rectangle is truncated to integers, so 90.9 becomes 90 and a slice can land up
			// to a pixel off its float centre.
			Rectangle sliceRect = new Rectangle((int)(sliceCenterX - radius), (int)(sliceCenterY - radius), (int)(2.0 * radius), (int)(2.0 * radius));
			// A zero sweep becomes 0.001°, so the path still exists and still reaches slicePaths
			// for IsLeaderClear.
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(sliceRect, (float)startAngle, (float)sweep);
			outline.AddPath(slicePath, connect: false);
			slicePaths.Add(slicePath);
			point.method_4().method_11(slicePath);
			point.method_5().method_17(slicePath);
			startAngle += sweep;
			ccwAngle -= sweep;
		}
		double labelAngle = 90f - series.__ncd7ec0cc608e342dd6be7433();
		RectangleF pieBounds = FontFamilyResolver.smethod_1(outline);
		for (int k = 0; k < points.Count; k++)
		{
			DataPoint point = points.method_1(k);
			DataLabel label = point.method_7();
			// total cannot be zero here because of the early return.
			double fraction = ((total == 0.0) ? 0.01 : (Math.Abs(point.__na85700f27edee9e1be1fc1c1()) / total));
			sweep = ToSweepAngle(points.imethod_0(k).imethod_26(), total);
			double midRadians = (labelAngle - sweep / 2.0) % 360.0 * Math.PI / 180.0;
			// double_0 stores the mid-angle in counterclockwise radians; MoveOverlappingLabels and
			// SortByAngle read it.
			label.double_0 = midRadians;
			double explosion = point.__n6323b71aadf323130510fad4() / 100f;
			// The anchor lies (1 + explosion) × radius from the pie centre, on the rim of the
			// offset slice.
			double anchorX = (1.0 + explosion) * radius * Math.Cos(midRadians);
			double anchorY = (1.0 + explosion) * radius * Math.Sin(midRadians);
			anchorX = centerX + anchorX;
			anchorY = centerY - anchorY;
			RectangleF labelRect = label.rectangleF_0;
			chart.method_35(ref labelRect);
			DrawLabelText(canvas, chart, seriesIndex, k, fraction, labelRect, 0.0);
			label.pointF_0 = new PointF((float)anchorX, (float)anchorY);
			float leaderLength = (float)(radius * (double)LeaderLengthRatio);
			if (series.__nfe9a9ac9d27ee99fcbe20de0() && label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
			{
				DrawLeaderLine(canvas, pieBounds, slicePaths, series.method_16(), labelRect, label.pointF_0, leaderLength);
			}
			labelAngle -= sweep;
		}
	}

	/// <summary>
	/// Draws a main pie on the left and a second pie on the right. The last points move off the
	/// main pie into the second one and are replaced there by one aggregate slot. Fills and borders
	/// are drawn in separate passes for each pie, and the aggregate slot is centred on 0° so that
	/// it faces the second pie. When __n357fa0f58abce7dc57c17aff() is true, connector lines are
	/// handed to series.method_19().method_14. Labels are placed last.
	/// </summary>
	private static void DrawPieOfPie(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, ChartSeries series)
	{
		int mainRadius = chart.method_22();
		int secondRadius = chart.method_24();
		int gap = chart.method_26();
		DataPoint otherPoint = series.method_0();
		// margin is the width left over after both pies and the gap, split between the two sides.
		// Example: X 0, width 400, radii 100 and 60 and gap 40 give margin 40, a main centre at x
		// 120 and a second centre at x 320, so the centres are 200 apart.
		int margin = bounds.Width - (2 * mainRadius + gap + 2 * secondRadius);
		int mainCenterX = bounds.X + margin / 2 + mainRadius;
		int mainCenterY = bounds.Y + bounds.Height / 2;
		int secondCenterX = bounds.Right - margin / 2 - secondRadius;
		int secondCenterY = mainCenterY;
		chart.method_7();
		int seriesIndex = series.method_30();
		DataPointCollection points = series.method_11();
		int count = points.Count;
		int mainCount = 0;
		int secondCount = 0;
		// A single point gives one slot on each side, so it is drawn both as the aggregate slice
		// of the main pie and as the only slice of the second pie.
		if (count == 1)
		{
			mainCount = 1;
			secondCount = 1;
		}
		else
		{
			// When __nc4d4e0668f3501ad52ad326d() is nonzero and __nc685d34d480b9de7e313e5f1() is
			// positive, that value, truncated, is the second pie's point count, capped at the
			// number of points. Otherwise a third of the points, rounded up, go there; with 7
			// points that is 3.
			if (series.__nc4d4e0668f3501ad52ad326d() != 0 && series.__nc685d34d480b9de7e313e5f1() > 0.0)
			{
				secondCount = (int)series.__nc685d34d480b9de7e313e5f1();
				if (secondCount > count)
				{
					secondCount = count;
				}
			}
			else
			{
				secondCount = DrawingUtilities.CeilingToInt((float)count / 3f);
			}
			// The +1 is the aggregate slot at index 0: with 7 points and 3 moved, the main pie has
			// 5 slots, the aggregate plus points 0 to 3.
			mainCount = count - secondCount + 1;
		}
		double[] mainValues = new double[mainCount];
		double[] secondValues = new double[secondCount];
		double mainTotal = 0.0;
		double secondTotal = 0.0;
		double total = 0.0;
		for (int i = 0; i < count; i++)
		{
			// Points fill main slots 1 onward until they reach mainCount, then second slots from
			// 0. With mainCount 5, points 0 to 3 go to main slots 1 to 4 and point 4 goes to
			// second slot 0.
			if (i + 1 < mainCount)
			{
				mainValues[i + 1] = Math.Abs(points.imethod_0(i).imethod_26());
				mainTotal += mainValues[i + 1];
			}
			else
			{
				secondValues[i + 1 - mainCount] = Math.Abs(points.imethod_0(i).imethod_26());
				secondTotal += secondValues[i + 1 - mainCount];
			}
			total += Math.Abs(points.imethod_0(i).imethod_26());
		}
		// The aggregate slot holds the second pie's total, which is also added to the main pie's
		// total.
		mainValues[0] = secondTotal;
		mainTotal += secondTotal;
		// Starting at minus half the aggregate slot's sweep centres that slot on 0°, pointing
		// right toward the second pie: an aggregate of 30 out of 120 sweeps 90° and spans -45° to
		// 45°. With a single main slot the start is simply 0.
		double angle = ((mainTotal == 0.0) ? 0.0 : (0.0 - Math.Abs(mainValues[0]) / mainTotal * 360.0 / 2.0));
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		double sweep = 0.0;
		double mainPieRadius = (double)mainRadius / (double)(1f + (float)series.__nf791074b8ce929ef5819c08c() / 100f);
		RectangleF mainRect = new RectangleF((float)((double)mainCenterX - mainPieRadius), (float)((double)mainCenterY - mainPieRadius), (float)(2.0 * mainPieRadius), (float)(2.0 * mainPieRadius));
		// ccwAngle mirrors angle for ApplyExplosionTransform, which works counterclockwise.
		double ccwAngle = 0.0 - angle;
		for (int j = 0; j < mainValues.Length; j++)
		{
			DataPoint point = null;
			// Zero slots are skipped before any sweep or placeholder is computed, so they do not
			// move the angles.
			if (mainValues[j] == 0.0)
			{
				continue;
			}
			if (j == 0)
			{
				// The aggregate point, when there is one, takes the last colour of the count + 1
				// colours returned by method_5, one more than the number of points.
				if (otherPoint != null)
				{
					Color color = chart.method_16().method_0().method_5(chart.__na7c6db6f34bc2d066b501e9e(), count + 1)[count];
					otherPoint.method_4().method_6(color);
					point = otherPoint;
				}
			}
			else
			{
				point = points.method_1(j - 1);
			}
			sweep = ToSweepAngle(mainValues[j], mainTotal);
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			// Without an aggregate point the slot is left empty, but the angles still advance, so
			// the remaining slices keep their places.
			if (point == null)
			{
				angle += sweep;
				ccwAngle -= sweep;
				continue;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, mainRect, angle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)angle, (float)sweep);
			point.method_4().method_11(slicePath);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			angle += sweep;
			ccwAngle -= sweep;
		}
		// The border pass repeats the fill pass's angle walk, so each outline lands on its fill.
		angle = ((mainTotal == 0.0) ? 0.0 : (0.0 - Math.Abs(mainValues[0]) / mainTotal * 360.0 / 2.0));
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		ccwAngle = 0.0 - angle;
		for (int k = 0; k < mainValues.Length; k++)
		{
			DataPoint point = null;
			if (mainValues[k] == 0.0)
			{
				continue;
			}
			if (k == 0)
			{
				if (otherPoint != null)
				{
					point = otherPoint;
				}
			}
			else
			{
				point = points.method_1(k - 1);
			}
			sweep = ToSweepAngle(mainValues[k], mainTotal);
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			if (point == null)
			{
				angle += sweep;
				ccwAngle -= sweep;
				continue;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, mainRect, angle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			GraphicsPath borderPath = new GraphicsPath();
			// A lone slice of exactly 360° is outlined as a circle without radii.
			if (sweep == 360.0)
			{
				borderPath.AddArc(mainRect, (float)angle, (float)sweep);
			}
			else
			{
				borderPath.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)angle, (float)sweep);
			}
			point.method_5().method_17(borderPath);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			angle += sweep;
			ccwAngle -= sweep;
		}
		// The second pie starts at plus half the aggregate sweep, the mirror of the main pie's
		// start: an aggregate of 90° starts the second pie at 45°.
		angle = ((mainTotal == 0.0) ? 0.0 : (Math.Abs(mainValues[0]) / mainTotal * 360.0 / 2.0));
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		double secondPieRadius = (double)secondRadius / (double)(1f + (float)series.__nf791074b8ce929ef5819c08c() / 100f);
		RectangleF secondRect = new RectangleF((float)((double)secondCenterX - secondPieRadius), (float)((double)secondCenterY - secondPieRadius), (float)(2.0 * secondPieRadius), (float)(2.0 * secondPieRadius));
		ccwAngle = 0.0 - angle;
		for (int l = 0; l < secondValues.Length; l++)
		{
			if (secondValues[l] == 0.0)
			{
				continue;
			}
			// Second slot l belongs to point mainValues.Length - 1 + l; with 5 main slots, slot 0
			// is point 4.
			int index = mainValues.Length - 1 + l;
			DataPoint point = points.method_1(index);
			sweep = ToSweepAngle(secondValues[l], secondTotal);
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, secondRect, angle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(secondRect.X, secondRect.Y, secondRect.Width, secondRect.Height, (float)angle, (float)sweep);
			point.method_4().method_11(slicePath);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			angle += sweep;
			ccwAngle -= sweep;
		}
		angle = ((mainTotal == 0.0) ? 0.0 : (Math.Abs(mainValues[0]) / mainTotal * 360.0 / 2.0));
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		ccwAngle = 0.0 - angle;
		// Each second-pie slice's start and sweep are kept so that the connector code can find the
		// slice at a given angle with FindSliceAtAngle.
		double[] secondStarts = new double[secondValues.Length];
		double[] secondSweeps = new double[secondValues.Length];
		for (int m = 0; m < secondValues.Length; m++)
		{
			if (secondValues[m] == 0.0)
			{
				continue;
			}
			int index = mainValues.Length - 1 + m;
			DataPoint point = points.method_1(index);
			sweep = ToSweepAngle(secondValues[m], secondTotal);
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, secondRect, angle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			GraphicsPath borderPath = new GraphicsPath();
			if (sweep == 360.0)
			{
				borderPath.AddArc(secondRect, (float)angle, (float)sweep);
			}
			else
			{
				borderPath.AddPie(secondRect.X, secondRect.Y, secondRect.Width, secondRect.Height, (float)angle, (float)sweep);
			}
			point.method_5().method_17(borderPath);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			secondStarts[m] = angle;
			secondSweeps[m] = sweep;
			angle += sweep;
			ccwAngle -= sweep;
		}
		if (series.__n357fa0f58abce7dc57c17aff() && mainTotal != 0.0)
		{
			// An aggregate slice wider than half the main pie uses the outer common tangents of
			// the two circles, at the angle acos((R1 - R2) / d). Radii 100 and 60 with centres 200
			// apart give acos(0.2) ≈ 78.5°, and the upper and lower lines touch each circle at
			// plus and minus that angle.
			if (Math.Abs(mainValues[0]) / mainTotal * 2.0 * Math.PI > Math.PI)
			{
				double tangent = Math.Acos((mainPieRadius - secondPieRadius) / (double)(secondCenterX - mainCenterX));
				PointF upperStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(tangent)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(tangent)));
				PointF upperEnd = new PointF((float)((double)secondCenterX + secondPieRadius * Math.Cos(tangent)), (float)((double)secondCenterY - secondPieRadius * Math.Sin(tangent)));
				PointF lowerStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(0.0 - tangent)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(0.0 - tangent)));
				PointF lowerEnd = new PointF((float)((double)secondCenterX + secondPieRadius * Math.Cos(0.0 - tangent)), (float)((double)secondCenterY - secondPieRadius * Math.Sin(0.0 - tangent)));
				// An exploded aggregate point moves both connector starts right by its explosion
				// share of the main radius: 20 percent of 100 is 20 pixels.
				if (otherPoint != null && otherPoint.__n6323b71aadf323130510fad4() > 0f)
				{
					float mainShift = (float)(mainPieRadius * (double)otherPoint.__n6323b71aadf323130510fad4() / 100.0);
					upperStart.X += mainShift;
					lowerStart.X += mainShift;
				}
				// The second-pie slice lying at the tangent angle is looked up, and if it is
				// exploded, the lower connector's end follows it along that slice's mid-angle.
				int sliceIndex = FindSliceAtAngle(secondStarts, secondSweeps, tangent * 180.0 / Math.PI);
				DataPoint slice = series.method_11().method_1(mainValues.Length - 1 + sliceIndex);
				if (slice.__n6323b71aadf323130510fad4() > 0f)
				{
					float sliceShift = (float)(secondPieRadius * (double)slice.__n6323b71aadf323130510fad4() / 100.0);
					// 360 minus the screen-convention mid-angle gives the counterclockwise angle
					// used with the cosine and the flipped sine.
					double sliceAngle = ((360.0 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0));
					lowerEnd.X += (float)((double)sliceShift * Math.Cos(sliceAngle));
					lowerEnd.Y -= (float)((double)sliceShift * Math.Sin(sliceAngle));
				}
				// The same lookup at 360 minus the tangent angle moves the upper connector's end.
				sliceIndex = FindSliceAtAngle(secondStarts, secondSweeps, 360.0 - tangent * 180.0 / Math.PI);
				slice = series.method_11().method_1(mainValues.Length - 1 + sliceIndex);
				if (slice.__n6323b71aadf323130510fad4() > 0f)
				{
					float sliceShift = (float)(secondPieRadius * (double)slice.__n6323b71aadf323130510fad4() / 100.0);
					double sliceAngle = ((360.0 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0));
					upperEnd.X += (float)((double)sliceShift * Math.Cos(sliceAngle));
					upperEnd.Y -= (float)((double)sliceShift * Math.Sin(sliceAngle));
				}
				// Both connector segments are handed to series.method_19().method_14 as start and
				// end points.
				series.method_19().method_14(upperStart, upperEnd);
				series.method_19().method_14(lowerStart, lowerEnd);
			}
			else
			{
				// For a narrower aggregate slice, the connectors start at its two edges, at plus
				// and minus half its angle: a 90° slice gives edges at ±45°.
				angle = ((mainTotal == 0.0) ? 0.0 : (Math.Abs(mainValues[0]) / mainTotal * Math.PI));
				if (mainCount == 1)
				{
					angle = 0.0;
				}
				double edgeX = (double)mainCenterX + mainPieRadius * Math.Cos(angle);
				double edgeY = (double)mainCenterY - mainPieRadius * Math.Sin(angle);
				double distance = Math.Sqrt(Math.Pow(edgeY - (double)secondCenterY, 2.0) + Math.Pow(edgeX - (double)secondCenterX, 2.0));
				// The first acos gives the direction from the slice edge toward the second centre,
				// and acos(r / distance) adds the angle to the tangent point. The end then lies on
				// the second circle at π minus that sum.
				double tangent = Math.Acos(((double)secondCenterX - edgeX) / distance) + Math.Acos(secondPieRadius / distance);
				PointF upperStart = new PointF((float)edgeX, (float)edgeY);
				PointF upperEnd = new PointF((float)((double)secondCenterX + secondPieRadius * Math.Cos(Math.PI - tangent)), (float)((double)secondCenterY - secondPieRadius * Math.Sin(Math.PI - tangent)));
				PointF lowerStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(0.0 - angle)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(0.0 - angle)));
				PointF lowerEnd = new PointF((float)((double)secondCenterX + secondPieRadius * Math.Cos(tangent + Math.PI)), (float)((double)secondCenterY - secondPieRadius * Math.Sin(tangent + Math.PI)));
				if (otherPoint != null && otherPoint.__n6323b71aadf323130510fad4() > 0f)
				{
					float mainShift = (float)(mainPieRadius * (double)otherPoint.__n6323b71aadf323130510fad4() / 100.0);
					upperStart.X += mainShift;
					lowerStart.X += mainShift;
				}
				int sliceIndex = FindSliceAtAngle(secondStarts, secondSweeps, tangent * 180.0 / Math.PI);
				DataPoint slice = series.method_11().method_1(mainValues.Length - 1 + sliceIndex);
				if (slice.__n6323b71aadf323130510fad4() > 0f)
				{
					float sliceShift = (float)(secondPieRadius * (double)slice.__n6323b71aadf323130510fad4() / 100.0);
					double sliceAngle = ((360.0 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0));
					lowerEnd.X += (float)((double)sliceShift * Math.Cos(sliceAngle));
					lowerEnd.Y -= (float)((double)sliceShift * Math.Sin(sliceAngle));
				}
				sliceIndex = FindSliceAtAngle(secondStarts, secondSweeps, 360.0 - tangent * 180.0 / Math.PI);
				slice = series.method_11().method_1(mainValues.Length - 1 + sliceIndex);
				if (slice.__n6323b71aadf323130510fad4() > 0f)
				{
					float sliceShift = (float)(secondPieRadius * (double)slice.__n6323b71aadf323130510fad4() / 100.0);
					double sliceAngle = ((360.0 - secondStarts[sliceIndex] - secondSweeps[sliceIndex] / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0));
					upperEnd.X += (float)((double)sliceShift * Math.Cos(sliceAngle));
					upperEnd.Y -= (float)((double)sliceShift * Math.Sin(sliceAngle));
				}
				series.method_19().method_14(upperStart, upperEnd);
				series.method_19().method_14(lowerStart, lowerEnd);
			}
		}
		// The label pass covers the main slots, then the second slots. Slot 0 has no point of its
		// own, so it is drawn with index -1. Its label falls back to series.method_4() when there
		// is no aggregate point, and the text helpers give it otherValue and the category text
		// "Other".
		DataLabel label = series.method_4();
		// angle is counterclockwise and labelStart is the matching screen-convention start. Both
		// begin half an aggregate sweep away from 0 and are kept in step as the loop walks the
		// slices.
		angle = ((mainTotal == 0.0) ? 0.0 : (Math.Abs(mainValues[0]) / mainTotal * 180.0));
		double labelStart = 0.0 - angle;
		// With a single main slot, angle is reset after labelStart has already been taken from it.
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		sweep = 0.0;
		float maxHeight = chart.__nde1d977e385a8f47558e30b5();
		for (int n = 0; n < mainValues.Length + secondValues.Length; n++)
		{
			DataPoint point = null;
			double explosion = 0.0;
			if (n == 0)
			{
				if (otherPoint != null)
				{
					point = otherPoint;
				}
			}
			else
			{
				// Point index n - 1 for every later slot, including second-pie slots, which
				// matches the mapping used when drawing them.
				point = points.method_1(n - 1);
			}
			if (point != null)
			{
				label = point.method_7();
				explosion = point.__n6323b71aadf323130510fad4() / 100f;
			}
			float maxWidth;
			// Label text may take 17.5 percent of the chart width when
			// label.method_0().method_3().method_3() is true, and 20 percent otherwise.
			if (label.method_0().method_3().method_3())
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.175f;
			}
			else
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.2f;
			}
			// The share is of the grand total of all points, not of either pie; the aggregate slot
			// counts as its combined value.
			double fraction = (total == 0.0) ? 0.01 : ((n < mainCount) ? mainValues[n] : secondValues[n - mainCount]) / total;
			SizeF labelSize = new SizeF(0f, 0f);
			labelSize = MeasureLabelSize(canvas, chart.method_7(), seriesIndex, n - 1, fraction, maxWidth, maxHeight, mainValues[0]);
			double offsetX = 0.0;
			double offsetY = 0.0;
			double explodeOffset = 0.0;
			double pieRadius;
			if (n < mainCount)
			{
				// Main slots use the main pie's radius and explosion offset; second-pie slots use
				// the second pie's.
				fraction = ((total == 0.0) ? 0.01 : (mainValues[n] / total));
				sweep = ((mainTotal == 0.0) ? 0.0 : (mainValues[n] / mainTotal * 360.0));
				pieRadius = mainPieRadius;
				explodeOffset = mainPieRadius * explosion;
			}
			else
			{
				fraction = ((total == 0.0) ? 0.01 : (secondValues[n - mainCount] / total));
				// On entering the second pie, the angles restart at the second pie's own start, so
				// the label positions match its slices.
				if (n == mainCount)
				{
					angle = ((mainTotal == 0.0) ? 0.0 : (0.0 - Math.Abs(mainValues[0]) / mainTotal * 180.0));
					labelStart = 0.0 - angle;
					if (mainCount == 1)
					{
						angle = 0.0;
					}
				}
				sweep = ((secondTotal == 0.0) ? 0.0 : (secondValues[n - mainCount] / secondTotal * 360.0));
				pieRadius = secondPieRadius;
				explodeOffset = secondPieRadius * explosion;
			}
			// Zero slices get no label and do not advance the angles.
			if (sweep == 0.0)
			{
				continue;
			}
			// Counterclockwise mid-angle in degrees; the remainder keeps it between -360 and 360,
			// the range the alignment helpers test.
			double midAngle = (angle - sweep / 2.0) % 360.0;
			double midRadians = midAngle * Math.PI / 180.0;
			bool placed = false;
			LabelAlignment alignment = label.__na0b0105825508a37d8af78d0();
			// Placement loop. The default alignment tries a spot just inside the rim, then a scan
			// along the arc through FindFittingPosition; if both fail, it switches to const_4 and
			// goes round again to place the label outside. Every other alignment places the label
			// once. Offsets are counterclockwise coordinates relative to the pie centre, with y
			// pointing up.
			while (!placed)
			{
				switch (alignment)
				{
				default:
				{
					// 0.96 of the radius keeps the anchor inside the rim: radius 80 with no
					// explosion gives 76.8 pixels.
					double distance = explodeOffset + pieRadius * 0.96;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignInsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					RectangleF rect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
					if (FitsInSlice(canvas, (float)labelStart, (float)angle, (float)sweep, (float)pieRadius, (float)explodeOffset, rect, label))
					{
						placed = true;
						break;
					}
					PointF fitted = FindFittingPosition(canvas, (float)labelStart, (float)angle, (float)sweep, (float)pieRadius, (float)explodeOffset, labelSize, label);
					if (fitted.IsEmpty)
					{
						placed = false;
						alignment = LabelAlignment.const_4;
					}
					else
					{
						offsetX = fitted.X;
						offsetY = fitted.Y;
						placed = true;
					}
					break;
				}
				case LabelAlignment.const_9:
				{
					// 1.04 of the radius puts the anchor just outside the rim; AlignOutsideLabel
					// then turns it into the top-left corner.
					double distance = explodeOffset + pieRadius * 1.04;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				case LabelAlignment.const_1:
				{
					double distance = explodeOffset + pieRadius * 0.5;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					// The label is centred on the half-radius point; in y-up coordinates its top
					// is half a height above that point.
					offsetX -= labelSize.Width / 2f;
					offsetY += labelSize.Height / 2f;
					placed = true;
					break;
				}
				case LabelAlignment.const_3:
				{
					double distance = explodeOffset + pieRadius * 0.96;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignInsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				case LabelAlignment.const_4:
				{
					double distance = explodeOffset + pieRadius * 1.04;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				}
			}
			// Back to screen coordinates: add the centre of the pie the slot belongs to, and flip
			// y.
			if (n < mainCount)
			{
				offsetX = (double)mainCenterX + offsetX;
				offsetY = (double)mainCenterY - offsetY;
			}
			else
			{
				offsetX = (double)secondCenterX + offsetX;
				offsetY = (double)secondCenterY - offsetY;
			}
			// For const_9 labels the rectangle is written to rectangle_1 and method_10 runs; the
			// final position is then read back from rectangle_0.
			if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
			{
				label.method_0().rectangle_1 = new Rectangle(DrawingUtilities.CeilingToInt(offsetX), DrawingUtilities.CeilingToInt(offsetY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
				label.method_0().method_10();
				offsetX = label.method_0().rectangle_0.X;
				offsetY = label.method_0().rectangle_0.Y;
			}
			RectangleF labelRect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
			DrawLabelText(canvas, chart, seriesIndex, n - 1, fraction, labelRect, mainValues[0]);
			angle -= sweep;
			labelStart += sweep;
		}
	}

	/// <summary>
	/// Returns the first slice whose range, with its start taken modulo 360, contains the angle;
	/// the start is excluded and the end included. A second scan with the angle plus 360 catches
	/// slices whose range runs past 360: with starts 45 and 200 and sweeps 155 and 205, the angle
	/// 30 misses in the first scan and 390 falls in the second slice. -1 means no slice matched.
	/// </summary>
	private static int FindSliceAtAngle(double[] starts, double[] sweeps, double angle)
	{
		for (int i = 0; i < starts.Length; i++)
		{
			if (angle > starts[i] % 360.0 && angle <= starts[i] % 360.0 + sweeps[i])
			{
				return i;
			}
		}
		angle += 360.0;
		int j;
		for (j = 0; j < starts.Length; j++)
		{
			if (angle > starts[j] % 360.0 && angle <= starts[j] % 360.0 + sweeps[j])
			{
				break;
			}
		}
		return (j >= starts.Length) ? (-1) : j;
	}

	/// <summary>
	/// Works like the pie-of-pie drawer, but the moved points become a stacked bar to the right of
	/// the main pie instead of a second pie. The bar is barHalf wide and 2 × barHalf tall, centred
	/// vertically on the pie. Connectors run from the main pie to the bar's top-left and
	/// bottom-left corners, and bar labels are placed inside or beside each segment according to
	/// their alignment.
	/// </summary>
	private static void DrawBarOfPie(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, ChartSeries series)
	{
		int mainRadius = chart.method_22();
		int barHalf = chart.method_24();
		int gap = chart.method_26();
		DataPoint otherPoint = series.method_0();
		// Example: X 0, width 400, radius 100, barHalf 60 and gap 40 leave margin 100, which puts
		// the pie centre at x 150 and the bar at x 290, 40 pixels right of the pie's edge.
		int margin = bounds.Width - (2 * mainRadius + gap + barHalf);
		int mainCenterX = bounds.X + margin / 2 + mainRadius;
		int mainCenterY = bounds.Y + bounds.Height / 2;
		int barX = bounds.Right - margin / 2 - barHalf;
		int barCenterY = mainCenterY;
		chart.method_7();
		int seriesIndex = series.method_30();
		DataPointCollection points = series.method_11();
		int count = points.Count;
		int mainCount = 0;
		int secondCount = 0;
		if (count == 1)
		{
			mainCount = 1;
			secondCount = 1;
		}
		else
		{
			if (series.__nc4d4e0668f3501ad52ad326d() != 0 && series.__nc685d34d480b9de7e313e5f1() > 0.0)
			{
				secondCount = (int)series.__nc685d34d480b9de7e313e5f1();
				if (secondCount > count)
				{
					secondCount = count;
				}
			}
			else
			{
				secondCount = DrawingUtilities.CeilingToInt((float)count / 3f);
			}
			// Same split as in the pie-of-pie: one extra main slot, index 0, stands for everything
			// moved to the bar.
			mainCount = count - secondCount + 1;
		}
		double[] mainValues = new double[mainCount];
		double[] secondValues = new double[secondCount];
		double mainTotal = 0.0;
		double secondTotal = 0.0;
		double total = 0.0;
		for (int i = 0; i < count; i++)
		{
			if (i + 1 < mainCount)
			{
				mainValues[i + 1] = Math.Abs(points.imethod_0(i).imethod_26());
				mainTotal += mainValues[i + 1];
			}
			else
			{
				secondValues[i + 1 - mainCount] = Math.Abs(points.imethod_0(i).imethod_26());
				secondTotal += secondValues[i + 1 - mainCount];
			}
			total += Math.Abs(points.imethod_0(i).imethod_26());
		}
		mainValues[0] = secondTotal;
		mainTotal += secondTotal;
		// The aggregate slice is centred on 0°, facing the bar on the right.
		double angle = ((mainTotal == 0.0) ? 0.0 : (0.0 - Math.Abs(mainValues[0]) / mainTotal * 360.0 / 2.0));
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		double sweep = 0.0;
		double mainPieRadius = (double)mainRadius / (double)(1f + (float)series.__nf791074b8ce929ef5819c08c() / 100f);
		RectangleF mainRect = new RectangleF((float)((double)mainCenterX - mainPieRadius), (float)((double)mainCenterY - mainPieRadius), (float)(2.0 * mainPieRadius), (float)(2.0 * mainPieRadius));
		double ccwAngle = 0.0 - angle;
		for (int j = 0; j < mainValues.Length; j++)
		{
			DataPoint point = null;
			if (mainValues[j] == 0.0)
			{
				continue;
			}
			if (j == 0)
			{
				if (otherPoint != null)
				{
					Color color = chart.method_16().method_0().method_5(chart.__na7c6db6f34bc2d066b501e9e(), count + 1)[count];
					otherPoint.method_4().method_6(color);
					point = otherPoint;
				}
			}
			else
			{
				point = points.method_1(j - 1);
			}
			sweep = ToSweepAngle(mainValues[j], mainTotal);
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			if (point == null)
			{
				angle += sweep;
				ccwAngle -= sweep;
				continue;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, mainRect, angle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)angle, (float)sweep);
			point.method_4().method_11(slicePath);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			angle += sweep;
			ccwAngle -= sweep;
		}
		angle = ((mainTotal == 0.0) ? 0.0 : (0.0 - Math.Abs(mainValues[0]) / mainTotal * 360.0 / 2.0));
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		ccwAngle = 0.0 - angle;
		for (int k = 0; k < mainValues.Length; k++)
		{
			DataPoint point = null;
			if (mainValues[k] == 0.0)
			{
				continue;
			}
			if (k == 0)
			{
				if (otherPoint != null)
				{
					point = otherPoint;
				}
			}
			else
			{
				point = points.method_1(k - 1);
			}
			sweep = ToSweepAngle(mainValues[k], mainTotal);
			if (sweep == 0.0)
			{
				sweep = 0.001;
			}
			if (point == null)
			{
				angle += sweep;
				ccwAngle -= sweep;
				continue;
			}
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				ApplyExplosionTransform(point, mainRect, angle, (float)((sweep == 0.0) ? 0.01 : sweep), ccwAngle);
			}
			GraphicsPath borderPath = new GraphicsPath();
			if (sweep == 360.0)
			{
				borderPath.AddArc(mainRect, (float)angle, (float)sweep);
			}
			else
			{
				borderPath.AddPie(mainRect.X, mainRect.Y, mainRect.Width, mainRect.Height, (float)angle, (float)sweep);
			}
			point.method_5().method_17(borderPath);
			if (point.__n6323b71aadf323130510fad4() > 0f)
			{
				canvas.ResetClip();
			}
			angle += sweep;
			ccwAngle -= sweep;
		}
		// Segments are stacked from the bar's top, each as tall as its share of 2 × barHalf:
		// barHalf 60 with values 1, 2 and 3 gives 20, 40 and 60 pixels. Zero segments are skipped,
		// so a zero secondTotal is never divided by.
		double barTop = (double)barCenterY - (double)barHalf;
		for (int l = 0; l < secondValues.Length; l++)
		{
			if (secondValues[l] == 0.0)
			{
				continue;
			}
			int index = mainValues.Length - 1 + l;
			DataPoint point = points.method_1(index);
			double segmentHeight = Math.Abs(secondValues[l]) / secondTotal * 2.0 * (double)barHalf;
			RectangleF segment = new RectangleF((float)barX, (float)barTop, barHalf, (float)segmentHeight);
			// method_10 and method_16 both receive the segment rectangle.
			point.method_4().method_10(segment);
			point.method_5().method_16(segment);
			barTop += segmentHeight;
		}
		if (series.__n357fa0f58abce7dc57c17aff() && mainTotal != 0.0)
		{
			PointF barTopCorner = new PointF(barX, (float)((double)barCenterY - (double)barHalf));
			PointF barBottomCorner = new PointF(barX, (float)((double)barCenterY + (double)barHalf));
			// With an aggregate slice wider than half the pie, the connector leaves the pie at
			// acos(R / d) + asin(barHalf / d), where d is the distance from the pie centre to the
			// bar's left edge at mid height. R 100, d 140 and barHalf 60 give about 44.4° + 25.4°
			// = 69.8°.
			if (Math.Abs(mainValues[0]) / mainTotal * 2.0 * Math.PI > Math.PI)
			{
				angle = ((mainTotal == 0.0) ? 0.0 : (Math.Abs(mainValues[0]) / mainTotal * Math.PI));
				if (mainCount == 1)
				{
					angle = 0.0;
				}
				double distance = Math.Sqrt(Math.Pow(barCenterY - mainCenterY, 2.0) + Math.Pow(barX - mainCenterX, 2.0));
				double tangent = Math.Acos(mainPieRadius / distance) + Math.Asin((double)barHalf / distance);
				PointF upperStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(tangent)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(tangent)));
				PointF lowerStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(0.0 - tangent)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(0.0 - tangent)));
				if (otherPoint != null && otherPoint.__n6323b71aadf323130510fad4() > 0f)
				{
					float mainShift = (float)(mainPieRadius * (double)otherPoint.__n6323b71aadf323130510fad4() / 100.0);
					upperStart.X += mainShift;
					lowerStart.X += mainShift;
				}
				series.method_19().method_14(upperStart, barTopCorner);
				series.method_19().method_14(lowerStart, barBottomCorner);
			}
			else
			{
				// Otherwise the connectors start at the aggregate slice's edges, half its angle
				// above and below 0.
				double tangent = Math.Abs(mainValues[0]) / mainTotal * Math.PI;
				PointF upperStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(tangent)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(tangent)));
				PointF lowerStart = new PointF((float)((double)mainCenterX + mainPieRadius * Math.Cos(0.0 - tangent)), (float)((double)mainCenterY - mainPieRadius * Math.Sin(0.0 - tangent)));
				if (otherPoint != null && otherPoint.__n6323b71aadf323130510fad4() > 0f)
				{
					float mainShift = (float)(mainPieRadius * (double)otherPoint.__n6323b71aadf323130510fad4() / 100.0);
					upperStart.X += mainShift;
					lowerStart.X += mainShift;
				}
				series.method_19().method_14(upperStart, barTopCorner);
				series.method_19().method_14(lowerStart, barBottomCorner);
			}
		}
		DataLabel label = series.method_4();
		double fraction = mainValues[0];
		SizeF labelSize = new SizeF(0f, 0f);
		double offsetX = 0.0;
		double offsetY = 0.0;
		// Label angles start half the aggregate sweep away from 0, as in the pie-of-pie label
		// pass.
		angle = ((mainTotal == 0.0) ? 0.0 : (Math.Abs(mainValues[0]) / mainTotal * 180.0));
		double labelStart = 0.0 - angle;
		if (mainCount == 1)
		{
			angle = 0.0;
		}
		sweep = 0.0;
		float maxWidth;
		float maxHeight = chart.__nde1d977e385a8f47558e30b5();
		// Labels for the main pie's slots only. Slot 0 again uses point index -1 and, when there
		// is no aggregate point, the series' label from method_4().
		for (int n = 0; n < mainValues.Length; n++)
		{
			if (mainValues[n] == 0.0)
			{
				continue;
			}
			DataPoint point = null;
			double explosion = 0.0;
			if (n == 0)
			{
				if (otherPoint != null)
				{
					point = otherPoint;
				}
			}
			else
			{
				point = points.method_1(n - 1);
			}
			if (point != null)
			{
				label = point.method_7();
				explosion = point.__n6323b71aadf323130510fad4() / 100f;
			}
			if (label.method_0().method_3().method_3())
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.175f;
			}
			else
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.2f;
			}
			// Size is measured with the slot's own share, the same fraction it is drawn with.
			fraction = ((total == 0.0) ? 0.01 : (mainValues[n] / total));
			labelSize = MeasureLabelSize(canvas, chart.method_7(), seriesIndex, n - 1, fraction, maxWidth, maxHeight, mainValues[0]);
			sweep = ((mainTotal == 0.0) ? 0.0 : (mainValues[n] / mainTotal * 360.0));
			// The offset and the fit checks below use the unreduced mainRadius, while the anchor
			// distances use mainPieRadius.
			double explodeOffset = (double)mainRadius * explosion;
			double midAngle = (angle - sweep / 2.0) % 360.0;
			double midRadians = midAngle * Math.PI / 180.0;
			bool placed = false;
			LabelAlignment alignment = label.__na0b0105825508a37d8af78d0();
			offsetX = 0.0;
			offsetY = 0.0;
			while (!placed)
			{
				switch (alignment)
				{
				default:
				{
					double distance = explodeOffset + mainPieRadius * 0.96;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignInsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					RectangleF rect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
					if (FitsInSlice(canvas, (float)labelStart, (float)angle, (float)sweep, mainRadius, (float)explodeOffset, rect, label))
					{
						placed = true;
						break;
					}
					PointF fitted = FindFittingPosition(canvas, (float)labelStart, (float)angle, (float)sweep, mainRadius, (float)explodeOffset, labelSize, label);
					if (fitted.IsEmpty)
					{
						placed = false;
						alignment = LabelAlignment.const_4;
					}
					else
					{
						offsetX = fitted.X;
						offsetY = fitted.Y;
						placed = true;
					}
					break;
				}
				case LabelAlignment.const_9:
				{
					double distance = explodeOffset + mainPieRadius * 1.04;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				case LabelAlignment.const_1:
				{
					double distance = explodeOffset + mainPieRadius * 0.5;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					offsetX -= labelSize.Width / 2f;
					offsetY += labelSize.Height / 2f;
					placed = true;
					break;
				}
				case LabelAlignment.const_3:
				{
					double distance = explodeOffset + mainPieRadius * 0.96;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignInsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				case LabelAlignment.const_4:
				{
					double distance = explodeOffset + mainPieRadius * 1.04;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				}
			}
			offsetX = (double)mainCenterX + offsetX;
			offsetY = (double)mainCenterY - offsetY;
			if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
			{
				label.method_0().rectangle_1 = new Rectangle(DrawingUtilities.CeilingToInt(offsetX), DrawingUtilities.CeilingToInt(offsetY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
				label.method_0().method_10();
				offsetX = label.method_0().rectangle_0.X;
				offsetY = label.method_0().rectangle_0.Y;
			}
			RectangleF labelRect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
			DrawLabelText(canvas, chart, seriesIndex, n - 1, fraction, labelRect, mainValues[0]);
			angle -= sweep;
			labelStart += sweep;
		}
		// Bar labels: the stack is walked again from the top with the same heights, so each label
		// lines up with its segment.
		barTop = (double)barCenterY - (double)barHalf;
		maxHeight = chart.__nde1d977e385a8f47558e30b5();
		label = series.method_4();
		for (int m = 0; m < secondValues.Length; m++)
		{
			if (secondValues[m] == 0.0)
			{
				continue;
			}
			DataPoint point = null;
			int pointIndex = mainValues.Length + m - 1;
			// When the index runs past the collection, point stays null and the label from the
			// previous segment stays in use.
			if (pointIndex < series.method_11().Count)
			{
				point = points.method_1(pointIndex);
			}
			if (point != null)
			{
				label = point.method_7();
			}
			if (label.method_0().method_3().method_3())
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.175f;
			}
			else
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.2f;
			}
			double segmentHeight = Math.Abs(secondValues[m]) / secondTotal * 2.0 * (double)barHalf;
			offsetX = barX;
			offsetY = barTop;
			barTop += segmentHeight;
			int labelIndex = mainValues.Length - 1 + m;
			fraction = ((total == 0.0) ? 0.01 : (secondValues[m] / total));
			labelSize = MeasureLabelSize(canvas, chart.method_7(), seriesIndex, labelIndex, fraction, maxWidth, maxHeight, mainValues[0]);
			// const_3 centres the label horizontally at the segment's top, and const_1 centres it
			// both ways; any other alignment puts it one pixel right of the bar, centred
			// vertically. Example: barHalf 60 and a label 40 wide centre it 10 pixels in.
			switch (label.__na0b0105825508a37d8af78d0())
			{
			case LabelAlignment.const_3:
				offsetX += ((float)barHalf - labelSize.Width) / 2f;
				break;
			case LabelAlignment.const_1:
				offsetX += ((float)barHalf - labelSize.Width) / 2f;
				offsetY += (segmentHeight - (double)labelSize.Height) / 2.0;
				break;
			default:
				offsetX = offsetX + (double)barHalf + 1.0;
				offsetY += (segmentHeight - (double)labelSize.Height) / 2.0;
				break;
			}
			if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
			{
				label.method_0().rectangle_1 = new Rectangle(DrawingUtilities.CeilingToInt(offsetX), DrawingUtilities.CeilingToInt(offsetY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
				label.method_0().method_10();
				offsetX = label.method_0().rectangle_0.X;
				offsetY = label.method_0().rectangle_0.Y;
			}
			RectangleF labelRect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
			DrawLabelText(canvas, chart, seriesIndex, labelIndex, fraction, labelRect, mainValues[0]);
		}
	}

	/// <summary>
	/// Draws one ring per series around a hole whose radius is __n3fdb18121c75ebef92b4d2d1()
	/// percent of the outer radius, with the first series innermost. Every ring uses the first
	/// series' start angle, and only the outermost ring's slices are offset by their explosion.
	/// Labels are drawn afterwards, centred on each slice's middle at mid-ring radius.
	/// </summary>
	private static void DrawDoughnut(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, IList seriesList)
	{
		ChartSeries firstSeries = (ChartSeries)seriesList[0];
		int firstAngle = firstSeries.__ncd7ec0cc608e342dd6be7433();
		int holeSize = firstSeries.__n3fdb18121c75ebef92b4d2d1();
		double outerRadius = (double)bounds.Width / 2.0;
		double innerRadius = outerRadius * (double)holeSize / 100.0;
		// Width 200 and a hole of 50 give radii 100 and 50; two series then share the 50 pixels as
		// two 25-pixel rings.
		double ringWidth = (outerRadius - innerRadius) / (double)seriesList.Count;
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		RectangleF ringRect = new RectangleF((float)(centerX - outerRadius), (float)(centerY - outerRadius), (float)(2.0 * outerRadius), (float)(2.0 * outerRadius));
		// Shrinks the outer square to the hole's square: at X 0 and width 200 it becomes X 50,
		// width 100.
		ringRect.X += (float)(outerRadius - innerRadius);
		ringRect.Y += (float)(outerRadius - innerRadius);
		ringRect.Width -= 2f * (float)(outerRadius - innerRadius);
		ringRect.Height -= 2f * (float)(outerRadius - innerRadius);
		double radius = innerRadius;
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries ringSeries = (ChartSeries)seriesList[i];
			ringSeries.method_30();
			double total = 0.0;
			DataPointCollection points = ringSeries.method_11();
			_ = points.Count;
			for (int j = 0; j < points.Count; j++)
			{
				total += Math.Abs(points.imethod_0(j).imethod_26());
			}
			// All rings start at the first series' angle, so slices with the same index begin at
			// the same angle in every ring.
			double startAngle = (float)firstAngle - 90f;
			double sweep = 0.0;
			for (int k = 0; k < points.Count; k++)
			{
				DataPoint point = points.method_1(k);
				// Zero values are skipped entirely, so they get neither a path nor an angle step.
				if (points.imethod_0(k).imethod_26() == 0.0)
				{
					continue;
				}
				sweep = ToSweepAngle(points.imethod_0(k).imethod_26(), total);
				if (sweep == 0.0)
				{
					sweep = 0.001;
				}
				// In the outermost ring, each slice's centre moves along its mid-angle by the
				// point's explosion percentage of the outer radius, and ringRect is rebuilt around
				// that centre at the current inner radius. centerX and centerY keep the moved
				// values for the rest of the slice's geometry.
				if (i == seriesList.Count - 1)
				{
					double midRadians = (360.0 - startAngle - sweep / 2.0) * Math.PI / 180.0;
					double shift = outerRadius * (double)point.__n6323b71aadf323130510fad4() / 100.0;
					double shiftX = shift * Math.Cos(midRadians);
					double shiftY = shift * Math.Sin(midRadians);
					centerX = (double)bounds.X + (double)bounds.Width / 2.0 + shiftX;
					centerY = (double)bounds.Y + (double)bounds.Height / 2.0 - shiftY;
					ringRect.X = (float)(centerX - radius);
					ringRect.Y = (float)(centerY - radius);
					ringRect.Width = (float)(2.0 * radius);
					ringRect.Height = (float)(2.0 * radius);
				}
				GraphicsPath path = new GraphicsPath();
				RectangleF innerRect = DrawingUtilities.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)startAngle, (float)sweep);
				// 360 minus the angle turns a clockwise screen angle into a counterclockwise one
				// for the cosine and the flipped sine.
				double edgeRadians = (360.0 - startAngle - sweep) * Math.PI / 180.0;
				double edgeX = radius * Math.Cos(edgeRadians);
				double edgeY = radius * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF innerEnd = new PointF((float)edgeX, (float)edgeY);
				edgeX = (radius + ringWidth) * Math.Cos(edgeRadians);
				edgeY = (radius + ringWidth) * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF outerEnd = new PointF((float)edgeX, (float)edgeY);
				path.AddLine(innerEnd, outerEnd);
				// Reversing turns the first part into outer end, inner end, then the inner arc run
				// backward to its start. The line along the start radius and the outer arc running
				// forward then continue the outline, and the fill closes back at the outer end
				// where the figure began.
				path.Reverse();
				edgeRadians = (360.0 - startAngle) * Math.PI / 180.0;
				edgeX = radius * Math.Cos(edgeRadians);
				edgeY = radius * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF innerStart = new PointF((float)edgeX, (float)edgeY);
				edgeX = (radius + ringWidth) * Math.Cos(edgeRadians);
				edgeY = (radius + ringWidth) * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF outerStart = new PointF((float)edgeX, (float)edgeY);
				path.AddLine(innerStart, outerStart);
				// The outer arc's square is the inner square grown by one ring width on every
				// side.
				RectangleF outerRect = DrawingUtilities.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				path.AddArc(outerRect, (float)startAngle, (float)sweep);
				point.method_4().method_11(path);
				point.method_5().method_17(path);
				startAngle += sweep;
			}
			// The next series gets the next ring out.
			radius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}
		float maxHeight = chart.__nde1d977e385a8f47558e30b5();
		for (int l = 0; l < seriesList.Count; l++)
		{
			ChartSeries ringSeries = (ChartSeries)seriesList[l];
			int seriesIndex = ringSeries.method_30();
			DataPointCollection points = ringSeries.method_11();
			double startAngle = (float)firstAngle - 90f;
			double sweep = 0.0;
			double total = 0.0;
			for (int m = 0; m < points.Count; m++)
			{
				total += Math.Abs(points.imethod_0(m).imethod_26());
			}
			// Labels sit at mid-ring radius: a hole of 50 and a ring width of 25 put ring 1's
			// labels at 87.5 pixels.
			radius = innerRadius + (double)l * ringWidth + ringWidth / 2.0;
			for (int n = 0; n < points.Count; n++)
			{
				if (points.imethod_0(n).imethod_26() == 0.0)
				{
					continue;
				}
				DataLabel label = points.method_1(n).method_7();
				float maxWidth;
				if (label.method_0().method_3().method_3())
				{
					maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.175f;
				}
				else
				{
					maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.2f;
				}
				double fraction = ((total == 0.0) ? 0.01 : (Math.Abs(points.imethod_0(n).imethod_26()) / total));
				SizeF labelSize = MeasureLabelSize(canvas, chart.method_7(), seriesIndex, n, fraction, maxWidth, maxHeight, 0.0);
				sweep = ToSweepAngle(points.imethod_0(n).imethod_26(), total);
				if (l == seriesList.Count - 1)
				{
					double midRadians = (360.0 - startAngle - sweep / 2.0) * Math.PI / 180.0;
					// The outermost ring's label centre follows the slice, with the offset
					// percentage read through imethod_42() on the point's value interface.
					double shift = outerRadius * points.imethod_0(n).imethod_42() / 100.0;
					double shiftX = shift * Math.Cos(midRadians);
					double shiftY = shift * Math.Sin(midRadians);
					centerX = (double)bounds.X + (double)bounds.Width / 2.0 + shiftX;
					centerY = (double)bounds.Y + (double)bounds.Height / 2.0 - shiftY;
				}
				double labelRadians = (360.0 - startAngle - sweep / 2.0) * Math.PI / 180.0;
				double labelX = radius * Math.Cos(labelRadians);
				double labelY = radius * Math.Sin(labelRadians);
				labelX = centerX + labelX;
				labelY = centerY - labelY;
				// Centres the label on the computed point.
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
				{
					label.method_0().rectangle_1 = new Rectangle(DrawingUtilities.CeilingToInt(labelX), DrawingUtilities.CeilingToInt(labelY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
					label.method_0().method_10();
					labelX = label.method_0().rectangle_0.X;
					labelY = label.method_0().rectangle_0.Y;
				}
				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawLabelText(canvas, chart, seriesIndex, n, fraction, labelRect, 0.0);
				startAngle += sweep;
			}
		}
	}

	/// <summary>
	/// Same ring layout as DrawDoughnut, except that the outer radius is first divided by one plus
	/// __nf791074b8ce929ef5819c08c() percent. Each slice outline is also built in one direction
	/// without Reverse: the inner arc forward, out along the end radius, the outer arc backward
	/// with a negative sweep, and back in along the start radius.
	/// </summary>
	private static void DrawExplodedDoughnut(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, IList seriesList)
	{
		ChartSeries firstSeries = (ChartSeries)seriesList[0];
		int firstAngle = firstSeries.__ncd7ec0cc608e342dd6be7433();
		int holeSize = firstSeries.__n3fdb18121c75ebef92b4d2d1();
		double outerRadius = (double)bounds.Width / 2.0 / (1f + firstSeries.__nf791074b8ce929ef5819c08c() / 100f);
		double innerRadius = outerRadius * (double)holeSize / 100.0;
		double ringWidth = (outerRadius - innerRadius) / (double)seriesList.Count;
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		double radius = innerRadius;
		RectangleF ringRect = RectangleF.Empty;
		ringRect.X = (float)(centerX - radius);
		ringRect.Y = (float)(centerY - radius);
		ringRect.Width = (float)(2.0 * radius);
		ringRect.Height = (float)(2.0 * radius);
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries ringSeries = (ChartSeries)seriesList[i];
			ringSeries.method_30();
			double total = 0.0;
			DataPointCollection points = ringSeries.method_11();
			for (int j = 0; j < points.Count; j++)
			{
				total += Math.Abs(points.imethod_0(j).imethod_26());
			}
			double startAngle = (float)firstAngle - 90f;
			double sweep = 0.0;
			_ = points.Count;
			for (int k = 0; k < points.Count; k++)
			{
				DataPoint point = points.method_1(k);
				if (points.imethod_0(k).imethod_26() == 0.0)
				{
					continue;
				}
				sweep = ToSweepAngle(points.imethod_0(k).imethod_26(), total);
				if (sweep == 0.0)
				{
					sweep = 0.001;
				}
				if (i == seriesList.Count - 1)
				{
					double midRadians = (360.0 - startAngle - sweep / 2.0) * Math.PI / 180.0;
					double shift = outerRadius * (double)point.__n6323b71aadf323130510fad4() / 100.0;
					double shiftX = shift * Math.Cos(midRadians);
					double shiftY = shift * Math.Sin(midRadians);
					centerX = (double)bounds.X + (double)bounds.Width / 2.0 + shiftX;
					centerY = (double)bounds.Y + (double)bounds.Height / 2.0 - shiftY;
					ringRect.X = (float)(centerX - radius);
					ringRect.Y = (float)(centerY - radius);
					ringRect.Width = (float)(2.0 * radius);
					ringRect.Height = (float)(2.0 * radius);
				}
				GraphicsPath path = new GraphicsPath();
				RectangleF innerRect = DrawingUtilities.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)startAngle, (float)sweep);
				double edgeRadians = (360.0 - startAngle - sweep) * Math.PI / 180.0;
				double edgeX = radius * Math.Cos(edgeRadians);
				double edgeY = radius * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF innerEnd = new PointF((float)edgeX, (float)edgeY);
				edgeX = (radius + ringWidth) * Math.Cos(edgeRadians);
				edgeY = (radius + ringWidth) * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF outerEnd = new PointF((float)edgeX, (float)edgeY);
				path.AddLine(innerEnd, outerEnd);
				RectangleF outerRect = DrawingUtilities.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				// A negative sweep draws the outer arc from the slice's end back to its start,
				// continuing the outline from the end radius.
				path.AddArc(outerRect, (float)(startAngle + sweep), 0f - (float)sweep);
				edgeRadians = (360.0 - startAngle) * Math.PI / 180.0;
				edgeX = radius * Math.Cos(edgeRadians);
				edgeY = radius * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF innerStart = new PointF((float)edgeX, (float)edgeY);
				edgeX = (radius + ringWidth) * Math.Cos(edgeRadians);
				edgeY = (radius + ringWidth) * Math.Sin(edgeRadians);
				edgeX = centerX + edgeX;
				edgeY = centerY - edgeY;
				PointF outerStart = new PointF((float)edgeX, (float)edgeY);
				path.AddLine(outerStart, innerStart);
				point.method_4().method_11(path);
				point.method_5().method_17(path);
				startAngle += sweep;
			}
			radius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}
		// The centre moved by the last ring's explosion is put back before the labels are placed.
		centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		float maxHeight = chart.__nde1d977e385a8f47558e30b5();
		for (int l = 0; l < seriesList.Count; l++)
		{
			ChartSeries ringSeries = (ChartSeries)seriesList[l];
			int seriesIndex = ringSeries.method_30();
			DataPointCollection points = ringSeries.method_11();
			double startAngle = (float)firstAngle - 90f;
			double sweep = 0.0;
			double total = 0.0;
			for (int m = 0; m < points.Count; m++)
			{
				total += Math.Abs(points.imethod_0(m).imethod_26());
			}
			radius = innerRadius + (double)l * ringWidth + ringWidth / 2.0;
			for (int n = 0; n < points.Count; n++)
			{
				if (points.imethod_0(n).imethod_26() == 0.0)
				{
					continue;
				}
				DataLabel label = points.method_1(n).method_7();
				float maxWidth;
				if (label.method_0().method_3().method_3())
				{
					maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.175f;
				}
				else
				{
					maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.2f;
				}
				double fraction = ((total == 0.0) ? 0.01 : (Math.Abs(points.imethod_0(n).imethod_26()) / total));
				SizeF labelSize = MeasureLabelSize(canvas, chart.method_7(), seriesIndex, n, fraction, maxWidth, maxHeight, 0.0);
				sweep = ToSweepAngle(points.imethod_0(n).imethod_26(), total);
				if (l == seriesList.Count - 1)
				{
					double midRadians = (360.0 - startAngle - sweep / 2.0) * Math.PI / 180.0;
					double shift = outerRadius * points.imethod_0(n).imethod_42() / 100.0;
					double shiftX = shift * Math.Cos(midRadians);
					double shiftY = shift * Math.Sin(midRadians);
					centerX = (double)bounds.X + (double)bounds.Width / 2.0 + shiftX;
					centerY = (double)bounds.Y + (double)bounds.Height / 2.0 - shiftY;
				}
				double labelRadians = (360.0 - startAngle - sweep / 2.0) * Math.PI / 180.0;
				double labelX = radius * Math.Cos(labelRadians);
				double labelY = radius * Math.Sin(labelRadians);
				labelX = centerX + labelX;
				labelY = centerY - labelY;
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
				{
					label.method_0().rectangle_1 = new Rectangle(DrawingUtilities.CeilingToInt(labelX), DrawingUtilities.CeilingToInt(labelY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
					label.method_0().method_10();
					labelX = label.method_0().rectangle_0.X;
					labelY = label.method_0().rectangle_0.Y;
				}
				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawLabelText(canvas, chart, seriesIndex, n, fraction, labelRect, 0.0);
				startAngle += sweep;
			}
		}
	}

	/// <summary>
	/// Draws a multilevel ring chart from the category hierarchy. The depth is the longest chain of
	/// first children among the categories of the series' points. TreemapRenderer builds and sorts
	/// the node tree, and each top-level node starts a recursive DrawSunburstRing at level 1 from
	/// the top of the circle. As their use here shows, node lists hold the text at [0], the
	/// DataPoint at [1], the child list at [2] and the value at [3].
	/// </summary>
	private static void DrawSunburst(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, IList seriesList)
	{
		ChartSeries series = (ChartSeries)seriesList[0];
		DataPointCollection points = series.method_11();
		IObjectList2 categories;
		// method_22() equal to AccessLevel.Value0 selects imethod_0() of the series collection;
		// any other value selects imethod_1().
		if (series.method_22() == AccessLevel.Value0)
		{
			categories = chart.method_7().imethod_0();
		}
		else
		{
			categories = chart.method_7().imethod_1();
		}
		int depth = 1;
		for (int i = 0; i < points.Count; i++)
		{
			IListItem item = categories.imethod_0(i);
			int itemDepth = 1;
			// Only the first child at each level is followed: an item whose first child has a
			// child of its own counts as depth 3.
			while (item.Children.Count != 0)
			{
				item = item.Children.imethod_0(0);
				itemDepth++;
			}
			if (depth < itemDepth)
			{
				depth = itemDepth;
			}
		}
		ArrayList tree = TreemapRenderer.BuildGroupTree(0, points.Count - 1, 0, depth, points, categories);
		TreemapRenderer.SortByValueDescending(tree);
		double total = 0.0;
		for (int j = 0; j < points.Count; j++)
		{
			// Only positive values count toward the total; zero and negative points add nothing.
			if (!(points.imethod_0(j).imethod_26() <= 0.0))
			{
				total += points.imethod_0(j).imethod_26();
			}
		}
		// -90 in screen angles is the top of the circle, so the first node starts at twelve
		// o'clock.
		double startAngle = -90.0;
		double sweepAngle = 0.0;
		for (int k = 0; k < tree.Count; k++)
		{
			ArrayList node = (ArrayList)tree[k];
			// node[3] is the node's value, and its share of the positive total sets the sweep.
			sweepAngle = ToSweepAngle((double)node[3], total);
			DrawSunburstRing(startAngle, sweepAngle, total, node, 1, canvas, chart, seriesList, bounds, depth);
			startAngle += sweepAngle;
		}
	}

	/// <summary>
	/// Draws one node's ring segment and label, then its children one ring further out, sorted by
	/// value in descending order and laid out from the same start angle. The ring width is the
	/// outer radius over levels + 1, so level n spans n to n + 1 ring widths and the innermost
	/// width stays empty: an outer radius of 120 with 3 levels gives 30-pixel rings from 30 to 120.
	/// </summary>
	private static void DrawSunburstRing(double startAngle, double sweepAngle, double total, ArrayList node, int level, IGraphicsCanvas canvas, ChartArea chart, IList seriesList, Rectangle bounds, int levels)
	{
		// At the deepest level, a node whose text is null or empty is not drawn.
		if (levels == level && (node[0] == null || (node[0] is string && (string)node[0] == "")))
		{
			return;
		}
		double outerRadius = (double)bounds.Width / 2.0;
		double ringWidth = outerRadius * (1f / (float)(levels + 1));
		double innerRadius = ringWidth * (double)level;
		RectangleF ringRect = new RectangleF((float)((double)bounds.X + (double)bounds.Width / 2.0 - outerRadius), (float)((double)bounds.Y + (double)bounds.Height / 2.0 - outerRadius), (float)(2.0 * outerRadius), (float)(2.0 * outerRadius));
		ringRect.X += (float)(outerRadius - innerRadius);
		ringRect.Y += (float)(outerRadius - innerRadius);
		ringRect.Width -= 2f * (float)(outerRadius - innerRadius);
		ringRect.Height -= 2f * (float)(outerRadius - innerRadius);
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		GraphicsPath path = new GraphicsPath();
		RectangleF innerRect = DrawingUtilities.CloneRectangleF(ringRect);
		path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);
		double edgeRadians = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
		double edgeX = innerRadius * Math.Cos(edgeRadians);
		double edgeY = innerRadius * Math.Sin(edgeRadians);
		edgeX = centerX + edgeX;
		edgeY = centerY - edgeY;
		PointF innerEnd = new PointF((float)edgeX, (float)edgeY);
		edgeX = (innerRadius + ringWidth) * Math.Cos(edgeRadians);
		edgeY = (innerRadius + ringWidth) * Math.Sin(edgeRadians);
		edgeX = centerX + edgeX;
		edgeY = centerY - edgeY;
		PointF outerEnd = new PointF((float)edgeX, (float)edgeY);
		path.AddLine(innerEnd, outerEnd);
		// Same construction as in DrawDoughnut: reversing the first arc and the end radius lets
		// the start radius and the outer arc continue one closed outline.
		path.Reverse();
		edgeRadians = (360.0 - startAngle) * Math.PI / 180.0;
		edgeX = innerRadius * Math.Cos(edgeRadians);
		edgeY = innerRadius * Math.Sin(edgeRadians);
		edgeX = centerX + edgeX;
		edgeY = centerY - edgeY;
		PointF innerStart = new PointF((float)edgeX, (float)edgeY);
		edgeX = (innerRadius + ringWidth) * Math.Cos(edgeRadians);
		edgeY = (innerRadius + ringWidth) * Math.Sin(edgeRadians);
		edgeX = centerX + edgeX;
		edgeY = centerY - edgeY;
		PointF outerStart = new PointF((float)edgeX, (float)edgeY);
		path.AddLine(innerStart, outerStart);
		RectangleF outerRect = DrawingUtilities.CloneRectangleF(ringRect);
		outerRect.X -= (float)ringWidth;
		outerRect.Y -= (float)ringWidth;
		outerRect.Width += 2f * (float)ringWidth;
		outerRect.Height += 2f * (float)ringWidth;
		path.AddArc(outerRect, (float)startAngle, (float)sweepAngle);
		DataPoint point = node[1] as DataPoint;
		ArrayList children = node[2] as ArrayList;
		point.method_4().method_11(path);
		point.method_5().method_17(path);
		DrawSunburstLabel(canvas, chart, seriesList, bounds, node, startAngle, sweepAngle, total, level, levels);
		if (children.Count <= 0)
		{
			return;
		}
		// In-place descending sort by value [3]: each position ends up with the largest of the
		// rest, swapping whenever a larger one turns up. [2, 5, 3] becomes [5, 2, 3] after the
		// first position and [5, 3, 2] after the second.
		for (int i = 0; i < children.Count; i++)
		{
			ArrayList current = (ArrayList)children[i];
			for (int j = i + 1; j < children.Count; j++)
			{
				ArrayList other = (ArrayList)children[j];
				if ((double)current[3] < (double)other[3])
				{
					children[j] = current;
					children[i] = other;
					current = other;
				}
			}
		}
		for (int k = 0; k < children.Count; k++)
		{
			ArrayList child = (ArrayList)children[k];
			// Child sweeps are shares of the chart total, not of the parent, and the children
			// start at the parent's start angle.
			sweepAngle = ToSweepAngle((double)child[3], total);
			DrawSunburstRing(startAngle, sweepAngle, total, child, level + 1, canvas, chart, seriesList, bounds, levels);
			startAngle += sweepAngle;
		}
	}

	/// <summary>
	/// Writes a node's label along the radius, in the middle of its ring. The text is node[0],
	/// optionally prefixed with the series name and followed by the value, joined with the label
	/// separator. The label is skipped when its measured height exceeds the room available, which
	/// is the ring width or, for sweeps under 180°, the chord of the inner arc if that is smaller.
	/// </summary>
	private static void DrawSunburstLabel(IGraphicsCanvas canvas, ChartArea chart, IList seriesList, Rectangle bounds, ArrayList node, double startAngle, double sweepAngle, double total, int level, int levels)
	{
		ChartSeries series = (ChartSeries)seriesList[0];
		DataLabel label = (node[1] as DataPoint).method_7();
		double value = (double)node[3];
		string text = "";
		if (node[0] != null)
		{
			text = node[0].ToString();
		}
		// The separator comes from LabelFormatter.smethod_5, as in the other label texts.
		string separator = LabelFormatter.smethod_5(label, chart);
		if (label.__n2d30296b3c4906c8434e9783())
		{
			text = series.__n0009b288f2f9d148c5230d5a() + separator + text;
		}
		if (label.__n810a10aea774d29792efdd0f())
		{
			text = text + separator + value;
		}
		Font font = label.method_0().__n97a2ccfeb16caa06dc319504();
		Color textColor = label.method_0().__n7b0c988c1f0347b8acaddab4();
		TextAlignmentMode horizontalAlignment = label.__n7d76a9963e702c8617390c74();
		TextAlignmentMode verticalAlignment = label.__nfe203472e71c4440231b0bbf();
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.smethod_13(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasurer.smethod_13(verticalAlignment);
		double ringWidth = (double)bounds.Width / 2.0 * (1f / (float)(levels + 1));
		double innerRadius = ringWidth * (double)level;
		SizeF area = new SizeF((float)ringWidth, bounds.Height);
		// The text is measured against the ring width and the bounds height; a result taller than
		// the allowed height skips the label.
		Size textSize = TextMeasurer.smethod_3(canvas, text, 0, font, area, horizontalAlignment, verticalAlignment);
		double height = ringWidth;
		// The chord across the inner arc is 2 × r × sin(half sweep): an inner radius of 30 and a
		// 60° sweep give 30 pixels.
		if (sweepAngle / 2.0 > 0.0 && sweepAngle / 2.0 < 90.0)
		{
			double chord = innerRadius * Math.Sin(sweepAngle / 2.0 * Math.PI / 180.0) * 2.0;
			height = ((chord < height) ? chord : height);
		}
		if ((double)textSize.Height > height)
		{
			return;
		}
		Brush brush = new SolidBrush(textColor);
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		canvas.TranslateClipF((float)centerX, (float)centerY);
		double distance = innerRadius + ringWidth;
		// The mid-angle, turned into degrees clockwise from the top: a node centred at the top
		// (screen -90) gives 0, and one centred at three o'clock gives 90.
		float rotation = (float)(startAngle + sweepAngle / 2.0 + 90.0);
		double offsetX;
		double offsetY;
		// Each branch puts the text centre at innerRadius + ringWidth / 2 along that direction,
		// and reduces the rotation so the text runs along the radius. Rotation 30 gives an offset
		// of that radius times sin 30 to the right and times cos 30 upward, and a rotation of -60.
		if (rotation > 0f && rotation <= 90f)
		{
			offsetX = distance * Math.Sin((double)rotation * Math.PI / 180.0) - ringWidth / 2.0 * Math.Sin((double)rotation * Math.PI / 180.0);
			offsetY = 0.0 - (distance * Math.Cos((double)rotation * Math.PI / 180.0) - ringWidth / 2.0 * Math.Cos((double)rotation * Math.PI / 180.0));
			rotation = 0f - (90f - rotation);
		}
		else if (rotation > 90f && rotation <= 180f)
		{
			offsetX = distance * Math.Sin((double)(180f - rotation) * Math.PI / 180.0) - ringWidth / 2.0 * Math.Sin((double)(180f - rotation) * Math.PI / 180.0);
			offsetY = distance * Math.Cos((double)(180f - rotation) * Math.PI / 180.0) - ringWidth / 2.0 * Math.Cos((double)(180f - rotation) * Math.PI / 180.0);
			rotation -= 90f;
		}
		else if (rotation > 180f && rotation <= 270f)
		{
			offsetX = 0.0 - (distance * Math.Sin((double)(rotation - 180f) * Math.PI / 180.0) - ringWidth / 2.0 * Math.Sin((double)(rotation - 180f) * Math.PI / 180.0));
			offsetY = distance * Math.Cos((double)(rotation - 180f) * Math.PI / 180.0) - ringWidth / 2.0 * Math.Cos((double)(rotation - 180f) * Math.PI / 180.0);
			rotation = 0f - (270f - rotation);
		}
		else
		{
			offsetX = 0.0 - (distance * Math.Sin((double)(360f - rotation) * Math.PI / 180.0) - ringWidth / 2.0 * Math.Sin((double)(360f - rotation) * Math.PI / 180.0));
			offsetY = 0.0 - (distance * Math.Cos((double)(360f - rotation) * Math.PI / 180.0) - ringWidth / 2.0 * Math.Cos((double)(360f - rotation) * Math.PI / 180.0));
			rotation -= 270f;
		}
		canvas.TranslateClipF((float)offsetX, (float)offsetY);
		canvas.RotateTransform(rotation);
		// The text box is ringWidth long and height tall, centred on the origin set up by the two
		// TranslateClipF calls and RotateTransform.
		Rectangle rectangle = new Rectangle((int)(0.0 - ringWidth / 2.0), (int)(0.0 - height / 2.0), (int)ringWidth, (int)height);
		canvas.DrawStringFormattedRect(text, font, brush, rectangle, stringFormat);
		canvas.ResetClip();
	}

	/// <summary>
	/// Shrinks the plot bounds before drawing. Nothing changes for empty bounds or when
	/// series.method_38() is false. When chart.method_8()'s flag is set, 4 pixels come off each
	/// side, and a further 7 percent of the shorter side, floored, may come off each side too.
	/// Example: 300 × 200 becomes 292 × 192, and 13 more per side gives 266 × 166. Each dimension
	/// is then raised to at least 10.
	/// </summary>
	internal static void ApplyPlotInset(ChartArea chart, ref Rectangle bounds, ChartSeries series)
	{
		if (bounds.Width <= 0 || bounds.Height <= 0 || !series.method_38())
		{
			return;
		}
		if (chart.method_8().__n5e790ab423e3620499f86daa())
		{
			bounds.X += 4;
			bounds.Y += 4;
			bounds.Width -= 8;
			bounds.Height -= 8;
			bool shrink = false;
			// The extra inset applies when series.method_42() is true and either the kind is
			// const_35 or const_36 or the series' default label alignment from method_4() is
			// const_4 or const_0.
			if (series.method_42() && (series.__nc67fd9afce6a35f293257508() == ChartKind.const_35 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_36 || series.method_4().__na0b0105825508a37d8af78d0() == LabelAlignment.const_4 || series.method_4().__na0b0105825508a37d8af78d0() == LabelAlignment.const_0))
			{
				shrink = true;
			}
			if (shrink)
			{
				int side = bounds.Width;
				if (bounds.Width > bounds.Height)
				{
					side = bounds.Height;
				}
				int inset = DrawingUtilities.FloorToInt((float)side / 100f * 7f);
				bounds.X += inset;
				bounds.Y += inset;
				bounds.Width -= 2 * inset;
				bounds.Height -= 2 * inset;
			}
			// Raising only the width and height leaves X and Y in place, so the 10-pixel minimum
			// grows toward the right and bottom.
			int minimumSize = 10;
			if (bounds.Width < minimumSize)
			{
				bounds.Width = minimumSize;
			}
			if (bounds.Height < minimumSize)
			{
				bounds.Height = minimumSize;
			}
		}
	}

	/// <summary>
	/// Lays out slice labels for a pie and shrinks the bounds, which the caller receives by
	/// reference, so the outside labels fit. DrawPlotBackground stores the label rectangles first.
	/// If method_8()'s flag is set, the labels are redone inset and at full size, and the bounds
	/// shrink by the overflow of labels outside the overlap groups, at most 30 percent of the width
	/// per side. Labels are then laid out on the final bounds, and up to ten rounds move and stack
	/// the overlapping groups.
	/// </summary>
	internal static void DrawPieLayout(IGraphicsCanvas canvas, ChartArea chart, ref Rectangle bounds, ChartSeries series)
	{
		DrawPlotBackground(canvas, chart, bounds, series);
		if (series.method_2().method_8().__n2c6a4b5c3ab02e3a9c79e37e())
		{
			float inset = 0f;
			inset = GetPlotInset(bounds, series);
			// The inset is capped at 30 percent of the width, so at most 60 for width 200.
			if (inset > (float)bounds.Width * 0.3f)
			{
				inset = (float)bounds.Width * 0.3f;
			}
			RectangleF inner = default(RectangleF);
			inner.X = (float)bounds.X + inset;
			inner.Width = (float)bounds.Width - 2f * inset;
			inner.Y = (float)bounds.Y + inset;
			inner.Height = (float)bounds.Height - 2f * inset;
			PlaceSliceLabels(canvas, chart, inner, series);
			// The groups are found while the rectangles are laid out on the inset rectangle; the
			// next DrawPlotBackground call redoes the rectangles on the full bounds before the
			// overflow is measured.
			ArrayList groups = FindOverlappingGroups(series, bounds);
			DrawPlotBackground(canvas, chart, bounds, series);
			float overflow = 0f;
			for (int i = 0; i < series.method_11().Count; i++)
			{
				bool grouped = false;
				for (int j = 0; j < groups.Count; j++)
				{
					ArrayList group = (ArrayList)groups[j];
					for (int k = 0; k < group.Count; k++)
					{
						if ((int)group[k] == i)
						{
							grouped = true;
							break;
						}
					}
					if (grouped)
					{
						break;
					}
				}
				if (!grouped)
				{
					DataLabel label = series.method_11().method_1(i).method_7();
					if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_4 || label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_0)
					{
						GrowInset(bounds, label.rectangleF_0, ref overflow);
					}
				}
			}
			if (overflow > (float)bounds.Width * 0.3f)
			{
				overflow = (float)bounds.Width * 0.3f;
			}
			bounds.X += (int)overflow;
			// The casts truncate: an overflow of 12.7 moves X by 12 and narrows the width by 25.
			bounds.Width -= (int)(overflow * 2f);
			bounds.Y += (int)overflow;
			bounds.Height -= (int)(overflow * 2f);
		}
		DrawPlotBackground(canvas, chart, bounds, series);
		// Leader points are set from the final rectangles, with half the bounds width as the
		// radius.
		InitLeaderPoints(series, bounds.Width / 2);
		ArrayList overlapping = FindOverlappingGroups(series, bounds);
		for (int attempt = 0; attempt < 10; attempt++)
		{
			if (overlapping.Count <= 0)
			{
				break;
			}
			MoveOverlappingLabels(series, bounds.Width / 2, overlapping);
			// StackLabelGroups empties the group lists as it works through them, so copies are
			// taken first for UpdateLeaderPoints.
			ArrayList copies = new ArrayList();
			for (int m = 0; m < overlapping.Count; m++)
			{
				ArrayList group = (ArrayList)overlapping[m];
				ArrayList copy = new ArrayList();
				for (int n = 0; n < group.Count; n++)
				{
					copy.Add(group[n]);
				}
				copies.Add(copy);
			}
			ArrayList reset = new ArrayList();
			StackLabelGroups(series, overlapping, bounds, bounds, reset);
			UpdateLeaderPoints(series, bounds.Width / 2, copies, reset);
			overlapping = FindOverlappingGroups(series, bounds);
			int overlappingCount = 0;
			foreach (ArrayList item in overlapping)
			{
				overlappingCount += item.Count;
			}
			// The rounds also stop once the number of reset indices equals the number of indices
			// still in overlap groups.
			if (reset.Count == overlappingCount)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Returns the largest distance by which any label outside the overlap groups, with const_4 or
	/// const_0 alignment, reaches past the bounds.
	/// </summary>
	internal static float GetPlotInset(Rectangle bounds, ChartSeries series)
	{
		return GetPlotInsetF(DrawingUtilities.ToRectangleF(bounds), series);
	}

	internal static float GetPlotInsetF(RectangleF bounds, ChartSeries series)
	{
		ArrayList groups = FindOverlappingGroupsF(series, bounds);
		float inset = 0f;
		for (int i = 0; i < series.method_11().Count; i++)
		{
			bool grouped = false;
			for (int j = 0; j < groups.Count; j++)
			{
				ArrayList group = (ArrayList)groups[j];
				for (int k = 0; k < group.Count; k++)
				{
					if ((int)group[k] == i)
					{
						grouped = true;
						break;
					}
				}
				if (grouped)
				{
					break;
				}
			}
			if (!grouped)
			{
				DataLabel label = series.method_11().method_1(i).method_7();
				if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_4 || label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_0)
				{
					GrowInsetF(bounds, label.rectangleF_0, ref inset);
				}
			}
		}
		return inset;
	}

	/// <summary>
	/// Only passes the bounds, as floats, to PlaceSliceLabels, which stores each label's rectangle
	/// and mid-angle.
	/// </summary>
	internal static void DrawPlotBackground(IGraphicsCanvas canvas, ChartArea chart, Rectangle bounds, ChartSeries series)
	{
		RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		PlaceSliceLabels(canvas, chart, rect, series);
	}

	/// <summary>
	/// Computes and stores every label's rectangle and mid-angle for a pie in bounds; no
	/// DrawLabelText call is made here. The angles walk clockwise on screen from the series' start
	/// angle. Under the default alignment, a label first tries to fit inside its slice, then a scan
	/// along the arc; failing both, it falls back to an outside position and is recorded in
	/// movedLabels. ResolveLabelCollisions then spreads out the recorded labels that overlap.
	/// </summary>
	internal static void PlaceSliceLabels(IGraphicsCanvas canvas, ChartArea chart, RectangleF bounds, ChartSeries series)
	{
		int seriesIndex = series.method_30();
		double total = 0.0;
		DataPointCollection points = series.method_11();
		for (int j = 0; j < points.Count; j++)
		{
			total += Math.Abs(points.imethod_0(j).imethod_26());
		}
		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		// angle is counterclockwise from the series' start, and startAngle is the matching screen
		// angle; they move in opposite directions by each sweep.
		double angle = 90f - (float)series.__ncd7ec0cc608e342dd6be7433();
		double sweep = 0.0;
		double startAngle = 0.0 - angle;
		float maxHeight = chart.__nde1d977e385a8f47558e30b5();
		Dictionary<DataLabel, double> movedLabels = new Dictionary<DataLabel, double>();
		for (int k = 0; k < points.Count; k++)
		{
			DataPoint point = points.method_1(k);
			DataLabel label = point.method_7();
			float maxWidth;
			if (label.method_0().method_3().method_3())
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.175f;
			}
			else
			{
				maxWidth = (float)chart.__n978b63399f0c1b0421ab4d4b() * 0.2f;
			}
			// total can be zero here; each point then gets a share of 0.01 and a sweep of 0.
			double fraction = ((total == 0.0) ? 0.01 : (Math.Abs(points.imethod_0(k).imethod_26()) / total));
			SizeF labelSize = MeasureLabelSize(canvas, chart.method_7(), seriesIndex, k, fraction, maxWidth, maxHeight, 0.0);
			sweep = ToSweepAngle(points.imethod_0(k).imethod_26(), total);
			double midAngle = (angle - sweep / 2.0) % 360.0;
			double midRadians = midAngle * Math.PI / 180.0;
			label.double_0 = midRadians;
			double explosion = point.__n6323b71aadf323130510fad4() / 100f;
			double radius;
			// For kind const_44 the radius ignores explosion, so an exploded label sits
			// explodeOffset beyond the rim.
			if (chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_44)
			{
				radius = (double)bounds.Width / 2.0;
			}
			else
			{
				// Each point's radius depends on its own explosion: width 200 and explosion 25
				// give 100 / 1.25 = 80, and explodeOffset 20 brings the rim back out to 100.
				radius = (double)bounds.Width / 2.0 / (1.0 + explosion);
			}
			double explodeOffset = radius * explosion;
			double offsetX = 0.0;
			double offsetY = 0.0;
			bool placed = false;
			// The alignment can change inside the loop: a failed inside placement switches it to
			// const_4, and the loop runs once more.
			LabelAlignment alignment = label.__na0b0105825508a37d8af78d0();
			while (!placed)
			{
				switch (alignment)
				{
				default:
				{
					double distance = explodeOffset + radius * 0.96;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignInsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					RectangleF rect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
					if (FitsInSlice(canvas, (float)startAngle, (float)angle, (float)sweep, (float)radius, (float)explodeOffset, rect, label))
					{
						placed = true;
						break;
					}
					PointF fitted = FindFittingPosition(canvas, (float)startAngle, (float)angle, (float)sweep, (float)radius, (float)explodeOffset, labelSize, label);
					if (fitted.IsEmpty)
					{
						placed = false;
						alignment = LabelAlignment.const_4;
						// movedLabels keeps the mid-angle as degrees clockwise from the top: a
						// counterclockwise mid of 45 is stored as 45, and a mid of -135 as 225.
						movedLabels.Add(label, 90.0 - (angle - sweep / 2.0));
					}
					else
					{
						offsetX = fitted.X;
						offsetY = fitted.Y;
						placed = true;
					}
					break;
				}
				case LabelAlignment.const_9:
				{
					// When chart.bool_8 is set, const_9 labels start at 1.03 of the radius. The
					// direction is then turned by label.method_0().__ne8c74363388ce758c19ad555()
					// degrees unless __n2c6a4b5c3ab02e3a9c79e37e() is true, and the distance grows
					// by radius × __na3648ac03c354f197f5ae1ee() / 500 unless
					// __n81a70fcb186abbdf2696c7ac() is true; radius 100 and a value of 50 add 10
					// pixels.
					if (chart.bool_8)
					{
						double distance = explodeOffset + radius * 1.03;
						offsetX = distance * Math.Cos(midRadians);
						offsetY = distance * Math.Sin(midRadians);
						AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
						if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
						{
							if (!label.method_0().__n2c6a4b5c3ab02e3a9c79e37e())
							{
								midRadians -= label.method_0().__ne8c74363388ce758c19ad555() * Math.PI / 180.0;
								midRadians %= Math.PI * 2.0;
							}
							if (!label.method_0().__n81a70fcb186abbdf2696c7ac())
							{
								distance += radius * (double)label.method_0().__na3648ac03c354f197f5ae1ee() / 500.0;
							}
							offsetX = distance * Math.Cos(midRadians);
							offsetY = distance * Math.Sin(midRadians);
							AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
						}
					}
					else
					{
						double distance = explodeOffset + radius * 1.04;
						offsetX = distance * Math.Cos(midRadians);
						offsetY = distance * Math.Sin(midRadians);
						AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					}
					placed = true;
					break;
				}
				case LabelAlignment.const_1:
				{
					double distance = explodeOffset + radius * 0.5;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					offsetX -= labelSize.Width / 2f;
					offsetY += labelSize.Height / 2f;
					placed = true;
					break;
				}
				case LabelAlignment.const_3:
				{
					double distance = explodeOffset + radius * 0.96;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignInsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				case LabelAlignment.const_4:
				{
					double distance = explodeOffset + radius * 1.04;
					offsetX = distance * Math.Cos(midRadians);
					offsetY = distance * Math.Sin(midRadians);
					AlignOutsideLabel(ref offsetX, ref offsetY, midAngle, labelSize);
					placed = true;
					break;
				}
				}
			}
			offsetX = centerX + offsetX;
			offsetY = centerY - offsetY;
			if (label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_9)
			{
				label.method_0().rectangle_1 = new Rectangle(DrawingUtilities.CeilingToInt(offsetX), DrawingUtilities.CeilingToInt(offsetY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
				label.method_0().method_10();
				offsetX = label.method_0().rectangle_0.X;
				offsetY = label.method_0().rectangle_0.Y;
			}
			RectangleF labelRect = new RectangleF((float)offsetX, (float)offsetY, labelSize.Width, labelSize.Height);
			startAngle += sweep;
			angle -= sweep;
			// Both rectangles start out the same; rectangleF_1 is the placed position that
			// StackLabelGroups restores for the labels it resets.
			label.rectangleF_0 = labelRect;
			label.rectangleF_1 = labelRect;
		}
		ResolveLabelCollisions(points, movedLabels);
	}

	/// <summary>
	/// Collects labels whose rectangles overlap by at least 10 pixels in both width and height, and
	/// grows each group with every label that touches a member. A group is shifted only when all
	/// its labels were recorded in movedLabels. Its members are put into point order; the middle
	/// one stays, and the others are moved outward one after another with ShiftLabel, each relative
	/// to the neighbour just placed.
	/// </summary>
	private static void ResolveLabelCollisions(DataPointCollection points, Dictionary<DataLabel, double> movedLabels)
	{
		ArrayList groups = new ArrayList();
		ArrayList assigned = new ArrayList();
		bool allMoved = true;
		for (int i = 0; i < points.Count; i++)
		{
			allMoved = true;
			ArrayList group = new ArrayList();
			DataPoint point = points.method_1(i);
			// Zero-valued points neither start a group nor join one as the other half of a pair.
			if (point.__na85700f27edee9e1be1fc1c1() == 0.0)
			{
				continue;
			}
			DataLabel label = point.method_7();
			for (int j = 0; j < points.Count; j++)
			{
				DataPoint other = points.method_1(j);
				if (other.__na85700f27edee9e1be1fc1c1() == 0.0)
				{
					continue;
				}
				DataLabel otherLabel = other.method_7();
				RectangleF overlap = RectangleF.Intersect(label.rectangleF_0, otherLabel.rectangleF_0);
				// A pair starts a group only if the other label is not yet assigned. The flag
				// turns false as soon as a label missing from movedLabels joins.
				if (!(overlap.Width < 10f) && !(overlap.Height < 10f) && (label != otherLabel) && !assigned.Contains(otherLabel))
				{
					if (!movedLabels.ContainsKey(label) || !movedLabels.ContainsKey(otherLabel))
					{
						allMoved = false;
					}
					group.Add(label);
					assigned.Add(label);
					group.Add(otherLabel);
					assigned.Add(otherLabel);
					for (int k = 0; k < points.Count; k++)
					{
						other = points.method_1(k);
						otherLabel = other.method_7();
						bool touches = false;
						foreach (DataLabel item in group)
						{
							// Transitive growth: any label that overlaps any current member by 10
							// × 10 or more joins the group.
							overlap = RectangleF.Intersect(item.rectangleF_0, otherLabel.rectangleF_0);
							if (!(overlap.Width < 10f) && !(overlap.Height < 10f))
							{
								touches = true;
								break;
							}
						}
						if (touches && !assigned.Contains(otherLabel))
						{
							if (!movedLabels.ContainsKey(otherLabel))
							{
								allMoved = false;
							}
							group.Add(otherLabel);
							assigned.Add(otherLabel);
						}
					}
				}
			}
			if (group.Count != 0)
			{
				// The group's flag rides along as its last element and is removed before shifting.
				group.Add(allMoved);
				groups.Add(group);
			}
		}
		for (int l = 0; l < groups.Count; l++)
		{
			if (!(groups[l] is ArrayList group) || !(bool)group[group.Count - 1])
			{
				continue;
			}
			DataLabel firstLabel = points.method_1(0).method_7();
			DataLabel lastLabel = points.method_1(points.Count - 1).method_7();
			ArrayList ordered = new ArrayList();
			// When the group holds both the first and the last point's labels, it wraps past the
			// end, so ordering starts after the first point not in the group: with points 0 to 5,
			// the group {0, 1, 5} orders as 5, 0, 1. A group holding every label stays empty and
			// is skipped.
			if (group.Contains(firstLabel) && group.Contains(lastLabel))
			{
				int first;
				DataLabel member;
				for (first = 0; first < points.Count; first++)
				{
					member = points.method_1(first).method_7();
					if (!group.Contains(member))
					{
						break;
					}
				}
				if (first < points.Count)
				{
					for (int n = first; n < points.Count; n++)
					{
						member = points.method_1(n).method_7();
						if (group.Contains(member))
						{
							ordered.Add(member);
						}
					}
					for (int m = 0; m < first; m++)
					{
						member = points.method_1(m).method_7();
						if (group.Contains(member))
						{
							ordered.Add(member);
						}
					}
					ordered.Add(group[group.Count - 1]);
				}
			}
			else
			{
				for (int m = 0; m < points.Count; m++)
				{
					DataLabel member = points.method_1(m).method_7();
					if (group.Contains(member))
					{
						ordered.Add(member);
					}
				}
				ordered.Add(group[group.Count - 1]);
			}
			groups[l] = ordered;
		}
		for (int g = 0; g < groups.Count; g++)
		{
			if (!(groups[g] is ArrayList group) || group.Count == 0)
			{
				continue;
			}
			bool shift = (bool)group[group.Count - 1];
			group.RemoveAt(group.Count - 1);
			if (!shift)
			{
				continue;
			}
			// The middle label anchors the group: with five labels, index 2 stays, 1 and 0 move
			// one way and 3 and 4 the other.
			int middle = group.Count / 2;
			RectangleF anchor = (group[middle] as DataLabel).rectangleF_0;
			for (int before = middle - 1; before >= 0; before--)
			{
				DataLabel label = (DataLabel)group[before];
				double angle = movedLabels[label];
				ShiftLabel(points, movedLabels, label, anchor, angle, before: true);
				anchor = label.rectangleF_0;
			}
			anchor = (group[middle] as DataLabel).rectangleF_0;
			for (int after = middle + 1; after < group.Count; after++)
			{
				DataLabel label = (DataLabel)group[after];
				double angle = movedLabels[label];
				ShiftLabel(points, movedLabels, label, anchor, angle, before: false);
				anchor = label.rectangleF_0;
			}
		}
	}

	/// <summary>
	/// Moves a label by twice the distance between facing edges, projected onto the axes by the
	/// cosine and sine of its clockwise-from-top angle; the quadrant and the before flag pick the
	/// signs. Example: angle 30, after the anchor, with label left 100 and anchor right 110, gives
	/// shiftX = 10 × cos 30 × 2 ≈ 17.3. The label is then set to const_9 alignment, and
	/// PullBackLabel tries to take back part of the move.
	/// </summary>
	private static void ShiftLabel(DataPointCollection points, Dictionary<DataLabel, double> movedLabels, DataLabel label, RectangleF anchor, double angle, bool before)
	{
		double shiftX = 0.0;
		double shiftY = 0.0;
		if (angle % 360.0 >= 0.0 && angle % 360.0 <= 90.0)
		{
			if (before)
			{
				shiftX = 0.0 - Math.Abs((double)(label.rectangleF_0.Right - anchor.Left) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = 0.0 - Math.Abs((double)(label.rectangleF_0.Bottom - anchor.Top) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
			else
			{
				shiftX = Math.Abs((double)(label.rectangleF_0.Left - anchor.Right) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = Math.Abs((double)(label.rectangleF_0.Top - anchor.Bottom) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
		}
		else if (angle % 360.0 > 90.0 && angle % 360.0 <= 180.0)
		{
			if (before)
			{
				shiftX = Math.Abs((double)(label.rectangleF_0.Right - anchor.Left) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = 0.0 - Math.Abs((double)(label.rectangleF_0.Bottom - anchor.Top) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
			else
			{
				shiftX = 0.0 - Math.Abs((double)(label.rectangleF_0.Left - anchor.Right) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = Math.Abs((double)(label.rectangleF_0.Top - anchor.Bottom) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
		}
		else if (angle % 360.0 >= 180.0 && angle % 360.0 < 270.0)
		{
			if (before)
			{
				shiftX = Math.Abs((double)(label.rectangleF_0.Right - anchor.Left) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = Math.Abs((double)(label.rectangleF_0.Bottom - anchor.Top) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
			else
			{
				shiftX = 0.0 - Math.Abs((double)(label.rectangleF_0.Left - anchor.Right) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = 0.0 - Math.Abs((double)(label.rectangleF_0.Top - anchor.Bottom) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
		}
		else if (angle % 360.0 >= 270.0 && angle % 360.0 < 360.0)
		{
			if (before)
			{
				shiftX = 0.0 - Math.Abs((double)(label.rectangleF_0.Right - anchor.Left) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = Math.Abs((double)(label.rectangleF_0.Bottom - anchor.Top) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
			else
			{
				shiftX = Math.Abs((double)(label.rectangleF_0.Left - anchor.Right) * Math.Cos(angle * Math.PI / 180.0) * 2.0);
				shiftY = 0.0 - Math.Abs((double)(label.rectangleF_0.Top - anchor.Bottom) * Math.Sin(angle * Math.PI / 180.0) * 2.0);
			}
		}
		RectangleF rect = new RectangleF((float)((double)label.rectangleF_0.X + shiftX), (float)((double)label.rectangleF_0.Y + shiftY), label.rectangleF_0.Width, label.rectangleF_0.Height);
		label.rectangleF_0 = rect;
		label.rectangleF_1 = rect;
		label.imethod_14(LabelAlignment.const_9);
		PullBackLabel(label, shiftX, shiftY, points, movedLabels);
	}

	/// <summary>
	/// For each label that the shifted one overlaps and that was not itself recorded in
	/// movedLabels, tries to back the move off one pixel per axis per step, keeping the first
	/// candidate that clears that label. Offsets are relative to the shifted rectangle. Example:
	/// shiftX 3 and shiftY 2 try offsets (-1, -1) and (-2, -2); if neither clears, the whole shift
	/// of (-3, -2) is undone.
	/// </summary>
	private static void PullBackLabel(DataLabel label, double shiftX, double shiftY, DataPointCollection points, Dictionary<DataLabel, double> movedLabels)
	{
		RectangleF candidate = label.rectangleF_0;
		for (int i = 0; i < points.Count; i++)
		{
			DataLabel other = points.method_1(i).method_7();
			if (RectangleF.Intersect(label.rectangleF_0, other.rectangleF_0).IsEmpty || movedLabels.ContainsKey(other))
			{
				continue;
			}
			double stepY = Math.Abs(shiftY) - 1.0;
			double stepX = Math.Abs(shiftX) - 1.0;
			while (stepX > 0.0 || stepY > 0.0)
			{
				double offsetX = ((shiftX > 0.0) ? (stepX - shiftX) : (0.0 - (stepX + shiftX)));
				double offsetY = ((shiftY > 0.0) ? (stepY - shiftY) : (0.0 - (stepY + shiftY)));
				candidate = new RectangleF((float)((double)label.rectangleF_0.X + offsetX), (float)((double)label.rectangleF_0.Y + offsetY), label.rectangleF_0.Width, label.rectangleF_0.Height);
				if (RectangleF.Intersect(candidate, other.rectangleF_0).IsEmpty)
				{
					label.rectangleF_0 = candidate;
					label.rectangleF_1 = candidate;
					break;
				}
				stepY -= 1.0;
				stepX -= 1.0;
				if (stepY < 0.0)
				{
					stepY = 0.0;
				}
				if (stepX < 0.0)
				{
					stepX = 0.0;
				}
			}
			// If no candidate was kept, the label still differs from the last candidate tried, and
			// the full shift is reversed.
			if (label.rectangleF_0 != candidate)
			{
				candidate = new RectangleF((float)((double)label.rectangleF_0.X - shiftX), (float)((double)label.rectangleF_0.Y - shiftY), label.rectangleF_0.Width, label.rectangleF_0.Height);
				label.rectangleF_0 = candidate;
				label.rectangleF_1 = candidate;
			}
		}
	}

	/// <summary>
	/// Turns an anchor just outside the rim into a label's top-left corner in y-up coordinates, so
	/// that the label lies outside the pie at the given counterclockwise mid-angle in degrees.
	/// Examples: at angle 0, y gains half a height, so the label sits right of the anchor,
	/// vertically centred. At -180 it moves a width left and half a height up. At 90 it moves half
	/// a width left and a full height up.
	/// </summary>
	private static void AlignOutsideLabel(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle <= -67.5 && angle >= -112.5)
		{
			x -= (-67.5 - angle) * (double)size.Width / 45.0;
		}
		else if (angle <= -112.5 && angle >= -247.5)
		{
			x -= (double)size.Width;
		}
		else if (angle <= -247.5 && angle >= -292.5)
		{
			x -= (angle - -292.5) * (double)size.Width / 45.0;
		}
		else if (angle >= 67.5 && angle <= 90.0)
		{
			x -= (angle - 67.5) * (double)size.Width / 45.0;
		}
		if (angle <= -135.0 && angle >= -225.0)
		{
			y += (-135.0 - angle) * (double)size.Height / 90.0;
		}
		else if ((angle <= -225.0 && angle >= -315.0) || (angle <= 90.0 && angle >= 45.0))
		{
			y += (double)size.Height;
		}
		else if (angle < -315.0 && angle >= -360.0)
		{
			y += (angle - -405.0) * (double)size.Height / 90.0;
		}
		else if (angle <= 45.0 && angle >= -45.0)
		{
			y += (angle - -45.0) * (double)size.Height / 90.0;
		}
	}

	/// <summary>
	/// Mirror of AlignOutsideLabel for an anchor just inside the rim, so that the label lies within
	/// the slice. Examples: at angle 0 it moves a full width left and half a height up; at 90 it is
	/// centred horizontally with its top at the anchor; at -90 it is centred with its bottom at the
	/// anchor.
	/// </summary>
	private static void AlignInsideLabel(ref double x, ref double y, double angle, SizeF size)
	{
		if (angle >= -112.5 && angle <= -67.5)
		{
			x -= (angle - -112.5) * (double)size.Width / 45.0;
		}
		else if (angle >= -292.5 && angle <= -247.5)
		{
			x -= (-247.5 - angle) * (double)size.Width / 45.0;
		}
		else if (angle > 67.5 && angle <= 90.0)
		{
			x -= (112.5 - angle) * (double)size.Width / 45.0;
		}
		else if ((angle >= -67.5 && angle <= 67.5) || angle <= -292.5)
		{
			x -= (double)size.Width;
		}
		if (angle <= 22.5 && angle >= -22.5)
		{
			y += (22.5 - angle) * (double)size.Height / 45.0;
		}
		else if (angle <= -337.5)
		{
			y += (-337.5 - angle) * (double)size.Height / 45.0;
		}
		else if (angle >= -202.5 && angle <= -157.5)
		{
			y += (angle - -202.5) * (double)size.Height / 45.0;
		}
		else if (angle >= -157.5 && angle <= -22.5)
		{
			y += (double)size.Height;
		}
	}

	/// <summary>
	/// Checks a label rectangle against its slice. The chart area, centred on the origin, is XORed
	/// with the slice's wedge, moved by explodeOffset along its mid-angle, leaving the parts where
	/// the two do not overlap. That region is intersected with the label, flipped from y-up to
	/// screen orientation, and the buffer's imethod_5 gives the answer. When method_3()'s
	/// __ne1c05a9c3998fd09030bbc05() is 0 or __n461421593bcd574b5c5f1cc4() is empty, the label
	/// first shrinks by LabelFormatter.int_0 on each side.
	/// </summary>
	private static bool FitsInSlice(IGraphicsCanvas canvas, float pieStart, float ccwAngle, float sweep, float radius, float explodeOffset, RectangleF labelRect, DataLabel label)
	{
		ChartArea chart = label.method_0().method_0();
		GraphicsPath chartPath = new GraphicsPath();
		RectangleF rectangle = new RectangleF(-chart.__n978b63399f0c1b0421ab4d4b() / 2, -chart.__nde1d977e385a8f47558e30b5() / 2, chart.__n978b63399f0c1b0421ab4d4b(), chart.__nde1d977e385a8f47558e30b5());
		chartPath.AddRectangle(rectangle);
		GraphicsPath slicePath = new GraphicsPath();
		double midRadians = (ccwAngle - sweep / 2f) * Math.PI / 180.0 % (Math.PI * 2.0);
		double shiftX = (double)explodeOffset * Math.Cos(midRadians);
		double shiftY = (double)explodeOffset * Math.Sin(midRadians);
		// Pie rectangle in y-up terms: its top is shiftY + radius, which is negated when the path
		// is built.
		RectangleF pieRect = new RectangleF((float)shiftX - radius, (float)shiftY + radius, 2f * radius, 2f * radius);
		slicePath.AddPie(pieRect.X, 0f - pieRect.Y, pieRect.Width, pieRect.Height, pieStart, sweep);
		Region region = new Region(chartPath);
		region.Xor(slicePath);
		if (label.method_0().method_3().__ne1c05a9c3998fd09030bbc05() == 0 || label.method_0().method_3().__n461421593bcd574b5c5f1cc4().IsEmpty)
		{
			labelRect.Inflate(-LabelFormatter.int_0, -LabelFormatter.int_0);
		}
		region.Intersect(new RectangleF(labelRect.X, 0f - labelRect.Y, labelRect.Width, labelRect.Height));
		if (canvas.GetBuffer().imethod_5(region))
		{
			region.Dispose();
			region = null;
			return true;
		}
		region.Dispose();
		region = null;
		return false;
	}

	/// <summary>
	/// Scans along the slice's arc in half-degree steps for a span of angles where
	/// GetLabelRectAtAngle yields a rectangle that FitsInSlice accepts, and returns the top-left
	/// corner at an angle within that span. The quadrant of the mid-angle decides which end is
	/// scanned first. PointF.Empty means nothing fit, and callers treat it as failure.
	/// </summary>
	private static PointF FindFittingPosition(IGraphicsCanvas canvas, float pieStart, float ccwAngle, float sweep, float radius, float explodeOffset, SizeF size, DataLabel label)
	{
		float midAngle = ccwAngle - sweep / 2f;
		float travelled = 0f;
		float fitSpan = 0f;
		float step = -0.5f;
		bool found = false;
		// Mid-angles between -90 and 0, or between -270 and -180, are scanned first toward the
		// slice's end (decreasing angles) and then toward its start; here, non-fitting probes
		// before the first fit are passed over.
		if ((midAngle > -90f && midAngle < 0f) || (midAngle >= -270f && midAngle < -180f))
		{
			found = false;
			float probe = midAngle;
			while (probe > ccwAngle - sweep)
			{
				probe += step;
				RectangleF candidate = GetLabelRectAtAngle(radius, probe, size, ccwAngle, sweep, explodeOffset);
				travelled += step;
				if (FitsInSlice(canvas, pieStart, ccwAngle, sweep, radius, explodeOffset, candidate, label))
				{
					fitSpan += step;
					if (!found)
					{
						found = true;
					}
				}
				else if (found)
				{
					// Returns at the end of the fitting run, backed off by half its length: fits
					// from -1.0 through -3.0 with the first failure at -3.5 give midAngle - 3.5 +
					// 1.25, that is, midAngle - 2.25.
					return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
				}
			}
			if (found)
			{
				return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
			}
			found = false;
			probe = midAngle;
			travelled = 0f;
			fitSpan = 0f;
			while (probe < ccwAngle)
			{
				probe -= step;
				RectangleF candidate = GetLabelRectAtAngle(radius, probe, size, ccwAngle, sweep, explodeOffset);
				travelled -= step;
				if (FitsInSlice(canvas, pieStart, ccwAngle, sweep, radius, explodeOffset, candidate, label))
				{
					fitSpan -= step;
					if (!found)
					{
						found = true;
					}
				}
				else if (found)
				{
					return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
				}
			}
			if (found)
			{
				return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
			}
		}
		else
		{
			// Other quadrants are scanned toward the start first, then toward the end, and each
			// scan gives up at the first failure that comes before any fit.
			found = false;
			float probe = midAngle;
			while (probe < ccwAngle)
			{
				probe -= step;
				RectangleF candidate = GetLabelRectAtAngle(radius, probe, size, ccwAngle, sweep, explodeOffset);
				travelled -= step;
				if (FitsInSlice(canvas, pieStart, ccwAngle, sweep, radius, explodeOffset, candidate, label))
				{
					fitSpan -= step;
					if (!found)
					{
						found = true;
					}
					continue;
				}
				if (found)
				{
					return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
				}
				break;
			}
			if (found)
			{
				return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
			}
			found = false;
			probe = midAngle;
			travelled = 0f;
			fitSpan = 0f;
			while (probe > ccwAngle - sweep)
			{
				probe += step;
				RectangleF candidate = GetLabelRectAtAngle(radius, probe, size, ccwAngle, sweep, explodeOffset);
				travelled += step;
				if (FitsInSlice(canvas, pieStart, ccwAngle, sweep, radius, explodeOffset, candidate, label))
				{
					fitSpan += step;
					if (!found)
					{
						found = true;
					}
					continue;
				}
				if (found)
				{
					return GetLabelRectAtAngle(radius, midAngle + travelled - fitSpan / 2f, size, ccwAngle, sweep, explodeOffset).Location;
				}
				break;
			}
		}
		return PointF.Empty;
	}

	/// <summary>
	/// Rectangle for a label whose anchor sits at 97 percent of the radius at the given
	/// counterclockwise angle, relative to the pie centre with y up. On the right half the label
	/// extends left of the anchor, and in the lower half it extends up; the whole rectangle is then
	/// moved by the slice's explosion offset. Example: radius 100 at angle 0 puts the anchor at
	/// (97, 0) and the left edge at 97 minus the width.
	/// </summary>
	private static RectangleF GetLabelRectAtAngle(double radius, double angle, SizeF size, float ccwAngle, float sweep, float explodeOffset)
	{
		angle %= 360.0;
		double radians = angle * Math.PI / 180.0;
		radius -= radius * 0.03;
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		if ((angle < 90.0 && angle > -90.0) || angle < -270.0)
		{
			x -= (double)size.Width;
		}
		if (angle > -180.0 && angle < 0.0)
		{
			y += (double)size.Height;
		}
		radians = (ccwAngle - sweep / 2f) * Math.PI / 180.0 % (Math.PI * 2.0);
		double shiftX = (double)explodeOffset * Math.Cos(radians);
		double shiftY = (double)explodeOffset * Math.Sin(radians);
		x += shiftX;
		y += shiftY;
		return new RectangleF((float)x, (float)y, size.Width, size.Height);
	}

	/// <summary>
	/// Does nothing unless __nfe9a9ac9d27ee99fcbe20de0() is true. Otherwise it marks every const_9
	/// label with bool_8. A label without a pointF_1 gets pointF_2 at the middle of its left edge,
	/// or its right edge when method_8() is true, and pointF_1 one leader length further out.
	/// Existing pointF_1 values are kept.
	/// </summary>
	private static void InitLeaderPoints(ChartSeries series, double radius)
	{
		DataPointCollection points = series.method_11();
		double length = radius * (double)LeaderLengthRatio;
		if (!series.__nfe9a9ac9d27ee99fcbe20de0())
		{
			return;
		}
		for (int i = 0; i < points.Count; i++)
		{
			if (points.imethod_0(i).imethod_15().imethod_13() != LabelAlignment.const_9)
			{
				continue;
			}
			DataLabel label = points.method_1(i).method_7();
			label.bool_8 = true;
			if (!label.pointF_1.IsEmpty)
			{
				continue;
			}
			if (!label.method_8())
			{
				label.pointF_2 = new PointF(label.rectangleF_0.X, label.rectangleF_0.Y + label.rectangleF_0.Height / 2f);
				label.pointF_1 = new PointF(label.rectangleF_0.X - (float)length, label.pointF_2.Y);
			}
			else
			{
				label.pointF_2 = new PointF(label.rectangleF_0.Right, label.rectangleF_0.Top + label.rectangleF_0.Height / 2f);
				label.pointF_1 = new PointF(label.rectangleF_0.Right + (float)length, label.pointF_2.Y);
			}
		}
	}

	/// <summary>
	/// Moves each grouped label that has no leader point yet away from its anchor pointF_0. It goes
	/// right by the leader length plus spread × |cos(mid)|, or left by the same plus its own width
	/// when method_8() is true, and down or up by spread × |sin(mid)| as method_9() says, centred
	/// vertically. Radius 100 gives a length and spread of 5, so a label at mid-angle 0 starts 10
	/// pixels right of its anchor. Labels given leader points here stay put in later rounds unless
	/// StackLabelGroups clears those points.
	/// </summary>
	private static void MoveOverlappingLabels(ChartSeries series, double radius, ArrayList groups)
	{
		double length = radius * (double)LeaderLengthRatio;
		double spread = length;
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList group = (ArrayList)groups[i];
			for (int j = 0; j < group.Count; j++)
			{
				DataLabel label = series.method_11().method_1((int)group[j]).method_7();
				label.bool_8 = true;
				if (!label.pointF_1.IsEmpty)
				{
					continue;
				}
				if (!label.method_8())
				{
					label.rectangleF_0.X = (float)((double)label.pointF_0.X + length + spread * Math.Abs(Math.Cos(label.double_0)));
				}
				else
				{
					label.rectangleF_0.X = (float)((double)label.pointF_0.X - (double)label.rectangleF_0.Width - length - spread * Math.Abs(Math.Cos(label.double_0)));
				}
				if (label.method_9())
				{
					label.rectangleF_0.Y = (float)((double)label.pointF_0.Y + spread * Math.Abs(Math.Sin(label.double_0)) - (double)(label.rectangleF_0.Height / 2f));
				}
				else
				{
					label.rectangleF_0.Y = (float)((double)label.pointF_0.Y - spread * Math.Abs(Math.Sin(label.double_0)) - (double)(label.rectangleF_0.Height / 2f));
				}
				if (!label.method_8())
				{
					label.pointF_2 = new PointF(label.rectangleF_0.X, label.rectangleF_0.Y + label.rectangleF_0.Height / 2f);
					label.pointF_1 = new PointF(label.rectangleF_0.X - (float)length, label.pointF_2.Y);
				}
				else
				{
					label.pointF_2 = new PointF(label.rectangleF_0.Right, label.rectangleF_0.Top + label.rectangleF_0.Height / 2f);
					label.pointF_1 = new PointF(label.rectangleF_0.Right + (float)length, label.pointF_2.Y);
				}
			}
		}
	}

	/// <summary>
	/// Recomputes the leader points from the current rectangles for every grouped label whose index
	/// is not in reset.
	/// </summary>
	private static void UpdateLeaderPoints(ChartSeries series, double radius, ArrayList groups, ArrayList reset)
	{
		double length = radius * (double)LeaderLengthRatio;
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList group = (ArrayList)groups[i];
			for (int j = 0; j < group.Count; j++)
			{
				int k;
				// Linear search: k reaching reset.Count means the index was not reset.
				for (k = 0; k < reset.Count && (int)group[j] != (int)reset[k]; k++)
				{
				}
				if (k != reset.Count)
				{
					continue;
				}
				DataLabel label = series.method_11().method_1((int)group[j]).method_7();
				if (!label.method_8())
				{
					label.pointF_2 = new PointF(label.rectangleF_0.X, label.rectangleF_0.Y + label.rectangleF_0.Height / 2f);
					label.pointF_1 = new PointF(label.rectangleF_0.X - (float)length, label.pointF_2.Y);
				}
				else
				{
					label.pointF_2 = new PointF(label.rectangleF_0.Right, label.rectangleF_0.Top + label.rectangleF_0.Height / 2f);
					label.pointF_1 = new PointF(label.rectangleF_0.Right + (float)length, label.pointF_2.Y);
				}
			}
		}
	}

	/// <summary>
	/// Stacks each group, then puts every reset label back at rectangleF_1 and clears its leader
	/// points, so it is treated as unmoved.
	/// </summary>
	private static void StackLabelGroups(ChartSeries series, ArrayList groups, Rectangle bounds, Rectangle plotBounds, ArrayList reset)
	{
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList group = (ArrayList)groups[i];
			StackLabelGroup(series, group, bounds, plotBounds, reset);
		}
		for (int j = 0; j < reset.Count; j++)
		{
			DataLabel label = series.method_11().method_1((int)reset[j]).method_7();
			label.rectangleF_0 = label.rectangleF_1;
			label.pointF_2 = PointF.Empty;
			label.pointF_1 = PointF.Empty;
		}
	}

	/// <summary>
	/// Recursive: takes the first remaining index, pulls every remaining index in the same
	/// method_10() quadrant into one set, sorts it by mid-angle and stacks it, then recurses on
	/// what remains. The first label is pushed off the neighbouring point's label if they overlap,
	/// by half each when the neighbour has bool_8 set and fully otherwise; each following label
	/// goes LabelGap beyond the previous one. Quadrants 1 and 4 stack upward, 2 and 3 downward; if
	/// the last label crosses the top or the chart's bottom, the whole set goes into reset.
	/// </summary>
	private static void StackLabelGroup(ChartSeries series, ArrayList remaining, Rectangle bounds, Rectangle plotBounds, ArrayList reset)
	{
		ChartArea chart = series.method_2();
		if (remaining.Count < 1)
		{
			return;
		}
		float gap = LabelGap;
		DataPointCollection points = series.method_11();
		int index = (int)remaining[0];
		DataLabel firstLabel = points.method_1(index).method_7();
		remaining.RemoveAt(0);
		ArrayList quadrantGroup = new ArrayList();
		quadrantGroup.Add(index);
		CollectSameQuadrant(series, quadrantGroup, remaining, firstLabel);
		int quadrant = firstLabel.method_10();
		switch (quadrant)
		{
		case 1:
		{
			// Both branches sort in ascending order.
			if (series.method_11().method_1((int)quadrantGroup[0]).method_7().double_0 >= 0.0)
			{
				SortByAngle(series, quadrantGroup, 0, quadrantGroup.Count - 1, ascending: true);
			}
			else
			{
				SortByAngle(series, quadrantGroup, 0, quadrantGroup.Count - 1, ascending: true);
			}
			DataLabel current = series.method_11().method_1((int)quadrantGroup[0]).method_7();
			DataLabel neighbor;
			// The neighbour is the next point's label, wrapping from the last point to the first.
			if ((int)quadrantGroup[0] == points.Count - 1)
			{
				neighbor = points.method_1(0).method_7();
			}
			else
			{
				neighbor = points.method_1((int)quadrantGroup[0] + 1).method_7();
			}
			if (RectanglesOverlap(current.rectangleF_0, neighbor.rectangleF_0, gap))
			{
				float distance = Math.Abs(neighbor.rectangleF_0.Y - current.rectangleF_0.Bottom);
				float half = (distance + gap) / 2f;
				if (neighbor.bool_8)
				{
					current.rectangleF_0.Y -= half;
					neighbor.rectangleF_0.Y += half;
				}
				else
				{
					current.rectangleF_0.Y -= distance + gap;
				}
			}
			for (int i = 1; i < quadrantGroup.Count; i++)
			{
				DataLabel next = series.method_11().method_1((int)quadrantGroup[i]).method_7();
				// Upward stacking: a current Y of 100 and a next bottom of 110 give a distance of
				// 10, so next moves up by 10.6, leaving a 0.6 gap.
				float distance = Math.Abs(current.rectangleF_0.Y - next.rectangleF_0.Bottom);
				next.rectangleF_0.Y -= distance + gap;
				current = next;
			}
			if (series.method_11().method_1((int)quadrantGroup[quadrantGroup.Count - 1]).method_7().rectangleF_0.Y < 0f)
			{
				for (int j = 0; j < quadrantGroup.Count; j++)
				{
					reset.Add((int)quadrantGroup[j]);
				}
			}
			break;
		}
		case 2:
		{
			SortByAngle(series, quadrantGroup, 0, quadrantGroup.Count - 1, ascending: false);
			DataLabel current = series.method_11().method_1((int)quadrantGroup[0]).method_7();
			DataLabel neighbor;
			// Here the neighbour is the previous point's label, wrapping from the first point to
			// the last.
			if ((int)quadrantGroup[0] == 0)
			{
				neighbor = points.method_1(points.Count - 1).method_7();
			}
			else
			{
				neighbor = points.method_1((int)quadrantGroup[0] - 1).method_7();
			}
			if (RectanglesOverlap(current.rectangleF_0, neighbor.rectangleF_0, gap))
			{
				float distance = Math.Abs(neighbor.rectangleF_0.Bottom - current.rectangleF_0.Y);
				float half = (distance + gap) / 2f;
				if (neighbor.bool_8)
				{
					current.rectangleF_0.Y += half;
					neighbor.rectangleF_0.Y -= half;
				}
				else
				{
					current.rectangleF_0.Y += distance + gap;
				}
			}
			for (int k = 1; k < quadrantGroup.Count; k++)
			{
				DataLabel next = series.method_11().method_1((int)quadrantGroup[k]).method_7();
				float distance = Math.Abs(current.rectangleF_0.Bottom - next.rectangleF_0.Y);
				next.rectangleF_0.Y += distance + gap;
				current = next;
			}
			// A set pushed below the chart's height value is reset.
			if (series.method_11().method_1((int)quadrantGroup[quadrantGroup.Count - 1]).method_7().rectangleF_0.Y > (float)chart.__nde1d977e385a8f47558e30b5())
			{
				for (int l = 0; l < quadrantGroup.Count; l++)
				{
					reset.Add((int)quadrantGroup[l]);
				}
			}
			break;
		}
		case 3:
		{
			SortByAngle(series, quadrantGroup, 0, quadrantGroup.Count - 1, ascending: true);
			DataLabel current = series.method_11().method_1((int)quadrantGroup[0]).method_7();
			DataLabel neighbor;
			if ((int)quadrantGroup[0] == points.Count - 1)
			{
				neighbor = points.method_1(0).method_7();
			}
			else
			{
				neighbor = points.method_1((int)quadrantGroup[0] + 1).method_7();
			}
			if (RectanglesOverlap(current.rectangleF_0, neighbor.rectangleF_0, gap))
			{
				float distance = Math.Abs(neighbor.rectangleF_0.Bottom - current.rectangleF_0.Y);
				float half = (distance + gap) / 2f;
				if (neighbor.bool_8)
				{
					current.rectangleF_0.Y += half;
					neighbor.rectangleF_0.Y -= half;
				}
				else
				{
					current.rectangleF_0.Y += distance + gap;
				}
			}
			for (int m = 1; m < quadrantGroup.Count; m++)
			{
				DataLabel next = series.method_11().method_1((int)quadrantGroup[m]).method_7();
				float distance = Math.Abs(current.rectangleF_0.Bottom - next.rectangleF_0.Y);
				next.rectangleF_0.Y += distance + gap;
				current = next;
			}
			if (series.method_11().method_1((int)quadrantGroup[quadrantGroup.Count - 1]).method_7().rectangleF_0.Y > (float)chart.__nde1d977e385a8f47558e30b5())
			{
				for (int n = 0; n < quadrantGroup.Count; n++)
				{
					reset.Add((int)quadrantGroup[n]);
				}
			}
			break;
		}
		case 4:
		{
			SortByAngle(series, quadrantGroup, 0, quadrantGroup.Count - 1, ascending: false);
			DataLabel current = series.method_11().method_1((int)quadrantGroup[0]).method_7();
			DataLabel neighbor;
			if ((int)quadrantGroup[0] == 0)
			{
				neighbor = points.method_1(points.Count - 1).method_7();
			}
			else
			{
				neighbor = points.method_1((int)quadrantGroup[0] - 1).method_7();
			}
			if (RectanglesOverlap(current.rectangleF_0, neighbor.rectangleF_0, gap))
			{
				float distance = Math.Abs(neighbor.rectangleF_0.Y - current.rectangleF_0.Bottom);
				float half = (distance + gap) / 2f;
				if (neighbor.bool_8)
				{
					current.rectangleF_0.Y -= half;
					neighbor.rectangleF_0.Y += half;
				}
				else
				{
					current.rectangleF_0.Y -= distance + gap;
				}
			}
			for (int p = 1; p < quadrantGroup.Count; p++)
			{
				DataLabel next = series.method_11().method_1((int)quadrantGroup[p]).method_7();
				float distance = Math.Abs(current.rectangleF_0.Y - next.rectangleF_0.Bottom);
				next.rectangleF_0.Y -= distance + gap;
				current = next;
			}
			if (series.method_11().method_1((int)quadrantGroup[quadrantGroup.Count - 1]).method_7().rectangleF_0.Y < 0f)
			{
				for (int q = 0; q < quadrantGroup.Count; q++)
				{
					reset.Add((int)quadrantGroup[q]);
				}
			}
			break;
		}
		}
		StackLabelGroup(series, remaining, bounds, plotBounds, reset);
	}

	/// <summary>
	/// Moves every remaining index whose label has the same method_10() value into group. i steps
	/// back after each removal, so the item that slides into its place is not skipped.
	/// </summary>
	private static ArrayList CollectSameQuadrant(ChartSeries series, ArrayList group, ArrayList remaining, DataLabel label)
	{
		for (int i = 0; i < remaining.Count; i++)
		{
			if (series.method_11().method_1((int)remaining[i]).method_7().method_10() == label.method_10())
			{
				group.Add(remaining[i]);
				remaining.RemoveAt(i);
				i--;
			}
		}
		return group;
	}

	/// <summary>
	/// Recursive partition on double_0 with first as the pivot. Each later item that belongs before
	/// the pivot (smaller when ascending, larger otherwise) is inserted at first and its old slot
	/// removed, which pushes the pivot one place right. Ascending [0.5, 0.2, 0.9, 0.1] becomes
	/// [0.1, 0.2, 0.5, 0.9] with moved 2, and the two recursive calls handle the ranges given.
	/// Ranges outside the list, or of fewer than two items, return at once.
	/// </summary>
	private static void SortByAngle(ChartSeries series, ArrayList indices, int first, int last, bool ascending)
	{
		if (last >= indices.Count || first >= indices.Count || last <= first)
		{
			return;
		}
		DataLabel pivot = series.method_11().method_1((int)indices[first]).method_7();
		int moved = 0;
		for (int i = first + 1; i <= last; i++)
		{
			DataLabel label = series.method_11().method_1((int)indices[i]).method_7();
			if (ascending)
			{
				if (label.double_0 < pivot.double_0)
				{
					indices.Insert(first, indices[i]);
					indices.RemoveAt(i + 1);
					moved++;
				}
			}
			else if (label.double_0 > pivot.double_0)
			{
				indices.Insert(first, indices[i]);
				indices.RemoveAt(i + 1);
				moved++;
			}
		}
		SortByAngle(series, indices, first, last + moved - 1, ascending);
		SortByAngle(series, indices, first + moved + 1, last, ascending);
	}

	/// <summary>
	/// Both rectangles grow by half the gap on every side, so edges up to gap apart count as
	/// overlapping: with gap 0.6, (0, 0, 10, 10) and (10.5, 0, 10, 10) become -0.3 to 10.3 and 10.2
	/// to 20.8, which overlap. The test asks whether one vertical and one horizontal edge of the
	/// second fall within the first, then repeats with the roles swapped. A first rectangle with
	/// zero width or height gives false.
	/// </summary>
	private static bool RectanglesOverlap(RectangleF first, RectangleF second, float gap)
	{
		first = new RectangleF(first.X, first.Y, first.Width, first.Height);
		second = new RectangleF(second.X, second.Y, second.Width, second.Height);
		if (first.Width != 0f && first.Height != 0f && first.Width != 0f && first.Height != 0f)
		{
			first.Inflate(gap / 2f, gap / 2f);
			second.Inflate(gap / 2f, gap / 2f);
			if (((second.Left >= first.Left && second.Left <= first.Right) || (second.Right >= first.Left && second.Right <= first.Right)) && ((second.Bottom >= first.Top && second.Bottom <= first.Bottom) || (second.Top >= first.Top && second.Top <= first.Bottom)))
			{
				return true;
			}
			RectangleF swap = first;
			first = second;
			second = swap;
			if (((second.Left >= first.Left && second.Left <= first.Right) || (second.Right >= first.Left && second.Right <= first.Right)) && ((second.Bottom >= first.Top && second.Bottom <= first.Bottom) || (second.Top >= first.Top && second.Top <= first.Bottom)))
			{
				return true;
			}
		}
		return false;
	}

	private static ArrayList FindOverlappingGroups(ChartSeries series, Rectangle bounds)
	{
		return FindOverlappingGroupsF(series, DrawingUtilities.ToRectangleF(bounds));
	}

	/// <summary>
	/// For each label aligned const_0, collects its own index plus those of the other const_0
	/// labels it overlaps within LabelGap into a sorted list, kept only if the label overlaps at
	/// least one label of any alignment. Lists contained in another are then dropped: if labels 1
	/// and 2 overlap, and 2 and 3 overlap, the lists [1, 2], [1, 2, 3] and [2, 3] reduce to [1, 2,
	/// 3]. Of two equal lists, the earlier one is dropped.
	/// </summary>
	private static ArrayList FindOverlappingGroupsF(ChartSeries series, RectangleF bounds)
	{
		float gap = LabelGap;
		DataPointCollection points = series.method_11();
		ArrayList groups = new ArrayList();
		for (int i = 0; i < points.Count; i++)
		{
			if (points.imethod_0(i).imethod_15().imethod_13() != LabelAlignment.const_0)
			{
				continue;
			}
			ArrayList group = new ArrayList();
			bool overlaps = false;
			for (int j = 0; j < points.Count; j++)
			{
				if (i != j && RectanglesOverlap(points.method_1(i).method_7().rectangleF_0, points.method_1(j).method_7().rectangleF_0, gap))
				{
					overlaps = true;
					if (points.imethod_0(j).imethod_15().imethod_13() == LabelAlignment.const_0)
					{
						group.Add(j);
					}
				}
			}
			if (overlaps)
			{
				group.Add(i);
				group.Sort();
				groups.Add(group);
			}
		}
		for (int k = 0; k < groups.Count; k++)
		{
			ArrayList group = (ArrayList)groups[k];
			for (int l = k + 1; l < groups.Count; l++)
			{
				ArrayList other = (ArrayList)groups[l];
				// The smaller or equal list is checked for containment in the other. Removing at k
				// steps k back, so the list that moves into that slot is compared with all later
				// ones.
				if (group.Count <= other.Count)
				{
					if (IsSubset(group, other))
					{
						groups.RemoveAt(k);
						k--;
						break;
					}
				}
				else if (IsSubset(other, group))
				{
					groups.RemoveAt(l);
					l--;
				}
			}
		}
		return groups;
	}

	/// <summary>
	/// Contains compares boxed ints by value, so indices match across separate lists.
	/// </summary>
	private static bool IsSubset(ArrayList subset, ArrayList set)
	{
		for (int i = 0; i < subset.Count; i++)
		{
			if (!set.Contains(subset[i]))
			{
				return false;
			}
		}
		return true;
	}

	private static void GrowInset(Rectangle bounds, RectangleF labelRect, ref float inset)
	{
		GrowInsetF(DrawingUtilities.ToRectangleF(bounds), labelRect, ref inset);
	}

	/// <summary>
	/// Raises inset to the largest distance the label extends past any side of bounds: bounds from
	/// 0 to 200 and a label starting at -12 give 12. An inset that is already larger is kept.
	/// </summary>
	private static void GrowInsetF(RectangleF bounds, RectangleF labelRect, ref float inset)
	{
		if (labelRect.Left < bounds.Left)
		{
			float overflow = bounds.Left - labelRect.Left;
			if (overflow > inset)
			{
				inset = overflow;
			}
		}
		if (labelRect.Top < bounds.Top)
		{
			float overflow = bounds.Top - labelRect.Top;
			if (overflow > inset)
			{
				inset = overflow;
			}
		}
		if (labelRect.Right > bounds.Right)
		{
			float overflow = labelRect.Right - bounds.Right;
			if (overflow > inset)
			{
				inset = overflow;
			}
		}
		if (labelRect.Bottom > bounds.Bottom)
		{
			float overflow = labelRect.Bottom - bounds.Bottom;
			if (overflow > inset)
			{
				inset = overflow;
			}
		}
	}

	/// <summary>
	/// Degrees for a value's share of the total, by magnitude: 3 of 12 gives 90. A zero total gives
	/// 0 instead of dividing.
	/// </summary>
	private static double ToSweepAngle(double value, double total)
	{
		if (total == 0.0)
		{
			return 0.0;
		}
		return Math.Abs(value) / total * 360.0;
	}

	/// <summary>
	/// Converts the integer bounds to floats and passes them to GetPieOutline.
	/// </summary>
	internal static RectangleF GetPieBounds(Rectangle bounds, double startAngle, double sweepAngle)
	{
		return GetPieOutline(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), startAngle, sweepAngle);
	}

	/// <summary>
	/// Returns the rectangle that FontFamilyResolver.smethod_1 gives for the wedge path after it is
	/// widened with a one-pixel pen.
	/// </summary>
	internal static RectangleF GetPieOutline(RectangleF bounds, double startAngle, double sweepAngle)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
		graphicsPath.Widen(new Pen(Color.Black, 1f));
		return FontFamilyResolver.smethod_1(graphicsPath);
	}

	/// <summary>
	/// Corrects rounded percentages toward a sum of 100 percent, only when called for the last row.
	/// Column 1's text, minus its last character, is summed as a fraction. While the sum is over 1,
	/// the row with the smallest positive column-2 value has column 0 lowered by step; while it is
	/// under 1, the row with the largest negative value is raised. Each corrected row's column 2
	/// becomes 0, so each row is corrected at most once, and the loop stops when no candidate is
	/// left.
	/// </summary>
	internal static string[,] AdjustPercentages(int index, string[,] percents, int decimals)
	{
		if (index + 1 == percents.GetLength(0))
		{
			double sum = 0.0;
			double step = 0.0;
			// step is 5 × 10^(-decimals - 2) when decimals is 1 and 5 × 10^(-decimals - 1) when
			// decimals is above 2, so decimals 1 gives 0.005; for 0 and 2 it stays 0.
			if (decimals == 1)
			{
				step = 5.0 * Math.Pow(10.0, -decimals - 2);
			}
			else if (decimals > 2)
			{
				step = 5.0 * Math.Pow(10.0, -decimals - 1);
			}
			for (int i = 0; i < percents.GetLength(0); i++)
			{
				sum += Convert.ToDouble(percents[i, 1].Substring(0, percents[i, 1].Length - 1)) / 100.0;
			}
			if (sum > 1.0)
			{
				while (sum > 1.0)
				{
					double smallest = double.MaxValue;
					int smallestIndex = 0;
					for (int j = 0; j < percents.GetLength(0); j++)
					{
						double remainder = Convert.ToDouble(percents[j, 2]);
						if (remainder > 0.0 && smallest > remainder)
						{
							smallest = remainder;
							smallestIndex = j;
						}
					}
					if (!(smallest < double.MaxValue))
					{
						break;
					}
					percents[smallestIndex, 0] = (Convert.ToDouble(percents[smallestIndex, 0]) - step).ToString();
					// The sum moves by twice the step, so a step of 0.005 changes it by 0.01.
					// Three rows shown as 33% sum to 0.99, so the row with the largest negative
					// remainder is raised.
					sum -= step * 10.0 / 5.0;
					percents[smallestIndex, 2] = "0";
				}
			}
			else if (sum < 1.0)
			{
				while (sum < 1.0)
				{
					double largest = double.MinValue;
					int largestIndex = 0;
					for (int k = 0; k < percents.GetLength(0); k++)
					{
						double remainder = Convert.ToDouble(percents[k, 2]);
						if (remainder < 0.0 && largest < remainder)
						{
							largest = remainder;
							largestIndex = k;
						}
					}
					if (!(largest > double.MinValue))
					{
						break;
					}
					percents[largestIndex, 0] = (Convert.ToDouble(percents[largestIndex, 0]) + step).ToString();
					sum += step * 10.0 / 5.0;
					percents[largestIndex, 2] = "0";
				}
			}
		}
		return percents;
	}

	/// <summary>
	/// Builds the same label text that DrawLabelText draws and measures it within maxWidth by
	/// maxHeight, then adds room for the legend key and LabelFormatter.int_0 of padding. When
	/// method_1 yields no point, series.method_0() supplies it; an index outside the category axis
	/// list gets the category text "Other", and for index -1 the value shown is otherValue.
	/// </summary>
	internal static SizeF MeasureLabelSize(IGraphicsCanvas canvas, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, double fraction, float maxWidth, float maxHeight, double otherValue)
	{
		ChartSeries series = seriesCollection.method_9(seriesIndex);
		ChartArea chart = series.method_2();
		DataPoint point = series.method_11().method_1(pointIndex);
		if (point == null)
		{
			point = series.method_0();
		}
		ChartAxis axis;
		ArrayList categories;
		if (series.method_22() == AccessLevel.Value0)
		{
			axis = chart.method_1();
			categories = chart.method_7().method_0();
		}
		else
		{
			axis = chart.method_2();
			categories = chart.method_7().method_2();
		}
		DataLabel label = point.method_7();
		string seriesName = series.__n0009b288f2f9d148c5230d5a();
		_ = label.__na91fb38ba5fbf775d2248c69();
		_ = label.__n7523bda60dfe976abfcfabd4();
		string categoryFormat = (label.__n7523bda60dfe976abfcfabd4() ? "" : label.__nd10bf05c0ccd864bb1e079cd());
		// The category format comes from the category entry at the point's index, and is empty
		// when the index is outside that list.
		categoryFormat = ((pointIndex < 0 || pointIndex >= categories.Count) ? "" : ((CategoryItem)categories[pointIndex]).imethod_4());
		bool categoryLinked = pointIndex >= 0 && pointIndex < categories.Count && ((CategoryItem)categories[pointIndex]).imethod_2();
		string categoryText = ((pointIndex < 0 || pointIndex >= axis.arrayList_1.Count) ? "Other" : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), axis.arrayList_1[pointIndex], categoryFormat, categoryLinked));
		// The point's own source format is used when __na91fb38ba5fbf775d2248c69() or
		// __n7523bda60dfe976abfcfabd4() is true; otherwise the label's format is used.
		bool useSourceFormat = label.__na91fb38ba5fbf775d2248c69();
		if (label.__n7523bda60dfe976abfcfabd4())
		{
			useSourceFormat = true;
		}
		string valueFormat = (label.__n7523bda60dfe976abfcfabd4() ? "" : label.__nd10bf05c0ccd864bb1e079cd());
		string valueText;
		if (useSourceFormat)
		{
			valueText = ((pointIndex != -1) ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), point.__na85700f27edee9e1be1fc1c1(), point.__n401920c8c822fae55bc260e2(), point.__n9e4d320ebf9272a22e175eda()) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), otherValue, valueFormat, label.__nc3a29c5a9d0d723c759d85a3()));
		}
		else
		{
			valueText = ((pointIndex != -1) ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), point.__na85700f27edee9e1be1fc1c1(), valueFormat, label.__nc3a29c5a9d0d723c759d85a3()) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), otherValue, valueFormat, label.__nc3a29c5a9d0d723c759d85a3()));
		}
		// Percentages use "0%" when __na91fb38ba5fbf775d2248c69() is true or the label format is
		// empty, and the label format otherwise.
		string percentText = (label.__na91fb38ba5fbf775d2248c69() ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, "0%", false) : ((label.__nd10bf05c0ccd864bb1e079cd() == "") ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, "0%", label.__nc3a29c5a9d0d723c759d85a3()) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, label.__nd10bf05c0ccd864bb1e079cd(), label.__nc3a29c5a9d0d723c759d85a3())));
		string separator = LabelFormatter.smethod_5(label, chart);
		Font font = label.method_0().__n97a2ccfeb16caa06dc319504();
		int rotation = label.__na5b471c18f03fc4333a82dab();
		TextAlignmentMode horizontalAlignment = label.__n7d76a9963e702c8617390c74();
		TextAlignmentMode verticalAlignment = label.__nfe203472e71c4440231b0bbf();
		SizeF keySize = new SizeF(label.method_5(), label.method_7());
		string text = "";
		// Text set through __nd4808523da12630d300b972a() replaces the composed parts. Otherwise
		// series name, category, value and percent are joined with the separator in that order,
		// each only if its flag is set.
		if (label.__nd4808523da12630d300b972a() == null)
		{
			if (label.__n2d30296b3c4906c8434e9783())
			{
				text += seriesName;
			}
			if (label.__n9c43cc4480a92cffdb8d30a6())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.__n810a10aea774d29792efdd0f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.__n7523bda60dfe976abfcfabd4())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}
		else
		{
			text = label.__nd4808523da12630d300b972a();
		}
		SizeF area = new SizeF(maxWidth, maxHeight);
		Size textSize = TextMeasurer.smethod_3(canvas, text, rotation, font, area, horizontalAlignment, verticalAlignment);
		// Empty text measures as 0 × 0, with no key or padding, so the label takes no room.
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}
		SizeF result;
		// Example: text of 40 × 12, a key 8 wide and an int_0 of 2 give 52 × 16; without the key
		// the size is 40 × 16.
		if (label.__neafc291f07273204ef8ba54b())
		{
			result = new SizeF((float)textSize.Width + keySize.Width, textSize.Height);
		}
		else
		{
			result = new SizeF(textSize.Width, textSize.Height);
		}
		if (label.__neafc291f07273204ef8ba54b())
		{
			result.Width += 2 * LabelFormatter.int_0;
		}
		result.Height += 2 * LabelFormatter.int_0;
		return result;
	}

	/// <summary>
	/// Composes a label's text as MeasureLabelSize does and draws it in labelRect: first the label
	/// frame, then an optional legend key, then the text through DrawRotatedText. Entries from the
	/// series' __n95fd180b2f5e64f94ba91cad() list are appended and grow the text box, and the text
	/// is drawn in red when its category or value fails LabelFormatter.smethod_8.
	/// </summary>
	internal static void DrawLabelText(IGraphicsCanvas canvas, ChartArea chart, int seriesIndex, int pointIndex, double fraction, RectangleF labelRect, double otherValue)
	{
		chart.method_35(ref labelRect);
		ChartSeries series = chart.method_7().method_9(seriesIndex);
		DataPoint point = series.method_11().method_1(pointIndex);
		if (point == null)
		{
			point = series.method_0();
		}
		ChartAxis axis;
		ArrayList categories;
		if (series.method_22() == AccessLevel.Value0)
		{
			axis = chart.method_1();
			categories = chart.method_7().method_0();
		}
		else
		{
			axis = chart.method_2();
			categories = chart.method_7().method_2();
		}
		DataLabel label = point.method_7();
		string seriesName = series.__n0009b288f2f9d148c5230d5a();
		_ = label.__na91fb38ba5fbf775d2248c69();
		_ = label.__n7523bda60dfe976abfcfabd4();
		string categoryFormat = (label.__n7523bda60dfe976abfcfabd4() ? "" : label.__nd10bf05c0ccd864bb1e079cd());
		bool categoryInvalid = false;
		categoryFormat = ((pointIndex < 0 || pointIndex >= categories.Count) ? "" : ((CategoryItem)categories[pointIndex]).imethod_4());
		bool categoryLinked = pointIndex >= 0 && pointIndex < categories.Count && ((CategoryItem)categories[pointIndex]).imethod_2();
		// The category text is formatted from axis.arrayList_1 at the point's index, or is "Other"
		// when the index falls outside it, which covers the aggregate slot's -1.
		string categoryText = ((pointIndex < 0 || pointIndex >= axis.arrayList_1.Count) ? "Other" : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), axis.arrayList_1[pointIndex], categoryFormat, categoryLinked));
		if (pointIndex >= 0 && pointIndex < axis.arrayList_1.Count)
		{
			categoryInvalid = LabelFormatter.smethod_8(axis.arrayList_1[pointIndex], categoryFormat);
		}
		bool useSourceFormat = label.__na91fb38ba5fbf775d2248c69();
		if (label.__n7523bda60dfe976abfcfabd4())
		{
			useSourceFormat = true;
		}
		string valueFormat = (label.__n7523bda60dfe976abfcfabd4() ? "" : label.__nd10bf05c0ccd864bb1e079cd());
		bool valueInvalid = false;
		string valueText;
		if (useSourceFormat)
		{
			valueText = ((pointIndex != -1) ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), point.__na85700f27edee9e1be1fc1c1(), point.__n401920c8c822fae55bc260e2(), point.__n9e4d320ebf9272a22e175eda()) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), otherValue, valueFormat, label.__nc3a29c5a9d0d723c759d85a3()));
			if (pointIndex != -1)
			{
				valueInvalid = LabelFormatter.smethod_8(point.__na85700f27edee9e1be1fc1c1(), point.__n401920c8c822fae55bc260e2());
			}
		}
		else
		{
			valueText = ((pointIndex != -1) ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), point.__na85700f27edee9e1be1fc1c1(), valueFormat, label.__nc3a29c5a9d0d723c759d85a3()) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), otherValue, valueFormat, label.__nc3a29c5a9d0d723c759d85a3()));
		}
		string percentText = ((!label.__na91fb38ba5fbf775d2248c69()) ? ((label.__nd10bf05c0ccd864bb1e079cd() == "") ? LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, "0%", label.__nc3a29c5a9d0d723c759d85a3()) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, label.__nd10bf05c0ccd864bb1e079cd(), label.__nc3a29c5a9d0d723c759d85a3())) : LabelFormatter.smethod_6(chart.__ne5a335c614c1c91ed88ba0e0(), fraction, "0%", false));
		string separator = LabelFormatter.smethod_5(label, chart);
		Font font = label.method_0().__n97a2ccfeb16caa06dc319504();
		Color textColor = label.method_0().__n7b0c988c1f0347b8acaddab4();
		int rotation = label.__na5b471c18f03fc4333a82dab();
		TextAlignmentMode horizontalAlignment = label.__n7d76a9963e702c8617390c74();
		TextAlignmentMode verticalAlignment = label.__nfe203472e71c4440231b0bbf();
		SizeF keySize = new SizeF(label.method_5(), label.method_7());
		// rectangle_0 and rectangle_1 are both set to the truncated label rectangle, and bool_1
		// and bool_2 are set only for the method_25 call, then restored right after it.
		bool savedFlag1 = label.method_0().bool_1;
		bool savedFlag2 = label.method_0().bool_2;
		label.method_0().rectangle_1 = new Rectangle((int)labelRect.X, (int)labelRect.Y, (int)labelRect.Width, (int)labelRect.Height);
		label.method_0().rectangle_0 = label.method_0().rectangle_1;
		label.method_0().bool_1 = true;
		label.method_0().bool_2 = true;
		label.method_0().method_25();
		label.method_0().bool_1 = savedFlag1;
		label.method_0().bool_2 = savedFlag2;
		// Text box inside the frame: y and height always lose int_0 on each side, x and width only
		// when the key is shown. Rect (10, 20, 60, 16) with int_0 2 and a key 8 wide gives x 12, y
		// 22, width 56 and height 12, then x 20 and width 48 after the key.
		int x = (label.__neafc291f07273204ef8ba54b() ? ((int)(labelRect.X + (float)LabelFormatter.int_0)) : ((int)labelRect.X));
		int y = (int)labelRect.Y + LabelFormatter.int_0;
		int width = (label.__neafc291f07273204ef8ba54b() ? ((int)(labelRect.Width - (float)(2 * LabelFormatter.int_0))) : ((int)labelRect.Width));
		int height = (int)labelRect.Height - 2 * LabelFormatter.int_0;
		if (label.__neafc291f07273204ef8ba54b())
		{
			RectangleF keyRect = new RectangleF(labelRect.X + (float)LabelFormatter.int_0, labelRect.Y + (float)LabelFormatter.int_0, keySize.Width, keySize.Height);
			// The key is drawn at the frame's inner top-left corner, and the text box then gives
			// up the key's width on its left.
			LegendRenderer.smethod_10(canvas, keyRect, series, pointIndex);
			x += (int)keySize.Width;
			width -= (int)keySize.Width;
		}
		string text = "";
		if (label.__nd4808523da12630d300b972a() == null)
		{
			if (label.__n2d30296b3c4906c8434e9783())
			{
				text += seriesName;
			}
			if (label.__n9c43cc4480a92cffdb8d30a6())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryText;
			}
			if (label.__n810a10aea774d29792efdd0f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.__n7523bda60dfe976abfcfabd4())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}
		else if (series.__n95fd180b2f5e64f94ba91cad() == null)
		{
			text = label.__nd4808523da12630d300b972a();
		}
		// Extra text adds its measured height plus one to the box, or sets the height when it is
		// negative, and the box moves up and left by half the growth: a height of 12 and an entry
		// 14.6 tall give 27, with y moving up by 7.
		if (series.__n95fd180b2f5e64f94ba91cad() != null && pointIndex >= 0 && series.__n95fd180b2f5e64f94ba91cad().Count > pointIndex)
		{
			string extraText = series.__n95fd180b2f5e64f94ba91cad()[pointIndex];
			SizeF extraSize = canvas.MeasureString(extraText, font);
			int oldWidth = width;
			int oldHeight = height;
			if (width < 0)
			{
				width = (int)(extraSize.Width + 1f);
			}
			if (height < 0)
			{
				height = (int)(extraSize.Height + 1f);
			}
			else
			{
				height += (int)(extraSize.Height + 1f);
			}
			x -= (width - oldWidth) / 2;
			y -= (height - oldHeight) / 2;
			text = ((!string.IsNullOrEmpty(text)) ? (text + separator + extraText) : extraText);
		}
		if (text != "")
		{
			Rectangle textRect = new Rectangle(x, y, width, height);
			// A failed smethod_8 check turns the whole text red.
			if (categoryInvalid || valueInvalid)
			{
				textColor = Color.Red;
			}
			DrawRotatedText(canvas, label, textRect, text, rotation, font, textColor, horizontalAlignment, verticalAlignment);
		}
	}

	/// <summary>
	/// Draws text in bounds at a rotation. Rotation 0 draws straight into the rectangle; ±90 turns
	/// about the box centre by the negated rotation and swaps width and height; other angles
	/// measure the text on a single unwrapped line no wider than the box diagonal and centre it on
	/// the rotated origin. Anti-aliased text is switched on only for const_4 labels whose two
	/// method_4() checks are true, and the previous hint is restored afterwards.
	/// </summary>
	public static void DrawRotatedText(IGraphicsCanvas canvas, DataLabel label, Rectangle bounds, string text, int rotation, Font font, Color color, TextAlignmentMode horizontalAlignment, TextAlignmentMode verticalAlignment)
	{
		bool hintChanged = false;
		TextRenderingHint previousHint = canvas.GetTextRenderingHint();
		if (label.method_0().method_0().method_3().method_2().method_4() && label.method_0().method_2().method_4() && label.__na0b0105825508a37d8af78d0() == LabelAlignment.const_4)
		{
			hintChanged = true;
			canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		StringFormat stringFormat = new StringFormat();
		stringFormat.Alignment = TextMeasurer.smethod_13(horizontalAlignment);
		stringFormat.LineAlignment = TextMeasurer.smethod_13(verticalAlignment);
		Brush brush = new SolidBrush(color);
		// The switch uses the absolute value, so -90 shares the 90 case but turns the other way,
		// because the rotation applied is -rotation.
		switch (Math.Abs(rotation))
		{
		case 0:
			canvas.DrawStringFormattedRect(text, font, brush, bounds, stringFormat);
			break;
		case 90:
			// Integer division puts the pivot at the box centre: a 40 × 30 box turns about (left +
			// 20, top + 15).
			canvas.TranslateClipF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			canvas.RotateTransform(-rotation);
			// After the turn, the box is rebuilt around the origin with width and height swapped,
			// so its long side follows the turned direction.
			bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
			canvas.DrawStringFormattedRect(text, font, brush, bounds, stringFormat);
			canvas.ResetClip();
			break;
		default:
		{
			// A 40 × 30 box gives a diagonal of 50, which becomes the width limit for the
			// measurement.
			double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			SizeF textSize = canvas.MeasureStringIntFormat(text, font, (int)diagonal, stringFormat);
			canvas.TranslateClipF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			canvas.RotateTransform(-rotation);
			RectangleF textRect = new RectangleF((0f - textSize.Width) / 2f, (0f - textSize.Height) / 2f, textSize.Width, textSize.Height);
			canvas.DrawStringFormattedRectF(text, font, brush, textRect, stringFormat);
			canvas.ResetClip();
			break;
		}
		}
		brush.Dispose();
		if (hintChanged)
		{
			canvas.SetTextRenderingHint(previousHint);
		}
	}

	/// <summary>
	/// Leader length as a fraction of the pie radius, shared by DrawPie, DrawExplodedPie and the
	/// leader-point helpers. It is a mutable static, so a change affects every chart.
	/// </summary>
	private static float LeaderLengthRatio = 0.05f;

	/// <summary>
	/// Spacing in pixels between stacked labels; RectanglesOverlap also uses it as the margin it
	/// adds before testing for overlap.
	/// </summary>
	private static float LabelGap = 0.6f;
}
