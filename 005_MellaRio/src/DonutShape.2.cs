/*
 * Returns a ring made of two ellipses in one path. The outer ellipse fills the host's size at
 * offset hfa, hfb, and the inner one is shrunk on every side by an adjustable fraction of that
 * size (0.25 when there is no adjustment). Because a GraphicsPath fills with the alternate rule by
 * default, the inner ellipse shows as a hole.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DonutShape : ShapeBase
{
    /// <summary>
    /// Creates an instance of AutoShape object.
    /// </summary>
    internal DonutShape( RenderContext context, float offsetX, float offsetY, ShapeStyle style )
        : base( context, offsetX, offsetY, style )
    {
    }

    /// <summary>
    /// Returns the graphics path to represent the Autoshape object.
    /// </summary>
    /// <returns>Returns the graphicsPath.</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c( RectangleF bounds )
    {
        float xS = hfa;
        float yS = hfb;
        // The size comes from ShapeHost.ausv(); the bounds argument is not read.
        float widthD = ShapeHost.ausv().Width;
        float heightD = ShapeHost.ausv().Height;

        float percent = 0.0f;
        int adjCount = ShapeHost.ausc.agss.Count;
        if ( adjCount <= 0 )
        {
            percent = 0.25f;
        }
        else
        {
            percent = Convert.ToSingle( ( ( ShapeParameter )ShapeHost.ausc.agss[ 0 ] ).xze() ) / 21600f;
        }

        GraphicsPath path = new GraphicsPath();
        RectangleF innerOval = new RectangleF( xS, yS, widthD, heightD );
        path.AddEllipse( innerOval );

        // Example: a 100 by 80 oval with a value of 5400 gives percent 0.25, so 25 and 20 come off
        // each side, leaving a 50 by 40 inner ellipse.
        innerOval.Inflate( -percent * widthD, -percent * heightD );
        path.AddEllipse( innerOval );
        return path;
    }
}
