/*
 * Draws a shape's paths to GDI+ in one of two ways, chosen by whether the line style is visible.
 * When it is hidden, a prepared region's faces and paths are drawn in their own colors, or only
 * outlined when a replace mode is set. When it is visible, the paths are drawn with the shape
 * transform in the back color. When the transfer state is pending or completed, an offset copy in
 * the fore color is drawn first. Only the first way sets the drawn flag.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Entity;

internal partial class PathRenderer
{
    internal void Render(Graphics g, Camera camera, ArrayList shapePoints, ClipRegion region, RenderContext context, out bool drawn)
    {
        // Only the hidden-line-style branch sets this to true; the visible branch leaves it false.
        drawn = false;
        // A null region also enters this branch, where the next check returns at once, so the code
        // after it always has a region.
        if (!GetLineStyle().IsVisible() || region == null)
        {
            if (!GetReplaceSettings().IsEnabled() || region == null)
                return;
            // With no fill and no outline there is nothing to draw, so the region is not prepared.
            if (GetFillStyle().GetFillType() == FillType.None && !GetOutline().IsEnabled())
                return;

            PrepareRegion(region);
            drawn = true;
            PointF[] corners = new PointF[4];
            FaceRecord[] faces = region.Faces;
            // Any replace mode other than None draws only the face edges and skips all fills.
            if (GetReplaceSettings().GetMode() != ReplaceMode.None)
            {
                Color outlineColor = GetOutline().GetColor();
                // A width of 0 gives a one-pixel line whatever the graphics transform, and an
                // unset outline color falls back to black.
                Pen edgePen = new Pen(outlineColor.IsEmpty ? Color.Black : outlineColor, 0f);
                if (GetReplaceSettings().GetMode() == ReplaceMode.Invert)
                    edgePen.Color = Color.White;
                foreach (FaceRecord face in faces)
                {
                    for (int k = 0; k < face.Vertices.Length; k++)
                        corners[k] = new PointF(face.Vertices[k].X, face.Vertices[k].Y);
                    g.DrawPolygon(edgePen, corners);
                }
                edgePen.Dispose();
                return;
            }

            // Each face is filled and then outlined in its own color, so its edges are painted as
            // well.
            foreach (FaceRecord face in faces)
            {
                for (int k = 0; k < face.Vertices.Length; k++)
                    corners[k] = new PointF(face.Vertices[k].X, face.Vertices[k].Y);
                SolidBrush faceBrush = new SolidBrush(face.Color);
                g.FillPolygon(faceBrush, corners);
                Pen facePen = new Pen(faceBrush, 0f);
                g.DrawPolygon(facePen, corners);
                facePen.Dispose();
                faceBrush.Dispose();
            }

            // For example, with 20 points and UseSecondHalf set, the offset starts at 10; paths of
            // 4 and 6 points then read Points[10..13] and Points[14..19].
            int offset = 0;
            int half = region.Points.Length / 2;
            if (region.UseSecondHalf)
                offset = half;

            Brush fillBrush;
            // Solid fills and an empty fill type both use the region's own fill color instead of a
            // brush from the fill style.
            if (GetFillStyle().GetFillType() == FillType.Solid || GetFillStyle().GetFillType() == FillType.None)
                fillBrush = new SolidBrush(region.FillColor);
            else
                fillBrush = GetFillStyle().CreateBrush(this, 0f);

            for (int i = 0; i < region.Paths.Count; i++)
            {
                GraphicsPath source = (GraphicsPath)region.Paths[i];
                PointF[] mapped = new PointF[source.PointCount];
                for (int j = 0; j < source.PointCount; j++)
                    mapped[j] = new PointF(region.Points[offset + j].X, region.Points[offset + j].Y);
                GraphicsPath target = new GraphicsPath(mapped, source.PathTypes, source.FillMode);
                g.FillPath(fillBrush, target);
                // Advance past this path's points so the next path reads the following run.
                offset += source.PointCount;
            }
            return;
        }

        TransferState state = GetLineStyle().GetTransferState();
        // In these two states an offset copy is drawn under the shape, and the nested renderer is
        // skipped.
        bool blended = state == TransferState.Pending || state == TransferState.Completed;
        if (blended)
        {
            // The copy is filled in the fore color when there is a fill, or else outlined in that
            // color when the outline is enabled.
            Brush offsetBrush = GetFillStyle().GetFillType() == FillType.None ? null : new SolidBrush(GetLineStyle().GetForeColor());
            Pen offsetPen = offsetBrush == null && GetOutline().IsEnabled() ? GetOutline().CreatePen() : null;
            if (offsetPen != null)
                offsetPen.Color = GetLineStyle().GetForeColor();
            foreach (GraphicsPath path in region.Paths)
            {
                if (path.PointCount <= 0)
                    continue;
                PointF[] points = path.PathPoints;
                region.OffsetTransform.TransformPoints(points);
                GraphicsPath mapped = new GraphicsPath(points, path.PathTypes, path.FillMode);
                if (offsetBrush != null)
                    g.FillPath(offsetBrush, mapped);
                else if (offsetPen != null)
                    g.DrawPath(offsetPen, mapped);
            }
        }

        // Same fill-or-outline rule as the offset copy, but in the back color and through the
        // shape transform.
        Brush shapeBrush = GetFillStyle().GetFillType() == FillType.None ? null : new SolidBrush(GetLineStyle().GetBackColor());
        Pen shapePen = shapeBrush == null && GetOutline().IsEnabled() ? GetOutline().CreatePen() : null;
        if (shapePen != null)
            shapePen.Color = GetLineStyle().GetBackColor();
        foreach (GraphicsPath path in region.Paths)
        {
            if (path.PointCount <= 0)
                continue;
            PointF[] points = path.PathPoints;
            region.ShapeTransform.TransformPoints(points);
            GraphicsPath mapped = new GraphicsPath(points, path.PathTypes, path.FillMode);
            if (shapeBrush != null)
                g.FillPath(shapeBrush, mapped);
            else if (shapePen != null)
                g.DrawPath(shapePen, mapped);
        }

        // The nested renderer runs only when it exists, the shape transform is valid and no offset
        // copy was drawn.
        if (NestedRenderer == null || !region.ShapeTransform.IsValid() || blended)
            return;
        // Alpha is forced to 255, so the nested content gets an opaque back color.
        NestedRenderer.Render(g, camera, shapePoints, region.ShapeTransform.GetMatrix(), new SolidBrush(Color.FromArgb(255, GetLineStyle().GetBackColor())), context);
    }
}
