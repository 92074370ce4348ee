/*
 * Turns gradient settings into GDI+ brushes that fit a path. CreateBrush widens the path by the
 * pen when one is given, takes its bounds, and builds a ColorBlend from the sorted stops. It then
 * returns a linear brush, a path brush over a synthetic rectangle or circle, or a path brush over
 * the path itself. GradientBrushFactory keeps its settings in its own fields. BrushFactory2 runs
 * the same steps but reads type, angle, anchor and stops from a ColorScaleModel, with colors taken
 * from CellFill2 entries.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections;
internal partial class GradientBrushFactory
{
	/// <summary>
	/// Selects the brush kind in CreateBrush; any non-Linear value also reverses the blend.
	/// </summary>
	private spr4968 gradientType;
	private float angle;
	/// <summary>
	/// Both getters return this same instance, so callers change the stops in place.
	/// </summary>
	private ColorStopCollection stops;
	/// <summary>
	/// Anchor of the synthetic rectangle or circle path; Center places it around the middle of the
	/// bounds.
	/// </summary>
	private spr13307 shape;

	public spr4968 GetGradientType()
	{
		return this.gradientType;
	}
	public void SetGradientType(spr4968 value)
	{
		this.gradientType = value;
	}
	public float GetAngle()
	{
		return this.angle;
	}
	public void SetAngle(float value)
	{
		this.angle = value;
	}
	internal ColorStopCollection GetStopsInternal()
	{
		return this.stops;
	}
	public ColorStopCollection GetStops()
	{
		return this.stops;
	}
	public spr13307 GetShape()
	{
		return this.shape;
	}
	public void SetShape(spr13307 value)
	{
		this.shape = value;
	}

	internal GradientBrushFactory()
	{
		gradientType = spr4968.Linear;
		angle = 0f;
		stops = new ColorStopCollection();
		shape = spr13307.Center;
	}
	/// <summary>
	/// A non-null pen widens the caller's path in place, so the brush also covers the stroke.
	/// Zero-width or zero-height bounds yield a SolidBrush of Color.Empty instead of a gradient
	/// over an empty area.
	/// </summary>
	internal Brush CreateBrush(GraphicsPath path, Pen pen, bool reserved, float brightness)
	{
		if(pen != null)
		{
			path.Widen(pen);
		}
		RectangleF bounds = PathBounds.adsg(path);
		if(bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend blend = this.CreateColorBlend(brightness);
		spr4968 type = this.GetGradientType();
		if(type == spr4968.Linear)
		{
			// The angle is in degrees, as LinearGradientBrush expects; the blend set next supplies
			// the colors.
			LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)this.GetAngle());
			linearBrush.InterpolationColors = blend;
			return linearBrush;
		}
		if(type == spr4968.Rectangle || type == spr4968.Circle)
		{
			GraphicsPath gradientPath = this.CreateGradientPath(bounds);
			PathGradientBrush shapedBrush = new PathGradientBrush(gradientPath);
			shapedBrush.InterpolationColors = blend;
			return shapedBrush;
		}
		// Types other than Linear, Rectangle and Circle shade along the outline of the widened
		// path itself.
		PathGradientBrush pathBrush = new PathGradientBrush(path);
		pathBrush.InterpolationColors = blend;
		return pathBrush;
	}
	/// <summary>
	/// Stops are copied and sorted by spr5148. Each RGB channel is multiplied by brightness and
	/// alpha is kept, so brightness must keep every channel within 0..255, which Color.FromArgb
	/// requires.
	/// </summary>
	private ColorBlend CreateColorBlend(float brightness)
	{
		ArrayList sorted = new ArrayList();
		for(int index = 0; index < this.stops.Count; index++)
		{
			sorted.Add(this.stops.amvi(index));
		}
		sorted.Sort(new spr5148());
		int count = sorted.Count;
		ArrayList colorList = new ArrayList();
		ArrayList positionList = new ArrayList();
		for(int i = 0; i < count; i++)
		{
			ColorStop stop = (ColorStop)sorted[i];
			Color stopColor = stop.bbfk();
			Color color = Color.FromArgb((int)stopColor.A, (int)(stopColor.R * brightness), (int)(stopColor.G * brightness), (int)(stopColor.B * brightness));
			// Percent becomes a fraction. Stops at 20 and 70 give [0.2, 0.7]; copies of the end
			// colors are added at 0 and 1, giving [0, 0.2, 0.7, 1], since a ColorBlend must start
			// at 0 and end at 1. A single stop at 50 gets both copies.
			float position = (float)(stop.bbfl() / 100f);
			colorList.Add(color);
			positionList.Add(position);
			if(i == 0 && position != 0f)
			{
				colorList.Insert(0, color);
				positionList.Insert(0, 0);
			}
			if(i == count - 1 && position != 1f)
			{
				colorList.Add(color);
				positionList.Add(1);
			}
		}
		Color[] colors = new Color[colorList.Count];
		float[] positions = new float[positionList.Count];
		// PathGradientBrush puts position 0 at the boundary and 1 at the center. Reversing the
		// order and mapping p to 1-p turns [A 0, B 0.2, C 1] into [C 0, B 0.8, A 1], which keeps
		// the first stop at the center.
		bool reversed = this.GetGradientType() != spr4968.Linear;
		for(int j = 0; j < colorList.Count; j++)
		{
			int source = j;
			if(reversed)
			{
				source = colorList.Count - 1 - j;
			}
			Color c = (Color)colorList[source];
			float p = (float)Convert.ToDouble(positionList[source]);
			colors[j] = c;
			positions[j] = reversed ? 1f - p : p;
		}
		ColorBlend colorBlend = new ColorBlend();
		colorBlend.Colors = colors;
		colorBlend.Positions = positions;
		return colorBlend;
	}
	private GraphicsPath CreateGradientPath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		if(this.GetShape() == spr13307.Center)
		{
			if(this.GetGradientType() == spr4968.Rectangle)
			{
				path.AddRectangle(bounds);
			}
			else
			{
				// Half the diagonal makes the circle pass through the corners; bounds of 60x80
				// give a radius of 50.
				float radius = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
				PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				path.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
			}
			return path;
		}
		PointF origin;
		switch(this.GetShape())
		{
		case spr13307.TopLeft:
			origin = new PointF(bounds.Left, bounds.Top);
			break;
		case spr13307.BottomLeft:
			origin = new PointF(bounds.Left, bounds.Bottom);
			break;
		case spr13307.BottomRight:
			origin = new PointF(bounds.Right, bounds.Bottom);
			break;
		// TopRight and any value not listed above anchor at the top-right corner.
		default:
			origin = new PointF(bounds.Right, bounds.Top);
			break;
		}
		// For a corner anchor, a rectangle twice the size is centered on that corner, so the
		// bounds fill one quadrant. A circle uses the full diagonal (100 for 60x80) so it reaches
		// the opposite corner.
		if(this.GetGradientType() == spr4968.Rectangle)
		{
			RectangleF area = RectangleF.Empty;
			area.X = origin.X - bounds.Width;
			area.Y = origin.Y - bounds.Height;
			area.Width = 2f * bounds.Width;
			area.Height = 2f * bounds.Height;
			path.AddRectangle(area);
		}
		else
		{
			float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			path.AddEllipse(origin.X - radius, origin.Y - radius, 2f * radius, 2f * radius);
		}
		return path;
	}
	/// <summary>
	/// Returns false for null. The angle is compared with exact float equality, and stops are
	/// compared through ContentEquals.
	/// </summary>
	internal bool IsSameAs(GradientBrushFactory other)
	{
		if(other == null)
		{
			return false;
		}
		if(this.GetGradientType() != other.GetGradientType())
		{
			return false;
		}
		if(this.GetAngle() != other.GetAngle())
		{
			return false;
		}
		if(this.GetShape() != other.GetShape())
		{
			return false;
		}
		if(this.GetGradientType() != other.GetGradientType())
		{
			return false;
		}
		if(!this.GetStopsInternal().ContentEquals(other.GetStopsInternal()))
		{
			return false;
		}
		return true;
	}
}
/// <summary>
/// Produces the same brushes as GradientBrushFactory, reading its settings from the model: tuv is
/// the type, tux the angle, tuw the anchor and tuq the fills.
/// </summary>
internal class BrushFactory2
{
	private ColorScaleModel model;
	internal BrushFactory2(ColorScaleModel model)
	{
		this.model = model;
	}
	internal Brush CreateBrush(GraphicsPath path, Pen pen, WorkbookContext context, bool reserved, float brightness)
	{
		if(pen != null)
		{
			path.Widen(pen);
		}
		// Bounds come from GraphicsPath.GetBounds here rather than from PathBounds.adsg.
		RectangleF bounds = path.GetBounds();
		if(bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return new SolidBrush(Color.Empty);
		}
		ColorBlend blend = this.CreateColorBlend(context, brightness);
		spr6265 type = this.model.tuv();
		if(type == spr6265.Linear)
		{
			LinearGradientBrush linearBrush = new LinearGradientBrush(bounds, Color.Red, Color.Green, (float)this.model.tux());
			linearBrush.InterpolationColors = blend;
			return linearBrush;
		}
		if(type == spr6265.Rectangle || type == spr6265.Circle)
		{
			GraphicsPath gradientPath = this.CreateGradientPath(bounds);
			PathGradientBrush shapedBrush = new PathGradientBrush(gradientPath);
			shapedBrush.InterpolationColors = blend;
			return shapedBrush;
		}
		PathGradientBrush pathBrush = new PathGradientBrush(path);
		pathBrush.InterpolationColors = blend;
		return pathBrush;
	}
	private ColorBlend CreateColorBlend(WorkbookContext context, float brightness)
	{
		ArrayList sorted = new ArrayList();
		sorted.AddRange((ICollection)this.model.tuq());
		sorted.Sort(new spr5148());
		int count = sorted.Count;
		ArrayList colorList = new ArrayList();
		ArrayList positionList = new ArrayList();
		for(int i = 0; i < count; i++)
		{
			CellFill2 fill = (CellFill2)sorted[i];
			int colorValue = fill.Effects.gzl(context.lnk());
			// The masks take the low, second and third bytes, so 0x00102030 gives red 48, green 32
			// and blue 16.
			int red = colorValue & 255;
			int green = (colorValue & 65280) >> 8;
			int blue = (colorValue & 16711680) >> 16;
			Color color = Color.FromArgb(fill.Percent() * 255 / 100, (int)(red * brightness), (int)(green * brightness), (int)(blue * brightness));
			Color fillColor = fill.Color().Color;
			red = fillColor.R;
			green = fillColor.G;
			blue = fillColor.B;
			// Alpha is Percent scaled to 0..255 with integer division, so 50 gives 127.
			color = Color.FromArgb(fill.Percent() * 255 / 100, (int)(red * brightness), (int)(green * brightness), (int)(blue * brightness));
			// Ratio is a percentage; the padding at 0 and 1 below follows the same rule as in
			// GradientBrushFactory.
			float position = (float)(fill.Ratio() / 100d);
			colorList.Add(color);
			positionList.Add(position);
			if(i == 0 && position != 0f)
			{
				colorList.Insert(0, color);
				positionList.Insert(0, 0);
			}
			if(i == count - 1 && position != 1f)
			{
				colorList.Add(color);
				positionList.Add(1);
			}
		}
		Color[] colors = new Color[colorList.Count];
		float[] positions = new float[positionList.Count];
		// Same reversal for path brushes, so the first sorted fill stays at the center.
		bool reversed = this.model.tuv() != spr6265.Linear;
		for(int j = 0; j < colorList.Count; j++)
		{
			int source = j;
			if(reversed)
			{
				source = colorList.Count - 1 - j;
			}
			Color c = (Color)colorList[source];
			float p = (float)Convert.ToDouble(positionList[source]);
			colors[j] = c;
			positions[j] = reversed ? 1f - p : p;
		}
		ColorBlend colorBlend = new ColorBlend();
		colorBlend.Colors = colors;
		colorBlend.Positions = positions;
		return colorBlend;
	}
	/// <summary>
	/// Uses the same geometry as GradientBrushFactory.CreateGradientPath, anchored by the model's
	/// tuw value.
	/// </summary>
	private GraphicsPath CreateGradientPath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		if(this.model.tuw() == spr9304.Center)
		{
			if(this.model.tuv() == spr6265.Rectangle)
			{
				path.AddRectangle(bounds);
			}
			else
			{
				float radius = (float)Math.Sqrt((double)(bounds.Width / 2f * bounds.Width / 2f + bounds.Height / 2f * bounds.Height / 2f));
				PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
				path.AddEllipse(center.X - radius, center.Y - radius, 2f * radius, 2f * radius);
			}
			return path;
		}
		PointF origin;
		switch(this.model.tuw())
		{
		case spr9304.TopLeft:
			origin = new PointF(bounds.Left, bounds.Top);
			break;
		case spr9304.BottomLeft:
			origin = new PointF(bounds.Left, bounds.Bottom);
			break;
		case spr9304.BottomRight:
			origin = new PointF(bounds.Right, bounds.Bottom);
			break;
		default:
			origin = new PointF(bounds.Right, bounds.Top);
			break;
		}
		if(this.model.tuv() == spr6265.Rectangle)
		{
			RectangleF area = RectangleF.Empty;
			area.X = origin.X - bounds.Width;
			area.Y = origin.Y - bounds.Height;
			area.Width = 2f * bounds.Width;
			area.Height = 2f * bounds.Height;
			path.AddRectangle(area);
		}
		else
		{
			float radius = (float)Math.Sqrt((double)(bounds.Width * bounds.Width + bounds.Height * bounds.Height));
			path.AddEllipse(origin.X - radius, origin.Y - radius, 2f * radius, 2f * radius);
		}
		return path;
	}
}
