/*
 * Places pie-chart labels. One helper tests whether a candidate label rectangle overlaps the
 * exploded slice within a clip area, and a search steps half a degree at a time along the slice to
 * centre the label on the first run of fitting angles. Another helper turns an angle into a label
 * rectangle on a radius shrunk by 3%. The remaining methods set each label's box and its two
 * connector points (vbk on the box edge, vbj one leader length further out), skipping labels whose
 * vbj is already set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct spr᪴
{
	private static bool ᜀ(hk renderer, float startAngle, float endAngle, float sweepAngle, float radius, float explosion, RectangleF plotArea, bph label)
	{
		// The label rectangle is centred on the origin, and the pie path is built with its Y
		// negated, so both shapes share one flipped coordinate space.
		ayr labelSize = label.vbo().ᜇ();
		GraphicsPath labelPath = new GraphicsPath();
		RectangleF labelRect = new RectangleF((float)(-labelSize.ᜢ() / 2), (float)(-labelSize.Ꝁ() / 2), (float)labelSize.ᜢ(), (float)labelSize.Ꝁ());
		labelPath.AddRectangle(labelRect);
		GraphicsPath piePath = new GraphicsPath();
		// The slice is pushed out by the explosion distance along its middle angle; for example, a
		// slice ending at 90 with a sweep of 60 moves toward 60 degrees.
		double midAngle = (endAngle - sweepAngle / 2f) * Math.PI / 180.0 % (Math.PI * 2.0);
		double offsetX = explosion * Math.Cos(midAngle);
		double offsetY = explosion * Math.Sin(midAngle);
		RectangleF pieBounds = new RectangleF((float)offsetX - radius, (float)offsetY + radius, 2f * radius, 2f * radius);
		piePath.AddPie(pieBounds.X, -pieBounds.Y, pieBounds.Width, pieBounds.Height, startAngle, sweepAngle);
		Region region = new Region(labelPath);
		region.Xor(piePath);
		// The rectangle parameter holds the candidate label rectangle from the search below; it is
		// shrunk on each side by agx.lmx only in this case.
		if ((int)label.vbo().ᜣ().ᜊ() == 0 || label.vbo().ᜣ().ᜎ().IsEmpty)
		{
			plotArea.Inflate((float)(-agx.lmx), (float)(-agx.lmx));
		}
		region.Intersect(new RectangleF(plotArea.X, -plotArea.Y, plotArea.Width, plotArea.Height));
		bool fits = renderer.ᜀ().ᜁ(region);
		region.Dispose();
		return fits;
	}

	private static PointF ᜀ(hk renderer, float startAngle, float endAngle, float sweepAngle, float radius, float explosion, SizeF labelSize, bph label)
	{
		float midAngle = endAngle - sweepAngle / 2f;
		float step = -0.5f;
		// A middle angle in (-90, 0) or [-270, -180) makes the first pass step with delta -0.5;
		// the second pass steps the other way.
		bool searchDownFirst = (midAngle > -90f && midAngle < 0f) || (midAngle >= -270f && midAngle < -180f);
		for (int pass = 0; pass < 2; pass++)
		{
			bool downward = (pass == 0) == searchDownFirst;
			float delta = downward ? step : -step;
			float angle = midAngle;
			float shift = 0f;
			float fitSpan = 0f;
			bool found = false;
			// The walk stops at the slice's start edge going down or at its end edge going up, and
			// after the first run of fitting angles ends.
			while (downward ? angle > endAngle - sweepAngle : angle < endAngle)
			{
				angle += delta;
				RectangleF candidate = ᜀ((double)radius, (double)angle, labelSize, endAngle, sweepAngle, explosion);
				shift += delta;
				if (ᜀ(renderer, startAngle, endAngle, sweepAngle, radius, explosion, candidate, label))
				{
					fitSpan += delta;
					found = true;
				}
				else if (found)
				{
					break;
				}
			}
			if (found)
			{
				// shift is the last angle tried and fitSpan covers only the fitting steps. With
				// delta -0.5, fits at steps 3 to 6 and a break at step 7, shift is -3.5, fitSpan
				// is -2, and the angle used is mid - 2.5.
				RectangleF result = ᜀ((double)radius, (double)(midAngle + shift - fitSpan / 2f), labelSize, endAngle, sweepAngle, explosion);
				return result.Location;
			}
		}
		// PointF.Empty means neither direction found a fitting angle.
		return PointF.Empty;
	}

	private static RectangleF ᜀ(double radius, double angle, SizeF size, float endAngle, float sweepAngle, float explosion)
	{
		// C# % keeps the sign, so negative angles stay negative; the range checks below cover both
		// the -270 and 90 cases.
		angle %= 360.0;
		double radians = angle * Math.PI / 180.0;
		radius -= radius * 0.03;
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		if ((angle < 90.0 && angle > -90.0) || angle < -270.0)
		{
			// When cosine is positive, the box is moved left by its width so it stays on the inner
			// side of the anchor point; a radius of 100 becomes 97 first.
			x -= size.Width;
		}
		if (angle > -180.0 && angle < 0.0)
		{
			y += size.Height;
		}
		double midAngle = (endAngle - sweepAngle / 2f) * Math.PI / 180.0 % (Math.PI * 2.0);
		double offsetX = explosion * Math.Cos(midAngle);
		double offsetY = explosion * Math.Sin(midAngle);
		x += offsetX;
		y += offsetY;
		return new RectangleF((float)x, (float)y, size.Width, size.Height);
	}

	private static void ᜀ(aul layout, double distance)
	{
		sprἢ labels = layout.ᜏ();
		// The leader length is the distance scaled by whv.
		double length = distance * whv;
		if (!layout.ᜧ())
		{
			return;
		}
		for (int index = 0; index < labels.Count; index++)
		{
			// Only labels whose kind equals sprᵮ.ᜉ are handled; the others keep their points.
			if (labels.ᜀ(index).ᜈ().ᜇ() != sprᵮ.ᜉ)
			{
				continue;
			}
			bks item = labels.ᜁ(index);
			bph label = item.ᜠ();
			label.vbm = true;
			// vbm is set before this check, so labels whose connectors already exist are still
			// marked.
			if (!label.vbj.IsEmpty)
			{
				continue;
			}
			if (label.ᜊ())
			{
				label.vbk = new PointF(label.vbg.Right, label.vbg.Top + label.vbg.Height / 2f);
				label.vbj = new PointF(label.vbg.Right + (float)length, label.vbk.Y);
			}
			else
			{
				label.vbk = new PointF(label.vbg.X, label.vbg.Y + label.vbg.Height / 2f);
				label.vbj = new PointF(label.vbg.X - (float)length, label.vbk.Y);
			}
		}
	}

	private static void ᜀ(aul layout, double distance, ArrayList groups)
	{
		double length = distance * whv;
		double offset = length;
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ArrayList group = (ArrayList)groups[groupIndex];
			for (int index = 0; index < group.Count; index++)
			{
				bks item = layout.ᜏ().ᜁ((int)group[index]);
				bph label = item.ᜠ();
				label.vbm = true;
				if (!label.vbj.IsEmpty)
				{
					continue;
				}
				if (label.ᜊ())
				{
					// offset equals length, so the box sits length plus length·|cos vbl|
					// horizontally from vbi, and length·|sin vbl| vertically, centred on its
					// height.
					label.vbg.X = (float)(label.vbi.X - label.vbg.Width - length - offset * Math.Abs(Math.Cos(label.vbl)));
				}
				else
				{
					label.vbg.X = (float)(label.vbi.X + length + offset * Math.Abs(Math.Cos(label.vbl)));
				}
				if (label.ᜂ())
				{
					label.vbg.Y = (float)(label.vbi.Y + offset * Math.Abs(Math.Sin(label.vbl)) - label.vbg.Height / 2f);
				}
				else
				{
					label.vbg.Y = (float)(label.vbi.Y - offset * Math.Abs(Math.Sin(label.vbl)) - label.vbg.Height / 2f);
				}
				if (label.ᜊ())
				{
					label.vbk = new PointF(label.vbg.Right, label.vbg.Top + label.vbg.Height / 2f);
					label.vbj = new PointF(label.vbg.Right + (float)length, label.vbk.Y);
				}
				else
				{
					label.vbk = new PointF(label.vbg.X, label.vbg.Y + label.vbg.Height / 2f);
					label.vbj = new PointF(label.vbg.X - (float)length, label.vbk.Y);
				}
			}
		}
	}

	private static void ᜀ(aul layout, double distance, ArrayList groups, ArrayList excluded)
	{
		double length = distance * whv;
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ArrayList group = (ArrayList)groups[groupIndex];
			for (int index = 0; index < group.Count; index++)
			{
				int excludedIndex = 0;
				// This is a linear search through excluded; reaching the end means the index is
				// not excluded.
				while (excludedIndex < excluded.Count && (int)group[index] != (int)excluded[excludedIndex])
				{
					excludedIndex++;
				}
				if (excludedIndex != excluded.Count)
				{
					continue;
				}
				bks item = layout.ᜏ().ᜁ((int)group[index]);
				bph label = item.ᜠ();
				if (label.ᜊ())
				{
					label.vbk = new PointF(label.vbg.Right, label.vbg.Top + label.vbg.Height / 2f);
					label.vbj = new PointF(label.vbg.Right + (float)length, label.vbk.Y);
				}
				else
				{
					label.vbk = new PointF(label.vbg.X, label.vbg.Y + label.vbg.Height / 2f);
					label.vbj = new PointF(label.vbg.X - (float)length, label.vbk.Y);
				}
			}
		}
	}

	private static void ᜂ(aul layout, ArrayList groups, Rectangle plotArea, Rectangle chartArea, ArrayList indices)
	{
		for (int j = 0; j < groups.Count; j++)
		{
			ArrayList group = (ArrayList)groups[j];
			ᜁ(layout, group, plotArea, chartArea, indices);
		}
		// Once all groups are processed, each listed label goes back to vbh and loses both
		// connector points.
		for (int i = 0; i < indices.Count; i++)
		{
			bph label = layout.ᜏ().ᜁ((int)indices[i]).ᜠ();
			label.vbg = label.vbh;
			label.vbk = PointF.Empty;
			label.vbj = PointF.Empty;
		}
	}
}
