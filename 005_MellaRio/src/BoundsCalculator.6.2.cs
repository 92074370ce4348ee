internal partial struct BoundsCalculator
{
    /// <summary>
    /// Returns a rectangle at aqej(), aqek() of size aqef() by aqeh(), grown to reach three control
    /// points that may lie outside it, then inflated by half of aqeo().ajtg(). The points come from
    /// aqdr.mdc when it has at least six entries, otherwise from fixed fractions of the size.
    /// </summary>
    internal static System.Drawing.RectangleF GetInsetBounds(CellDescriptor descriptor)
    {
        float pointX1;
        float pointY1;
        float pointX2;
        float pointY2;
        float pointX3;
        float pointY3;
        // Count > 5 guards index 5, the highest one read here. A null aqdr or a shorter list falls
        // back to the defaults in full, so list values and default values are never mixed.
        if (descriptor.aqdr != null && descriptor.aqdr.mdc.Count > 5)
        {
            // Each list value is divided by 100000 to give a fraction of the size. So 50000 at an
            // odd index puts an X halfway across aqef(), and even indices are scaled by aqeh()
            // instead. The (X, Y) pairs are read from indices (5,4), (1,0) and (3,2).
            pointX1 = System.Convert.ToSingle(descriptor.aqdr.mdc[5]) / 100000.0f * descriptor.aqef();
            pointY1 = System.Convert.ToSingle(descriptor.aqdr.mdc[4]) / 100000.0f * descriptor.aqeh();
            pointX2 = System.Convert.ToSingle(descriptor.aqdr.mdc[1]) / 100000.0f * descriptor.aqef();
            pointY2 = System.Convert.ToSingle(descriptor.aqdr.mdc[0]) / 100000.0f * descriptor.aqeh();
            pointX3 = System.Convert.ToSingle(descriptor.aqdr.mdc[3]) / 100000.0f * descriptor.aqef();
            pointY3 = System.Convert.ToSingle(descriptor.aqdr.mdc[2]) / 100000.0f * descriptor.aqeh();
        }
        else
        {
            // With aqef() = 60 and aqeh() = 80, these defaults put the points at about (-28, 90),
            // (-5, 15) and (-10, 15).
            pointX1 = -0.46667f * descriptor.aqef();
            pointY1 = 1.125f * descriptor.aqeh();
            pointX2 = -0.08333f * descriptor.aqef();
            pointY2 = 0.1875f * descriptor.aqeh();
            pointX3 = -0.16667f * descriptor.aqef();
            pointY3 = 0.1875f * descriptor.aqeh();
        }

        float extraWidth = 0;
        // Two chained comparisons give the least and greatest of the three X values. If aqef() is
        // 0, every X is 0 and no width is added.
        float lowerX = pointX1 > pointX2 ? pointX2 : pointX1;
        float minX = pointX3 > lowerX ? lowerX : pointX3;
        float upperX = pointX1 < pointX2 ? pointX2 : pointX1;
        float maxX = pointX3 < upperX ? upperX : pointX3;
        // A point left of 0 adds its distance to the width, and a point past aqef() adds its
        // overshoot. Both amounts go into the width only, so X stays at aqej(). In the default
        // example minX is about -28 and maxX about -5, so extraWidth is about 28 and nothing is
        // added on the right.
        if (minX < 0)
        {
            extraWidth += -minX;
        }
        if (maxX > descriptor.aqef())
        {
            extraWidth += maxX - descriptor.aqef();
        }

        float extraHeight = 0;
        float lowerY = pointY1 > pointY2 ? pointY2 : pointY1;
        float minY = pointY3 > lowerY ? lowerY : pointY3;
        float upperY = pointY1 < pointY2 ? pointY2 : pointY1;
        float maxY = pointY3 < upperY ? upperY : pointY3;
        // In the default example minY is 15, which is not negative, and maxY is 90, which passes
        // 80. So extraHeight is 10, giving an 88 by 90 rectangle before inflation.
        if (minY < 0)
        {
            extraHeight += -minY;
        }
        if (maxY > descriptor.aqeh())
        {
            extraHeight += maxY - descriptor.aqeh();
        }

        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqef() + extraWidth, descriptor.aqeh() + extraHeight);
        // Inflate moves every edge outward by the given amount. The full ajtg() value is added to
        // width and height, and the origin shifts up and left by half of it. With ajtg() = 2, the
        // 88 by 90 rectangle becomes 90 by 92 at (aqej() - 1, aqek() - 1).
        bounds.Inflate(descriptor.aqeo().ajtg() / 2.0f, descriptor.aqeo().ajtg() / 2.0f);
        return bounds;
    }

    /// <summary>
    /// Uses the same scaling and overhang rules as GetInsetBounds but with four control points,
    /// read as pairs (1,0), (3,2), (5,4) and (7,6).
    /// </summary>
    internal static System.Drawing.RectangleF GetPaddedBounds(CellDescriptor descriptor)
    {
        float pointX1;
        float pointY1;
        float pointX2;
        float pointY2;
        float pointX3;
        float pointY3;
        float pointX4;
        float pointY4;
        if (descriptor.aqdr != null && descriptor.aqdr.mdc.Count > 7)
        {
            // This method reads eight adjustment values, indices 0 to 7, so a shorter mdc takes
            // the defaults. The other methods read at most six.
            pointX1 = System.Convert.ToSingle(descriptor.aqdr.mdc[1]) / 100000.0f * descriptor.aqef();
            pointY1 = System.Convert.ToSingle(descriptor.aqdr.mdc[0]) / 100000.0f * descriptor.aqeh();
            pointX2 = System.Convert.ToSingle(descriptor.aqdr.mdc[3]) / 100000.0f * descriptor.aqef();
            pointY2 = System.Convert.ToSingle(descriptor.aqdr.mdc[2]) / 100000.0f * descriptor.aqeh();
            pointX3 = System.Convert.ToSingle(descriptor.aqdr.mdc[5]) / 100000.0f * descriptor.aqef();
            pointY3 = System.Convert.ToSingle(descriptor.aqdr.mdc[4]) / 100000.0f * descriptor.aqeh();
            pointX4 = System.Convert.ToSingle(descriptor.aqdr.mdc[7]) / 100000.0f * descriptor.aqef();
            pointY4 = System.Convert.ToSingle(descriptor.aqdr.mdc[6]) / 100000.0f * descriptor.aqeh();
        }
        else
        {
            // These defaults keep X between about -0.16667 and -0.08333 of aqef(), so extraWidth
            // is about 0.16667 of the width. Y tops out at 1.12963 of aqeh(), adding about 0.12963
            // of the height, while the lowest Y, 0.1875, adds nothing above.
            pointX1 = -0.08333f * descriptor.aqef();
            pointY1 = 0.1875f * descriptor.aqeh();
            pointX2 = -0.16667f * descriptor.aqef();
            pointY2 = 0.1875f * descriptor.aqeh();
            pointX3 = -0.16667f * descriptor.aqef();
            pointY3 = 1.0f * descriptor.aqeh();
            pointX4 = -0.08333f * descriptor.aqef();
            pointY4 = 1.12963f * descriptor.aqeh();
        }

        float extraWidth = 0;
        float lowerX = pointX1 > pointX2 ? pointX2 : pointX1;
        float minX = pointX3 > lowerX ? lowerX : pointX3;
        // The fourth X is folded into the running minimum after the three-point pattern. The
        // maximum below is handled the same way, and so are both Y extremes.
        minX = pointX4 > minX ? minX : pointX4;
        float upperX = pointX1 < pointX2 ? pointX2 : pointX1;
        float maxX = pointX3 < upperX ? upperX : pointX3;
        maxX = pointX4 < maxX ? maxX : pointX4;
        if (minX < 0)
        {
            extraWidth += -minX;
        }
        if (maxX > descriptor.aqef())
        {
            extraWidth += maxX - descriptor.aqef();
        }

        float extraHeight = 0;
        float lowerY = pointY1 > pointY2 ? pointY2 : pointY1;
        float minY = pointY3 > lowerY ? lowerY : pointY3;
        minY = pointY4 > minY ? minY : pointY4;
        float upperY = pointY1 < pointY2 ? pointY2 : pointY1;
        float maxY = pointY3 < upperY ? upperY : pointY3;
        maxY = pointY4 < maxY ? maxY : pointY4;
        if (minY < 0)
        {
            extraHeight += -minY;
        }
        if (maxY > descriptor.aqeh())
        {
            extraHeight += maxY - descriptor.aqeh();
        }

        // X and Y stay at the cell origin, so all overhang, including overhang to the left or
        // above, only enlarges the size.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqef() + extraWidth, descriptor.aqeh() + extraHeight);
        bounds.Inflate(descriptor.aqeo().ajtg() / 2.0f, descriptor.aqeo().ajtg() / 2.0f);
        return bounds;
    }

    /// <summary>
    /// Works from two X and two Y values, so at least four list entries are needed. Each axis is
    /// handled on its own because only the spread of its values sets the overhang.
    /// </summary>
    internal static System.Drawing.RectangleF GetBorderBounds(CellDescriptor descriptor)
    {
        float pointX1;
        float pointX2;
        float pointY1;
        float pointY2;
        if (descriptor.aqdr != null && descriptor.aqdr.mdc.Count > 3)
        {
            // Indices 1 and 3 give two X values, indices 0 and 2 two Y values.
            pointX1 = System.Convert.ToSingle(descriptor.aqdr.mdc[1]) / 100000.0f * descriptor.aqef();
            pointX2 = System.Convert.ToSingle(descriptor.aqdr.mdc[3]) / 100000.0f * descriptor.aqef();
            pointY1 = System.Convert.ToSingle(descriptor.aqdr.mdc[0]) / 100000.0f * descriptor.aqeh();
            pointY2 = System.Convert.ToSingle(descriptor.aqdr.mdc[2]) / 100000.0f * descriptor.aqeh();
        }
        else
        {
            // Defaults put X at about -0.08333 and -0.38333 of aqef(), so extraWidth is about
            // 0.38333 of the width. Y reaches 1.125 of aqeh(), so extraHeight is 0.125 of the
            // height.
            pointX1 = -0.08333f * descriptor.aqef();
            pointX2 = -0.38333f * descriptor.aqef();
            pointY1 = 0.1875f * descriptor.aqeh();
            pointY2 = 1.125f * descriptor.aqeh();
        }

        float extraWidth = 0;
        float minX = pointX1 > pointX2 ? pointX2 : pointX1;
        float maxX = pointX1 < pointX2 ? pointX2 : pointX1;
        if (minX < 0)
        {
            extraWidth += -minX;
        }
        if (maxX > descriptor.aqef())
        {
            extraWidth += maxX - descriptor.aqef();
        }

        float extraHeight = 0;
        // The two Y values set the vertical extent.
        float minY = pointY1 > pointY2 ? pointY2 : pointY1;
        float maxY = pointY1 < pointY2 ? pointY2 : pointY1;
        // A negative Y lies above the cell and adds its distance to the height. A Y beyond aqeh()
        // adds its overshoot.
        if (minY < 0)
        {
            extraHeight += -minY;
        }
        if (maxY > descriptor.aqeh())
        {
            extraHeight += maxY - descriptor.aqeh();
        }

        // The finishing step matches the other methods: the overhangs are added to the size, then
        // the rectangle is inflated by half of ajtg() per side.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqef() + extraWidth, descriptor.aqeh() + extraHeight);
        bounds.Inflate(descriptor.aqeo().ajtg() / 2.0f, descriptor.aqeo().ajtg() / 2.0f);
        return bounds;
    }

    /// <summary>
    /// Uses the same list indices, defaults and arithmetic as GetInsetBounds, so for a given
    /// descriptor both return equal rectangles. An edit to one does not carry over to the other.
    /// </summary>
    internal static System.Drawing.RectangleF GetMarginBounds(CellDescriptor descriptor)
    {
        float pointX1;
        float pointY1;
        float pointX2;
        float pointY2;
        float pointX3;
        float pointY3;
        // As in GetInsetBounds, a null aqdr or fewer than six entries falls back to the defaults
        // in full.
        if (descriptor.aqdr != null && descriptor.aqdr.mdc.Count > 5)
        {
            pointX1 = System.Convert.ToSingle(descriptor.aqdr.mdc[5]) / 100000.0f * descriptor.aqef();
            pointY1 = System.Convert.ToSingle(descriptor.aqdr.mdc[4]) / 100000.0f * descriptor.aqeh();
            pointX2 = System.Convert.ToSingle(descriptor.aqdr.mdc[1]) / 100000.0f * descriptor.aqef();
            pointY2 = System.Convert.ToSingle(descriptor.aqdr.mdc[0]) / 100000.0f * descriptor.aqeh();
            pointX3 = System.Convert.ToSingle(descriptor.aqdr.mdc[3]) / 100000.0f * descriptor.aqef();
            pointY3 = System.Convert.ToSingle(descriptor.aqdr.mdc[2]) / 100000.0f * descriptor.aqeh();
        }
        else
        {
            pointX1 = -0.46667f * descriptor.aqef();
            pointY1 = 1.125f * descriptor.aqeh();
            pointX2 = -0.08333f * descriptor.aqef();
            pointY2 = 0.1875f * descriptor.aqeh();
            pointX3 = -0.16667f * descriptor.aqef();
            pointY3 = 0.1875f * descriptor.aqeh();
        }

        float extraWidth = 0;
        float lowerX = pointX1 > pointX2 ? pointX2 : pointX1;
        float minX = pointX3 > lowerX ? lowerX : pointX3;
        float upperX = pointX1 < pointX2 ? pointX2 : pointX1;
        float maxX = pointX3 < upperX ? upperX : pointX3;
        if (minX < 0)
        {
            extraWidth += -minX;
        }
        if (maxX > descriptor.aqef())
        {
            extraWidth += maxX - descriptor.aqef();
        }

        float extraHeight = 0;
        float lowerY = pointY1 > pointY2 ? pointY2 : pointY1;
        float minY = pointY3 > lowerY ? lowerY : pointY3;
        float upperY = pointY1 < pointY2 ? pointY2 : pointY1;
        float maxY = pointY3 < upperY ? upperY : pointY3;
        if (minY < 0)
        {
            extraHeight += -minY;
        }
        if (maxY > descriptor.aqeh())
        {
            extraHeight += maxY - descriptor.aqeh();
        }

        // With the defaults and aqef() = 60, aqeh() = 80, ajtg() = 2, this yields about 90 by 92
        // at (aqej() - 1, aqek() - 1).
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqef() + extraWidth, descriptor.aqeh() + extraHeight);
        bounds.Inflate(descriptor.aqeo().ajtg() / 2.0f, descriptor.aqeo().ajtg() / 2.0f);
        return bounds;
    }
}
