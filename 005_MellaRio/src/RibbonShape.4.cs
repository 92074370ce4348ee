/*
 * Draws a ribbon banner as five separate GraphicsPath parts: a central body, left and right ends
 * with notched tails, and left and right fold curls. Draw reads the bounding box from transform
 * and asks BuildCornerPath for each part by index. It then fills all five with one brush, outlines
 * all five with one pen, and draws the shape's text through the base class. BuildCornerPath
 * recomputes the fold depth and centre half-width on every call and stores them in the two fields,
 * so those fields hold only the values from the most recent call.
 */
using System.Runtime;
using System;
using System.Drawing.Drawing2D;


internal class RibbonShape : ShapeBase2
{
    /// <summary>
    /// Half the width of the central body, rewritten by each BuildCornerPath call; with the default
    /// adjust and a width of 200 it is 50.
    /// </summary>
    private float centerHalfWidth;
    private float foldDepth;

    internal RibbonShape(RenderContext2 context, float left, float top, spr័ shape) : base(context, left, top, shape)
    {

    }

    internal override void Draw()
    {
        float x = transform.ᜈ();
        float y = transform.ᜭ();
        float width = transform.tnn();
        float height = transform.ᜡ();
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x, y, width, height);
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(rect);
        // The brush is built from the whole bounding rectangle path, so one brush covers all five
        // parts.
        System.Drawing.Brush brush = BrushFactory3.ᜀ(transform.ᜮ(), path);
        System.Drawing.Pen pen = BrushFactory3.ᜀ(transform.ᜊ());

        // Part indices 0 to 4 select the sections, and any index other than 0 to 3 yields the
        // right fold; later parts are painted over earlier ones.
        System.Drawing.Drawing2D.GraphicsPath path1 = BuildCornerPath(x, y, width, height, 0/*body*/);
        System.Drawing.Drawing2D.GraphicsPath path2 = BuildCornerPath(x, y, width, height, 1/*left end*/);
        System.Drawing.Drawing2D.GraphicsPath path3 = BuildCornerPath(x, y, width, height, 2/*right end*/);
        System.Drawing.Drawing2D.GraphicsPath path4 = BuildCornerPath(x, y, width, height, 3/*left fold*/);
        System.Drawing.Drawing2D.GraphicsPath path5 = BuildCornerPath(x, y, width, height, 4/*right fold*/);

        // All fills are done before any outline so the strokes stay on top. Filling is skipped
        // when transform.ᜮ().ᜂ() returns true, and outlining when transform.ᜊ().ᜊ() returns true.
        if (!transform.ᜮ().ᜂ())
        {
            canvas.ᜀ(brush, path1);
            canvas.ᜀ(brush, path2);
            canvas.ᜀ(brush, path3);
            canvas.ᜀ(brush, path4);
            canvas.ᜀ(brush, path5);
        }

        if (!transform.ᜊ().ᜊ())
        {
            canvas.ᜀ(pen, path1);
            canvas.ᜀ(pen, path2);
            canvas.ᜀ(pen, path3);
            canvas.ᜀ(pen, path4);
            canvas.ᜀ(pen, path5);
        }

