/*
 * Holds a fill's gradient settings (mode, angle, stops and anchor shape) and turns them into a
 * GDI+ brush. CreateBrush widens and measures the path, then builds a ColorBlend from the sorted
 * stops through CreateColorBlend. It then returns a LinearGradientBrush or a PathGradientBrush,
 * calling CreatePath for circle and rectangle modes. IsSameAs compares two settings field by field
 * and compares the stop lists by content.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class GradientBrushSettings
{
	private GradientMode mode;

	private float angle;

	/// <summary>
	/// Created once in the constructor and never replaced. Stops and InternalStops both return this
	/// same collection, so callers edit it in place.
	/// </summary>
	private ColorStopCollection stops;

	private GradientShape shape;

	public GradientMode Mode
	{
		get { return this.mode; }
		set { this.mode = value; }
	}

	public float Angle
	{
		get { return this.angle; }
		set { this.angle = value; }
	}

	internal ColorStopCollection InternalStops
	{
		get { return this.stops; }
	}

	public ColorStopCollection Stops
	{
		get { return this.stops; }
	}

	public GradientShape Shape
	{
		get { return this.shape; }
		set { this.shape = value; }
	}

	/// <summary>
	/// The defaults give a linear gradient at angle 0, anchored at the center, with no stops.
	/// </summary>
	internal GradientBrushSettings()
	{
		this.mode = GradientMode.Linear;
		this.angle = 0f;
		this.stops = new ColorStopCollection();
		this.shape = GradientShape.Center;
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, bool flag, float brightness)
	{
		// Widen rewrites the caller's path to its stroked outline, so the brush also covers the
		// pen's width.
		if (pen != null)
		{
			path.Widen(pen);
		}
		RectangleF bounds = PathBounds.GetBounds(path);
		// With no width or height there is no area for a gradient, so a transparent solid brush is
		// returned.
		if (bounds.Width <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		if (bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend colorBlend = this.CreateColorBlend(brightness);
		if (this.Mode == GradientMode.Linear)
		{
			// LinearGradientBrush takes the angle in degrees. The colors come only from
			// colorBlend.
			return new LinearGradientBrush(bounds, Color.Red, Color.Green, this.Angle)
			{
				InterpolationColors = colorBlend
			};
		}
		if (this.Mode == GradientMode.Rectangle || this.Mode == GradientMode.Circle)
		{
			GraphicsPath graphicsPath = this.CreatePath(bounds);
			return new PathGradientBrush(graphicsPath)
			{
				InterpolationColors = colorBlend
			};
		}
		// Other modes shade along the widened path's own outline rather than a built shape.
		return new PathGradientBrush(path)
		{
			InterpolationColors = colorBlend
		};
	}

	private ColorBlend CreateColorBlend(float brightness)
	{
		ArrayList sorted = new ArrayList();
		// Stops are copied out before sorting, so the collection's own order stays unchanged.
		for (int index = 0; index < this.stops.Count; index++)
		{
			sorted.Add(this.stops.GetStop(index));
		}
		StopComparer comparer = new StopComparer();
		sorted.Sort(comparer);
		int count = sorted.Count;
		ArrayList colors = new ArrayList();
		ArrayList positions = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			ColorStop stop = (ColorStop)sorted[i];
			Color stopColor = stop.Color;
			// Alpha is taken from the stop color as it is, while RGB is scaled by brightness.
			// Brightness 0.5 turns R 200 into 100, and a factor that pushes a channel past 255
			// makes Color.FromArgb throw.
			Color color = Color.FromArgb((int)stopColor.A, (int)(stopColor.R * brightness), (int)(stopColor.G * brightness), (int)(stopColor.B * brightness));
			float position = (float)(stop.Position / 100f);
			colors.Add(color);
			positions.Add(position);
			// Blend positions must start at 0 and end at 1, so the edge colors are repeated there.
			// Stops at 20 and 70 become 0, 0.2, 0.7, 1, and a single stop at 50 becomes 0, 0.5, 1.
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
		// Path brushes place position 0 at the outline and 1 at the center. Reversing and
		// mirroring puts the first stop at the center: 0, 0.2, 0.7, 1 becomes 0, 0.3, 0.8, 1 with
		// the colors reversed.
		bool reverse = this.Mode != GradientMode.Linear;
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
		if (this.Shape == GradientShape.Center)
		{
			if (this.Mode != GradientMode.Rectangle)
			{
				// Half the diagonal as the radius makes the circle pass through every corner of
				// the bounds, for example radius 50 for 60 by 80 bounds.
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
		// Any shape not matched below, including TopRight, anchors at the top-right corner.
		PointF point = PointF.Empty;
		if (this.Shape == GradientShape.BottomLeft)
		{
			point = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (this.Shape == GradientShape.BottomRight)
		{
			point = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (this.Shape == GradientShape.TopLeft)
		{
			point = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			point = new PointF(bounds.Right, bounds.Top);
		}
		if (this.Mode != GradientMode.Rectangle)
		{
			// The full diagonal as the radius lets the circle around the corner reach the opposite
			// corner, for example 100 for 60 by 80 bounds.
			float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			graphicsPath.AddEllipse(point.X - radius, point.Y - radius, 2f * radius, 2f * radius);
		}
		else
		{
			// The rectangle is twice the size of the bounds and centered on the corner. A
			// bottom-right corner at (60,80) with 60 by 80 bounds gives the rectangle
			// (0,0,120,160), so the bounds fill the quadrant facing inward.
			RectangleF rectangle = RectangleF.Empty;
			rectangle.X = point.X - bounds.Width;
			rectangle.Y = point.Y - bounds.Height;
			rectangle.Width = 2f * bounds.Width;
			rectangle.Height = 2f * bounds.Height;
			graphicsPath.AddRectangle(rectangle);
		}
		return graphicsPath;
	}

	/// <summary>
	/// Angles are compared as exact floats, and the stops must match by content through
	/// ContentEquals rather than by reference. A null other is never equal.
	/// </summary>
	internal bool IsSameAs(GradientBrushSettings other)
	{
		if (other == null)
		{
			return false;
		}
		if (this.Mode != other.Mode)
		{
			return false;
		}
		if (this.Angle != other.Angle)
		{
			return false;
		}
		if (this.Shape != other.Shape)
		{
			return false;
		}
		if (this.Mode != other.Mode)
		{
			return false;
		}
		if (!this.InternalStops.ContentEquals(other.InternalStops))
		{
			return false;
		}
		return true;
	}
}
