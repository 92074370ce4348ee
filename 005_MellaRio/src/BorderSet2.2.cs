internal partial class BorderSet2 {
    internal int flags = 0;

    internal BorderLine TopBorder;

    internal BorderLine LeftBorder;

    internal BorderLine BottomBorder;

    internal BorderLine RightBorder;

    /// <summary>
    /// One line shared by both diagonals; Outline and Inside decide whether WriteBorders puts it on
    /// DiagonalDown, DiagonalUp or both.
    /// </summary>
    internal BorderLine DiagonalBorder;

    internal BorderLine HorizontalBorder;

    internal BorderLine VerticalBorder;

    internal bool Outline = false;

    internal bool Inside = false;

    /// <summary>
    /// Passes amxt through ValueConverter.akqd to aydz only when it is non-null and non-empty, so
    /// an empty value leaves the target unchanged; amxu always goes to aydw.fpy.
    /// </summary>
    private void ApplyBorder(BorderLine A_0, Border2 A_1) {
        if (A_0.amxt != null) {
            if (A_0.amxt.Length > 0) {
                A_1.aydz(ValueConverter.akqd(A_0.amxt));
            }
        }
        A_1.aydw.fpy(A_0.amxu);
    }

    /// <summary>
    /// A null field leaves the matching edge of amip() untouched; each set field is copied onto the
    /// Border2 that yrw returns for its edge.
    /// </summary>
    internal void WriteBorders(PropertyBag2 A_0) {
        if (TopBorder != null) {
            this.ApplyBorder(TopBorder, A_0.amip().yrw(BorderEdge.Top));
        }
        if (BottomBorder != null) {
            this.ApplyBorder(BottomBorder, A_0.amip().yrw(BorderEdge.Bottom));
        }
        if (LeftBorder != null) {
            this.ApplyBorder(LeftBorder, A_0.amip().yrw(BorderEdge.Left));
        }
        if (RightBorder != null) {
            this.ApplyBorder(RightBorder, A_0.amip().yrw(BorderEdge.Right));
        }
        if (HorizontalBorder != null) {
            // ReadBorders treats yrt() as possibly null, so a Horizontal Border2 is registered
            // through yru before ApplyBorder reads it back; the vertical case does the same
            // through yrw and yrv.
            A_0.amip().yru(new Border2(A_0.amip(), BorderEdge.Horizontal));
            this.ApplyBorder(HorizontalBorder, A_0.amip().yrt());
        }
        if (VerticalBorder != null) {
            A_0.amip().yrw(new Border2(A_0.amip(), BorderEdge.Vertical));
            this.ApplyBorder(VerticalBorder, A_0.amip().yrv());
        }
        if (DiagonalBorder != null) {
            // With both flags set, the same line goes to both diagonals.
            if (Outline == true) {
                this.ApplyBorder(DiagonalBorder, A_0.amip().yrw(BorderEdge.DiagonalDown));
            }
            if (Inside == true) {
                this.ApplyBorder(DiagonalBorder, A_0.amip().yrw(BorderEdge.DiagonalUp));
            }
        }
    }

    /// <summary>
    /// The four outer edges are always read; the horizontal and vertical lines are read only when
    /// amip() holds them, so they may stay null.
    /// </summary>
    internal static BorderSet2 ReadBorders(PropertyBag2 A_0) {
        BorderSet2 borders = new BorderSet2();
        borders.TopBorder = BorderLine.amxw(A_0, BorderEdge.Top);
        borders.LeftBorder = BorderLine.amxw(A_0, BorderEdge.Left);
        borders.BottomBorder = BorderLine.amxw(A_0, BorderEdge.Bottom);
        borders.RightBorder = BorderLine.amxw(A_0, BorderEdge.Right);
        if (A_0.amip().yrt() != null) {
            borders.HorizontalBorder = BorderLine.amxw(A_0.amip().yrt());
        }
        if (A_0.amip().yrv() != null) {
            borders.VerticalBorder = BorderLine.amxw(A_0.amip().yrv());
        }
        int retval = A_0.amip().yrz();
        // Values 1, 2 and 3 set Outline, Inside or both; any other value clears both.
        switch (retval) {
        case 1:
            borders.Outline = true;
            borders.Inside = false;
            break;
        case 2:
            borders.Outline = false;
            borders.Inside = true;
            break;
        case 3:
            borders.Outline = true;
            borders.Inside = true;
            break;
        default:
            borders.Outline = false;
            borders.Inside = false;
            break;
        }
        // Outline wins: with code 3 the line is read from DiagonalDown only, and writing it back
        // puts that line on both diagonals.
        if (borders.Outline) {
            borders.DiagonalBorder = BorderLine.amxw(A_0, BorderEdge.DiagonalDown);
        } else if (borders.Inside) {
            borders.DiagonalBorder = BorderLine.amxw(A_0, BorderEdge.DiagonalUp);
        }
        return borders;
    }

    /// <summary>
    /// Two nulls are equal and one null is not; otherwise each line is compared through
    /// BorderLine.amxw and both flags must match.
    /// </summary>
    internal static bool AreEqual(BorderSet2 A_0, BorderSet2 A_1) {
        if (A_0 == null) {
            return A_1 == null;
        }
        if (A_1 == null) {
            return false;
        }
        if (!BorderLine.amxw(A_0.TopBorder, A_1.TopBorder)) {
            return false;
        }
        if (!BorderLine.amxw(A_0.LeftBorder, A_1.LeftBorder)) {
            return false;
        }
        if (!BorderLine.amxw(A_0.BottomBorder, A_1.BottomBorder)) {
            return false;
        }
        if (!BorderLine.amxw(A_0.RightBorder, A_1.RightBorder)) {
            return false;
        }
        if (!BorderLine.amxw(A_0.DiagonalBorder, A_1.DiagonalBorder)) {
            return false;
        }
        if (BorderLine.amxw(A_0.HorizontalBorder, A_1.HorizontalBorder) == false) {
            return false;
        }
        if (A_0.Outline != A_1.Outline) {
            return false;
        }
        if (A_0.Inside != A_1.Inside) {
            return false;
        }
        if (!BorderLine.amxw(A_0.VerticalBorder, A_1.VerticalBorder)) {
            return false;
        }
        return true;
    }
}
