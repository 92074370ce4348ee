/*
 * Builds a diamond outline and lays out text inside it. The path method joins the edge midpoints
 * of a box of the given size, placed at gvk and gvl. ArrangeContent cuts a text rectangle from
 * GameApi.asvq(), trims it for border, indent and offsets, enforces a minimum height, and hands it
 * to BrushFactory2.gvu for drawing.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;
using System.Windows.Forms;

internal class DiamondShape : AdjustableShapeBase
{
    internal DiamondShape(RenderContext3 context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[4];
        // Only the size of bounds is used; its X and Y are ignored. For a 100 by 60 box with gvk
        // and gvl at zero, the points are (50,0), (100,30), (50,60) and (0,30).
        points[0] = new PointF(bounds.Width / 2f + gvk, gvl);
        points[1] = new PointF(bounds.Width + gvk, bounds.Height / 2f + gvl);
        points[2] = new PointF(bounds.Width / 2f + gvk, bounds.Height + gvl);
        points[3] = new PointF(gvk, bounds.Height / 2f + gvl);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void ArrangeContent()
    {
        GraphicsContext.__n4e07408562bedb8b60ce05c1();
        RectangleF cydaRel = GameApi.asvq();
        float left = cydaRel.X;
        RectangleF ySource = GameApi.asvq();
        float top = ySource.Y;
        RectangleF widthSource = GameApi.asvq();
        float width = widthSource.Width * 0.47f;
        RectangleF heightSource = GameApi.asvq();
        // Keeps the source's left and top but takes 47% of its width and 60% of its height, so 200
        // by 100 becomes 94 by 60.
        RectangleF textBounds = new RectangleF(left, top, width, heightSource.Height * 0.6f);
        if (!(GameApi.asvs().awfw()))
        {
            // A negative inflate pulls every side in by half of awgd, so width and height each
            // shrink by the full awgd.
            textBounds.Inflate(-(GameApi.asvs().awgd() / 2f), -(GameApi.asvs().awgd() / 2f));
        }
        float indent = BrushFactory2.gvu(GameApi.asvt());
        if (GameApi.asvv() == AnchorMode.Left || GameApi.asvv() == AnchorMode.Leading)
        {
            textBounds.X += indent;
        }
        else if (GameApi.asvv() == AnchorMode.Default || GameApi.asvv() == AnchorMode.Right)
        {
            textBounds.Width -= indent;
        }
        textBounds.X += (float)GameApi.asve().acyj() + 0.26f * GameApi.asvh();
        textBounds.Y += (float)GameApi.asve().acyl() + 0.2f * GameApi.asvj();
        // A box shorter than asvt().Height grows to that height and moves up by half the
        // difference, so its vertical center stays put; a height of 60 against 80 moves Y up by
        // 10.
        if (textBounds.Height < GameApi.asvt().Height)
        {
            float shift;
            shift = (GameApi.asvt().Height - textBounds.Height) / 2f;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, (float)GameApi.asvt().Height);
        }
        BrushFactory2.gvu(GraphicsContext, GameApi, textBounds, GameApi.asvi(), GameApi.asvy(), GameApi.asvt(), GameApi.asvu(), GameApi.asvv(), GameApi.asvw());
    }
};
