/*
 * Wraps a GraphicsPath built from four points, fills and outlines it according to a chart element,
 * and tests whether a point lies inside it. Contains passes the path's points to an odd-even
 * ray-crossing test.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathShape : IDisposable
{
	private bool disposed;

	private static byte[] pathTypes;

	public static readonly PathShape Empty;

	private GraphicsPath path = new GraphicsPath();

	protected PathShape()
	{
	}

	public PathShape(PointF point1, PointF point2, PointF point3, PointF point4, bool closed)
	{
		// The shared template is cloned so that setting the closed bit never changes the static
		// array used by later shapes.
		byte[] array = (byte[])pathTypes.Clone();
		if (closed)
		{
			array[3] = (byte)(array[3] | 0x80u);
		}
		path = new GraphicsPath(new PointF[4]
		{
			point1,
			point2,
			point3,
			point4
		}, array);
	}

	~PathShape()
	{
		Dispose12(false);
	}

	public void Dispose()
	{
		Dispose12(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose12(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			path.Dispose();
		}
		disposed = true;
	}

	public void Draw(RenderContext2 context, Pen pen, Brush brush, ChartElement2 element)
	{
		if (element != null && element.GetLayout().ᜁ())
		{
			brush = BrushFactory.ᜀ(element.GetLayout(), sprự.ᜀ(path), 0.5f);
		}
		// With a null element nothing is drawn, and the fill and the outline are each gated by
		// their own check.
		if (element != null && (int)element.GetLayout().ᜉ() != 0)
		{
			context.ᜀ(brush, path);
		}
		if (element != null && element.GetAxis().ᜆ())
		{
			context.ᜀ(pen, path);
		}
	}

	public bool Contains(PointF point)
	{
		if (path.PointCount != 0 && path.PathPoints.Length != 0)
		{
			return IsPointInPolygon(point, path.PathPoints);
		}
		return false;
	}

	public static bool IsPointInPolygon(PointF point, PointF[] polygon)
	{
		// Counts the edges crossed by a ray from the point toward larger Y, and an odd count means
		// inside. For example, the square (0,0),(10,0),(10,10),(0,10) and the point (5,5) cross
		// only the y=10 edge, so the result is true.
		int crossings = 0;
		for (int i = 1; i < polygon.Length; i++)
		{
			if (CrossesRay(point, polygon[i], polygon[i - 1]))
			{
				crossings++;
			}
		}
		if (CrossesRay(point, polygon[polygon.Length - 1], polygon[0]))
		{
			crossings++;
		}
		return crossings % 2 != 0;
	}

	private static bool CrossesRay(PointF point, PointF current, PointF previous)
	{
		float x = previous.X;
		float y = previous.Y;
		float x2 = current.X;
		float y2 = current.Y;
		// The half-open X test counts a shared vertex once and skips vertical edges, so x - x2 is
		// never zero in the division.
		if ((x < point.X && x2 >= point.X) || (x >= point.X && x2 < point.X))
		{
			float y3 = (y - y2) / (x - x2) * (point.X - x2) + y2;
			return y3 > point.Y;
		}
		return false;
	}

	static PathShape()
	{
		pathTypes = new byte[4]
		{
			0,
			1,
			1,
			1
		};
		Empty = new PathShape();
	}
}
