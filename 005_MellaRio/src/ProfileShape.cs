/// <summary>
/// Builds an eleven-point outline of an arrow standing on a box that spans the full width, with the
/// tip centred at the opposite end. Four measurements (box height, head inset, head base and shaft
/// inset) start from fixed defaults. Entries in ShapeHost.ausc.agss replace them when their xzf()
/// codes form a recognised set, and the results become x and y offsets mirrored left to right.
/// ShapeHost.aurq picks whether the tip points up or down. Size comes from ShapeHost.ausv() and
/// position from hfa and hfb, so the bounds argument is not read.
/// </summary>
internal class ProfileShape : ShapeBase {
    internal ProfileShape(RenderContext context, float left, float top, ShapeStyle style)
        : base(context, left, top, style) {
    }

    /// <summary>
    /// Casts without a range check; the count switch below only asks for indices below agss.Count.
    /// </summary>
    private ShapeParameter Parameter(int index) {
        return (ShapeParameter)ShapeHost.ausc.agss[index];
    }

    private float ParameterValue(int index) {
        return System.Convert.ToSingle(Parameter(index).xze());
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float left = hfa;
        float top = hfb;
        float width = ShapeHost.ausv().Width;
        float height = ShapeHost.ausv().Height;

        // The defaults are ratios on a 21600 scale. For a 216 by 216 shape they give a box height
        // of 142.94, a head inset of 52.33, a head base of 181.06 and a shaft inset of 79.05.
        float boxHeight = height * 14294f / 21600f;
        float headInset = width * 5233f / 21600f;
        float headBase = height * 18106f / 21600f;
        float shaftInset = width * 7905f / 21600f;
        // Stays true when agss has zero entries or more than four, so those counts keep the
        // defaults.
        bool matched = true;

        switch (ShapeHost.ausc.agss.Count)
        {
        // With one to three entries, the codes are recognised only in ascending order from 327 to
        // 330; any other combination, including a repeated code, clears matched.
        case 1:
            if (Parameter(0).xzf() == 327)
            {
                // Box height and head base are measured from the far side as height minus the
                // scaled value, while the two insets are scaled directly; an entry of 5400 on a
                // height of 216 gives a box height of 162.
                boxHeight = height - height * (ParameterValue(0) / 21600f);
            }
            else if (Parameter(0).xzf() == 328)
            {
                headInset = width * ParameterValue(0) / 21600f;
            }
            else if (Parameter(0).xzf() == 329)
            {
                headBase = height - height * ParameterValue(0) / 21600f;
            }
            else if (Parameter(0).xzf() == 330)
            {
                shaftInset = width * ParameterValue(0) / 21600f;
            }
            else
            {
                matched = false;
            }
            break;
        case 2:
            if (Parameter(0).xzf() == 327 && Parameter(1).xzf() == 328)
            {
                boxHeight = height - height * (ParameterValue(0) / 21600f);
                headInset = width * ParameterValue(1) / 21600f;
            }
            else if (Parameter(0).xzf() == 327 && Parameter(1).xzf() == 329)
            {
                boxHeight = height - height * (ParameterValue(0) / 21600f);
                headBase = height - height * ParameterValue(1) / 21600f;
            }
            else if (Parameter(0).xzf() == 327 && Parameter(1).xzf() == 330)
            {
                boxHeight = height - height * (ParameterValue(0) / 21600f);
                shaftInset = width * ParameterValue(1) / 21600f;
            }
            else if (Parameter(0).xzf() == 328 && Parameter(1).xzf() == 329)
            {
                headInset = width * ParameterValue(0) / 21600f;
                headBase = height - height * ParameterValue(1) / 21600f;
            }
            else if (Parameter(0).xzf() == 328 && Parameter(1).xzf() == 330)
            {
                headInset = width * ParameterValue(0) / 21600f;
                shaftInset = width * ParameterValue(1) / 21600f;
            }
            else if (Parameter(0).xzf() == 329 && Parameter(1).xzf() == 330)
            {
                headBase = height - height * ParameterValue(0) / 21600f;
                shaftInset = width * ParameterValue(1) / 21600f;
            }
            else
            {
                matched = false;
            }
            break;
        case 3:
            if (Parameter(0).xzf() == 327 && Parameter(1).xzf() == 328 && Parameter(2).xzf() == 329)
            {
                boxHeight = height - height * (ParameterValue(0) / 21600f);
                headInset = width * ParameterValue(1) / 21600f;
                headBase = height - height * ParameterValue(2) / 21600f;
            }
            else if (Parameter(0).xzf() == 327 && Parameter(1).xzf() == 328 && Parameter(2).xzf() == 330)
            {
                boxHeight = height - height * (ParameterValue(0) / 21600f);
                headInset = width * ParameterValue(1) / 21600f;
                shaftInset = width * ParameterValue(2) / 21600f;
            }
            else if (Parameter(0).xzf() == 327 && Parameter(1).xzf() == 329 && Parameter(2).xzf() == 330)
            {
                boxHeight = height - height * (ParameterValue(0) / 21600f);
                headBase = height - height * ParameterValue(1) / 21600f;
                shaftInset = width * ParameterValue(2) / 21600f;
            }
            else if (Parameter(0).xzf() == 328 && Parameter(1).xzf() == 329 && Parameter(2).xzf() == 330)
            {
                headInset = width * ParameterValue(0) / 21600f;
                headBase = height - height * ParameterValue(1) / 21600f;
                shaftInset = width * ParameterValue(2) / 21600f;
            }
            else
            {
                matched = false;
            }
            break;
        // With four entries the codes are not checked, and values are taken by position in the
        // order box height, head inset, head base, shaft inset.
        case 4:
            boxHeight = height - height * (ParameterValue(0) / 21600f);
            headInset = width * ParameterValue(1) / 21600f;
            headBase = height - height * ParameterValue(2) / 21600f;
            shaftInset = width * ParameterValue(3) / 21600f;
            break;
        }

        // An unrecognised set zeroes every measurement rather than keeping the defaults.
        if (!matched)
        {
            boxHeight = 0f;
            headInset = 0f;
            headBase = 0f;
            shaftInset = 0f;
        }

        // The derived values reduce to the inputs: headX equals headInset, shaftX equals
        // shaftInset and headBaseDepth equals headBase, while headBaseY is headBase measured from
        // the bottom. With the defaults above, shaftX is 79.05 and headBaseY is 34.94.
        float shaftWidth = width - 2f * shaftInset;
        float headHalfWidth = width / 2f - headInset;
        float headBaseY = height - headBase;
        float headBaseDepth = height - headBaseY;
        float headX = width / 2f - headHalfWidth;
        float shaftX = width / 2f - shaftWidth / 2f;

        System.Drawing.PointF[] points = new System.Drawing.PointF[11];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // Values 1 and 4 put the tip at the top centre and the box along the bottom edge; 2 and 3
        // flip the same outline vertically, putting the box at the top and the tip at the bottom.
        switch (ShapeHost.aurq)
        {
        case 1:
        case 4:
            // Runs from the box's upper left corner in to the shaft, up the left side of the head
            // to the tip, down the right side, then round the box back to the bottom left; with
            // the defaults the box top sits at top + 73.06.
            points[0] = new System.Drawing.PointF(left, top + height - boxHeight);
            points[1] = new System.Drawing.PointF(left + shaftX, top + height - boxHeight);
            points[2] = new System.Drawing.PointF(left + shaftX, top + headBaseY);
            points[3] = new System.Drawing.PointF(left + headX, top + headBaseY);
            points[4] = new System.Drawing.PointF(left + width / 2f, top);
            points[5] = new System.Drawing.PointF(left + width - headX, top + headBaseY);
            points[6] = new System.Drawing.PointF(left + width - shaftX, top + headBaseY);
            points[7] = new System.Drawing.PointF(left + width - shaftX, top + height - boxHeight);
            points[8] = new System.Drawing.PointF(left + width, top + height - boxHeight);
            points[9] = new System.Drawing.PointF(left + width, top + height);
            points[10] = new System.Drawing.PointF(left, top + height);
            break;
        case 2:
        case 3:
            points[0] = new System.Drawing.PointF(left, top);
            points[1] = new System.Drawing.PointF(left, top + boxHeight);
            points[2] = new System.Drawing.PointF(left + shaftX, top + boxHeight);
            points[3] = new System.Drawing.PointF(left + shaftX, top + headBaseDepth);
            points[4] = new System.Drawing.PointF(left + headX, top + headBaseDepth);
            points[5] = new System.Drawing.PointF(left + width / 2f, top + height);
            points[6] = new System.Drawing.PointF(left + width - headX, top + headBaseDepth);
            points[7] = new System.Drawing.PointF(left + width - shaftX, top + headBaseDepth);
            points[8] = new System.Drawing.PointF(left + width - shaftX, top + boxHeight);
            points[9] = new System.Drawing.PointF(left + width, top + boxHeight);
            points[10] = new System.Drawing.PointF(left + width, top);
            break;
        }
        path.AddPolygon(points);
        return path;
    }
}
