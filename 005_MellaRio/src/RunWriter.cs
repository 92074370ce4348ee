/// <summary>
/// Holds pending text formatting: a base font (CurrentText), a list of text runs, a value, a note,
/// a column index, an anchor, a placement, a scale and a color mode. The ApplyTo overloads push
/// that state onto a cell, a chart node, a reader, a binding handler or an OLE object. When there
/// are several runs, their texts are joined into one string, and each run gets a RichTextRun that
/// records its start offset and length in that string. ResolveFontName fills in a font's name from
/// the workbook context before fonts are written out. Callers fill the state through SetValue,
/// SetText and the setters before calling ApplyTo.
/// </summary>
internal class RunWriter {
    internal bool HasChanges;
    /// <summary>
    /// Base font for the whole text. The cell, chart and OLE overloads create an empty one when it
    /// is null; the first cell overload substitutes its defaultFont argument instead.
    /// </summary>
    internal FontInfo3 CurrentText;
    internal bool IsEnabled;
    internal System.Collections.ArrayList Runs;
    internal string Note;
    internal string Value;
    /// <summary>
    /// -1 means no column index was given; the ApplyTo overloads forward it only when it differs
    /// from -1.
    /// </summary>
    internal int ColumnIndex = -1;
    /// <summary>
    /// Stays true until SetAnchor is called. While it is true, the ApplyTo overloads skip the
    /// anchor, so the target keeps whatever anchor it already has.
    /// </summary>
    internal bool IsNew = true;
    /// <summary>
    /// Cleared by SetPlacement and gates placement like IsNew gates anchor, except in the
    /// BindingHandler overload, which always applies placement.
    /// </summary>
    internal bool IsUnlocked = true;
    private ValueKind3 anchor = ValueKind3.Left;
    /// <summary>
    /// Copied onto each RichTextRun's alha by the first cell overload and the BindingHandler
    /// overload; the other overloads leave it unused.
    /// </summary>
    internal float Scale = -1f;
    private ValueKind3 placement = ValueKind3.Top;
    /// <summary>
    /// Written last by every ApplyTo overload except the BindingHandler one.
    /// </summary>
    internal ColorMode DefaultValue = ColorMode.Automatic;