        base.DrawText();
    }

    /// <summary>
    /// Builds one section of the ribbon inside the box x, y, width, height, chosen by part. The
    /// adjust values scale transform.ᜡ() and transform.tnn(), the same values Draw passes as height
    /// and width. Example with defaults, width 200 and height 60: foldDepth is about 10,
    /// centerHalfWidth 50, inset 50, bodyHeight about 50 and foldHeight about 10.
    /// </summary>
    internal System.Drawing.Drawing2D.GraphicsPath BuildCornerPath(float x, float y, float width, float height, int part)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

        float inset;
        float bodyHeight;
        float foldHeight;
        // Adjust values are in 1/100000 units: the default 16667 gives a fold depth of about 1/6
        // of the height, and 50000 makes the centre half-width a quarter of the width. A missing
        // index 1 falls back to 50000.
        if (transform.tnk == null)
        {
            foldDepth = transform.ᜡ() * 16667f / 100000f;
            centerHalfWidth = transform.tnn() / 2f * 50000f / 100000f;
        }
        else if (transform.tnk.ᜀ.Count > 0)
        {
            foldDepth = transform.ᜡ() * Convert.ToSingle(transform.tnk.ᜀ[0]) / 100000f;
            centerHalfWidth = transform.tnn() / 2f * (transform.tnk.ᜀ.Count > 1 ? Convert.ToSingle(transform.tnk.ᜀ[1]) : 50000f) / 100000f;
        }
        else
        {
            foldDepth = transform.ᜡ() * 16667f / 100000f;
            centerHalfWidth = transform.tnn() / 2f * 50000f / 100000f;
        }

        // inset is the horizontal distance from each outer edge to the body. foldHeight always
        // equals foldDepth, since it is height minus (height minus foldDepth).
        inset = width / 2f - centerHalfWidth;
        bodyHeight = height - foldDepth;
        foldHeight = height - bodyHeight;

        if (part == 0)
        //body
        {
            // Corner arcs are 0.0555 of the width wide and half a fold high. The straight lines
            // start 0.0277 of the width in, about half the arc width, so they meet the arc ends;
            // at width 200 that is an 11.1-wide arc and a 5.54 offset.
            path.AddArc(x + inset, y + bodyHeight, 0.0555f * width, foldHeight / 2f, 180f, 90f);
            path.AddLine(x + inset + 0.0277f * width, y + bodyHeight, x + width - 0.0277f * width - inset, y + bodyHeight);
            path.AddArc(x + width - 0.0555f * width - inset, y + bodyHeight, 0.0555f * width, foldHeight / 2f, -90f, 90f);
            path.StartFigure();
            path.AddLine(x + width - inset, y + height - 3f * foldHeight / 4f, x + width - inset, y + foldHeight / 4f);
            path.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, foldHeight / 2f, 0f, -90f);
            path.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
            path.AddArc(x + inset, y, 0.0555f * width, foldHeight / 2f, 270f, -90f);
            path.AddLine(x + inset, y + foldHeight / 4f, x + inset, y + height - 3f * foldHeight / 4f);
        }
        else if (part == 1)
        //left end
        {
            // The left end is one closed figure. It runs from the outer edge at fold level in to
            // the body, down beside it, around a curl, and out to the bottom-left corner, then in
            // to a notch at 0.125 of the width and back up.
            path.AddLine(x, y + foldHeight, x + inset, y + foldHeight);
            path.AddLine(x + inset, y + foldHeight, x + inset, y + height - 3f * foldHeight / 4f);
            path.AddArc(x + inset, y + bodyHeight, 0.0555f * width, foldHeight / 2f, 180f, -90f);
            path.AddLine(x + inset + 0.0277f * width, y + height - foldHeight / 2f, x + inset + 0.1f * width, y + height - foldHeight / 2f);
            path.AddArc(x + inset + 0.0722f * width, y + bodyHeight + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, 180f);
            // The notch point sits halfway between y + foldHeight and y + height, because height
            // minus foldHeight equals bodyHeight.
            path.AddLine(x, y + height, x + 0.125f * width, y + foldHeight + bodyHeight / 2f);
            path.AddLine(x + 0.125f * width, y + foldHeight + bodyHeight / 2f, x, y + foldHeight);
            path.CloseFigure();
        }
        else if (part == 2)
        //right end
        {
            path.AddLine(x + width, y + foldHeight, x + width - inset, y + foldHeight);
            path.AddLine(x + width - inset, y + foldHeight, x + width - inset, y + height - 3f * foldHeight / 4f);
            path.AddArc(x + width - 0.0555f * width - inset, y + bodyHeight, 0.0555f * width, foldHeight / 2f, 0f, 90f);
            path.AddArc(x + width - inset - 0.1277f * width, y + bodyHeight + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, -180f);
            path.AddLine(x + width, y + height, x + 0.875f * width, y + foldHeight + bodyHeight / 2f);
            path.AddLine(x + 0.875f * width, y + foldHeight + bodyHeight / 2f, x + width, y + foldHeight);
            path.CloseFigure();
        }
        else if (part == 3)
        //left fold
        {
            // The fold is left as open figures: a curl of two arcs, then a separate L-shaped line
            // pair started by StartFigure so no stroke joins the two.
            path.AddArc(x + inset, y + bodyHeight, 0.0555f * width, foldHeight / 2f, 270f, -180f);
            path.AddArc(x + inset + 0.0722f * width, y + bodyHeight + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, 90f);
            path.StartFigure();
            path.AddLine(x + inset + 0.1277f * width, y + height - foldHeight / 4f, x + inset + 0.1277f * width, y + bodyHeight);
            path.AddLine(x + inset + 0.1277f * width, y + bodyHeight, x + inset + 0.0277f * width, y + bodyHeight);
        }
        else
        //right fold
        {
            path.AddArc(x + width - 0.0555f * width - inset, y + bodyHeight, 0.0555f * width, foldHeight / 2f, 270f, 180f);
            path.AddArc(x + width - inset - 0.1277f * width, y + bodyHeight + foldHeight / 2f, 0.0555f * width, foldHeight / 2f, 270f, -90f);
            path.StartFigure();
            path.AddLine(x + width - inset - 0.1277f * width, y + height - foldHeight / 4f, x + width - inset - 0.1277f * width, y + bodyHeight);
            path.AddLine(x + width - inset - 0.1277f * width, y + bodyHeight, x + width - inset - 0.0277f * width, y + bodyHeight);
        }
        return path;
    }
}
