/// <summary>
/// Draws a preset shape from a formula-driven geometry description instead of a hand-built polygon.
/// It reads three adjustment values and places them in a formula table alongside 45 guide records,
/// five coordinate triples, three handle layouts and three path descriptions. All of these go into
/// a ShapeGeometry, which turns them into GDI+ paths sized to the shape's bounds. Each returned
/// path is then filled and stroked with anti-aliasing switched on. The base content is drawn last,
/// and the previous smoothing mode is restored.
/// </summary>
internal class ChartRenderer2 : ShapePainter2 {
    internal ChartRenderer2(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3) {
    }
    internal override void Draw() {
        System.Drawing.Drawing2D.SmoothingMode smoothingOld;
        long longLocalGdR;
        long longLocalS;
        long longLocalS2;
        ShapeGeometry objectShape;
        System.Drawing.Pen objectPen;
        float floatLocalX;
        float floatLocalY;
        float floatLocalW;
        float floatLocalH;
        System.Drawing.RectangleF objectBounds;
        System.Drawing.Drawing2D.GraphicsPath[] aryPath;
        int intLocalLen;
        int intI;
        System.Drawing.Brush objectBrush;
        Snapshot[] aryFormula;
        CoordinateTriple[] aryGuideList;
        AxisLayout[] aryAdjustHandle;
        ChartSeriesData[] aryPath2;
        SegmentRecord[] aryData;
        System.Drawing.RectangleF objectTempBounds;
        System.Drawing.RectangleF objectTempBounds2;
        // The three inputs are zeroed first and then always overwritten by one of the branches
        // below, so every later read sees an assigned value.
        longLocalGdR = 0L;
        longLocalS = 0L;
        longLocalS2 = 0L;
        // With no adjustment object at all, the three inputs take the default raw values 25000,
        // 50000 and 25000.
        if (Shape.Adjustments == null)
        {
            longLocalGdR = 25000L;
            longLocalS = 50000L;
            longLocalS2 = 25000L;
        }
        else
        {
            // An adjustment list that exists but is empty gets the same defaults as a missing one,
            // so both cases render the same shape.
            if (Shape.Adjustments.Values.Count <= 0)
            {
                longLocalGdR = 25000L;
                longLocalS = 50000L;
                longLocalS2 = 25000L;
            }
            else
            {
                // Indices 0, 1 and 2 are read whenever the list holds at least one entry. The
                // values stay raw integers and are not divided by 100000 as the other painters do,
                // because they are handed to the formula table unchanged.
                longLocalGdR = System.Convert.ToInt64(Shape.Adjustments.Values[0]);
                longLocalS = System.Convert.ToInt64(Shape.Adjustments.Values[1]);
                longLocalS2 = System.Convert.ToInt64(Shape.Adjustments.Values[2]);
            }
        }
        // The three Snapshot entries keep the adjustment order 0, 1, 2. Moving an entry changes
        // which input each later formula receives.
        aryFormula = new Snapshot[3];
        aryFormula[0] = new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), longLocalGdR);
        aryFormula[1] = new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), longLocalS);
        aryFormula[2] = new Snapshot(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), longLocalS2);
        // The 45 records form the guide table: each pairs a ContentKind operation with three
        // operands. Their positions are fixed, so inserting or removing a record shifts every
        // entry after it.
        aryData = new SegmentRecord[45];
        aryData[0] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, 50000L, -27273042329602L, -27273042329604L, false);
        aryData[1] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.Pin, 0L, 27273042316902L, -27273042329612L, false);
        aryData[2] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.Pin, 0L, 27273042316901L, 100000L, false);
        aryData[3] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false);
        aryData[4] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
        aryData[5] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false);
        aryData[6] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329653L, 0L, -27273042329617L, false);
        aryData[7] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329618L, 2L, 1L, false);
        aryData[8] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false);
        aryData[9] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false);
        aryData[10] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false);
        // SquareRoot records fill only their first operand and leave the other two at zero.
        aryData[11] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.SquareRoot, -27273042329622L, 0L, 0L, false);
        aryData[12] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329623L, -27273042329603L, -27273042329619L, false);
        aryData[13] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false);
        aryData[14] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.Pin, 0L, 27273042316903L, -27273042329625L, false);
        aryData[15] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329604L, 27273042316903L, 100000L, false);
        aryData[16] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false);
        aryData[17] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329603L, -27273042329603L, 1L, false);
        aryData[18] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false);
        aryData[19] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false);
        // Like the record at index 11, this SquareRoot record uses a single operand.
        aryData[20] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.SquareRoot, -27273042329631L, 0L, 0L, false);
        aryData[21] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329603L, false);
        aryData[22] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false);
        aryData[23] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false);
        aryData[24] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false);
        aryData[25] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329636L, 1L, 2L, false);
        aryData[26] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false);
        aryData[27] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false);
        aryData[28] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329616L, 1L, 2L, false);
        aryData[29] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329610L, 0L, -27273042329640L, false);
        aryData[30] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329611L, 0L, -27273042329627L, false);
        // ArcTan records use their first two operands and set the third to zero.
        aryData[31] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.ArcTan, -27273042329627L, -27273042329633L, 0L, false);
        aryData[32] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, 0L, 0L, -27273042329643L, false);
        aryData[33] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329611L, 0L, -27273042329624L, false);
        aryData[34] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false);
        aryData[35] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329615L, 1L, 2L, false);
        // This is the second of the two ArcTan records in the table, with the same two-operand
        // layout.
        aryData[36] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.ArcTan, -27273042329624L, -27273042329647L, 0L, false);
        aryData[37] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329654L, -27273042329643L, 0L, false);
        aryData[38] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329654L, 0L, -27273042329648L, false);
        aryData[39] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329648L, 0L, -27273042329655L, false);
        aryData[40] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.AddSubtract, -27273042329655L, -27273042329648L, 0L, false);
        // The last four records, at indices 41 to 44, pass true as the final argument. Indices 0
        // to 40 all pass false.
        aryData[41] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true);
        aryData[42] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        aryData[43] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        aryData[44] = new SegmentRecord(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString(string.Empty, 3), ContentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        // Five coordinate triples. The last sets its third value to zero, while the other four use
        // a non-zero third entry.
        aryGuideList = new CoordinateTriple[5];
        aryGuideList[0] = new CoordinateTriple(-27273042329646L, -27273042329609L, -27273042329654L);
        aryGuideList[1] = new CoordinateTriple(-27273042329647L, -27273042329611L, -27273042329655L);
        aryGuideList[2] = new CoordinateTriple(-27273042329638L, -27273042329642L, -27273042329655L);
        aryGuideList[3] = new CoordinateTriple(-27273042329641L, -27273042329611L, -27273042329655L);
        aryGuideList[4] = new CoordinateTriple(-27273042329639L, -27273042329642L, 0L);
        // Three handle layouts. Each one fills only one of its two groups of three slots and puts
        // long.MaxValue in the other group: the first two set the leading group and the third sets
        // the second group. The two trailing arguments are set in every entry.
        aryAdjustHandle = new AxisLayout[3];
        aryAdjustHandle[0] = new AxisLayout(false, 27273042316901L, 0L, 27273042316902L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L);
        aryAdjustHandle[1] = new AxisLayout(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329611L);
        aryAdjustHandle[2] = new AxisLayout(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L);
        // The three paths follow one rule: their value arrays hold two entries per MoveTo or
        // LineTo, four per ArcTo and none per Close. With this rule the lengths come to 18, 12 and
        // 30, so a command added or removed needs a matching change in its value array.
        aryPath2 = new ChartSeriesData[3];
        // Path 0 is a closed outline of lines and two arcs, filled with FillMode4.Normal.
        aryPath2[0] = new ChartSeriesData(new CommentVisibility[8] {
                     CommentVisibility.MoveTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.Close
                }, new long[] { -27273042329641L, -27273042329611L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329649L, -27273042329644L, -27273042329628L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329654L, -27273042329643L, -27273042329639L, -27273042329642L }, 0L, 0L, FillMode4.Normal, false, false);
        // Path 1 is closed and filled with FillMode4.DarkenLess. Its first eleven values are the
        // same as the first eleven of path 2.
        aryPath2[1] = new ChartSeriesData(new CommentVisibility[5] {
                     CommentVisibility.MoveTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.Close
                }, new long[] { -27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329650L, -27273042329651L, -27273042329608L, -27273042329611L, -27273042329618L, -27273042329603L, -27273042329656L, -27273042329652L }, 0L, 0L, FillMode4.DarkenLess, false, false);
        // Path 2 has no Close command, uses FillMode4.None and passes true where the other two
        // pass false. Its values repeat the start of path 1 and the whole value list of path 0, so
        // editing a shared value in one array but not the others makes the paths disagree.
        aryPath2[2] = new ChartSeriesData(new CommentVisibility[11] {
                     CommentVisibility.MoveTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.ArcTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.LineTo
                    ,CommentVisibility.ArcTo
                }, new long[] { -27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329650L, -27273042329651L, -27273042329608L, -27273042329611L, -27273042329618L, -27273042329603L, -27273042329656L, -27273042329655L, -27273042329628L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329654L, -27273042329643L, -27273042329639L, -27273042329642L, -27273042329641L, -27273042329611L, -27273042329638L, -27273042329642L, -27273042329634L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329649L, -27273042329644L }, 0L, 0L, FillMode4.None, true, false);
        // The geometry gathers every table built above, plus two value ranges, into one object
        // that BuildPaths later evaluates.
        objectShape = new ShapeGeometry(aryFormula, aryData, aryGuideList, aryAdjustHandle, aryPath2, new ValueRange(-27273042329608L, -27273042329609L), new ValueRange(-27273042329610L, -27273042329611L));
        objectShape.State(RenderMode.Default);
        // The position comes from OriginX and OriginY, while the width and height come from the
        // shape's own bounds.
        floatLocalX = OriginX;
        floatLocalY = OriginY;
        objectTempBounds = Shape.GetBounds();
        floatLocalW = objectTempBounds.Width;
        objectTempBounds2 = Shape.GetBounds();
        floatLocalH = objectTempBounds2.Height;
        objectBounds = new System.Drawing.RectangleF(floatLocalX, floatLocalY, floatLocalW, floatLocalH);
        // The current smoothing mode is saved so it can be restored once the paths and content
        // have been drawn.
        smoothingOld = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // A single pen is created from the shape's line settings and reused for every path in the
        // loop.
        objectPen = LabelLayout3.CreatePen(Shape.GetLine());
        // BuildPaths scales the geometry to the target rectangle and returns one GraphicsPath per
        // path description.
        aryPath = objectShape.BuildPaths(objectBounds.X, objectBounds.Y, objectBounds.Width, objectBounds.Height);
        intLocalLen = aryPath.Length;
        // With no paths there is nothing to fill or stroke, and the method returns before
        // DrawContent is reached.
        if (intLocalLen == 0)
        {
            return;
        }
        for (intI = 0; intI < intLocalLen; intI++)
        {
            // The fill comes before the stroke, so the outline is painted on top of the filled
            // area.
            if (!Shape.GetFill().IsNoFill())
            {
                // A new brush is made for each path because CreatePathBrush takes the path itself
                // as an argument.
                objectBrush = LabelLayout3.CreatePathBrush(Shape.GetFill(), aryPath[intI]);
                Graphics.FillPath(objectBrush, aryPath[intI]);
            }
            // The stroke is skipped when the line is set to none. The fill check above works the
            // same way, independently of it.
            if (!Shape.GetLine().IsNoLine())
            {
                Graphics.DrawPath(objectPen, aryPath[intI]);
            }
        }
        // The shape's content is drawn after every path, so it appears above the fill and the
        // outline.
        base.DrawContent();
        // The smoothing mode saved earlier is put back, so later drawing on the same Graphics is
        // unaffected.
        Graphics.SetSmoothingMode(smoothingOld);
    }
}
