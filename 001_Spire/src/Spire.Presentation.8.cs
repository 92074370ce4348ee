/*
 * Builds an outline for a geometry source by adding nodes to the source's bus and edges to segment
 * lists, and wraps the input in a rectangular frame that extends 50 units past its bounds on every
 * side. Each constructor first computes the bounds and creates the frame. It then adds the shape,
 * taken either from a flagged path or from point buckets, as nodes with near-duplicates removed
 * plus the segments joining them. Last, it attaches the shape segments and the frame context to
 * the source. Because the frame is created first, its four corners enter the bus before any shape
 * node. The bus-only constructor takes its bounds from nodes already in the bus and attaches no
 * shape segments.
 */
using System;

internal sealed partial class OutlineBuilder
{
	private IGeometrySource source;
	private Bus bus;
	/// <summary>
	/// Receives the four frame edges. The list comes from the source, so edges are added to it
	/// directly rather than attached.
	/// </summary>
	private SegmentList frameSegments;
	/// <summary>
	/// Created by AddPath or AddBuckets. It stays null in the bus-only constructor, which attaches
	/// only the frame.
	/// </summary>
	private SegmentList shapeSegments;
	/// <summary>
	/// Holds the frame corners and edges as a separate context, set by CreateFrame.
	/// </summary>
	private BusContext frame;

	/// <summary>
	/// A_2 holds one flag set per path point and must be at least as long as the path's point
	/// count.
	/// </summary>
	public OutlineBuilder(IGeometrySource A_0, IPathSource A_1, StyleFlags2[] A_2)
	{
		source = A_0;
		bus = A_0.GetBus();
		frameSegments = A_0.GetSegments();
		this.AddFrame(A_1);
		this.AddPath(A_1, A_2);
		A_0.Attach(shapeSegments);
		A_0.Attach(frame);
	}

	public OutlineBuilder(IGeometrySource A_0, Bucket[] A_1)
	{
		source = A_0;
		bus = A_0.GetBus();
		frameSegments = A_0.GetSegments();
		this.AddFrame(A_1);
		this.AddBuckets(A_1);
		A_0.Attach(shapeSegments);
		A_0.Attach(frame);
	}

	/// <summary>
	/// Needs the bus to hold at least one node, since GetBusBounds seeds the box from its first
	/// entry.
	/// </summary>
	public OutlineBuilder(IGeometrySource A_0)
	{
		source = A_0;
		bus = A_0.GetBus();
		frameSegments = A_0.GetSegments();
		this.AddFrame();
		A_0.Attach(frame);
	}

	/// <summary>
	/// A point without the Line flag starts a new subpath and becomes its anchor. Line points
	/// extend the subpath, and a CloseSubpath point joins the last node back to the anchor. Points
	/// near the previous node are dropped, so no zero-length segments are made.
	/// </summary>
	private void AddPath(IPathSource path, StyleFlags2[] types)
	{
		Node2 previous = null;
		Node2 first = null;
		var count = path.PointCount();
		shapeSegments = new SegmentList(count);
		for (var index = 0; index < count; index++)
		{
			var x = path.GetPoint(index).X();
			var node = new Node2(x, path.GetPoint(index).Y());
			var isLine = (types[index] & StyleFlags2.Line) != 0;
			if (!isLine)
			{
				bus.Add(node);
				first = node;
				previous = first;
			}
			if ((types[index] & StyleFlags2.CloseSubpath) != 0)
			{
				// The closing point gets its own node only when it is not already at the anchor or
				// the previous node.
				// This keeps a duplicate vertex out when the path repeats its start point.
				if (!node.IsNear(first) && !node.IsNear(previous))
				{
					bus.Add(node);
					shapeSegments.Add(new Segment(previous, node));
					previous = node;
				}
				// The closing edge is skipped when the last kept node already sits at the anchor,
				// as in a one-point subpath.
				if (!previous.IsNear(first))
				{
					shapeSegments.Add(new Segment(previous, first));
					previous = first;
				}
			}
			else if (isLine)
			{
				if (!node.IsNear(previous))
				{
					bus.Add(node);
					shapeSegments.Add(new Segment(previous, node));
					previous = node;
				}
			}
		}
	}

	/// <summary>
	/// Treats each bucket as its own closed ring. The first point is the anchor, and middle points
	/// are kept when not near the previous node. The last point is kept only when it is near
	/// neither neighbour, and the ring is then closed back to the anchor. A one-point bucket adds a
	/// node but no segment.
	/// </summary>
	private void AddBuckets(Bucket[] buckets)
	{
		shapeSegments = new SegmentList();
		var count = buckets.Length;
		for (var bucketIndex = 0; bucketIndex < count; bucketIndex++)
		{
			// Reset for each bucket so that separate rings never connect to each other.
			Node2 previous = null;
			Node2 first = null;
			var pointCount = buckets[bucketIndex].PointCount();
			for (var index = 0; index < pointCount; index++)
			{
				var bucket = buckets[bucketIndex];
				var x = bucket.GetPoint(index).X();
				var node = new Node2(x, bucket.GetPoint(index).Y());
				if (first == null)
				{
					bus.Add(node);
					first = node;
					previous = first;
				}
				else if (index != pointCount - 1)
				{
					if (!node.IsNear(previous))
					{
						bus.Add(node);
						shapeSegments.Add(new Segment(previous, node));
						previous = node;
					}
				}
				else
				{
					if (!node.IsNear(previous) && !node.IsNear(first))
					{
						bus.Add(node);
						shapeSegments.Add(new Segment(previous, node));
						previous = node;
					}
					if (!previous.IsNear(first))
					{
						shapeSegments.Add(new Segment(previous, first));
					}
				}
			}
		}
	}

