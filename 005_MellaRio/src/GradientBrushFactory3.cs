/*
 * Builds a GDI+ brush that fills a path with a multi-stop gradient. CreateBrush can widen the path
 * by the pen, takes its bounds, and gets colors and positions from CreateColorBlend, which reads
 * the owner's stops. The GradientKind from owner.sxs() selects the brush. Linear gives a linear
 * brush angled by owner.sxu(). Rectangle or Circle gives a path brush over a shape from
 * CreateGradientPath. Any other kind gives a path brush over the given path itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GradientBrushFactory3
{
	private ContainerOwner owner;

	internal GradientBrushFactory3(ContainerOwner owner)
	{
		this.owner = owner;
	}

	internal Brush CreateBrush(GraphicsPath graphicsPath, Pen pen, RecordContext colors, bool color, float f)
	{
		if (pen != null)
		{
			// Widen changes the caller's path in place, turning it into the outline of the stroke.
			graphicsPath.Widen(pen);
		}
		RectangleF bounds = graphicsPath.GetBounds();
		// A gradient cannot span an empty rectangle, so a transparent solid brush is returned
		// instead.
		if (bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend colorBlend = CreateColorBlend(colors, f);
		GradientKind kind = owner.sxs();
		if (kind == GradientKind.Linear)
		{
			// Setting InterpolationColors below overrides these two end colors.
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)owner.sxu());
			linearGradientBrush.InterpolationColors = colorBlend;
			return linearGradientBrush;
		}
		if (kind == GradientKind.Rectangle || kind == GradientKind.Circle)
		{
			GraphicsPath path = CreateGradientPath(bounds);
			PathGradientBrush pathGradientBrush = new PathGradientBrush(path);
			pathGradientBrush.InterpolationColors = colorBlend;
			return pathGradientBrush;
		}
		// Here the gradient follows the shape's own outline.
		PathGradientBrush pathGradientBrush2 = new PathGradientBrush(graphicsPath);
		pathGradientBrush2.InterpolationColors = colorBlend;
		return pathGradientBrush2;
	}

	private ColorBlend CreateColorBlend(RecordContext colors, float f)
	{
		ArrayList arrayList = new ArrayList();
		arrayList.AddRange((ICollection)owner.sxn());
		StopComparer comparer = new StopComparer();
		// Stops are sorted with StopComparer before positions are read.
		arrayList.Sort(comparer);
		int count = arrayList.Count;
		ArrayList colorList = new ArrayList();
		ArrayList positionList = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			CellFormat9 stop = (CellFormat9)arrayList[i];
			int rgb = stop.lqa.gpx(colors.kug());
			int red = rgb & 0xFF;
			int green = (rgb & 0xFF00) >> 8;
			int blue = (rgb & 0xFF0000) >> 16;
			Color stopColor = Color.FromArgb(stop.lqf() * 255 / 100, (int)((float)red * f), (int)((float)green * f), (int)((float)blue * f));
			red = stop.lqd().Color.R;
			green = stop.lqd().Color.G;
			blue = stop.lqd().Color.B;
			// Alpha is a percent scaled to 0..255 by integer division, so 50 gives 127. RGB is
			// multiplied by f, and FromArgb throws if any result leaves 0..255.
			stopColor = Color.FromArgb(stop.lqf() * 255 / 100, (int)((float)red * f), (int)((float)green * f), (int)((float)blue * f));
			// A stop value of 25 becomes position 0.25.
			float position = (float)(stop.lqc() / 100.0);
			colorList.Add(stopColor);
			positionList.Add(position);
			// A ColorBlend must run from 0 to 1, so the end colors are repeated. Stops at 0.2 and
			// 0.8 give positions 0, 0.2, 0.8 and 1.
			if (i == 0 && position != 0f)
			{
				colorList.Insert(0, stopColor);
				positionList.Insert(0, 0);
			}
			if (i == count - 1 && position != 1f)
			{
				colorList.Add(stopColor);
				positionList.Add(1);
			}
		}
		Color[] colors2 = new Color[colorList.Count];
		float[] positions = new float[positionList.Count];
		bool reverse = owner.sxs() != GradientKind.Linear;
		for (int j = 0; j < colorList.Count; j++)
		{
			int index = reverse ? colorList.Count - 1 - j : j;
			Color blendColor = (Color)colorList[index];
			float blendPosition = (float)Convert.ToDouble(positionList[index]);
			colors2[j] = blendColor;
			positions[j] = reverse ? 1f - blendPosition : blendPosition;
		}
		ColorBlend colorBlend = new ColorBlend();
		colorBlend.Colors = colors2;
		colorBlend.Positions = positions;
		return colorBlend;
	}

	private GraphicsPath CreateGradientPath(RectangleF rect)
	{
		GraphicsPath graphicsPath2 = new GraphicsPath();
		PathShape2 shape = owner.sxt();
		if (shape == PathShape2.Center)
		{
			if (owner.sxs() != GradientKind.Rectangle)
			{
				// Half the diagonal makes the circle reach the corners: a 6x8 rectangle gives
				// radius 5.
				float radius = (float)Math.Sqrt((double)(rect.Width / 2f * rect.Width / 2f + rect.Height / 2f * rect.Height / 2f));
				PointF center = new PointF(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
				graphicsPath2.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
			}
			else
			{
				graphicsPath2.AddRectangle(rect);
			}
			return graphicsPath2;
		}
		PointF point = PointF.Empty;
		if (shape == PathShape2.BottomLeft)
		{
			point = new PointF(rect.Left, rect.Bottom);
		}
		else if (shape == PathShape2.BottomRight)
		{
			point = new PointF(rect.Right, rect.Bottom);
		}
		else if (shape == PathShape2.TopLeft)
		{
			point = new PointF(rect.Left, rect.Top);
		}
		else
		{
			point = new PointF(rect.Right, rect.Top);
		}
		if (owner.sxs() != GradientKind.Rectangle)
		{
			// The full diagonal lets the circle reach the far corner: 6x8 gives radius 10.
			float radius2 = (float)Math.Sqrt((double)(rect.Width * rect.Width + rect.Height * rect.Height));
			graphicsPath2.AddEllipse(point.X - radius2, point.Y - radius2, 2f * radius2, 2f * radius2);
		}
		else
		{
			// This is a rectangle twice the size centered on the corner, so the bounds fill one
			// quadrant of it.
			RectangleF emptyRect = RectangleF.Empty;
			emptyRect.X = point.X - rect.Width;
			emptyRect.Y = point.Y - rect.Height;
			emptyRect.Width = 2f * rect.Width;
			emptyRect.Height = 2f * rect.Height;
			graphicsPath2.AddRectangle(emptyRect);
		}
		return graphicsPath2;
	}
}
