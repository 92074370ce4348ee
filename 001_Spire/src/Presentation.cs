/*
 * Provides geometry and bookkeeping types for laid-out slide shapes: Variable pairs a shape with a
 * colour index and a number, BoundingBox is a rectangle value with no members that change it after
 * construction, ShapeBounds wraps a list of ShapeBound items, Node carries a point with parent,
 * child, cost and flag fields, and FivePointStarShape traces a ten-point star outline. BoundingBox
 * keeps its raw corners (Left, Top, Right, Bottom) in the order given, which Direction, Quadrant
 * and the angle properties read, and also exposes normalized edges (MinX, MaxX and so on). The
 * combining, resizing and moving methods build their results from the normalized edges, so every
 * box they return has left at most right and top at most bottom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation.Collections;

/// <summary>
/// Holds a shape, a colour index and a number that are fixed at construction and exposed read-only
/// as Pen, Brush and Weight.
/// </summary>
internal class Variable
{
	/// <summary>
	/// 获取关联的形状。
	/// </summary>
	public SlideShape Pen
	{
		get
		{
			return sb;
		}
	}
	/// <summary>
	/// 获取变量当前值。
	/// </summary>
	public double Weight
	{
		get
		{
			return value;
		}
	}
	public ColorIndex Brush
	{
		get
		{
			return d;
		}
	}
	private SlideShape sb;
	private ColorIndex d;
	private double value;
	/// <summary>
	/// 初始化新实例。
	/// </summary>
	/// <param name="ls">关联的形状。</param>
	/// <param name="d">颜色索引。</param>
	/// <param name="value">变量的值。</param>
	public Variable(SlideShape ls, ColorIndex d, double value)
	{
		this.value = value;
		this.sb = ls;
		this.d = d;
	}
}

/// <summary>
/// 边界矩形。
/// </summary>
internal struct BoundingBox
{
	/// <summary>
	/// Raw corner coordinates as passed in; left may exceed right and top may exceed bottom, and
	/// that orientation is kept for Direction, Quadrant and AngleDegrees.
	/// </summary>
	private double left;
	private double top;
	private double right;
	private double bottom;
	/// <summary>
	/// 获取矩形左边界位置。
	/// </summary>
	public double MinX
	{
		get
		{
			return Math.Min(left, right);
		}
	}
	/// <summary>
	/// 获取矩形上边界位置。
	/// </summary>
	public double MinY
	{
		get
		{
			return Math.Min(top, bottom);
		}
	}
	/// <summary>
	/// 获取矩形右边界位置。
	/// </summary>
	public double MaxX
	{
		get
		{
			// Built from MinX plus Width, so it equals the larger of left and right: for left 10
			// and right 4, MinX is 4, Width 6 and MaxX 10.
			return MinX + Width;
		}
	}
	/// <summary>
	/// 获取矩形下边界位置。
	/// </summary>
	public double MaxY
	{
		get
		{
			return MinY + Height;
		}
	}
	/// <summary>
	/// 获取矩形绝对左边界位置。
	/// </summary>
	public double Left
	{
		get
		{
			return left;
		}
	}
	/// <summary>
	/// 获取矩形绝对上边界位置。
	/// </summary>
	public double Top
	{
		get
		{
			return top;
		}
	}
	/// <summary>
	/// 获取矩形绝对右边界位置。
	/// </summary>
	public double Right
	{
		get
		{
			return right;
		}
	}
	/// <summary>
	/// 获取矩形绝对下边界位置。
	/// </summary>
	public double Bottom
	{
		get
		{
			return bottom;
		}
	}
	/// <summary>
	/// 获取矩形的绝对宽度。
	/// </summary>
	public double Width
	{
		get
		{
			return Math.Abs(right - left);
		}
	}
	/// <summary>
	/// 获取矩形的绝对高度。
	/// </summary>
	public double Height
	{
		get
		{
			return Math.Abs(bottom - top);
		}
	}
	/// <summary>
	/// 获取矩形矩形中心值。
	/// </summary>
	public Point2D3 Center
	{
		get
		{
			return new Point2D3(MinX + Width / 2, MinY + Height / 2);
		}
	}
	public PointF CenterPoint
	{
		get
		{
			return new PointF((float)(MinX + Width / 2), (float)(MinY + Height / 2));
		}
	}
	public UnitVector Direction
	{
		get
		{
			double l = this.Diagonal;
			// Points from the second corner to the first, divided by the diagonal length: left 0,
			// top 0, right 3, bottom 4 gives (-0.6, -0.8).
			return new UnitVector((left - right) / l, (top - bottom) / l);
		}
	}
	public double Diagonal
	{
		get
		{
			return Math.Sqrt(Math.Pow(Width, 2) + Math.Pow(Height, 2));
		}
	}
	/// <summary>
	/// 获取角度值。
	/// </summary>
	public double AngleRadians
	{
		get
		{
			// Angle between the diagonal and the horizontal; Height never exceeds Diagonal, so the
			// result lies in 0 to pi/2 whatever the orientation.
			return Math.Asin(Height / Diagonal);
		}
	}
	public double AngleDegrees
	{
		get
		{
			// Multiplying by 180/pi turns the unsigned diagonal angle into degrees, and the
			// quadrant then places it on a full circle. Example: width 3 and height 4 give about
			// 53.13; with left > right and top <= bottom the quadrant is 3 and the result is about
			// 126.87.
			double centerAngle = Math.Asin(Height / Diagonal) * 57.29577951308232;
			switch(this.Quadrant)
			{
				case 1:
					return 360 - centerAngle;
				case 2:
					return centerAngle;
				case 3:
					return 180 - centerAngle;
				case 4:
					return 180 + centerAngle;
				default:
					return 0;
			}
		}
	}

	/// <summary>
	/// 获取矩形当前所处象限。
	/// </summary>
	public int Quadrant
	{
		get
		{
			// Equal coordinates count as right and top, so a box with left equal to right and top
			// equal to bottom reports quadrant 2.
			bool isRight = left <= right,
			     isTop = top <= bottom;
			if(isRight && isTop)
				return 2;
			if(isRight && !isTop)
				return 1;
			if(!isRight && isTop)
				return 3;
			return 4;
		}
	}
	public UnitVector NormalizedDirection
	{
		get
		{
			double l = this.Diagonal;
			return new UnitVector((left - right) / l, (top - bottom) / l);
		}
	}
	/// <summary>
	/// 初始化矩形的实例。
	/// </summary>
	/// <param name="left">左朿坐标。</param>
	/// <param name="top">上朿坐标。</param>
	/// <param name="right">右朿坐标。</param>
	/// <param name="bottom">下朿坐标。</param>
	public BoundingBox(double left, double top, double right, double bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}
	/// <summary>
	/// 初始化矩形的实例。
	/// </summary>
	/// <param name="d">矩形中心方向。</param>
	/// <param name="l">矩形中心沿方向的距离。</param>
	/// <param name="w">矩形长度。</param>
	/// <param name="h">矩形高度。</param>
	public BoundingBox(UnitVector d, double l, double w, double h) : this(new Point2D3(d.VX * l, d.VY * l), w, h)
	{
	}
	/// <summary>
	/// 初始化矩形的新实例。
	/// </summary>
	/// <param name="start">矩形起点。</param>
	/// <param name="end">矩形终点。</param>
	public BoundingBox(Point2D3 start, Point2D3 end) : this(start.X, start.Y, end.X, end.Y)
	{
	}
	/// <summary>
	/// 初始化矩形的新实例。
	/// </summary>
	/// <param name="location">矩形中心。</param>
	/// <param name="w">矩形长度。</param>
	/// <param name="h">矩形高度。</param>
	public BoundingBox(Point2D3 location, double w, double h)
	{
		// Centres a w by h box on location: location (5, 5), w 4, h 2 gives left 3, top 4, right
		// 7, bottom 6.
		this.left = location.X - w / 2;
		this.top = location.Y - h / 2;
		this.right = location.X + w / 2;
		this.bottom = location.Y + h / 2;
	}
	/// <summary>
	/// 初始化矩形的新实例。
	/// </summary>
	/// <param name="ps">被包含的矩形集合。</param>
	public BoundingBox(IEnumerable<BoundingBox> ps)
	{
		// Seeded with extreme values so the first box replaces them; each box then contributes its
		// normalized edges.
		left = double.MaxValue;
		top = double.MaxValue;
		right = double.MinValue;
		bottom = double.MinValue;
		bool flag = false;
		foreach(var p in ps)
		{
			flag = true;
			this.left = Math.Min(left, p.MinX);
			this.top = Math.Min(top, p.MinY);
			this.right = Math.Max(right, p.MinX + p.Width);
			this.bottom = Math.Max(bottom, p.MinY + p.Height);
		}
		// An empty sequence would leave the seeds in place, so it yields a box with all four
		// coordinates 0 instead.
		if(!flag)
		{
			this.right = this.bottom = this.left = this.top = 0;
		}
	}
	/// <summary>
	/// 将矩阵与另一个矩阵进项相加操作。
	/// </summary>
	/// <param name="r1">矩阵实例。</param>
	/// <param name="r2">矩阵实例。</param>
	/// <returns>相加的结果。</returns>
	public static BoundingBox operator |(BoundingBox r1, BoundingBox r2)
	{
		return r1.Union(r2);
	}
	/// <summary>
	/// 将矩阵与另一个矩阵进行相交操作。
	/// </summary>
	/// <param name="r1">矩阵实例。</param>
	/// <param name="r2">矩阵实例。</param>
	/// <returns>结果操作。</returns>
	public static BoundingBox operator &(BoundingBox r1, BoundingBox r2)
	{
		return r1.Intersect(r2);
	}
	public Point2D3[] Corners()
	{
		Point2D3[] points = new Point2D3[4];
		// Corners run MinX/MinY, MaxX/MinY, MaxX/MaxY, MinX/MaxY whatever the raw orientation, and
		// NearestCorner relies on this order for ties.
		points[0] = new Point2D3(MinX, MinY);
		points[1] = new Point2D3(this.MaxX, MinY);
		points[2] = new Point2D3(this.MaxX, MaxY);
		points[3] = new Point2D3(MinX, MaxY);
		return points;
	}
	public List<GridStep> GetEdgeDirections(double l, double r)
	{
		List<GridStep> reList = new List<GridStep>(2);
		// Compares l with the raw left and right and r with the raw top and bottom within 0.0001,
		// adding at most one horizontal and one vertical step; a point on a corner gets two steps,
		// a point on no edge an empty list, and when left equals right only the (-1, 0) step is
		// added.
		if(Math.Abs(l - this.left) < 0.0001)
			reList.Add(new GridStep(-1, 0));
		else if(Math.Abs(l - this.right) < 0.0001)
			reList.Add(new GridStep(1, 0));
		if(Math.Abs(r - this.top) < 0.0001)
			reList.Add(new GridStep(0, -1));
		else if(Math.Abs(r - this.bottom) < 0.0001)
			reList.Add(new GridStep(0, 1));
		return reList;
	}
	public Point2D3 NearestCorner(Point2D3 p)
	{
		Point2D3[] points = this.Corners();
		Point2D3 vector1 = points[0];
		double vMin = Math.Sqrt(Math.Pow(p.X - vector1.X, 2) + Math.Pow(p.Y - vector1.Y, 2));
		for(int cursor1 = 1; cursor1 < points.Length; cursor1++)
		{
			Point2D3 vector = points[cursor1];
			double vMin1 = Math.Sqrt(Math.Pow(p.X - vector.X, 2) + Math.Pow(p.Y - vector.Y, 2));
			// The strict comparison keeps the earlier corner on ties, so the exact centre returns
			// the MinX/MinY corner.
			if(vMin1 < vMin)
			{
				vMin = vMin1;
				vector1 = vector;
			}
		}
		return vector1;
	}
	/// <summary>
	/// 在当前矩阵不变的情况下伸展矩阵。
	/// </summary>
	/// <param name="ax">横向伸展值。</param>
	/// <param name="ay">纵向伸展值。</param>
	/// <returns>新矩阵。</returns>
	public BoundingBox Inflate(double ax, double ay)
	{
		// Grows each side from the normalized edges: a box from 0 to 10 with ax 2 becomes -2 to
		// 12.
		return new BoundingBox(MinX - ax, MinY - ay, this.MaxX + ax, this.MaxY + ay);
	}
	/// <summary>
	/// 在当前矩阵不变的情况下伸展矩阵。
	/// </summary>
	/// <param name="ax">伸展值。</param>
	/// <returns>新矩阵。</returns>
	public BoundingBox Inflate(double ax)
	{
		return Inflate(ax, ax);
	}
	public BoundingBox Scale(double ax)
	{
		// Scales width and height about the centre: a 10 by 4 box with ax 2 becomes 20 by 8 with
		// the same centre.
		return new BoundingBox(Center, this.Width * ax, this.Height * ax);
	}
	/// <summary>
	/// 将矩阵与另一个矩阵交叉进行相加操作。
	/// </summary>
	/// <param name="r">一个新的矩阵。</param>
	/// <returns>相加的结果。</returns>
	public BoundingBox Union(BoundingBox r)
	{
		// Uses normalized edges, so the result is the smallest ordered box covering both inputs
		// whatever their orientation.
		return new BoundingBox(Math.Min(this.MinX, r.MinX), Math.Min(MinY, r.MinY), Math.Max(MinX + Width, r.MinX + r.Width), Math.Max(MinY + Height, r.MinY + r.Height));
	}
	public BoundingBox UnionAll(IList<BoundingBox> rs)
	{
		BoundingBox result = this;
		for(int i = 1; i < rs.Count; i++)
		{
			result = result | rs[i];
		}
		return result;
	}
	/// <summary>
	/// 将矩阵与另一个矩阵交叉进行相交操作。
	/// </summary>
	/// <param name="r">一个新的矩阵。</param>
	/// <returns>相交的结果。</returns>
	public BoundingBox Intersect(BoundingBox r)
	{
		// Overlap lengths are clamped at 0, and a box is built only when both are positive,
		// anchored at the smaller MaxX and MaxY: spans 0 to 10 and 5 to 15 give width 5, vr 10 and
		// left 5. Boxes that only touch or do not overlap return default, with all fields 0.
		double width = Math.Max(0, Math.Min(this.MaxX, r.MaxX) - Math.Max(MinX, r.MinX));
		double height = Math.Max(0, Math.Min(this.MaxY, r.MaxY) - Math.Max(MinY, r.MinY));
		if(width > 0 && height > 0)
		{
			double vr = Math.Min(MaxX, r.MaxX);
			double vb = Math.Min(MaxY, r.MaxY);
			return new BoundingBox(vr - width, vb - height, vr, vb);
		}
		return default(BoundingBox);
	}
	/// <summary>
	/// 将矩形沿指定方向移动，并返回新矩形
	/// </summary>
	/// <param name="d">矩形移动的方向。</param>
	/// <returns>新矩形。</returns>
	public BoundingBox OffsetBy(UnitVector d)
	{
		// Moves the box by d's VX and VY exactly as they stand.
		return this.Offset(d.VX, d.VY);
	}
	public BoundingBox Offset(double dx, double dy)
	{
		// Built from the normalized edges, so an offset box loses any reversed orientation and its
		// Quadrant becomes 2.
		return new BoundingBox(MinX + dx, MinY + dy, MaxX + dx, MaxY + dy);
	}
	public override string ToString()
	{
		// Formats MinX, MinY, Width and Height, in that order, into the format string returned by
		// this call.
		return string.Format(TextLineFormatCollection.b("", 9), MinX, MinY, Width, Height);
	}
}

/// <summary>
/// 形状边界集。
/// </summary>
internal sealed class ShapeBounds
{
	/// <summary>
	/// The only storage; every member forwards to this list, so indexing and capacity follow
	/// List&lt;T&gt;.
	/// </summary>
	private List<ShapeBound> bounds;
	/// <summary>
	/// 获取形状边界集的长度。
	/// </summary>
	public int Count
	{
		get
		{
			return bounds.Count;
		}
	}
	/// <summary>
	/// 获取形状边界集的容量。
	/// </summary>
	public int Capacity
	{
		get
		{
			return bounds.Capacity;
		}
		set
		{
			bounds.Capacity = value;
		}
	}
	public ShapeBound this[int index]
	{
		get
		{
			return bounds[index];
		}
		set
		{
			bounds[index] = value;
		}
	}
	/// <summary>
	/// 初始化形状边界集的新实例。
	/// </summary>
	public ShapeBounds()
	{
		bounds = new List<ShapeBound>();
	}
	/// <summary>
	/// 初始化形状边界集的新实例。
	/// </summary>
	/// <param name="capacity">集合的初始容量。</param>
	public ShapeBounds(int capacity)
	{
		bounds = new List<ShapeBound>(capacity);
	}
	/// <summary>
	/// 向集合中添加一个新形状边界。
	/// </summary>
	/// <param name="r">一个形状边界。</param>
	public void Add(ShapeBound r)
	{
		bounds.Add(r);
	}
	public void Remove(ShapeBound r)
	{
		// Removes only the first equal item and does nothing when none matches; IndexOf returns -1
		// in that case.
		bounds.Remove(r);
	}
	public int IndexOf(ShapeBound sb)
	{
		return bounds.IndexOf(sb);
	}
	/// <summary>
	/// 清空形状边界集。
	/// </summary>
	public void Clear()
	{
		bounds.Clear();
	}
}

/// <summary>
/// 节点结构。
/// </summary>
internal sealed class Node
{
	/// <summary>
	/// Links, cost and the three flags are open fields with no checks; the constructor sets them to
	/// null, 0 and false.
	/// </summary>
	internal Point2D vertex;
	internal Node parent;
	internal Node left;
	internal Node right;
	internal double cost;
	internal bool isClosed;
	internal bool isOpen;
	internal bool isMarked;
	private double x;
	private double y;
	/// <summary>
	/// 获取节点横坐标。
	/// </summary>
	public double X
	{
		get
		{
			return x;
		}
	}
	/// <summary>
	/// 获取节点纵坐标。
	/// </summary>
	public double Y
	{
		get
		{
			return y;
		}
	}
	/// <summary>
	/// 初始化节点的新实例。
	/// </summary>
	/// <param name="s">指向节点值。</param>
	internal Node(Point2D s)
	{
		// X and Y are copied from s here, so reassigning vertex later does not change them.
		x = s.X;
		y = s.Y;
		vertex = s;
		left = null;
		right = null;
		isClosed = false;
		isOpen = false;
		parent = null;
		cost = 0;
		isMarked = false;
	}
	/// <summary>
	/// 初始化节点的新实例。
	/// </summary>
	/// <param name="s">指向节点值。</param>
	/// <param name="father">从属于当前父节点。</param>
	internal Node(Point2D s, Node father): this(s)
	{
		// Only the parent link is set; every other field keeps the value from the first
		// constructor.
		this.parent = father;
	}
}

/// <summary>
/// 五角星形状。
/// </summary>
internal class FivePointStarShape : ShapeBase3
{
	private const string AdjKey = "adj";
	private const string HfKey = "hf";
	private const string VfKey = "vf";

	public FivePointStarShape(ShapeSource source) : base(source)
	{
	}

	public override ShapeKind GetShapeType
	{
		get
		{
			return ShapeKind.Star5;
		}
	}

	public override PathBuilder2 BuildGeometry()
	{
		// All coordinates are relative to the frame's own width and height, with hc the horizontal
		// centre.
		double width = Frame.Bounds.Width;
		double height = Frame.Bounds.Height;
		double hc = width / 2d;
		double adj = GeometryMath2.Pin(0d, Adjustments.GetValue(TextLineFormatCollection.b("", 19)), 50000d);
		double swd2 = GeometryMath2.MulDiv(width / 2d, Adjustments.GetValue(TextLineFormatCollection.b("", 19)), 100000d);
		double shd2 = GeometryMath2.MulDiv(height / 2d, Adjustments.GetValue(TextLineFormatCollection.b("", 19)), 100000d);
		double svc = GeometryMath2.MulDiv(height / 2d, Adjustments.GetValue(TextLineFormatCollection.b("", 19)), 100000d);
		double dx1 = GeometryMath2.Cos(swd2, 1080000d);
		double dx2 = GeometryMath2.Cos(swd2, 18360000d);
		double dy1 = GeometryMath2.Sin(shd2, 1080000d);
		double dy2 = GeometryMath2.Sin(shd2, 18360000d);
		double x1 = GeometryMath2.AddSubtract(hc, 0d, dx1);
		double x2 = GeometryMath2.AddSubtract(hc, 0d, dx2);
		double x3 = GeometryMath2.AddSubtract(hc, dx2, 0d);
		double x4 = GeometryMath2.AddSubtract(hc, dx1, 0d);
		double y1 = GeometryMath2.AddSubtract(svc, 0d, dy1);
		double y2 = GeometryMath2.AddSubtract(svc, 0d, dy2);
		// The sx and sy points below are derived from iwd2 and ihd2, which scale swd2 and shd2 by
		// adj against 50000, so the adjustment value sets them apart from the x and y points.
		double iwd2 = GeometryMath2.MulDiv(swd2, adj, 50000d);
		double ihd2 = GeometryMath2.MulDiv(shd2, adj, 50000d);
		double sdx1 = GeometryMath2.Cos(iwd2, 20520000d);
		double sdx2 = GeometryMath2.Cos(iwd2, 3240000d);
		double sdy1 = GeometryMath2.Sin(ihd2, 3240000d);
		double sdy2 = GeometryMath2.Sin(ihd2, 20520000d);
		double sx1 = GeometryMath2.AddSubtract(hc, 0d, sdx1);
		double sx2 = GeometryMath2.AddSubtract(hc, 0d, sdx2);
		double sx3 = GeometryMath2.AddSubtract(hc, sdx2, 0d);
		double sx4 = GeometryMath2.AddSubtract(hc, sdx1, 0d);
		double sy1 = GeometryMath2.AddSubtract(svc, 0d, sdy1);
		double sy2 = GeometryMath2.AddSubtract(svc, 0d, sdy2);
		double sy3 = GeometryMath2.AddSubtract(svc, ihd2, 0d);
		// The figure visits ten points, alternating between points built from the x and y values
		// (including the apex at hc, 0) and points built from the sx and sy values (including hc,
		// sy3), then closes back to (x1, y1).
		PathBuilder2 path = new PathBuilder2(Frame);
		path.AddFigure(width, height, PathFill.Normal, false, true);
		path.MoveTo(x1, y1);
		path.LineTo(sx2, sy1);
		path.LineTo(hc, 0d);
		path.LineTo(sx3, sy1);
		path.LineTo(x4, y1);
		path.LineTo(sx4, sy2);
		path.LineTo(x3, y2);
		path.LineTo(hc, sy3);
		path.LineTo(x2, y2);
		path.LineTo(sx1, sy2);
		path.Close();
		// Text is laid out in the rectangle spanned by sx1, sy1, sx4 and sy3.
		path.SetTextBounds(new GuideSet(sx1, sy1, sx4, sy3));
		return path;
	}

	protected override void DrawDefaultHandles(GeometryMath2.GuideCollection guides)
	{
		// Adds three entries under the key returned by this call, with the three values shown.
		guides.Add(TextLineFormatCollection.b("", 3), 19098d);
		guides.Add(TextLineFormatCollection.b("", 3), 105146d);
		guides.Add(TextLineFormatCollection.b("", 3), 110557d);
	}
}
