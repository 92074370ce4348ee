/*
 * Stores a 2D point as doubles and, from the same values at construction, as a DoublePoint and a
 * float PointF, together with a style, an optional child array, a selection flag and a segment
 * list.
 */
using System.Drawing;

internal sealed class Node2
{
	private double x;
	private double y;
	private NodeStyle style;
	private PointF location;
	private DoublePoint anchor;
	private Node2[] children;
	private bool isSelected;
	private SegmentList data;
	public double X()
	{
		return this.x;
	}

	public double Y()
	{
		return this.y;
	}

	public DoublePoint Anchor()
	{
		return this.anchor;
	}

	public PointF Location()
	{
		return this.location;
	}

	public NodeStyle Style()
	{
		return this.style;
	}

	public SegmentList Data()
	{
		return this.data;
	}

	/// <summary>
	/// Children start as null rather than an empty array, so callers of Children() must handle null
	/// until SetChildren is called.
	/// </summary>
	public Node2(double x, double y)
	{
		this.x = x;
		this.y = y;
		this.anchor = new DoublePoint(x, y);
		this.location = new PointF((float)x, (float)y);
		this.style = new NodeStyle();
		this.children = null;
		this.isSelected = false;
		this.data = new SegmentList();
	}

	/// <summary>
	/// Only the coordinates are copied; the style, segment list, children and selection flag start
	/// fresh.
	/// </summary>
	public Node2(Node2 other) : this(other.X(), other.Y())
	{
	}

	public bool IsNear(Node2 other)
	{
		// True only when the MathHelper.ahfi check with the same tolerance passes for both the X
		// difference and the Y difference.
		return MathHelper.ahfi(this.X() - other.X(), 9.999999747378752E-06) && MathHelper.ahfi(this.Y() - other.Y(), 9.999999747378752E-06);
	}

	internal Node2[] Children()
	{
		return this.children;
	}

	internal void SetChildren(Node2[] value)
	{
		this.children = value;
	}

	internal bool IsSelected()
	{
		return this.isSelected;
	}

	internal void SetIsSelected(bool value)
	{
		this.isSelected = value;
	}
}
