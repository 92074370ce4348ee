/// <summary>
/// Builds the closed outline of a U-shaped arrow inside the given bounds: one leg running the full
/// length, a bend joining it to a second leg, and an arrowhead that ends the second leg. The sizes
/// come from the element's first five adjustment values when there are at least five of them.
/// Otherwise they are fixed fractions of the shorter side. A zero arrowhead width replaces the
/// shaft thickness with a quarter of the line width. Direction 1 to 4 picks a mirror image: bend at
/// top or bottom, arrow leg on the right or left. Within each direction, the bend radius selects
/// one of three outlines: rounded outer and inner bend, rounded outer bend only, or square corners.
/// </summary>
internal class ContourPathBuilder : ShapeElement
{
    internal ContourPathBuilder(RenderContext context, float x, float y, ShapeStyle3 style) : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // band is the thickness of the legs and the bend, head is half the arrowhead's width,
        // depth is the arrowhead's length from its base to its tip, radius is the outer bend
        // radius, and reach is the distance from the bend's outer edge to the arrow tip.
        float band = 0f;
        float head = 0f;
        float depth = 0f;
        float radius = 0f;
        float reach = 0f;
        float minSide = System.Math.Min(width, height);
        if (element.Adjustments == null || element.Adjustments.Values.Count <= 4)
        {
            // In a 100 by 100 box the defaults give band, head and depth 25 and radius 42.665.
            band = minSide * 0.25f;
            head = minSide * 0.25f;
            depth = minSide * 0.25f;
            radius = minSide * 0.42665f;
            // Both branches make reach 0.75 of the height. In a tall box minSide is the width, so
            // width * 75000 / (100000 * width / height) reduces to 0.75 * height. For example, 50
            // wide by 200 tall gives 50 * 0.75 / 0.25 = 150. In a wide or square box minSide
            // already is the height.
            if (height > width)
            {
                reach = minSide * (75000f / (100000f * (width / height)));
            }
            else
            {
                reach = minSide * 0.75f;
            }
        }
        else
        {
            // Adjustments come in hundred-thousandths; the first five values are band, head,
            // depth, radius and reach in that order; fewer than five use the defaults.
            band = minSide * (System.Convert.ToSingle(element.Adjustments.Values[0]) / 100000f);
            head = minSide * System.Convert.ToSingle(element.Adjustments.Values[1]) / 100000f;
            depth = minSide * System.Convert.ToSingle(element.Adjustments.Values[2]) / 100000f;
            radius = minSide * System.Convert.ToSingle(element.Adjustments.Values[3]) / 100000f;
            // The same cancellation makes reach equal to Values[4] / 100000 of the height in both
            // branches. A value of 100000 therefore puts the arrow tip at the box edge opposite
            // the bend.
            if (height > width)
            {
                reach = minSide * System.Convert.ToSingle(element.Adjustments.Values[4]) / (100000f * width / height);
            }
            else
            {
                reach = minSide * System.Convert.ToSingle(element.Adjustments.Values[4]) / 100000f;
            }
        }

        // With no arrowhead width, the shaft thickness becomes a quarter of the outline pen width
        // and the arrowhead gets no length. The two flare points and the tip then meet at one
        // point, and offset below becomes -band / 2.
        if (head == 0f)
        {
            band = element.GetLine().GetWidth() / 4f;
            depth = 0f;
        }

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // offset is the gap between the arrowhead's outer flare and the arrow leg's outer edge,
        // which centres the leg on the arrowhead. With head 25 and band 25 it is 12.5, so the leg
        // spans width - 2 * head + offset to width - offset, exactly band wide.
        float offset = head - band / 2f;
        // arcEnd is where the straight outer edge of the bend stops: the leg's outer edge at width
        // - offset, less one radius. With the 100-box defaults this is 100 - 42.665 - 12.5 =
        // 44.835 from the left, and the corner arc drawn from it ends back at 87.5.
        float arcEnd = left + (width - radius - offset);
        // inner is the inner bend radius, which is the outer radius less the band (17.665 with the
        // defaults). Zero reach forces it to zero, which sends a positive radius to the
        // rounded-outer, square-inner branch.
        float inner = radius - band;
        if (reach == 0f)
        {
            inner = 0f;
        }

