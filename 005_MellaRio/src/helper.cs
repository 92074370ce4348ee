/*
 * Positions data labels around pie slices and works out the two points of each label's leader
 * line. A candidate label rectangle comes from an angle, a radius cut by 3% and the slice's
 * outward offset. A Region test checks each candidate, and a half-degree scan over the slice's
 * angular range picks the centre of the first run of angles that passes. Other helpers rewrite
 * each label's rectangle (uzs), then place uzw on a side edge of that rectangle and uzv one leader
 * length further out, so a rectangle must be settled before its anchors are computed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Slicers;
using MellaRio.Core.Spreadsheet.Slicers.Caches;
using MellaRio.Core.Spreadsheet.Slicers.Pivot;

internal partial struct spr᪵
{
	/// <summary>
	/// Builds the label rectangle centred on the origin and a pie wedge moved out by distance along
	/// the slice's middle angle. It XORs the two, clips the result to bounds with Y negated, and
	/// returns the canvas test on that region; the region is disposed on both paths.
	/// </summary>
	private static bool ᜀ(hh canvas, float startAngle, float baseAngle, float sweepAngle, float radius, float distance, RectangleF bounds, bpa label)
	{
		ayk labelSize = label.vaa().ᜇ();
		GraphicsPath graphicsPath = new GraphicsPath();
		// The rectangle is centred at (0,0), so only the label size matters here, not where the
		// label will be drawn.
		RectangleF rectangleF = new RectangleF((float)(-labelSize.ᜢ() / 2), (float)(-labelSize.__n353581f5e56762bc03effb33() / 2), (float)labelSize.ᜢ(), (float)labelSize.__n353581f5e56762bc03effb33());
		graphicsPath.AddRectangle(rectangleF);
		GraphicsPath graphicsPath2 = new GraphicsPath();
		// This is the middle of the slice in radians, wrapped into one turn; the rectangle builder
		// below applies the same offset, so the wedge and the candidate shift together.
		double angle = (double)(baseAngle - sweepAngle / 2f) * 3.141592653589793 / 180.0 % 6.283185307179586;
		double offsetX = (double)distance * Math.Cos(angle);
		double offsetY = (double)distance * Math.Sin(angle);
		RectangleF rect = new RectangleF((float)offsetX - radius, (float)offsetY + radius, 2f * radius, 2f * radius);
		// The pie's top is passed as -rect.Y, matching the negated Y used when clipping to bounds
		// below.
		graphicsPath2.AddPie(rect.X, -rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
		Region region = new Region(graphicsPath);
		region.Xor(graphicsPath2);
		// When the label's ᜣ() reports zero or an empty ᜎ(), the allowed bounds shrink by agv.llo
		// on every side before clipping.
		if (label.vaa().ᜣ().ᜊ() == 0 || label.vaa().ᜣ().ᜎ().IsEmpty)
		{
			bounds.Inflate((float)(-(float)agv.llo), (float)(-(float)agv.llo));
		}
		region.Intersect(new RectangleF(bounds.X, -bounds.Y, bounds.Width, bounds.Height));
		if (!canvas.ᜀ().ᜁ(region))
		{
			region.Dispose();
			region = null;
			return false;
		}
		region.Dispose();
		region = null;
		return true;
	}

	/// <summary>
	/// Scans candidate angles in half-degree steps from the slice middle, first one way and then
	/// the other. Returns the location for the centre of the first run of angles whose rectangle
	/// passes the region test, or PointF.Empty if none passes.
	/// </summary>
	private static PointF ᜀ(hh canvas, float startAngle, float baseAngle, float sweepAngle, float radius, float distance, SizeF labelSize, bpa label)
	{
		float middle = baseAngle - sweepAngle / 2f;
		float offset = 0f;
		float span = 0f;
		float step = -0.5f;
		bool found = false;
		float angle = middle;
		// Slices whose middle lies in (-90, 0) or [-270, -180) first try decreasing angles toward
		// baseAngle - sweepAngle; all others first try increasing angles toward baseAngle.
		if ((middle > -90f && middle < 0f) || (middle >= -270f && middle < -180f))
		{
			while (angle > baseAngle - sweepAngle)
			{
				angle += step;
				offset += step;
				RectangleF rectangleF = ᜀ((double)radius, (double)angle, labelSize, baseAngle, sweepAngle, distance);
				if (ᜀ(canvas, startAngle, baseAngle, sweepAngle, radius, distance, rectangleF, label))
				{
					span += step;
					found = true;
				}
				else if (found)
				{
					// offset is how far the scan has moved and span is how much of that passed, so
					// middle + offset - span / 2 backs up into the run. Example: middle -45,
					// angles -45.5 to -50 pass (span -5) and -50.5 fails (offset -5.5), giving -45
					// - 5.5 + 2.5 = -48.
					return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
				}
			}
			// A run still passing at the end of the range is used as it stands; only when nothing
			// passed does the search reset and try the other direction.
			if (found)
			{
				return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
			}
			angle = middle;
			offset = 0f;
			span = 0f;
			while (angle < baseAngle)
			{
				angle -= step;
				offset -= step;
				RectangleF rectangleF = ᜀ((double)radius, (double)angle, labelSize, baseAngle, sweepAngle, distance);
				if (ᜀ(canvas, startAngle, baseAngle, sweepAngle, radius, distance, rectangleF, label))
				{
					span -= step;
					found = true;
				}
				else if (found)
				{
					return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
				}
			}
			if (found)
			{
				return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
			}
			return PointF.Empty;
		}
		// Same two-phase search with the directions swapped.
		while (angle < baseAngle)
		{
			angle -= step;
			offset -= step;
			RectangleF rectangleF = ᜀ((double)radius, (double)angle, labelSize, baseAngle, sweepAngle, distance);
			if (ᜀ(canvas, startAngle, baseAngle, sweepAngle, radius, distance, rectangleF, label))
			{
				span -= step;
				found = true;
			}
			else if (found)
			{
				return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
			}
		}
		if (found)
		{
			return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
		}
		angle = middle;
		offset = 0f;
		span = 0f;
		while (angle > baseAngle - sweepAngle)
		{
			angle += step;
			offset += step;
			RectangleF rectangleF = ᜀ((double)radius, (double)angle, labelSize, baseAngle, sweepAngle, distance);
			if (ᜀ(canvas, startAngle, baseAngle, sweepAngle, radius, distance, rectangleF, label))
			{
				span += step;
				found = true;
			}
			else if (found)
			{
				return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
			}
		}
		if (found)
		{
			return ᜀ((double)radius, (double)(middle + offset - span / 2f), labelSize, baseAngle, sweepAngle, distance).Location;
		}
		// No angle in the slice gave a passing rectangle.
		return PointF.Empty;
	}

	/// <summary>
	/// Returns a label-sized rectangle tied to a point on a circle 3% inside radius at the given
	/// angle, shifted by distance along the slice middle. Example: radius 100 and angle 0 give x =
	/// 97 - width and y = 0 before the shift.
	/// </summary>
	private static RectangleF ᜀ(double radius, double angle, SizeF size, float baseAngle, float sweepAngle, float distance)
	{
		angle %= 360.0;
		double radians = angle * 3.141592653589793 / 180.0;
		radius -= radius * 0.03;
		double x = radius * Math.Cos(radians);
		double y = radius * Math.Sin(radians);
		// On the right half, or below -270, the rectangle moves left by its width so it extends
		// back from the circle point.
		if ((angle < 90.0 && angle > -90.0) || angle < -270.0)
		{
			x -= (double)size.Width;
		}
		// For angles in (-180, 0), y grows by the height.
		if (angle > -180.0 && angle < 0.0)
		{
			y += (double)size.Height;
		}
		double middle = (double)(baseAngle - sweepAngle / 2f) * 3.141592653589793 / 180.0 % 6.283185307179586;
		double offsetX = (double)distance * Math.Cos(middle);
		double offsetY = (double)distance * Math.Sin(middle);
		x += offsetX;
		y += offsetY;
		return new RectangleF((float)x, (float)y, size.Width, size.Height);
	}

	/// <summary>
	/// For each point whose ᜈ().ᜇ() equals sprᵰ.ᜉ, flags its label and, if uzv is still empty, sets
	/// the leader anchors from the label's current rectangle. Does nothing when the chart check
	/// fails.
	/// </summary>
	private static void ᜀ(auh chart, double length)
	{
		sprἤ points = chart.ᜏ();
		// The leader length is length scaled by wgj; the overloads below use the same factor.
		double lineLength = length * (double)wgj;
		if (!chart.__nb90eea43b1018d208bd0d121())
		{
			return;
		}
		for (int index = 0; index < points.Count; index++)
		{
			if (points.ᜀ(index).ᜈ().ᜇ() == sprᵰ.ᜉ)
			{
				bpa label = points.ᜁ(index).ᜠ();
				label.uzy = true;
				if (label.uzv.IsEmpty)
				{
					if (label.ᜊ())
					{
						// uzw is the middle of the right edge when ᜊ() holds, otherwise the middle
						// of the left edge; uzv lies lineLength further out on the same horizontal
						// line.
						label.uzw = new PointF(label.uzs.Right, label.uzs.Top + label.uzs.Height / 2f);
						label.uzv = new PointF(label.uzs.Right + (float)lineLength, label.uzw.Y);
					}
					else
					{
						label.uzw = new PointF(label.uzs.X, label.uzs.Y + label.uzs.Height / 2f);
						label.uzv = new PointF(label.uzs.X - (float)lineLength, label.uzw.Y);
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves each listed label away from uzu by the leader length plus shift, scaled by the cosine
	/// and sine of uzx, then sets its anchors. Labels that already have a uzv are left alone.
	/// </summary>
	private static void ᜀ(auh chart, double length, ArrayList groups)
	{
		double lineLength = length * (double)wgj;
		double shift = lineLength;
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList arrayList = (ArrayList)groups[i];
			for (int j = 0; j < arrayList.Count; j++)
			{
				bkf point = chart.ᜏ().ᜁ((int)arrayList[j]);
				bpa label = point.ᜠ();
				label.uzy = true;
				if (label.uzv.IsEmpty)
				{
					if (label.ᜊ())
					{
						// Example: lineLength 10 and uzx 0 give |cos| = 1, so the rectangle's
						// right edge ends 20 left of uzu.X, and |sin| = 0 leaves it vertically
						// centred on uzu.Y.
						label.uzs.X = (float)((double)label.uzu.X - (double)label.uzs.Width - lineLength - shift * Math.Abs(Math.Cos((double)label.uzx)));
					}
					else
					{
						label.uzs.X = (float)((double)label.uzu.X + lineLength + shift * Math.Abs(Math.Cos((double)label.uzx)));
					}
					// ᜂ() picks whether the vertical shift is added (down) or subtracted (up).
					if (label.ᜂ())
					{
						label.uzs.Y = (float)((double)label.uzu.Y + shift * Math.Abs(Math.Sin((double)label.uzx)) - (double)(label.uzs.Height / 2f));
					}
					else
					{
						label.uzs.Y = (float)((double)label.uzu.Y - shift * Math.Abs(Math.Sin((double)label.uzx)) - (double)(label.uzs.Height / 2f));
					}
					if (label.ᜊ())
					{
						label.uzw = new PointF(label.uzs.Right, label.uzs.Top + label.uzs.Height / 2f);
						label.uzv = new PointF(label.uzs.Right + (float)lineLength, label.uzw.Y);
					}
					else
					{
						label.uzw = new PointF(label.uzs.X, label.uzs.Y + label.uzs.Height / 2f);
						label.uzv = new PointF(label.uzs.X - (float)lineLength, label.uzw.Y);
					}
				}
			}
		}
	}

	/// <summary>
	/// Recomputes anchors from the current rectangle for every grouped index not in excluded, with
	/// no uzv check and no change to uzy; excluded is scanned linearly for each index.
	/// </summary>
	private static void ᜀ(auh chart, double length, ArrayList groups, ArrayList excluded)
	{
		double lineLength = length * (double)wgj;
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList arrayList = (ArrayList)groups[i];
			for (int j = 0; j < arrayList.Count; j++)
			{
				bool listed = false;
				for (int k = 0; k < excluded.Count; k++)
				{
					if ((int)arrayList[j] == (int)excluded[k])
					{
						listed = true;
						break;
					}
				}
				if (!listed)
				{
					bkf point = chart.ᜏ().ᜁ((int)arrayList[j]);
					bpa label = point.ᜠ();
					if (label.ᜊ())
					{
						label.uzw = new PointF(label.uzs.Right, label.uzs.Top + label.uzs.Height / 2f);
						label.uzv = new PointF(label.uzs.Right + (float)lineLength, label.uzw.Y);
					}
					else
					{
						label.uzw = new PointF(label.uzs.X, label.uzs.Y + label.uzs.Height / 2f);
						label.uzv = new PointF(label.uzs.X - (float)lineLength, label.uzw.Y);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs ᜁ on each group, then puts every label listed in indexes back to its uzt rectangle and
	/// clears both anchors, leaving those labels with no leader points.
	/// </summary>
	private static void ᜂ(auh chart, ArrayList groups, Rectangle plotArea, Rectangle chartArea, ArrayList indexes)
	{
		for (int i = 0; i < groups.Count; i++)
		{
			ArrayList arrayList = (ArrayList)groups[i];
			ᜁ(chart, arrayList, plotArea, chartArea, indexes);
		}
		// indexes is read after the group calls, so whatever they left in it gets reset.
		for (int j = 0; j < indexes.Count; j++)
		{
			bpa label = chart.ᜏ().ᜁ((int)indexes[j]).ᜠ();
			label.uzs = label.uzt;
			label.uzw = PointF.Empty;
			label.uzv = PointF.Empty;
		}
	}
}
