/*
 * Draws a chart series as curves, splitting the point list wherever a steep jump crosses the
 * bounds rectangle. DrawCurvedPath walks the points, collecting a segment and tracking whether it
 * has held points inside or outside the bounds. Segments with outside points go through
 * EmitSimplifiedLine, which lowers the tension for wide spans. Other segments are passed to the
 * context with tension 0.5.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2 {
	private static void
		DrawCurvedPath(RenderContext3 context, ChartSeries2 series, ArrayList points, System.Drawing.Rectangle bounds) {
		System.Drawing.Drawing2D.GraphicsPath
			graphicsPath = new
			System.Drawing.Drawing2D.GraphicsPath();
		PointF[] curvePoints = MathHelper3.rcb(points);
		// Fewer than two converted points leave nothing to draw, so the pen is never fetched.
		if (curvePoints.Length <= 1) {
			return;
		}
		graphicsPath.AddCurve(curvePoints);
		System.Drawing.Pen pen = series.avkf().tcw(graphicsPath);
		float lowTension = 0.3f, highTension = 0.5f;
		int minPointCount = 3;
		if (points.Count < minPointCount) {
			context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(points), highTension);
			return;
		}
		ArrayList segment = new ArrayList();
		bool hasOutside = false;
		bool hasInside = false;
		for (int i = 0; i < points.Count; i++) {
			PointF item = (PointF)points[i];
			segment.Add(item);
			// Once the segment holds three points, the bounds test runs only for a steep, sharp
			// step. The step's absolute slope must be at least 2 and its rise at least 8 times the
			// previous rise. For example, (0,0)→(0.1,0.5)→(1,5) gives slope 5 and ratio 10, so the
			// test runs. Skipped points leave both flags unchanged.
			if (segment.Count >= 3) {
				PointF first = (PointF)segment[segment.Count - 3];
				PointF middle = (PointF)segment[segment.Count -
					2];
				float slope = (item.Y - middle.Y) / (item.X -
					middle.X);
				float previousRise = middle.Y - first.Y;
				float rise = item.Y - middle.Y;
				if (Math.Abs(slope) < 2f) {
					continue;
				}
				if (rise / previousRise < 8f) {
					continue;
				}
			}
			bool outside = IsPointInRectangle(item, bounds);
			if (outside) {
				if (hasInside) {
					// This is the index of the point before the one that crossed the bounds.
					int splitIndex = segment.Count - 1 - 1;
					i++;
					// Following points that are also outside are taken into this segment. The i--
					// below lets the loop resume at the first inside point.
					while (i < points.Count) {
						PointF rc = (PointF)points[i];
						if (!IsPointInRectangle(rc, bounds)) {
							break;
						}
						segment.Add(rc);
						i++;
					}
					i--;
					if (segment.Count == 2 || splitIndex == 0) {
						EmitSimplifiedLine(context, pen, ToPointArray(segment), lowTension);
						segment.Clear();
						segment.Add(item);
						hasOutside = false;
						hasInside = false;
					} else if (segment.Count > 2) {
						// Both ranges include splitIndex, so the curved part and the simplified
						// part share a join point.
						context.__n5feceb66ffc86f38d952786c(pen, CopyPointRange(segment, 0, splitIndex),
							highTension);
						EmitSimplifiedLine(context, pen, CopyPointRange(segment, splitIndex, segment.Count - 1),
							lowTension);
						segment.Clear();
						segment.Add(item);
						hasOutside = false;
						hasInside = false;
					}
				}
			} else if (hasOutside) {
				EmitSimplifiedLine(context, pen, ToPointArray(segment), lowTension);
				segment.Clear();
				segment.Add(item);
				hasOutside = false;
				hasInside = false;
			}
			if (outside) {
				hasOutside = true;
			} else {
				hasInside = true;
			}
		}
		if (segment.Count <= 1) {
			return;
		}
		if (hasOutside) {
			EmitSimplifiedLine(context, pen, ToPointArray(segment), lowTension);
		} else {
			context.__n5feceb66ffc86f38d952786c(pen, ToPointArray(segment), highTension);
		}
	}
	private static void
		EmitSimplifiedLine(RenderContext3 context, System.Drawing.Pen pen, PointF[] points, float tension) {
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		// On the first point, the minimum and maximum start at that point. With an empty array,
		// all four stay at zero.
		for (int i = 0; i < points.Length; i++) {
			if (i == 0) {
				minX = points[i].X;
				maxX = minX;
				minY = points[i].Y;
				maxY = minY;
			}
			if (points[i].X < minX) {
				minX = points[i].X;
			}
			if (points[i].X > maxX) {
				maxX = points[i].X;
			}
			if (points[i].Y < minY) {
				minY = points[i].Y;
			}
			if (points[i].Y > maxY) {
				maxY = points[i].Y;
			}
		}
		int widthMagnitude = MathHelper3.rcb((double)(maxX - minX));
		int heightMagnitude = MathHelper3.rcb((double)(maxY - minY));
		int magnitude = (heightMagnitude > widthMagnitude) ? heightMagnitude : widthMagnitude;
		// Each magnitude above 4 divides the tension by 10. With magnitude 6, 0.3 becomes 0.003.
		if (magnitude > 4) {
			tension *= (float)Math.Pow(10.0, 4 - magnitude);
		}
		context.__n5feceb66ffc86f38d952786c(pen, points, tension);
	}
	private static PointF[] CopyPointRange(IList points, int startIndex, int endIndex) {
		// Both ends are inclusive, so start 1 and end 3 copy three points.
		PointF[] array = new PointF[endIndex - startIndex + 1];
		for (int i = startIndex; i <= endIndex; i++) {
			array[i - startIndex] = (PointF)points[i];
		}
		return array;
	}
	private static bool IsPointInRectangle(System.Drawing.PointF point,
		System.Drawing.Rectangle rectangle) {
		System.Drawing.RectangleF rectangleF = new
			System.Drawing.RectangleF(rectangle.X, rectangle.Y,
			rectangle.Width, rectangle.Height);
		return IsPointInBounds(point, rectangleF);
	}
	private static bool IsPointInBounds(PointF point, RectangleF bounds) {
		// Returns true when the point lies outside the bounds. Points on an edge count as inside.
		if (point.X < bounds.X || point.X > bounds.Right ||
			point.Y < bounds.Y || point.Y > bounds.Bottom) {
			return true;
		}
		return false;
	}
}
