/*
 * Builds a GDI+ gradient brush that fits a path's bounds, from the stop list held in colorStops.
 * CreateBrush widens and measures the path, gets a ColorBlend from BuildColorBlend, then picks a
 * brush type by the list's kind. Rectangular and radial kinds fill a shape from CreateFillPath,
 * linear kinds use a LinearGradientBrush at the list's angle, and any other kind fills the path
 * itself. The record argument is passed along but never read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial class GradientBrushFactory
{
	private ColorStopList colorStops;

	internal GradientBrushFactory(ColorStopList stopList)
	{
		colorStops = stopList;
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, WorksheetRecord record, bool unused, float colorFactor)
	{
		RectangleF bounds = new RectangleF();
		// Widen replaces the caller's path with its outline under the pen, so the changed path is
		// measured and, in the fallback branch, filled.
		if (pen != null)
		{
			path.Widen(pen);
		}
		bounds = path.GetBounds();
		// A zero-area path gives a fully transparent solid brush instead of a gradient.
		if (bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend blend = BuildColorBlend(record, colorFactor);
		if (colorStops.GetKind() == TierKind.Rectangular)
		{
			GraphicsPath fillPath = CreateFillPath(bounds);
			PathGradientBrush pathGradientBrush = new PathGradientBrush(fillPath);
			pathGradientBrush.InterpolationColors = blend;
			return pathGradientBrush;
		}
		if (colorStops.GetKind() == TierKind.Radial)
		{
			GraphicsPath fillPath2 = CreateFillPath(bounds);
			PathGradientBrush pathGradientBrush2 = new PathGradientBrush(fillPath2);
			pathGradientBrush2.InterpolationColors = blend;
			return pathGradientBrush2;
		}
		if (colorStops.GetKind() == TierKind.Linear)
		{
			// InterpolationColors overwrites Red and Green on the next line, so only the bounds
			// and the angle shape this brush.
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)colorStops.GetAngle());
			linearGradientBrush.InterpolationColors = blend;
			return linearGradientBrush;
		}
		PathGradientBrush shapeBrush = new PathGradientBrush(path);
		shapeBrush.InterpolationColors = blend;
		return shapeBrush;
	}

	private ColorBlend BuildColorBlend(WorksheetRecord record, float colorFactor)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange(colorStops.GetStops());
		StopOrderComparer comparer = new StopOrderComparer();
		arrayList.Sort(comparer);
		int count = arrayList.Count;
		ArrayList colors = new ArrayList();
		ArrayList positions = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			FillStyle2 style = (FillStyle2)arrayList[i];
			Color color = style.GetColor().Color;
			int red = color.R;
			Color color2 = style.GetColor().Color;
			int green = color2.G;
			Color color3 = style.GetColor().Color;
			int blue = color3.B;
			// Alpha comes from the stop's percent, so 50 gives 50*255/100 = 127 by integer
			// division. Each channel is scaled by colorFactor, which must keep it within 0–255.
			Color stopColor = Color.FromArgb(style.GetPercent() * 255 / 100, (int)(red * colorFactor), (int)(green * colorFactor), (int)(blue * colorFactor));
			float position = (float)((double)style.GetScale() / 100.0);
			colors.Add(stopColor);
			positions.Add(position);
			// Pads both ends so the blend spans 0 to 1. A single stop at scale 40 gives positions
			// 0, 0.4, 1, all in one color.
			if (i == 0 && position != 0f)
			{
				colors.Insert(0, stopColor);
				positions.Insert(0, 0);
			}
			if (i == count - 1 && position != 1f)
			{
				colors.Add(stopColor);
				positions.Add(1);
			}
		}
		Color[] blendColors = new Color[colors.Count];
		float[] blendPositions = new float[positions.Count];
		// Path gradients run from the boundary at 0 to the center at 1, so non-linear kinds are
		// read back to front and mirrored: 0, 0.4, 1 becomes 0, 0.6, 1.
		bool reversed = colorStops.GetKind() != TierKind.Linear;
		for (int k = 0; k < colors.Count; k++)
		{
			int index = reversed ? colors.Count - 1 - k : k;
			Color entryColor = (Color)colors[index];
			float entryPosition = (float)Convert.ToDouble(positions[index]);
			blendColors[k] = entryColor;
			blendPositions[k] = reversed ? 1f - entryPosition : entryPosition;
		}
		ColorBlend colorBlend = new ColorBlend();
		colorBlend.Colors = blendColors;
		colorBlend.Positions = blendPositions;
		return colorBlend;
	}

	private GraphicsPath CreateFillPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF point = default(PointF);
		if (colorStops.GetDirection() == DashKind.Center)
		{
			if (colorStops.GetKind() == TierKind.Rectangular)
			{
				graphicsPath.AddRectangle(bounds);
				return graphicsPath;
			}
			// With half the diagonal as the radius, the circle passes through all four corners; a
			// 6 by 8 box gives 5.
			float num = (float)System.Math.Sqrt(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f);
			PointF pointF = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
			graphicsPath.AddEllipse(pointF.X - num, pointF.Y - num, 2f * num, 2f * num);
			return graphicsPath;
		}
		if (colorStops.GetDirection() == DashKind.BottomLeft)
		{
			point = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (colorStops.GetDirection() == DashKind.BottomRight)
		{
			point = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (colorStops.GetDirection() == DashKind.TopLeft)
		{
			point = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			point = new PointF(bounds.Right, bounds.Top);
		}
		if (colorStops.GetKind() == TierKind.Rectangular)
		{
			RectangleF empty = RectangleF.Empty;
			empty.X = point.X - bounds.Width;
			empty.Y = point.Y - bounds.Height;
			empty.Width = 2f * bounds.Width;
			empty.Height = 2f * bounds.Height;
			graphicsPath.AddRectangle(empty);
			return graphicsPath;
		}
		// With the full diagonal as the radius, a circle centered on one corner reaches the
		// opposite one; 6 by 8 gives 10.
		float num2 = (float)System.Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
		graphicsPath.AddEllipse(point.X - num2, point.Y - num2, 2f * num2, 2f * num2);
		return graphicsPath;
	}
}
