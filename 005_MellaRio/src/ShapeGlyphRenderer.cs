/*
 * Draws a rectangle with a slanted strip of a given depth along two of its edges, giving it three
 * faces, then lays out and paints its text inside the remaining face. The draw override computes
 * the strip depth, fills each face with its own brush, strokes one outline over all faces, and
 * then calls LayoutAndPaint. LayoutAndPaint reads the depth field set by the draw override, so it
 * depends on that method running first. The canvas smoothing mode is saved at the start and
 * restored only after the text is painted.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

    /// <summary>
    /// Each of the four avqf cases builds its own seven-point layout. A value outside 1 to 4
    /// matches no case, so nothing is filled or outlined, but the text is still laid out.
    /// </summary>
    internal class ShapeGlyphRenderer : ShapeBase
    {
        /// <summary>
        /// Strip depth in the same units as the bounding rectangle. The draw override sets it, and
        /// LayoutAndPaint reads it to shrink the text box. It starts at 0 until the first draw.
        /// </summary>
        float depth;

        internal ShapeGlyphRenderer(RenderContext context, float x, float y, ShapeFormat format)
            : base(context, x, y, format)
        {
        }

        /// <summary>
        /// Runs in a fixed order: depth, then face fills, then outline, then text. The outline is
        /// stroked after the fills so that the fills do not cover it.
        /// </summary>
        internal override void __n5feceb66ffc86f38d952786c()
        {
            float x = this.gff;//获取外围矩形X坐标
            float y = this.gfg;//获取外围矩形Y坐标
            float width = this.ArcConstants.avrk().Width;//获取外围矩形宽度
            float height = this.ArcConstants.avrk().Height;//获取外围矩形高度
            // The point arrays below use this.gff and this.gfg directly rather than x and y, but
            // the values are the same.
            RectangleF rect = new RectangleF(x, y, width, height);

            // The current smoothing mode is kept here and restored only as the last step, after
            // LayoutAndPaint has drawn the text under anti-aliasing.
            SmoothingMode mode = this.Canvas.__n4ec9599fc203d176a301536c();
            this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);

            // The pen is made once here and is used only by the outline branch further down.
            Pen pen = BrushFactory.vhk(this.ArcConstants.avrm());
            // All four variants fill the seven slots before reading them, so the array can be
            // shared by the fill pass and the outline pass.
            PointF[] points = new PointF[7];

            // Only the first adjust entry is read. It is cast to AdjustValue, so an entry of any
            // other type throws InvalidCastException. The value is scaled by 21600 and then by the
            // height. For example, Height 100 and an adjust value of 5400 give depth 100 * 5400 /
            // 21600 = 25.
            if (this.ArcConstants.avqr.asyt.Count > 0)
            {
                depth = rect.Height * System.Convert.ToSingle(((AdjustValue)this.ArcConstants.avqr.asyt[0]).jur()) / 21600f;
            }
            else
            {
                // With no adjust values the depth defaults to 24% of the height, for example 24
                // for a height of 100. The depth is always derived from the height, even where it
                // is used as a horizontal offset.
                depth = rect.Height * .24f;
            }

            // Face filling is skipped entirely when avrl().aksm() returns true. The outline pass
            // below is controlled by its own separate test.
            if (!this.ArcConstants.avrl().aksm())
            {
                // A depth of exactly zero leaves no strip to draw, so the shape falls back to a
                // plain rectangle fill in the else branch.
                if (depth != 0)
                {
                    // Each case places the strip on a different pair of edges. In every case the
                    // three faces have their own brush call: one face uses vhk with (1.0f, 20),
                    // one with (.8f, 0), and one with no extra arguments.
                    int variant = this.ArcConstants.avqf;
                    switch (variant)
                    {
                        // Strip along the top and right. Points run clockwise from the top-left
                        // bevel. With x=0, y=0, W=200, H=100 and d=25: p0(0,25), p1(25,0),
                        // p2(200,0), p3(175,25), p4(200,75), p5(175,100), p6(0,100).
                        case 1:
                            points[0] = new PointF(this.gff, depth + this.gfg);
                            points[1] = new PointF(depth + this.gff, this.gfg);
                            points[2] = new PointF(rect.Width + this.gff, this.gfg);
                            points[3] = new PointF(rect.Width - depth + this.gff, depth + this.gfg);
                            points[4] = new PointF(rect.Width + this.gff, rect.Height - depth + this.gfg);
                            points[5] = new PointF(rect.Width - depth + this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(this.gff, rect.Height + this.gfg);
                            // Top parallelogram p0-p1-p2-p3, then the front rectangle p0-p3-p5-p6,
                            // then the right side p3-p2-p4-p5. Each face is its own closed path,
                            // so its brush can be fitted to that face's bounds.
                            GraphicsPath path19 = new GraphicsPath();
                            path19.AddLine(points[0], points[1]);
                            path19.AddLine(points[1], points[2]);
                            path19.AddLine(points[2], points[3]);
                            path19.AddLine(points[3], points[0]);
                            path19.CloseFigure();
                            Brush b19 = BrushFactory.vhk(this.ArcConstants.avrl(), path19, 1.0f, 20);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b19, path19);
                            GraphicsPath path20 = new GraphicsPath();
                            path20.AddLine(points[0], points[3]);
                            path20.AddLine(points[3], points[5]);
                            path20.AddLine(points[5], points[6]);
                            path20.AddLine(points[6], points[0]);
                            path20.CloseFigure();
                            Brush b20 = BrushFactory.vhk(this.ArcConstants.avrl(), path20);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b20, path20);
                            GraphicsPath path21 = new GraphicsPath();
                            path21.AddLine(points[3], points[2]);
                            path21.AddLine(points[2], points[4]);
                            path21.AddLine(points[4], points[5]);
                            path21.AddLine(points[5], points[3]);
                            path21.CloseFigure();
                            Brush b21 = BrushFactory.vhk(this.ArcConstants.avrl(), path21, .8f, 0);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b21, path21);

                            break;
                        // Strip along the right and bottom. The front rectangle p0-p1-p2-p3 sits
                        // at the top-left, the side is p3-p2-p4-p5, and the bottom band is
                        // p0-p3-p5-p6.
                        case 2:
                            points[0] = new PointF(this.gff, rect.Height - depth + this.gfg);
                            points[1] = new PointF(this.gff, this.gfg);
                            points[2] = new PointF(rect.Width - depth + this.gff, this.gfg);
                            points[3] = new PointF(rect.Width - depth + this.gff, rect.Height - depth + this.gfg);
                            points[4] = new PointF(rect.Width + this.gff, depth + this.gfg);
                            points[5] = new PointF(rect.Width + this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(depth + this.gff, rect.Height + this.gfg);
                            GraphicsPath path16 = new GraphicsPath();
                            path16.AddLine(points[0], points[1]);
                            path16.AddLine(points[1], points[2]);
                            path16.AddLine(points[2], points[3]);
                            path16.AddLine(points[3], points[0]);
                            path16.CloseFigure();
                            Brush b16 = BrushFactory.vhk(this.ArcConstants.avrl(), path16);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b16, path16);
                            GraphicsPath path18 = new GraphicsPath();
                            path18.AddLine(points[3], points[2]);
                            path18.AddLine(points[2], points[4]);
                            path18.AddLine(points[4], points[5]);
                            path18.AddLine(points[5], points[3]);
                            path18.CloseFigure();
                            Brush b18 = BrushFactory.vhk(this.ArcConstants.avrl(), path18, .8f, 0);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b18, path18);
                            GraphicsPath path17 = new GraphicsPath();
                            path17.AddLine(points[0], points[3]);
                            path17.AddLine(points[3], points[5]);
                            path17.AddLine(points[5], points[6]);
                            path17.AddLine(points[6], points[0]);
                            path17.CloseFigure();
                            Brush b17 = BrushFactory.vhk(this.ArcConstants.avrl(), path17, 1.0f, 20);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b17, path17);

                            break;
                        // Strip along the left and bottom. The front rectangle p1-p2-p3-p4 sits at
                        // the top-right, the left band is p1-p4-p5-p0, and the bottom band is
                        // p4-p5-p6-p3.
                        case 3:
                            points[0] = new PointF(this.gff, depth + this.gfg);
                            points[1] = new PointF(depth + this.gff, this.gfg);
                            points[2] = new PointF(rect.Width + this.gff, this.gfg);
                            points[3] = new PointF(rect.Width + this.gff, rect.Height - depth + this.gfg);
                            points[4] = new PointF(depth + this.gff, rect.Height - depth + this.gfg);
                            points[5] = new PointF(this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(rect.Width - depth + this.gff, rect.Height + this.gfg);
                            GraphicsPath path6 = new GraphicsPath();
                            path6.AddLine(points[1], points[2]);
                            path6.AddLine(points[2], points[3]);
                            path6.AddLine(points[3], points[4]);
                            path6.AddLine(points[4], points[1]);
                            path6.CloseFigure();
                            Brush b6 = BrushFactory.vhk(this.ArcConstants.avrl(), path6);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b6, path6);
                            GraphicsPath path7 = new GraphicsPath();
                            path7.AddLine(points[1], points[4]);
                            path7.AddLine(points[4], points[5]);
                            path7.AddLine(points[5], points[0]);
                            path7.AddLine(points[0], points[1]);
                            path7.CloseFigure();
                            Brush b7 = BrushFactory.vhk(this.ArcConstants.avrl(), path7, .8f, 0);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b7, path7);
                            GraphicsPath path8 = new GraphicsPath();
                            path8.AddLine(points[4], points[5]);
                            path8.AddLine(points[5], points[6]);
                            path8.AddLine(points[6], points[3]);
                            path8.AddLine(points[3], points[4]);
                            path8.CloseFigure();
                            Brush b8 = BrushFactory.vhk(this.ArcConstants.avrl(), path8, 1.0f, 20);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b8, path8);

                            break;
                        // Strip along the top and left. The top band is p0-p1-p2-p3, the left band
                        // is p3-p0-p6-p5, and the front rectangle p3-p2-p4-p5 sits at the
                        // bottom-right.
                        case 4:
                            points[0] = new PointF(this.gff, this.gfg);
                            points[1] = new PointF(rect.Width - depth + this.gff, this.gfg);
                            points[2] = new PointF(rect.Width + this.gff, depth + this.gfg);
                            points[3] = new PointF(depth + this.gff, depth + this.gfg);
                            points[4] = new PointF(rect.Width + this.gff, rect.Height + this.gfg);
                            points[5] = new PointF(depth + this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(this.gff, rect.Height - depth + this.gfg);
                            GraphicsPath path1 = new GraphicsPath();
                            path1.AddLine(points[0], points[1]);
                            path1.AddLine(points[1], points[2]);
                            path1.AddLine(points[2], points[3]);
                            path1.AddLine(points[3], points[0]);
                            path1.CloseFigure();
                            Brush b1 = BrushFactory.vhk(this.ArcConstants.avrl(), path1, 1.0f, 20);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b1, path1);
                            GraphicsPath path3 = new GraphicsPath();
                            path3.AddLine(points[3], points[0]);
                            path3.AddLine(points[0], points[6]);
                            path3.AddLine(points[6], points[5]);
                            path3.AddLine(points[5], points[3]);
                            path3.CloseFigure();
                            Brush b3 = BrushFactory.vhk(this.ArcConstants.avrl(), path3, .8f, 0);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b3, path3);
                            GraphicsPath path2 = new GraphicsPath();
                            path2.AddLine(points[3], points[2]);
                            path2.AddLine(points[2], points[4]);
                            path2.AddLine(points[4], points[5]);
                            path2.AddLine(points[5], points[3]);
                            path2.CloseFigure();
                            Brush b2 = BrushFactory.vhk(this.ArcConstants.avrl(), path2);
                            this.Canvas.__n5feceb66ffc86f38d952786c(b2, path2);

                            break;
                    }
                }
                else
                {
                    // This fill runs whenever face filling is enabled and the depth is zero. It
                    // uses white and does not use the brush from avrl().
                    this.Canvas.__n6b86b273ff34fce19d6b804e(new SolidBrush(Color.White), rect);
                }
            }

            // The outline is drawn only when avrm().asyg() returns false. The same test also
            // decides whether LayoutAndPaint pulls the text box in by half the stroke width.
            if (!this.ArcConstants.avrm().asyg())
            {
                if (depth != 0)
                {
                    int variant = this.ArcConstants.avqf;
                    switch (variant)
                    {
                        // The point coordinates must match the fill pass for the same case, or the
                        // outline would not line up with the filled faces.
                        case 1:
                            points[0] = new PointF(this.gff, depth + this.gfg);
                            points[1] = new PointF(depth + this.gff, this.gfg);
                            points[2] = new PointF(rect.Width + this.gff, this.gfg);
                            points[3] = new PointF(rect.Width - depth + this.gff, depth + this.gfg);
                            points[4] = new PointF(rect.Width + this.gff, rect.Height - depth + this.gfg);
                            points[5] = new PointF(rect.Width - depth + this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(this.gff, rect.Height + this.gfg);
                            // All three faces go into one figure. AddLine joins each new segment
                            // to the previous end point, so a jump such as p0 to p3 inserts a
                            // connecting line. Every such join, and the final CloseFigure, lands
                            // on an edge that already exists, so no stray line is drawn.
                            GraphicsPath path4 = new GraphicsPath();
                            path4.AddLine(points[0], points[1]);
                            path4.AddLine(points[1], points[2]);
                            path4.AddLine(points[2], points[3]);
                            path4.AddLine(points[3], points[0]);
                            path4.AddLine(points[0], points[3]);
                            path4.AddLine(points[3], points[5]);
                            path4.AddLine(points[5], points[6]);
                            path4.AddLine(points[6], points[0]);
                            path4.AddLine(points[3], points[2]);
                            path4.AddLine(points[2], points[4]);
                            path4.AddLine(points[4], points[5]);
                            path4.AddLine(points[5], points[3]);
                            path4.CloseFigure();
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, path4);

                            break;
                        // Same single-figure outline as the fill pass for this case. The join from
                        // p0 back to p3 between faces retraces the shared edge.
                        case 2:
                            GraphicsPath path9 = new GraphicsPath();
                            points[0] = new PointF(this.gff, rect.Height - depth + this.gfg);
                            points[1] = new PointF(this.gff, this.gfg);
                            points[2] = new PointF(rect.Width - depth + this.gff, this.gfg);
                            points[3] = new PointF(rect.Width - depth + this.gff, rect.Height - depth + this.gfg);
                            points[4] = new PointF(rect.Width + this.gff, depth + this.gfg);
                            points[5] = new PointF(rect.Width + this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(depth + this.gff, rect.Height + this.gfg);
                            path9.AddLine(points[0], points[1]);
                            path9.AddLine(points[1], points[2]);
                            path9.AddLine(points[2], points[3]);
                            path9.AddLine(points[3], points[0]);
                            path9.AddLine(points[3], points[2]);
                            path9.AddLine(points[2], points[4]);
                            path9.AddLine(points[4], points[5]);
                            path9.AddLine(points[5], points[3]);
                            path9.AddLine(points[0], points[3]);
                            path9.AddLine(points[3], points[5]);
                            path9.AddLine(points[5], points[6]);
                            path9.AddLine(points[6], points[0]);
                            path9.CloseFigure();
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, path9);

                            break;
                        // Outline for the left-and-bottom strip. Between faces, AddLine joins p1
                        // to p4, which is the shared edge of the front and left faces.
                        case 3:
                            points[0] = new PointF(this.gff, depth + this.gfg);
                            points[1] = new PointF(depth + this.gff, this.gfg);
                            points[2] = new PointF(rect.Width + this.gff, this.gfg);
                            points[3] = new PointF(rect.Width + this.gff, rect.Height - depth + this.gfg);
                            points[4] = new PointF(depth + this.gff, rect.Height - depth + this.gfg);
                            points[5] = new PointF(this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(rect.Width - depth + this.gff, rect.Height + this.gfg);
                            GraphicsPath path5 = new GraphicsPath();
                            path5.AddLine(points[1], points[2]);
                            path5.AddLine(points[2], points[3]);
                            path5.AddLine(points[3], points[4]);
                            path5.AddLine(points[4], points[1]);
                            path5.AddLine(points[1], points[4]);
                            path5.AddLine(points[4], points[5]);
                            path5.AddLine(points[5], points[0]);
                            path5.AddLine(points[0], points[1]);
                            path5.AddLine(points[4], points[5]);
                            path5.AddLine(points[5], points[6]);
                            path5.AddLine(points[6], points[3]);
                            path5.AddLine(points[3], points[4]);
                            path5.CloseFigure();
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, path5);

                            break;
                        // Outline for the top-and-left strip. The repeated p3 to p0 segment and
                        // the joins between faces all lie on existing edges.
                        case 4:
                            GraphicsPath path10 = new GraphicsPath();
                            points[0] = new PointF(this.gff, this.gfg);
                            points[1] = new PointF(rect.Width - depth + this.gff, this.gfg);
                            points[2] = new PointF(rect.Width + this.gff, depth + this.gfg);
                            points[3] = new PointF(depth + this.gff, depth + this.gfg);
                            points[4] = new PointF(rect.Width + this.gff, rect.Height + this.gfg);
                            points[5] = new PointF(depth + this.gff, rect.Height + this.gfg);
                            points[6] = new PointF(this.gff, rect.Height - depth + this.gfg);
                            path10.AddLine(points[0], points[1]);
                            path10.AddLine(points[1], points[2]);
                            path10.AddLine(points[2], points[3]);
                            path10.AddLine(points[3], points[0]);
                            path10.AddLine(points[3], points[0]);
                            path10.AddLine(points[0], points[6]);
                            path10.AddLine(points[6], points[5]);
                            path10.AddLine(points[5], points[3]);
                            path10.AddLine(points[3], points[2]);
                            path10.AddLine(points[2], points[4]);
                            path10.AddLine(points[4], points[5]);
                            path10.AddLine(points[5], points[3]);
                            path10.CloseFigure();
                            this.Canvas.__n5feceb66ffc86f38d952786c(pen, path10);

                            break;
                    }
                }
                else
                {
                    // With no strip the outline is a plain rectangle. The coordinates are
                    // truncated to int here, so fractional positions can shift it by up to a pixel
                    // against the float-based fills.
                    this.Canvas.__nd4735e3a265e16eee03f5971(pen, (int)x, (int)y, (int)width, (int)height);
                }
            }

            // Must run before the smoothing mode is restored, and after depth has been set for
            // this draw.
            this.LayoutAndPaint();
            this.Canvas.__n5feceb66ffc86f38d952786c(mode);
        }

        /// <summary>
        /// Shrinks the bounding rectangle to the front face and the text margins, then hands
        /// everything to BrushFactory.vhk for painting.
        /// </summary>
        internal override void LayoutAndPaint()
        {
            float padx;
            // Called before any measuring, so whatever it does to the canvas is in place for the
            // layout call at the end.
            this.Canvas.__n4e07408562bedb8b60ce05c1();
            RectangleF rect = this.ArcConstants.avrk();

            // Takes the depth off the width and, below, off the top. This is done the same way for
            // every variant, regardless of which edges the strip was drawn on. For example, a
            // 200x100 box with depth 24 becomes 176 wide.
            rect.Width -= depth;

            if (!this.ArcConstants.avrm().asyg())
            {
                // Pulls each side in by half of avrm().asyn(). For example, a value of 2 moves
                // every edge 1 unit inward.
                rect.Inflate(-(this.ArcConstants.avrm().asyn() / 2f), -(this.ArcConstants.avrm().asyn() / 2f));
            }

            // padx is used differently by kind: Vertical and Vertical270 shift the box right by
            // it, while Horizontal and EastAsianVertical narrow the box by it. Any other kind
            // ignores it.
            padx = BrushFactory.vhk(this.ArcConstants.avrn());

            if (this.ArcConstants.avrp() == ShapeKind.Vertical || this.ArcConstants.avrp() == ShapeKind.Vertical270)
            {
                rect.X += padx;
            }
            else if (this.ArcConstants.avrp() == ShapeKind.Horizontal || this.ArcConstants.avrp() == ShapeKind.EastAsianVertical)
            {
                rect.Width -= padx;
            }

            // The avqy() offsets apply after the padding. The depth is added to Y and taken from
            // the height so the text starts below the top strip. For example, Y 0 and Height 100
            // with depth 24 give Y 24 and Height 76.
            rect.X += this.ArcConstants.avqy().vim();
            rect.Y += this.ArcConstants.avqy().vio() + depth;
            rect.Height -= depth;

            // If the box is shorter than avrn().Height, it is grown to that height and kept
            // centred on its old middle. For example, Height 76 against 90 gives a gap of 7, so Y
            // moves up by 7 and Height becomes 90.
            if (rect.Height < this.ArcConstants.avrn().Height)
            {
                float ygap = (this.ArcConstants.avrn().Height - rect.Height) / 2;
                rect = new RectangleF(rect.X, rect.Y - ygap, rect.Width, this.ArcConstants.avrn().Height);
            }

            // Final layout and paint call. It receives the adjusted rectangle together with the
            // avrc, avrs, avrn, avro, avrp and avrq values.
            BrushFactory.vhk(this.Canvas, this.ArcConstants, rect, this.ArcConstants.avrc(), this.ArcConstants.avrs(), this.ArcConstants.avrn(), this.ArcConstants.avro(), this.ArcConstants.avrp(), this.ArcConstants.avrq());
        }
    }
