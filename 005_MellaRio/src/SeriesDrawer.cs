/// <summary>
/// Draws a shape by handing a formula-based geometry to FormulaContext and then filling and
/// stroking every path it produces. The constructor mirrors the shared canvas according to the
/// transform's flip kind, in the same way as MirroredShape. Draw builds the geometry tables from
/// scratch on each call, seeding them with the first adjust value, and renders them into a
/// rectangle at the original left and top with the frame's size. It draws with anti-aliasing, then
/// draws the text through the base class and restores the previous smoothing mode.
/// </summary>
internal class SeriesDrawer : ShapeBase2
{
    internal SeriesDrawer(RenderContext2 drawData, float diagramX, float diagramY, ShapeInfo slideRun) : base(drawData, diagramX, diagramY, slideRun)
    {
        System.Drawing.Drawing2D.Matrix matrix;
        // The flip cases match MirroredShape. Value 3 mirrors both axes, 2 mirrors the vertical
        // axis, 4 mirrors the horizontal axis, and 1 or any unlisted value adds no transform.
        switch (this.transform.FlipKind)
        {
            case 3:
                matrix = new System.Drawing.Drawing2D.Matrix(- 1.0f, 0.0f, 0.0f, - 1.0f, this.transform.GetBounds().Width, this.transform.GetBounds().Height);
                this.canvas.MultiplyTransform(matrix);
            break;
            case 2:
                matrix = new System.Drawing.Drawing2D.Matrix(1.0f, 0.0f, 0.0f, - 1.0f, 0.0f, this.transform.GetBounds().Height);
                this.canvas.MultiplyTransform(matrix);
            break;
            case 4:
                matrix = new System.Drawing.Drawing2D.Matrix(- 1.0f, 0.0f, 0.0f, 1.0f, this.transform.GetBounds().Width, 0.0f);
                this.canvas.MultiplyTransform(matrix);
            break;
            case 1:
                break;
        }
    }

