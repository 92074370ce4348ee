/// <summary>
/// Builds five GDI+ paths for one shape from a single box and a curl size, then paints them. The
/// draw method reads the box from ShapeContext and asks CreatePartPath for part numbers 0 to 4,
/// stored as frame, curl, curl shade, roll and roll shade. It makes a brush for each path and one
/// pen for all of them, hands the brushes and then the pen to Canvas2, and calls the base method
/// last. CreatePartPath scales the curl from the first adjust value, or a default, by the smaller
/// box side, and ShapeContext.InitialState picks one of four mirrored layouts.
/// </summary>
internal class RoundedFrameShape2 : ShapeBase2 {
    internal RoundedFrameShape2(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style) {
    }
    internal override void __n5feceb66ffc86f38d952786c() {
        float left, top, width, height;
        System.Drawing.Pen pen;
        System.Drawing.Drawing2D.GraphicsPath framePath;
        System.Drawing.Brush frameBrush;
        System.Drawing.Drawing2D.GraphicsPath curlPath;
        System.Drawing.Brush curlBrush;
        System.Drawing.Drawing2D.GraphicsPath curlShadePath;
        System.Drawing.Brush curlShadeBrush;
        System.Drawing.Drawing2D.GraphicsPath rollPath;
        System.Drawing.Brush rollBrush;
        System.Drawing.Drawing2D.GraphicsPath rollShadePath;
        System.Drawing.Brush rollShadeBrush;
        // These four values are the box every part is built in. CreatePartPath reads aurv and aurx
        // again to size the curl, so the curl and the box agree only while those calls return the
        // same values.
        left = ShapeContext.aury();
        top = ShapeContext.ausa();
        width = ShapeContext.aurv();
        height = ShapeContext.aurx();
        // The single pen from ausg() serves all five outlines, while each brush is built from
        // ausf() together with its own path, so every path is created before its brush.
        pen = BrushFactory2.hev(ShapeContext.ausg());
        framePath = CreatePartPath(left, top, width, height, 0);
        frameBrush = BrushFactory2.hev(ShapeContext.ausf(), framePath);
        curlPath = CreatePartPath(left, top, width, height, 1);
        curlBrush = BrushFactory2.hev(ShapeContext.ausf(), curlPath);
        curlShadePath = CreatePartPath(left, top, width, height, 2);
        // The two shade brushes differ from the others only by the extra arguments 0.8f and 0f
        // passed to hev.
        curlShadeBrush = BrushFactory2.hev(ShapeContext.ausf(), curlShadePath, 0.8f, 0f);
        rollPath = CreatePartPath(left, top, width, height, 3);
        rollBrush = BrushFactory2.hev(ShapeContext.ausf(), rollPath);
        rollShadePath = CreatePartPath(left, top, width, height, 4);
        rollShadeBrush = BrushFactory2.hev(ShapeContext.ausf(), rollShadePath, 0.8f, 0f);
        // The brush pass is skipped when ausf().xyj() is true. In this pass both shade paths come
        // after the curl and roll paths; the pen pass below uses a different order.
        if (!ShapeContext.ausf().xyj()) {
            Canvas2.__n5feceb66ffc86f38d952786c(frameBrush, framePath);
            Canvas2.__n5feceb66ffc86f38d952786c(curlBrush, curlPath);
            Canvas2.__n5feceb66ffc86f38d952786c(rollBrush, rollPath);
            Canvas2.__n5feceb66ffc86f38d952786c(curlShadeBrush, curlShadePath);
            Canvas2.__n5feceb66ffc86f38d952786c(rollShadeBrush, rollShadePath);
        }
        // The pen pass uses the same five paths and is skipped when ausg().aydn() is true. It runs
        // after the brush pass, so every path's pen call follows its brush call.
        if (!ShapeContext.ausg().aydn()) {
            Canvas2.__n5feceb66ffc86f38d952786c(pen, framePath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, curlPath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, curlShadePath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, rollPath);
            Canvas2.__n5feceb66ffc86f38d952786c(pen, rollShadePath);
        }
        // This call is reached whether or not either pass ran.
        base.__n6b86b273ff34fce19d6b804e();
    }
    /// <summary>
    /// Each call builds a new GraphicsPath for one part in the current layout. Part 0 is the outer
    /// frame, 1 to 3 have their own branches, and any other part number falls into the last branch
    /// of each layout. An InitialState outside 1 to 4 matches no case, so the path comes back
    /// empty.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath CreatePartPath(float x, float y, float width, float height, int part) {
        float curl = default;
        int orientation = default;
        System.Drawing.Drawing2D.GraphicsPath path;
        float size;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        size = 0f;
        // The curl is the first adjust value as a fraction of 21600, times the smaller of aurv()
        // and aurx(). For example, 5400 with a 200 by 100 box gives 5400 * 100 / 21600 = 25. If
        // agsc[0] is not an AdjustValue, the cast throws.
        if (ShapeContext.aurl.agsc.Count > 0) {
            size = System.Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[0]).xyp()) * (ShapeContext.aurv() > ShapeContext.aurx() ? ShapeContext.aurx() : ShapeContext.aurv()) / 21600f;
        } else {
            // Without adjust values the fraction defaults to 2588 / 21600, so the same 200 by 100
            // box gives a curl of about 11.98.
            size = 2588f * (ShapeContext.aurv() > ShapeContext.aurx() ? ShapeContext.aurx() : ShapeContext.aurv()) / 21600f;
        }
        curl = size;
        // Case 2 is case 1 mirrored top to bottom, case 3 is case 1 mirrored left to right, and
        // case 4 mirrors it both ways. A change to one case's geometry has to be repeated in the
        // other three.
        orientation = ShapeContext.InitialState;
        switch (orientation) {
        // AddArc angles are in degrees, with 0 pointing right, 90 pointing down and positive
        // sweeps running clockwise on screen. Each arc or line added to an open figure is joined
        // to the previous end point by a straight segment.
        case 1:
            // The frame body lies between the horizontal lines at y + curl and y + height - curl
            // and runs from x + curl to the right edge, with arcs at the corners. With curl 25 in
            // a 0,0,200,100 box it spans y 25 to 75 and x 25 to 200. The figure is left open.
            if (part == 0) {
                path.AddArc(x + width - curl, y, curl, curl, 0, 90);
                path.AddLine(x + width - curl / 2, y + curl, x + curl / 2, y + curl);
                path.AddArc(x, y + curl, curl, curl, 270, -180);
                // This drops to the bottom of the left circle, climbs back to its centre height,
                // then goes over a half circle of diameter curl / 2 that ends at x + curl.
                path.AddLine(x + curl / 2, y + 2 * curl, x + curl / 2, y + 1.5f * curl);
                path.AddArc(x + 0.5f * curl, y + 1.25f * curl, curl / 2, curl / 2, 180, 180);
                // The body's left edge, from y + 1.5 * curl down to y + height - curl, is not a
                // line call of its own; it comes from the automatic join to this line.
                path.AddLine(x + curl, y + height - curl, x + width - curl / 2, y + height - curl);
                path.AddArc(x + width - curl, y + height - 2 * curl, curl, curl, 90, -90);
                path.AddLine(x + width, y + height - 1.5f * curl, x + width, y + curl / 2);
            } else {
                if (part == 1) {
                    path.AddArc(x + width - curl, y + 0.25f * curl, curl / 2, curl / 2, 180, -180);
                    // StartFigure keeps the three-sided square apart from the arc, so when filled
                    // each figure is closed on its own rather than as one shape.
                    path.StartFigure();
                    path.AddLine(x + width - curl / 2, y + curl / 2, x + width - curl / 2, y + curl);
                    path.AddLine(x + width - curl / 2, y + curl, x + width - curl, y + curl);
                    path.AddLine(x + width - curl, y + curl, x + width - curl, y + curl / 2);
                } else {
                    if (part == 2) {
                        path.AddArc(x + width - curl, y + 0.25f * curl, curl / 2, curl / 2, 0, 180);
                        // Starting at 180 and sweeping 270 degrees, the arc runs around the corner
                        // circle from its left point to its bottom point. The StartFigure that
                        // follows makes the vertical line a separate open figure.
                        path.AddArc(x + width - curl, y, curl, curl, 180, 270);
                        path.StartFigure();
                        path.AddLine(x + width - curl / 2, y + curl, x + width - curl / 2, y + curl / 2);
                    } else {
                        if (part == 3) {
                            // Part 3 is a strip one curl wide down the left side, from y + 1.5 *
                            // curl to a rounded bottom. It adds the upper half of the circle at y
                            // + curl as a second figure.
                            path.AddLine(x + curl, y + 1.5f * curl, x + curl, y + height - curl / 2);
                            path.AddArc(x, y + height - curl, curl, curl, 0, 180);
                            path.AddLine(x, y + height - curl / 2, x, y + 1.5f * curl);
                            path.StartFigure();
                            path.AddArc(x, y + curl, curl, curl, 180, -180);
                        } else {
                            // Part 4 and any part number above 3 land here: the top of the small
                            // circle is joined to a quarter of the left circle. CloseFigure ends
                            // it so that a pen outline also draws the closing edge.
                            path.AddArc(x + 0.5f * curl, y + 1.25f * curl, curl / 2, curl / 2, 180, 180);
                            path.AddArc(x, y + curl, curl, curl, 0, 90);
                            path.CloseFigure();
                        }
                    }
                }
            }
            break;
        // This repeats case 1 with every y measured up from y + height, flipping start angles or
        // sweep signs so each arc stays the mirror image.
        case 2:
            if (part == 0) {
                path.AddArc(x + width - curl, y + height - curl, curl, curl, 0, -90);
                path.AddLine(x + width - curl / 2, y + height - curl, x + curl / 2, y + height - curl);
                path.AddArc(x, y + height - 2 * curl, curl, curl, 90, 180);
                path.AddLine(x + curl / 2, y + height - 2 * curl, x + curl / 2, y + height - 1.5f * curl);
                path.AddArc(x + 0.5f * curl, y + height - 1.75f * curl, curl / 2, curl / 2, 180, -180);
                path.AddLine(x + curl, y + curl, x + width - curl / 2, y + curl);
                path.AddArc(x + width - curl, y + curl, curl, curl, 270, 90);
                path.AddLine(x + width, y + 1.5f * curl, x + width, y + height - curl / 2);
            } else {
                if (part == 1) {
                    path.AddArc(x + width - curl, y + height - 0.75f * curl, curl / 2, curl / 2, 180, 180);
                    path.StartFigure();
                    path.AddLine(x + width - curl / 2, y + height - curl / 2, x + width - curl / 2, y + height - curl);
                    path.AddLine(x + width - curl / 2, y + height - curl, x + width - curl, y + height - curl);
                    path.AddLine(x + width - curl, y + height - curl, x + width - curl, y + height - curl / 2);
                } else {
                    if (part == 2) {
                        path.AddArc(x + width - curl, y + height - 0.75f * curl, curl / 2, curl / 2, 0, -180);
                        path.AddArc(x + width - curl, y + height - curl, curl, curl, 180, -270);
                        path.AddLine(x + width - curl / 2, y + height - curl, x + width - curl / 2, y + height - curl / 2);
                    } else {
                        if (part == 3) {
                            path.AddLine(x, y + height - 1.5f * curl, x, y + curl / 2);
                            path.AddArc(x, y, curl, curl, 180, 180);
                            path.AddLine(x + curl, y + curl / 2, x + curl, y + height - 1.5f * curl);
                            path.StartFigure();
                            path.AddArc(x, y + height - 2 * curl, curl, curl, 0, -180);
                        } else {
                            path.AddArc(x + 0.5f * curl, y + height - 1.75f * curl, curl / 2, curl / 2, 180, -180);
                            path.AddArc(x, y + height - 2 * curl, curl, curl, 0, -90);
                            path.CloseFigure();
                        }
                    }
                }
            }
            break;
        // This is case 1 reflected left to right: x + width - offset replaces x + offset, so the
        // circles and the strip sit on the right side.
        case 3:
            if (part == 0) {
                path.AddArc(x, y, curl, curl, 180, -90);
                path.AddLine(x + curl / 2, y + curl, x + width - curl / 2, y + curl);
                path.AddArc(x + width - curl, y + curl, curl, curl, 270, 180);
                path.AddLine(x + width - curl / 2, y + 2 * curl, x + width - curl / 2, y + 1.5f * curl);
                path.AddArc(x + width - curl, y + 1.25f * curl, curl / 2, curl / 2, 0, -180);
                path.AddLine(x + width - curl, y + height - curl, x + curl / 2, y + height - curl);
                path.AddArc(x, y + height - 2 * curl, curl, curl, 90, 90);
                path.AddLine(x, y + height - 1.5f * curl, x, y + curl / 2);
            } else {
                if (part == 1) {
                    path.AddArc(x + 0.5f * curl, y + 0.25f * curl, curl / 2, curl / 2, 180, -180);
                    path.StartFigure();
                    path.AddLine(x + curl, y + curl / 2, x + curl, y + curl);
                    path.AddLine(x + curl, y + curl, x + curl / 2, y + curl);
                    path.AddLine(x + curl / 2, y + curl, x + curl / 2, y + curl / 2);
                } else {
                    if (part == 2) {
                        path.AddArc(x + curl / 2, y + 0.25f * curl, curl / 2, curl / 2, 180, -180);
                        path.AddArc(x, y, curl, curl, 0, -270);
                    } else {
                        if (part == 3) {
                            path.AddLine(x + width, y + 1.5f * curl, x + width, y + height - curl / 2);
                            path.AddArc(x + width - curl, y + height - curl, curl, curl, 0, 180);
                            path.AddLine(x + width - curl, y + height - curl / 2, x + width - curl, y + 1.5f * curl);
                            path.StartFigure();
                            path.AddArc(x + width - curl, y + curl, curl, curl, 180, -180);
                        } else {
                            path.AddArc(x + width - curl, y + 1.25f * curl, curl / 2, curl / 2, 0, -180);
                            path.AddArc(x + width - curl, y + curl, curl, curl, 180, -90);
                            path.CloseFigure();
                        }
                    }
                }
            }
            break;
        // This is case 1 reflected both ways, so each point lies at x + width - dx and y + height
        // - dy from its case 1 counterpart.
        case 4:
            if (part == 0) {
                path.AddArc(x, y + height - curl, curl, curl, 180, 90);
                path.AddLine(x + curl / 2, y + height - curl, x + width - curl / 2, y + height - curl);
                path.AddArc(x + width - curl, y + height - 2 * curl, curl, curl, 90, -180);
                path.AddLine(x + width - curl / 2, y + height - 2 * curl, x + width - curl / 2, y + height - 1.5f * curl);
                path.AddArc(x + width - curl, y + height - 1.75f * curl, curl / 2, curl / 2, 0, 180);
                path.AddLine(x + width - curl, y + curl, x + curl / 2, y + curl);
                path.AddArc(x, y + curl, curl, curl, 270, -90);
                path.AddLine(x, y + 1.5f * curl, x, y + height - curl / 2);
            } else {
                if (part == 1) {
                    path.AddArc(x + 0.5f * curl, y + height - 0.75f * curl, curl / 2, curl / 2, 180, 180);
                    path.StartFigure();
                    path.AddLine(x + curl, y + height - curl / 2, x + curl, y + height - curl);
                    path.AddLine(x + curl, y + height - curl, x + curl / 2, y + height - curl);
                    path.AddLine(x + curl / 2, y + height - curl, x + curl / 2, y + height - curl / 2);
                } else {
                    if (part == 2) {
                        path.AddArc(x + curl / 2, y + height - 0.75f * curl, curl / 2, curl / 2, 180, 180);
                        path.AddArc(x, y + height - curl, curl, curl, 0, 270);
                    } else {
                        if (part == 3) {
                            path.AddLine(x + width, y + height - 1.5f * curl, x + width, y + curl / 2);
                            path.AddArc(x + width - curl, y, curl, curl, 0, -180);
                            path.AddLine(x + width - curl, y + curl / 2, x + width - curl, y + height - 1.5f * curl);
                            path.StartFigure();
                            path.AddArc(x + width - curl, y + height - 2 * curl, curl, curl, 180, 180);
                        } else {
                            path.AddArc(x + width - curl, y + height - 1.75f * curl, curl / 2, curl / 2, 0, 180);
                            path.AddArc(x + width - curl, y + height - 2 * curl, curl, curl, 180, 90);
                            path.CloseFigure();
                        }
                    }
                }
            }
            break;
        }
        return path;
    }
}
