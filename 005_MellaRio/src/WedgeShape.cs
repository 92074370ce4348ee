/*
 * Builds a triangle that fills the given bounds as a closed GraphicsPath. Its apex is placed
 * horizontally by the first adjust value, or centred when there is none. ShapeHost.atjt picks
 * whether the apex sits on the top or bottom edge, and hda and hdb offset every point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class WedgeShape : ShapeBase2
{

    internal WedgeShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style)
        : base(context, offsetX, offsetY, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[3];
        // The first adjust value is a fraction of 21600 of the width. For width 80 and xdn() 5400,
        // apexX = 80·5400/21600 = 20. With no values the apex is at half the width, and values
        // after the first are not read.
        float apexX = ShapeHost.atkf.afrr.Count <= 0 ? bounds.Width / 2f : bounds.Width * Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f;
        switch (ShapeHost.atjt)
        {
            // Cases 1 and 4 put the apex on the top edge and the base along the bottom. Cases 2
            // and 3 put the base along the top and the apex on the bottom edge.
            case 1:
                {
                    array[0].X = apexX + hda;
                    array[0].Y = hdb;
                    array[1].X = bounds.Width + hda;
                    array[1].Y = bounds.Height + hdb;
                    array[2].X = hda;
                    array[2].Y = bounds.Height + hdb;
                    break;
                }
            case 2:
                {
                    array[0].X = hda;
                    array[0].Y = hdb;
                    array[1].X = bounds.Width + hda;
                    array[1].Y = hdb;
                    array[2].X = apexX + hda;
                    array[2].Y = bounds.Height + hdb;
                    break;
                }
            case 3:
                {
                    array[0].X = hda;
                    array[0].Y = hdb;
                    array[1].X = bounds.Width + hda;
                    array[1].Y = hdb;
                    array[2].X = apexX + hda;
                    array[2].Y = bounds.Height + hdb;
                    break;
                }
            case 4:
                {
                    array[0].X = apexX + hda;
                    array[0].Y = hdb;
                    array[1].X = bounds.Width + hda;
                    array[1].Y = bounds.Height + hdb;
                    array[2].X = hda;
                    array[2].Y = bounds.Height + hdb;
                    break;
                }
        }
        graphicsPath.AddLine(array[0], array[1]);
        graphicsPath.AddLine(array[1], array[2]);
        graphicsPath.AddLine(array[2], array[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
