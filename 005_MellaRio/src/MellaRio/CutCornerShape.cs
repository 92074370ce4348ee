/*
 * Builds an outline for the bounds with one corner rounded by a quarter arc of radius adj and the
 * other corners left square. adj is the first adjustment value as a fraction of 100000 of the
 * shorter side, or 16 percent of that side by default. AppState.Orientation picks the rounded
 * corner. Each branch adds the arc and the straight edges in clockwise order, and CloseFigure
 * supplies the last edge back to the start.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

namespace MellaRio
{
    internal class CutCornerShape : ShapeBase
    {
        internal CutCornerShape(RenderContext3 worksheetHelper, float left, float top, ShapeStyle presetType) : base(worksheetHelper, left, top, presetType)
        {
        }
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            float adj = 0;
            float adj2 = 0;

            GraphicsPath path = new GraphicsPath();

            // For a 100 by 60 rect with no adjustments, adj = 60 * 0.16 = 9.6, so the arc box is
            // 19.2 square.
            if (AppState.Adjustments != null)
            {
                if (AppState.Adjustments.Values.Count > 0)
                    adj = (Math.Min(rect.Width, rect.Height) * Convert.ToSingle(AppState.Adjustments.Values[0]) / 100000);
                else
                    adj = Math.Min(rect.Width, rect.Height) * 0.16f;
            }
            else
                adj = Math.Min(rect.Width, rect.Height) * 0.16f;

            // A zero or negative adj would give an arc box of no positive size, so a plain
            // rectangle is returned instead.
            if (adj <= 0)
            {
                path.AddRectangle(rect);
                path.CloseFigure();
                return path;
            }

            adj2 = adj * 2;

            // arcRect starts at the top-left of rect, and each branch moves it into the corner
            // being rounded.
            SizeF size = new SizeF(adj2, adj2);
            RectangleF arcRect = new RectangleF(rect.Location, size);

            PointF[] lineStartEnds = new PointF[5];
            int this_orientationType = AppState.Orientation;

            switch (this_orientationType)
            {
                // Orientation 1 rounds the top-right corner: the 270 to 360 degree arc runs from
                // (Right - adj, Y) to (Right, Y + adj). GraphicsPath joins the arc to the
                // following lines with straight segments.
                case 1:
                    {
                        lineStartEnds[0] = new PointF(rect.X, rect.Y);
                        lineStartEnds[1] = new PointF(rect.Right - adj, rect.Y);
                        lineStartEnds[2] = new PointF(rect.Right, adj + rect.Y);
                        lineStartEnds[3] = new PointF(rect.Right, rect.Bottom);
                        lineStartEnds[4] = new PointF(rect.X, rect.Bottom);
                        arcRect.X = rect.Right - adj2;
                        path.AddArc(arcRect, 270, 90);
                        path.AddLine(lineStartEnds[3], lineStartEnds[4]);
                        path.AddLine(lineStartEnds[4], lineStartEnds[0]);
                        break;
                    }
                // Orientation 2 rounds the bottom-right corner with the 0 to 90 degree quarter.
                // The arc's end at (Right - adj, Bottom) is joined to the bottom-left point
                // implicitly.
                case 2:
                    {
                        lineStartEnds[0] = new PointF(rect.X, rect.Y);
                        lineStartEnds[1] = new PointF(rect.Right, rect.Y);
                        lineStartEnds[2] = new PointF(rect.Right, rect.Bottom - adj);
                        lineStartEnds[3] = new PointF(rect.Right - adj, rect.Bottom);
                        lineStartEnds[4] = new PointF(rect.X, rect.Bottom);
                        path.AddLine(lineStartEnds[0], lineStartEnds[1]);
                        arcRect.X = rect.Right - adj2;
                        arcRect.Y = rect.Bottom - adj2;
                        path.AddArc(arcRect, 0, 90);
                        path.AddLine(lineStartEnds[4], lineStartEnds[0]);
                        break;
                    }
                // Orientation 3 rounds the bottom-left corner. The later X assignment wins, so the
                // box sits at (Left, Bottom - adj2) and the 90 to 180 quarter is used.
                case 3:
                    {
                        lineStartEnds[0] = new PointF(rect.X, rect.Y);
                        lineStartEnds[1] = new PointF(rect.Right, rect.Y);
                        lineStartEnds[2] = new PointF(rect.Right, rect.Bottom);
                        lineStartEnds[3] = new PointF(rect.Right - adj, rect.Bottom);
                        lineStartEnds[4] = new PointF(rect.X, rect.Bottom - adj);
                        path.AddLine(lineStartEnds[0], lineStartEnds[1]);
                        path.AddLine(lineStartEnds[1], lineStartEnds[2]);
                        arcRect.X = rect.Right - adj2;
                        arcRect.Y = rect.Bottom - adj2;
                        arcRect.X = rect.Left;
                        path.AddArc(arcRect, 90, 90);
                        break;
                    }
                // Orientation 4 rounds the top-left corner with arcRect left at rect.Location.
                // CloseFigure draws the left edge from (X, Bottom) up to the arc start at (X, Y +
                // adj).
                case 4:
                    {
                        lineStartEnds[0] = new PointF(adj + rect.X, rect.Y);
                        lineStartEnds[1] = new PointF(rect.Right, rect.Y);
                        lineStartEnds[2] = new PointF(rect.Right, rect.Bottom);
                        lineStartEnds[3] = new PointF(rect.X, rect.Bottom);
                        lineStartEnds[4] = new PointF(rect.X, adj + rect.Y);
                        path.AddArc(arcRect, 180, 90);
                        path.AddLine(lineStartEnds[1], lineStartEnds[2]);
                        path.AddLine(lineStartEnds[2], lineStartEnds[3]);
                        break;
                    }
            }
            path.CloseFigure();

            return path;
        }
    }
}