    [System.Runtime.CompilerServices.SpecialName]
    public ValueKind3 GetAnchor()
    {
        return this.anchor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAnchor(ValueKind3 value)
    {
        this.anchor = value;
        this.IsNew = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ValueKind3 GetPlacement()
    {
        return this.placement;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPlacement(ValueKind3 value)
    {
        this.placement = value;
        this.IsUnlocked = false;
    }

    /// <summary>
    /// Stores value unchanged, removes at most one leading '{' and one trailing '}' from text, then
    /// replaces Runs with a single run. For example, "{abc}" becomes "abc" and "{}" becomes "". A
    /// null text leaves Runs as it was.
    /// </summary>
    internal void SetValue(string value, string text)
    {
        this.Value = value;
        if (text == null)
        {
            return;
        }
        if (text.Length > 0 && text[0] == '{')
        {
            text = text.Substring(1);
        }
        // The length is read after the leading brace is removed, so "{" shrinks to "" and the
        // trailing check is skipped rather than indexing an empty string.
        int length = text.Length;
        if (length > 0 && text[length - 1] == '}')
        {
            text = text.Substring(0, length - 1);
        }
        this.SetText(text);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetText()
    {
        if (this.Runs != null)
        {
            var builder1 = new System.Text.StringBuilder();
            for (int num1 = 0; num1 < this.Runs.Count; ++num1)
            {
                var run = (NamedValue2)this.Runs[num1];
                if (run.hsr != null)
                {
                    builder1.Append(run.hsr);
                }
            }
            return builder1.ToString();
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetText(string text)
    {
        if (text != null)
        {
            var run = new NamedValue2();
            run.hsr = text;
            this.Runs = new System.Collections.ArrayList();
            this.Runs.Add(run);
        }
    }

    /// <summary>
    /// Takes the renderer's DrawingContainer.owb font and passes it to CurrentText.xuz with factor
    /// 1.2 when scaled and 1.0 otherwise. Returns early when the renderer or its font is null.
    /// Every caller in this class makes sure CurrentText is non-null before calling.
    /// </summary>
    internal void ApplyDefaults(SheetRenderer2 renderer, bool scaled)
    {
        if (renderer == null)
        {
            return;
        }
        FontInfo3 font = renderer.DrawingContainer.owb;
        if (font == null)
        {
            return;
        }
        double factor = 1.2;
        if (!scaled)
        {
            factor = 1.0;
        }
        this.CurrentText.xuz(font, factor);
    }

    internal void ApplyTo(FontInfo3 defaultFont, CellData cell, RowCollection rows, bool scaled)
    {
        if (this.CurrentText != null)
        {
            // The defaults and name resolution run only for a font that is already set. A
            // defaultFont taken on the else branch is used as it is.
            this.ApplyDefaults(cell.GetContext(), scaled);
            this.ResolveFontName(this.CurrentText, rows);
        }
        else
        {
            this.CurrentText = defaultFont;
        }
        if (this.ColumnIndex != -1)
        {
            cell.acwi(this.ColumnIndex);
        }
        else if (cell.acvq != null && cell.acvq.tml().ColorModeValue() != RecordKind2.Text)
        {
            cell.acwi(cell.acwh() - 1);
        }
        if (!this.IsNew)
        {
            cell.acwg(this.GetAnchor());
        }
        if (!this.IsUnlocked)
        {
            cell.acwe(this.GetPlacement());
        }
        if (this.Runs != null && this.Runs.Count > 0)
        {
            // A single run writes straight into the cell's own surface. Its font is first merged
            // with CurrentText at factor 1.0, or CurrentText is used when the run has no font.
            if (this.Runs.Count == 1)
            {
                var run = (NamedValue2)this.Runs[0];
                FontInfo3 runFont = run.hsq;
                if (runFont != null)
                {
                    runFont.xuz(this.CurrentText, 1.0);
                }
                else
                {
                    runFont = this.CurrentText;
                }
                FontInfo2 surface = cell.BuildSurface();
                if (runFont != null)
                {
                    this.ResolveFontName(runFont, rows);
                    runFont.xve(surface);
                }
                cell.acwn(run.hsr);
            }
            else
            {
                // Several runs become rich-text entries at running offsets. For example, runs "ab"
                // and "cde" give (0,2) and (2,3) and the cell text "abcde". A run with null text
                // is skipped and does not move the offset.
                cell.acwe(new System.Collections.ArrayList());
                var builder1 = new System.Text.StringBuilder();
                int start = 0;
                for (int num1 = 0; num1 < this.Runs.Count; ++num1)
                {
                    var run = (NamedValue2)this.Runs[num1];
                    if (run.hsr != null)
                    {
                        int length = run.hsr.Length;
                        var textRun = new RichTextRun(start, length, rows, true);
                        textRun.alha = this.Scale;
                        FontInfo3 runFont = run.hsq;
                        if (runFont != null)
                        {
                            run.hsq.xuz(this.CurrentText, 1.0);
                        }
                        else
                        {
                            runFont = this.CurrentText;
                        }
                        var runStyle = new FontInfo2(rows, null, true);
                        // Each run style is seeded from the cell context, using the scaled flag,
                        // before the run font is written over it.
                        CellData.acwe(cell.GetContext(), runStyle, scaled);
                        if (runFont != null)
                        {
                            this.ResolveFontName(runFont, rows);
                            runFont.xuz(runStyle);
                        }
                        textRun.alhd(runStyle);
                        start += length;
                        builder1.Append(run.hsr);
                        cell.acwk().Add(textRun);
                    }
                }
                cell.acwn(builder1.ToString());
            }
        }
        if (this.Value != null)
        {
            cell.__n4e07408562bedb8b60ce05c1(this.Value);
        }
        cell.acwe(this.DefaultValue);
    }

    /// <summary>
    /// Unlike the other cell overload, this one always builds a base font and resolves its name.
    /// When scaled, it calls xve(360) only if xtx does not report the Rotation flag, and it calls
    /// xuw(true) only if xtx does not report the Bold flag.
    /// </summary>
    internal void ApplyTo(CellData cell, RowCollection rows, bool scaled)
    {
        if (this.CurrentText == null)
        {
            this.CurrentText = new FontInfo3();
        }
        this.ApplyDefaults(cell.GetContext(), scaled);
        this.ResolveFontName(this.CurrentText, rows);
        if (scaled && !this.CurrentText.xtx.xvm(FormatFlags2.Rotation))
        {
            this.CurrentText.xve(360);
        }
        if (!this.CurrentText.xtx.xvm(FormatFlags2.Bold))
        {
            this.CurrentText.xuw(true);
        }
        // The base font goes into the cell's existing surface if there is one; otherwise
        // CodeMapper turns it into a resource index for the cell.
        if (cell.ResolveSurface() != null)
        {
            this.CurrentText.xuz(cell.BuildSurface());
        }
        else
        {
            cell.SetResourceIndex(CodeMapper.CollectItemsFrom(this.CurrentText, rows));
        }
        // This overload has no fallback column index when none was given.
        if (this.ColumnIndex != -1)
        {
            cell.acwi(this.ColumnIndex);
        }
        if (!this.IsNew)
        {
            cell.acwg(this.GetAnchor());
        }
        if (!this.IsUnlocked)
        {
            cell.acwe(this.GetPlacement());
        }
        if (this.Runs != null && this.Runs.Count > 0)
        {
            if (this.Runs.Count == 1)
            {
                var run = (NamedValue2)this.Runs[0];
                FontInfo3 runFont = run.hsq;
                if (runFont == null)
                {
                    runFont = this.CurrentText;
                }
                if (runFont != null)
                {
                    this.ResolveFontName(runFont, rows);
                    runFont.xuz(cell.BuildSurface());
                }
                cell.acwn(run.hsr);
            }
            else
            {
                cell.acwe(new System.Collections.ArrayList());
                var builder1 = new System.Text.StringBuilder();
                int start = 0;
                for (int num1 = 0; num1 < this.Runs.Count; ++num1)
                {
                    var run = (NamedValue2)this.Runs[num1];
                    if (run.hsr != null)
                    {
                        int length = run.hsr.Length;
                        var textRun = new RichTextRun(start, length, rows, true);
                        // A run with its own font is merged with CurrentText and written into a
                        // fresh FontInfo2. A run without one gets CurrentText written into the
                        // RichTextRun's own alhf style. Scale is not copied in this overload.
                        if (run.hsq != null)
                        {
                            run.hsq.xuz(this.CurrentText, 1.0);
                            var runStyle = new FontInfo2(rows, null, true);
                            this.ResolveFontName(run.hsq, rows);
                            run.hsq.xuz(runStyle);
                            textRun.alhd(runStyle);
                        }
                        else
                        {
                            this.CurrentText.xuz(textRun.alhf());
                        }
                        start += length;
                        builder1.Append(run.hsr);
                        cell.acwk().Add(textRun);
                    }
                }
                cell.acwn(builder1.ToString());
            }
        }
        if (this.Value != null)
        {
            cell.__n4e07408562bedb8b60ce05c1(this.Value);
        }
        cell.acwe(this.DefaultValue);
    }

    /// <summary>
    /// Fills a font's name through three cases. First, xvc is empty but xuf, xuh or xug is set.
    /// Second, xvc starts with a fixed prefix and equals one of those three. Third, xvc is null and
    /// xuu is set. Each case asks context.aeme.bacf.baca for a name, and only a non-null result is
    /// stored with xuw. The lookup uses the yvk value when it is non-zero and xuz()/xva() when it
    /// is zero.
    /// </summary>
    internal void ResolveFontName(FontInfo3 font, RowCollection rows)
    {
        WorkbookContext context = rows.srt();
        if (string.IsNullOrEmpty(font.xvc()))
        {
            if (!string.IsNullOrEmpty(font.xuf) || !string.IsNullOrEmpty(font.xuh) || !string.IsNullOrEmpty(font.xug))
            {
                string text1;
                // A zero yvk means the lookup falls back to the font's own xuz() and xva() values.
                if ((int)context.aemp().yvk() == 0)
                {
                    text1 = context.aeme.bacf.baca(font.xuz(), font.xva(), font);
                }
                else
                {
                    text1 = context.aeme.bacf.baca(context.aemp().yvk(), font);
                }
                if (text1 != null)
                {
                    font.xuw(text1);
                }
                return;
            }
        }
        else if (font.xvc().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                 && (font.xvc().Equals(font.xuf) || font.xvc().Equals(font.xuh) || font.xvc().Equals(font.xug)))
        {
            string text2;
            // This case checks yvk first. With a zero yvk and a null xuz(), the last branch still
            // calls baca with that zero yvk.
            if ((int)context.aemp().yvk() != 0)
            {
                text2 = context.aeme.bacf.baca(context.aemp().yvk(), font);
            }
            else if (font.xuz() != null)
            {
                text2 = context.aeme.bacf.baca(font.xuz(), font.xva(), font);
            }
            else
            {
                text2 = context.aeme.bacf.baca(context.aemp().yvk(), font);
            }
            if (text2 != null)
            {
                font.xuw(text2);
            }
            return;
        }
        // Reached when an empty xvc has none of xuf, xuh or xug set, or when a non-empty xvc fails
        // the second case. An empty xvc stops here; only a null xvc with a non-null xuu goes on.
        if (font.xvc() != null || font.xuu() == null)
        {
            return;
        }
        // flag1 is false only when xuu, lowercased, equals the fixed string that
        // RecordTableEnumerator.b returns.
        bool flag1 = !(font.xuu().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        string text3;
        if ((int)context.aemp().yvk() == 0)
        {
            text3 = context.aeme.bacf.baca(font.xuz(), font.xva(), flag1);
        }
        else
        {
            text3 = context.aeme.bacf.baca(context.aemp().yvk(), flag1);
        }
        if (text3 != null)
        {
            font.xuw(text3);
        }
    }

    /// <summary>
    /// Applies the state to a chart node. A non-empty Value is set first, and aczq(false) follows
    /// when adac exists. When there is no base font and aday is a CellRecord3, only the runs are
    /// applied, and the method returns before column index, anchor, placement and DefaultValue are
    /// applied.
    /// </summary>
    internal void ApplyTo(ChartNode node, RowCollection rows)
    {
        if (this.Value != null && this.Value != "")
        {
            node.aczw(this.Value);
            if (node.adac() != null)
            {
                node.aczq(false);
            }
        }
        if (this.CurrentText == null)
        {
            if (node.aday() != null && node.aday() is CellRecord3)
            {
                if (this.Runs == null)
                {
                    return;
                }
                // A single run with null text leaves the node without text.
                if (this.Runs.Count == 1)
                {
                    var run = (NamedValue2)this.Runs[0];
                    if (run.hsr == null)
                    {
                        return;
                    }
                    node.aczx(run.hsr);
                    node.aczq(false);
                    FontInfo3 runFont = run.hsq;
                    if (runFont == null)
                    {
                        return;
                    }
                    // With a surface present, the run font is written there and its name is not
                    // resolved. Without one, the name is resolved and a resource index is
                    // registered.
                    if (node.ResolveSurface() != null)
                    {
                        runFont.xuz(node.BuildSurface());
                        return;
                    }
                    this.ResolveFontName(runFont, rows);
                    node.SetResourceIndex(CodeMapper.CollectItemsFrom(runFont, rows));
                    return;
                }
                node.aczx(new System.Collections.ArrayList());
                var builder1 = new System.Text.StringBuilder();
                int start = 0;
                for (int num1 = 0; num1 < this.Runs.Count; ++num1)
                {
                    var run = (NamedValue2)this.Runs[num1];
                    if (run.hsr != null)
                    {
                        int length = run.hsr.Length;
                        var textRun = new RichTextRun(start, length, rows, true);
                        if (run.hsq != null)
                        {
                            var runStyle = new FontInfo2(rows, null, true);
                            this.ResolveFontName(run.hsq, rows);
                            run.hsq.xuz(runStyle);
                            textRun.alhd(runStyle);
                        }
                        start += length;
                        builder1.Append(run.hsr);
                        node.adaa().Add(textRun);
                    }
                }
                // aczq(false) is called only when the joined text is non-empty, so runs that are
                // all null leave the node's flag as it was.
                if (builder1.Length > 0)
                {
                    node.aczq(false);
                }
                node.aczx(builder1.ToString());
                return;
            }
            this.CurrentText = new FontInfo3();
        }
        // From here on CurrentText is non-null, and defaults are always taken unscaled for chart
        // nodes.
        this.ApplyDefaults(node.GetContext(), false);
        this.ResolveFontName(this.CurrentText, rows);
        if (this.ColumnIndex != -1)
        {
            node.aczw(this.ColumnIndex);
        }
        if (!this.IsNew)
        {
            node.aczw(this.GetAnchor());
        }
        if (!this.IsUnlocked)
        {
            node.aczp(this.GetPlacement());
        }
        // With no runs, only the base font is applied. With one run, fonts are applied only if its
        // text is non-null. With several runs, the base font is applied first and then each run.
        if (this.Runs == null)
        {
            if (node.ResolveSurface() != null)
            {
                this.CurrentText.xuz(node.BuildSurface());
            }
            else
            {
                node.SetResourceIndex(CodeMapper.CollectItemsFrom(this.CurrentText, rows));
            }
        }
        else if (this.Runs.Count == 1)
        {
            var run = (NamedValue2)this.Runs[0];
            if (run.hsr != null)
            {
                node.aczx(run.hsr);
                FontInfo3 runFont = run.hsq;
                if (run.hsq == null)
                {
                    runFont = this.CurrentText;
                }
                if (runFont != null)
                {
                    this.ResolveFontName(runFont, rows);
                    if (node.ResolveSurface() != null)
                    {
                        runFont.xuz(node.BuildSurface());
                    }
                    else
                    {
                        node.SetResourceIndex(CodeMapper.CollectItemsFrom(runFont, rows));
                    }
                }
            }
        }
        else
        {
            if (node.ResolveSurface() != null)
            {
                this.CurrentText.xuz(node.BuildSurface());
            }
            else
            {
                node.SetResourceIndex(CodeMapper.CollectItemsFrom(this.CurrentText, rows));
            }
            node.aczx(new System.Collections.ArrayList());
            var text1 = new System.Text.StringBuilder();
            int start = 0;
            for (int num1 = 0; num1 < this.Runs.Count; ++num1)
            {
                var run = (NamedValue2)this.Runs[num1];
                if (run.hsr != null)
                {
                    int length = run.hsr.Length;
                    var textRun = new RichTextRun(start, length, rows, true);
                    if (run.hsq != null)
                    {
                        // In this branch the run font's name is resolved before it is merged with
                        // CurrentText, whereas the cell overloads merge first.
                        this.ResolveFontName(run.hsq, rows);
                        run.hsq.xuz(this.CurrentText, 1.0);
                        var runStyle = new FontInfo2(rows, null, true);
                        run.hsq.xuz(runStyle);
                        textRun.alhd(runStyle);
                    }
                    else
                    {
                        this.CurrentText.xuz(textRun.alhf());
                    }
                    start += length;
                    text1.Append(run.hsr);
                    node.adaa().Add(textRun);
                }
            }
            node.aczx(text1.ToString());
        }
        node.aczw(this.DefaultValue);
    }

    /// <summary>
    /// Forwards the column index, registers the base font (with unscaled defaults but no name
    /// resolution) as a resource index, and then sets DefaultValue.
    /// </summary>
    internal void ApplyTo(CellValueReader reader, SheetRenderer2 renderer, RowCollection rows)
    {
        if (this.ColumnIndex != -1)
        {
            reader.ajoj(this.ColumnIndex);
        }
        if (this.CurrentText != null)
        {
            this.ApplyDefaults(renderer, false);
            reader.ajoe(CodeMapper.CollectItemsFrom(this.CurrentText, rows));
        }
        reader.ajoh(this.DefaultValue);
    }

    /// <summary>
    /// Placement is applied even when SetPlacement was never called. Runs are appended after any
    /// text the handler already holds, so offsets start at that length. For example, existing "Hi"
    /// plus a run "ab" gives a run at (2,2) and the text "Hiab".
    /// </summary>
    internal void ApplyTo(BindingHandler handler, RowCollection rows)
    {
        handler.vbm(this.GetPlacement());
        if (this.CurrentText != null)
        {
            handler.vbv(CodeMapper.CollectItemsFrom(this.CurrentText, rows));
        }
        if (this.Runs != null)
        {
            if (handler.vca() == null)
            {
                handler.vbm(new System.Collections.ArrayList());
            }
            var text1 = new System.Text.StringBuilder();
            int start = 0;
            if (handler.vbt() != null)
            {
                start = handler.vbt().Length;
            }
            for (int num1 = 0; num1 < this.Runs.Count; ++num1)
            {
                var run = (NamedValue2)this.Runs[num1];
                if (run.hsr == null)
                {
                    continue;
                }
                int length = run.hsr.Length;
                var textRun = new RichTextRun(start, length, rows, true);
                textRun.alha = this.Scale;
                FontInfo2 runStyle = null;
                FontInfo3 font = run.hsq;
                if (run.hsq != null)
                {
                    WorkbookContext context = rows.srt();
                    // Inline name resolution that mirrors the first and third cases of
                    // ResolveFontName. The third case here reads its flag from handler.vbw().wtx()
                    // and compares it with a different fixed string. The prefix-matching case is
                    // absent.
                    if (string.IsNullOrEmpty(font.xvc())
                        && (!string.IsNullOrEmpty(font.xuf) || !string.IsNullOrEmpty(font.xuh) || !string.IsNullOrEmpty(font.xug)))
                    {
                        string text2;
                        if ((int)context.aemp().yvk() == 0)
                        {
                            text2 = context.aeme.bacf.baca(run.hsq.xuz(), run.hsq.xva(), font);
                        }
                        else
                        {
                            text2 = context.aeme.bacf.baca(context.aemp().yvk(), font);
                        }
                        if (text2 != null)
                        {
                            run.hsq.xuw(text2);
                        }
                    }
                    else if (run.hsq.xvc() == null && handler.vbw().wtx() != null)
                    {
                        bool flag1 = !(handler.vbw().wtx().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                        string text3;
                        if ((int)context.aemp().yvk() == 0)
                        {
                            text3 = context.aeme.bacf.baca(run.hsq.xuz(), run.hsq.xva(), flag1);
                        }
                        else
                        {
                            text3 = context.aeme.bacf.baca(context.aemp().yvk(), flag1);
                        }
                        if (text3 != null)
                        {
                            run.hsq.xuw(text3);
                        }
                    }
                    // When xvf exists and gxn() is true, the handler's vbw().wtl is copied into
                    // the run font before it is merged with CurrentText.
                    if (run.hsq.xvf() != null && run.hsq.xvf().gxn())
                    {
                        run.hsq.xuz(handler.vbw().wtl);
                    }
                    run.hsq.xuz(this.CurrentText, 1.0);
                    runStyle = new FontInfo2(rows, null, true);
                    run.hsq.xuz(runStyle);
                    textRun.alhd(runStyle);
                }
                else if (this.CurrentText != null)
                {
                    this.CurrentText.xuz(textRun.alhf());
                }
                start += length;
                text1.Append(run.hsr);
                handler.vca().Add(textRun);
                // With no base font, the first run's style supplies the handler's resource index.
                // If run 0 has null text or no font, no later run sets it.
                if (this.CurrentText == null && num1 == 0 && runStyle != null)
                {
                    handler.vbv(CodeMapper.CollectItems(runStyle, rows));
                }
            }
            if (handler.vbt() != null)
            {
                handler.vbv(handler.vbt() + text1.ToString());
            }
            else
            {
                handler.vbv(text1.ToString());
            }
        }
        if (this.Note != null)
        {
            // A note is passed to the handler's vbp() object as a Comment-kind entry.
            handler.vbp().axgf(ValueKind.Comment, this.Note);
        }
    }

    /// <summary>
    /// Applies the state to an OLE object. Value is passed to SetEncodedData, and the first run's
    /// text becomes the ProgId. Only the first run is consulted; any further runs are ignored, and
    /// no font name is resolved here.
    /// </summary>
    internal void ApplyTo(OleObject target, RowCollection rows)
    {
        if (this.Value != null)
        {
            target.SetEncodedData(this.Value);
        }
        if (this.CurrentText == null)
        {
            this.CurrentText = new FontInfo3();
        }
        this.ApplyDefaults(target.GetContext(), false);
        if (this.ColumnIndex != -1)
        {
            target.ApplyRotation(this.ColumnIndex);
        }
        if (!this.IsNew)
        {
            target.Anchor(this.GetAnchor());
        }
        if (!this.IsUnlocked)
        {
            target.Placement(this.GetPlacement());
        }
        if (this.Runs != null)
        {
            var run = (NamedValue2)this.Runs[0];
            if (run.hsr != null)
            {
                target.ProgId(run.hsr);
                FontInfo3 runFont = run.hsq;
                if (run.hsq == null)
                {
                    runFont = this.CurrentText;
                }
                if (runFont != null)
                {
                    if (target.ResolveSurface() != null)
                    {
                        runFont.xuz(target.BuildSurface());
                    }
                    else
                    {
                        target.SetResourceIndex(CodeMapper.CollectItemsFrom(runFont, rows));
                    }
                }
            }
        }
        else if (target.ResolveSurface() != null)
        {
            this.CurrentText.xuz(target.BuildSurface());
        }
        else
        {
            target.SetResourceIndex(CodeMapper.CollectItemsFrom(this.CurrentText, rows));
        }
        target.Format(this.DefaultValue);
    }
}
