/*
 * Draws one data point as a box from eight projected corners: 0–3 form one face, 4–7 the opposite
 * face, and each corner i joins corner i+4. DrawCube first strokes the wireframe with the border
 * pen. It then has DrawSideFaces fill the two side faces that the chart rotation turns toward the
 * viewer, and finally shades a cap face chosen by elevation. CreateFace builds every face path
 * from four corner indices.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
	/// <summary>
	/// Needs eight corners when depth is nonzero and four when it is zero. Every face fill is
	/// painted over the wireframe already drawn.
	/// </summary>
	private static void DrawCube(RenderContext2 context, ChartModel model, DataPoint2 point, PointF[] corners, float depth)
	{
		StrokeStyle style = point.GetStyle();
		GraphicsPath outlinePath = new GraphicsPath();
		outlinePath.AddPolygon(corners);
		Pen pen = point.GetBorder().CreatePen(outlinePath);
		context.DrawLine(pen, corners[0], corners[1]);
		context.DrawLine(pen, corners[1], corners[2]);
		context.DrawLine(pen, corners[2], corners[3]);
		context.DrawLine(pen, corners[0], corners[3]);
		if (depth != 0f)
		{
			context.DrawLine(pen, corners[4], corners[5]);
			context.DrawLine(pen, corners[5], corners[6]);
			context.DrawLine(pen, corners[6], corners[7]);
			context.DrawLine(pen, corners[4], corners[7]);
			context.DrawLine(pen, corners[0], corners[4]);
			context.DrawLine(pen, corners[1], corners[5]);
			context.DrawLine(pen, corners[2], corners[6]);
			context.DrawLine(pen, corners[3], corners[7]);

			// Each 45-degree band picks a front face and its neighbouring side face, plus the edge
			// they share. For example, rotation 100 falls in the 135 band: front 1,2,6,5, side
			// 2,3,7,6, shared edge 2–6. A rotation of 360 behaves like 0, and one above 360
			// matches no band, so no side faces are filled.
			int rotation = model.GetRotation();
			if (rotation <= 45 || rotation == 360)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 0, 1, 5, 4 }, new int[] { 1, 2, 6, 5 }, 1, 5);
			}
			else if (rotation <= 90)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 1, 2, 6, 5 }, new int[] { 0, 1, 5, 4 }, 1, 5);
			}
			else if (rotation <= 135)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 1, 2, 6, 5 }, new int[] { 2, 3, 7, 6 }, 2, 6);
			}
			else if (rotation <= 180)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 2, 3, 7, 6 }, new int[] { 1, 2, 6, 5 }, 2, 6);
			}
			else if (rotation <= 225)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 2, 3, 7, 6 }, new int[] { 3, 0, 4, 7 }, 3, 7);
			}
			else if (rotation <= 270)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 3, 0, 4, 7 }, new int[] { 2, 3, 7, 6 }, 3, 7);
			}
			else if (rotation <= 315)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 3, 0, 4, 7 }, new int[] { 0, 1, 5, 4 }, 0, 4);
			}
			else if (rotation < 360)
			{
				DrawSideFaces(context, style, pen, corners, new int[] { 0, 1, 5, 4 }, new int[] { 3, 0, 4, 7 }, 0, 4);
			}

			int elevation = model.GetElevation();
			// The sign of depth decides which of the two end faces counts as the top. An elevation
			// of zero shades no cap.
			if (elevation > 0)
			{
				GraphicsPath cap = depth > 0f ? CreateFace(corners, 0, 1, 2, 3) : CreateFace(corners, 4, 5, 6, 7);
				style.Shade(cap, 0.6666667f);
				point.GetBorder().Apply(cap);
			}
			else if (elevation < 0)
			{
				GraphicsPath cap = depth > 0f ? CreateFace(corners, 4, 5, 6, 7) : CreateFace(corners, 0, 1, 2, 3);
				style.Shade(cap, 0.33333334f);
				point.GetBorder().Apply(cap);
			}
		}
		else
		{
			GraphicsPath top = CreateFace(corners, 0, 1, 2, 3);
			// Without depth there is only one face, and zero elevation gets the darker one-third
			// shade.
			style.Shade(top, model.GetElevation() > 0 ? 0.6666667f : 0.33333334f);
			point.GetBorder().Apply(top);
		}
		if (pen != null)
		{
			pen.Dispose();
		}
	}

	private static void DrawSideFaces(RenderContext2 context, StrokeStyle style, Pen outline, PointF[] corners, int[] frontFace, int[] sideFace, int edgeFrom, int edgeTo)
	{
		GraphicsPath front = CreateFace(corners, frontFace[0], frontFace[1], frontFace[2], frontFace[3]);
		Brush frontBrush = style.CreateBrush(front);
		// A transparent outline still needs the seam between the two faces drawn, so the front
		// face's own brush strokes that edge.
		if (outline.Color.A == 0)
		{
			using (Pen edgePen = new Pen(frontBrush))
			{
				context.DrawLine(edgePen, corners[edgeFrom].X, corners[edgeFrom].Y, corners[edgeTo].X, corners[edgeTo].Y);
			}
		}
		context.FillPath(frontBrush, front);
		frontBrush.Dispose();

		GraphicsPath side = CreateFace(corners, sideFace[0], sideFace[1], sideFace[2], sideFace[3]);
		// The side face is filled at half the front face's shade, so the two faces read as
		// separate planes.
		Brush sideBrush = style.CreateBrush(side, 0.5f);
		context.FillPath(sideBrush, side);
		sideBrush.Dispose();

		// The outline is stroked after both fills, so the fills do not cover it.
		if (outline.Color.A != 0)
		{
			context.DrawPath(outline, front);
			context.DrawPath(outline, side);
		}
	}

	private static GraphicsPath CreateFace(PointF[] corners, int first, int second, int third, int fourth)
	{
		GraphicsPath face = new GraphicsPath();
		face.AddPolygon(new PointF[]
		{
			corners[first],
			corners[second],
			corners[third],
			corners[fourth]
		});
		return face;
	}
}