	private void AddFrame(Bucket[] buckets)
	{
		var bounds = this.GetBounds(buckets);
		this.CreateFrame(bounds);
	}

	private void AddFrame(IPathSource path)
	{
		var bounds = this.GetBounds(path);
		this.CreateFrame(bounds);
	}

	private void AddFrame()
	{
		var bounds = this.GetBusBounds();
		this.CreateFrame(bounds);
	}

	/// <summary>
	/// Needs at least one bucket with a first point, since the box is seeded from it. The loop
	/// visits that point again, which leaves the result unchanged.
	/// </summary>
	private BoundingBox GetBounds(Bucket[] buckets)
	{
		var firstBucket = buckets[0];
		var minX = firstBucket.GetPoint(0).X();
		var maxX = firstBucket.GetPoint(0).X();
		var minY = firstBucket.GetPoint(0).Y();
		var maxY = firstBucket.GetPoint(0).Y();
		var count = buckets.Length;
		for (var bucketIndex = 0; bucketIndex < count; bucketIndex++)
		{
			var bucket = buckets[bucketIndex];
			var pointCount = bucket.PointCount();
			for (var index = 0; index < pointCount; index++)
			{
				if (bucket.GetPoint(index).X() < minX)
				{
					minX = bucket.GetPoint(index).X();
				}
				if (bucket.GetPoint(index).X() > maxX)
				{
					maxX = bucket.GetPoint(index).X();
				}
				if (bucket.GetPoint(index).Y() < minY)
				{
					minY = bucket.GetPoint(index).Y();
				}
				if (bucket.GetPoint(index).Y() > maxY)
				{
					maxY = bucket.GetPoint(index).Y();
				}
			}
		}
		return new BoundingBox(minX, minY, maxX, maxY);
	}

	/// <summary>
	/// Seeds the box from point 0 and scans the rest, so the path must hold at least one point.
	/// </summary>
	private BoundingBox GetBounds(IPathSource path)
	{
		var minX = path.GetPoint(0).X();
		var maxX = path.GetPoint(0).X();
		var minY = path.GetPoint(0).Y();
		var maxY = path.GetPoint(0).Y();
		var count = path.PointCount();
		for (var index = 1; index < count; index++)
		{
			if (path.GetPoint(index).X() < minX)
			{
				minX = path.GetPoint(index).X();
			}
			if (path.GetPoint(index).X() > maxX)
			{
				maxX = path.GetPoint(index).X();
			}
			if (path.GetPoint(index).Y() < minY)
			{
				minY = path.GetPoint(index).Y();
			}
			if (path.GetPoint(index).Y() > maxY)
			{
				maxY = path.GetPoint(index).Y();
			}
		}
		return new BoundingBox(minX, minY, maxX, maxY);
	}

	private BoundingBox GetBusBounds()
	{
		var minX = bus.Get(0).X();
		var maxX = bus.Get(0).X();
		var minY = bus.Get(0).Y();
		var maxY = bus.Get(0).Y();
		var count = bus.Count();
		for (var index = 1; index < count; index++)
		{
			if (bus.Get(index).X() < minX)
			{
				minX = bus.Get(index).X();
			}
			if (bus.Get(index).X() > maxX)
			{
				maxX = bus.Get(index).X();
			}
			if (bus.Get(index).Y() < minY)
			{
				minY = bus.Get(index).Y();
			}
			if (bus.Get(index).Y() > maxY)
			{
				maxY = bus.Get(index).Y();
			}
		}
		return new BoundingBox(minX, minY, maxX, maxY);
	}

	/// <summary>
	/// Pads the box by 50 on every side. For example, Left 0, Top 10, Right 100 and Bottom 60 give
	/// corners (-50,-40), (150,-40), (150,110) and (-50,110). The four edges join the corners into
	/// a closed loop.
	/// </summary>
	private void CreateFrame(BoundingBox bounds)
	{
		var left = bounds.Left() - 50;
		var right = bounds.Right() + 50;
		var top = bounds.Top() - 50;
		var bottom = bounds.Bottom() + 50;
		var topLeft = new Node2(left, top);
		bus.Add(topLeft);
		var topRight = new Node2(right, top);
		bus.Add(topRight);
		var bottomRight = new Node2(right, bottom);
		bus.Add(bottomRight);
		var bottomLeft = new Node2(left, bottom);
		bus.Add(bottomLeft);
		var topEdge = new Segment(topLeft, topRight);
		frameSegments.Add(topEdge);
		var rightEdge = new Segment(topRight, bottomRight);
		frameSegments.Add(rightEdge);
		var bottomEdge = new Segment(bottomRight, bottomLeft);
		frameSegments.Add(bottomEdge);
		var leftEdge = new Segment(bottomLeft, topLeft);
		frameSegments.Add(leftEdge);
		// Replaces any earlier frame context. Each constructor calls CreateFrame exactly once.
		frame = new BusContext();
		frame.PrimaryBus().Add(topLeft);
		frame.PrimaryBus().Add(topRight);
		frame.PrimaryBus().Add(bottomRight);
		frame.PrimaryBus().Add(bottomLeft);
		frame.PrimaryTerminal().Add(topEdge);
		frame.PrimaryTerminal().Add(rightEdge);
		frame.PrimaryTerminal().Add(bottomEdge);
		frame.PrimaryTerminal().Add(leftEdge);
		this.SelectFrameNodes();
	}

	/// <summary>
	/// Marks only the frame's corners as selected, because the new context's primary bus holds just
	/// those four nodes.
	/// </summary>
	private void SelectFrameNodes()
	{
		var count = frame.PrimaryBus().Count();
		for (var index = 0; index < count; index++)
		{
			frame.PrimaryBus().Get(index).SetIsSelected(true);
		}
	}
}
