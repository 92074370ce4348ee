/*
 * Builds an 18-point outline of a horizontal double-headed arrow whose shaft is crossed by a
 * column spanning the full height. Four sizes set the shape: column inset, head inset, head depth
 * and bar inset. Each size is given in 1/21600ths of the width or height. Entries in
 * GameApi.asux.afec can override them: wqz() picks which size an entry replaces, from codes 327 to
 * 330, and wqy() supplies the value. Sizes that are not overridden keep fixed defaults. The sizes
 * are then turned into vertex coordinates and added to the path as one closed polygon.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;
using System.Windows.Forms;

internal class PolygonShape2 : AdjustableShapeBase
{
    internal PolygonShape2(RenderContext3 context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Casts the afec entry at index to GuideEntry. Callers only pass indices below the count that
    /// the switch branched on, so the index is always in range.
    /// </summary>
    private GuideEntry Guide(int index)
    {
        return (GuideEntry)GameApi.asux.afec[index];
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float barHeight = 0f;
        float headHalfHeight = 0f;
        float headLength = 0f;
        float columnWidth = 0f;
        float columnInset = 0f;
        float headInset = 0f;
        float headDepth = 0f;
        float barInset = 0f;
        PointF[] points = new PointF[18];
        // The switch branches on how many entries are present. Within each case, each entry's
        // wqz() code must appear in ascending order for a listed combination to apply.
        int count = GameApi.asux.afec.Count;
        switch (count)
        {
            // With a single entry, codes 327, 328 and 329 override column inset, head inset and
            // head depth. Any other code, not only 330, falls to the else branch and overrides bar
            // inset.
            case 1:
                if (Guide(0).wqz() == 327)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else if (Guide(0).wqz() == 328)
                {
                    // 0.25462964 equals 5500/21600, the default column inset, written as a ratio.
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else if (Guide(0).wqz() == 329)
                {
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else
                {
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                }
                break;
            // With two or three entries, a combination not listed here, such as codes out of
            // order, leaves all four sizes at 0. Then the bar spans the full height, the head
            // depth is zero and the column spans the full width. The outline collapses to the
            // bounds rectangle.
            case 2:
                if (Guide(0).wqz() == 327 && Guide(1).wqz() == 328)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else if (Guide(0).wqz() == 327 && Guide(1).wqz() == 329)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else if (Guide(0).wqz() == 327 && Guide(1).wqz() == 330)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                }
                else if (Guide(0).wqz() == 328 && Guide(1).wqz() == 329)
                {
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else if (Guide(0).wqz() == 328 && Guide(1).wqz() == 330)
                {
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                }
                else if (Guide(0).wqz() == 329 && Guide(1).wqz() == 330)
                {
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                }
                break;
            case 3:
                if (Guide(0).wqz() == 327 && Guide(1).wqz() == 328 && Guide(2).wqz() == 329)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(2).wqy()) / 21600f;
                    barInset = bounds.Height * 8193f / 21600f;
                }
                else if (Guide(0).wqz() == 327 && Guide(1).wqz() == 329 && Guide(2).wqz() == 330)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * 5200f / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(2).wqy()) / 21600f;
                }
                else if (Guide(0).wqz() == 328 && Guide(1).wqz() == 329 && Guide(2).wqz() == 330)
                {
                    columnInset = bounds.Width * 0.25462964f;
                    headInset = bounds.Height * Convert.ToSingle(Guide(0).wqy()) / 21600f;
                    headDepth = bounds.Width * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(2).wqy()) / 21600f;
                }
                else if (Guide(0).wqz() == 327 && Guide(1).wqz() == 328 && Guide(2).wqz() == 330)
                {
                    columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                    headInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                    headDepth = bounds.Width * 2630f / 21600f;
                    barInset = bounds.Height * Convert.ToSingle(Guide(2).wqy()) / 21600f;
                }
                break;
            // With four entries, wqz() is not checked. The entries are taken by position as column
            // inset, head inset, head depth and bar inset.
            case 4:
                columnInset = bounds.Width * (Convert.ToSingle(Guide(0).wqy()) / 21600f);
                headInset = bounds.Height * Convert.ToSingle(Guide(1).wqy()) / 21600f;
                headDepth = bounds.Width * Convert.ToSingle(Guide(2).wqy()) / 21600f;
                barInset = bounds.Height * Convert.ToSingle(Guide(3).wqy()) / 21600f;
                break;
            // Zero entries, or more than four, use only the defaults.
            default:
                columnInset = bounds.Width * 0.25462964f;
                headInset = bounds.Height * 5200f / 21600f;
                headDepth = bounds.Width * 2630f / 21600f;
                barInset = bounds.Height * 8193f / 21600f;
                break;
        }
        // Insets are measured in from the edges, so a larger inset means a thinner part. With a
        // 216 by 216 box and the defaults, bar inset 81.93 gives a bar height of 52.14. Head inset
        // 52 gives a head half-height of 56. Column inset 55 gives a column width of 106. The head
        // length is 26.3.
        barHeight = bounds.Height - barInset * 2f;
        headHalfHeight = bounds.Height / 2f - headInset;
        headLength = headDepth;
        columnWidth = bounds.Width - columnInset * 2f;
        // The vertices start at the left tip on the vertical middle. They run over the top to the
        // right tip at index 9, then back along the bottom. Indices 10 to 17 mirror 1 to 8 below
        // the middle.
        points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        points[1] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfHeight);
        points[2] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - barHeight / 2f);
        // (bounds.Width - columnWidth) / 2 equals columnInset, so the column's left edge sits
        // columnInset in from the left of bounds.
        points[3] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f, bounds.Y + bounds.Height / 2f - barHeight / 2f);
        points[4] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f, bounds.Y);
        points[5] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f + columnWidth, bounds.Y);
        points[6] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f + columnWidth, bounds.Y + bounds.Height / 2f - barHeight / 2f);
        points[7] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - barHeight / 2f);
        points[8] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfHeight);
        points[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        points[10] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfHeight);
        points[11] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - barHeight / 2f + barHeight);
        points[12] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f + columnWidth, bounds.Y + bounds.Height / 2f - barHeight / 2f + barHeight);
        points[13] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f + columnWidth, bounds.Y + bounds.Height);
        points[14] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f, bounds.Y + bounds.Height);
        points[15] = new PointF(bounds.X + (bounds.Width - columnWidth) / 2f, bounds.Y + bounds.Height / 2f - barHeight / 2f + barHeight);
        points[16] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - barHeight / 2f + barHeight);
        points[17] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfHeight);
        // AddPolygon joins the last point back to the first, so no explicit CloseFigure is needed.
        path.AddPolygon(points);
        return path;
    }
};
