/*
 * Holds a gradient fill description and turns it into a GDI+ brush for a given path. The fill has
 * a gradient kind, an angle, a collection of colour stops and a corner choice. Each IShapeStyle
 * member forwards to a public accessor for the same field. CreateBrush measures the path and calls
 * BuildColorBlend to build the ColorBlend. It then picks a linear brush or a path gradient brush;
 * some kinds get a rectangle or ellipse from BuildPath. IsSameAs compares all four settings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GradientBrushBuilder : IShapeStyle
{
	private ShadowKind shadowKind;

	private float angle;

	private sprᲺ stops;

	private MarkerKind markerKind;

	public ShadowKind Fill()
	{
		return shadowKind;
	}

	ShadowKind IShapeStyle.LineStyle()
	{
		return Fill();
	}

	public void LineStyle(ShadowKind value)
	{
		shadowKind = value;
	}

	public float LineStyle()
	{
		return angle;
	}

	float IShapeStyle.LineWidth()
	{
		return LineStyle();
	}

	public void SetAngle(float value)
	{
		angle = value;
	}

	void IShapeStyle.LineWidth(float value)
	{
		SetAngle(value);
	}

	internal sprᲺ LineWidth()
	{
		return stops;
	}

	public sprℸ Geometry()
	{
		return stops;
	}

	public MarkerKind GetWrapMode()
	{
		return markerKind;
	}

	MarkerKind IShapeStyle.Fill()
	{
		return GetWrapMode();
	}

	public void Fill(MarkerKind value)
	{
		markerKind = value;
	}

	internal GradientBrushBuilder()
	{
		shadowKind = ShadowKind.ᜀ;
		angle = 0f;
		stops = new sprᲺ();
		markerKind = MarkerKind.ᜄ;
	}

	internal Brush CreateBrush(GraphicsPath path, Pen pen, bool closed, float shade)
	{
		if (pen != null)
		{
			// Widening changes the caller's path in place, so the measured bounds include the
			// pen's stroke width.
			path.Widen(pen);
		}
		RectangleF bounds = sprự.ᜀ(path);
		if (bounds.Width <= 0f || bounds.Height <= 0f)
		{
			// Color.Empty has zero alpha, so an empty or flat shape gets a transparent brush.
			return new SolidBrush(Color.Empty);
		}
		ColorBlend blend = BuildColorBlend(shade);
		if (Fill() == ShadowKind.ᜀ)
		{
			// Red and Green are placeholders, because setting InterpolationColors replaces the two
			// endpoint colours.
			LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, LineStyle());
			linearBrush.InterpolationColors = blend;
			return linearBrush;
		}
		if (Fill() == ShadowKind.ᜁ || Fill() == ShadowKind.ᜂ)
		{
			PathGradientBrush shapedBrush = new PathGradientBrush(BuildPath(bounds));
			shapedBrush.InterpolationColors = blend;
			return shapedBrush;
		}
		PathGradientBrush pathBrush = new PathGradientBrush(path);
		pathBrush.InterpolationColors = blend;
		return pathBrush;
	}

	private ColorBlend BuildColorBlend(float shade)
	{
		ArrayList entries = new ArrayList();
		for (int index = 0; index < stops.Count; index++)
		{
			entries.Add(stops.ᜀ(index));
		}
		entries.Sort(new bkl());
		int count = entries.Count;
		ArrayList colors = new ArrayList();
		ArrayList positions = new ArrayList();
		for (int i = 0; i < count; i++)
		{
			aum stop = (aum)entries[i];
			Color source = stop.ᜀ();
			// shade scales only the RGB channels while alpha is kept, e.g. R=200 with shade 0.5
			// gives 100.
			Color color = Color.FromArgb(source.A, (int)(source.R * shade), (int)(source.G * shade), (int)(source.B * shade));
			float position = (float)(stop.ᜁ() / 100f);
			colors.Add(color);
			positions.Add(position);
			// ColorBlend needs positions that start at 0 and end at 1, so the first and last
			// colours are repeated at the ends. Stops at 20% and 80% give positions [0, 0.2, 0.8,
			// 1]. A single stop at 50% gives [0, 0.5, 1].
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
		// For a path gradient brush, position 0 is the boundary and 1 is the centre. The order is
		// reversed and each position becomes 1 - p, so the first stop ends up at the centre.
		bool reversed = Fill() != ShadowKind.ᜀ;
		for (int x = 0; x < colors.Count; x++)
		{
			int sourceIndex = reversed ? colors.Count - 1 - x : x;
			float position = (float)Convert.ToDouble(positions[sourceIndex]);
			blendColors[x] = (Color)colors[sourceIndex];
			blendPositions[x] = reversed ? 1f - position : position;
		}
		ColorBlend blend = new ColorBlend();
		blend.Colors = blendColors;
		blend.Positions = blendPositions;
		return blend;
	}

	private GraphicsPath BuildPath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		MarkerKind kind = GetWrapMode();
		if (kind == MarkerKind.ᜄ)
		{
			if (Fill() == ShadowKind.ᜁ)
			{
				path.AddRectangle(bounds);
			}
			else
			{
				// Half the diagonal makes the circle pass through the corners of the bounds, e.g.
				// a 6 by 8 box gives radius 5.
				float radius = (float)Math.Sqrt(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f);
				PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				path.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
			}
			return path;
		}
		PointF corner;
		if (kind == MarkerKind.ᜂ)
		{
			corner = new PointF(bounds.Left, bounds.Bottom);
		}
		else if (kind == MarkerKind.ᜃ)
		{
			corner = new PointF(bounds.Right, bounds.Bottom);
		}
		else if (kind == MarkerKind.ᜀ)
		{
			corner = new PointF(bounds.Left, bounds.Top);
		}
		else
		{
			corner = new PointF(bounds.Right, bounds.Top);
		}
		if (Fill() == ShadowKind.ᜁ)
		{
			RectangleF area = RectangleF.Empty;
			// A rectangle twice the size, centred on the chosen corner, places the bounds as one
			// quadrant with the corner at its centre.
			area.X = corner.X - bounds.Width;
			area.Y = corner.Y - bounds.Height;
			area.Width = 2f * bounds.Width;
			area.Height = 2f * bounds.Height;
			path.AddRectangle(area);
		}
		else
		{
			// A radius of the full diagonal lets the circle around the corner reach the opposite
			// corner of the bounds.
			float diagonal = (float)Math.Sqrt(bounds.Width * bounds.Width + bounds.Height * bounds.Height);
			path.AddEllipse(corner.X - diagonal, corner.Y - diagonal, 2f * diagonal, 2f * diagonal);
		}
		return path;
	}

	internal bool IsSameAs(GradientBrushBuilder other)
	{
		if (other == null)
		{
			return false;
		}
		return Fill() == other.Fill()
			&& LineStyle() == other.LineStyle()
			&& GetWrapMode() == other.GetWrapMode()
			&& LineWidth().ᜀ(other.LineWidth());
	}
}
