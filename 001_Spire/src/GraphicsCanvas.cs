/*
 * Wraps a System.Drawing Graphics object behind the RenderContext type, so drawing, clipping,
 * transform and text-measurement calls pass one-for-one to the stored Surface. Almost every member
 * simply delegates. The Rectangle-based DrawString overloads convert to RectangleF and reuse the
 * float overloads. The MeasureString overloads run under a lock taken on LockProvider.rek(), and
 * the SetClip overloads that take a RenderContext accept only another GraphicsCanvas. Surface is
 * set by the Graphics-taking constructor and left null by the parameterless one, so forwarding
 * members throw NullReferenceException until it is assigned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal abstract partial class GraphicsCanvas : RenderContext
{
    /// <summary>
    /// The wrapped drawing surface that every forwarding member calls into. It is protected so
    /// derived classes can assign or replace it. It is only held here, never created or disposed in
    /// this class.
    /// </summary>
    protected Graphics Surface;
	/// <summary>
	/// Backing field for ActiveSettings, exposed as protected so derived classes can reach it
	/// without the property.
	/// </summary>
	protected ITextMeasure activeSettings;
	/// <summary>
	/// Plain get/set over activeSettings with no validation, so null is accepted and stored as is.
	/// </summary>
	public ITextMeasure ActiveSettings
	{
		get
		{
			return activeSettings;
		}
		set
		{
			activeSettings = value;
		}
	}
	/// <summary>
	/// Returns the wrapped Graphics itself, not a copy. The SetClip overloads call this on another
	/// canvas to copy that canvas's clip.
	/// </summary>
	public Graphics GetSurface()
	{
		return Surface;
	}
	/// <summary>
	/// Fills the whole surface with the color, ignoring the current clip's bounds only as far as
	/// Graphics.Clear does; the transform does not matter for a clear.
	/// </summary>
	public void Clear(Color color)
	{
        Surface.Clear(color);
	}
	/// <summary>
	/// Arc angles are in degrees, measured clockwise from the x-axis of the bounding rectangle, for
	/// example startAngle 0 with sweepAngle 90 draws the lower-right quarter.
	/// </summary>
	public void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle)
	{
        Surface.DrawArc(pen, rect, startAngle, sweepAngle);
	}
	public void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
        Surface.DrawArc(pen, rect, startAngle, sweepAngle);
	}
	public void DrawArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
	{
        Surface.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
	}
	public void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
	{
        Surface.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
	}
	/// <summary>
	/// A single cubic Bezier: pt1 and pt4 are the end points, pt2 and pt3 are the control points
	/// that pull the curve but are not reached.
	/// </summary>
	public void DrawBezier(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4)
	{
        Surface.DrawBezier(pen, pt1, pt2, pt3, pt4);
	}
	public void DrawBezier(Pen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4)
	{
        Surface.DrawBezier(pen, pt1, pt2, pt3, pt4);
	}
	public void DrawBezier(Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
	{
        Surface.DrawBezier(pen, x1, y1, x2, y2, x3, y3, x4, y4);
	}
	/// <summary>
	/// Points must number 3n+1. For example, 7 points give 2 connected curves, with the end of each
	/// curve being the start of the next.
	/// </summary>
	public void DrawBeziers(Pen pen, Point[] points)
	{
        Surface.DrawBeziers(pen, points);
	}
	public void DrawBeziers(Pen pen, PointF[] points)
	{
        Surface.DrawBeziers(pen, points);
	}
	/// <summary>
	/// Draws a cardinal spline through every point and back to the first, so the shape is closed
	/// without repeating the first point.
	/// </summary>
	public void DrawClosedCurve(Pen pen, Point[] points)
	{
        Surface.DrawClosedCurve(pen, points);
	}
	public void DrawClosedCurve(Pen pen, PointF[] points)
	{
        Surface.DrawClosedCurve(pen, points);
	}
	public void DrawClosedCurve(Pen pen, Point[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode)
	{
        Surface.DrawClosedCurve(pen, points, tension, fillMode);
	}
	public void DrawClosedCurve(Pen pen, PointF[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode)
	{
        Surface.DrawClosedCurve(pen, points, tension, fillMode);
	}
	/// <summary>
	/// Cardinal spline through the points with the default tension. A tension of 0 in the overloads
	/// below gives straight segments, and larger values bend the curve more.
	/// </summary>
	public void DrawCurve(Pen pen, Point[] points)
	{
        Surface.DrawCurve(pen, points);
	}
	public void DrawCurve(Pen pen, PointF[] points)
	{
        Surface.DrawCurve(pen, points);
	}
	public void DrawCurve(Pen pen, Point[] points, float tension)
	{
        Surface.DrawCurve(pen, points, tension);
	}
	public void DrawCurve(Pen pen, PointF[] points, float tension)
	{
        Surface.DrawCurve(pen, points, tension);
	}
	/// <summary>
	/// Draws only numberOfSegments segments starting at points[offset], while the other points
	/// still shape the tangents. For example, 5 points with offset 1 and 2 segments draw from
	/// points[1] through points[3].
	/// </summary>
	public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments)
	{
        Surface.DrawCurve(pen, points, offset, numberOfSegments);
	}
	public void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension)
	{
        Surface.DrawCurve(pen, points, offset, numberOfSegments, tension);
	}
	public void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension)
	{
        Surface.DrawCurve(pen, points, offset, numberOfSegments, tension);
	}
	/// <summary>
	/// The ellipse is inscribed in the bounding rectangle, so width and height are diameters, not
	/// radii.
	/// </summary>
	public void DrawEllipse(Pen pen, Rectangle rect)
	{
        Surface.DrawEllipse(pen, rect);
	}
	public void DrawEllipse(Pen pen, RectangleF rect)
	{
        Surface.DrawEllipse(pen, rect);
	}
	public void DrawEllipse(Pen pen, int x, int y, int width, int height)
	{
        Surface.DrawEllipse(pen, x, y, width, height);
	}
	public void DrawEllipse(Pen pen, float x, float y, float width, float height)
	{
        Surface.DrawEllipse(pen, x, y, width, height);
	}
	/// <summary>
	/// Draws the image at its own size, with its top-left corner placed at the point.
	/// </summary>
	public void DrawImage(Image image, Point point)
	{
        Surface.DrawImage(image, point);
	}
	public void DrawImage(Image image, PointF point)
	{
        Surface.DrawImage(image, point);
	}
	/// <summary>
	/// Scales the whole image to fill the rectangle, so the aspect ratio is kept only if the
	/// rectangle has the image's proportions.
	/// </summary>
	public void DrawImage(Image image, Rectangle rect)
	{
        Surface.DrawImage(image, rect);
	}
	public void DrawImage(Image image, RectangleF rect)
	{
        Surface.DrawImage(image, rect);
	}
	public void DrawImage(Image image, int x, int y)
	{
        Surface.DrawImage(image, x, y);
	}
	public void DrawImage(Image image, float x, float y)
	{
        Surface.DrawImage(image, x, y);
	}
	public void DrawImage(Image image, int x, int y, int width, int height)
	{
        Surface.DrawImage(image, x, y, width, height);
	}
	public void DrawImage(Image image, float x, float y, float width, float height)
	{
        Surface.DrawImage(image, x, y, width, height);
	}
	/// <summary>
	/// Copies the source area given in srcUnit and scales it into destRect. For example, a 50x50
	/// pixel source drawn into a 100x100 destRect is shown at twice its size.
	/// </summary>
	public void DrawImage(Image image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit)
	{
        Surface.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit);
	}
	public void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
	{
        Surface.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit);
	}
	public void DrawImage(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit)
	{
        Surface.DrawImage(image, destRect, srcRect, srcUnit);
	}
	public void DrawImage(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
	{
        Surface.DrawImage(image, destRect, srcRect, srcUnit);
	}
	/// <summary>
	/// Draws a line with both end points in world coordinates, so the current Transform applies to
	/// them.
	/// </summary>
	public void DrawLine(Pen pen, Point pt1, Point pt2)
	{
        Surface.DrawLine(pen, pt1, pt2);
	}
	public void DrawLine(Pen pen, PointF pt1, PointF pt2)
	{
        Surface.DrawLine(pen, pt1, pt2);
	}
	public void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
	{
        Surface.DrawLine(pen, x1, y1, x2, y2);
	}
	public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
	{
        Surface.DrawLine(pen, x1, y1, x2, y2);
	}
	/// <summary>
	/// Connects consecutive points with straight lines and does not close the figure, so n points
	/// give n-1 segments.
	/// </summary>
	public void DrawLines(Pen pen, Point[] points)
	{
        Surface.DrawLines(pen, points);
	}
	public void DrawLines(Pen pen, PointF[] points)
	{
        Surface.DrawLines(pen, points);
	}
	/// <summary>
	/// Strokes every figure of the path with the pen. FillPath below fills the same path with a
	/// brush instead.
	/// </summary>
	public void DrawPath(Pen pen, GraphicsPath path)
	{
        Surface.DrawPath(pen, path);
	}
	/// <summary>
	/// Outline of a pie wedge, meaning the arc plus two radii back to the center of the bounding
	/// rectangle. The angles work as in DrawArc.
	/// </summary>
	public void DrawPie(Pen pen, Rectangle rect, float startAngle, float sweepAngle)
	{
        Surface.DrawPie(pen, rect, startAngle, sweepAngle);
	}
	public void DrawPie(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
        Surface.DrawPie(pen, rect, startAngle, sweepAngle);
	}
	public void DrawPie(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
	{
        Surface.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
	}
	public void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
	{
        Surface.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
	}
	/// <summary>
	/// Unlike DrawLines, the last point is joined back to the first, so n points give n edges.
	/// </summary>
	public void DrawPolygon(Pen pen, Point[] points)
	{
        Surface.DrawPolygon(pen, points);
	}
	public void DrawPolygon(Pen pen, PointF[] points)
	{
        Surface.DrawPolygon(pen, points);
	}
    /// <summary>
    /// The rectangle overloads take only Rectangle or separate coordinates, while DrawRectangles
    /// also accepts RectangleF arrays.
    /// </summary>
    public void DrawRectangle(Pen pen, Rectangle rect)
    {
        Surface.DrawRectangle(pen, rect);
    }
    public void DrawRectangle(Pen pen, int x, int y, int width, int height)
    {
        Surface.DrawRectangle(pen, x, y, width, height);
    }
    public void DrawRectangle(Pen pen, float x, float y, float width, float height)
    {
        Surface.DrawRectangle(pen, x, y, width, height);
    }
	public void DrawRectangles(Pen pen, Rectangle[] rects)
	{
        Surface.DrawRectangles(pen, rects);
	}
	public void DrawRectangles(Pen pen, RectangleF[] rects)
	{
        Surface.DrawRectangles(pen, rects);
	}
    /// <summary>
    /// Text starts at the point with no wrapping. The layout-rectangle overloads wrap and clip the
    /// text to their rectangle.
    /// </summary>
    public void DrawString(string text, Font font, Brush brush, PointF point)
    {
        Surface.DrawString(text, font, brush, point);
    }
    public void DrawString(string text, Font font, Brush brush, RectangleF layoutRect)
    {
        Surface.DrawString(text, font, brush, layoutRect);
    }
    public void DrawString(string text, Font font, Brush brush, PointF point, StringFormat format)
    {
        Surface.DrawString(text, font, brush, point, format);
    }
    public void DrawString(string text, Font font, Brush brush, RectangleF layoutRect, StringFormat format)
    {
        Surface.DrawString(text, font, brush, layoutRect, format);
    }
    public void DrawString(string text, Font font, Brush brush, float x, float y)
    {
        Surface.DrawString(text, font, brush, x, y);
    }
    public void DrawString(string text, Font font, Brush brush, float x, float y, StringFormat format)
    {
        Surface.DrawString(text, font, brush, x, y, format);
    }
	/// <summary>
	/// Turns the integer rectangle into a RectangleF and calls the RectangleF overload, so both
	/// overloads lay out text alike. For example, Rectangle(10, 20, 100, 30) becomes
	/// RectangleF(10f, 20f, 100f, 30f).
	/// </summary>
	public void DrawString(string text, Font font, Brush brush, Rectangle layoutRect)
	{
        RectangleF layout = new RectangleF((float)layoutRect.X, (float)layoutRect.Y, (float)layoutRect.Width, (float)layoutRect.Height);
        DrawString(text, font, brush, layout);
	}
	/// <summary>
	/// Same conversion as the overload above, then forwards with the StringFormat so alignment and
	/// wrapping flags still apply.
	/// </summary>
	public void DrawString(string text, Font font, Brush brush, Rectangle layoutRect, StringFormat format)
	{
        RectangleF layout = new RectangleF((float)layoutRect.X, (float)layoutRect.Y, (float)layoutRect.Width, (float)layoutRect.Height);
        DrawString(text, font, brush, layout, format);
	}
	/// <summary>
	/// Takes the rectangle out of the current clip, so later drawing inside it is masked until the
	/// clip is reset or replaced.
	/// </summary>
	public void ExcludeClip(Rectangle rect)
	{
        Surface.ExcludeClip(rect);
	}
	public void ExcludeClip(Region region)
	{
        Surface.ExcludeClip(region);
	}
	/// <summary>
	/// Fills the region inside a closed cardinal spline through the points. The fillMode overloads
	/// pick Alternate or Winding for self-crossing shapes.
	/// </summary>
	public void FillClosedCurve(Brush brush, Point[] points)
	{
        Surface.FillClosedCurve(brush, points);
	}
	public void FillClosedCurve(Brush brush, PointF[] points)
	{
        Surface.FillClosedCurve(brush, points);
	}
	public void FillClosedCurve(Brush brush, Point[] points, System.Drawing.Drawing2D.FillMode fillMode)
	{
        Surface.FillClosedCurve(brush, points, fillMode);
	}
	public void FillClosedCurve(Brush brush, PointF[] points, System.Drawing.Drawing2D.FillMode fillMode)
	{
        Surface.FillClosedCurve(brush, points, fillMode);
	}
	public void FillClosedCurve(Brush brush, Point[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension)
	{
        Surface.FillClosedCurve(brush, points, fillMode, tension);
	}
	public void FillClosedCurve(Brush brush, PointF[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension)
	{
        Surface.FillClosedCurve(brush, points, fillMode, tension);
	}
	public void FillEllipse(Brush brush, Rectangle rect)
	{
        Surface.FillEllipse(brush, rect);
	}
	public void FillEllipse(Brush brush, RectangleF rect)
	{
        Surface.FillEllipse(brush, rect);
	}
	public void FillEllipse(Brush brush, int x, int y, int width, int height)
	{
        Surface.FillEllipse(brush, x, y, width, height);
	}
	public void FillEllipse(Brush brush, float x, float y, float width, float height)
	{
        Surface.FillEllipse(brush, x, y, width, height);
	}
	/// <summary>
	/// Fills the interior of every figure in the path, closing any open figure to do so.
	/// </summary>
	public void FillPath(Brush brush, GraphicsPath path)
	{
        Surface.FillPath(brush, path);
	}
	public void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle)
	{
        Surface.FillPie(brush, rect, startAngle, sweepAngle);
	}
	public void FillPie(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
	{
        Surface.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
	}
	public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
	{
        Surface.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
	}
	/// <summary>
	/// Fills the polygon closed from the last point to the first. Without a fillMode the default
	/// Alternate rule decides the fill of overlapping areas.
	/// </summary>
	public void FillPolygon(Brush brush, Point[] points)
	{
        Surface.FillPolygon(brush, points);
	}
	public void FillPolygon(Brush brush, PointF[] points)
	{
        Surface.FillPolygon(brush, points);
	}
    public void FillPolygon(Brush brush, Point[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        Surface.FillPolygon(brush, points, fillMode);
    }
    public void FillPolygon(Brush brush, PointF[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        Surface.FillPolygon(brush, points, fillMode);
    }
	public void FillRectangle(Brush brush, Rectangle rect)
	{
        Surface.FillRectangle(brush, rect);
	}
	public void FillRectangle(Brush brush, RectangleF rect)
	{
        Surface.FillRectangle(brush, rect);
	}
	public void FillRectangle(Brush brush, int x, int y, int width, int height)
	{
        Surface.FillRectangle(brush, x, y, width, height);
	}
	public void FillRectangle(Brush brush, float x, float y, float width, float height)
	{
        Surface.FillRectangle(brush, x, y, width, height);
	}
	public void FillRectangles(Brush brush, Rectangle[] rects)
	{
        Surface.FillRectangles(brush, rects);
	}
	public void FillRectangles(Brush brush, RectangleF[] rects)
	{
        Surface.FillRectangles(brush, rects);
	}
	/// <summary>
	/// Fills the region in the current world coordinates, clipped by the current clip like any
	/// other fill.
	/// </summary>
	public void FillRegion(Brush brush, Region region)
	{
        Surface.FillRegion(brush, region);
	}
	/// <summary>
	/// Asks GDI+ to run pending operations without waiting for them to finish. The overload below
	/// takes FlushIntention.Sync to wait for them to finish.
	/// </summary>
	public void Flush()
	{
        Surface.Flush();
	}
	public void Flush(FlushIntention intention)
	{
        Surface.Flush(intention);
	}
	/// <summary>
	/// Returns the closest color the surface can actually show, which differs from the input only
	/// on limited-palette surfaces.
	/// </summary>
	public Color GetNearestColor(Color color)
	{
        return Surface.GetNearestColor(color);
	}
	/// <summary>
	/// Narrows the current clip to its overlap with the rectangle, so calling this repeatedly can
	/// only shrink the clip.
	/// </summary>
	public void IntersectClip(Rectangle rect)
	{
        Surface.IntersectClip(rect);
	}
	public void IntersectClip(RectangleF rect)
	{
        Surface.IntersectClip(rect);
	}
	public void IntersectClip(Region region)
	{
        Surface.IntersectClip(region);
	}
	/// <summary>
	/// Tests against the visible clip region in world coordinates. For example, it returns false
	/// for a point outside the clip even if it lies inside the surface.
	/// </summary>
	public bool IsVisible(Point point)
	{
        return Surface.IsVisible(point);
	}
	public bool IsVisible(PointF point)
	{
        return Surface.IsVisible(point);
	}
	public bool IsVisible(Rectangle rect)
	{
        return Surface.IsVisible(rect);
	}
	public bool IsVisible(RectangleF rect)
	{
        return Surface.IsVisible(rect);
	}
	public bool IsVisible(int x, int y)
	{
        return Surface.IsVisible(x, y);
	}
	public bool IsVisible(float x, float y)
	{
        return Surface.IsVisible(x, y);
	}
	public bool IsVisible(int x, int y, int width, int height)
	{
        return Surface.IsVisible(x, y, width, height);
	}
	public bool IsVisible(float x, float y, float width, float height)
	{
        return Surface.IsVisible(x, y, width, height);
	}
	/// <summary>
	/// Returns one Region per character range set on the StringFormat. Unlike MeasureString, it
	/// does not take the LockProvider lock.
	/// </summary>
	public Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format)
	{
        return Surface.MeasureCharacterRanges(text, font, layoutRect, format);
	}
	/// <summary>
	/// Measurement runs while holding the lock on the object returned by LockProvider.rek().
	/// MeasureString calls that lock the same object then run one at a time, while drawing calls
	/// here take no lock.
	/// </summary>
	public SizeF MeasureString(string text, Font font)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font);
        }
        return size;
	}
	/// <summary>
	/// layoutArea bounds the measurement. Text wider than its width wraps, and the returned height
	/// grows to fit the lines.
	/// </summary>
	public SizeF MeasureString(string text, Font font, SizeF layoutArea)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font, layoutArea);
        }
        return size;
	}
	/// <summary>
	/// width is the maximum line width in world units before wrapping, with no height limit.
	/// </summary>
	public SizeF MeasureString(string text, Font font, int width)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font, width);
        }
        return size;
	}
	/// <summary>
	/// origin only places the layout. The StringFormat flags, such as direction or no-wrap, change
	/// the measured size.
	/// </summary>
	public SizeF MeasureString(string text, Font font, PointF origin, StringFormat format)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font, origin, format);
        }
        return size;
	}
	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font, layoutArea, format);
        }
        return size;
	}
	public SizeF MeasureString(string text, Font font, int width, StringFormat format)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font, width, format);
        }
        return size;
	}
	/// <summary>
	/// Both out values are assigned by the inner call while the lock is still held, before the size
	/// is returned. For example, text that overflows layoutArea gives a charactersFitted lower than
	/// its length.
	/// </summary>
	public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
	{
        SizeF size;
        lock (LockProvider.rek())
        {
            size = Surface.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
        }
        return size;
	}
	/// <summary>
	/// Combines the matrix into the current transform, by default in prepend order, so it applies
	/// before the existing transform.
	/// </summary>
	public void MultiplyTransform(Matrix matrix)
	{
        Surface.MultiplyTransform(matrix);
	}
	public void MultiplyTransform(Matrix matrix, MatrixOrder order)
	{
        Surface.MultiplyTransform(matrix, order);
	}
	/// <summary>
	/// Sets the clip back to an infinite region, removing any earlier SetClip, IntersectClip or
	/// ExcludeClip.
	/// </summary>
	public void ResetClip()
	{
        Surface.ResetClip();
	}
	public void ResetTransform()
	{
        Surface.ResetTransform();
	}
	/// <summary>
	/// Restores transform, clip and quality settings to the GraphicsState returned by an earlier
	/// Save. Restoring a state also discards any state saved after it.
	/// </summary>
	public void Restore(GraphicsState state)
	{
        Surface.Restore(state);
	}
	/// <summary>
	/// The angle is in degrees, clockwise on screen, about the current origin. TranslateTransform
	/// first to rotate around another point.
	/// </summary>
	public void RotateTransform(float angle)
	{
        Surface.RotateTransform(angle);
	}
	public void RotateTransform(float angle, MatrixOrder order)
	{
        Surface.RotateTransform(angle, order);
	}
	/// <summary>
	/// Captures the current transform, clip and rendering settings as a token for Restore. Pair
	/// each Save with a Restore to undo temporary changes.
	/// </summary>
	public GraphicsState Save()
	{
        return Surface.Save();
	}
	/// <summary>
	/// Scales later drawing. For example, sx 2 and sy 1 draw a 10x10 rectangle as 20x10 in device
	/// units.
	/// </summary>
	public void ScaleTransform(float sx, float sy)
	{
        Surface.ScaleTransform(sx, sy);
	}
	public void ScaleTransform(float sx, float sy, MatrixOrder order)
	{
        Surface.ScaleTransform(sx, sy, order);
	}
	public void SetClip(GraphicsPath path)
	{
        Surface.SetClip(path);
	}
	/// <summary>
	/// Copies the clip of another canvas's Graphics into this one. Any RenderContext that is not a
	/// GraphicsCanvas has no Graphics to copy, so it throws InvalidOperationException instead.
	/// </summary>
	public void SetClip(RenderContext context)
	{
        if (context is GraphicsCanvas)
        {
            Surface.SetClip(((GraphicsCanvas)context).GetSurface());
        }
        else
        {
            throw new InvalidOperationException();
        }
	}
	public void SetClip(Rectangle rect)
	{
        Surface.SetClip(rect);
	}
	public void SetClip(RectangleF rect)
	{
        Surface.SetClip(rect);
	}
	public void SetClip(GraphicsPath path, CombineMode combineMode)
	{
        Surface.SetClip(path, combineMode);
	}
	/// <summary>
	/// Same type check as the overload above. The other canvas's clip is merged with the current
	/// clip by combineMode, such as Intersect or Union, instead of replacing it.
	/// </summary>
	public void SetClip(RenderContext context, CombineMode combineMode)
	{
        if (context is GraphicsCanvas)
        {
            Surface.SetClip(((GraphicsCanvas)context).GetSurface(), combineMode);
        }
        else
        {
            throw new InvalidOperationException();
        }
	}
	public void SetClip(Rectangle rect, CombineMode combineMode)
	{
        Surface.SetClip(rect, combineMode);
	}
	public void SetClip(RectangleF rect, CombineMode combineMode)
	{
        Surface.SetClip(rect, combineMode);
	}
	public void SetClip(Region region, CombineMode combineMode)
	{
        Surface.SetClip(region, combineMode);
	}
	/// <summary>
	/// Converts the array in place between world, page and device coordinates using the current
	/// transform, page unit and page scale. No new array is returned.
	/// </summary>
	public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] points)
	{
        Surface.TransformPoints(destSpace, srcSpace, points);
	}
	public void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] points)
	{
        Surface.TransformPoints(destSpace, srcSpace, points);
	}
	/// <summary>
	/// Shifts the clip region by dx and dy without changing the transform, so clip and drawing can
	/// go out of step.
	/// </summary>
	public void TranslateClip(int dx, int dy)
	{
        Surface.TranslateClip(dx, dy);
	}
	public void TranslateClip(float dx, float dy)
	{
        Surface.TranslateClip(dx, dy);
	}
	/// <summary>
	/// Moves the origin for later drawing. For example, dx 10 and dy 5 make a point drawn at (0, 0)
	/// appear at (10, 5).
	/// </summary>
	public void TranslateTransform(float dx, float dy)
	{
        Surface.TranslateTransform(dx, dy);
	}
	public void TranslateTransform(float dx, float dy, MatrixOrder order)
	{
        Surface.TranslateTransform(dx, dy, order);
	}
	/// <summary>
	/// Reads and replaces the whole clip region of the wrapped surface. Setting it replaces the
	/// current clip, much like SetClip without a combine mode.
	/// </summary>
	public Region Clip
	{
		get
		{
            return Surface.Clip;
		}
		set
		{
            Surface.Clip = value;
		}
	}
	/// <summary>
	/// Bounding box of the clip in world coordinates, which may be larger than the clip itself when
	/// the clip is not rectangular.
	/// </summary>
	public RectangleF ClipBounds
	{
		get
		{
            return Surface.ClipBounds;
		}
	}
	/// <summary>
	/// Horizontal resolution of the surface in dots per inch. It is used when converting PageUnit
	/// values such as Inch or Point into pixels.
	/// </summary>
	public float DpiX
	{
		get
		{
            return Surface.DpiX;
		}
	}
	public float DpiY
	{
		get
		{
            return Surface.DpiY;
		}
	}
	/// <summary>
	/// True only when the clip region has no area, in which case no drawing appears.
	/// </summary>
	public bool IsClipEmpty
	{
		get
		{
            return Surface.IsClipEmpty;
		}
	}
	/// <summary>
	/// True when the clip intersected with the surface's visible area is empty. That can happen
	/// even if IsClipEmpty is false.
	/// </summary>
	public bool IsVisibleClipEmpty
	{
		get
		{
            return Surface.IsVisibleClipEmpty;
		}
	}
	/// <summary>
	/// Sets the unit of world coordinates. For example, with Millimeter and PageScale 1 a 10-unit
	/// line is 10 mm long on the device.
	/// </summary>
	public GraphicsUnit PageUnit
	{
		get
		{
            return Surface.PageUnit;
		}
		set
		{
            Surface.PageUnit = value;
		}
	}
	/// <summary>
	/// Multiplies world units after PageUnit is applied. For example, PageScale 2 makes every drawn
	/// size twice as large.
	/// </summary>
	public float PageScale
	{
		get
		{
            return Surface.PageScale;
		}
		set
		{
            Surface.PageScale = value;
		}
	}
	/// <summary>
	/// Origin for dither and hatch-brush patterns, so neighbouring fills line up their patterns.
	/// </summary>
	public Point RenderingOrigin
	{
		get
		{
            return Surface.RenderingOrigin;
		}
		set
		{
            Surface.RenderingOrigin = value;
		}
	}
	/// <summary>
	/// Controls antialiasing of lines, curves and fill edges, but not of text. TextRenderingHint
	/// below controls text.
	/// </summary>
	public SmoothingMode SmoothingMode
	{
		get
		{
            return Surface.SmoothingMode;
		}
		set
		{
            Surface.SmoothingMode = value;
		}
	}
	public TextRenderingHint TextRenderingHint
	{
		get
		{
            return Surface.TextRenderingHint;
		}
		set
		{
            Surface.TextRenderingHint = value;
		}
	}
	/// <summary>
	/// Gets or sets the world transform that the Multiply, Rotate, Scale and Translate methods
	/// change step by step.
	/// </summary>
	public Matrix Transform
	{
		get
		{
            return Surface.Transform;
		}
		set
		{
            Surface.Transform = value;
		}
	}
	/// <summary>
	/// Bounds of the clip intersected with the visible area of the surface, in world coordinates.
	/// </summary>
	public RectangleF VisibleClipBounds
	{
		get
		{
            return Surface.VisibleClipBounds;
		}
	}
	/// <summary>
	/// Controls blending quality when semi-transparent pixels are composited onto the surface.
	/// </summary>
	public CompositingQuality CompositingQuality
	{
		get
		{
            return Surface.CompositingQuality;
		}
		set
		{
            Surface.CompositingQuality = value;
		}
	}
	/// <summary>
	/// Gamma adjustment for antialiased text. GDI+ accepts values from 0 to 12.
	/// </summary>
	public int TextContrast
	{
		get
		{
            return Surface.TextContrast;
		}
		set
		{
            Surface.TextContrast = value;
		}
	}
	/// <summary>
	/// Derived classes supply these four steps. No member here calls them, so the order in which
	/// they must run is fixed only by the derived classes.
	/// </summary>
	public abstract void Initialize();
	public abstract Bitmap ToBitmap();
	public abstract void Finish();
	public abstract void Present();
    /// <summary>
    /// Leaves Surface null, so every forwarding member throws NullReferenceException until Surface
    /// is assigned.
    /// </summary>
    public GraphicsCanvas()
    {

    }
	/// <summary>
	/// Keeps the given Graphics as Surface without copying it. Calls then draw straight onto the
	/// caller's Graphics, and disposing it stays with the caller.
	/// </summary>
	public GraphicsCanvas(Graphics graphics)
	{
        Surface = graphics;
	}
}