        // Direction 1 puts the bend at the top and the arrow leg on the right, pointing down.
        // Direction 2 mirrors this vertically, 4 mirrors it horizontally, and 3 mirrors it both
        // ways. Any other value adds no segments. A negative radius likewise matches none of the
        // inner branches.
        switch (element.Direction)
        {
            case 1:
                // Rounded outer and inner bend. The outline starts at the left end of the top-left
                // arc and runs clockwise on screen: over the bend, down the arrow leg's outer
                // edge, around the arrowhead, up the leg's inner edge, through both inner arcs,
                // and down the full leg.
                if (radius > 0f && inner > 0f)
                {
                    path.AddArc(left, top, radius * 2f, radius * 2f, 180f, 90f);
                    path.AddLine(left + radius, top, arcEnd, top);
                    path.AddArc(arcEnd - radius, top, 2f * radius, 2f * radius, 270f, 90f);
                    // The leg's outer edge stops at reach - depth, which is the arrowhead's base,
                    // and the base then flares out to the box's right edge.
                    path.AddLine(left + (width - offset), top + radius, left + (width - offset), top + (reach - depth));
                    path.AddLine(left + (width - offset), top + (reach - depth), left + width, top + (reach - depth));
                    // The tip sits head in from the right edge, on the arrowhead's centre line, at
                    // reach. The other flare point is 2 * head in.
                    path.AddLine(left + width, top + (reach - depth), left + (width - head), top + reach);
                    path.AddLine(left + (width - head), top + reach, left + width - 2f * head, top + (reach - depth));
                    path.AddLine(left + width - 2f * head, top + (reach - depth), left + (width - 2f * head) + offset, top + (reach - depth));
                    path.AddLine(left + (width - 2f * head) + offset, top + (reach - depth), left + (width - 2f * head) + offset, top + (band + inner));
                    // This arc starts at the leg's inner edge, because arcEnd + inner = width -
                    // offset - band, which is the same x as width - 2 * head + offset. It turns
                    // anticlockwise to the top of the inner bend, and GraphicsPath adds a straight
                    // line from its end to the start of the next arc.
                    path.AddArc(arcEnd - inner, top + band, 2f * inner, 2f * inner, 0f, -90f);
                    path.AddArc(left + band, top + band, 2f * inner, 2f * inner, 270f, -90f);
                    // The full leg's inner edge runs down from the end of the inner bend at top +
                    // radius (band + inner) to the bottom edge.
                    path.AddLine(left + band, top + radius, left + band, top + height);
                    path.AddLine(left + band, top + height, left, top + height);
                    path.AddLine(left, top + height, left, top + radius);
                }
                else if (radius == 0f)
                {
                    // Square corners throughout: the top edge starts at the top-left corner, and
                    // the inner corner sits band in from the left and the top. The tip's x, width
                    // - (band / 2 + offset), equals width - head, as in the rounded branches.
                    path.AddLine(left, top, left + width - offset, top);
                    path.AddLine(left + width - offset, top, left + width - offset, top + reach - depth);
                    path.AddLine(left + width - offset, top + reach - depth, left + width, top + reach - depth);
                    path.AddLine(left + width, top + reach - depth, left + width - (band / 2f + offset), top + reach);
                    path.AddLine(left + width - (band / 2f + offset), top + reach, left + width - 2f * head, top + reach - depth);
                    path.AddLine(left + width - 2f * head, top + reach - depth, left + width - 2f * head + offset, top + reach - depth);
                    path.AddLine(left + width - 2f * head + offset, top + reach - depth, left + width - 2f * head + offset, top + band);
                    path.AddLine(left + width - 2f * head + offset, top + band, left + band, top + band);
                    path.AddLine(left + band, top + band, left + band, top + height);
                    path.AddLine(left + band, top + height, left, top + height);
                    path.AddLine(left, top + height, left, top);
                }
                else if (radius > 0f && inner <= 0f)
                {
                    // Rounded outer bend with a square inner corner. This branch is reached when
                    // band is at least radius, or when reach is zero. It follows the first branch
                    // up to the leg's inner edge, which then runs up to top + band and straight
                    // across to the full leg.
                    path.AddArc(left, top, radius * 2f, radius * 2f, 180f, 90f);
                    path.AddLine(left + radius, top, arcEnd, top);
                    path.AddArc(arcEnd - radius, top, 2f * radius, 2f * radius, 270f, 90f);
                    path.AddLine(left + (width - offset), top + radius, left + (width - offset), top + (reach - depth));
                    path.AddLine(left + (width - offset), top + (reach - depth), left + width, top + (reach - depth));
                    path.AddLine(left + width, top + (reach - depth), left + (width - head), top + reach);
                    path.AddLine(left + (width - head), top + reach, left + width - 2f * head, top + (reach - depth));
                    path.AddLine(left + width - 2f * head, top + (reach - depth), left + (width - 2f * head) + offset, top + (reach - depth));
                    path.AddLine(left + width - 2f * head + offset, top + (reach - depth), left + width - 2f * head + offset, top + band);
                    path.AddLine(left + width - 2f * head + offset, top + band, left + band, top + band);
                    path.AddLine(left + band, top + band, left + band, top + height);
                    path.AddLine(left + band, top + height, left, top + height);
                    // The outline ends at top + radius, which is the start of the first arc, so
                    // closing the figure adds no visible edge.
                    path.AddLine(left, top + height, left, top + radius);
                }
                break;
            case 2:
                if (radius > 0f && inner > 0f)
                {
                    // This is direction 1 reflected top to bottom: each y measured down from the
                    // top becomes top + height less that amount, and each arc sweep changes sign
                    // so that the arcs curve the other way.
                    path.AddArc(left, top + height - 2f * radius, radius * 2f, radius * 2f, 180f, -90f);
                    path.AddLine(left + radius, top + height, arcEnd, top + height);
                    path.AddArc(arcEnd - radius, top + height - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
                    path.AddLine(left + (width - offset), top + height - radius, left + (width - offset), top + height - (reach - depth));
                    path.AddLine(left + (width - offset), top + height - (reach - depth), left + width, top + height - (reach - depth));
                    path.AddLine(left + width, top + height - (reach - depth), left + (width - head), top + height - reach);
                    path.AddLine(left + (width - head), top + height - reach, left + width - 2f * head, top + height - (reach - depth));
                    path.AddLine(left + width - 2f * head, top + height - (reach - depth), left + (width - 2f * head) + offset, top + height - (reach - depth));
                    path.AddLine(left + (width - 2f * head) + offset, top + height - (reach - depth), left + (width - 2f * head) + offset, top + height - (band + inner));
                    // The inner arcs sweep positively here. The first runs from the leg's inner
                    // edge down to the bottom of the inner bend, and the second runs from there to
                    // the full leg's inner edge.
                    path.AddArc(arcEnd - inner, top + height - band - 2f * inner, 2f * inner, 2f * inner, 0f, 90f);
                    path.AddArc(left + band, top + height - band - 2f * inner, 2f * inner, 2f * inner, 90f, 90f);
                    path.AddLine(left + band, top + height - radius, left + band, top);
                    path.AddLine(left + band, top, left, top);
                    path.AddLine(left, top, left, top + height - radius);
                }
                else if (radius == 0f)
                {
                    path.AddLine(left, top + height, left + width - offset, top + height);
                    // The expression height - reach + depth names the same point as height -
                    // (reach - depth) in the rounded branches.
                    path.AddLine(left + width - offset, top + height, left + width - offset, top + height - reach + depth);
                    path.AddLine(left + width - offset, top + height - reach + depth, left + width, top + height - reach + depth);
                    path.AddLine(left + width, top + height - reach + depth, left + width - (band / 2f + offset), top + height - reach);
                    path.AddLine(left + width - (band / 2f + offset), top + height - reach, left + width - 2f * head, top + height - reach + depth);
                    path.AddLine(left + width - 2f * head, top + height - reach + depth, left + width - 2f * head + offset, top + height - reach + depth);
                    path.AddLine(left + width - 2f * head + offset, top + height - reach + depth, left + width - 2f * head + offset, top + height - band);
                    path.AddLine(left + width - 2f * head + offset, top + height - band, left + band, top + height - band);
                    path.AddLine(left + band, top + height - band, left + band, top);
                    path.AddLine(left + band, top, left, top);
                    path.AddLine(left, top, left, top + height);
                }
                else if (radius > 0f && inner <= 0f)
                {
                    path.AddArc(left, top + height - 2f * radius, radius * 2f, radius * 2f, 180f, -90f);
                    path.AddLine(left + radius, top + height, arcEnd, top + height);
                    path.AddArc(arcEnd - radius, top + height - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
                    path.AddLine(left + (width - offset), top + height - radius, left + (width - offset), top + height - (reach - depth));
                    path.AddLine(left + (width - offset), top + height - (reach - depth), left + width, top + height - (reach - depth));
                    path.AddLine(left + width, top + height - (reach - depth), left + (width - head), top + height - reach);
                    path.AddLine(left + (width - head), top + height - reach, left + width - 2f * head, top + height - (reach - depth));
                    path.AddLine(left + width - 2f * head, top + height - (reach - depth), left + (width - 2f * head) + offset, top + height - (reach - depth));
                    path.AddLine(left + width - 2f * head + offset, top + height - (reach - depth), left + width - 2f * head + offset, top + height - band);
                    path.AddLine(left + width - 2f * head + offset, top + height - band, left + band, top + height - band);
                    path.AddLine(left + band, top + height - band, left + band, top);
                    path.AddLine(left + band, top, left, top);
                    path.AddLine(left, top, left, top + height - radius);
                }
                break;
            case 3:
                if (radius > 0f && inner > 0f)
                {
                    // This is direction 2 reflected left to right. The bend is at the bottom, the
                    // full leg spans width - band to width, and the arrow leg's outer edge is at
                    // left + offset. The outline starts at the right end of the bottom-right arc.
                    path.AddArc(left + width - 2f * radius, top + height - 2f * radius, radius * 2f, radius * 2f, 0f, 90f);
                    // Mirrors arcEnd; the run ends where the left bend's arc begins.
                    path.AddLine(left + width - radius, top + height, left + offset + radius, top + height);
                    path.AddArc(left + offset, top + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
                    // left + width - (width - offset) reduces to left + offset. The x values that
                    // follow reduce in the same way, to left + head, left + 2 * head, and left + 2
                    // * head - offset.
                    path.AddLine(left + width - (width - offset), top + height - radius, left + width - (width - offset), top + height - (reach - depth));
                    path.AddLine(left + width - (width - offset), top + height - (reach - depth), left, top + height - (reach - depth));
                    path.AddLine(left, top + height - (reach - depth), left + width - (width - head), top + height - reach);
                    path.AddLine(left + width - (width - head), top + height - reach, left + width - (width - 2f * head), top + height - (reach - depth));
                    path.AddLine(left + width - (width - 2f * head), top + height - (reach - depth), left + width - (width - 2f * head + offset), top + height - (reach - depth));
                    path.AddLine(left + width - (width - 2f * head + offset), top + height - (reach - depth), left + width - (width - 2f * head + offset), top + height - (band + inner));
                    // This arc's box starts at left + band + offset, which is the arrow leg's
                    // inner edge, since 2 * head - offset = band + offset. It turns from that edge
                    // to the bottom of the inner bend.
                    path.AddArc(left + band + offset, top + height - band - 2f * inner, 2f * inner, 2f * inner, 180f, -90f);
                    // width - band - 2 * (radius - band) equals width - band - 2 * inner, so this
                    // arc ends at its right point, on the full leg's inner edge at width - band.
                    path.AddArc(left + width - band - 2f * (radius - band), top + height - band - 2f * inner, 2f * inner, 2f * inner, 90f, -90f);
                    path.AddLine(left + width - band, top + height - radius, left + width - band, top);
                    path.AddLine(left + width - band, top, left + width, top);
                    path.AddLine(left + width, top, left + width, top + height - radius);
                }
                else if (radius == 0f)
                {
                    // With the arrowhead on the left, the tip lies band / 2 + offset, which equals
                    // head, in from the left edge.
                    path.AddLine(left + width, top + height, left + offset, top + height);
                    path.AddLine(left + offset, top + height, left + offset, top + height - reach + depth);
                    path.AddLine(left + offset, top + height - reach + depth, left, top + height - reach + depth);
                    path.AddLine(left, top + height - reach + depth, left + (band / 2f + offset), top + height - reach);
                    path.AddLine(left + (band / 2f + offset), top + height - reach, left + 2f * head, top + height - reach + depth);
                    path.AddLine(left + 2f * head, top + height - reach + depth, left + 2f * head - offset, top + height - reach + depth);
                    path.AddLine(left + 2f * head - offset, top + height - reach + depth, left + 2f * head - offset, top + height - band);
                    path.AddLine(left + 2f * head - offset, top + height - band, left + width - band, top + height - band);
                    path.AddLine(left + width - band, top + height - band, left + width - band, top);
                    path.AddLine(left + width - band, top, left + width, top);
                    path.AddLine(left + width, top, left + width, top + height);
                }
                else if (radius > 0f && inner <= 0f)
                {
                    path.AddArc(left + width - 2f * radius, top + height - 2f * radius, radius * 2f, radius * 2f, 0f, 90f);
                    path.AddLine(left + width - radius, top + height, left + offset + radius, top + height);
                    path.AddArc(left + offset, top + height - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
                    // Same outline as the first branch of this direction, with the mirrored x
                    // values written in reduced form.
                    path.AddLine(left + offset, top + height - radius, left + offset, top + height - (reach - depth));
                    path.AddLine(left + offset, top + height - (reach - depth), left, top + height - (reach - depth));
                    path.AddLine(left, top + height - (reach - depth), left + head, top + height - reach);
                    path.AddLine(left + head, top + height - reach, left + 2f * head, top + height - (reach - depth));
                    path.AddLine(left + 2f * head, top + height - (reach - depth), left + 2f * head - offset, top + height - (reach - depth));
                    path.AddLine(left + 2f * head - offset, top + height - (reach - depth), left + 2f * head - offset, top + height - band);
                    path.AddLine(left + 2f * head - offset, top + height - band, left + width - band, top + height - band);
                    path.AddLine(left + width - band, top + height - band, left + width - band, top);
                    path.AddLine(left + width - band, top, left + width, top);
                    path.AddLine(left + width, top, left + width, top + height - radius);
                }
                break;
            case 4:
                if (radius > 0f && inner > 0f)
                {
                    // This is direction 1 reflected left to right: bend at the top, full leg on
                    // the right, and the arrow leg on the left pointing down. The outline starts
                    // at the right end of the top-right arc and runs anticlockwise on screen.
                    path.AddArc(left + width - 2f * radius, top, radius * 2f, radius * 2f, 0f, -90f);
                    path.AddLine(left + width - radius, top, left + offset + radius, top);
                    path.AddArc(left + offset, top, 2f * radius, 2f * radius, 270f, -90f);
                    path.AddLine(left + width - (width - offset), top + radius, left + width - (width - offset), top + (reach - depth));
                    path.AddLine(left + width - (width - offset), top + (reach - depth), left, top + (reach - depth));
                    path.AddLine(left, top + (reach - depth), left + width - (width - head), top + reach);
                    path.AddLine(left + width - (width - head), top + reach, left + width - (width - 2f * head), top + (reach - depth));
                    path.AddLine(left + width - (width - 2f * head), top + (reach - depth), left + width - (width - 2f * head + offset), top + (reach - depth));
                    path.AddLine(left + width - (width - 2f * head + offset), top + (reach - depth), left + width - (width - 2f * head + offset), top + (band + inner));
                    // Positive sweeps again. The first inner arc runs from the arrow leg's inner
                    // edge up to the top of the inner bend. The second runs from there to the full
                    // leg's inner edge at width - band.
                    path.AddArc(left + band + offset, top + band, 2f * inner, 2f * inner, 180f, 90f);
                    path.AddArc(left + width - band - 2f * inner, top + band, 2f * inner, 2f * inner, 270f, 90f);
                    path.AddLine(left + width - band, top + radius, left + width - band, top + height);
                    path.AddLine(left + width - band, top + height, left + width, top + height);
                    path.AddLine(left + width, top + height, left + width, top + radius);
                }
                else if (radius == 0f)
                {
                    path.AddLine(left + width, top, left + offset, top);
                    path.AddLine(left + offset, top, left + offset, top + reach - depth);
                    path.AddLine(left + offset, top + reach - depth, left, top + reach - depth);
                    path.AddLine(left, top + reach - depth, left + (band / 2f + offset), top + reach);
                    path.AddLine(left + (band / 2f + offset), top + reach, left + 2f * head, top + reach - depth);
                    path.AddLine(left + 2f * head, top + reach - depth, left + 2f * head - offset, top + reach - depth);
                    path.AddLine(left + 2f * head - offset, top + reach - depth, left + 2f * head - offset, top + band);
                    path.AddLine(left + 2f * head - offset, top + band, left + width - band, top + band);
                    path.AddLine(left + width - band, top + band, left + width - band, top + height);
                    path.AddLine(left + width - band, top + height, left + width, top + height);
                    path.AddLine(left + width, top + height, left + width, top);
                }
                else if (radius > 0f && inner <= 0f)
                {
                    path.AddArc(left + width - 2f * radius, top, radius * 2f, radius * 2f, 0f, -90f);
                    path.AddLine(left + width - radius, top, left + offset + radius, top);
                    path.AddArc(left + offset, top, 2f * radius, 2f * radius, 270f, -90f);
                    path.AddLine(left + offset, top + radius, left + offset, top + (reach - depth));
                    path.AddLine(left + offset, top + (reach - depth), left, top + (reach - depth));
                    path.AddLine(left, top + (reach - depth), left + head, top + reach);
                    path.AddLine(left + head, top + reach, left + 2f * head, top + (reach - depth));
                    path.AddLine(left + 2f * head, top + (reach - depth), left + 2f * head - offset, top + (reach - depth));
                    path.AddLine(left + 2f * head - offset, top + (reach - depth), left + 2f * head - offset, top + band);
                    path.AddLine(left + 2f * head - offset, top + band, left + width - band, top + band);
                    path.AddLine(left + width - band, top + band, left + width - band, top + height);
                    path.AddLine(left + width - band, top + height, left + width, top + height);
                    path.AddLine(left + width, top + height, left + width, top + radius);
                }
                break;
        }

        // In every branch that draws, the last point equals the first, so this only marks the
        // figure as closed for filling and joining the outline.
        path.CloseFigure();
        return path;
    }
}
