/*
 * Draws the 3D extrusion of a shape onto a GDI+ Graphics from a prepared SceneState. If the
 * extrusion format is visible, each scene path is moved by the back-layer and front-layer matrices
 * and then filled or outlined in the face and edge colours. The front layer's child may then go to
 * ChildRenderer. Otherwise, if the layer is enabled and has a fill or line, it refreshes the faces
 * with UpdateFaces. It then draws the faces as outlines or filled polygons and fills side paths
 * cut from ExtrudedPoints. The out flag becomes true only in this second branch.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Entity;

internal partial class PathExtruder
{
	internal void Render(Graphics graphics, DrawState drawState, ArrayList items, SceneState scene, PaintOptions options, out bool handled)
	{
		handled = false;
		if (GetExtrusionFormat().IsVisible() && scene != null)
		{
			// A Back or Both border adds a back pass under the front one.
			bool drawBack = GetExtrusionFormat().GetBorderKind() == BorderKind.Back || GetExtrusionFormat().GetBorderKind() == BorderKind.Both;

			if (drawBack)
			{
				// Fill wins over line: the pen is only made when there is no fill brush, so each
				// path is either filled or outlined, never both.
				Brush backBrush = GetFillFormat().GetFillType() == FillType.None ? null : new SolidBrush(GetExtrusionFormat().GetFaceColor());
				Pen backPen = null;
				if (backBrush == null && GetLineFormat().HasLine())
				{
					backPen = GetLineFormat().GetPen();
				}
				if (backPen != null)
				{
					backPen.Color = GetExtrusionFormat().GetFaceColor();
				}

				foreach (GraphicsPath path in scene.Paths)
				{
					if (path.PointCount <= 0)
					{
						continue;
					}
					// PathPoints gives a fresh array, so transforming it leaves scene.Paths
					// unchanged for the front pass.
					PointF[] points = path.PathPoints;
					scene.BackLayer.TransformPoints(points);
					GraphicsPath transformed = new GraphicsPath(points, path.PathTypes, path.FillMode);
					if (backBrush != null)
					{
						graphics.FillPath(backBrush, transformed);
					}
					else if (backPen != null)
					{
						graphics.DrawPath(backPen, transformed);
					}
				}
			}

			Brush frontBrush = GetFillFormat().GetFillType() == FillType.None ? null : new SolidBrush(GetExtrusionFormat().GetEdgeColor());
			Pen frontPen = null;
			if (frontBrush == null && GetLineFormat().HasLine())
			{
				frontPen = GetLineFormat().GetPen();
			}
			if (frontPen != null)
			{
				frontPen.Color = GetExtrusionFormat().GetEdgeColor();
			}

			foreach (GraphicsPath path in scene.Paths)
			{
				if (path.PointCount <= 0)
				{
					continue;
				}
				PointF[] points = path.PathPoints;
				scene.FrontLayer.TransformPoints(points);
				GraphicsPath transformed = new GraphicsPath(points, path.PathTypes, path.FillMode);
				if (frontBrush != null)
				{
					graphics.FillPath(frontBrush, transformed);
				}
				else if (frontPen != null)
				{
					graphics.DrawPath(frontPen, transformed);
				}
			}

			// The child is drawn only when no back pass ran.
			if (ChildRenderer != null && scene.FrontLayer.HasChild() && !drawBack)
			{
				ChildRenderer.Render(graphics, drawState, items, scene.FrontLayer.GetChild(), new SolidBrush(Color.FromArgb(255, GetExtrusionFormat().GetEdgeColor())), options);
			}
			return;
		}

		if (!GetLayer().IsEnabled() || scene == null)
		{
			return;
		}
		if (GetFillFormat().GetFillType() == FillType.None && !GetLineFormat().HasLine())
		{
			return;
		}

		UpdateFaces(scene);
		handled = true;
		// One four-slot buffer is reused for every face, so each face must have at most four
		// points.
		PointF[] corners = new PointF[4];
		PolygonData[] faces = scene.Faces;

		if (GetLayer().GetMergeState() != MergeState.None)
		{
			Color lineColor = GetLineFormat().GetColor();
			// Width 0 draws one-pixel lines, and an empty line colour falls back to black.
			Pen outlinePen = new Pen(lineColor.IsEmpty ? Color.Black : GetLineFormat().GetColor(), 0f);
			if (GetLayer().GetMergeState() == MergeState.Reversed)
			{
				outlinePen.Color = Color.White;
			}
			foreach (PolygonData face in faces)
			{
				for (int k = 0; k < face.Points.Length; k++)
				{
					corners[k] = new PointF(face.Points[k].X, face.Points[k].Y);
				}
				graphics.DrawPolygon(outlinePen, corners);
			}
			return;
		}

		foreach (PolygonData face in faces)
		{
			for (int k = 0; k < face.Points.Length; k++)
			{
				corners[k] = new PointF(face.Points[k].X, face.Points[k].Y);
			}
			SolidBrush faceBrush = new SolidBrush(face.Color);
			graphics.FillPolygon(faceBrush, corners);
			Pen facePen = new Pen(faceBrush, 0f);
			graphics.DrawPolygon(facePen, corners);
			facePen.Dispose();
			faceBrush.Dispose();
		}

		int offset = 0;
		// ExtrudedPoints holds two equal halves, and UseBackPoints starts reading at the second
		// half. For paths of 5 and 3 points (16 points in all), the back read starts at 8 and the
		// second path at 13.
		int half = scene.ExtrudedPoints.Length / 2;
		if (scene.UseBackPoints)
		{
			offset = half;
		}

		Brush sideBrush;
		// Solid and no fill both use the scene's side colour; other fill types build their brush
		// from the fill format.
		if (GetFillFormat().GetFillType() == FillType.Solid || GetFillFormat().GetFillType() == FillType.None)
		{
			sideBrush = new SolidBrush(scene.SideColor);
		}
		else
		{
			sideBrush = GetFillFormat().CreateBrush(this, 0f);
		}

		for (int i = 0; i < scene.Paths.Count; i++)
		{
			GraphicsPath path = (GraphicsPath)scene.Paths[i];
			PointF[] points = new PointF[path.PointCount];
			for (int j = 0; j < path.PointCount; j++)
			{
				points[j] = new PointF(scene.ExtrudedPoints[offset + j].X, scene.ExtrudedPoints[offset + j].Y);
			}
			GraphicsPath side = new GraphicsPath(points, path.PathTypes, path.FillMode);
			graphics.FillPath(sideBrush, side);
			// Paths take consecutive slices of ExtrudedPoints in list order.
			offset += path.PointCount;
		}
	}
}
