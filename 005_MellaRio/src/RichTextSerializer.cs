/// <summary>
/// Holds rich text as a list of runs and writes it, with its formatting, onto cell, border-option,
/// view, sheet-attribute and chart-shape targets. Each run pairs a string (hvn) with an optional
/// FontFormat (hvm), and one base fontFormat sits beside them with a style index, two alignments
/// and a protection kind. ParseText or the Text setter fill the runs. The Write methods turn the
/// runs into TextRun2 objects whose start offsets are running sums of run lengths, and set the
/// joined string on the target. Before a format goes out, ApplyStyle copies the context font onto
/// the base and WriteFormat resolves its PendingValue; these steps change stored state, so repeated
/// writes do not start from the same state.
/// </summary>
internal class RichTextSerializer
{
    /// <summary>
    /// A value of -1 means no style index; every writer passes it on only when it is not -1.
    /// </summary>
    internal int styleIndex = -1;
    internal bool isDirty;
    /// <summary>
    /// Starts true and is cleared by the HorizontalAlignment setter. Writers push the horizontal
    /// alignment only while this is false, so true means the property was never assigned.
    /// </summary>
    internal bool isAlignmentSet = true;
    /// <summary>
    /// Cleared by the VerticalAlignment setter and checked the same way. WriteSheet ignores it and
    /// always writes the vertical alignment.
    /// </summary>
    internal bool isFormatSet = true;
    private LineStyle3 horizontalAlignment = LineStyle3.General;
    /// <summary>
    /// Copied into amlp of every TextRun2 built by WriteRuns and WriteSheet; the other writers
    /// leave amlp alone.
    /// </summary>
    internal float scaleFactor = -1f;
    private LineStyle3 verticalAlignment = LineStyle3.Bottom;
    /// <summary>
    /// Base format for the whole text. It is merged into run formats and used for runs that have
    /// none. WriteFormatted, WriteShape and most paths of WriteCell create it when it is null.
    /// </summary>
    internal FontFormat fontFormat;
    internal bool hasOverride;
    /// <summary>
    /// RunInfo entries in order. Null means there is no run list. Entries whose hvn is null are
    /// skipped, do not advance the offset, and add nothing to the joined text.
    /// </summary>
    internal System.Collections.ArrayList runs;
    /// <summary>
    /// Written as the last step by WriteRuns, WriteFormatted, WriteShape and the main path of
    /// WriteCell, and by WriteRow as Palette.
    /// </summary>
    internal ProtectionKind emptyValueKind = ProtectionKind.Default;
    /// <summary>
    /// Read only by WriteSheet, which stores it under ElementKind.Label.
    /// </summary>
    internal string label;
    /// <summary>
    /// Raw value from ParseText, set on the target before or after the runs depending on the
    /// writer. WriteCell skips it when it is empty.
    /// </summary>
    internal string text;

    public LineStyle3 HorizontalAlignment
    {
        get
        {
            return this.horizontalAlignment;
        }
        set
        {
            this.horizontalAlignment = value;
            // Cleared even when the assigned value equals the current one, so any assignment
            // forces a write.
            this.isAlignmentSet = false;
        }
    }

    public LineStyle3 VerticalAlignment
    {
        get
        {
            return this.verticalAlignment;
        }
        set
        {
            this.verticalAlignment = value;
            this.isFormatSet = false;
        }
    }

    /// <summary>
    /// Stores value unchanged in text. It then strips at most one leading '{' and one trailing '}'
    /// from content and replaces runs with a single run. For example "{{ab}" becomes "{ab", and
    /// "{}" becomes an empty run. Null content keeps the existing runs.
    /// </summary>
    internal void ParseText(string value, string content)
    {
        this.text = value;
        if (content == null)
        {
            return;
        }
        if (content.Length > 0 && content[0] == '{')
        {
            content = content.Substring(1);
        }
        // Measured after the first strip, so "{" becomes "" and the trailing check is skipped.
        int length = content.Length;
        if (length > 0 && content[length - 1] == '}')
        {
            content = content.Substring(0, length - 1);
        }
        this.Text = content;
    }

