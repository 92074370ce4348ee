/*
 * Builds a slanted four-corner outline for a shape and lays out the rectangle its label is drawn
 * in. The path method takes a horizontal inset from the host's first adjust value, scaled against
 * 21600, or from a fixed fraction of the width when the host has no adjust values. It then places
 * that inset on the top or bottom edge according to the host's atjt value, and a non-positive
 * inset gives a plain rectangle instead. DrawLabel takes the host's text rectangle, trims it for
 * the border, shifts or narrows it, and hands it to PaintFactory.hdl to draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class SlantedBoxShape : ShapeBase2
{
    internal SlantedBoxShape(RenderContext A_0, 
        float A_1, 
        float A_2, 
        ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3)
    {}

    /// <summary>
    /// Returns a new closed GraphicsPath. Only A_0's width and height are used for the slanted
    /// corners, and hda and hdb act as the origin. Example: a width of 200 and an inset of 50 in
    /// case 1 gives a top edge from x 50 to 200 and a bottom edge from x 0 to 150, each shifted by
    /// hda.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(
        RectangleF A_0)
    {
        PointF[] texel;
        GraphicsPath graphicsPath;

        graphicsPath = new GraphicsPath();

        // An adjust value in afrr takes priority; the fixed fraction below is used only when the
        // list is empty.
        if (this.ShapeHost.atkf.afrr.Count > 0)
        {
            
            // The inset is the width times the first adjust value divided by 21600. For example, a
            // width of 200 and a value of 5400 give 200 * 5400 / 21600 = 50.
            float shade = 
                A_0.Width * System.Convert.ToSingle(
                ((AdjustValue2)this.ShapeHost.atkf.afrr[0]).
                xdn()) / 21600;
            
            // A zero or negative inset, such as one from a zero width or a non-positive adjust
            // value, falls to the else branch and yields a rectangle.
            if (!(shade <= 0))
            {
                texel = new PointF[4];
                // Cases 1 and 3 build the same points, and so do cases 2 and 4. They differ only
                // in which edge holds the inset.
                int show = this.ShapeHost.atjt;
                switch (show)
                {
                    case 1:
                        // Case 1 pushes the top edge right by the inset and pulls the bottom
                        // edge's right end in, so the sides lean with the top to the right.
                        texel[0] = new PointF(
                            shade + this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width + this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width - shade + 
                            this.hda, 
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            this.hda, 
                            A_0.Height + 
                            this.hdb);
                        break;

                    default:
                        break;

                    case 2:
                        // Case 2 mirrors case 1. The top's right end is pulled in and the bottom's
                        // left end pushed right, so the sides lean the other way.
                        texel[0] = new PointF(
                            this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width - shade + 
                            this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            shade + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        break;

                    case 3:
                        texel[0] = new PointF(
                            shade + this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width + this.hda,
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width - shade + 
                            this.hda, 
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            this.hda, 
                            A_0.Height + this.hdb);
                        break;

                    case 4:
                        texel[0] = new PointF(
                            this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width - shade + 
                            this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            shade + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        break;
                }
            }
            else
            {
                // The rectangle fallback uses A_0's own X and Y rather than hda and hdb.
                graphicsPath.AddRectangle(A_0);
                graphicsPath.CloseFigure();
                return graphicsPath;
            }
        }
        else
        {
            // Without an adjust value the inset is a fixed fraction of the width. A width of 100
            // gives about 25.44.
            float shade = A_0.Width * 0.25444445f;
            if (!(shade <= 0))
            {
                texel = new PointF[4];
                int show = this.ShapeHost.atjt;
                switch (show)
                {
                    case 1:
                        texel[0] = new PointF(
                            shade + this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width + this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width - shade + this.hda, 
                            A_0.Height + this.hdb);
                        texel[3] = new PointF(
                            this.hda, 
                            A_0.Height + this.hdb);
                        break;

                    default:

                        break;

                    case 2:
                        texel[0] = new PointF(
                            this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width - shade + 
                            this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            shade + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        break;

                    case 3:
                        texel[0] = new PointF(
                            shade + this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width + this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width - shade + 
                            this.hda,
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            this.hda, 
                            A_0.Height + 
                            this.hdb);
                        break;

                    case 4:
                        texel[0] = new PointF(
                            this.hda, 
                            this.hdb);
                        texel[1] = new PointF(
                            A_0.Width - shade + 
                            this.hda, 
                            this.hdb);
                        texel[2] = new PointF(
                            A_0.Width + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        texel[3] = new PointF(
                            shade + this.hda, 
                            A_0.Height + 
                            this.hdb);
                        break;
                }
            }
            else
            {
                // The rectangle fallback here matches the one in the adjust-value branch.
                graphicsPath.AddRectangle(A_0);
                graphicsPath.CloseFigure();
                return graphicsPath;
            }
        }

        // The four corners are joined in order and the figure is closed, so the path traces one
        // parallelogram.
        graphicsPath.AddLine(texel[0], texel[1]);
        graphicsPath.AddLine(texel[1], texel[2]);
        graphicsPath.AddLine(texel[2], texel[3]);
        graphicsPath.AddLine(texel[3], texel[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Computes a label rectangle from the host's atkw rectangle and passes it, with the host's
    /// text settings, to PaintFactory.hdl.
    /// </summary>
    internal override void DrawLabel()
    {
        float right;
        float left;
        RectangleF small;
        RectangleF big;

        this.Canvas2.__n4e07408562bedb8b60ce05c1();
        small = this.ShapeHost.atkw();
        // When atkq().awvf() is false, each side shrinks by half of awvm(). A value of 4 therefore
        // removes 2 from every edge and 4 from the width and height.
        if (!this.ShapeHost.atkq().awvf())
        {
            small.Inflate(-(this.ShapeHost.atkq().
                awvm() / 2f),
                -(this.ShapeHost.atkq().awvm() / 2f));
        }

        big = this.ShapeHost.atkw();
        // The extra offset is a fixed quarter of the full rectangle's width, independent of the
        // adjust value used by the path. A width of 200 gives 50.
        right = big.Width / 4;
        left = PaintFactory.hdl(this.ShapeHost.atky());

        // For Kind7 and Kind9 the rectangle is moved right by left + right with its width
        // unchanged. For Kind8 or a zero kind it keeps its position and loses that amount from its
        // width. For example, right 50 and left 10 move it by 60 or narrow it by 60.
        if (this.ShapeHost.atla() == ShapeKind3.
            Kind7)
        {
            small.X = small.X + 
                (left + right);
        }
        else if (this.ShapeHost.atla() == ShapeKind3.
            Kind9)
        {
            small.X = small.X + 
                (left + right);
        }
        else if ((int)this.ShapeHost.atla() == 0
            || this.ShapeHost.atla() == ShapeKind3.
            Kind8)
        {
            small.Width = small.Width - 
                (left + right);
        }

        // The atkm offsets are added after the kind adjustment, so they move the already shifted
        // or narrowed rectangle.
        small.X = small.X + 
            (float)this.ShapeHost.atkm().adly();

        small.Y = small.Y + 
            (float)this.ShapeHost.atkm().adma();

        // Drawing happens last, with the fully adjusted rectangle and the host's kind, alignment
        // and text values passed through unchanged.
        PaintFactory.hdl(
            this.Canvas2, 
            this.ShapeHost,
            small, 
            this.ShapeHost.atlj(),
            this.ShapeHost.atle(), 
            this.ShapeHost.atky(),
            this.ShapeHost.atkz(),
            this.ShapeHost.atla(),
            this.ShapeHost.atlb());
    }
}
