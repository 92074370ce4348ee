/*
 * Draws projected box shapes and builds sampled ring outlines. DrawCube outlines an eight-point
 * box, picks a lit and a shaded side face from the SpacingValue angle, and adds an end cap chosen
 * by the signs of MarginValue and depth. DrawCubeRing samples half a turn, mirrors each sample to
 * its opposite angle, and passes outer and inner point tables keyed by whole degree to
 * BuildArcPaths. ComputeRingPoint returns one point at any angle, using the same rule for choosing
 * the quadrant code.
 */
using System;

using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Xml.Xsl;
using System.Xml.XPath;


internal partial struct RadialLayout
{
	
	/// <summary>
	/// Points 0–3 form the first face. When depth is nonzero, points 4–7 form the opposite face,
	/// and point i+4 matches point i. When depth is zero, only the first four points are read.
	/// </summary>
	private static void DrawCube(RenderContext drawing, PrintLayout layout, AnimationSequence2 sequence, PointF[] points, float depth)
	{
		BrushFactory2 brushes = sequence.Timeline();
		GraphicsPath polyPath = new GraphicsPath();
		polyPath.AddPolygon(points);
		Pen pen = sequence.Effects().__n6b86b273ff34fce19d6b804e(polyPath);
		drawing.__n5feceb66ffc86f38d952786c(pen, points[0], points[1]);
		drawing.__n5feceb66ffc86f38d952786c(pen, points[1], points[2]);
		drawing.__n5feceb66ffc86f38d952786c(pen, points[2], points[3]);
		drawing.__n5feceb66ffc86f38d952786c(pen, points[0], points[3]);
		// These eight calls cover the second face and the four edges that join it to the first.
		if (depth != 0f)
		{
			drawing.__n5feceb66ffc86f38d952786c(pen, points[4], points[5]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[5], points[6]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[6], points[7]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[4], points[7]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[0], points[4]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[1], points[5]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[2], points[6]);
			drawing.__n5feceb66ffc86f38d952786c(pen, points[3], points[7]);
		}

		// A zero depth gives a flat quad, passed to brushes with 0.6666667 when MarginValue is
		// positive and 0.33333334 otherwise, zero included. The method then returns before any
		// side face or cap.
		if (depth == 0f)
		{
			GraphicsPath flatFace = new GraphicsPath();
			flatFace.AddPolygon(new PointF[]
			{
				points[0],
				points[1],
				points[2],
				points[3]
			});
			if (layout.MarginValue() > 0)
			{
				brushes.__n5feceb66ffc86f38d952786c(flatFace, 0.6666667f);
			}
			else
			{
				brushes.__n5feceb66ffc86f38d952786c(flatFace, 0.33333334f);
			}
			sequence.Effects().wng(flatFace);
			return;
		}

		// Each side face spans one edge of the first face and the matching edge of the second, so
		// neighbouring faces share an edge.
		PointF[] frontFace = new PointF[] { points[0], points[1], points[5], points[4] };
		PointF[] rightFace = new PointF[] { points[1], points[2], points[6], points[5] };
		PointF[] backFace = new PointF[] { points[2], points[3], points[7], points[6] };
		PointF[] leftFace = new PointF[] { points[3], points[0], points[4], points[7] };

		PointF[] litFace = null;
		PointF[] shadedFace = null;
		// SpacingValue is read in 45-degree sectors, each lighting one side face and shading a
		// neighbour. For example, 100 lights the right face and shades the back face. Values up to
		// 45, negatives included, and exactly 360 use the front face. Values above 360 match no
		// branch and leave both faces null.
		if (layout.SpacingValue() <= 45 || layout.SpacingValue() == 360)
		{
			litFace = frontFace;
			shadedFace = rightFace;
		}
		else if (layout.SpacingValue() <= 90)
		{
			litFace = rightFace;
			shadedFace = frontFace;
		}
		else if (layout.SpacingValue() <= 135)
		{
			litFace = rightFace;
			shadedFace = backFace;
		}
		else if (layout.SpacingValue() <= 180)
		{
			litFace = backFace;
			shadedFace = rightFace;
		}
		else if (layout.SpacingValue() <= 225)
		{
			litFace = backFace;
			shadedFace = leftFace;
		}
		else if (layout.SpacingValue() <= 270)
		{
			litFace = leftFace;
			shadedFace = backFace;
		}
		else if (layout.SpacingValue() <= 315)
		{
			litFace = leftFace;
			shadedFace = frontFace;
		}
		else if (layout.SpacingValue() < 360)
		{
			litFace = frontFace;
			shadedFace = leftFace;
		}

		// The shaded face differs only by the extra 0.5 passed when its brush is made. Both paths
		// are passed again with the edge pen after their brush calls.
		if (litFace != null)
		{
			GraphicsPath litPath = new GraphicsPath();
			litPath.AddPolygon(litFace);
			Brush litBrush = brushes.__n6b86b273ff34fce19d6b804e(litPath);
			drawing.__n5feceb66ffc86f38d952786c(litBrush, litPath);
			GraphicsPath shadedPath = new GraphicsPath();
			shadedPath.AddPolygon(shadedFace);
			Brush shadedBrush = brushes.__n6b86b273ff34fce19d6b804e(shadedPath, 0.5f);
			drawing.__n5feceb66ffc86f38d952786c(shadedBrush, shadedPath);
			drawing.__n5feceb66ffc86f38d952786c(pen, litPath);
			drawing.__n5feceb66ffc86f38d952786c(pen, shadedPath);
		}

		// With a positive MarginValue, the cap is points 0–3 if depth is positive and points 4–7
		// if it is negative, at 0.6666667. A negative MarginValue swaps the two faces and uses
		// 0.33333334. A MarginValue of zero adds no cap.
		if (layout.MarginValue() > 0)
		{
			GraphicsPath capPath = new GraphicsPath();
			if (depth > 0f)
			{
				capPath.AddPolygon(new PointF[]
				{
					points[0],
					points[1],
					points[2],
					points[3]
				});
			}
			else
			{
				capPath.AddPolygon(new PointF[]
				{
					points[4],
					points[5],
					points[6],
					points[7]
				});
			}
			brushes.__n5feceb66ffc86f38d952786c(capPath, 0.6666667f);
			sequence.Effects().wng(capPath);
			return;
		}
		if (layout.MarginValue() < 0)
		{
			GraphicsPath capPath = new GraphicsPath();
			if (depth > 0f)
			{
				capPath.AddPolygon(new PointF[]
				{
					points[4],
					points[5],
					points[6],
					points[7]
				});
			}
			else
			{
				capPath.AddPolygon(new PointF[]
				{
					points[0],
					points[1],
					points[2],
					points[3]
				});
			}
			brushes.__n5feceb66ffc86f38d952786c(capPath, 0.33333334f);
			sequence.Effects().wng(capPath);
		}
	}
	