    /// <summary>
    /// Joins the hvn of each run and skips nulls. It returns null when runs is null and "" when the
    /// list is empty. It does not invert ParseText, because the braces and the formats are not
    /// restored.
    /// </summary>
    internal string Text
    {
        get
        {
            if (this.runs == null)
            {
                return null;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int index = 0; index < this.runs.Count; index++)
            {
                RunInfo run = (RunInfo)this.runs[index];
                if (run.hvn != null)
                {
                    builder.Append(run.hvn);
                }
            }
            return builder.ToString();
        }
        set
        {
            if (value == null)
            {
                // A null value keeps the current runs instead of clearing them.
                return;
            }
            RunInfo run = new RunInfo();
            run.hvn = value;
            // Builds a new list, so any earlier runs and their per-run formats are dropped.
            this.runs = new System.Collections.ArrayList();
            this.runs.Add(run);
        }
    }

    /// <summary>
    /// Copies context.rmr.pgj onto the base fontFormat with factor 1.2 when scaled, otherwise 1. It
    /// does nothing when the context or that font is null. Callers in this class make sure
    /// fontFormat exists before calling.
    /// </summary>
    internal void ApplyStyle(WorkbookContext2 context, bool scaled)
    {
        if (context == null)
        {
            return;
        }
        FontFormat source = context.rmr.pgj;
        if (source == null)
        {
            return;
        }
        double scale = scaled ? 1.2 : 1d;
        this.fontFormat.CopyFrom(source, scale);
    }

    internal void WriteRuns(FontFormat format, CellInfo3 cell, Workbook2 workbook, bool scaled)
    {
        // With an own base format, it is styled from the cell's context and resolved. Otherwise
        // the given format is adopted by reference and used unchanged.
        if (this.fontFormat != null)
        {
            this.ApplyStyle(cell.rkv(), scaled);
            this.WriteFormat(this.fontFormat, workbook);
        }
        else
        {
            this.fontFormat = format;
        }
        if (this.styleIndex != -1)
        {
            cell.adxz(this.styleIndex);
        }
        else if (cell.adxh != null && cell.adxh.tyb().rpx() != TokenKind5.Formula)
        {
            cell.adxz(cell.adxy() - 1);
        }
        if (!this.isAlignmentSet)
        {
            cell.adxx(this.HorizontalAlignment);
        }
        if (!this.isFormatSet)
        {
            cell.adxv(this.VerticalAlignment);
        }
        if (this.runs != null && this.runs.Count > 0)
        {
            // Single run. Its own format first receives the base through CopyFrom, which changes
            // the stored RunInfo in place. Without its own format the base is used. It is then
            // resolved and passed to ReadFrom with the cell's font object.
            if (this.runs.Count == 1)
            {
                RunInfo first = (RunInfo)this.runs[0];
                FontFormat runFormat = first.hvm;
                if (runFormat != null)
                {
                    runFormat.CopyFrom(this.fontFormat, 1d);
                }
                else
                {
                    runFormat = this.fontFormat;
                }
                FontInfo4 font = cell.__n2c624232cdd221771294dfbb();
                if (runFormat != null)
                {
                    this.WriteFormat(runFormat, workbook);
                    runFormat.ReadFrom(font);
                }
                cell.adyf(first.hvn);
            }
            else
            {
                // Two or more runs. The cell gets a fresh list, and each run becomes a TextRun2 at
                // the running offset. For example, runs "ab" and "cde" give (0,2) and (2,3), and
                // the cell text "abcde".
                cell.adxx(new System.Collections.ArrayList());
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                int start = 0;
                for (int index = 0; index < this.runs.Count; index++)
                {
                    RunInfo run = (RunInfo)this.runs[index];
                    if (run.hvn == null)
                    {
                        continue;
                    }
                    int length = run.hvn.Length;
                    TextRun2 textRun = new TextRun2(start, length, workbook, true);
                    textRun.amlp = this.scaleFactor;
                    FontFormat runFormat = run.hvm;
                    if (runFormat != null)
                    {
                        run.hvm.CopyFrom(this.fontFormat, 1d);
                    }
                    else
                    {
                        runFormat = this.fontFormat;
                    }
                    // Each run gets its own FontInfo4, seeded through CellInfo3.adxx from the
                    // cell's context and the scaled flag. The run's format is then written over
                    // it.
                    FontInfo4 font = new FontInfo4(workbook, (object)null, true);
                    CellInfo3.adxx(cell.rkv(), font, scaled);
                    if (runFormat != null)
                    {
                        this.WriteFormat(runFormat, workbook);
                        runFormat.WriteTo(font);
                    }
                    textRun.amls(font);
                    start += length;
                    builder.Append(run.hvn);
                    cell.adyb().Add(textRun);
                }
                cell.adyf(builder.ToString());
            }
        }
        if (this.text != null)
        {
            // Written after the runs, so text is the last value set through adxv.
            cell.adxv(this.text);
        }
        cell.adxx(this.emptyValueKind);
    }

