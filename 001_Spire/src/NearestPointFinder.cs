/*
 * Finds a point for a screen position from three anchors. It builds three edges from anchor pairs,
 * intersects them pairwise and lets PickCorner choose among the three intersections. A missing
 * edge, or any intersection call that does not return 1, falls back to CreateFreePoint, which
 * converts the screen point itself. The chosen point is mapped back through view.ᜆ() and kept only
 * when it lies within 5 of the input on both axes.
 */
using System;
using System.Drawing;

#nullable disable
internal sealed class NearestPointFinder
{
	public static CoordinatePair FindNearestPoint(Anchor[] anchors, sprᤲ view, Point point)
	{
		CoordinatePair result = null;
		// anchors needs at least three entries; indexes 0 to 2 are read directly, so a shorter
		// array throws IndexOutOfRangeException.
		Edge firstEdge = EdgeFactory.ᜀ(anchors[0], anchors[1]);
		Edge secondEdge = EdgeFactory.ᜀ(anchors[1], anchors[2]);
		Edge thirdEdge = EdgeFactory.ᜀ(anchors[0], anchors[2]);
		if (firstEdge == null || secondEdge == null || thirdEdge == null)
		{
			result = CreateFreePoint(view, point);
		}
		else
		{
			Point2D pt;
			if (Intersector.ᜄ(firstEdge.ᜊ(), firstEdge.ᜋ(), secondEdge.ᜊ(), secondEdge.ᜋ(), out pt) != 1)
			{
				result = CreateFreePoint(view, point);
			}
			else
			{
				Point2D pt2;
				if (Intersector.ᜄ(secondEdge.ᜊ(), secondEdge.ᜋ(), thirdEdge.ᜊ(), thirdEdge.ᜋ(), out pt2) != 1)
				{
					result = CreateFreePoint(view, point);
				}
				else
				{
					Point2D pt3;
					if (Intersector.ᜄ(firstEdge.ᜊ(), firstEdge.ᜋ(), thirdEdge.ᜊ(), thirdEdge.ᜋ(), out pt3) != 1)
					{
						result = CreateFreePoint(view, point);
					}
					else
					{
						// The intersections arrive in this order: edges 1 and 2, edges 2 and 3,
						// then edges 1 and 3.
						result = PickCorner(pt, pt2, pt3);
						if (result == null)
						{
							// A null from PickCorner bypasses the distance check and is returned
							// as is.
							return null;
						}
					}
				}
			}
		}
		double x = view.ᜆ().ᜃ(result.ᜀ());
		double y = view.ᜆ().ᜀ(result.ᜁ());
		// This takes the larger of the two axis differences. For input (10, 10) and a mapped point
		// (13, 16), the distance is max(3, 6) = 6, which is over 5, so the free point is returned.
		double distance = Math.Max(Math.Abs(point.X - x), Math.Abs(point.Y - y));
		return (!(distance > 5.0)) ? result : CreateFreePoint(view, point);
	}

	/// <summary>
	/// Treats the points as a triangle: vec runs from first to second, vec2 from second to third
	/// and vec3 from first to third. From these it computes the absolute cosine of the angle at
	/// each corner.
	/// </summary>
	private static CoordinatePair PickCorner(Point2D first, Point2D second, Point2D third)
	{
		Point2D vec = new Point2D(second.ᜂ() - first.ᜂ(), second.ᜁ() - first.ᜁ());
		Point2D vec2 = new Point2D(third.ᜂ() - second.ᜂ(), third.ᜁ() - second.ᜁ());
		Point2D vec3 = new Point2D(third.ᜂ() - first.ᜂ(), third.ᜁ() - first.ᜁ());
		double length = Math.Sqrt(vec.ᜂ() * vec.ᜂ() + vec.ᜁ() * vec.ᜁ());
		double length2 = Math.Sqrt(vec2.ᜂ() * vec2.ᜂ() + vec2.ᜁ() * vec2.ᜁ());
		double length3 = Math.Sqrt(vec3.ᜂ() * vec3.ᜂ() + vec3.ᜁ() * vec3.ᜁ());
		// A side shorter than 1E-07 means two points coincide, and the first point of that side is
		// returned. This also prevents division by a zero length below.
		if (length < 1E-07)
		{
			return new CoordinatePair(first.ᜂ(), first.ᜁ());
		}
		if (length2 < 1E-07)
		{
			return new CoordinatePair(second.ᜂ(), second.ᜁ());
		}
		if (length3 < 1E-07)
		{
			return new CoordinatePair(third.ᜂ(), third.ᜁ());
		}
		double cosFirst = Math.Abs((vec.ᜂ() * vec3.ᜂ() + vec.ᜁ() * vec3.ᜁ()) / (length * length3));
		double cosSecond = Math.Abs(((0.0 - vec.ᜂ()) * vec2.ᜂ() + (0.0 - vec.ᜁ()) * vec2.ᜁ()) / (length * length2));
		double cosThird = Math.Abs(((0.0 - vec2.ᜂ()) * (0.0 - vec3.ᜂ()) + (0.0 - vec2.ᜁ()) * (0.0 - vec3.ᜁ())) / (length2 * length3));
		// The corner with the strictly smallest absolute cosine wins. For (0,0), (4,0), (0,3):
		// cosFirst = 0, cosSecond = 16/20 = 0.8 and cosThird = 9/15 = 0.6, so the first point is
		// returned.
		if (cosFirst < cosSecond && cosFirst < cosThird)
		{
			return new CoordinatePair(first.ᜂ(), first.ᜁ());
		}
		if (cosSecond < cosFirst && cosSecond < cosThird)
		{
			return new CoordinatePair(second.ᜂ(), second.ᜁ());
		}
		if (cosThird < cosFirst && cosThird < cosSecond)
		{
			return new CoordinatePair(third.ᜂ(), third.ᜁ());
		}
		// Reached only when the smallest cosine is shared exactly by two or more corners.
		return null;
	}

	private static CoordinatePair CreateFreePoint(sprᤲ view, Point point)
	{
		return new CoordinatePair(view.ᜆ().ᜁ(point.X), view.ᜆ().ᜂ(point.Y))
		{
			zko = false
		};
	}
}
