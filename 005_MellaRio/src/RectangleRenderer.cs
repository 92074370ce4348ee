/*
 * Draws a rectangle's fill and outline, then lays out its caption text inside it. FillAndStroke
 * paints the shape. When Rotation() is non-zero and bool_1 is set, it uses the axis-aligned box
 * around the rotated frame. Draw then derives a separate text box from the frame, trims it for the
 * outline, font height, alignment padding and Geometry() offsets, and passes it to
 * GraphicsHelper.DrawTextBody.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleRenderer : ShapeBase
{
    //Methods
    internal RectangleRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    private void FillAndStroke(IGraphicsCanvas canvas, DrawingShape shape)
    {
        RectangleF rectangleF_transitBounds = class1065_0.Frame();

        bool bool_sflipped = false;
        // The four frame corners are rotated about the frame's centre, and the min and max points
        // give the enclosing box. Example: a 100 × 40 frame at (0, 0) turned a quarter turn yields
        // a 40 × 100 box at (30, -30) with the same centre.
        if (class1065_0.Rotation() != 0 && class1065_0.bool_1)
        {
            float float_centerX = rectangleF_transitBounds.X + rectangleF_transitBounds.Width / 2;
            float float_centerY = rectangleF_transitBounds.Y + rectangleF_transitBounds.Height / 2;
            PointF[] pointF_elements = new PointF[]
				{
					PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X, rectangleF_transitBounds.Y), new PointF(float_centerX, float_centerY)), PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X + rectangleF_transitBounds.Width, rectangleF_transitBounds.Y), new PointF(float_centerX, float_centerY)), PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X, rectangleF_transitBounds.Y + rectangleF_transitBounds.Height), new PointF(float_centerX, float_centerY)), PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X + rectangleF_transitBounds.Width, rectangleF_transitBounds.Y + rectangleF_transitBounds.Height), new PointF(float_centerX, float_centerY))
				};
            PointF pointf_p22 = PointGeometry.GetMinPoint(pointF_elements);
            PointF pointF_unioned = PointGeometry.GetMaxPoint(pointF_elements);
            rectangleF_transitBounds = new RectangleF(pointf_p22.X, pointf_p22.Y, pointF_unioned.X - pointf_p22.X, pointF_unioned.Y - pointf_p22.Y);
            bool_sflipped = true;
        }
        if (!shape.TextBody().method_1())
        {
            // The brush is built from the unrotated frame path, but the area filled is
            // rectangleF_transitBounds, which is the rotated box when bool_sflipped is set.
            GraphicsPath graphicsPath_fill = new GraphicsPath();
            graphicsPath_fill.AddRectangle(shape.Frame());
            Brush brush_fill = GraphicsHelper.CreatePathFillBrush(shape.TextBody(), graphicsPath_fill);
            // Only when TextBody().method_7() is true and the fill is solid does
            // method_5().method_1().method_2() go in as the third argument. Every other case
            // passes -1.
            if (shape.TextBody().method_7() && shape.TextBody().method_5().enum432_0 == Enum432.solid)
            {
                canvas.FillRectangleFSpan(brush_fill, rectangleF_transitBounds, shape.TextBody().method_5().method_1().method_2());
            }
            else
            {
                canvas.FillRectangleFSpan(brush_fill, rectangleF_transitBounds, -1);
            }
        }
        if (!shape.Outline().method_3())
        {
            // The two FilterKind settings are saved, set to Option0 while the pen is created, then
            // restored. The pen is built with Option0, and the shape keeps its own values
            // afterwards.
            FilterKind filterKind_startTmp = shape.Outline().method_19();
            FilterKind filterKind_endTmp = shape.Outline().method_25();

            shape.Outline().method_20(FilterKind.Option0);
            shape.Outline().method_26(FilterKind.Option0);

            Pen pen_outline = GraphicsHelper.CreateLinePen(shape.Outline());

            // When method_15() is at most 1, the position comes from LayoutBounds(); above 1 it
            // comes from Left() and Top(). Both branches use Width() and Height(), and the rotated
            // box replaces either choice.
            if (shape.Outline().method_15() <= 1)
            {
                if (bool_sflipped)
                {
                    canvas.DrawRectOutlineFloats(pen_outline, rectangleF_transitBounds.X, rectangleF_transitBounds.Y, rectangleF_transitBounds.Width, rectangleF_transitBounds.Height);
                }
                else
                {
                    canvas.DrawRectOutlineFloats(pen_outline, shape.LayoutBounds().X, shape.LayoutBounds().Y, shape.Width(), shape.Height());
                }
            }
            else
            {
                if (bool_sflipped)
                {
                    canvas.DrawRectOutlineFloats(pen_outline, rectangleF_transitBounds.X, rectangleF_transitBounds.Y, rectangleF_transitBounds.Width, rectangleF_transitBounds.Height);
                }
                else
                {
                    canvas.DrawRectOutlineFloats(pen_outline, shape.Left(), shape.Top(), shape.Width(), shape.Height());
                }
            }

            shape.Outline().method_20(filterKind_startTmp);
            shape.Outline().method_26(filterKind_endTmp);
        }
    }
    internal override void Draw()
    {
        // The shape is painted first, so the caption is drawn over it.
        FillAndStroke(interface83_0, class1065_0);
        RectangleF rectangleF_transitBounds = class1065_0.Frame();
        if (!class1065_0.Outline().method_3())
        {
            // With an outline, the text box shrinks by half of method_15() on every side. For a
            // value of 4 that is 2 per side, which takes 4 off both width and height.
            rectangleF_transitBounds.Inflate(-class1065_0.Outline().method_15() / 2.0f, -class1065_0.Outline().method_15() / 2.0f);
        }
        // A box shorter than the font grows to the font height around its centre. For example,
        // height 10 with font height 16 moves Y up by 3 and sets the height to 16.
        if (rectangleF_transitBounds.Height < class1065_0.Font().Height)
        {
            float float_inflateH = (class1065_0.Font().Height - rectangleF_transitBounds.Height) / 2.0f;
            rectangleF_transitBounds = new RectangleF(rectangleF_transitBounds.X, rectangleF_transitBounds.Y - float_inflateH, rectangleF_transitBounds.Width, class1065_0.Font().Height);
        }
        float float_horiSpace = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
        // const_7 and const_9 shift the box right by the font's em height without changing its
        // width. const_0 and const_8 take that amount off the width instead.
        if (class1065_0.FillMode() == TextAlignment2.const_7 || class1065_0.FillMode() == TextAlignment2.const_9)
        {
            rectangleF_transitBounds.X += float_horiSpace;
        }
        else if ((class1065_0.FillMode() == TextAlignment2.const_0) || (class1065_0.FillMode() == TextAlignment2.const_8))
        {
            rectangleF_transitBounds.Width -= float_horiSpace;
        }

        // The Geometry() offsets move the box. For an unrotated shape whose FillMode or LineMode
        // is const_1, the same offset also comes off the width or height, so the far edge stays
        // where it was.
        rectangleF_transitBounds.X += class1065_0.Geometry().method_0();
        rectangleF_transitBounds.Y += class1065_0.Geometry().method_2();

        if (class1065_0.Rotation() == 0 && class1065_0.FillMode() == TextAlignment2.const_1)
        {
            rectangleF_transitBounds.Width -= class1065_0.Geometry().method_0();
        }
        if (class1065_0.Rotation() == 0 && class1065_0.LineMode() == TextAlignment2.const_1)
        {
            rectangleF_transitBounds.Height -= class1065_0.Geometry().method_2();
        }

        // The same rotated bounding-box step as in FillAndStroke, applied here to the adjusted
        // text box.
        if (class1065_0.Rotation() != 0 && class1065_0.bool_1)
        {
            float float_centerX = rectangleF_transitBounds.X + rectangleF_transitBounds.Width / 2;
            float float_centerY = rectangleF_transitBounds.Y + rectangleF_transitBounds.Height / 2;
            PointF[] pointF_p22 = new PointF[] { PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X, rectangleF_transitBounds.Y), new PointF(float_centerX, float_centerY)), PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X + rectangleF_transitBounds.Width, rectangleF_transitBounds.Y), new PointF(float_centerX, float_centerY)), PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X, rectangleF_transitBounds.Y + rectangleF_transitBounds.Height), new PointF(float_centerX, float_centerY)), PointGeometry.RotatePoint(class1065_0.Rotation(), new PointF(rectangleF_transitBounds.X + rectangleF_transitBounds.Width, rectangleF_transitBounds.Y + rectangleF_transitBounds.Height), new PointF(float_centerX, float_centerY)) };

            PointF pointF_p44 = PointGeometry.GetMinPoint(pointF_p22);
            PointF pointF_p22Union = PointGeometry.GetMaxPoint(pointF_p22);
            rectangleF_transitBounds = new RectangleF(pointF_p44.X, pointF_p44.Y, pointF_p22Union.X - pointF_p44.X, pointF_p22Union.Y - pointF_p44.Y);
        }
        GraphicsHelper.DrawTextBody(interface83_0, class1065_0, rectangleF_transitBounds, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), (class1065_0.Color()), class1065_0.FillMode(), class1065_0.LineMode());
    }
}