	/// <summary>
	/// Both tables end with one point per key from 0 to 360. At degree 180 the two keys coincide,
	/// so the ContainsKey check keeps only the first entry, from the 360 - degree branch. Inner
	/// points use hratio instead of vratio and are shifted by cylinderTop in Y.
	/// </summary>
	private static void DrawCubeRing(RenderContext drawing, AnimationSequence2 renderer, PrintLayout ppt, float left, float width, float halfsize, float top, float cylinderTop, float hratio, float vratio)
	{
		float pageLimit = ppt.GetPageOneHost().rcc();
		Hashtable outerPoints = new Hashtable();
		Hashtable innerPoints = new Hashtable();
		float center = left + width / 2f;
		for (int degree = 0; degree <= 180; degree++)
		{
			// At degree 0, rise is 0 and edge is center + width * vratio / 2. At degree 90, edge
			// is about center and rise equals halfsize.
			double radians = degree * 3.141592653589793 / 180d;
			float rise = (float)(halfsize * Math.Sin(radians));
			float edge = (float)(center + width * vratio / 2f * Math.Cos(radians));
			float offset;
			// The offset is twice the distance between edge and pageLimit. The side of the limit
			// picks the codes: beyond it, 1 for the 360 - degree key and 2 for the degree key;
			// otherwise 0 and 3.
			if (edge > pageLimit)
			{
				offset = 2f * (edge - pageLimit);
				if (!outerPoints.ContainsKey(360 - degree))
				{
					outerPoints.Add(360 - degree, GetQuadVertex(ppt, top, offset, rise * vratio, 1));
				}
				if (!outerPoints.ContainsKey(degree))
				{
					outerPoints.Add(degree, GetQuadVertex(ppt, top, offset, rise * vratio, 2));
				}
			}
			else
			{
				offset = 2f * (pageLimit - edge);
				if (!outerPoints.ContainsKey(360 - degree))
				{
					outerPoints.Add(360 - degree, GetQuadVertex(ppt, top, offset, rise * vratio, 0));
				}
				if (!outerPoints.ContainsKey(degree))
				{
					outerPoints.Add(degree, GetQuadVertex(ppt, top, offset, rise * vratio, 3));
				}
			}

			edge = (float)(center + width * hratio / 2f * Math.Cos(radians));
			if (edge > pageLimit)
			{
				offset = 2f * (edge - pageLimit);
				if (!innerPoints.ContainsKey(360 - degree))
				{
					PointF point = GetQuadVertex(ppt, top, offset, rise * hratio, 1);
					point.Y += cylinderTop;
					innerPoints.Add(360 - degree, point);
				}
				if (!innerPoints.ContainsKey(degree))
				{
					PointF point = GetQuadVertex(ppt, top, offset, rise * hratio, 2);
					point.Y += cylinderTop;
					innerPoints.Add(degree, point);
				}
			}
			else
			{
				offset = 2f * (pageLimit - edge);
				if (!innerPoints.ContainsKey(360 - degree))
				{
					PointF point = GetQuadVertex(ppt, top, offset, rise * hratio, 0);
					point.Y += cylinderTop;
					innerPoints.Add(360 - degree, point);
				}
				if (!innerPoints.ContainsKey(degree))
				{
					PointF point = GetQuadVertex(ppt, top, offset, rise * hratio, 3);
					point.Y += cylinderTop;
					innerPoints.Add(degree, point);
				}
			}
		}
		BuildArcPaths(drawing, renderer, outerPoints, innerPoints, cylinderTop);
	}
	
