/*
 * Builds an eleven-vertex pointer: a full-width tab band at one end, a narrower stem, and a
 * triangular head whose apex sits at the centre of the opposite end. Size comes from
 * Parent.Bounds() and position from float_4 and float_5; the rectangle argument is not read. Four
 * adjust values set the tab height, head inset, head base and stem inset. Each is a built-in
 * constant or a ShapeParameter from Parent.Controller.arrayList_0, picked by count and method_2
 * code. Parent.zoom then decides whether the head points down (2, 3) or up (1, 4).
 */
using System;
using System.Drawing.Drawing2D;

internal class TabPointerShape : ShapeBase2
{
    internal TabPointerShape(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
        : base(canvas, x, y, parent)
    {
    }

    internal override GraphicsPath GetPath(System.Drawing.RectangleF rectangle)
    {
        // The origin comes from float_4 and float_5, and the size from Parent.Bounds(), which is
        // called once per dimension.
        float left = float_4;
        float top = float_5;
        float width = Parent.Bounds().Width;
        float height = Parent.Bounds().Height;
        float stemWidth = 0;
        float headOffset = 0;
        float headLength = 0;
        float headInset = 0;
        float stemInset = 0;
        float tabHeight = 0;
        float headBase = 0;
        float adjust1 = 0;
        float adjust2 = 0;
        float adjust3 = 0;
        float adjust4 = 0;
        // Codes map 327 to adjust1, 328 to adjust2, 329 to adjust3 and 330 to adjust4. Parameters
        // for adjust1 and adjust3 are measured from the bottom: height minus height times the
        // value over float_2, so a larger value gives a smaller adjust.
        switch (Parent.Controller.arrayList_0.Count)
        {
            // No parameters, or more than four: all four adjust values use built-in constants
            // scaled by the matching side and divided by float_2.
            default:
                adjust1 = (height * 14294 / float_2);
                adjust2 = (width * 5233 / float_2);
                adjust3 = (height * 18106 / float_2);
                adjust4 = (width * 7905 / float_2);
                break;
            case 1:
                // One parameter replaces only the adjust value its code names, and the other three
                // keep their constants.
                if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327)
                {
                    // Example: height 200 and a parameter share of 0.8 give adjust1 = 200 - 160 =
                    // 40.
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * 5233 / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 329)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * 5233 / float_2);
                    // Multiplication and division bind before the subtraction, so this is the same
                    // height - height * value / float_2 form as adjust1.
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 330)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * 5233 / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                }
                break;
            // Two parameters must appear in ascending code order, and each pair fills the two
            // adjust values its codes name while the other two keep their constants.
            case 2:
                if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328)
                {
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
                {
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * 5233 / float_2);
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
                {
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * 5233 / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 329
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 330)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * 5233 / float_2);
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                }
                break;
            // Three parameters follow the same ascending-code rule, leaving one adjust value at
            // its constant; for example, 327-329-330 leaves adjust2.
            case 3:
                if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328
                    && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 329)
                {
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2);
                    adjust4 = (width * 7905 / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328
                    && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
                {
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust3 = (height * 18106 / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329
                    && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
                {
                    adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                    adjust2 = (width * 5233 / float_2);
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2);
                }
                else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328
                    && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329
                    && ((ShapeParameter)Parent.Controller.arrayList_0[2]).method_2() == 330)
                {
                    adjust1 = (height * 14294 / float_2);
                    adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
                    adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                    adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2);
                }
                break;
            // Four parameters are assigned by position to adjust1 through adjust4, without
            // checking their codes.
            case 4:
                adjust1 = (height - height * (System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2));
                adjust2 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2);
                adjust3 = (height - height * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2);
                adjust4 = (width * System.Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[3]).method_0()) / float_2);
                break;
        }
        // The stem is the width less adjust4 on each side, so stemInset below reduces back to
        // adjust4, the stem's distance from each side.
        stemWidth = (width - (2 * adjust4));
        // headOffset is measured out from the centre, so headInset reduces back to adjust2, the
        // head's distance from each side.
        headOffset = ((width / 2) - adjust2);
        // headBase = height - (height - adjust3) equals adjust3, the head base's y from the top in
        // the downward layout. headLength is its y in the upward layout.
        headLength = (height - adjust3);
        // tabHeight is adjust1 unchanged; it is the band's depth at the top or at the bottom,
        // depending on zoom.
        tabHeight = adjust1;
        headBase = (height - headLength);
        headInset = (width / 2) - headOffset;
        stemInset = (width / 2) - (stemWidth / 2);
        // Example: width 100, height 200, adjust1 40, adjust2 10, adjust3 120 and adjust4 30 give
        // stemWidth 40, stemInset 30, headInset 10, headLength 80 and headBase 120.
        System.Drawing.PointF[] point = new System.Drawing.PointF[11];
        GraphicsPath graphicsPath = new GraphicsPath();
        // zoom 2 and 3 draw the tab at the top with the head pointing down; 1 and 4 draw the
        // mirror image with the tab at the bottom.
        switch (Parent.zoom)
        {
            case 2:
            case 3:
                // Tab band along the top edge, then down the stem's left edge to the head base. In
                // the example, vertices 0 to 4 are (0,0), (0,40), (30,40), (30,120) and (10,120)
                // from the origin.
                point[0] = new System.Drawing.PointF(left, top);
                point[1] = new System.Drawing.PointF(left, top + tabHeight);
                point[2] = new System.Drawing.PointF(left + stemInset, top + tabHeight);
                point[3] = new System.Drawing.PointF(left + stemInset, top + headBase);
                point[4] = new System.Drawing.PointF(left + headInset, top + headBase);
                // Apex at the bottom centre, (50,200) in the example; vertices 6 to 10 mirror 0 to
                // 4 on the right side.
                point[5] = new System.Drawing.PointF(left + width / 2, top + height);
                point[6] = new System.Drawing.PointF(left + width - headInset, top + headBase);
                point[7] = new System.Drawing.PointF(left + width - stemInset, top + headBase);
                point[8] = new System.Drawing.PointF(left + width - stemInset, top + tabHeight);
                // Right end of the tab band, which then runs back along the top edge to vertex 10.
                point[9] = new System.Drawing.PointF(left + width, top + tabHeight);
                point[10] = new System.Drawing.PointF(left + width, top);
                break;
            case 1:
            case 4:
                // The tab band occupies the bottom tabHeight, so its upper edge is at height -
                // tabHeight (160 in the example), and the head base sits at headLength (80).
                point[0] = new System.Drawing.PointF(left, top + height - tabHeight);
                point[1] = new System.Drawing.PointF(left + stemInset, top + height - tabHeight);
                point[2] = new System.Drawing.PointF(left + stemInset, top + headLength);
                point[3] = new System.Drawing.PointF(left + headInset, top + headLength);
                // Apex at the top centre; vertices 9 and 10 finish the tab along the bottom edge.
                point[4] = new System.Drawing.PointF(left + width / 2, top);
                point[5] = new System.Drawing.PointF(left + width - headInset, top + headLength);
                point[6] = new System.Drawing.PointF(left + width - stemInset, top + headLength);
                point[7] = new System.Drawing.PointF(left + width - stemInset, top + height - tabHeight);
                point[8] = new System.Drawing.PointF(left + width, top + height - tabHeight);
                point[9] = new System.Drawing.PointF(left + width, top + height);
                point[10] = new System.Drawing.PointF(left, top + height);
                break;
        }
        // AddPolygon joins vertex 10 back to vertex 0, closing the outline in a new path for the
        // caller.
        graphicsPath.AddPolygon(point);
        return graphicsPath;
    }
}
