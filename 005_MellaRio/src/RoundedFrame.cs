/*
 * Paints a framed shape built from five GDI+ path pieces, filled with one shared brush and
 * outlined with one pen, then lets the base class draw the shape's content. DrawShape reads the
 * bounds, builds the brush and pen from the shape's fill and line, and asks BuildPath for parts 0
 * to 4. BuildPath derives a curl size from the first adjustment value and the shorter side, then
 * lays out each piece for one of four orientations. All pieces of a call share the same bounds and
 * curl size, so they meet edge to edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

    internal class RoundedFrame : ShapePainter2
    {
        internal RoundedFrame(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) {}
        /// <summary>
        /// Fills every piece before outlining any, so no later fill covers an outline; the fill
        /// pass is skipped when the fill is empty and the outline pass when the line is none.
        /// </summary>
        internal override void DrawShape()
        {
            float left = this.Shape.Left();
            float top = this.Shape.Top();
            float width = this.Shape.Width();
            float height = this.Shape.Height();
            RectangleF bounds = new RectangleF(left, top, width, height);
            // The brush is created against the whole bounding rectangle rather than each piece, so
            // all five pieces are painted with the same brush geometry.
            GraphicsPath boundsPath = new GraphicsPath();
            boundsPath.AddRectangle(bounds);
            Brush brush = LabelLayout3.CreatePathBrush(this.Shape.Fill(), boundsPath);
            Pen pen = LabelLayout3.CreatePen(this.Shape.Line());
            // Each call recomputes the curl size from the shape, so all five pieces use the same
            // value as long as the shape does not change in between.
            GraphicsPath path0 = BuildPath(left, top, width, height, 0);
            GraphicsPath path1 = BuildPath(left, top, width, height, 1);
            GraphicsPath path2 = BuildPath(left, top, width, height, 2);
            GraphicsPath path3 = BuildPath(left, top, width, height, 3);
            {
              GraphicsPath path4 = BuildPath(left, top, width, height, 4);
              // Later fills paint over earlier ones where pieces overlap, so part 2 is filled
              // after part 3 and part 4 goes last.
              if (!this.Shape.Fill().IsEmpty())
              {
                Graphics.FillPath(brush, path0);
                Graphics.FillPath(brush, path1);
                Graphics.FillPath(brush, path3);
                Graphics.FillPath(brush, path2);
                Graphics.FillPath(brush, path4);
              }
              if (!this.Shape.Line().IsNone())
              {
                Graphics.DrawPath(pen, path0);
                Graphics.DrawPath(pen, path1);
                Graphics.DrawPath(pen, path2);
                Graphics.DrawPath(pen, path3);
                Graphics.DrawPath(pen, path4);
              }
            }
            // Runs after the frame is finished, so anything it paints lies above the fills and
            // outlines.
            base.DrawContent();
        }
        /// <summary>
        /// Returns one piece of the frame: 0 is the main body, 1 to 4 are the rolled details. Any
        /// part value other than 0 to 3 falls into the final branch and yields piece 4. The curl
        /// size is taken from the shape's own width and height, not from w and h.
        /// </summary>
        private GraphicsPath BuildPath(float x, float y, float w, float h, int part)
        {
            GraphicsPath path = new GraphicsPath();
            float roll = 0f;
            // The adjustment is in thousandths of a percent of the shorter side: with a value of
            // 25000 on a 200 by 100 shape, the curl size is 25000 * 100 / 100000 = 25.
            if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
            {
                roll = (float)(Convert.ToSingle(this.Shape.Adjustments.Values[0]) * ((this.Shape.Width() <= this.Shape.Height()) ? this.Shape.Width() : this.Shape.Height()) / 100000);
            }
            else
            {
                // Without adjustments the curl size defaults to 13.63 percent of the shorter side,
                // for example 13630 * 100 / 100000 = 13.63 on a 200 by 100 shape.
                roll = (float)(13630 * ((this.Shape.Width() <= this.Shape.Height()) ? this.Shape.Width() : this.Shape.Height()) / 100000);
            }
            float c = roll;
            // Orientation 1 puts the band along the top, with its curl at the top right and the
            // side roll on the left. Orientation 2 mirrors this top to bottom, 4 mirrors it left
            // to right and 3 mirrors it both ways. Any other value leaves the path empty, so
            // nothing is filled or drawn.
            int orientation = this.Shape.Orientation;
            switch (orientation)
            {
              case 1:
                // The body outline runs from the top-right curl along the band's lower edge at y +
                // c and around the left roll. It then goes along the bottom edge at y + h - c and
                // up the right side. The figure is left open; FillPath closes it implicitly, while
                // DrawPath leaves the closing edge undrawn.
                if (part == 0)
                {
                  path.AddArc(x + w - c, y, c, c, 0f, 90f);
                  path.AddLine(x + w - c / 2f, y + c, x + c / 2f, y + c);
                  path.AddArc(x, y + c, c, c, 270f, -180f);
                  path.AddLine(x + c / 2f, y + 2f * c, x + c / 2f, y + 1.5f * c);
                  path.AddArc(x + 0.5f * c, y + 1.25f * c, c / 2f, c / 2f, 180f, 180f);
                  path.AddLine(x + c, y + h - c, x + w - c / 2f, y + h - c);
                  path.AddArc(x + w - c, y + h - 2f * c, c, c, 90f, -90f);
                  path.AddLine(x + w, y + h - 1.5f * c, x + w, y + c / 2f);
                }
                else if (part == 1)
                {
                  // Small half circle of diameter c / 2 that forms the inner turn of the top-right
                  // curl.
                  path.AddArc(x + w - c, y + 0.25f * c, c / 2f, c / 2f, 180f, -180f);
                  // Starts a new figure so the following lines are not joined to the end of the
                  // arc by an extra segment.
                  path.StartFigure();
                  path.AddLine(x + w - c / 2f, y + c / 2f, x + w - c / 2f, y + c);
                  path.AddLine(x + w - c / 2f, y + c, x + w - c, y + c);
                  path.AddLine(x + w - c, y + c, x + w - c, y + c / 2f);
                }
                else if (part == 2)
                {
                  path.AddArc(x + w - c, y + 0.25f * c, c / 2f, c / 2f, 0f, 180f);
                  // A 270 degree sweep traces most of the outer curl circle; the separate figure
                  // after it adds the short vertical edge below the curl.
                  path.AddArc(x + w - c, y, c, c, 180f, 270f);
                  path.StartFigure();
                  path.AddLine(x + w - c / 2f, y + c, x + w - c / 2f, y + c / 2f);
                }
                else if (part == 3)
                {
                  // The left roll is a strip one curl size wide, running from 1.5 c below the top
                  // down to half a curl above the bottom, and capped by a half circle.
                  path.AddLine(x + c, y + 1.5f * c, x + c, y + h - c / 2f);
                  path.AddArc(x, y + h - c, c, c, 0f, 180f);
                  path.AddLine(x, y + h - c / 2f, x, y + 1.5f * c);
                  path.StartFigure();
                  // A separate half arc draws the top of the left roll without linking it to the
                  // strip's outline.
                  path.AddArc(x, y + c, c, c, 180f, -180f);
                }
                else
                {
                  // Small inner turn of the left roll, joined to a quarter of the larger circle.
                  path.AddArc(x + 0.5f * c, y + 1.25f * c, c / 2f, c / 2f, 180f, 180f);
                  path.AddArc(x, y + c, c, c, 0f, 90f);
                  // Closes the figure back to the first arc's start so the piece is a bounded
                  // region for filling.
                  path.CloseFigure();
                }
                break;
              case 2:
                // Same pieces as orientation 1 with vertical positions measured up from y + h and
                // arc sweeps reversed to match.
                if (part == 0)
                {
                  path.AddArc(x + w - c, y + h - c, c, c, 0f, -90f);
                  path.AddLine(x + w - c / 2f, y + h - c, x + c / 2f, y + h - c);
                  path.AddArc(x, y + h - 2f * c, c, c, 90f, 180f);
                  path.AddLine(x + c / 2f, y + h - 2f * c, x + c / 2f, y + h - 1.5f * c);
                  path.AddArc(x + 0.5f * c, y + h - 1.75f * c, c / 2f, c / 2f, 180f, -180f);
                  path.AddLine(x + c, y + c, x + w - c / 2f, y + c);
                  path.AddArc(x + w - c, y + c, c, c, 270f, 90f);
                  path.AddLine(x + w, y + 1.5f * c, x + w, y + h - c / 2f);
                }
                else if (part == 1)
                {
                  path.AddArc(x + w - c, y + h - 0.75f * c, c / 2f, c / 2f, 180f, 180f);
                  path.StartFigure();
                  path.AddLine(x + w - c / 2f, y + h - c / 2f, x + w - c / 2f, y + h - c);
                  path.AddLine(x + w - c / 2f, y + h - c, x + w - c, y + h - c);
                  path.AddLine(x + w - c, y + h - c, x + w - c, y + h - c / 2f);
                }
                else if (part == 2)
                {
                  path.AddArc(x + w - c, y + h - 0.75f * c, c / 2f, c / 2f, 0f, -180f);
                  // A negative 270 degree sweep traces the outer curl the other way round,
                  // matching the mirrored layout.
                  path.AddArc(x + w - c, y + h - c, c, c, 180f, -270f);
                  path.AddLine(x + w - c / 2f, y + h - c, x + w - c / 2f, y + h - c / 2f);
                }
                else if (part == 3)
                {
                  path.AddLine(x, y + h - 1.5f * c, x, y + c / 2f);
                  path.AddArc(x, y, c, c, 180f, 180f);
                  path.AddLine(x + c, y + c / 2f, x + c, y + h - 1.5f * c);
                  path.StartFigure();
                  path.AddArc(x, y + h - 2f * c, c, c, 0f, -180f);
                }
                else
                {
                  path.AddArc(x + 0.5f * c, y + h - 1.75f * c, c / 2f, c / 2f, 180f, -180f);
                  path.AddArc(x, y + h - 2f * c, c, c, 0f, -90f);
                  path.CloseFigure();
                }
                break;
              case 4:
                // Same pieces as orientation 1 with horizontal positions measured from the left
                // edge, so the curl sits at the top left and the roll on the right.
                if (part == 0)
                {
                  path.AddArc(x, y, c, c, 180f, -90f);
                  path.AddLine(x + c / 2f, y + c, x + w - c / 2f, y + c);
                  path.AddArc(x + w - c, y + c, c, c, 270f, 180f);
                  path.AddLine(x + w - c / 2f, y + 2f * c, x + w - c / 2f, y + 1.5f * c);
                  path.AddArc(x + w - c, y + 1.25f * c, c / 2f, c / 2f, 0f, -180f);
                  path.AddLine(x + w - c, y + h - c, x + c / 2f, y + h - c);
                  path.AddArc(x, y + h - 2f * c, c, c, 90f, 90f);
                  path.AddLine(x, y + h - 1.5f * c, x, y + c / 2f);
                }
                else if (part == 1)
                {
                  path.AddArc(x + 0.5f * c, y + 0.25f * c, c / 2f, c / 2f, 180f, -180f);
                  path.StartFigure();
                  path.AddLine(x + c, y + c / 2f, x + c, y + c);
                  path.AddLine(x + c, y + c, x + c / 2f, y + c);
                  path.AddLine(x + c / 2f, y + c, x + c / 2f, y + c / 2f);
                }
                else if (part == 2)
                {
                  path.AddArc(x + c / 2f, y + 0.25f * c, c / 2f, c / 2f, 180f, -180f);
                  // Unlike orientations 1 and 2, this piece adds no separate short edge after the
                  // outer curl.
                  path.AddArc(x, y, c, c, 0f, -270f);
                }
                else if (part == 3)
                {
                  path.AddLine(x + w, y + 1.5f * c, x + w, y + h - c / 2f);
                  path.AddArc(x + w - c, y + h - c, c, c, 0f, 180f);
                  path.AddLine(x + w - c, y + h - c / 2f, x + w - c, y + 1.5f * c);
                  path.StartFigure();
                  path.AddArc(x + w - c, y + c, c, c, 180f, -180f);
                }
                else
                {
                  path.AddArc(x + w - c, y + 1.25f * c, c / 2f, c / 2f, 0f, -180f);
                  path.AddArc(x + w - c, y + c, c, c, 180f, -90f);
                  path.CloseFigure();
                }
                break;
              case 3:
                // Same pieces as orientation 1 mirrored both ways: the band lies along the bottom,
                // the curl at the bottom left and the roll on the right.
                if (part == 0)
                {
                  path.AddArc(x, y + h - c, c, c, 180f, 90f);
                  path.AddLine(x + c / 2f, y + h - c, x + w - c / 2f, y + h - c);
                  path.AddArc(x + w - c, y + h - 2f * c, c, c, 90f, -180f);
                  path.AddLine(x + w - c / 2f, y + h - 2f * c, x + w - c / 2f, y + h - 1.5f * c);
                  path.AddArc(x + w - c, y + h - 1.75f * c, c / 2f, c / 2f, 0f, 180f);
                  path.AddLine(x + w - c, y + c, x + c / 2f, y + c);
                  path.AddArc(x, y + c, c, c, 270f, -90f);
                  path.AddLine(x, y + 1.5f * c, x, y + h - c / 2f);
                }
                else if (part == 1)
                {
                  path.AddArc(x + c / 2f, y + h - 0.75f * c, c / 2f, c / 2f, 180f, 180f);
                  path.StartFigure();
                  path.AddLine(x + c, y + h - c / 2f, x + c, y + h - c);
                  path.AddLine(x + c, y + h - c, x + c / 2f, y + h - c);
                  path.AddLine(x + c / 2f, y + h - c, x + c / 2f, y + h - c / 2f);
                }
                else if (part == 2)
                {
                  path.AddArc(x + c / 2f, y + h - 0.75f * c, c / 2f, c / 2f, 180f, 180f);
                  path.AddArc(x, y + h - c, c, c, 0f, 270f);
                }
                else if (part == 3)
                {
                  path.AddLine(x + w, y + h - 1.5f * c, x + w, y + c / 2f);
                  path.AddArc(x + w - c, y, c, c, 0f, -180f);
                  path.AddLine(x + w - c, y + c / 2f, x + w - c, y + h - 1.5f * c);
                  path.StartFigure();
                  path.AddArc(x + w - c, y + h - 2f * c, c, c, 180f, 180f);
                }
                else
                {
                  // The closing piece for this orientation pairs the small turn with a quarter arc
                  // at the bottom of the right roll.
                  path.AddArc(x + w - c, y + h - 1.75f * c, c / 2f, c / 2f, 0f, 180f);
                  path.AddArc(x + w - c, y + h - 2f * c, c, c, 180f, 90f);
                  path.CloseFigure();
                }
                break;
              default:
                break;
            }
            return path;
        }
    }
