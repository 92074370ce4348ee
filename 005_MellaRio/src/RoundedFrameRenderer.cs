/*
 * Paints one shape as five GraphicsPath parts laid out inside the element's bounds. The painting
 * override reads the bounds and asks CreatePartPath for parts 0 to 4. It then builds one brush per
 * part from the element's fill, fills the parts unless the fill check stops it, and strokes all
 * five with one shared pen. Last, it calls the base decoration step. CreatePartPath sizes every
 * arc from one corner length: the element's first adjust value (or 2761 when there is none) times
 * the shorter side, divided by 21600. The element's atjy value picks one of four layouts; any
 * other value gives empty paths.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

/// <summary>
/// Holds no state of its own; element, graphics and RenderDecoration come from ShapePainter2.
/// </summary>
internal class RoundedFrameRenderer : ShapePainter2
{
    /// <summary>
    /// Passes all four arguments straight to the base constructor.
    /// </summary>
    internal RoundedFrameRenderer(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3)
    {
        
    }

    /// <summary>
    /// Every path and brush is built before any drawing starts, so fills and outlines of one part
    /// always use the same geometry.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c()
    {
        // These bounds place the parts, but CreatePartPath reads atku and atkw from the element
        // again to size the corner.
        float rectX = element.atkx();
        float rectY = element.atkz();
        float width = element.atku();
        float height = element.atkw();

        RectangleF rect = new RectangleF(rectX, rectY, width, height);
        // One pen from atkv serves all five outlines.
        Pen borderPen = ShapeDrawingHelper.CreateLinePen(element.atkv());

        GraphicsPath solidFlowchartPath = CreatePartPath(rectX, rectY, width, height, 0);
        // Parts 0, 1 and 3 get brushes from CreateFillBrush with the shared fill and their own
        // path.
        Brush solidFlowchartBrush = ShapeDrawingHelper.CreateFillBrush(element.atlc(),solidFlowchartPath);

        GraphicsPath gradientFlowchartPath = CreatePartPath(rectX, rectY, width, height, 1);
        Brush gradientFlowchartBrush = ShapeDrawingHelper.CreateFillBrush(element.atlc(), gradientFlowchartPath);

        GraphicsPath solidGradientFlowchartPath = CreatePartPath(rectX, rectY, width, height, 2);
        // Parts 2 and 4 instead use CreateFillBrushAt with the extra arguments 0.8 and 0, so they
        // can be shaded differently from the other three parts.
        Brush solidGradientFlowchartBrush = ShapeDrawingHelper.CreateFillBrushAt(element.atlc(), solidGradientFlowchartPath, 0.8f, 0f);

        GraphicsPath gradientGradientFlowchartPath = CreatePartPath(rectX, rectY, width, height, 3);
        Brush gradientGradientFlowchartBrush = ShapeDrawingHelper.CreateFillBrush(element.atlc(), gradientGradientFlowchartPath);

        GraphicsPath gradientGradientGradientFlowchartPath = CreatePartPath(rectX, rectY, width, height, 4);
        Brush gradientGradientGradientFlowchartBrush = ShapeDrawingHelper.CreateFillBrushAt(element.atlc(), gradientGradientGradientFlowchartPath, 0.8f, 0f);

        // Filling is skipped when atlc().xdk() is true. Parts are filled in the order 0, 1, 3, 2,
        // 4, so part 2 is painted after part 3 and part 4 last, covering earlier fills where they
        // overlap.
        if (!element.atlc().xdk())
        {
            graphics.__n5feceb66ffc86f38d952786c(solidFlowchartBrush, solidFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(gradientFlowchartBrush, gradientFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(gradientGradientFlowchartBrush, gradientGradientFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(solidGradientFlowchartBrush, solidGradientFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(gradientGradientGradientFlowchartBrush, gradientGradientGradientFlowchartPath);
        }

        // Outlines are skipped when atkv().awvn() is true. They are stroked after every fill, in
        // order 0 to 4, so no fill can cover an outline.
        if (!element.atkv().awvn())
        {
            graphics.__n5feceb66ffc86f38d952786c(borderPen, solidFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(borderPen, gradientFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(borderPen, solidGradientFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(borderPen, gradientGradientFlowchartPath);
            graphics.__n5feceb66ffc86f38d952786c(borderPen, gradientGradientGradientFlowchartPath);
        }

        // Runs whether or not any fill or outline was drawn.
        base.RenderDecoration();
    }

    /// <summary>
    /// Returns a new path for one part (styleIndex 0 to 4; any other index takes the default branch
    /// like 4). X, Y, Width and Height place the figures, while the corner length comes from the
    /// element's own width and height.
    /// </summary>
    private GraphicsPath CreatePartPath(float X, float Y, float Width, float Height, int styleIndex)
    {
        GraphicsPath sPath = new GraphicsPath();
        float cornerSize = 0;

        // With an adjust value the corner scales by it. For example, 5400 on a 200 by 100 shape
        // gives 5400 * 100 / 21600 = 25.
        if (element.atkk.afru.Count > 0)
        {
            // The first entry of afru is cast to AdjustValue, so any other type there throws
            // InvalidCastException.
            cornerSize = Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) * (element.atku() > element.atkw() ? element.atkw() : element.atku()) / 21600f;
        }
        else
        {
            // Without adjust values the corner uses 2761. On a 200 by 100 shape that gives 2761 *
            // 100 / 21600 ≈ 12.78. A zero-width or zero-height element gives a corner of 0, and
            // every arc collapses.
            cornerSize = 2761f * (element.atku() > element.atkw() ? element.atkw() : element.atku()) / 21600f;
        }


        float gChamfer = cornerSize;
        // The outer switch has no default, so an atjy outside 1 to 4 returns an empty path and
        // nothing is filled or stroked.
        int strShape = element.atjy;

        switch (strShape)
        {
            // Layout 1: the large arc sits at the top left, part 1 is a band between Y and Y +
            // gChamfer, and the small pieces of parts 3 and 4 sit at the bottom left.
            case 1:
                switch (styleIndex)
                {
                    case 0:
                        // AddArc angles are in degrees, measured clockwise from the x axis because
                        // y grows downward. A negative sweep runs counterclockwise.
                        sPath.AddArc(X + gChamfer, Y, gChamfer, gChamfer, 0, -180);
                        sPath.AddLine(X + gChamfer, Y + gChamfer / 2, X + gChamfer, Y + Height - gChamfer/2);
                        sPath.AddArc(X, Y + Height - gChamfer, gChamfer, gChamfer, 0, 90);
                        // StartFigure opens a second figure exactly where the previous arc ended.
                        // On screen the outline looks joined, but each figure is closed on its own
                        // when filled.
                        sPath.StartFigure();
                        sPath.AddLine(X + gChamfer / 2, Y + Height, X + Width - 1.5f * gChamfer, Y + Height);
                        sPath.AddArc(X + Width - 2* gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 90, -90);
                        sPath.AddLine(X + Width - gChamfer, Y + Height - gChamfer / 2, X + Width - gChamfer, Y + gChamfer);
                        // The half-size arc and short line end the outline at Y + gChamfer / 2,
                        // just right of the large top-left arc.
                        sPath.AddArc(X + 1.25f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 90, 180);
                        sPath.AddLine(X + 1.5f * gChamfer, Y + gChamfer / 2, X + 2 * gChamfer, Y + gChamfer / 2);
                        break;
                    case 1:
                        // Sweeping 180 from -90 traces the right half of the circle from its top
                        // to its bottom point. That is the rounded left end of the part-1 band.
                        sPath.AddArc(X + gChamfer, Y, gChamfer, gChamfer, -90, 180);
                        sPath.StartFigure();
                        sPath.AddLine(X + 1.5f* gChamfer, Y + gChamfer, X + Width - gChamfer / 2, Y + gChamfer);
                        sPath.AddArc(X + Width - gChamfer, Y, gChamfer, gChamfer, 90, -180);
                        sPath.AddLine(X + Width - gChamfer / 2, Y, X + 1.5f* gChamfer, Y);
                        break;
                    case 2:
                        sPath.AddArc(X + gChamfer, Y, gChamfer, gChamfer, 0, 90);
                        sPath.AddArc(X + 1.25f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 90, 180);
                        // CloseFigure joins the two arcs into one closed region, so this part
                        // fills and strokes as a single shape.
                        sPath.CloseFigure();
                        break;
                    case 3:
                        // Part 3 is a half-size half circle next to three lines forming three
                        // sides of a square of side gChamfer / 2.
                        sPath.AddArc(X+  0.25f* gChamfer, Y+ Height-gChamfer, gChamfer / 2, gChamfer / 2, -90, 180);
                        sPath.StartFigure();
                        sPath.AddLine(X + gChamfer / 2, Y + Height- gChamfer / 2, X + gChamfer, Y + Height - gChamfer / 2);
                        sPath.AddLine(X + gChamfer, Y + Height - gChamfer / 2, X + gChamfer, Y + Height- gChamfer);
                        sPath.AddLine(X + gChamfer, Y + Height - gChamfer, X + gChamfer / 2, Y + Height - gChamfer);
                        break;
                    default:
                        // The default branch serves styleIndex 4 and any index above it.
                        sPath.AddArc(X + 0.25f * gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 90, -180);
                        sPath.StartFigure();
                        sPath.AddArc(X, Y + Height - gChamfer, gChamfer, gChamfer, -90, -270);
                        sPath.AddLine(X + gChamfer, Y + Height - gChamfer / 2, X + gChamfer / 2, Y + Height - gChamfer / 2);
                        break;
                }

                break;
            // Layout 2 mirrors layout 1 top to bottom. Every Y offset is measured from Y + Height
            // instead of Y, and the angles are flipped to match.
            case 2:
            switch (styleIndex)
            {
                 case 0:
                    sPath.AddArc(X + gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 0, 180);
                    sPath.AddLine(X + gChamfer, Y + Height- gChamfer / 2, X + gChamfer, Y + gChamfer / 2);
                    sPath.AddArc(X, Y, gChamfer, gChamfer, 0, -90);
                    sPath.StartFigure();
                    sPath.AddLine(X + gChamfer / 2, Y, X + Width - 1.5f* gChamfer, Y);
                    sPath.AddArc(X + Width - 2* gChamfer, Y, gChamfer, gChamfer, 270, 90);
                    sPath.AddLine(X + Width - gChamfer, Y + gChamfer / 2, X + Width - gChamfer, Y + Height - gChamfer);
                    sPath.AddArc(X + 1.25f * gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 270, -180);
                    sPath.AddLine(X + 1.5f* gChamfer, Y + Height - gChamfer / 2, X + 2 * gChamfer, Y + Height - gChamfer / 2);
                    break;
                 case 1:
                    // The band now lies between Y + Height - gChamfer and Y + Height.
                    sPath.AddArc(X + gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 270, 180);
                    sPath.StartFigure();
                    sPath.AddLine(X + 1.5f * gChamfer, Y + Height, X + Width - gChamfer / 2, Y + Height);
                    sPath.AddArc(X + Width - gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 90, -180);
                    sPath.AddLine(X + Width - gChamfer / 2, Y + Height - gChamfer, X + 1.5f * gChamfer, Y + Height - gChamfer);
                    break;
                 case 2:
                    sPath.AddArc(X + gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 0, -90);
                    sPath.AddArc(X + 1.25f * gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 270, -180);
                    // Closes the two arcs into one region, as in layout 1.
                    sPath.CloseFigure();
                    break;
                    case 3:
                    sPath.AddArc(X + 0.25f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 270, 180);
                    sPath.StartFigure();
                    sPath.AddLine(X + gChamfer / 2, Y + gChamfer, X + gChamfer, Y + gChamfer);
                    sPath.AddLine(X + gChamfer, Y + gChamfer, X + gChamfer, Y + gChamfer / 2);
                    sPath.AddLine(X + gChamfer, Y + gChamfer / 2, X + gChamfer / 2, Y + gChamfer / 2);
                    break;
                 default:
                    sPath.AddArc(X + 0.25f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 270, 180);
                    sPath.StartFigure();
                    sPath.AddArc(X, Y, gChamfer, gChamfer, 90, 270);
                    sPath.AddLine(X + gChamfer, Y + gChamfer / 2, X + gChamfer / 2, Y + gChamfer / 2);
                    break;
            }

            break;
            // Layout 3 moves the large arc to the right edge (offsets from X + Width). The part-1
            // band runs along the bottom, and parts 3 and 4 sit at the top right.
            case 3:
            switch (styleIndex)
            {
                case 0:
                    sPath.AddArc(X + Width - 2 * gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 180, -180);
                    sPath.AddLine(X + Width - gChamfer, Y + Height - gChamfer / 2, X + Width - gChamfer, Y + gChamfer / 2);
                    sPath.AddArc(X + Width - gChamfer, Y, gChamfer, gChamfer, 180, 90);
                    sPath.StartFigure();
                    sPath.AddLine(X + Width - gChamfer / 2, Y, X + 1.5f * gChamfer, Y);
                    sPath.AddArc(X + gChamfer, Y, gChamfer, gChamfer, 270, -90);
                    sPath.AddLine(X + gChamfer, Y + gChamfer / 2, X + gChamfer, Y + Height - gChamfer);
                    // Unlike layouts 1 and 2, part 0 here also draws the line along Y + Height -
                    // gChamfer before the small arc, so the outline traces the top edge of the
                    // bottom band.
                    sPath.AddLine(X + gChamfer, Y + Height - gChamfer, X + Width - 1.5f * gChamfer, Y + Height - gChamfer);
                    sPath.AddArc(X + Width - 1.75f * gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 270, 180);
                    sPath.AddLine(X + Width - 1.5f * gChamfer, Y + Height - gChamfer / 2, X + Width - 2 * gChamfer, Y + Height - gChamfer / 2);
                    break;
                case 1:
                    // Here the band is drawn lines first: across the top edge, round the left end,
                    // then back along Y + Height. The large arc goes in its own figure afterwards.
                    sPath.AddLine(X + Width - 1.5f * gChamfer, Y + Height - gChamfer, X + gChamfer / 2, Y + Height - gChamfer);
                    sPath.AddArc(X, Y + Height - gChamfer, gChamfer, gChamfer, 270, -180);
                    sPath.AddLine(X + gChamfer / 2, Y + Height, X + Width - 1.5f * gChamfer, Y + Height);
                    sPath.StartFigure();
                    sPath.AddArc(X + Width - 2 * gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 90, 180);
                    break;
                case 2:
                    sPath.AddArc(X + Width - 2 * gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 270, -90);
                    sPath.AddArc(X + Width - 1.75f * gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 90, -180);
                    // Closes the two right-side arcs into one region.
                    sPath.CloseFigure();
                    break;
                case 3:
                    sPath.AddArc(X + Width - 0.75f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 270, -180);
                    sPath.StartFigure();
                    sPath.AddLine(X + Width - gChamfer / 2, Y + gChamfer, X + Width - gChamfer, Y + gChamfer);
                    sPath.AddLine(X + Width - gChamfer, Y + gChamfer, X + Width - gChamfer, Y + gChamfer / 2);
                    sPath.AddLine(X + Width - gChamfer, Y + gChamfer / 2, X + Width- gChamfer / 2, Y + gChamfer / 2);
                    break;
                default:
                    // Part 4 here keeps both arcs and the line in one figure, unlike layouts 1 and
                    // 2 where StartFigure splits them.
                    sPath.AddArc(X + Width - 0.75f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 270, -180);
                    sPath.AddArc(X + Width - gChamfer, Y, gChamfer, gChamfer, 90, -270);
                    sPath.AddLine(X + Width - gChamfer, Y + gChamfer / 2, X + Width - gChamfer / 2, Y + gChamfer / 2);
                    sPath.StartFigure();
                    break;
            }
            break;
            // Layout 4 mirrors layout 3 top to bottom. The band lies between Y and Y + gChamfer,
            // and parts 3 and 4 sit at the bottom right.
            case 4:
            switch (styleIndex)
            {
                case 0:
                    sPath.AddArc(X + Width - 2* gChamfer, Y, gChamfer, gChamfer, 180, 180);
                    sPath.AddLine(X + Width - gChamfer, Y + gChamfer / 2, X + Width-gChamfer, Y + Height- gChamfer / 2);
                    sPath.AddArc(X + Width-gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 180, -90);
                    sPath.StartFigure();
                    sPath.AddLine(X + Width- gChamfer / 2, Y + Height, X + 1.5f* gChamfer, Y + Height);
                    // A 90-degree arc from the bottom point to the left point turns the outline
                    // from the bottom edge up the inner left side at X + gChamfer.
                    sPath.AddArc(X + gChamfer, Y + Height - gChamfer, gChamfer, gChamfer, 90, 90);
                    sPath.AddLine(X + gChamfer, Y + Height - gChamfer / 2, X + gChamfer, Y + gChamfer);
                    sPath.AddArc(X+  Width- 1.75f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 90, -180);
                    sPath.AddLine(X + Width - 1.5f * gChamfer, Y + gChamfer / 2, X + Width - 2* gChamfer, Y + gChamfer / 2);
                    break;
                case 1:
                    // Same construction as layout 3 part 1, but on the top band.
                    sPath.AddLine(X + Width - 1.5f * gChamfer, Y, X + gChamfer / 2, Y);
                    sPath.AddArc(X, Y, gChamfer, gChamfer, 270, -180);
                    sPath.AddLine(X + gChamfer / 2, Y + gChamfer, X + Width - 1.5f * gChamfer, Y + gChamfer);
                    sPath.StartFigure();
                    sPath.AddArc(X + Width - 2 * gChamfer, Y, gChamfer, gChamfer, 90, 180);
                    break;
                case 2:
                    sPath.AddArc(X + Width - 2* gChamfer, Y, gChamfer, gChamfer, 180, -90);
                    sPath.AddArc(X + Width - 1.75f * gChamfer, Y + gChamfer / 2, gChamfer / 2, gChamfer / 2, 90, -180);
                    // Closes the two arcs into one region.
                    sPath.CloseFigure();
                    break;
                case 3:
                    sPath.AddArc(X + Width-0.75f*gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 90, 180);
                    sPath.StartFigure();
                    sPath.AddLine(X + Width- gChamfer / 2, Y + Height - gChamfer, X + Width - gChamfer, Y + Height - gChamfer);
                    // Part 3 here has only two lines, so two sides of the small square are drawn
                    // instead of three.
                    sPath.AddLine(X + Width - gChamfer, Y + Height - gChamfer / 2, X + Width - gChamfer / 2, Y + Height - gChamfer / 2);
                    break;
                     default:
                    sPath.AddArc(X + Width - 0.75f * gChamfer, Y + Height - gChamfer, gChamfer / 2, gChamfer / 2, 90, 180);
                    // Sweeping 270 from 270 covers three quarters of the circle, leaving one
                    // quarter open where the line then connects.
                    sPath.AddArc(X + Width - gChamfer, Y+ Height- gChamfer, gChamfer, gChamfer, 270, 270);
                    sPath.StartFigure();
                    sPath.AddLine(X + Width - gChamfer, Y + Height-gChamfer / 2, X + Width - gChamfer/2, Y + Height- gChamfer / 2);
                    break;
            }
            break;
        }
        // The caller owns the returned path.
        return sPath;
    }

}
