/*
 * Builds spreadsheet cell styles through static factory methods, each of which makes a new
 * CellStyle2 for the given workbook, applies a fixed mix of format flag, fill, font size, line
 * style or per-side borders, and returns it. The border factories read the shared static side
 * fields at call time and pass each side to SetBorder with a solid line, opaque black, a decoded
 * string and 0d. Among factories that set the same sides, the integer key handed to the decoder
 * and whether solid fill is on are what set them apart. Three factories take a flag and add their
 * four sides only when it is true.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class LabelFactory {
    /// <summary>
    /// Side values passed as the first argument of SetBorder: TopRow, RightColumn, LowerRow and
    /// LeftColumn make up the four-sided sets, while BottomRow and FarRow appear only in factories
    /// that set one, two or three sides. They are mutable statics read when a factory runs, so a
    /// new value changes the sides of styles built afterwards; the int is passed by value, so
    /// styles already built keep what they were given.
    /// </summary>
    internal static int LeftColumn;
    internal static int TopRow;
    internal static int RightColumn;
    internal static int LowerRow;
    internal static int BottomRow;
    internal static int FarRow;

    /// <summary>
    /// Sets only the format flag, with no border, fill or line style, so everything else stays as a
    /// new CellStyle2 starts out.
    /// </summary>
    internal static CellStyle2 CreateFlagged(Workbook2 workbook) {
        // Each call builds a distinct object, so no two callers are handed the same style
        // instance.
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetFlag(true);
        return style;
    }

    /// <summary>
    /// Applies one thin line style through SetBorderStyle instead of per-side SetBorder calls, so
    /// neither the side fields nor a decoder key take part.
    /// </summary>
    internal static CellStyle2 CreateTyped(Workbook2 workbook) {
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorderStyle(LineStyle3.Thin);
        return style;
    }

    /// <summary>
    /// Hair line style plus the caller's thickness, passed on unchecked, so any range rule belongs
    /// to SetBorderThickness.
    /// </summary>
    internal static CellStyle2 CreateTypedWithIndex(Workbook2 workbook, int thickness) {
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorderStyle(LineStyle3.Hair);
        style.SetBorderThickness(thickness);
        return style;
    }

    /// <summary>
    /// Sets four sides in the order top, right, lower, left, each with the string decoded for key
    /// 1.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackOne(Workbook2 workbook) {
        const int key = 1;
        // Color.Black.ToArgb() gives opaque black, 0xFF000000, which as a signed int is -16777216;
        // it is computed once here and reused for all four sides.
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        // The decoder is called afresh for each side with the same empty input and the same key.
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Same four sides and colour as CreateQuadBlackOne; only the decoder key, 10, differs.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackTen(Workbook2 workbook) {
        const int key = 10;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Same four-sided pattern with decoder key 17 and no fill.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackSeventeen(Workbook2 workbook) {
        const int key = 17;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Borders only the TopRow side, so black is computed inline because it is used once.
    /// </summary>
    internal static CellStyle2 CreateSingleCellFifteen(Workbook2 workbook) {
        const int key = 15;
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, System.Drawing.Color.Black.ToArgb(), 0d);
        return style;
    }

    /// <summary>
    /// Borders only the LeftColumn side, using key 4.
    /// </summary>
    internal static CellStyle2 CreateSingleCellFour(Workbook2 workbook) {
        const int key = 4;
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, System.Drawing.Color.Black.ToArgb(), 0d);
        return style;
    }

    /// <summary>
    /// Right side plus BottomRow rather than LowerRow, which the four-sided factories use; both
    /// calls share key 11.
    /// </summary>
    internal static CellStyle2 CreateDoubleCellEleven(Workbook2 workbook) {
        const int key = 11;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(BottomRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// White foreground with solid fill, and border kind and colour set for the whole style through
    /// SetBorderKind and SetBorderColor, so no per-side call or decoder key is involved.
    /// </summary>
    internal static CellStyle2 CreateWhiteFilled(Workbook2 workbook) {
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetForegroundColor(System.Drawing.Color.White);
        style.GetFormat().SetSolidFill(true);
        style.SetBorderKind(ValueKind2.Solid);
        style.SetBorderColor(System.Drawing.Color.Black);
        return style;
    }

    /// <summary>
    /// Four sides with key 12 and no fill; CreateQuadBlackTwelveAlt and CreateConditionalQuad
    /// called with true make the same calls, while CreateQuadBlackTwelveFlagged adds solid fill.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackTwelve(Workbook2 workbook) {
        const int key = 12;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// The four-sided pattern with key 2, with solid fill turned on before the borders are set.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackTwo(Workbook2 workbook) {
        const int key = 2;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetSolidFill(true);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Nine-point font, solid fill and a style-wide thin line style, so format and border settings
    /// are mixed without touching the side fields.
    /// </summary>
    internal static CellStyle2 CreateNinePoint(Workbook2 workbook) {
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetFontSize(9);
        style.GetFormat().SetSolidFill(true);
        style.SetBorderStyle(LineStyle3.Thin);
        return style;
    }

    /// <summary>
    /// Four sides with key 19 and no fill; CreateConditionalLoop called with true makes the same
    /// calls.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackNineteen(Workbook2 workbook) {
        const int key = 19;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Four sides with key 14 and no fill.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackFourteen(Workbook2 workbook) {
        const int key = 14;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Delegates entirely to CreateWhiteFilled, so any change there changes this result as well.
    /// </summary>
    internal static CellStyle2 CreateWhiteFilledDefault(Workbook2 workbook) {
        return CreateWhiteFilled(workbook);
    }

    /// <summary>
    /// With withBorders false the new style comes back with no fill and no borders; with true it
    /// matches CreateQuadBlackTwelve. Black is computed only inside the branch because the false
    /// path does not use it.
    /// </summary>
    internal static CellStyle2 CreateConditionalQuad(Workbook2 workbook, bool withBorders) {
        const int key = 12;
        CellStyle2 style = new CellStyle2(workbook);
        if (withBorders) {
            int black = System.Drawing.Color.Black.ToArgb();
            style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        }
        return style;
    }

    /// <summary>
    /// Solid fill is applied before the branch, so with withBorders false the result matches
    /// CreateFlaggedEmpty, and with true it adds four sides using key 18, which no other factory
    /// here passes.
    /// </summary>
    internal static CellStyle2 CreateConditionalFlag(Workbook2 workbook, bool withBorders) {
        const int key = 18;
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetSolidFill(true);
        if (withBorders) {
            int black = System.Drawing.Color.Black.ToArgb();
            style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        }
        return style;
    }

    /// <summary>
    /// Key 19 and no fill: with true it matches CreateQuadBlackNineteen, and with false it returns
    /// a new style with nothing set.
    /// </summary>
    internal static CellStyle2 CreateConditionalLoop(Workbook2 workbook, bool withBorders) {
        const int key = 19;
        CellStyle2 style = new CellStyle2(workbook);
        if (withBorders) {
            int black = System.Drawing.Color.Black.ToArgb();
            style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
            style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        }
        return style;
    }

    /// <summary>
    /// Solid fill plus the four key-12 sides; the fill is the only difference from
    /// CreateQuadBlackTwelve.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackTwelveFlagged(Workbook2 workbook) {
        const int key = 12;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetSolidFill(true);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Calls SetSolidFill and nothing else, so the format flag that CreateFlagged sets is left
    /// untouched.
    /// </summary>
    internal static CellStyle2 CreateFlaggedEmpty(Workbook2 workbook) {
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetSolidFill(true);
        return style;
    }

    /// <summary>
    /// Top and right sides only, both with key 0.
    /// </summary>
    internal static CellStyle2 CreateDoubleCellZero(Workbook2 workbook) {
        const int key = 0;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Borders only the FarRow side, using key 9.
    /// </summary>
    internal static CellStyle2 CreateSingleCellNine(Workbook2 workbook) {
        const int key = 9;
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(FarRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, System.Drawing.Color.Black.ToArgb(), 0d);
        return style;
    }

    /// <summary>
    /// Borders only the BottomRow side, using key 3.
    /// </summary>
    internal static CellStyle2 CreateSingleCellThree(Workbook2 workbook) {
        const int key = 3;
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(BottomRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, System.Drawing.Color.Black.ToArgb(), 0d);
        return style;
    }

    /// <summary>
    /// Starts with the same settings as CreateWhiteFilled (white foreground, solid fill, style-wide
    /// solid kind and black colour) and then adds per-side borders on top, right and left with key
    /// 10. The lower side gets no SetBorder call.
    /// </summary>
    internal static CellStyle2 CreateStyledQuadTen(Workbook2 workbook) {
        const int key = 10;
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetForegroundColor(System.Drawing.Color.White);
        style.GetFormat().SetSolidFill(true);
        style.SetBorderKind(ValueKind2.Solid);
        style.SetBorderColor(System.Drawing.Color.Black);
        int black = System.Drawing.Color.Black.ToArgb();
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Solid fill with lower and left sides, using key 19, the key the four-sided nineteen
    /// factories also pass.
    /// </summary>
    internal static CellStyle2 CreateDoubleCellNineteen(Workbook2 workbook) {
        const int key = 19;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.GetFormat().SetSolidFill(true);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Lower and left sides with no fill and key 6, the same sides as CreateDoubleCellNineteen but
    /// with a different key and no fill.
    /// </summary>
    internal static CellStyle2 CreateDoubleCellSix(Workbook2 workbook) {
        const int key = 6;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Three sides, top, right and FarRow, all with key 16.
    /// </summary>
    internal static CellStyle2 CreateTripleCellSixteen(Workbook2 workbook) {
        const int key = 16;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(FarRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }

    /// <summary>
    /// Makes the same calls as CreateQuadBlackTwelve, but the two bodies are separate, so editing
    /// one leaves the other unchanged.
    /// </summary>
    internal static CellStyle2 CreateQuadBlackTwelveAlt(Workbook2 workbook) {
        const int key = 12;
        int black = System.Drawing.Color.Black.ToArgb();
        CellStyle2 style = new CellStyle2(workbook);
        style.SetBorder(TopRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(RightColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LowerRow, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        style.SetBorder(LeftColumn, RecordTableEnumerator.DecodeString("", key), BorderLineStyle.Solid, black, 0d);
        return style;
    }
}
