/*
 * Builds an arrow outline as a GraphicsPath: a triangular head and a centred rectangular stem
 * inside the given bounds. The stem width and stem length come first, either from the host's
 * adjust values in afrr (read as fractions of 21600) or from fixed fractions. Two sizes that
 * collapse the stem skip straight to special figures. Otherwise ShapeHost.atjt decides whether the
 * head is at the top or the bottom, and seven corner points are joined into one closed figure. hda
 * and hdb are added to every point as the drawing offset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GaugeHandShape : ShapeBase2
{

    internal GaugeHandShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style)
        : base(context, offsetX, offsetY, style)
    { }

    /// <summary>
    /// Returns a new path on each call, taking only Width and Height from bounds. Stem width is
    /// what is left of the width after two equal head overhangs are removed. Stem length is what is
    /// left of the height after the head's height is removed.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float stemWidth = 1f;
        float stemLength = 1f;
        PointF[] array = new PointF[7];
        GraphicsPath graphicsPath = new GraphicsPath();
        int count = ShapeHost.atkf.afrr.Count;
        // The number of adjust values decides which sizes they set. One value sets either length
        // or width, two set both, and none or more than two fall back to fixed fractions.
        switch (count)
        {
            case 1:
                {
                    // A single value sets the stem length when its xdo() is 327 and the stem width
                    // otherwise; the other size keeps its fixed default.
                    if (((AdjustValue2)ShapeHost.atkf.afrr[0]).xdo() == 327)
                    {
                        stemLength = bounds.Height - Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f * bounds.Height;
                        stemWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
                    }
                    else
                    {
                        stemWidth = bounds.Width - 2f * (Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f) * bounds.Width;
                        stemLength = bounds.Height - bounds.Height * 0.24615741f;
                    }
                    break;
                }
            case 2:
                {
                    // With two values, the second sets each side's overhang and the first sets the
                    // head height. For 100×200 bounds with both values at 5400: stemWidth = 100 −
                    // 2·0.25·100 = 50 and stemLength = 200 − 0.25·200 = 150.
                    stemWidth = bounds.Width - 2f * (Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn()) / 21600f) * bounds.Width;
                    stemLength = bounds.Height - Convert.ToSingle(((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn()) / 21600f * bounds.Height;
                    break;
                }
            default:
                {
                    // For 100×200 bounds these defaults give stemLength ≈ 150.77 and stemWidth ≈
                    // 50.63.
                    stemLength = bounds.Height - bounds.Height * 0.24615741f;
                    stemWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
                    break;
                }
        }

        // A width value of 10800 or more makes stemWidth zero or less. If the length value is also
        // 0, stemLength equals the full height, and the result is three open lines forming a T
        // whatever atjt is.
        if (stemWidth <= 0f && stemLength == bounds.Height)
        {
            array[0].X = hda;
            array[0].Y = hdb;
            array[1].X = hda + bounds.Width / 2f;
            array[1].Y = hdb;
            array[2].X = hda + bounds.Width;
            array[2].Y = hdb;
            array[3].X = hda + bounds.Width / 2f;
            array[3].Y = bounds.Height + hdb;
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[1], array[3]);
            return graphicsPath;
        }
        // When both sizes are at or below zero, the figure is a plain triangle with its apex at
        // the top centre, whatever atjt is.
        if (stemWidth <= 0f && stemLength <= 0f)
        {
            array[0].X = hda + bounds.Width / 2f;
            array[0].Y = hdb;
            array[1].X = hda + bounds.Width;
            array[1].Y = bounds.Height + hdb;
            array[2].X = hda;
            array[2].Y = bounds.Height + hdb;
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[2], array[0]);
            return graphicsPath;
        }

        // Cases 1 and 4 put the apex at the top centre, with the stem reaching the bottom edge.
        // Cases 2 and 3 put the stem at the top and the apex at the bottom centre.
        switch (ShapeHost.atjt)
        {
            case 1:
                {
                    // The head's base sits at Height − stemLength and the stem is centred. In the
                    // 100×200 example above, the base is at y = 50 and the stem spans x = 25 to
                    // 75.
                    array[0].X = hda;
                    array[0].Y = bounds.Height - stemLength + hdb;
                    array[1].X = bounds.Width / 2f + hda;
                    array[1].Y = hdb;
                    array[2].X = bounds.Width + hda;
                    array[2].Y = bounds.Height - stemLength + hdb;
                    array[3].X = (bounds.Width - stemWidth) / 2f + stemWidth + hda;
                    array[3].Y = bounds.Height - stemLength + hdb;
                    array[4].X = (bounds.Width - stemWidth) / 2f + stemWidth + hda;
                    array[4].Y = bounds.Height + hdb;
                    array[5].X = (bounds.Width - stemWidth) / 2f + hda;
                    array[5].Y = bounds.Height + hdb;
                    array[6].X = (bounds.Width - stemWidth) / 2f + hda;
                    array[6].Y = bounds.Height - stemLength + hdb;
                    break;
                }
            case 2:
                {
                    // The stem runs from the top edge down to y = stemLength, where the head's
                    // base spans the full width. Then the outline goes down to the apex and back
                    // up the stem's left side.
                    array[0].X = hda + (bounds.Width - stemWidth) / 2f;
                    array[0].Y = hdb;
                    array[1].X = hda + (bounds.Width - stemWidth) / 2f + stemWidth;
                    array[1].Y = hdb;
                    array[2].X = hda + (bounds.Width - stemWidth) / 2f + stemWidth;
                    array[2].Y = stemLength + hdb;
                    array[3].X = hda + bounds.Width;
                    array[3].Y = stemLength + hdb;
                    array[4].X = hda + bounds.Width / 2f;
                    array[4].Y = bounds.Height + hdb;
                    array[5].X = hda;
                    array[5].Y = stemLength + hdb;
                    array[6].X = hda + (bounds.Width - stemWidth) / 2f;
                    array[6].Y = stemLength + hdb;
                    break;
                }
            case 3:
                {
                    array[0].X = hda + (bounds.Width - stemWidth) / 2f;
                    array[0].Y = hdb;
                    array[1].X = hda + (bounds.Width - stemWidth) / 2f + stemWidth;
                    array[1].Y = hdb;
                    array[2].X = hda + (bounds.Width - stemWidth) / 2f + stemWidth;
                    array[2].Y = stemLength + hdb;
                    array[3].X = hda + bounds.Width;
                    array[3].Y = stemLength + hdb;
                    array[4].X = hda + bounds.Width / 2f;
                    array[4].Y = bounds.Height + hdb;
                    array[5].X = hda;
                    array[5].Y = stemLength + hdb;
                    array[6].X = hda + (bounds.Width - stemWidth) / 2f;
                    array[6].Y = stemLength + hdb;
                    break;
                }
            case 4:
                {
                    array[0].X = hda;
                    array[0].Y = bounds.Height - stemLength + hdb;
                    array[1].X = hda + bounds.Width / 2f;
                    array[1].Y = hdb;
                    array[2].X = hda + bounds.Width;
                    array[2].Y = bounds.Height - stemLength + hdb;
                    array[3].X = hda + (bounds.Width - stemWidth) / 2f + stemWidth;
                    array[3].Y = bounds.Height - stemLength + hdb;
                    array[4].X = hda + (bounds.Width - stemWidth) / 2f + stemWidth;
                    array[4].Y = bounds.Height + hdb;
                    array[5].X = hda + (bounds.Width - stemWidth) / 2f;
                    array[5].Y = bounds.Height + hdb;
                    array[6].X = hda + (bounds.Width - stemWidth) / 2f;
                    array[6].Y = bounds.Height - stemLength + hdb;
                    break;
                }
        }

        // Joining the points in order, with the last point back to the first, gives one closed
        // seven-sided outline in every orientation.
        graphicsPath.AddLine(array[0], array[1]);
        graphicsPath.AddLine(array[1], array[2]);
        graphicsPath.AddLine(array[2], array[3]);
        graphicsPath.AddLine(array[3], array[4]);
        graphicsPath.AddLine(array[4], array[5]);
        graphicsPath.AddLine(array[5], array[6]);
        graphicsPath.AddLine(array[6], array[0]);
        graphicsPath.CloseFigure();
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
