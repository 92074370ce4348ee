/*
 * Renders one chart series. The entry method gets the series' data list and asks the chart's
 * source for a count. A nonzero count stops it; otherwise it picks a drawing overload by series
 * type. The pie routine ᜄ makes four passes over the same points. The first builds per-point pie
 * paths and a combined outline, and the second builds closed slice paths whose neighbours share
 * edge points. The third fills a three-column string table of label values, and the last places
 * and draws labels, with optional leader lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct spr᪴
{
	/// <summary>
	/// Multiplied by the pie radius to give the leader-line length passed to the leader drawing
	/// call.
	/// </summary>
	private static float whv;

	private static float whw;

	internal static void ᜀ(hk renderer, Rectangle bounds, aul series)
	{
		ayr chart = series.ᜯ();
		spr⃭ seriesSource = chart.ᜪ();
		blb seriesKey = series.ᜁ();
		// Both lookups are filtered by a one-element array holding only this series' type.
		spr‿[] seriesTypes = new spr‿[1];
		seriesTypes[0] = series.ᝇ();
		IList seriesList = seriesSource.ᜀ(seriesKey, seriesTypes);
		spr⃭ countSource = chart.ᜪ();
		blb countKey = series.ᝁ();
		spr‿[] countTypes = new spr‿[1];
		countTypes[0] = series.ᝇ();
		int handledCount = countSource.ᜀ(series, countKey, countTypes);
		// A nonzero count returns before anything is drawn; types missing from the switch also
		// draw nothing.
		if (handledCount != 0)
		{
			return;
		}
		switch (series.ᝇ())
		{
		case spr‿.ᜣ:
			ᜁ(renderer, chart, bounds, seriesList);
			break;
		case spr‿.ᜤ:
			ᜀ(renderer, chart, bounds, seriesList);
			break;
		case spr‿.ᜬ:
			ᜀ(renderer, chart, bounds, series);
			ᜄ(renderer, chart, bounds, series);
			break;
		case spr‿.ᜮ:
			ᜂ(renderer, chart, bounds, series);
			break;
		case spr‿.ᜯ:
			ᜀ(renderer, chart, bounds, series);
			ᜃ(renderer, chart, bounds, series);
			break;
		case spr‿.ᜱ:
			ᜁ(renderer, chart, bounds, series);
			break;
		}
	}

	private static void ᜄ(hk renderer, ayr chart, Rectangle bounds, aul series)
	{
		int stringKey = 15;
		int seriesIndex = series.pae();
		double total = 0.0;
		double maxExplosion = 0.0;
		sprἢ points = series.ᜏ();
		for (int d = 0; d < points.Count; d++)
		{
			total += Math.Abs(points.ᜀ(d).ᜎ());
			maxExplosion = Math.Max(maxExplosion, (double)points.ᜁ(d).__n8e460346e8391531988bbcb9());
		}
		// With an all-zero series every sweep would divide by zero, so nothing is drawn.
		if (total == 0.0)
		{
			return;
		}
		// GDI+ angles run clockwise because y grows downward; remaining holds the negation of
		// startAngle in y-up terms, and both move by each sweep in opposite directions, so that
		// relation holds throughout.
		double startAngle = series.__n844e20388dd97f9e974f1348() - 90f;
		double sweep = 0.0;
		double remaining = 90f - series.__n844e20388dd97f9e974f1348();
		GraphicsPath outline = new GraphicsPath();
		ArrayList piePaths = new ArrayList();
		// Shrinking the radius by the largest explosion keeps exploded slices inside the bounds;
		// width 200 with maximum explosion 25 gives 100 / 1.25 = 80.
		double radius = bounds.Width / 2.0 / (1 + maxExplosion / 100.0);
		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		RectangleF rect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2.0 * radius), (float)(2.0 * radius));
		for (int i = 0; i < points.Count; i++)
		{
			bks point = points.ᜁ(i);
			// A zero sweep is widened to 0.01 degree so every point still yields a path for
			// outline and piePaths.
			sweep = ᜀ(points.ᜀ(i).ᜎ(), total);
			if (point.__n8e460346e8391531988bbcb9() > 0f)
			{
				ᜀ(point, rect, startAngle, (double)(float)((sweep == 0.0) ? 0.01 : sweep), remaining);
				GraphicsPath explodedPath = new GraphicsPath();
				explodedPath.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)startAngle, (float)((sweep == 0.0) ? 0.01 : sweep));
				point.trf().ᜀ(explodedPath);
				outline.AddPath(explodedPath, connect: false);
				piePaths.Add(explodedPath);
				renderer.ᜃ();
			}
			else
			{
				GraphicsPath slicePath = new GraphicsPath();
				slicePath.AddPie(rect.X, rect.Y, rect.Width, rect.Height, (float)startAngle, (float)((sweep == 0.0) ? 0.01 : sweep));
				point.trf().ᜀ(slicePath);
				outline.AddPath(slicePath, connect: false);
				piePaths.Add(slicePath);
			}
			startAngle += sweep;
			remaining -= sweep;
		}
		// The second pass restarts from the same offset and rebuilds each slice from explicit
		// edges.
		startAngle = series.__n844e20388dd97f9e974f1348() - 90f;
		sweep = 0.0;
		PointF startEdge = PointF.Empty;
		PointF endEdge = PointF.Empty;
		PointF center = new PointF((float)centerX, (float)centerY);
		remaining = 90f - series.__n844e20388dd97f9e974f1348();
		bool centerDrawn = false;
		for (int j = 0; j < points.Count; j++)
		{
			bks point = points.ᜁ(j);
			sweep = ᜀ(points.ᜀ(j).ᜎ(), total);
			if (j == 0)
			{
				// Only the first slice computes its start edge; later slices reuse the previous
				// end edge, so adjacent slices meet at identical points.
				startEdge = ᜀ(centerX, centerY, remaining, radius);
			}
			endEdge = ᜀ(centerX, centerY, remaining - sweep, radius);
			if (point.__n8e460346e8391531988bbcb9() > 0f)
			{
				ᜀ(point, rect, startAngle, (double)(float)((sweep == 0.0) ? 0.01 : sweep), remaining);
			}
			if (sweep == 0.0)
			{
				sweep = 0.01f;
			}
			GraphicsPath slicePath = new GraphicsPath();
			// A single full-circle slice is drawn as the bare arc, without radial lines from the
			// centre.
			if (sweep != 360.0)
			{
				slicePath.AddLine(center, startEdge);
				slicePath.AddArc(rect, (float)startAngle, (float)sweep);
				slicePath.AddLine(endEdge, center);
			}
			else
			{
				slicePath.AddArc(rect, (float)startAngle, (float)sweep);
			}
			point.ᜣ().ᜀ(slicePath);
			// The centre dot is drawn at most once, for the first unexploded point whose ᜣ()
			// reports ᜂ().
			if (!centerDrawn && point.ᜣ().ᜂ() && point.__n8e460346e8391531988bbcb9() <= 0f)
			{
				renderer.ᜀ(new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
				centerDrawn = true;
			}
			if (point.__n8e460346e8391531988bbcb9() > 0f)
			{
				renderer.ᜃ();
			}
			startAngle += sweep;
			remaining -= sweep;
			startEdge = endEdge;
		}
		// Label placement uses the y-up convention: it starts at 90 minus the offset and decreases
		// by each labeled sweep.
		startAngle = 90f - series.__n844e20388dd97f9e974f1348();
		sweep = 0.0;
		float leaderLength = (float)(radius * whv);
		RectangleF outlineBounds = sprữ.ᜀ(outline);
		string[,] array = new string[points.Count, 3];
		for (int k = 0; k < points.Count; k++)
		{
			bks point = points.ᜁ(k);
			bph label = point.ᜠ();
			// The point's absolute value divided by the first-pass total; it fills column 0 of the
			// table read back in the last loop.
			double percentage = (total == 0.0) ? 0.01 : (Math.Abs(point.__nf49f21b85715087a7275ff65()) / total);
			if (label.ᜃ())
			{
				string str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey);
				array[k, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey), percentage);
				array[k, 1] = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey), false);
				// Column 2 parses fifteen characters from index 4 of column 0, so that text must
				// be at least 19 characters long.
				array[k, 2] = (Convert.ToDouble(array[k, 0].Substring(4, 15)) - 5.0 * Math.Pow(10.0, array[k, 0].Length - 5)).ToString();
				array = ᜀ(k, array, str.Length - 1);
				continue;
			}
			string text = (label.__ndaa8f60f065c43639695d66b() == "") ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey) : label.__ndaa8f60f065c43639695d66b();
			// A format not ending in that string leaves only column 0, holding the plain fraction.
			if (!text.Substring(text.Length - 1, 1).Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey)))
			{
				array[k, 0] = percentage.ToString();
				continue;
			}
			string format = text.Substring(0, text.Length - 1);
			// Only prefixes of length 1 or more than 2 fill the row; a length-2 prefix leaves
			// column 0 null.
			if (format.Length == 1)
			{
				array[k, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey), percentage);
				array[k, 1] = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, text, label.__n8e460346e8391531988bbcb9());
				array[k, 2] = (Convert.ToDouble(array[k, 0].Substring(format.Length + 3, 15)) - 5.0 * Math.Pow(10.0, array[k, 0].Length - format.Length - 4)).ToString();
				array = ᜀ(k, array, format.Length);
			}
			else if (format.Length > 2)
			{
				array[k, 0] = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" \u06de", stringKey), percentage);
				array[k, 1] = agx.ᜀ(chart.__ne2b4ca2484e9486a5fed8934(), (object)percentage, text, label.__n8e460346e8391531988bbcb9());
				array[k, 2] = (Convert.ToDouble(array[k, 0].Substring(format.Length + 2, array[k, 0].Length - format.Length - 2)) - 5.0 * Math.Pow(10.0, array[k, 0].Length - format.Length - 3)).ToString();
				array = ᜀ(k, array, format.Length);
			}
		}
		for (int l = 0; l < points.Count; l++)
		{
			bks point = points.ᜁ(l);
			bph label = point.ᜠ();
			if (label.ᜏ())
			{
				double value = Convert.ToDouble(array[l, 0]);
				sweep = ᜀ(point.__nf49f21b85715087a7275ff65(), total);
				// With offset 0, startAngle is 90; a first sweep of 90 gives a middle angle of 45
				// degrees, so radius 80 and no explosion place the anchor about 56.6 right of and
				// 56.6 above the centre.
				double midAngle = (startAngle - sweep / 2.0) * Math.PI / 180.0 % (Math.PI * 2.0);
				double explosion = point.__n8e460346e8391531988bbcb9() / 100f;
				double offsetX = (1.0 + explosion) * radius * Math.Cos(midAngle);
				double offsetY = (1.0 + explosion) * radius * Math.Sin(midAngle);
				RectangleF labelBounds = label.vbg;
				chart.ᜀ(ref labelBounds);
				ᜀ(renderer, chart, seriesIndex, l, value, labelBounds, 0.0);
				// y is subtracted because screen coordinates grow downward while the angle is in
				// y-up terms.
				label.vbi = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
				// Leader lines are drawn only when the series enables them and the label position
				// is sprᵮ.ᜉ.
				if (series.__nb90eea43b1018d208bd0d121() && label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ)
				{
					ᜀ(renderer, outlineBounds, piePaths, series.ozx(), labelBounds, label.vbi, leaderLength);
				}
				startAngle -= sweep;
			}
		}
	}
}