    /// <summary>
    /// Always works from a base format, creating one if needed. The base is styled and resolved and
    /// given defaults: height 360 when scaled, and locked. It is then stored on the cell, as a new
    /// item when rlc() is null or into the existing font otherwise.
    /// </summary>
    internal void WriteFormatted(CellInfo3 cell, Workbook2 workbook, bool scaled)
    {
        if (this.fontFormat == null)
        {
            this.fontFormat = new FontFormat();
        }
        this.ApplyStyle(cell.rkv(), scaled);
        this.WriteFormat(this.fontFormat, workbook);
        // The ChangeTracker check keeps an explicitly set height or lock state from being
        // overwritten by these defaults.
        if (scaled && !this.fontFormat.ChangeTracker.yrx(ExtendedFlags.Height))
        {
            this.fontFormat.Height(360);
        }
        if (!this.fontFormat.ChangeTracker.yrx(ExtendedFlags.Locked))
        {
            this.fontFormat.Locked(true);
        }
        if (cell.rlc() == null)
        {
            cell.rle(CodeTranslator.AppendNewItem(this.fontFormat, workbook));
        }
        else
        {
            this.fontFormat.WriteTo(cell.__n2c624232cdd221771294dfbb());
        }
        if (this.styleIndex != -1)
        {
            cell.adxz(this.styleIndex);
        }
        if (!this.isAlignmentSet)
        {
            cell.adxx(this.HorizontalAlignment);
        }
        if (!this.isFormatSet)
        {
            cell.adxv(this.VerticalAlignment);
        }
        if (this.runs != null && this.runs.Count > 0)
        {
            // Unlike WriteRuns, a single run's own format is not merged with the base; it is
            // resolved and written straight to the cell font.
            if (this.runs.Count == 1)
            {
                RunInfo first = (RunInfo)this.runs[0];
                FontFormat runFormat = first.hvm;
                if (runFormat == null)
                {
                    runFormat = this.fontFormat;
                }
                if (runFormat != null)
                {
                    this.WriteFormat(runFormat, workbook);
                    runFormat.WriteTo(cell.__n2c624232cdd221771294dfbb());
                }
                cell.adyf(first.hvn);
            }
            else
            {
                cell.adxx(new System.Collections.ArrayList());
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                int start = 0;
                for (int index = 0; index < this.runs.Count; index++)
                {
                    RunInfo run = (RunInfo)this.runs[index];
                    if (run.hvn == null)
                    {
                        continue;
                    }
                    int length = run.hvn.Length;
                    TextRun2 textRun = new TextRun2(start, length, workbook, true);
                    // A run without its own format gets the base written into textRun.amlu(). A
                    // run with one gets the base copied in first, is then resolved, and is written
                    // into a new FontInfo4 attached through amls.
                    if (run.hvm == null)
                    {
                        this.fontFormat.WriteTo(textRun.amlu());
                    }
                    else
                    {
                        run.hvm.CopyFrom(this.fontFormat, 1d);
                        FontInfo4 font = new FontInfo4(workbook, (object)null, true);
                        this.WriteFormat(run.hvm, workbook);
                        run.hvm.WriteTo(font);
                        textRun.amls(font);
                    }
                    start += length;
                    builder.Append(run.hvn);
                    cell.adyb().Add(textRun);
                }
                cell.adyf(builder.ToString());
            }
        }
        if (this.text != null)
        {
            cell.adxv(this.text);
        }
        cell.adxx(this.emptyValueKind);
    }