	/// <summary>
	/// Returns one outer-ring point for any angle, using vratio only. Angles from 180 to 360 take
	/// codes 1 or 0, matching the 360 - degree keys in DrawCubeRing, so 180 maps the same way in
	/// both methods. halfsize fills the argument that DrawCubeRing fills with top.
	/// </summary>
	private static PointF ComputeRingPoint(RenderContext drawing, AnimationSequence2 renderer, PrintLayout ppt, float left, float width, float cylinderTop, float halfsize, float top, float hratio, float vratio, double angle)
	{
		float pageLimit = ppt.GetPageOneHost().rcc();
		float center = left + width / 2f;
		double radians = angle * 3.141592653589793 / 180d;
		// The cylinderTop argument is scaled by the sine of the angle, as halfsize is in
		// DrawCubeRing: at 90 degrees it keeps its value.
		cylinderTop = (float)(cylinderTop * Math.Sin(radians));
		float edge = (float)(center + width * vratio / 2f * Math.Cos(radians));
		bool secondHalf = angle >= 180d && angle <= 360d;
		if (edge > pageLimit)
		{
			float outsideOffset = 2f * (edge - pageLimit);
			return GetQuadVertex(ppt, halfsize, outsideOffset, cylinderTop * vratio, secondHalf ? 1 : 2);
		}
		float insideOffset = 2f * (pageLimit - edge);
		return GetQuadVertex(ppt, halfsize, insideOffset, cylinderTop * vratio, secondHalf ? 0 : 3);
	}
}
