/*
 * Bends vertices' strokes onto glyph curves and returns them as one flat array of segments.
 * CreateSegments gets the glyphs from eoa and splits the vertex count among them with enz.
 * GetScale finds a shrink factor, and ApplyScale applies it to every vertex when it is below 1.
 * Each glyph then takes its share of vertices in list order, and SampleVertex places every stroke
 * of a vertex along that glyph by editing the stroke's frame points in place.
 */
using System;
using System.Collections.Generic;

internal abstract class PathSampler : CopyableShape
{
    internal override Segment2[] CreateSegments(List<CopyableShape.Vertex> vertices)
    {
        Glyph[] glyphs = this.eoa();
        // counts[i] is how many consecutive vertices glyph i takes, and both loops below walk the
        // vertices in that order.
        int[] counts = CopyableShape.enz(vertices.Count, glyphs.Length);
        double scale = this.GetScale(vertices, glyphs, counts);
        // Vertices are only ever shrunk. For example, aqpp 80 against eol 100 gives 0.8, so every
        // vertex is scaled by 0.8.
        if (scale < 1.0)
        {
            this.ApplyScale(vertices, scale);
        }
        List<Segment2> list = new List<Segment2>();
        int vertexIndex = 0;
        for (int lineIndex = 0; lineIndex < glyphs.Length; lineIndex++)
        {
            Glyph glyph = glyphs[lineIndex];
            int count = counts[lineIndex];
            double offset = 0.0;
            double maxHeight = 0.0;
            // The first pass sums eom over this glyph's vertices to seed offset and records the
            // largest eon for use as the shared height.
            for (int j = 0; j < count; j++)
            {
                CopyableShape.Vertex vertex = vertices[vertexIndex + j];
                offset += vertex.eom();
                if (vertex.eon() > maxHeight)
                {
                    maxHeight = vertex.eon();
                }
            }
            // For counts 10 and 20, glyph 0 runs 30, 20, 0, and glyph 2 runs -30, -20, 0. Glyph 1
            // runs 22.5, 12.5, -7.5.
            if (lineIndex == 2)
            {
                offset *= -1.0;
            }
            else if (lineIndex == 1 && count > 1)
            {
                offset *= 0.75;
            }
            for (int j = 0; j < count; j++)
            {
                CopyableShape.Vertex vertex = vertices[vertexIndex];
                double step = vertex.eom();
                offset += (lineIndex == 2) ? step : -step;
                list.AddRange(this.SampleVertex(vertex, glyph.aqpp(offset), maxHeight));
                // vertexIndex is never reset, so each glyph continues where the previous one
                // stopped.
                vertexIndex++;
            }
        }
        return list.ToArray();
    }

    private void ApplyScale(List<CopyableShape.Vertex> vertices, double scale)
    {
        CopyableShape.Vertex first = CopyableShape.Vertex.eok(vertices);
        Outline outline = first.eoj();
        // All vertices scale about a single origin, taken from the outline of the vertex that eok
        // picks.
        Point2D2 origin = outline.aqpm();
        foreach (CopyableShape.Vertex vertex in vertices)
        {
            vertex.eop(origin, scale);
        }
    }

    private double GetScale(IList<CopyableShape.Vertex> vertices, Glyph[] glyphs, int[] counts)
    {
        double scale = 1.0;
        int vertexIndex = 0;
        for (int lineIndex = 0; lineIndex < glyphs.Length; lineIndex++)
        {
            Glyph glyph = glyphs[lineIndex];
            int count = counts[lineIndex];
            for (int i = 0; i < count; i++)
            {
                CopyableShape.Vertex vertex = vertices[vertexIndex];
                double ratio = glyph.aqpp() / vertex.eol();
                // The smallest ratio across all vertices wins, so the widest vertex relative to
                // its glyph sets the scale for everyone.
                if (ratio < scale)
                {
                    scale = ratio;
                }
                vertexIndex++;
            }
        }
        return scale;
    }

    private Segment2[] SampleVertex(CopyableShape.Vertex vertex, Glyph glyph, double height)
    {
        List<Segment2> list = new List<Segment2>();
        double position = 0.0;
        // Other alignments start at 0. With aqpp 100 and eol 60, Center starts at 20 and Right
        // starts at 40.
        if (vertex.eok() == Alignment2.Center)
        {
            position = (glyph.aqpp() - vertex.eol()) / 2.0;
        }
        else if (vertex.eok() == Alignment2.Right)
        {
            position = glyph.aqpp() - vertex.eol();
        }
        Matrix2D transform = new Matrix2D(this.eny().adwh().grq(), this.eny().adwh().grr());
        Stroke[] strokes = vertex.eoo();
        for (int strokeIndex = 0; strokeIndex < strokes.Length; strokeIndex++)
        {
            Stroke stroke = strokes[strokeIndex];
            Outline bounds = stroke.aowd();
            // This is the stroke midpoint's fraction of the glyph length. With position 20, width
            // 10 and aqpp 100, the ratio is 0.25.
            double ratio = (position + bounds.aqpk() / 2.0) / glyph.aqpp();
            Point2D2 anchor = glyph.__n5feceb66ffc86f38d952786c(ratio);
            Matrix2D tangent = glyph.__n5feceb66ffc86f38d952786c(ratio, 1.0, true);
            Matrix2D normal = Matrix2D.aivy(tangent.aiwa());
            anchor = Matrix2D.aivz(anchor, transform);
            Frame2[] frames = stroke.aowf().auhg().bacu();
            for (int frameIndex = 0; frameIndex < frames.Length; frameIndex++)
            {
                Frame2 frame = frames[frameIndex];
                Point2D2 center = new Point2D2(stroke.aowd().aqpe() + stroke.aowd().aqpk() / 2.0, stroke.aowd().aqph() - height * 127.0 * 0.5);
                for (int i = 0; i < frame.advx(); i++)
                {
                    // Each point's offset from the center is mapped so that its aivv part runs
                    // along the normal and its aivw part along the tangent, then the result is
                    // added to the anchor.
                    Matrix2D delta = Point2D2.ubc(center, frame.advw(i));
                    Matrix2D moved = Matrix2D.aivv(Matrix2D.aivz(normal, delta.aivv()), Matrix2D.aivz(tangent, delta.aivw()));
                    // The frame is overwritten in place, so the returned stroke carries the bent
                    // coordinates.
                    frame.advw(i, Matrix2D.aivz(anchor, moved));
                }
            }
            list.Add(stroke.aowf());
            // Advancing by the stroke's width makes the next stroke follow on along the glyph.
            position += stroke.aowd().aqpk();
        }
        return list.ToArray();
    }
}