    /// <summary>
    /// The steps run in a fixed order: build the tables, create the FormulaContext, set its
    /// position, render it into the frame rectangle, fill and stroke each path, then draw the text.
    /// </summary>
    internal override void Draw()
    {
        System.Drawing.Drawing2D.SmoothingMode initialSmoothingMode;
        System.Drawing.Pen pen;
        System.Drawing.Drawing2D.GraphicsPath[] path;
        int numberOfGraphicsPathInArrayPath;
        long AdjustValue1;
        FormulaContext formulaContext;
        float x;
        float y;
        float width;
        float height;
        System.Drawing.RectangleF rect;
        System.Drawing.Brush brush;
        int stringKey = 0;
        // Only the first adjust value is read. A null list or an empty list gives 100000, and any
        // extra values are ignored.
        if (this.transform.AdjustValues != null)
        {
            if (this.transform.AdjustValues.Values.Count > 0)
            {
                AdjustValue1 = System.Convert.ToInt64(this.transform.AdjustValues.Values[0]);
            }
            else
            {
                AdjustValue1 = 100000L;
            }
        }
        else
        {
            AdjustValue1 = 100000L;
        }
        // The single adjust entry carries AdjustValue1 into the formula tables, so it is the only
        // input here that varies between shapes.
        ChartSeriesValue[] formulaAdjustValues = new ChartSeriesValue[] { new ChartSeriesValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), AdjustValue1) };
        // Each of the 23 guides pairs a FormulaOperator with three operands and a flag. The first
        // guide is a Pin whose bounds of 0 and 200000 are the same limits the handle below
        // carries.
        DataPoint2[] formulaGuides = new DataPoint2[]
        {
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.Pin, 0L, 27273042316901L, 200000L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.SquareRoot, 2L, 0L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329630L, -27273042329613L, 1L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329631L, -27273042329613L, 1L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329614L, -27273042329612L, 100000L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329615L, -27273042329612L, 100000L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.Cosine, -27273042329616L, 2700000L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.Sine, -27273042329617L, 2700000L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddDivide, -27273042329606L, -27273042329620L, 2L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddDivide, -27273042329607L, -27273042329621L, 2L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.Cosine, -27273042329630L, 2700000L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.Sine, -27273042329631L, 2700000L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddSubtract, -27273042329606L, 0L, -27273042329624L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddSubtract, -27273042329606L, -27273042329624L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddSubtract, -27273042329607L, 0L, -27273042329625L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.AddSubtract, -27273042329607L, -27273042329625L, 0L, false),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("", stringKey), FormulaOperator.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        ColorStop[] formulaStops = new ColorStop[] { new ColorStop(-27273042329610, -27273042329607, 0), new ColorStop(-27273042329627, -27273042329629, -27273042329632), new ColorStop(-27273042329606, -27273042329611, -27273042329632), new ColorStop(-27273042329626, -27273042329629, -27273042329632), new ColorStop(-27273042329608, -27273042329607, -27273042329633), new ColorStop(-27273042329626, -27273042329628, -27273042329634), new ColorStop(-27273042329606, -27273042329609, -27273042329634), new ColorStop(-27273042329620, -27273042329621, -27273042329634) };
        // The one handle is limited to the range 0 to 200000, matching the Pin guide. The three
        // long.MaxValue arguments fill the remaining limit slots.
        AdjustHandle[] formulaHandles = new AdjustHandle[] { new AdjustHandle(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L) };
        // The command array and the values array together make up the single path. The values are
        // consumed alongside the commands, so their order matters.
        TextAlignment[] pathCommands = new TextAlignment[7];
        pathCommands[0] = TextAlignment.Left;
        pathCommands[1] = TextAlignment.Center;
        pathCommands[2] = TextAlignment.Right;
        pathCommands[3] = TextAlignment.Right;
        pathCommands[4] = TextAlignment.Center;
        pathCommands[5] = TextAlignment.Center;
        long[] pathValues = new long[] { - 27273042329608, - 27273042329607, - 27273042329630, - 27273042329631, - 27273042329633, - 27273042329632, - 27273042329622, - 27273042329609, - 27273042329620, - 27273042329621, - 27273042329610, - 27273042329623, - 27273042329610, - 27273042329607, - 27273042329630, - 27273042329631, 0, - 27273042329632, - 27273042329630, - 27273042329631, - 27273042329632, - 27273042329632 };
        // The one ChannelData path is passed with Normal fill mode and two true flags.
        ChannelData[] formulaPaths = new ChannelData[] { new ChannelData(pathCommands, pathValues, 0L, 0L, FillMode.Normal, true, true) };
        formulaContext = new FormulaContext(formulaAdjustValues, formulaGuides, formulaStops, formulaHandles, formulaPaths, new PointPair(- 27273042329626, - 27273042329628), new PointPair(- 27273042329627, - 27273042329629));
        // The position must be applied before RenderShapes, which uses the context as configured
        // at that point.
        formulaContext.ApplyPosition(ChartPosition.Center);
        // The rectangle starts at originalLeft and originalTop from the base class and takes its
        // size from the transform's frame, not its bounds.
        x = this.originalLeft;
        y = this.originalTop;
        width = this.transform.GetFrame().Width;
        height = this.transform.GetFrame().Height;
        rect = new System.Drawing.RectangleF(x, y, width, height);
        // The current mode is saved first so it can be restored after drawing.
        initialSmoothingMode = this.canvas.GetSmoothingMode();
        this.canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // One pen is built from the line settings before the loop and shared by every path.
        pen = BrushFactory3.CreatePen(this.transform.GetLine());
        path = formulaContext.RenderShapes(rect.X, rect.Y, rect.Width, rect.Height);
        numberOfGraphicsPathInArrayPath = path.Length;
        // If rendering yields no paths, the method returns here, so nothing is filled, stroked or
        // labelled.
        if (numberOfGraphicsPathInArrayPath == 0)
        {
            return;
        }
        // For each path, the fill comes first and the stroke second, so the outline is drawn on
        // top. Each step runs only when its fill or line is not None.
        for (int numberOfLoop = 0; numberOfLoop < numberOfGraphicsPathInArrayPath; numberOfLoop++)
        {
            if (!this.transform.GetFill().IsNone())
            {
                // A new brush is created for each path from the fill settings and that path's own
                // geometry.
                brush = BrushFactory3.CreateBrush(this.transform.GetFill(), path[numberOfLoop]);
                this.canvas.FillPath(brush, path[numberOfLoop]);
            }
            if (!this.transform.GetLine().IsNone())
            {
                this.canvas.DrawPath(pen, path[numberOfLoop]);
            }
        }
        // SeriesDrawer has no DrawText of its own, so this runs ShapeBase2's text drawing after
        // all paths are painted.
        base.DrawText();
        // Restores the smoothing mode saved before drawing, so later users of the canvas see the
        // previous setting.
        this.canvas.SetSmoothingMode(initialSmoothingMode);
    }
}
