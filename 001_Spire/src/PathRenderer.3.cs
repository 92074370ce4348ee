/*
 * Turns a clip region's paths and faces into drawing output in one of two forms: drawn straight
 * into a RenderContext2 target, or appended as ShapeEntry records to a list. Both overloads take
 * the same three routes. When fmu() is true, the region's paths go through a matrix and are
 * emitted as a fill pass, plus a stroke pass first if fmh() reports Started or Completed. When
 * tgg() is true, each face is emitted as a quadrilateral and each path is rebuilt from the
 * region's point table. In that route, any ReplaceMode other than None emits only face outlines.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Entity;

internal partial class PathRenderer
{
    /// <summary>
    /// Receives a second drawing pass of the fill geometry, and only from the drawing overload.
    /// </summary>
    internal FillConverterBase NestedRenderer;

    /// <summary>
    /// Draws the region into target. handled is true only after the tgg() route runs; the fmu()
    /// route returns with handled still false even though it has drawn. The shapes and
    /// renderContext arguments are only passed on to NestedRenderer.
    /// </summary>
    internal void __n5feceb66ffc86f38d952786c(RenderContext2 target, ArrayList shapes, ClipRegion region, RenderContext renderContext, out bool handled)
    {
        handled = false;
        if (__n81b8a03f97e8787c53fe1a86().fmu() && region != null)
        {
            // When true, a stroke pass is drawn before the fill, and the nested pass at the end is
            // suppressed.
            bool skipNested = __n81b8a03f97e8787c53fe1a86().fmh() == TransferState.Started
                || __n81b8a03f97e8787c53fe1a86().fmh() == TransferState.Completed;

            if (skipNested)
            {
                // Body and brush exclude each other: a body is built whenever aips() is not None,
                // and a brush only when there is no body and atyn() holds. With aips() None and
                // atyn() false, both stay null.
                CellBody strokeBody;
                if (__n98010bd9270f9b100b6214a2().aips() == FillType.None)
                    strokeBody = null;
                else
                    strokeBody = new CellBody(__n81b8a03f97e8787c53fe1a86().fma());

                BrushStyle strokeBrush = null;
                if (strokeBody == null && __n31489056e0916d59fe3add79().atyn())
                {
                    strokeBrush = new BrushStyle(__n31489056e0916d59fe3add79());
                    strokeBrush.asko(__n81b8a03f97e8787c53fe1a86().fma());
                }

                // PathPoints gives a separate array, so tfw transforms the copy in place and
                // region.ajve keeps its untransformed geometry for the fill loop below. Zero-point
                // paths are skipped.
                foreach (GraphicsPath path in region.ajve)
                {
                    if (path.PointCount <= 0)
                        continue;
                    PointF[] points = path.PathPoints;
                    region.ajvg.tfw(points);
                    GraphicsPath transformed = new GraphicsPath(points, path.PathTypes, path.FillMode);
                    target.__n5feceb66ffc86f38d952786c(transformed, strokeBrush, strokeBody);
                }
            }

            // Same choice between body and brush as the stroke pass, but coloured with flw()
            // instead of fma(). The points go through ajvf instead of ajvg.
            CellBody fillBody;
            if (__n98010bd9270f9b100b6214a2().aips() == FillType.None)
                fillBody = null;
            else
                fillBody = new CellBody(__n81b8a03f97e8787c53fe1a86().flw());

            BrushStyle fillBrush = null;
            if (fillBody == null && __n31489056e0916d59fe3add79().atyn())
            {
                fillBrush = new BrushStyle(__n31489056e0916d59fe3add79());
                fillBrush.asko(__n81b8a03f97e8787c53fe1a86().flw());
            }

            foreach (GraphicsPath path in region.ajve)
            {
                if (path.PointCount <= 0)
                    continue;
                PointF[] points = path.PathPoints;
                region.ajvf.tfw(points);
                GraphicsPath transformed = new GraphicsPath(points, path.PathTypes, path.FillMode);
                target.__n5feceb66ffc86f38d952786c(transformed, fillBrush, fillBody);
            }

            // The nested pass needs a renderer, tgc() true on the fill matrix, and no stroke pass
            // this call.
            if (NestedRenderer == null || !region.ajvf.tgc() || skipNested)
                return;

            // Alpha is forced to 255, so the nested pass is fully opaque whatever alpha flw()
            // carries.
            NestedRenderer.__n5feceb66ffc86f38d952786c(target, shapes, region.ajvf.tgb(), new CellBody(Color.FromArgb(255, __n81b8a03f97e8787c53fe1a86().flw())), renderContext);
            return;
        }

        if (!__n7f2253d7e228b22a08bda1f0().tgg() || region == null)
            return;

        this.__n5feceb66ffc86f38d952786c(region);
        handled = true;
        // One four-point buffer is reused for every face. AddPolygon copies the points into the
        // path, so overwriting the buffer for the next face leaves earlier polygons unchanged.
        PointF[] corners = new PointF[4];
        FaceRecord[] faces = region.ajvh;

        if (__n7f2253d7e228b22a08bda1f0().tgk() == ReplaceMode.None)
        {
            for (int faceIndex = 0; faceIndex < faces.Length; faceIndex++)
            {
                FaceRecord face = faces[faceIndex];
                for (int k = 0; k < face.rxh.Length; k++)
                    corners[k] = new PointF(face.rxh[k].afcd, face.rxh[k].afce);

                // Each face is filled and outlined with its own colour rxm, at width 0.
                CellBody faceBody = new CellBody(face.rxm);
                BrushStyle faceBrush = new BrushStyle(face.rxm, 0f);
                GraphicsPath polygon = new GraphicsPath();
                polygon.AddPolygon(corners);
                target.__n5feceb66ffc86f38d952786c(polygon, faceBrush, faceBody);
            }

            // Points for the rebuilt paths come from ajvi, read from the start or, when ajvl is
            // set, from its second half. Example: ajvi holds 20 points and ajvl is set, so offset
            // starts at 10. A 4-point first path reads ajvi[10..13], and the next path starts at
            // 14.
            int offset = 0;
            int half = region.ajvi.Length / 2;
            if (region.ajvl)
                offset = half;

            CellBody pathBody;
            // A solid body in region.ajvk is used only for Solid or None fill types. Any other
            // type gets a body built from this renderer with no path.
            if (__n98010bd9270f9b100b6214a2().aips() == FillType.Solid || __n98010bd9270f9b100b6214a2().aips() == FillType.None)
                pathBody = new CellBody(region.ajvk);
            else
                pathBody = new CellBody(this, 0f, (GraphicsPath)null);

            for (int pathIndex = 0; pathIndex < region.ajve.Count; pathIndex++)
            {
                GraphicsPath source = (GraphicsPath)region.ajve[pathIndex];
                PointF[] points = new PointF[source.PointCount];
                for (int k = 0; k < source.PointCount; k++)
                    points[k] = new PointF(region.ajvi[offset + k].afcd, region.ajvi[offset + k].afce);

                // Only the coordinates come from ajvi. Point types and fill mode are taken from
                // the source path, so ajvi must line up with ajve point for point.
                GraphicsPath rebuilt = new GraphicsPath(points, source.PathTypes, source.FillMode);
                target.__n5feceb66ffc86f38d952786c(rebuilt, (BrushStyle)null, pathBody);
                // Paths consume ajvi one after another, in the order of ajve.
                offset += source.PointCount;
                }
            return;
        }

        // Outline colour is atxw(), or black when atxw() is empty. It is then overridden to white
        // for ReplaceMode.White.
        Color faceColor = __n31489056e0916d59fe3add79().atxw();
        Color outlineColor = faceColor.IsEmpty ? Color.Black : __n31489056e0916d59fe3add79().atxw();
        BrushStyle outlineBrush = new BrushStyle(outlineColor, 0f);
        if (__n7f2253d7e228b22a08bda1f0().tgk() == ReplaceMode.White)
            outlineBrush.asko(Color.White);

        // In this mode faces are outlined only; the CellBody is null, so nothing is filled.
        for (int faceIndex = 0; faceIndex < faces.Length; faceIndex++)
        {
            FaceRecord face = faces[faceIndex];
            for (int k = 0; k < face.rxh.Length; k++)
                corners[k] = new PointF(face.rxh[k].afcd, face.rxh[k].afce);

            GraphicsPath polygon = new GraphicsPath();
            polygon.AddPolygon(corners);
            target.__n5feceb66ffc86f38d952786c(polygon, outlineBrush, (CellBody)null);
        }
    }

    /// <summary>
    /// Builds the same output as the drawing overload, but as ShapeEntry records appended to
    /// entries instead of drawn. It has no nested pass. handled follows the same rule: it is true
    /// only after the tgg() route.
    /// </summary>
    internal void __n5feceb66ffc86f38d952786c(ArrayList entries, ClipRegion region, out bool handled)
    {
        handled = false;
        if (__n81b8a03f97e8787c53fe1a86().fmu() && region != null)
        {
            bool outlined = __n81b8a03f97e8787c53fe1a86().fmh() == TransferState.Started
                || __n81b8a03f97e8787c53fe1a86().fmh() == TransferState.Completed;

            if (outlined)
            {
                // Fill policy and outline exclude each other, as body and brush do in the drawing
                // overload. A Solid policy with fma() applies when aips() is not None. Otherwise a
                // Solid line kind with an outline in fma() applies when atyn() holds. If neither
                // applies, the entry has policy None, line kind None and an empty colour.
                RetryPolicy strokePolicy = RetryPolicy.None;
                Color strokeColor = Color.Empty;
                if (__n98010bd9270f9b100b6214a2().aips() != FillType.None)
                {
                    strokePolicy = RetryPolicy.Solid;
                    strokeColor = __n81b8a03f97e8787c53fe1a86().fma();
                }

                LineKind strokeKind = LineKind.None;
                OutlineStyle2 strokeOutline = null;
                if (strokePolicy == RetryPolicy.None && __n31489056e0916d59fe3add79().atyn())
                {
                    strokeKind = LineKind.Solid;
                    strokeOutline = new OutlineStyle2(__n31489056e0916d59fe3add79());
                    strokeOutline.peb = __n81b8a03f97e8787c53fe1a86().fma();
                }

                // Entries use the ajvg matrix here; the following loop uses ajvf. PathPoints is a
                // copy, so ajve stays untransformed for both loops.
                foreach (GraphicsPath path in region.ajve)
                {
                    if (path.PointCount <= 0)
                        continue;
                    PointF[] points = path.PathPoints;
                    region.ajvg.tfw(points);
                    GraphicsPath transformed = new GraphicsPath(points, path.PathTypes, path.FillMode);
                    entries.Add(new ShapeEntry(this, transformed, Channel.Stroke, strokePolicy, strokeColor, strokeKind, strokeOutline));
                }
            }

            // Same selection as the stroke pass, coloured with flw().
            RetryPolicy fillPolicy = RetryPolicy.None;
            Color fillColor = Color.Empty;
            if (__n98010bd9270f9b100b6214a2().aips() != FillType.None)
            {
                fillPolicy = RetryPolicy.Solid;
                fillColor = __n81b8a03f97e8787c53fe1a86().flw();
            }

            LineKind fillKind = LineKind.None;
            OutlineStyle2 fillOutline = null;
            if (fillPolicy == RetryPolicy.None && __n31489056e0916d59fe3add79().atyn())
            {
                fillKind = LineKind.Solid;
                fillOutline = new OutlineStyle2(__n31489056e0916d59fe3add79());
                fillOutline.peb = __n81b8a03f97e8787c53fe1a86().flw();
            }

            foreach (GraphicsPath path in region.ajve)
            {
                if (path.PointCount <= 0)
                    continue;
                PointF[] points = path.PathPoints;
                region.ajvf.tfw(points);
                GraphicsPath transformed = new GraphicsPath(points, path.PathTypes, path.FillMode);
                entries.Add(new ShapeEntry(this, transformed, Channel.Stroke, fillPolicy, fillColor, fillKind, fillOutline));
            }
            return;
        }

        if (!__n7f2253d7e228b22a08bda1f0().tgg() || region == null)
            return;

        this.__n5feceb66ffc86f38d952786c(region);
        handled = true;
        PointF[] corners = new PointF[4];
        FaceRecord[] faces = region.ajvh;

        if (__n7f2253d7e228b22a08bda1f0().tgk() == ReplaceMode.None)
        {
            for (int faceIndex = 0; faceIndex < faces.Length; faceIndex++)
            {
                FaceRecord face = faces[faceIndex];
                for (int k = 0; k < face.rxh.Length; k++)
                    corners[k] = new PointF(face.rxh[k].afcd, face.rxh[k].afce);

                GraphicsPath polygon = new GraphicsPath();
                polygon.AddPolygon(corners);
                // Each face entry carries a solid fill and a zero-width solid outline, both in the
                // face's own colour rxm.
                entries.Add(new ShapeEntry(this, polygon, Channel.Face, RetryPolicy.Solid, face.rxm, LineKind.Solid, new OutlineStyle2(face.rxm, 0f)));
            }

            // Same ajvi indexing as the drawing overload: start at half the table when ajvl is
            // set, then advance by each path's point count.
            int offset = 0;
            int half = region.ajvi.Length / 2;
            if (region.ajvl)
                offset = half;

            // Transparent with an empty colour is the default. Solid fill types and None switch it
            // to Solid in region.ajvk.
            RetryPolicy pathPolicy = RetryPolicy.Transparent;
            Color pathColor = Color.Empty;
            if (__n98010bd9270f9b100b6214a2().aips() == FillType.Solid || __n98010bd9270f9b100b6214a2().aips() == FillType.None)
            {
                pathPolicy = RetryPolicy.Solid;
                pathColor = region.ajvk;
            }

            for (int pathIndex = 0; pathIndex < region.ajve.Count; pathIndex++)
            {
                GraphicsPath source = (GraphicsPath)region.ajve[pathIndex];
                PointF[] points = new PointF[source.PointCount];
                for (int k = 0; k < source.PointCount; k++)
                    points[k] = new PointF(region.ajvi[offset + k].afcd, region.ajvi[offset + k].afce);

                GraphicsPath rebuilt = new GraphicsPath(points, source.PathTypes, source.FillMode);
                // Path entries are fill only, with no line kind and no outline.
                entries.Add(new ShapeEntry(this, rebuilt, Channel.Fill, pathPolicy, pathColor, LineKind.None, (OutlineStyle2)null));
                offset += source.PointCount;
            }
            return;
        }

        // Produces the same colour as the drawing overload: white for ReplaceMode.White, otherwise
        // atxw(), falling back to black when that is empty.
        Color outlineColor;
        if (__n7f2253d7e228b22a08bda1f0().tgk() == ReplaceMode.White)
        {
            outlineColor = Color.White;
        }
        else
        {
            Color faceColor = __n31489056e0916d59fe3add79().atxw();
            outlineColor = faceColor.IsEmpty ? Color.Black : __n31489056e0916d59fe3add79().atxw();
        }

        OutlineStyle2 faceOutline = new OutlineStyle2(outlineColor, 0f);
        for (int faceIndex = 0; faceIndex < faces.Length; faceIndex++)
        {
            FaceRecord face = faces[faceIndex];
            for (int k = 0; k < face.rxh.Length; k++)
                corners[k] = new PointF(face.rxh[k].afcd, face.rxh[k].afce);

            GraphicsPath polygon = new GraphicsPath();
            polygon.AddPolygon(corners);
            // All faces share one zero-width outline style, and no fill is set.
            entries.Add(new ShapeEntry(this, polygon, Channel.Face, RetryPolicy.None, Color.Empty, LineKind.Solid, faceOutline));
        }
    }
}
