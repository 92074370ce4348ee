/*
 * Lays out a pie chart where the series' last points are split off into a stacked bar beside the
 * pie, and the bar's total appears as one combined pie slice facing the bar. The method sizes and
 * positions the pie and bar within the bounds, splits the points and sums their values, then walks
 * the pie slices twice to give each point paths through trf() and ᜣ(). It then builds the bar
 * segments, optionally adds two connector lines, and places the labels for the pie slices and the
 * bar segments. Slot 0 of the pie values always holds the combined slice, and pie slot j maps to
 * point j - 1.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using LanvoDex;
using Spire.License;
using System.Web;
using Color = System.Drawing.Color;
using LanvoDex.Graphics;
internal partial struct spr᪴
{
private static void ᜁ(hk renderer, ayr layout, Rectangle bounds, aul series)
{
	int radius = layout.rdk();
	int barSize = layout.ᜉ();
	int spacing = layout.rdl();
	bks otherPoint = series.ᝄ();
	// Leftover width is split evenly on both sides of the pie-plus-bar group. Example: width 400,
	// radius 100, spacing 40 and barSize 50 give space 110, centerX at X+155 and barLeft at X+295,
	// which leaves a 40-pixel gap after the pie's right edge at X+255.
	int space = bounds.Width - (2 * radius + spacing + barSize);
	int centerX = bounds.X + space / 2 + radius;
	int centerY = bounds.Y + bounds.Height / 2;
	int barLeft = bounds.Right - space / 2 - barSize;
	int barCenterY = centerY;
	layout.ᜪ();
	int serieIndex = series.pae();
	sprἢ points = series.ᜏ();
	int n = points.Count;
	int rows;
	int right;

	//==== split points between pie and bar
	if (n == 1)
	{
		rows = 1;
		right = 1;
	}
	else
	{
		// The bar takes sprច.ᜅ(n / 3) points unless ᜧ() is nonzero and ᜰ() is positive, in which
		// case ᜰ() is used, capped at n.
		if (series.ᜧ() == 0 || series.ᜰ() <= 0d)
		{
			right = sprច.ᜅ(n / 3f);
		}
		else
		{
			right = (int)series.ᜰ();
			if (right > n)
				right = n;
		}
		// One extra pie slot is kept for the combined slice. With six points and two in the bar,
		// rows is 5: slots 1 to 4 hold points 0 to 3, and slot 0 holds the bar's total.
		rows = n - right + 1;
	}

	//==== calculate series values
	double[] values = new double[rows];
	double[] sepValues = new double[right];
	double max = 0d;
	double sepMax = 0d;
	double total = 0d;
	for (int k = 0; k < n; k++)
	{
		// Points at index rows - 1 and later go to the bar, and earlier ones shift up one slot in
		// values. Only magnitudes are summed, so negative points count by their absolute value.
		if (k + 1 >= rows)
		{
			sepValues[k + 1 - rows] = Math.Abs(points.ᜀ(k).ᜎ());
			sepMax += sepValues[k + 1 - rows];
		}
		else
		{
			values[k + 1] = Math.Abs(points.ᜀ(k).ᜎ());
			max += values[k + 1];
		}
		total += Math.Abs(points.ᜀ(k).ᜎ());
	}
	// Because slot 0 holds the bar points' sum, max ends equal to total.
	values[0] = sepMax;
	max += sepMax;

	//==== pie slices
	double angle;
	// The start angle centers the combined slice on 0 degrees, facing the bar. A combined value of
	// 30 out of 120 sweeps 90 degrees and starts at -45.
	if (rows == 1)
		angle = 0d;
	else
		angle = max == 0d ? 0d : -Math.Abs(values[0]) / max * 360d / 2d;

	double fraction;
	// The pie radius is divided by 1 plus the series' percentage value, so a value of 25 gives
	// radius / 1.25.
	double pieRadius = (double)radius / (1f + series.__n844e20388dd97f9e974f1348() / 100f);
	RectangleF pieRect = new RectangleF((float)(centerX - pieRadius), (float)(centerY - pieRadius), (float)(2d * pieRadius), (float)(2d * pieRadius));
	double reverseAngle = -angle;
	for (int j = 0; j < values.Length; j++)
	{
		if (values[j] == 0d)
			continue;

		bks point = null;
		if (j != 0)
		{
			point = points.ᜁ(j - 1);
		}
		else if (otherPoint != null)
		{
			// The combined point takes the last entry of a palette generated for n + 1 colors.
			Color[] colors = layout.ᜬ().ᜀ().ᜀ(layout.__n8e460346e8391531988bbcb9(), n + 1);
			Color color = colors[n];
			otherPoint.trf().ᜀ(color);
			point = otherPoint;
		}

		fraction = ᜀ(values[j], max);
		// A zero sweep from the helper is raised to 0.001 so the slice still gets a nonzero path.
		if (fraction == 0d)
			fraction = 0.001;

		// Slot 0 with no combined point still advances both angles, so later slices stay in place.
		if (point == null)
		{
			angle += fraction;
			reverseAngle -= fraction;
			continue;
		}

		// When the point's percentage is positive, the helper call and renderer.ᜃ() bracket the
		// path assignment.
		if (point.__n8e460346e8391531988bbcb9() > 0f)
			ᜀ(point, pieRect, angle, (float)fraction, reverseAngle);

		GraphicsPath slicePath = new GraphicsPath();
		slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)angle, (float)fraction);
		point.trf().ᜀ(slicePath);

		if (point.__n8e460346e8391531988bbcb9() > 0f)
			renderer.ᜃ();

		angle += fraction;
		reverseAngle -= fraction;
	}

	// Both angles are reset, so this second pass, which fills ᜣ() instead of trf(), walks the same
	// slices from the same start.
	if (rows == 1)
		angle = 0d;
	else
		angle = max == 0d ? 0d : -Math.Abs(values[0]) / max * 360d / 2d;

	reverseAngle = -angle;
	for (int j = 0; j < values.Length; j++)
	{
		if (values[j] == 0d)
			continue;

		bks point = null;
		if (j != 0)
			point = points.ᜁ(j - 1);
		else if (otherPoint != null)
			point = otherPoint;

		fraction = ᜀ(values[j], max);
		if (fraction == 0d)
			fraction = 0.001;

		if (point == null)
		{
			angle += fraction;
			reverseAngle -= fraction;
			continue;
		}

		if (point.__n8e460346e8391531988bbcb9() > 0f)
			ᜀ(point, pieRect, angle, (float)fraction, reverseAngle);

		GraphicsPath path = new GraphicsPath();
		// A full 360-degree sweep is added as an arc alone, so the path has no radial edges from
		// the center.
		if (fraction != 360d)
			path.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)angle, (float)fraction);
		else
			path.AddArc(pieRect, (float)angle, (float)fraction);
		point.ᜣ().ᜀ(path);

		if (point.__n8e460346e8391531988bbcb9() > 0f)
			renderer.ᜃ();

		angle += fraction;
		reverseAngle -= fraction;
	}

	//==== bar segments
	double barTop = barCenterY - barSize;
	// Segments stack downward from the bar top, and the bar is 2 * barSize tall. Values 10 and 30
	// with barSize 50 give heights 25 and 75.
	for (int k = 0; k < sepValues.Length; k++)
	{
		if (sepValues[k] == 0d)
			continue;

		// values.Length - 1 + k reverses the split and gives the point's index in the series.
		int pointIndex = values.Length - 1 + k;
		bks point = points.ᜁ(pointIndex);
		double barHeight = Math.Abs(sepValues[k]) / sepMax * 2d * barSize;
		RectangleF barRect = new RectangleF((float)barLeft, (float)barTop, (float)barSize, (float)barHeight);
		point.trf().ᜀ(barRect);
		point.ᜣ().ᜀ(barRect);
		barTop += barHeight;
	}

	//==== lines between pie and bar
	if (series.ᜇ() && max != 0d)
	{
		PointF barTopLeft = new PointF((float)barLeft, (float)(barCenterY - barSize));
		PointF barBottomLeft = new PointF((float)barLeft, (float)(barCenterY + barSize));
		double theta;
		// When the combined slice covers more than half the pie, theta comes from the pie radius,
		// the bar half-height and the distance from the pie center to the bar's left edge, since
		// both share a center y. Otherwise the lines start at the slice edges, half its sweep
		// above and below the horizontal.
		if (Math.Abs(values[0]) / max * 2d * Math.PI > Math.PI)
		{
			double distance = Math.Sqrt(Math.Pow((double)(barCenterY - centerY), 2d) + Math.Pow((double)(barLeft - centerX), 2d));
			theta = Math.Acos(pieRadius / distance) + Math.Asin(barSize / distance);
		}
		else
		{
			theta = Math.Abs(values[0]) / max * Math.PI;
		}

		// Y subtracts the sine because screen y grows downward, and lower mirrors upper across the
		// horizontal.
		PointF upper = new PointF((float)(centerX + pieRadius * Math.Cos(theta)), (float)(centerY - pieRadius * Math.Sin(theta)));
		PointF lower = new PointF((float)(centerX + pieRadius * Math.Cos(-theta)), (float)(centerY - pieRadius * Math.Sin(-theta)));
		// An exploded combined slice moves right, so both line ends shift by its percentage of the
		// pie radius.
		if (otherPoint != null && otherPoint.__n8e460346e8391531988bbcb9() > 0f)
		{
			float offset = (float)(pieRadius * otherPoint.__n8e460346e8391531988bbcb9() / 100d);
			upper.X += offset;
			lower.X += offset;
		}
		series.ᜤ().ᜀ(upper, barTopLeft);
		series.ᜤ().ᜀ(lower, barBottomLeft);
	}

	//==== pie labels
	bph label = series.ᝌ();
	double labelValue = values[0];
	// Label angles run counterclockwise with y up, starting at half the combined sweep, so slot
	// 0's midpoint lands at 0 degrees.
	angle = max == 0d ? 0d : Math.Abs(values[0]) / max * 180d;
	double labelAngle = -angle;
	if (rows == 1)
		angle = 0d;

	float labelScale = layout.__n353581f5e56762bc03effb33();
	for (int k = 0; k < values.Length; k++)
	{
		if (values[k] == 0d)
			continue;

		bks point = null;
		double explosion = 0d;
		if (k != 0)
			point = points.ᜁ(k - 1);
		else if (otherPoint != null)
			point = otherPoint;

		// When no point exists, label keeps the series default or the previous slice's label.
		if (point != null)
		{
			label = point.ᜠ();
			explosion = point.__n8e460346e8391531988bbcb9() / 100f;
		}

		float maxLabelWidth;
		if (label.vbo().ᜣ().ᜂ())
			maxLabelWidth = layout.ᜢ() * 0.175f;
		else
			maxLabelWidth = layout.ᜢ() * 0.2f;

		// labelValue is updated for this slice before the label is measured.
		labelValue = total == 0d ? 0.01 : values[k] / total;
		SizeF ftSize = ᜀ(renderer, layout.ᜪ(), serieIndex, k - 1, labelValue, maxLabelWidth, labelScale, values[0]);
		// Here fraction is recomputed directly in degrees from max rather than through the helper.
		fraction = max == 0d ? 0d : values[k] / max * 360d;

		double explodeOffset = radius * explosion;
		double midAngle = (angle - fraction / 2d) % 360d;
		double theta = midAngle * Math.PI / 180d;
		bool placed = false;
		sprᵮ position = label.__n01485efd6a05ab365aec7ee8();
		double labelX = 0d;
		double labelY = 0d;

		// Offsets are relative to the pie center with y pointing up. The loop repeats only when
		// the default placement falls back to another position.
		while (!placed)
		{
			double labelRadius;
			switch (position)
			{
			// The label is centered at half the radius, and its height is added because y points
			// up here.
			case sprᵮ.ᜁ:
				labelRadius = explodeOffset + pieRadius * 0.5;
				labelX = labelRadius * Math.Cos(theta);
				labelY = labelRadius * Math.Sin(theta);
				labelX -= ftSize.Width / 2f;
				labelY += ftSize.Height / 2f;
				placed = true;
				break;
			case sprᵮ.ᜃ:
				labelRadius = explodeOffset + pieRadius * 0.96;
				labelX = labelRadius * Math.Cos(theta);
				labelY = labelRadius * Math.Sin(theta);
				ᜀ(ref labelX, ref labelY, midAngle, ftSize);
				placed = true;
				break;
			case sprᵮ.ᜄ:
			case sprᵮ.ᜉ:
				labelRadius = explodeOffset + pieRadius * 1.04;
				labelX = labelRadius * Math.Cos(theta);
				labelY = labelRadius * Math.Sin(theta);
				ᜁ(ref labelX, ref labelY, midAngle, ftSize);
				placed = true;
				break;
			default:
				{
					labelRadius = explodeOffset + pieRadius * 0.96;
					labelX = labelRadius * Math.Cos(theta);
					labelY = labelRadius * Math.Sin(theta);
					ᜀ(ref labelX, ref labelY, midAngle, ftSize);
					RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, ftSize.Width, ftSize.Height);
					// The default first tries the inside-end spot, then a best-fit search. If both
					// fail, it switches to ᜄ, which the next pass always places outside.
					if (ᜀ(renderer, (float)labelAngle, (float)angle, (float)fraction, (float)radius, (float)explodeOffset, labelRect, label))
					{
						placed = true;
					}
					else
					{
						PointF bestFit = ᜀ(renderer, (float)labelAngle, (float)angle, (float)fraction, (float)radius, (float)explodeOffset, ftSize, label);
						if (!bestFit.IsEmpty)
						{
							labelX = bestFit.X;
							labelY = bestFit.Y;
							placed = true;
						}
						else
						{
							position = sprᵮ.ᜄ;
						}
					}
					break;
				}
			}
		}

		// The center-relative, y-up offsets are converted to screen coordinates here.
		labelX = centerX + labelX;
		labelY = centerY - labelY;
		// For ᜉ, the computed rectangle goes to vbo() through fjl, fkb() runs, and the final
		// position is read back from fjk.
		if (label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ)
		{
			label.vbo().fjl = new Rectangle(sprច.ᜅ(labelX), sprច.ᜅ(labelY), sprច.ᜅ(ftSize.Width), sprច.ᜅ(ftSize.Height));
			label.vbo().fkb();
			labelX = label.vbo().fjk.X;
			labelY = label.vbo().fjk.Y;
		}

		RectangleF rect = new RectangleF((float)labelX, (float)labelY, ftSize.Width, ftSize.Height);
		ᜀ(renderer, layout, serieIndex, k - 1, labelValue, rect, values[0]);
		angle -= fraction;
		labelAngle += fraction;
	}

	//==== bar labels
	barTop = barCenterY - barSize;
	labelScale = layout.__n353581f5e56762bc03effb33();
	label = series.ᝌ();
	for (int k = 0; k < sepValues.Length; k++)
	{
		if (sepValues[k] == 0d)
			continue;

		bks point = null;
		// This matches the index used by the bar segment loop, and the count check leaves point
		// null when the index is out of range.
		int pointIndex = values.Length + k - 1;
		if (pointIndex < series.ᜏ().Count)
			point = points.ᜁ(pointIndex);
		if (point != null)
			label = point.ᜠ();

		float maxLabelWidth;
		if (label.vbo().ᜣ().ᜂ())
			maxLabelWidth = layout.ᜢ() * 0.175f;
		else
			maxLabelWidth = layout.ᜢ() * 0.2f;

		double barHeight = Math.Abs(sepValues[k]) / sepMax * 2d * barSize;
		double labelX = barLeft;
		double labelY = barTop;
		barTop += barHeight;

		// Bar labels show each segment's share of the whole series total, not of the bar alone.
		labelValue = total == 0d ? 0.01 : sepValues[k] / total;
		SizeF ftSize = ᜀ(renderer, layout.ᜪ(), serieIndex, pointIndex, labelValue, maxLabelWidth, labelScale, values[0]);

		switch (label.__n01485efd6a05ab365aec7ee8())
		{
		// ᜁ centers the label in the segment, and ᜃ centers it horizontally at the segment top.
		// Other positions place it 1 pixel right of the bar, centered vertically.
		case sprᵮ.ᜁ:
			labelX += (barSize - ftSize.Width) / 2f;
			labelY += (barHeight - ftSize.Height) / 2d;
			break;
		case sprᵮ.ᜃ:
			labelX += (barSize - ftSize.Width) / 2f;
			break;
		default:
			labelX = labelX + barSize + 1d;
			labelY += (barHeight - ftSize.Height) / 2d;
			break;
		}

		if (label.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ)
		{
			label.vbo().fjl = new Rectangle(sprច.ᜅ(labelX), sprច.ᜅ(labelY), sprច.ᜅ(ftSize.Width), sprច.ᜅ(ftSize.Height));
			label.vbo().fkb();
			labelX = label.vbo().fjk.X;
			labelY = label.vbo().fjk.Y;
		}

		RectangleF rect = new RectangleF((float)labelX, (float)labelY, ftSize.Width, ftSize.Height);
		ᜀ(renderer, layout, serieIndex, pointIndex, labelValue, rect, values[0]);
	}
}
}
