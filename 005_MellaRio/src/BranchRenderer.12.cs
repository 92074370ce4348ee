/*
 * Paints a multi-row, pseudo-3D band chart from rows of projected edges, in which each row is an
 * IList of two-point PointF arrays (index 0 the front point, index 1 the back point). DrawSegments
 * makes three passes, and later fills paint over earlier ones. The first pass patches where the
 * first and last rows meet, the second closes one end of each pair of adjacent rows, and the third
 * fills the face between them. CrossesAt and IntersectAt compare the first and last rows one step
 * at a time for the first pass.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BranchRenderer
{
	/// <summary>
	/// The points array must hold at least segments.Count - 1 entries, because entry k - 1 supplies
	/// the fill and pen for the band that ends at row k.
	/// </summary>
	private static void DrawSegments(RenderContext2 context, ChartModel4 model, DataPoint3[] points, IList segments)
	{
		// With fewer than two rows there is no band to draw.
		if (segments.Count < 2)
		{
			return;
		}
		IList first = (IList)segments[0];
		IList last = (IList)segments[segments.Count - 1];
		for (int index = 1; index < first.Count; index++)
		{
			// A negative elevation skips every crossing patch, but the two later passes still run.
			if (model.GetElevation() < 0)
			{
				continue;
			}
			int lastIndex = segments.Count - 1;
			DataPoint3 point = points[lastIndex - 1];
			BrushModel fill = point.GetFill();
			using (Pen pen = LineRenderer.CreatePen(point.GetLine()))
			{
				PointF[] crossing;
				// IntersectAt is called on every iteration, but its result and crossing are used
				// only when the axes are right-angled.
				bool intersects = IntersectAt(last, first, index, out crossing);
				if (model.GetView3D().IsRightAngleAxes())
				{
					if (intersects)
					{
						IList lastRow = (IList)segments[lastIndex];
						PointF[] quad = new PointF[4];
						for (int offset = 1; offset >= 0; offset--)
						{
							PointF[] edge = (PointF[])lastRow[index - offset];
							// Y grows downward in GDI+ screen coordinates, so when the crossing
							// lies at or below the last row's front point, the first row's edge is
							// used instead. Offset 1 then 0 yields one patch from each side of the
							// crossing.
							if (crossing[0].Y >= edge[0].Y)
							{
								edge = (PointF[])first[index - offset];
							}
							quad[0] = edge[0];
							quad[1] = edge[1];
							quad[2] = crossing[1];
							quad[3] = crossing[0];
							GraphicsPath path = new GraphicsPath();
							path.AddPolygon(quad);
							using (Brush brush = BrushFactory.CreateBrush(fill, PathConverter.Convert(path), 0.6666667f))
							{
								context.FillPath(brush, path);
							}
							context.DrawPath(pen, path);
						}
					}
				}
				else if (CrossesAt(last, first, index))
				{
					IList lastRow = (IList)segments[lastIndex];
					// CrossesAt reports true when the last row is too short, so this check keeps
					// that case from reading past the row's end.
					if (lastRow.Count > index)
					{
						PointF[] quad = new PointF[4];
						PointF[] edge = (PointF[])lastRow[index - 1];
						quad[0] = edge[0];
						quad[1] = edge[1];
						edge = (PointF[])lastRow[index];
						quad[2] = edge[1];
						quad[3] = edge[0];
						GraphicsPath path = new GraphicsPath();
						path.AddPolygon(quad);
						using (Brush brush = BrushFactory.CreateBrush(fill, PathConverter.Convert(path), 0.6666667f))
						{
							context.FillPath(brush, path);
						}
						context.DrawPath(pen, path);
					}
				}
			}
		}
		for (int index = 1; index < segments.Count; index++)
		{
			DataPoint3 point = points[index - 1];
			BrushModel fill = point.GetFill();
			using (Pen pen = LineRenderer.CreatePen(point.GetLine()))
			{
				IList previous = (IList)segments[index - 1];
				IList current = (IList)segments[index];
				PointF[] from;
				PointF[] to;
				// Above 180 degrees the end wall is taken from each row's first edge, otherwise
				// from its last.
				if (model.GetRotation() > 180)
				{
					from = (PointF[])previous[0];
					to = (PointF[])current[0];
				}
				else
				{
					from = (PointF[])previous[previous.Count - 1];
					to = (PointF[])current[current.Count - 1];
				}
				GraphicsPath path = new GraphicsPath();
				path.AddPolygon(new PointF[] { from[0], from[1], to[1], to[0] });
				using (Brush brush = BrushFactory.CreateBrush(fill, PathConverter.Convert(path), 0.5f))
				{
					context.FillPath(brush, path);
				}
				context.DrawPath(pen, path);
			}
		}
		for (int index = 1; index < segments.Count; index++)
		{
			DataPoint3 point = points[index - 1];
			BrushModel fill = point.GetFill();
			using (Pen pen = LineRenderer.CreatePen(point.GetLine()))
			{
				IList previous = (IList)segments[index - 1];
				IList current = (IList)segments[index];
				// The outline goes out along the previous row and back along the current row. With
				// three edges, count is 6: i = 0 fills slots 0 and 5, and i = 2 fills slots 2 and
				// 3.
				int count = current.Count * 2;
				PointF[] outline = new PointF[count];
				for (int i = 0; i < previous.Count; i++)
				{
					if (current.Count <= i)
					{
						continue;
					}
					PointF[] lower = (PointF[])previous[i];
					PointF[] upper = (PointF[])current[i];
					int rotation = model.GetRotation();
					// Rotations up to 90 or in (270, 360] trace the front points (index 0); any
					// other rotation traces the back points.
					bool front = rotation <= 90 || (rotation > 270 && rotation <= 360);
					int side = front ? 0 : 1;
					outline[i] = lower[side];
					outline[count - i - 1] = upper[side];
				}
				GraphicsPath path = new GraphicsPath();
				path.AddPolygon(outline);
				using (Brush brush = BrushFactory.CreateBrush(fill, PathConverter.Convert(path)))
				{
					context.FillPath(brush, path);
				}
				context.DrawPath(pen, path);
			}
		}
	}

	private static bool CrossesAt(IList upper, IList lower, int index)
	{
		if (upper.Count <= index)
		{
			return true;
		}
		PointF upperStart = ((PointF[])upper[index - 1])[0];
		PointF upperEnd = ((PointF[])upper[index])[0];
		PointF lowerStart = ((PointF[])lower[index - 1])[0];
		PointF lowerEnd = ((PointF[])lower[index])[0];
		// True only when the upper row's front points have smaller Y, which is higher on screen,
		// at both ends of the step. Too short an upper row also counts as true.
		return upperStart.Y < lowerStart.Y && upperEnd.Y < lowerEnd.Y;
	}

	private static bool IntersectAt(IList upper, IList lower, int index, out PointF[] crossing)
	{
		crossing = new PointF[2];
		if (upper.Count <= index)
		{
			return false;
		}
		PointF upperStart = ((PointF[])upper[index - 1])[0];
		PointF upperEnd = ((PointF[])upper[index])[0];
		PointF lowerStart = ((PointF[])lower[index - 1])[0];
		PointF lowerEnd = ((PointF[])lower[index])[0];
		PointF frontPoint;
		PointF backPoint;
		// Only the front-edge result decides the return value, and the back-edge intersection is
		// stored whether or not it is found.
		bool found = TryIntersectLines(upperStart, upperEnd, lowerStart, lowerEnd, out frontPoint);
		upperStart = ((PointF[])upper[index - 1])[1];
		upperEnd = ((PointF[])upper[index])[1];
		lowerStart = ((PointF[])lower[index - 1])[1];
		lowerEnd = ((PointF[])lower[index])[1];
		TryIntersectLines(upperStart, upperEnd, lowerStart, lowerEnd, out backPoint);
		crossing[0] = frontPoint;
		crossing[1] = backPoint;
		return found;
	}
}
