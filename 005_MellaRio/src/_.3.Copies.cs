// MirroredShape2, moved unchanged out of _.3.cs: another version of the MirroredShape2 built from its own file (listed in Copies.props).

internal class MirroredShape2 : ShapeBase2
{
    internal MirroredShape2(RenderContext2 context, float left, float top, spr័ shapeData) : base(context, left, top, shapeData)
    {
        if (this.transform.tmy == 4)
        {
            System.Drawing.Drawing2D.Matrix mirror = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, this.transform.ᜣ().Width, 0f);
            this.canvas.ᜁ(mirror);
        }
    }

    internal override void Draw()
    {
        long adjustment;
        if (this.transform.tnk == null || this.transform.tnk.ᜀ.Count <= 0)
        {
            adjustment = 8333L;
        }
        else
        {
            adjustment = System.Convert.ToInt64(this.transform.tnk.ᜀ[0]);
        }

        int keyIndex = 12;
        ChartSeriesValue[] definedNames = new ChartSeriesValue[1];
        definedNames[0] = new ChartSeriesValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), adjustment);

        DataPoint2[] guides = new DataPoint2[12];
        guides[0] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)0, 50000L, -27273042329603L, -27273042329604L, false);
        guides[1] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)11, 0L, 27273042316901L, -27273042329612L, false);
        guides[2] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)0, -27273042329604L, -27273042329613L, 100000L, false);
        guides[3] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)1, -27273042329611L, 0L, -27273042329614L, false);
        guides[4] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)7, -27273042329602L, 2700000L, 0L, false);
        guides[5] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)13, -27273042329614L, 2700000L, 0L, false);
        guides[6] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)1, -27273042329608L, -27273042329616L, 0L, false);
        guides[7] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)1, -27273042329614L, 0L, -27273042329617L, false);
        guides[8] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)1, -27273042329611L, -27273042329617L, -27273042329614L, false);
        guides[9] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)0, -27273042329601L, 1L, 4L, true);
        guides[10] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)0, -27273042329601L, 3L, 4L, true);
        guides[11] = new DataPoint2(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), (sprẙ)0, -27273042329601L, 1L, 2L, true);

        ColorStop[] handles = new ColorStop[3];
        handles[0] = new ColorStop(-27273042329608L, -27273042329609L, -27273042329621L);
        handles[1] = new ColorStop(-27273042329608L, -27273042329611L, -27273042329622L);
        handles[2] = new ColorStop(-27273042329610L, -27273042329607L, -27273042329623L);

        sprṡ[] adjustHandles = new sprṡ[1];
        adjustHandles[0] = new sprṡ(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L);

        ChannelData[] paths = new ChannelData[2];
        TextAlignment[] fillCommands = new TextAlignment[5];
        fillCommands[0] = TextAlignment.ᜁ;
        fillCommands[1] = TextAlignment.ᜃ;
        fillCommands[2] = TextAlignment.ᜂ;
        fillCommands[3] = TextAlignment.ᜃ;
        paths[0] = new ChannelData(fillCommands, new long[]
        {
            -27273042329608L,
            -27273042329609L,
            -27273042329602L,
            -27273042329614L,
            -27273042329622L,
            -27273042329621L,
            -27273042329610L,
            -27273042329615L,
            -27273042329602L,
            -27273042329614L,
            0L,
            -27273042329621L
        }, 0L, 0L, FillMode.ᜁ, false, false);
        TextAlignment[] outlineCommands = new TextAlignment[4];
        outlineCommands[0] = TextAlignment.ᜁ;
        outlineCommands[1] = TextAlignment.ᜃ;
        outlineCommands[2] = TextAlignment.ᜂ;
        outlineCommands[3] = TextAlignment.ᜃ;
        paths[1] = new ChannelData(outlineCommands, new long[]
        {
            -27273042329608L,
            -27273042329609L,
            -27273042329602L,
            -27273042329614L,
            -27273042329622L,
            -27273042329621L,
            -27273042329610L,
            -27273042329615L,
            -27273042329602L,
            -27273042329614L,
            0L,
            -27273042329621L
        }, 0L, 0L, FillMode.ᜀ, true, true);

        FormulaContext formula = new FormulaContext(definedNames, guides, handles, adjustHandles, paths, new PointPair(-27273042329608L, -27273042329619L), new PointPair(-27273042329618L, -27273042329620L));
        formula.ᜀ(ChartPosition.ᜁ);

        float left = this.originalLeft;
        float top = this.originalTop;
        float width = this.transform.ᜏ().Width;
        float height = this.transform.ᜏ().Height;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);

        System.Drawing.Drawing2D.SmoothingMode previousMode = this.canvas.__n01485efd6a05ab365aec7ee8();
        this.canvas.ᜀ(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = BrushFactory3.ᜀ(this.transform.ᜊ());
        System.Drawing.Drawing2D.GraphicsPath[] shapePaths = formula.RenderShapes(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (shapePaths.Length == 0)
        {
            return;
        }

        System.Drawing.Brush brush = BrushFactory3.ᜀ(this.transform.ᜮ(), shapePaths[1]);
        if (!this.transform.ᜮ().ᜂ())
        {
            this.canvas.ᜀ(brush, shapePaths[1]);
        }
        if (!this.transform.ᜊ().ᜊ())
        {
            this.canvas.ᜀ(pen, shapePaths[1]);
        }

        base.DrawText();
        this.canvas.ᜀ(previousMode);
    }
}
