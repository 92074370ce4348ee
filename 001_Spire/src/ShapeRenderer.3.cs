/*
 * Draws a shape's shadow or reflection from the paths held in a render state. If the shadow is
 * enabled, each path is transformed and filled (or, with no fill, stroked). Outer and preset
 * shadows first draw an extra layer through the overlay style, then every shadow draws a base
 * layer through the base style. Otherwise, if the reflection is enabled, it calls Render(state),
 * draws the state's segment polygons and fills paths rebuilt from the state's outline points.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeRenderer
{
    internal void Render(Graphics graphics, TransformMatrix transform, ArrayList shapes, RenderState3 state, RenderContext2 context, out bool handled)
    {
        handled = false;

        if (GetShadow().IsEnabled() && state != null)
        {
            // Outer and Preset kinds add the overlay layer below and turn off the bus rendering at
            // the end of this branch.
            bool flag = GetShadow().GetKind() == ShapeKind2.Outer || GetShadow().GetKind() == ShapeKind2.Preset;

            if (flag)
            {
                // Fill wins over line: a brush is made whenever the geometry has a fill, and a pen
                // only when there is no fill but the style has a line; with neither, the layer
                // draws nothing.
                Brush brush = GetGeometry().GetFillType() != Spire.Presentation.Converter.Entity.FillType.None
                    ? new SolidBrush(GetShadow().GetShadowColor())
                    : null;
                Pen pen = (brush == null && GetStyle().HasLine()) ? GetStyle().CreatePen() : null;
                if (pen != null)
                {
                    pen.Color = GetShadow().GetShadowColor();
                }

                foreach (GraphicsPath path in state.Items)
                {
                    if (path.PointCount <= 0)
                    {
                        continue;
                    }
                    PointF[] pathPoints = path.PathPoints;
                    state.OverlayStyle.Transform(pathPoints);
                    // The transformed points are rebuilt into a new path with the original point
                    // types and fill mode, so curves and subpaths keep their structure.
                    GraphicsPath shadowPath = new GraphicsPath(pathPoints, path.PathTypes, path.FillMode);
                    if (brush != null)
                    {
                        graphics.FillPath(brush, shadowPath);
                    }
                    else if (pen != null)
                    {
                        graphics.DrawPath(pen, shadowPath);
                    }
                }
            }

            // The base layer uses GetColor and BaseStyle, where the overlay layer used
            // GetShadowColor and OverlayStyle.
            Brush brush2 = GetGeometry().GetFillType() != Spire.Presentation.Converter.Entity.FillType.None
                ? new SolidBrush(GetShadow().GetColor())
                : null;
            Pen pen2 = (brush2 == null && GetStyle().HasLine()) ? GetStyle().CreatePen() : null;
            if (pen2 != null)
            {
                pen2.Color = GetShadow().GetColor();
            }

            foreach (GraphicsPath path in state.Items)
            {
                if (path.PointCount <= 0)
                {
                    continue;
                }
                PointF[] pathPoints = path.PathPoints;
                state.BaseStyle.Transform(pathPoints);
                GraphicsPath basePath = new GraphicsPath(pathPoints, path.PathTypes, path.FillMode);
                if (brush2 != null)
                {
                    graphics.FillPath(brush2, basePath);
                }
                else if (pen2 != null)
                {
                    graphics.DrawPath(pen2, basePath);
                }
            }

            if (bus != null && state.BaseStyle.IsEnabled() && !flag)
            {
                // The colour's alpha is forced to 255, so this pass is opaque.
                bus.Render(graphics, transform, shapes, state.BaseStyle.GetRenderState(), new SolidBrush(Color.FromArgb(0xff, GetShadow().GetColor())), context);
            }
            // The shadow branch returns with handled still false, even when it drew something.
            return;
        }

        if (!GetReflection().IsEnabled() || state == null)
        {
            return;
        }
        // With no fill and no line, there is nothing to reflect, and handled stays false.
        if (GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.None && !GetStyle().HasLine())
        {
            return;
        }

        Render(state);
        handled = true;
        // Four corners are reused for every segment, so each segment is expected to have at most
        // four points.
        PointF[] corners = new PointF[4];
        PointSetBounds[] segments = state.Segments;

        // Any alignment other than Center only outlines the segments: black if the line colour is
        // empty, white for Outset.
        if (GetReflection().GetAlignment() != PenAlignment.Center)
        {
            Color lineColor = GetStyle().GetLineColor();
            Pen outlinePen = new Pen(lineColor.IsEmpty ? Color.Black : GetStyle().GetLineColor(), 0f);
            if (GetReflection().GetAlignment() == PenAlignment.Outset)
            {
                outlinePen.Color = Color.White;
            }
            for (int index = 0; index < segments.Length; index++)
            {
                PointSetBounds segment = segments[index];
                for (int num = 0; num < segment.Points.Length; num++)
                {
                    corners[num] = new PointF(segment.Points[num].X, segment.Points[num].Y);
                }
                graphics.DrawPolygon(outlinePen, corners);
            }
            return;
        }

        // With Center alignment, each segment is filled and then stroked in its own OutlineColor
        // with a zero-width pen.
        for (int index = 0; index < segments.Length; index++)
        {
            PointSetBounds segment = segments[index];
            for (int num = 0; num < segment.Points.Length; num++)
            {
                corners[num] = new PointF(segment.Points[num].X, segment.Points[num].Y);
            }
            SolidBrush segmentBrush = new SolidBrush(segment.OutlineColor);
            graphics.FillPolygon(segmentBrush, corners);
            Pen segmentPen = new Pen(segmentBrush, 0f);
            graphics.DrawPolygon(segmentPen, corners);
            segmentPen.Dispose();
            segmentBrush.Dispose();
        }

        int offset = 0;
        // Outlines holds two halves, and IsActive selects the second. Example: 20 outline points
        // give half 10; when active, paths of 4 and 6 points read indices 10–13 and 14–19.
        int half = state.Outlines.Length / 2;
        if (state.IsActive)
        {
            offset = half;
        }

        Brush fillBrush;
        // Solid and empty fills use the state's Tint; any other fill type gets a brush from the
        // geometry.
        if (GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.Solid
            || GetGeometry().GetFillType() == Spire.Presentation.Converter.Entity.FillType.None)
        {
            fillBrush = new SolidBrush(state.Tint);
        }
        else
        {
            fillBrush = GetGeometry().CreateBrush(this, 0f);
        }

        for (int index = 0; index < state.Items.Count; index++)
        {
            GraphicsPath path = (GraphicsPath) state.Items[index];
            PointF[] points = new PointF[path.PointCount];
            for (int num = 0; num < path.PointCount; num++)
            {
                points[num] = new PointF(state.Outlines[offset + num].X, state.Outlines[offset + num].Y);
            }
            GraphicsPath reflectedPath = new GraphicsPath(points, path.PathTypes, path.FillMode);
            graphics.FillPath(fillBrush, reflectedPath);
            // Moving the offset by each path's point count makes consecutive paths read
            // consecutive runs of Outlines.
            offset += path.PointCount;
        }
    }
}
