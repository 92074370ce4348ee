/*
 * Builds the outline of a U-turn arrow inside a rectangle as one closed GDI+ GraphicsPath: a leg
 * running the full height on one side, a band along the top or bottom edge, and a second leg that
 * ends in a triangular head pointing back the way the first leg came. The single override first
 * turns five proportions (shaft width, half head width, head length, outer bend radius and head
 * reach) into lengths. These come from GuideStateCodes.aork.ktf when it has at least five entries,
 * and from fixed defaults otherwise. GuideStateCodes.aoqx then picks one of four mirrored
 * placements, and the radius values pick rounded or square corners. Both static values are read at
 * call time, not passed in.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Construction is handed entirely to ShapeBase2; this class only supplies the path geometry.
/// </summary>
internal class OutlineShape : ShapeBase2 {
    internal OutlineShape(ShapeContext context, float width, float height, ShapeOptions options)
    : base(context, width, height, options) {
    }

    /// <summary>
    /// A new GraphicsPath, which is IDisposable, is built in rect's own coordinates on every call,
    /// so the result shifts with rect.X and rect.Y.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect) {
        GraphicsPath path;

        var X = rect.X;
        var Y = rect.Y;
        var Width = rect.Width;
        var Height = rect.Height;

        // All five sizes start at zero so that each branch below only has to assign them.
        Single shaft = 0;
        Single headHalf = 0;
        Single headLength = 0;
        Single radius = 0;
        Single arrowHeight = 0;

        // Every proportion scales with the shorter side, so a 200 by 100 rectangle uses 100 as the
        // base along both axes.
        Single minSide = Math.Min(Width, Height);

        // Indices 0 through 4 are read below, so a list with four or fewer entries falls back to
        // the defaults as a whole rather than mixing. With minSide 100 the defaults give shaft 25,
        // head half-width 25, head length 25 and radius 42.665.
        if (GuideStateCodes.aork == null || GuideStateCodes.aork.ktf.Count <= 4) {
            shaft = minSide * 0.25f;
            headHalf = minSide * 0.25f;
            headLength = minSide * 0.25f;
            radius = minSide * 0.42665f;
            // For a tall rectangle minSide is Width, and dividing by Width / Height turns the
            // reach into 0.75 of Height. For example, Width 100 and Height 200 give 100 * 75000 /
            // (100000 * 0.5) = 150. For a wide or square rectangle minSide is Height, so the reach
            // is also 0.75 of Height.
            if (Height > Width) {
                arrowHeight = minSide * (75000f / (100000f * (Width / Height)));
            } else {
                arrowHeight = minSide * 0.75f;
            }
        } else {
            // Each entry is a fraction in units of 1/100000 of minSide, so an entry of 25000 with
            // minSide 80 gives 20.
            shaft = minSide * (Convert.ToSingle(GuideStateCodes.aork.ktf[0]) / 100000);
            headHalf = (minSide * Convert.ToSingle(GuideStateCodes.aork.ktf[1]) / 100000);
            headLength = (minSide * Convert.ToSingle(GuideStateCodes.aork.ktf[2]) / 100000);
            radius = (minSide * Convert.ToSingle(GuideStateCodes.aork.ktf[3]) / 100000);
            // As in the default branch, a tall rectangle measures the reach against Height: entry
            // 75000 with Width 100 and Height 200 gives 150.
            if (Height > Width) {
                arrowHeight = (minSide * Convert.ToSingle(GuideStateCodes.aork.ktf[4]) / (100000 * Width / Height));
            } else {
                arrowHeight = (minSide * Convert.ToSingle(GuideStateCodes.aork.ktf[4]) / 100000);
            }
        }

        // A zero head half-width means no head. The head length is zeroed, and the shaft width
        // computed above is replaced by a quarter of the value returned by
        // GuideStateCodes.aosh().aihq().
        if (headHalf == 0) {
            shaft = GuideStateCodes.aosh().aihq() / 4f;
            headLength = 0;
        }

        path = new GraphicsPath();
        // The head is 2 * headHalf wide and centred on the shaft, so overhang is how far it sticks
        // out past each side of the shaft. The defaults give 25 - 12.5 = 12.5. It turns negative
        // when the shaft is wider than the head.
        float overhang = headHalf - shaft / 2;
        // The top band stops at bendEnd, where the head-side outer arc begins. The arc box spans
        // bendEnd - radius to bendEnd + radius, so the arc ends exactly on the head leg's outer
        // edge at X + Width - overhang. Only cases 1 and 2 use it; cases 3 and 4 compute the
        // mirrored position inline.
        float bendEnd = X + (Width - radius - overhang);
        // The inner corners follow the outer ones, offset by the shaft width; the defaults give
        // 42.665 - 25 = 17.665. A shaft at least as wide as the radius makes this zero or
        // negative, which selects the square-inner-corner branch.
        float innerRadius = radius - shaft;
        // A zero reach forces the square-inner-corner branch whenever radius is positive.
        if (arrowHeight == 0) {
            innerRadius = 0;
        }

        // Case 1 puts the band along the top, the plain leg on the left and the head on the right
        // pointing down. Case 2 mirrors case 1 top to bottom, case 3 mirrors case 2 left to right,
        // and case 4 mirrors case 1 left to right. In each case the first branch rounds outer and
        // inner corners, the second draws square corners, and the third rounds only the outer
        // ones. A negative radius matches none of the three and leaves the path empty.
        switch (GuideStateCodes.aoqx) {
            case 1:
                // The outline runs from the outer top-left arc along the top edge and through the
                // outer top-right arc. It then goes down the head leg's outer edge, around the
                // head, back up the head leg's inner edge, along the band's underside and down the
                // plain leg. GraphicsPath joins each segment to the previous one with a straight
                // line, so consecutive arcs need no explicit connector.
                if (radius > 0 && innerRadius > 0) {
                    // This arc sweeps 180 to 270 degrees in a 2 * radius box at the corner,
                    // starting at (X, Y + radius) and ending at (X + radius, Y).
                    path.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
                    path.AddLine(X + radius, Y, bendEnd, Y);
                    path.AddArc(bendEnd - radius, Y, 2 * radius, 2 * radius, 270, 90);
                    path.AddLine(X + (Width - overhang), Y + radius, X + (Width - overhang), Y + (arrowHeight - headLength));
                    path.AddLine(X + (Width - overhang), Y + (arrowHeight - headLength), X + Width, Y + (arrowHeight - headLength));
                    // The head runs from the right base corner to the tip at X + Width - headHalf,
                    // then to the left base corner at X + Width - 2 * headHalf. With Width 200,
                    // Height 100 and the defaults, the tip sits at x 175.
                    path.AddLine(X + Width, Y + (arrowHeight - headLength), X + (Width - headHalf), Y + arrowHeight);
                    path.AddLine(X + (Width - headHalf), Y + arrowHeight, X + Width - 2 * headHalf, Y + (arrowHeight - headLength));
                    path.AddLine(X + Width - 2 * headHalf, Y + (arrowHeight - headLength), X + (Width - 2 * headHalf) + overhang, Y + (arrowHeight - headLength));
                    path.AddLine(X + (Width - 2 * headHalf) + overhang, Y + (arrowHeight - headLength), X + (Width - 2 * headHalf) + overhang, Y + (shaft + innerRadius));
                    // The inner arcs use negative sweeps because the inner edge is traced
                    // backwards. This one starts at angle 0, where bendEnd + innerRadius equals
                    // the head leg's inner x, X + Width - headHalf - shaft / 2, and turns onto the
                    // band's underside.
                    path.AddArc(bendEnd - innerRadius, Y + shaft, 2 * innerRadius, 2 * innerRadius, 0, -90);
                    path.AddArc(X + shaft, Y + shaft, 2 * innerRadius, 2 * innerRadius, 270, -90);
                    // Y + shaft + innerRadius equals Y + radius, so this line starts where the
                    // second inner arc ended.
                    path.AddLine(X + shaft, Y + radius, X + shaft, Y + Height);
                    path.AddLine(X + shaft, Y + Height, X, Y + Height);
                    path.AddLine(X, Y + Height, X, Y + radius);
                } else if (radius == 0) {
                    path.AddLine(X, Y, X + Width - overhang, Y);
                    path.AddLine(X + Width - overhang, Y, X + Width - overhang, Y + arrowHeight - headLength);
                    path.AddLine(X + Width - overhang, Y + arrowHeight - headLength, X + Width, Y + arrowHeight - headLength);
                    path.AddLine(X + Width, Y + arrowHeight - headLength, X + Width - (shaft / 2 + overhang), Y + arrowHeight);
                    path.AddLine(X + Width - (shaft / 2 + overhang), Y + arrowHeight, X + Width - 2 * headHalf, Y + arrowHeight - headLength);
                    path.AddLine(X + Width - 2 * headHalf, Y + arrowHeight - headLength, X + Width - 2 * headHalf + overhang, Y + arrowHeight - headLength);
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + arrowHeight - headLength, X + Width - 2 * headHalf + overhang, Y + shaft);
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + shaft, X + shaft, Y + shaft);
                    path.AddLine(X + shaft, Y + shaft, X + shaft, Y + Height);
                    path.AddLine(X + shaft, Y + Height, X, Y + Height);
                    path.AddLine(X, Y + Height, X, Y);
                } else if (radius > 0 && innerRadius <= 0) {
                    path.AddArc(X, Y, radius * 2, radius * 2, 180, 90);
                    path.AddLine(X + radius, Y, bendEnd, Y);
                    path.AddArc(bendEnd - radius, Y, 2 * radius, 2 * radius, 270, 90);
                    path.AddLine(X + (Width - overhang), Y + radius, X + (Width - overhang), Y + (arrowHeight - headLength));
                    path.AddLine(X + (Width - overhang), Y + (arrowHeight - headLength), X + Width, Y + (arrowHeight - headLength));
                    path.AddLine(X + Width, Y + (arrowHeight - headLength), X + (Width - headHalf), Y + arrowHeight);
                    path.AddLine(X + (Width - headHalf), Y + arrowHeight, X + Width - 2 * headHalf, Y + (arrowHeight - headLength));
                    path.AddLine(X + Width - 2 * headHalf, Y + (arrowHeight - headLength), X + (Width - 2 * headHalf) + overhang, Y + (arrowHeight - headLength));
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + (arrowHeight - headLength), X + Width - 2 * headHalf + overhang, Y + shaft);
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + shaft, X + shaft, Y + shaft);
                    path.AddLine(X + shaft, Y + shaft, X + shaft, Y + Height);
                    path.AddLine(X + shaft, Y + Height, X, Y + Height);
                    path.AddLine(X, Y + Height, X, Y + radius);
                }
                break;
            // Case 2 measures every y up from Y + Height, so the band lies along the bottom and
            // the head points up. Its outer arcs sweep negatively (180 to 90, then 90 to 0) to
            // keep the same tracing order.
            case 2:
                if (radius > 0 && innerRadius > 0) {
                    path.AddArc(X, Y + Height - 2 * radius, radius * 2, radius * 2, 180, -90);
                    path.AddLine(X + radius, Y + Height, bendEnd, Y + Height);
                    path.AddArc(bendEnd - radius, Y + Height - 2 * radius, 2 * radius, 2 * radius, 90, -90);
                    path.AddLine(X + (Width - overhang), Y + Height - radius, X + (Width - overhang), Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + (Width - overhang), Y + Height - (arrowHeight - headLength), X + Width, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width, Y + Height - (arrowHeight - headLength), X + (Width - headHalf), Y + Height - arrowHeight);
                    path.AddLine(X + (Width - headHalf), Y + Height - arrowHeight, X + Width - 2 * headHalf, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width - 2 * headHalf, Y + Height - (arrowHeight - headLength), X + (Width - 2 * headHalf) + overhang, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + (Width - 2 * headHalf) + overhang, Y + Height - (arrowHeight - headLength), X + (Width - 2 * headHalf) + overhang, Y + Height - (shaft + innerRadius));
                    // The inner arc boxes sit at Y + Height - shaft - 2 * innerRadius, so their
                    // lower edge touches the band's upper side.
                    path.AddArc(bendEnd - innerRadius, Y + Height - shaft - 2 * innerRadius, 2 * innerRadius, 2 * innerRadius, 0, 90);
                    path.AddArc(X + shaft, Y + Height - shaft - 2 * innerRadius, 2 * innerRadius, 2 * innerRadius, 90, 90);
                    path.AddLine(X + shaft, Y + Height - radius, X + shaft, Y);
                    path.AddLine(X + shaft, Y, X, Y);
                    path.AddLine(X, Y, X, Y + Height - radius);
                } else if (radius == 0) {
                    path.AddLine(X, Y + Height, X + Width - overhang, Y + Height);
                    path.AddLine(X + Width - overhang, Y + Height, X + Width - overhang, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + Width - overhang, Y + Height - arrowHeight + headLength, X + Width, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + Width, Y + Height - arrowHeight + headLength, X + Width - (shaft / 2 + overhang), Y + Height - arrowHeight);
                    path.AddLine(X + Width - (shaft / 2 + overhang), Y + Height - arrowHeight, X + Width - 2 * headHalf, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + Width - 2 * headHalf, Y + Height - arrowHeight + headLength, X + Width - 2 * headHalf + overhang, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + Height - arrowHeight + headLength, X + Width - 2 * headHalf + overhang, Y + Height - shaft);
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + Height - shaft, X + shaft, Y + Height - shaft);
                    path.AddLine(X + shaft, Y + Height - shaft, X + shaft, Y);
                    path.AddLine(X + shaft, Y, X, Y);
                    path.AddLine(X, Y, X, Y + Height);
                } else if (radius > 0 && innerRadius <= 0) {
                    path.AddArc(X, Y + Height - 2 * radius, radius * 2, radius * 2, 180, -90);
                    path.AddLine(X + radius, Y + Height, bendEnd, Y + Height);
                    path.AddArc(bendEnd - radius, Y + Height - 2 * radius, 2 * radius, 2 * radius, 90, -90);
                    path.AddLine(X + (Width - overhang), Y + Height - radius, X + (Width - overhang), Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + (Width - overhang), Y + Height - (arrowHeight - headLength), X + Width, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width, Y + Height - (arrowHeight - headLength), X + (Width - headHalf), Y + Height - arrowHeight);
                    path.AddLine(X + (Width - headHalf), Y + Height - arrowHeight, X + Width - 2 * headHalf, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width - 2 * headHalf, Y + Height - (arrowHeight - headLength), X + (Width - 2 * headHalf) + overhang, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + Height - (arrowHeight - headLength), X + Width - 2 * headHalf + overhang, Y + Height - shaft);
                    path.AddLine(X + Width - 2 * headHalf + overhang, Y + Height - shaft, X + shaft, Y + Height - shaft);
                    path.AddLine(X + shaft, Y + Height - shaft, X + shaft, Y);
                    path.AddLine(X + shaft, Y, X, Y);
                    path.AddLine(X, Y, X, Y + Height - radius);
                }
                break;
            // Case 3 mirrors case 2 left to right: the band runs along the bottom from the plain
            // leg on the right to the head leg on the left, with x measured from X.
            case 3:
                if (radius > 0 && innerRadius > 0) {
                    path.AddArc(X + Width - 2 * radius, Y + Height - 2 * radius, radius * 2, radius * 2, 0, 90);
                    path.AddLine(X + Width - radius, Y + Height, X + overhang + radius, Y + Height);
                    path.AddArc(X + overhang, Y + Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                    // X + Width - (Width - overhang) reduces to X + overhang, the head leg's outer
                    // edge; the other X + Width - (Width - ...) forms in this branch reduce the
                    // same way.
                    path.AddLine(X + Width - (Width - overhang), Y + Height - radius, X + Width - (Width - overhang), Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width - (Width - overhang), Y + Height - (arrowHeight - headLength), X, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X, Y + Height - (arrowHeight - headLength), X + Width - (Width - headHalf), Y + Height - arrowHeight);
                    path.AddLine(X + Width - (Width - headHalf), Y + Height - arrowHeight, X + Width - (Width - 2 * headHalf), Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width - (Width - 2 * headHalf), Y + Height - (arrowHeight - headLength), X + Width - (Width - 2 * headHalf + overhang), Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + Width - (Width - 2 * headHalf + overhang), Y + Height - (arrowHeight - headLength), X + Width - (Width - 2 * headHalf + overhang), Y + Height - (shaft + innerRadius));
                    path.AddArc(X + shaft + overhang, Y + Height - shaft - 2 * innerRadius, 2 * innerRadius, 2 * innerRadius, 180, -90);
                    // X + Width - shaft - 2 * (radius - shaft) is X + Width - shaft - 2 *
                    // innerRadius, which puts the box against the plain leg's inner edge.
                    path.AddArc(X + Width - shaft - 2 * (radius - shaft), Y + Height - shaft - 2 * innerRadius, 2 * innerRadius, 2 * innerRadius, 90, -90);
                    path.AddLine(X + Width - shaft, Y + Height - radius, X + Width - shaft, Y);
                    path.AddLine(X + Width - shaft, Y, X + Width, Y);
                    path.AddLine(X + Width, Y, X + Width, Y + Height - radius);
                } else if (radius == 0) {
                    path.AddLine(X + Width, Y + Height, X + overhang, Y + Height);
                    path.AddLine(X + overhang, Y + Height, X + overhang, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + overhang, Y + Height - arrowHeight + headLength, X, Y + Height - arrowHeight + headLength);
                    path.AddLine(X, Y + Height - arrowHeight + headLength, X + (shaft / 2 + overhang), Y + Height - arrowHeight);
                    path.AddLine(X + (shaft / 2 + overhang), Y + Height - arrowHeight, X + 2 * headHalf, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + 2 * headHalf, Y + Height - arrowHeight + headLength, X + 2 * headHalf - overhang, Y + Height - arrowHeight + headLength);
                    path.AddLine(X + 2 * headHalf - overhang, Y + Height - arrowHeight + headLength, X + 2 * headHalf - overhang, Y + Height - shaft);
                    path.AddLine(X + 2 * headHalf - overhang, Y + Height - shaft, X + Width - shaft, Y + Height - shaft);
                    path.AddLine(X + Width - shaft, Y + Height - shaft, X + Width - shaft, Y);
                    path.AddLine(X + Width - shaft, Y, X + Width, Y);
                    path.AddLine(X + Width, Y, X + Width, Y + Height);
                } else if (radius > 0 && innerRadius <= 0) {
                    path.AddArc(X + Width - 2 * radius, Y + Height - 2 * radius, radius * 2, radius * 2, 0, 90);
                    path.AddLine(X + Width - radius, Y + Height, X + overhang + radius, Y + Height);
                    path.AddArc(X + overhang, Y + Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
                    path.AddLine(X + overhang, Y + Height - radius, X + overhang, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + overhang, Y + Height - (arrowHeight - headLength), X, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X, Y + Height - (arrowHeight - headLength), X + headHalf, Y + Height - arrowHeight);
                    path.AddLine(X + headHalf, Y + Height - arrowHeight, X + 2 * headHalf, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + 2 * headHalf, Y + Height - (arrowHeight - headLength), X + 2 * headHalf - overhang, Y + Height - (arrowHeight - headLength));
                    path.AddLine(X + 2 * headHalf - overhang, Y + Height - (arrowHeight - headLength), X + 2 * headHalf - overhang, Y + Height - shaft);
                    path.AddLine(X + 2 * headHalf - overhang, Y + Height - shaft, X + Width - shaft, Y + Height - shaft);
                    path.AddLine(X + Width - shaft, Y + Height - shaft, X + Width - shaft, Y);
                    path.AddLine(X + Width - shaft, Y, X + Width, Y);
                    path.AddLine(X + Width, Y, X + Width, Y + Height - radius);
                }
                break;
            // Case 4 mirrors case 1 left to right: the band runs along the top, the plain leg is
            // on the right, and the head leg is on the left pointing down.
            case 4:
                if (radius > 0 && innerRadius > 0) {
                    path.AddArc(X + Width - 2 * radius, Y, radius * 2, radius * 2, 0, -90);
                    path.AddLine(X + Width - radius, Y, X + overhang + radius, Y);
                    path.AddArc(X + overhang, Y, 2 * radius, 2 * radius, 270, -90);
                    path.AddLine(X + Width - (Width - overhang), Y + radius, X + Width - (Width - overhang), Y + (arrowHeight - headLength));
                    path.AddLine(X + Width - (Width - overhang), Y + (arrowHeight - headLength), X, Y + (arrowHeight - headLength));
                    path.AddLine(X, Y + (arrowHeight - headLength), X + Width - (Width - headHalf), Y + arrowHeight);
                    path.AddLine(X + Width - (Width - headHalf), Y + arrowHeight, X + Width - (Width - 2 * headHalf), Y + (arrowHeight - headLength));
                    path.AddLine(X + Width - (Width - 2 * headHalf), Y + (arrowHeight - headLength), X + Width - (Width - 2 * headHalf + overhang), Y + (arrowHeight - headLength));
                    path.AddLine(X + Width - (Width - 2 * headHalf + overhang), Y + (arrowHeight - headLength), X + Width - (Width - 2 * headHalf + overhang), Y + (shaft + innerRadius));
                    path.AddArc(X + shaft + overhang, Y + shaft, 2 * innerRadius, 2 * innerRadius, 180, 90);
                    path.AddArc(X + Width - shaft - 2 * innerRadius, Y + shaft, 2 * innerRadius, 2 * innerRadius, 270, 90);
                    path.AddLine(X + Width - shaft, Y + radius, X + Width - shaft, Y + Height);
                    path.AddLine(X + Width - shaft, Y + Height, X + Width, Y + Height);
                    path.AddLine(X + Width, Y + Height, X + Width, Y + radius);
                } else if (radius == 0) {
                    path.AddLine(X + Width, Y, X + overhang, Y);
                    path.AddLine(X + overhang, Y, X + overhang, Y + arrowHeight - headLength);
                    path.AddLine(X + overhang, Y + arrowHeight - headLength, X, Y + arrowHeight - headLength);
                    path.AddLine(X, Y + arrowHeight - headLength, X + (shaft / 2 + overhang), Y + arrowHeight);
                    path.AddLine(X + (shaft / 2 + overhang), Y + arrowHeight, X + 2 * headHalf, Y + arrowHeight - headLength);
                    path.AddLine(X + 2 * headHalf, Y + arrowHeight - headLength, X + 2 * headHalf - overhang, Y + arrowHeight - headLength);
                    path.AddLine(X + 2 * headHalf - overhang, Y + arrowHeight - headLength, X + 2 * headHalf - overhang, Y + shaft);
                    path.AddLine(X + 2 * headHalf - overhang, Y + shaft, X + Width - shaft, Y + shaft);
                    path.AddLine(X + Width - shaft, Y + shaft, X + Width - shaft, Y + Height);
                    path.AddLine(X + Width - shaft, Y + Height, X + Width, Y + Height);
                    path.AddLine(X + Width, Y + Height, X + Width, Y);
                } else if (radius > 0 && innerRadius <= 0) {
                    path.AddArc(X + Width - 2 * radius, Y, radius * 2, radius * 2, 0, -90);
                    path.AddLine(X + Width - radius, Y, X + overhang + radius, Y);
                    path.AddArc(X + overhang, Y, 2 * radius, 2 * radius, 270, -90);
                    path.AddLine(X + overhang, Y + radius, X + overhang, Y + (arrowHeight - headLength));
                    path.AddLine(X + overhang, Y + (arrowHeight - headLength), X, Y + (arrowHeight - headLength));
                    path.AddLine(X, Y + (arrowHeight - headLength), X + headHalf, Y + arrowHeight);
                    path.AddLine(X + headHalf, Y + arrowHeight, X + 2 * headHalf, Y + (arrowHeight - headLength));
                    path.AddLine(X + 2 * headHalf, Y + (arrowHeight - headLength), X + 2 * headHalf - overhang, Y + (arrowHeight - headLength));
                    path.AddLine(X + 2 * headHalf - overhang, Y + (arrowHeight - headLength), X + 2 * headHalf - overhang, Y + shaft);
                    path.AddLine(X + 2 * headHalf - overhang, Y + shaft, X + Width - shaft, Y + shaft);
                    path.AddLine(X + Width - shaft, Y + shaft, X + Width - shaft, Y + Height);
                    path.AddLine(X + Width - shaft, Y + Height, X + Width, Y + Height);
                    path.AddLine(X + Width, Y + Height, X + Width, Y + radius);
                }
                break;
            // Any other aoqx value adds nothing, so an empty path is returned.
            default:

                break;
        }
        // Each branch already ends at its starting point, so closing only marks the figure as
        // closed for filling and outlining.
        path.CloseFigure();
        return path;
    }
}