    /// <summary>
    /// Resolves format.PendingValue through context.afnz.bbnd.bbmz. An existing non-empty value is
    /// redone only when it starts with a fixed prefix and equals Identifier, Comment or Alias. An
    /// empty value with any of those three set is resolved from them. A null value with a Title is
    /// resolved using a flag from the Title. A null result from bbmz leaves PendingValue as it was.
    /// </summary>
    internal void WriteFormat(FontFormat format, Workbook2 workbook)
    {
        WorkbookContext3 context = workbook.tdi();
        if (!string.IsNullOrEmpty(format.PendingValue()))
        {
            if (format.PendingValue().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                && (format.PendingValue().Equals(format.Identifier)
                    || format.PendingValue().Equals(format.Comment)
                    || format.PendingValue().Equals(format.Alias)))
            {
                string value;
                // A nonzero zsg() selects the numeric overload. Otherwise Caption and Format are
                // used when Caption exists, and the numeric overload with zero is used when it
                // does not.
                if (context.afok().zsg() != 0)
                {
                    value = context.afnz.bbnd.bbmz(context.afok().zsg(), format);
                }
                else if (format.Caption() != null)
                {
                    value = context.afnz.bbnd.bbmz(format.Caption(), format.Format(), format);
                }
                else
                {
                    value = context.afnz.bbnd.bbmz(context.afok().zsg(), format);
                }
                if (value != null)
                {
                    format.PendingValue(value);
                }
                return;
            }
        }
        else if (!string.IsNullOrEmpty(format.Identifier)
            || !string.IsNullOrEmpty(format.Comment)
            || !string.IsNullOrEmpty(format.Alias))
        {
            string value;
            if (context.afok().zsg() == 0)
            {
                value = context.afnz.bbnd.bbmz(format.Caption(), format.Format(), format);
            }
            else
            {
                value = context.afnz.bbnd.bbmz(context.afok().zsg(), format);
            }
            if (value != null)
            {
                format.PendingValue(value);
            }
            return;
        }
        // An empty but non-null PendingValue with none of the three names set stops here, because
        // "" is not null. A non-empty value that failed the prefix test also stops here.
        if (format.PendingValue() != null || format.Title() == null)
        {
            return;
        }
        string resolved;
        if (context.afok().zsg() == 0)
        {
            // The flag is false only when the lowercased Title equals the fixed string; only the
            // Title side is lowercased.
            bool flag = !(format.Title().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            resolved = context.afnz.bbnd.bbmz(format.Caption(), format.Format(), flag);
        }
        else
        {
            bool flag = !(format.Title().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            resolved = context.afnz.bbnd.bbmz(context.afok().zsg(), flag);
        }
        if (resolved != null)
        {
            format.PendingValue(resolved);
        }
    }

    /// <summary>
    /// Writes to a BorderOptions target. If there is no base format and aedb() is a CellRecord7,
    /// the runs are written bare and the method returns early. It then never creates a base format
    /// and never writes emptyValueKind. Every other case builds a base format and follows the same
    /// order as WriteFormatted.
    /// </summary>
    internal void WriteCell(BorderOptions cell, Workbook2 workbook)
    {
        if (this.text != null && this.text != "")
        {
            cell.aebm(this.text);
            if (cell.aebv() != null)
            {
                cell.aebi(false);
            }
        }
        if (this.fontFormat == null)
        {
            if (cell.aedb() != null && cell.aedb() is CellRecord7)
            {
                if (this.runs == null)
                {
                    return;
                }
                // This branch also takes zero runs. An empty list sets "" through aebp and skips
                // aebi(false), because plain stays empty.
                if (this.runs.Count != 1)
                {
                    cell.aebi(new System.Collections.ArrayList());
                    System.Text.StringBuilder plain = new System.Text.StringBuilder();
                    int offset = 0;
                    for (int index = 0; index < this.runs.Count; index++)
                    {
                        RunInfo run = (RunInfo)this.runs[index];
                        if (run.hvn == null)
                        {
                            continue;
                        }
                        int length = run.hvn.Length;
                        TextRun2 textRun = new TextRun2(offset, length, workbook, true);
                        // On this bare path a run without its own format gets no font at all,
                        // since there is no base to fall back on.
                        if (run.hvm != null)
                        {
                            FontInfo4 font = new FontInfo4(workbook, (object)null, true);
                            this.WriteFormat(run.hvm, workbook);
                            run.hvm.WriteTo(font);
                            textRun.amls(font);
                        }
                        offset += length;
                        plain.Append(run.hvn);
                        cell.aebt().Add(textRun);
                    }
                    if (plain.Length > 0)
                    {
                        cell.aebi(false);
                    }
                    cell.aebp(plain.ToString());
                    return;
                }
                RunInfo single = (RunInfo)this.runs[0];
                if (single.hvn == null)
                {
                    return;
                }
                cell.aebp(single.hvn);
                cell.aebi(false);
                FontFormat singleFormat = single.hvm;
                if (singleFormat == null)
                {
                    return;
                }
                // Only the branch that creates a new item resolves the format first; the
                // existing-font branch writes it as it is.
                if (cell.rlc() == null)
                {
                    this.WriteFormat(singleFormat, workbook);
                    cell.rle(CodeTranslator.AppendNewItem(singleFormat, workbook));
                }
                else
                {
                    singleFormat.WriteTo(cell.__n2c624232cdd221771294dfbb());
                }
                return;
            }
            // Reached only when the target is not a CellRecord7, so the remaining steps always
            // have a base format.
            this.fontFormat = new FontFormat();
        }
        this.ApplyStyle(cell.rkv(), false);
        if (this.fontFormat != null)
        {
            this.WriteFormat(this.fontFormat, workbook);
        }
        if (this.styleIndex != -1)
        {
            cell.aebs(this.styleIndex);
        }
        if (!this.isAlignmentSet)
        {
            cell.aebi(this.HorizontalAlignment);
        }
        if (!this.isFormatSet)
        {
            cell.aebm(this.VerticalAlignment);
        }
        // With no run list, only the base format is stored on the cell.
        if (this.runs == null)
        {
            if (cell.rlc() == null)
            {
                cell.rle(CodeTranslator.AppendNewItem(this.fontFormat, workbook));
            }
            else
            {
                this.fontFormat.WriteTo(cell.__n2c624232cdd221771294dfbb());
            }
        }
        else if (this.runs.Count != 1)
        {
            // Zero or several runs. The base is stored on the cell first, then the run list is
            // rebuilt with running offsets.
            if (cell.rlc() == null)
            {
                cell.rle(CodeTranslator.AppendNewItem(this.fontFormat, workbook));
            }
            else
            {
                this.fontFormat.WriteTo(cell.__n2c624232cdd221771294dfbb());
            }
            cell.aebi(new System.Collections.ArrayList());
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            int start = 0;
            for (int index = 0; index < this.runs.Count; index++)
            {
                RunInfo run = (RunInfo)this.runs[index];
                if (run.hvn == null)
                {
                    continue;
                }
                int length = run.hvn.Length;
                TextRun2 textRun = new TextRun2(start, length, workbook, true);
                if (run.hvm == null)
                {
                    this.fontFormat.WriteTo(textRun.amlu());
                }
                else
                {
                    // The order differs from WriteFormatted: here the run's format is resolved
                    // before the base is copied into it.
                    this.WriteFormat(run.hvm, workbook);
                    run.hvm.CopyFrom(this.fontFormat, 1d);
                    FontInfo4 font = new FontInfo4(workbook, (object)null, true);
                    run.hvm.WriteTo(font);
                    textRun.amls(font);
                }
                start += length;
                builder.Append(run.hvn);
                cell.aebt().Add(textRun);
            }
            cell.aebp(builder.ToString());
        }
        else
        {
            // Exactly one run. A null hvn leaves the cell's text and font untouched.
            RunInfo first = (RunInfo)this.runs[0];
            if (first.hvn != null)
            {
                cell.aebp(first.hvn);
                FontFormat runFormat = first.hvm;
                if (first.hvm == null)
                {
                    runFormat = this.fontFormat;
                }
                if (runFormat != null)
                {
                    this.WriteFormat(runFormat, workbook);
                    if (cell.rlc() == null)
                    {
                        cell.rle(CodeTranslator.AppendNewItem(runFormat, workbook));
                    }
                    else
                    {
                        runFormat.WriteTo(cell.__n2c624232cdd221771294dfbb());
                    }
                }
            }
        }
        cell.aebn(this.emptyValueKind);
    }

    /// <summary>
    /// Writes only the style index, the styled base format as a new item in ActiveIndex, and
    /// emptyValueKind as Palette. Runs, text and alignments are not written.
    /// </summary>
    internal void WriteRow(ViewState view, WorkbookContext2 context, Workbook2 workbook)
    {
        if (this.styleIndex != -1)
        {
            view.SetAngleDirect(this.styleIndex);
        }
        if (this.fontFormat != null)
        {
            this.ApplyStyle(context, false);
            view.ActiveIndex = CodeTranslator.AppendNewItem(this.fontFormat, workbook);
        }
        view.Palette = this.emptyValueKind;
    }

    /// <summary>
    /// Appends runs after any text the sheet attribute already holds, and keeps an existing vym()
    /// list. For example, existing "ab" plus runs "cd" and "e" gives TextRun2 (2,2) and (4,1), and
    /// the text "abcde". The base format is appended as an item but is neither styled nor resolved
    /// through WriteFormat.
    /// </summary>
    internal void WriteSheet(AttributeInfo sheet, Workbook2 workbook)
    {
        sheet.vxy(this.VerticalAlignment);
        if (this.fontFormat != null)
        {
            sheet.vya(CodeTranslator.AppendNewItem(this.fontFormat, workbook));
        }
        if (this.runs != null)
        {
            if (sheet.vym() == null)
            {
                sheet.vya(new System.Collections.ArrayList());
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            int start = 0;
            if (sheet.vyg() != null)
            {
                start = sheet.vyg().Length;
            }
            for (int index = 0; index < this.runs.Count; index++)
            {
                RunInfo run = (RunInfo)this.runs[index];
                if (run.hvn == null)
                {
                    continue;
                }
                int length = run.hvn.Length;
                TextRun2 textRun = new TextRun2(start, length, workbook, true);
                textRun.amlp = this.scaleFactor;
                FontInfo4 font = null;
                FontFormat runFormat = run.hvm;
                // A run without its own format takes the base in amlu only when a base exists;
                // otherwise it gets no format.
                if (run.hvm == null)
                {
                    if (this.fontFormat != null)
                    {
                        this.fontFormat.WriteTo(textRun.amlu());
                    }
                }
                else
                {
                    WorkbookContext3 context = workbook.tdi();
                    // Resolves inline instead of through WriteFormat. Empty PendingValue with a
                    // name set uses the names. The fallback keys its flag on sheet.vxy().xqj()
                    // instead of Title and compares against a different fixed string.
                    if (string.IsNullOrEmpty(runFormat.PendingValue())
                        && (!string.IsNullOrEmpty(runFormat.Identifier)
                            || !string.IsNullOrEmpty(runFormat.Comment)
                            || !string.IsNullOrEmpty(runFormat.Alias)))
                    {
                        if (context.afok().zsg() == 0)
                        {
                            string value = context.afnz.bbnd.bbmz(run.hvm.Caption(), run.hvm.Format(), runFormat);
                            if (value != null)
                            {
                                run.hvm.PendingValue(value);
                            }
                        }
                        else
                        {
                            string value = context.afnz.bbnd.bbmz(context.afok().zsg(), runFormat);
                            if (value != null)
                            {
                                run.hvm.PendingValue(value);
                            }
                        }
                    }
                    else if (run.hvm.PendingValue() == null && sheet.vxy().xqj() != null)
                    {
                        if (context.afok().zsg() == 0)
                        {
                            bool flag = !(sheet.vxy().xqj().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                            string value = context.afnz.bbnd.bbmz(run.hvm.Caption(), run.hvm.Format(), flag);
                            if (value != null)
                            {
                                run.hvm.PendingValue(value);
                            }
                        }
                        else
                        {
                            bool flag = !(sheet.vxy().xqj().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                            string value = context.afnz.bbnd.bbmz(context.afok().zsg(), flag);
                            if (value != null)
                            {
                                run.hvm.PendingValue(value);
                            }
                        }
                    }
                    // When Shading exists and hai() holds, it is replaced with the sheet's xpx.
                    if (run.hvm.Shading() != null && run.hvm.Shading().hai())
                    {
                        run.hvm.Shading(sheet.vxy().xpx);
                    }
                    run.hvm.CopyFrom(this.fontFormat, 1d);
                    font = new FontInfo4(workbook, (object)null, true);
                    run.hvm.WriteTo(font);
                    textRun.amls(font);
                }
                start += length;
                builder.Append(run.hvn);
                sheet.vym().Add(textRun);
                // With no base format, the first entry's own font becomes the sheet's item through
                // AppendItems. This is skipped when runs[0] has a null hvn or no format, because
                // index 0 then produces no font.
                if (this.fontFormat == null && index == 0 && font != null)
                {
                    sheet.vya(CodeTranslator.AppendItems(font, workbook));
                }
            }
            if (sheet.vyg() == null)
            {
                sheet.vya(builder.ToString());
            }
            else
            {
                sheet.vya(sheet.vyg() + builder.ToString());
            }
        }
        // Label goes in last, under ElementKind.Label, independent of the runs.
        if (this.label != null)
        {
            sheet.vyc().ayqc(ElementKind.Label, this.label);
        }
    }

    /// <summary>
    /// Like WriteCell's main path, but the formats go out without passing through WriteFormat. When
    /// a run list exists, only runs[0] is written, and any later runs are not.
    /// </summary>
    internal void WriteShape(ChartShape shape, Workbook2 workbook)
    {
        if (this.text != null)
        {
            shape.apjg(this.text);
        }
        if (this.fontFormat == null)
        {
            this.fontFormat = new FontFormat();
        }
        this.ApplyStyle(shape.rkv(), false);
        if (this.styleIndex != -1)
        {
            shape.apjg(this.styleIndex);
        }
        if (!this.isAlignmentSet)
        {
            shape.apjf(this.HorizontalAlignment);
        }
        if (!this.isFormatSet)
        {
            shape.apjg(this.VerticalAlignment);
        }
        if (this.runs == null)
        {
            if (shape.rlc() == null)
            {
                shape.rle(CodeTranslator.AppendNewItem(this.fontFormat, workbook));
            }
            else
            {
                this.fontFormat.WriteTo(shape.__n2c624232cdd221771294dfbb());
            }
        }
        else
        {
            RunInfo first = (RunInfo)this.runs[0];
            // A null hvn in the first run skips both the text and the font, so the shape keeps its
            // earlier values.
            if (first.hvn != null)
            {
                shape.apjh(first.hvn);
                FontFormat runFormat = first.hvm;
                if (first.hvm == null)
                {
                    runFormat = this.fontFormat;
                }
                if (runFormat != null)
                {
                    if (shape.rlc() == null)
                    {
                        shape.rle(CodeTranslator.AppendNewItem(runFormat, workbook));
                    }
                    else
                    {
                        runFormat.WriteTo(shape.__n2c624232cdd221771294dfbb());
                    }
                }
            }
        }
        // Written even when no run text was set.
        shape.apjf(this.emptyValueKind);
    }
}
