/*
 * Paints a shape of size fum.aosf() at (fuo, fup), anti-aliased, then runs the base class's step.
 * The shape is a body with curved left and right ends, like a cylinder lying on its side. The fill
 * is skipped when aosg().absp() is true and the outline when aosh().aihj() is true. The smoothing
 * mode in place before the call is set again last.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedBracePainter : ShapeBase2
{
    #region Constructors

    internal RoundedBracePainter(ShapeContext shape, float x, float y, ShapeOptions options)
        : base(shape, x, y, options)
    {
    }

    #endregion Constructors

    #region Methods

    #region Public

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = fuo, top = fup;
        SizeF shapeSize = fum.aosf().Size;
        RectangleF shapeRect = new RectangleF(left, top, shapeSize.Width, shapeSize.Height);
        SmoothingMode smoothingMode = fui.__n8527a891e224136950ff32ca();
        fui.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(shapeRect);
        // The brush is built over the whole bounding rectangle, so one brush spans both the end
        // cap and the body.
        Brush b = PathHelper.naa(fum.aosg(), path);
        Pen p = PathHelper.naa(fum.aosh());
        if (!fum.aosg().absp())
        {
            fui.__n5feceb66ffc86f38d952786c(b, left + 2 * shapeSize.Width / 3, top, shapeSize.Width / 3, shapeSize.Height);
            GraphicsPath myPath = new GraphicsPath();
            // GDI+ angles run clockwise from the x-axis, so a start of 90 and a sweep of 180 trace
            // each end ellipse's left half from bottom to top. For a 60x30 box at (0,0) the
            // ellipses sit in x 0..20 and 40..60, and the lines join their centres at x 10 and 50.
            myPath.AddArc(left + 2 * shapeSize.Width / 3, top, shapeSize.Width / 3, shapeSize.Height, 90, 180);
            myPath.AddLine(left + 5 * shapeSize.Width / 6, top + shapeSize.Height, left + shapeSize.Width / 6, top + shapeSize.Height);
            myPath.AddArc(left, top, shapeSize.Width / 3, shapeSize.Height, 90, 180);
            myPath.AddLine(left + shapeSize.Width / 6, top, left + 5 * shapeSize.Width / 6, top);
            myPath.CloseFigure();
            fui.__n5feceb66ffc86f38d952786c(b, myPath);
        }
        if (!fum.aosh().aihj())
        {
            // The right-third box is passed on its own first, before the body's arcs and lines, in
            // the same order as the fill.
            fui.__n5feceb66ffc86f38d952786c(p, left + 2 * shapeSize.Width / 3, top, shapeSize.Width / 3, shapeSize.Height);
            fui.__n5feceb66ffc86f38d952786c(p, left + 2 * shapeSize.Width / 3, top, shapeSize.Width / 3, shapeSize.Height, 90, 180);
            fui.__n6b86b273ff34fce19d6b804e(p, left + 5 * shapeSize.Width / 6, top + shapeSize.Height, left + shapeSize.Width / 6, top + shapeSize.Height);
            fui.__n5feceb66ffc86f38d952786c(p, left, top, shapeSize.Width / 3, shapeSize.Height, 90, 180);
            fui.__n6b86b273ff34fce19d6b804e(p, left + shapeSize.Width / 6, top, left + 5 * shapeSize.Width / 6, top);
        }
        base.__n6b86b273ff34fce19d6b804e();
        fui.__n5feceb66ffc86f38d952786c(smoothingMode);
    }

    #endregion Public

    #endregion Methods
}
