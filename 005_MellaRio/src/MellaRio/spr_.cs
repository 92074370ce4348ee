/*
 * Lays out a pie series. It sums the absolute point values, sizes the pie so the most exploded
 * slice still fits the bounds, and builds one pie path per point. It then places each point's
 * label at the outer edge of its slice, and draws a connector when the series and label allow it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MellaRio
{
	internal partial struct spr᪵
	{
		private static void ᜃ(hh target, ayk layout, Rectangle bounds, auh serie)
		{
			layout.ᜪ();
			int index = serie.oys();
			double total = 0.0;
			double maxExplosion = 0.0;
			sprἤ points = serie.ᜏ();
			for (int i = 0; i < points.Count; i++)
			{
				total += Math.Abs(points.ᜀ(i).ᜎ());
				maxExplosion = Math.Max(maxExplosion, points.ᜁ(i).__n8e460346e8391531988bbcb9());
			}
			// With no total there is nothing to divide by, so nothing is laid out.
			if (total == 0.0)
			{
				return;
			}
			double centerX = bounds.X + bounds.Width / 2.0;
			double centerY = bounds.Y + bounds.Height / 2.0;
			GraphicsPath fullPath = new GraphicsPath();
			ArrayList slicePaths = new ArrayList();
			// GDI+ pie angles run clockwise from the positive x axis, so subtracting 90 starts at
			// the top. remaining holds the same position counterclockwise, for the trigonometry
			// below.
			double startAngle = serie.__n844e20388dd97f9e974f1348() - 90f;
			double sweep = 0.0;
			double remaining = 90f - serie.__n844e20388dd97f9e974f1348();
			// Shrinks the radius so exploded slices stay inside the bounds. For example, width 200
			// with a largest explosion of 25 gives 100 / 1.25 = 80, and that slice's outer edge
			// reaches 80 + 20 = 100.
			double radius = bounds.Width / 2.0 / (1f + maxExplosion / 100f);
			for (int i = 0; i < points.Count; i++)
			{
				points.ᜁ(i).ᜠ();
				sweep = ᜀ(points.ᜀ(i).ᜎ(), total);
				double midAngle = (remaining - sweep / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
				bkf point = points.ᜁ(i);
				double explosion = point.__n8e460346e8391531988bbcb9() / 100f;
				double distance = radius * explosion;
				double offsetX = distance * Math.Cos(midAngle);
				double offsetY = distance * Math.Sin(midAngle);
				double sliceX = centerX + offsetX;
				// Screen y grows downward, so the y offset is subtracted.
				double sliceY = centerY - offsetY;
				Rectangle sliceRect = new Rectangle((int)(sliceX - radius), (int)(sliceY - radius), (int)(2.0 * radius), (int)(2.0 * radius));
				// A zero-value point still gets a sliver of sweep, so it gets its own path like
				// the others.
				if (sweep == 0.0)
				{
					sweep = 0.001;
				}
				GraphicsPath slicePath = new GraphicsPath();
				slicePath.AddPie(sliceRect, (float)startAngle, (float)sweep);
				fullPath.AddPath(slicePath, false);
				slicePaths.Add(slicePath);
				point.tpt().ᜀ(slicePath);
				point.ᜣ().ᜀ(slicePath);
				startAngle += sweep;
				remaining -= sweep;
			}
			double labelAngle = 90f - serie.__n844e20388dd97f9e974f1348();
			RectangleF pathBounds = sprự.ᜀ(fullPath);
			for (int i = 0; i < points.Count; i++)
			{
				bkf point = points.ᜁ(i);
				bpa label = point.ᜠ();
				double gap;
				if (total == 0.0)
				{
					gap = 0.01;
				}
				else
				{
					gap = Math.Abs(point.__nf49f21b85715087a7275ff65()) / total;
				}
				sweep = ᜀ(points.ᜀ(i).ᜎ(), total);
				double angleDegrees = (labelAngle - sweep / 2.0) % 360.0;
				double angle = angleDegrees * Math.PI / 180.0;
				label.uzx = angle;
				double explosion = point.__n8e460346e8391531988bbcb9() / 100f;
				// The anchor sits on the exploded slice's outer edge, at (1 + explosion) times the
				// radius along its mid angle.
				double anchorX = (1.0 + explosion) * radius * Math.Cos(angle);
				double anchorY = (1.0 + explosion) * radius * Math.Sin(angle);
				anchorX = centerX + anchorX;
				anchorY = centerY - anchorY;
				RectangleF labelBounds = label.uzs;
				layout.ᜀ(ref labelBounds);
				ᜀ(target, layout, index, i, gap, labelBounds, 0.0);
				label.uzu = new PointF((float)anchorX, (float)anchorY);
				float connectorLength = (float)(radius * wgj);
				if (serie.__nb90eea43b1018d208bd0d121() && label.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ)
				{
					ᜀ(target, pathBounds, slicePaths, serie.oyl(), labelBounds, label.uzu, connectorLength);
				}
				// Steps to the next slice in the same direction that startAngle advanced above.
				labelAngle -= sweep;
			}
		}
	}
}
