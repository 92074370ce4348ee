/*
 * Builds a GDI+ fill brush for a shape from the gradient settings in a HyperlinkInfo. CreateBrush
 * sizes the gradient to the path's bounds and calls CreateColorBlend to turn the sorted stops into
 * a blend running from 0 to 1. For circle or rectangle types it also calls CreatePath to build the
 * region a PathGradientBrush spreads over. The info object given to the constructor is the only
 * state, and all three methods read it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

internal partial class GradientBrushFactory2
{
	/// <summary>
	/// Source of the gradient type, angle, shape and stops. Only the reference is kept, so every
	/// brush reads the object's current values.
	/// </summary>
	private HyperlinkInfo info;

	internal GradientBrushFactory2(HyperlinkInfo info)
	{
		this.info = info;
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, Workbook2 workbook, bool flag, float brightness)
	{
		// Widen rewrites the caller's path in place to its stroked outline, so the bounds and any
		// path-shaped gradient also cover the pen's width.
		if (pen != null)
		{
			path.Widen(pen);
		}
		RectangleF bounds = path.GetBounds();
		// A zero or negative width or height leaves no area to spread a gradient over, so a fully
		// transparent solid brush is returned instead.
		if (bounds.Width <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		if (bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend colorBlend = this.CreateColorBlend(workbook, brightness);
		if (this.info.GradientType == DataFormat.Linear)
		{
			// The visible colors come from colorBlend rather than the two endpoint colors. The
			// angle rotates the gradient across the bounds.
			return new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)this.info.GradientAngle)
			{
				InterpolationColors = colorBlend
			};
		}
		if (this.info.GradientType == DataFormat.Circle || this.info.GradientType == DataFormat.Rectangle)
		{
			GraphicsPath graphicsPath = this.CreatePath(bounds);
			return new PathGradientBrush(graphicsPath)
			{
				InterpolationColors = colorBlend
			};
		}
		// Any other type shades along the widened path's own outline instead of a built shape.
		return new PathGradientBrush(path)
		{
			InterpolationColors = colorBlend
		};
	}

	private ColorBlend CreateColorBlend(Workbook2 workbook, float brightness)
	{
		// Stops are copied before sorting, so the order inside info is left unchanged.
		ArrayList sorted = new ArrayList();
		sorted.AddRange(this.info.GradientStops);
		StopComparer comparer = new StopComparer();
		sorted.Sort(comparer);
		int count = sorted.Count;
		ArrayList colors = new ArrayList();
		ArrayList positions = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			ColorStopItem item = (ColorStopItem)sorted[i];
			int argb = item.Transform.Apply(workbook.BaseColorArgb);
			int red = argb & 255;
			int green = (argb & 65280) >> 8;
			int blue = (argb & 16711680) >> 16;
			Color color = Color.FromArgb(item.Alpha * 255 / 100, (int)(red * brightness), (int)(green * brightness), (int)(blue * brightness));
			// The color uses the stop's fill RGB scaled by brightness, with alpha converted from a
			// percentage. Alpha 50 gives 50*255/100 = 127, and R 200 at brightness 0.5 gives 100.
			// A channel pushed past 255 makes Color.FromArgb throw.
			red = item.Fill.Color.R;
			green = item.Fill.Color.G;
			blue = item.Fill.Color.B;
			color = Color.FromArgb(item.Alpha * 255 / 100, (int)(red * brightness), (int)(green * brightness), (int)(blue * brightness));
			float position = (float)(item.Position / 100d);
			colors.Add(color);
			positions.Add(position);
			// GDI+ needs blend positions to begin at 0 and end at 1, so the first and last colors
			// are repeated there. Stops at 20 and 70 become 0, 0.2, 0.7, 1, and a single stop at
			// 50 becomes 0, 0.5, 1.
			if (i == 0 && position != 0f)
			{
				colors.Insert(0, color);
				positions.Insert(0, 0);
			}
			if (i == count - 1 && position != 1f)
			{
				colors.Add(color);
				positions.Add(1);
			}
		}
		Color[] blendColors = new Color[colors.Count];
		float[] blendPositions = new float[positions.Count];
		// A PathGradientBrush blend runs from the outline (0) to the center (1). For non-linear
		// types the list is therefore reversed and mirrored, which puts the first stop at the
		// center: 0, 0.2, 0.7, 1 becomes 0, 0.3, 0.8, 1 with the colors in reverse order.
		bool reverse = this.info.GradientType != DataFormat.Linear;
		for (int j = 0; j < colors.Count; j++)
		{
			int source = j;
			if (reverse)
			{
				source = colors.Count - 1 - j;
			}
			Color color = (Color)colors[source];
			float position = (float)Convert.ToDouble(positions[source]);
			if (reverse)
			{
				position = 1f - position;
			}
			blendColors[j] = color;
			blendPositions[j] = position;
		}
		ColorBlend colorBlend = new ColorBlend();
		colorBlend.Colors = blendColors;
		colorBlend.Positions = blendPositions;
		return colorBlend;
	}

	private GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// A centered circle uses half the diagonal as its radius so it passes through all four
		// corners of the bounds. For example, 60 by 80 bounds give radius 50.
		if (this.info.GradientShape == PathShape.Center)
		{
			if (this.info.GradientType != DataFormat.Rectangle)
			{
				float radius = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
				PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				graphicsPath.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
			}
			else
			{
				graphicsPath.AddRectangle(bounds);
			}
			return graphicsPath;
		}
		// Any shape other than the three named corners, including TopRight, anchors at the
		// top-right corner.
		PointF point = PointF.Empty;
		if (this.info.GradientShape == PathShape.BottomLeft)
		{
			point = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (this.info.GradientShape == PathShape.BottomRight)
		{
			point = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (this.info.GradientShape == PathShape.TopLeft)
		{
			point = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			point = new PointF(bounds.Right, bounds.Top);
		}
		if (this.info.GradientType != DataFormat.Rectangle)
		{
			// Using the full diagonal as the radius lets the circle around the corner reach the
			// opposite corner, for example 100 for 60 by 80 bounds. The rectangle case doubles the
			// bounds around the corner, so the bounds fill one quadrant of it.
			float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			graphicsPath.AddEllipse(point.X - radius, point.Y - radius, 2f * radius, 2f * radius);
		}
		else
		{
			RectangleF rectangle = RectangleF.Empty;
			rectangle.X = point.X - bounds.Width;
			rectangle.Y = point.Y - bounds.Height;
			rectangle.Width = 2f * bounds.Width;
			rectangle.Height = 2f * bounds.Height;
			graphicsPath.AddRectangle(rectangle);
		}
		return graphicsPath;
	}
}
