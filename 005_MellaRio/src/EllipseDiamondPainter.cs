/*
 * Paints a node as an ellipse with a horizontal and a vertical line crossing at its centre,
 * anti-aliased, then runs the base class's step. The fill is skipped when the connector's vsa() is
 * true, and the outline and cross are skipped when the metrics' avic() is true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseDiamondPainter : ShapeBase
{
    #region Constructors

    internal EllipseDiamondPainter(ShapeContext shape, float x, float y, DiagramNode node)
        : base(shape, x, y, node)
    {
    }

    #endregion Constructors

    #region Methods

    #region Public

    internal override void __n5feceb66ffc86f38d952786c()
    {
        // The mode read here is passed back as the last step, so the anti-alias setting does not
        // outlast this call.
        SmoothingMode smoothingMode = fve.__n8527a891e224136950ff32ca();
        fve.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        Pen p = BrushFactory3.fvu(fvi.Metrics());
        RectangleF shapeRect = new RectangleF(fvg, fvh, fvi.Width(), fvi.Height());
        if (!fvi.Connector().vsa())
        {
            GraphicsPath myPath = new GraphicsPath();
            myPath.AddEllipse(shapeRect);
            Brush bgBrush = BrushFactory3.fvu(fvi.Connector(), myPath);
            fve.__n5feceb66ffc86f38d952786c(bgBrush, shapeRect);
        }
        if (!fvi.Metrics().avic())
        {
            // Midpoints of the box's left, top, right and bottom edges; a box at (10,20) sized
            // 40x30 gives (10,35), (30,20), (50,35) and (30,50).
            PointF[] points = new PointF[]{
				new PointF(shapeRect.X,shapeRect.Y + shapeRect.Height/2),
				new PointF(shapeRect.X + shapeRect.Width/2,shapeRect.Y),
				new PointF(shapeRect.Right,shapeRect.Y + shapeRect.Height/2),
				new PointF(shapeRect.X + shapeRect.Width/2,shapeRect.Bottom)
			};
            fve.__n5feceb66ffc86f38d952786c(p, shapeRect);
            // Left to right midpoints give the horizontal line, and top to bottom midpoints give
            // the vertical one.
            fve.__n5feceb66ffc86f38d952786c(p, points[0], points[2]);
            fve.__n5feceb66ffc86f38d952786c(p, points[1], points[3]);
        }
        base.__n6b86b273ff34fce19d6b804e();
        fve.__n5feceb66ffc86f38d952786c(smoothingMode);
    }

    #endregion Public

    #endregion Methods
}
