internal partial class TextLayout {
    /// <summary>
    /// Set by LayoutText and then read by the one-argument MeasureText, by GetFontHeight and by
    /// DrawRuns, so those helpers depend on LayoutText having stored a context first.
    /// </summary>
    private RenderContext context;
    private System.Drawing.RectangleF bounds;
    private LabelLayout layout;
    private System.Drawing.Font font;
    /// <summary>
    /// Default line advance: the height of "0" in the base font times scaleY. WrapLines uses it
    /// when a line has no placed word yet, which it marks by lineMax still being float.MinValue.
    /// </summary>
    private float lineHeight;
    /// <summary>
    /// Multipliers applied to every size SplitRuns measures and to the vertical shift in
    /// AlignToBaseline. The two shorter constructors pass 1 for both.
    /// </summary>
    private float scaleX;
    private float scaleY;
    /// <summary>
    /// A private list of TextRun objects. SplitRuns rebuilds it and WrapLines inserts split heads
    /// into it, so the caller's RunList keeps its own order and count.
    /// </summary>
    private System.Collections.ArrayList runs;
    /// <summary>
    /// Set only when LayoutText reaches its end. The early returns for empty bounds or no runs
    /// leave it false, so DrawRuns attempts layout again on its next call.
    /// </summary>
    private bool laidOut = false;
    /// <summary>
    /// Converts the integer rectangle to float coordinates unchanged and uses a scale of 1 on both
    /// axes.
    /// </summary>
    public TextLayout(System.Drawing.Rectangle bounds, LabelLayout layout, RunList runs, System.Drawing.Font font) : this(new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height), layout, runs, font) {
    }
    public TextLayout(System.Drawing.RectangleF bounds, LabelLayout layout, RunList runs, System.Drawing.Font font) : this(bounds, layout, runs, font, 1f, 1f) {
    }
    /// <summary>
    /// The list itself is new, but it holds the same TextRun instances that the RunList returns.
    /// Layout therefore writes Bounds, Size and, on splits, the text into those shared objects.
    /// </summary>
    public TextLayout(System.Drawing.RectangleF bounds, LabelLayout layout, RunList runs, System.Drawing.Font font, float scaleX, float scaleY) {
        this.bounds = bounds;
        this.layout = layout;
        this.runs = new System.Collections.ArrayList();
        for (int i = 0; i < runs.Count; i++) {
            this.runs.Add(runs.GetRun(i));
        }
        this.font = font;
        this.scaleX = scaleX;
        this.scaleY = scaleY;
    }
    /// <summary>
    /// Returns the smallest rectangle that covers every Word run after layout. With zero or
    /// negative bounds, or no runs, it returns RectangleF.Empty. If runs exist but none is a Word,
    /// the result is a zero-sized rectangle at (0,0).
    /// </summary>
    public System.Drawing.RectangleF LayoutText(RenderContext context) {
        if (IsEmpty()) {
            return System.Drawing.RectangleF.Empty;
        }
        this.context = context;
        // Measured before the run check so that every later step sees a line height scaled like
        // the run sizes.
        lineHeight = this.context.MeasureString("0", font).Height * scaleY;
        if (runs == null || runs.Count <= 0) {
            return System.Drawing.RectangleF.Empty;
        }
        // SplitRuns must come first because it gives each run its Size, which WrapLines needs to
        // place runs. The alignment passes find line changes by comparing Bounds.Y, so baseline
        // shifts, which alter Y within a line, are applied last.
        SplitRuns(runs);
        // A Near vertical alignment keeps the top position WrapLines gives. A Near horizontal
        // alignment keeps the left-packed X positions, so only Center and Far get a horizontal
        // pass.
        if (layout.GetVerticalAlignment() == System.Drawing.StringAlignment.Near) {
            if (layout.GetHorizontalAlignment() == System.Drawing.StringAlignment.Near) {
                WrapLines(runs);
                AlignBaselines(runs);
            }
            else if (layout.GetHorizontalAlignment() == System.Drawing.StringAlignment.Center) {
                WrapLines(runs);
                // true centres each line in bounds.Width; in the branches below, false moves each
                // line flush right instead.
                AlignHorizontally(runs, true);
                AlignBaselines(runs);
            }
            else {
                WrapLines(runs);
                AlignHorizontally(runs, false);
                AlignBaselines(runs);
            }
        }
        else if (layout.GetVerticalAlignment() == System.Drawing.StringAlignment.Far) {
            if (layout.GetHorizontalAlignment() == System.Drawing.StringAlignment.Near) {
                WrapLines(runs);
                AlignVertically(runs, false);
                AlignBaselines(runs);
            }
            else if (layout.GetHorizontalAlignment() == System.Drawing.StringAlignment.Center) {
                WrapLines(runs);
                AlignHorizontally(runs, true);
                AlignVertically(runs, false);
                AlignBaselines(runs);
            }
            else {
                WrapLines(runs);
                AlignHorizontally(runs, false);
                AlignVertically(runs, false);
                AlignBaselines(runs);
            }
        }
        else {
            if (layout.GetHorizontalAlignment() == System.Drawing.StringAlignment.Near) {
                WrapLines(runs);
                AlignVertically(runs, true);
                AlignBaselines(runs);
            }
            else if (layout.GetHorizontalAlignment() == System.Drawing.StringAlignment.Center) {
                WrapLines(runs);
                AlignHorizontally(runs, true);
                AlignVertically(runs, true);
                AlignBaselines(runs);
            }
            else {
                WrapLines(runs);
                AlignHorizontally(runs, false);
                AlignVertically(runs, true);
                AlignBaselines(runs);
            }
        }
        // Only Word runs count, so spaces and line breaks that span the full width do not widen
        // the result. For words at (10,5,30,12) and (40,20,20,16), this gives left 10, top 5,
        // right 60, bottom 36, so the result is (10,5,50,31).
        float left = 0f;
        float top = 0f;
        float bottom = 0f;
        float right = 0f;
        bool first = true;
        for (int i = 0; i < runs.Count; i++) {
            TextRun run = (TextRun)runs[i];
            if (run.GetKind() != RunKind.Word) {
                continue;
            }
            if (first) {
                left = run.Bounds.Left;
                top = run.Bounds.Top;
                right = run.Bounds.Right;
                bottom = run.Bounds.Bottom;
                first = false;
                continue;
            }
            if (run.Bounds.Left < left) {
                left = run.Bounds.Left;
            }
            if (run.Bounds.Top < top) {
                top = run.Bounds.Top;
            }
            if (run.Bounds.Right > right) {
                right = run.Bounds.Right;
            }
            if (run.Bounds.Bottom > bottom) {
                bottom = run.Bounds.Bottom;
            }
        }
        laidOut = true;
        return new System.Drawing.RectangleF(left, top, right - left, bottom - top);
    }
    /// <summary>
    /// Lays out first if needed, then draws each Word run at the top-left of its Bounds. Space and
    /// LineBreak runs only affect placement.
    /// </summary>
    public void DrawRuns(RenderContext context) {
        if (!laidOut) {
            LayoutText(context);
        }
        foreach (TextRun run in runs) {
            if (run.GetKind() != RunKind.Word) {
                continue;
            }
            System.Drawing.Font runFont = run.GetFont();
            // Each metric is the font-family design value divided by the em height and multiplied
            // by the whole-pixel font height. For example, height 20, em 1000, ascent 800, descent
            // 200 and line spacing 1150 give 16, 4 and 23.
            float ascent = GetFontHeight(runFont) * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
            float descent = GetFontHeight(runFont) * runFont.FontFamily.GetCellDescent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
            float spacing = GetFontHeight(runFont) * runFont.FontFamily.GetLineSpacing(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
            // The X position moves left by the extra line gap (spacing minus ascent minus
            // descent), 3 pixels in the example above. The change is written into the run's
            // Bounds.
            run.Bounds.X -= spacing - ascent - descent;
            // GenericTypographic is also the format MeasureText uses for its pixel measurement, so
            // drawing and measuring use the same padding rules.
            System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            // Draws through the context stored by LayoutText, not through the method's argument.
            // When the layout already exists, that is the context from the earlier call.
            this.context.DrawString(run.GetText(), run.GetFont(), new System.Drawing.SolidBrush(run.GetColor()), run.Bounds.Location, format);
        }
    }
    private bool IsEmpty() {
        return ((bounds.Width <= 0f) || (bounds.Height <= 0f));
    }
    /// <summary>
    /// Runs four passes in order: it cuts runs at CRLF into Word and LineBreak runs, cuts at each
    /// remaining "\n" into Word and Space runs, merges neighbours with the same format, and finally
    /// measures every run. Because the merge ignores kind except for LineBreak, adjacent Space and
    /// Word runs of the same format are joined back into one Word run.
    /// </summary>
    private void SplitRuns(System.Collections.ArrayList runs) {
        System.Text.RegularExpressions.Regex lineBreak = new System.Text.RegularExpressions.Regex("\r\n");
        for (int i = 0; i < runs.Count; i++) {
            TextRun run = (TextRun)runs[i];
            // "ab\r\n\r\ncd" splits into "ab", "" and "cd". This produces Word "ab", LineBreak,
            // LineBreak, Word "cd", because empty pieces are skipped while a break is still
            // inserted between every pair of pieces.
            string[] lines = lineBreak.Split(run.GetText());
            if (lines.Length <= 1) {
                continue;
            }
            for (int j = 0; j < lines.Length; j++) {
                if (lines[j] != "") {
                    runs.Insert(i, new TextRun(lines[j], run.GetFont(), run.GetColor(), RunKind.Word));
                    i++;
                }
                if (j != lines.Length - 1) {
                    runs.Insert(i, new TextRun("", run.GetFont(), run.GetColor(), RunKind.LineBreak));
                    i++;
                }
            }
            // The inserts pushed the original run forward to index i. Removing it and stepping i
            // back makes the loop continue with the run that followed, so the new pieces are not
            // scanned again.
            runs.RemoveAt(i);
            i--;
        }
        System.Text.RegularExpressions.Regex separator = new System.Text.RegularExpressions.Regex("\n");
        for (int i = 0; i < runs.Count; i++) {
            TextRun run = (TextRun)runs[i];
            // Only lone "\n" characters are still present at this point. Each becomes a Space run
            // whose text is "\n". For "a\nb", the run becomes Word "a", Space "\n", Word "b".
            System.Text.RegularExpressions.MatchCollection matches = separator.Matches(run.GetText());
            if (matches.Count <= 0) {
                continue;
            }
            int pieceStart = 0;
            for (int j = 0; j < matches.Count; j++) {
                System.Text.RegularExpressions.Match match = matches[j];
                if (match.Index > pieceStart) {
                    runs.Insert(i, new TextRun(run.GetText().Substring(pieceStart, match.Index - pieceStart), run.GetFont(), run.GetColor(), RunKind.Word));
                    i++;
                }
                runs.Insert(i, new TextRun(match.Value, run.GetFont(), run.GetColor(), RunKind.Space));
                i++;
                pieceStart = match.Index + match.Value.Length;
                // Text after the last separator becomes a final Word run. A trailing "\n" leaves
                // no empty word, because pieceStart then equals the text length.
                if (j == matches.Count - 1 && pieceStart <= run.GetText().Length - 1) {
                    runs.Insert(i, new TextRun(run.GetText().Substring(pieceStart), run.GetFont(), run.GetColor(), RunKind.Word));
                    i++;
                }
            }
            runs.RemoveAt(i);
            i--;
        }
        System.Collections.ArrayList merged = new System.Collections.ArrayList();
        int mergeStart = 0;
        int index = 0;
        // Walks adjacent pairs and flushes the range mergeStart..index whenever the format changes
        // or a LineBreak follows. The break is copied on its own and skipped by the extra index
        // step. For example, "x", LineBreak, "y" in one format gives "x", the LineBreak, then "y"
        // when the index reaches the last element.
        while (index + 1 < runs.Count) {
            TextRun current = (TextRun)runs[index];
            TextRun next = (TextRun)runs[index + 1];
            if (!current.HasSameFormat(next) || next.GetKind() == RunKind.LineBreak) {
                merged.Add(JoinRuns(runs, mergeStart, index, current));
                mergeStart = index + 1;
                if (next.GetKind() == RunKind.LineBreak) {
                    merged.Add(next);
                    mergeStart = index + 2;
                }
            }
            if (next.GetKind() == RunKind.LineBreak) {
                index++;
                if (index == runs.Count - 1) {
                    merged.Add(JoinRuns(runs, mergeStart, index, current));
                }
            }
            index++;
            if (index == runs.Count - 1) {
                merged.Add(JoinRuns(runs, mergeStart, index, current));
            }
        }
        // With one run the pair loop never executes, so that run is kept as it is, whatever its
        // kind. An empty list stays empty.
        if (runs.Count == 1) {
            merged.Add(runs[0]);
        }
        runs.Clear();
        for (int i = 0; i < merged.Count; i++) {
            runs.Add(merged[i]);
        }
        for (int i = 0; i < runs.Count; i++) {
            TextRun run = (TextRun)runs[i];
            System.Drawing.SizeF size;
            if (run.GetKind() == RunKind.LineBreak) {
                // A LineBreak is measured as "0" so that its Size height can serve as the advance
                // for an empty line.
                size = MeasureText("0", run.GetFont());
            }
            else {
                size = MeasureText(run.GetText(), run.GetFont());
            }
            size.Width *= scaleX;
            size.Height *= scaleY;
            run.Size = size;
        }
    }
    /// <summary>
    /// Concatenates the texts from first to last inclusive and takes font and colour from the
    /// format run. The result is always a Word, whatever the kinds it joined.
    /// </summary>
    private TextRun JoinRuns(System.Collections.ArrayList runs, int first, int last, TextRun format) {
        string text = "";
        for (int i = first; i <= last; i++) {
            text += ((TextRun)runs[i]).GetText();
        }
        return new TextRun(text, format.GetFont(), format.GetColor(), RunKind.Word);
    }
    /// <summary>
    /// Returns the longest prefix whose width fits and the rest. Null or empty text gives two empty
    /// strings, and a single character gives itself and "". If the whole text fits, the loop ends
    /// without a break and both elements stay null.
    /// </summary>
    private string[] SplitToFit(string text, float width, System.Drawing.Font font) {
        if ((text == null) || (text.Length < 1)) {
            return new string[] { "", "" };
        }
        string[] parts = new string[2];
        if (text.Length == 1) {
            return new string[] { text, "" };
        }
        // For "abcdef" where "abc" fits but "abcd" does not, length is 4. The first part is then
        // "abc" and the second is text.Substring(2), "cdef". If even the first character is too
        // wide, length is 1: the first part is "" and the second is the whole text.
        for (int length = 1; length <= text.Length; length++) {
            System.Drawing.SizeF size = MeasureText(text.Substring(0, length), font);
            if (size.Width > width) {
                parts[0] = text.Substring(0, length - 1);
                parts[1] = text.Substring(((length - 2) > 0) ? (length - 2) : (length - 1));
                return parts;
            }
        }
        return parts;
    }
    /// <summary>
    /// Measures against the stored context with an effectively unbounded layout area, so the text
    /// never wraps during measurement.
    /// </summary>
    private System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font) {
        System.Drawing.SizeF size = MeasureText(context, text, font, new System.Drawing.SizeF(2147483647f, 2147483647f));
        return size;
    }
    /// <summary>
    /// Chooses between two strategies. Text containing any non-digit uses the context's
    /// MeasureString with trailing spaces counted. Digit-only text is rendered into a bitmap and
    /// trimmed to its last inked column. Empty or null text gives zero width and the rounded-up
    /// font height.
    /// </summary>
    private System.Drawing.SizeF MeasureText(RenderContext context, string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea) {
        int fontHeight = (int)System.Math.Ceiling((double)context.GetFontMetrics().GetHeight(font));
        if (text == null || text.Length == 0) {
            return new System.Drawing.SizeF(0f, (float)fontHeight);
        }
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]");
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1))) {
            System.Drawing.SizeF size = context.MeasureString(text, font, new System.Drawing.PointF(0f, 0f), new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.MeasureTrailingSpaces));
            // A height above 1.5 font heights means the text spans several lines, and that
            // measurement is returned unchanged.
            if (size.Height > fontHeight * 1.5f) {
                return size;
            }
            string marker = "0";
            System.Drawing.SizeF maxArea = new System.Drawing.SizeF(2147483647f, 2147483647f);
            System.Drawing.SizeF markerSize = MeasureText(context, marker, font, maxArea);
            System.Drawing.SizeF markedSize = MeasureText(context, string.Concat(marker, text, marker), font, maxArea);
            // The width is that of the text bracketed by "0" markers, minus two marker widths. For
            // example, 50 minus 2 times 8 gives 34. When the difference is not positive, one fifth
            // of the font height is used, so a height of 15 gives 3.
            float textWidth = (markedSize.Width - 2f * markerSize.Width > 0f) ? markedSize.Width - 2f * markerSize.Width : fontHeight / 5f;
            return new System.Drawing.SizeF(textWidth, size.Height);
        }
        System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        format.FormatFlags = format.FormatFlags | System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        System.Drawing.SizeF measured = context.MeasureString(text, font, layoutArea, format);
        bool singleLine = false;
        // For a single line, a "0" is appended and the area widened by one font height. The pixel
        // scan then finds the marker's ink rather than blank trailing space.
        if (measured.Height < fontHeight * 1.5f) {
            text += "0";
            layoutArea.Width += fontHeight;
            measured = context.MeasureString(text, font, layoutArea, format);
            singleLine = true;
        }
        int height = (int)System.Math.Ceiling((double)measured.Height);
        if (height < 1 || measured.Width < 1f) {
            return measured;
        }
        // The bitmap covers only the right end of the text: a tenth of the measured width, at
        // least 10 pixels. The text is drawn right-aligned into it, so that only its end has to be
        // scanned.
        int bitmapWidth = (int)(measured.Width * 0.1);
        if (bitmapWidth < 10) {
            bitmapWidth = 10;
        }
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bitmapWidth, height);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        float width = (int)System.Math.Ceiling((double)measured.Width);
        if (singleLine) {
            float markedWidth = width;
            graphics.Clear(System.Drawing.Color.White);
            graphics.DrawString(text, font, System.Drawing.Brushes.Black, bitmapWidth - markedWidth, 0f, format);
            // Scans columns from the right along the row at half the font height and decrements
            // the width once per column, including the first column whose red channel is below 255
            // on the white background.
            for (int column = bitmapWidth - 1; column >= 0; column--) {
                markedWidth--;
                if (bitmap.GetPixel(column, fontHeight / 2).R != 255) {
                    break;
                }
            }
            text += "0";
            System.Drawing.SizeF doubleMarked = context.MeasureString(text, font, layoutArea, format);
            float doubleWidth = (int)System.Math.Ceiling((double)doubleMarked.Width);
            graphics.Clear(System.Drawing.Color.White);
            graphics.DrawString(text, font, System.Drawing.Brushes.Black, bitmapWidth - doubleWidth, 0f, format);
            for (int column = bitmapWidth - 1; column >= 0; column--) {
                doubleWidth--;
                if (bitmap.GetPixel(column, fontHeight / 2).R != 255) {
                    break;
                }
            }
            // Repeats the scan with a second marker and uses the difference between the two
            // results. For example, a marked width of 40 and a double-marked width of 48 give 40 -
            // (48 - 40)/2 = 36.
            width = markedWidth - (doubleWidth - markedWidth) / 2f;
        }
        else {
            graphics.Clear(System.Drawing.Color.White);
            graphics.DrawString(text, font, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(bitmapWidth - width, 0f, width, (float)height), format);
            // For multi-line text, every row of a column is checked. Blank columns from the right
            // reduce the width, and the width++ restores the decrement made for the inked column.
            // For example, a rounded width of 57 with 3 blank columns gives 54.
            for (int column = bitmapWidth - 1; column >= 0; column--) {
                width--;
                bool blank = true;
                for (int row = 0; row < height; row++) {
                    if (bitmap.GetPixel(column, row).R != 255) {
                        blank = false;
                        break;
                    }
                }
                if (!blank) {
                    width++;
                    break;
                }
            }
        }
        bitmap.Dispose();
        graphics.Dispose();
        return new System.Drawing.SizeF(width, (float)height);
    }
    /// <summary>
    /// Inserts a new head run at index with the part that fits, placed at location with the given
    /// width and the run's height. The original run keeps the remaining text and is measured again.
    /// After the insert, the original sits at index + 1, so the caller's next step reaches it.
    /// </summary>
    private void SplitRun(System.Collections.ArrayList runs, int index, TextRun run, float fitWidth, System.Drawing.PointF location, float width) {
        string[] parts = SplitToFit(run.GetText(), fitWidth, run.GetFont());
        TextRun head = new TextRun(parts[0], run.GetFont(), run.GetColor(), RunKind.Word);
        head.Bounds = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, run.Size.Height));
        head.Size = head.Bounds.Size;
        runs.Insert(index, head);
        run.SetText(parts[1]);
        run.Size = MeasureText(run.GetText(), run.GetFont());
    }
    /// <summary>
    /// Places runs greedily from the top-left of the bounds, moving the pen right and starting a
    /// new line when space runs out. lineMax tracks the tallest word on the current line and
    /// becomes the line's advance. Consecutive Word runs that follow a Space are treated as one
    /// unit.
    /// </summary>
    private void WrapLines(System.Collections.ArrayList runs) {
        System.Drawing.PointF location = bounds.Location;
        float lineMax = float.MinValue;
        int index = 0;
        while (index < runs.Count) {
            TextRun run = (TextRun)runs[index];
            float remaining = bounds.Right - location.X;
            if (run.GetKind() == RunKind.LineBreak) {
                // A break spans the full width. The pen returns to the left edge and moves down by
                // the tallest word on the line, or by the break's own measured height when the
                // line is empty.
                run.Bounds = new System.Drawing.RectangleF(bounds.X, location.Y, bounds.Width, run.Size.Height);
                location.X = bounds.Location.X;
                location.Y += (lineMax == float.MinValue) ? run.Size.Height : lineMax;
                lineMax = float.MinValue;
            }
            else if (run.GetKind() == RunKind.Space) {
                if (run.Size.Width < remaining) {
                    run.Bounds.Location = location;
                    run.Bounds.Size = run.Size;
                    location.X += run.Size.Width;
                }
                else {
                    run.Size.Width = remaining;
                    run.Bounds.Location = location;
                    run.Bounds.Size = run.Size;
                    location.X = bounds.X;
                    location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                    lineMax = float.MinValue;
                }
            }
            else if (run.GetKind() == RunKind.Word) {
                TextRun previous = null;
                if (index > 0) {
                    previous = (TextRun)runs[index - 1];
                }
                // After a space, the loop looks ahead over the following Word runs until the
                // accumulated width exceeds the space left. The group is then placed together, or
                // broken, as a unit.
                if (previous != null && previous.GetKind() == RunKind.Space) {
                    if (run.Size.Width <= remaining) {
                        float total = run.Size.Width;
                        int end = index + 1;
                        while (end < runs.Count) {
                            TextRun next = (TextRun)runs[end];
                            if (next.GetKind() != RunKind.Word) {
                                break;
                            }
                            total += next.Size.Width;
                            if (total > remaining) {
                                break;
                            }
                            end++;
                        }
                        if (total < remaining) {
                            // The whole group fits. All parts are placed, and index is stepped
                            // back once because the outer loop adds one.
                            for (; index < end; index++) {
                                TextRun part = (TextRun)runs[index];
                                part.Bounds.Location = location;
                                part.Bounds.Size = part.Size;
                                if (lineMax < part.Size.Height) {
                                    lineMax = part.Size.Height;
                                }
                                location.X += part.Size.Width;
                            }
                            index--;
                        }
                        else if (total == remaining) {
                            TextRun last = null;
                            for (; index < end; index++) {
                                last = (TextRun)runs[index];
                                last.Bounds.Location = location;
                                last.Bounds.Size = last.Size;
                                if (lineMax < last.Size.Height) {
                                    lineMax = last.Size.Height;
                                }
                                location.X += last.Size.Width;
                            }
                            index--;
                            location.Y += last.Size.Height;
                            lineMax = float.MinValue;
                        }
                        else if (remaining != bounds.Right - location.X) {
                            location.X = bounds.X;
                            location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                            lineMax = float.MinValue;
                            index--;
                        }
                        else {
                            // Parts are placed one at a time while the remaining width is reduced.
                            // A part that would overflow either moves to a new line, if the line
                            // already has content, or is split at the bounds width when it sits at
                            // the left edge.
                            while (index < end) {
                                TextRun part = (TextRun)runs[index];
                                remaining -= part.Size.Width;
                                if (remaining < 0f) {
                                    if (location.X != bounds.X) {
                                        location.X = bounds.X;
                                        location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                                        lineMax = float.MinValue;
                                        break;
                                    }
                                    SplitRun(runs, index, part, bounds.Width, location, remaining);
                                    if (lineMax < part.Size.Height) {
                                        lineMax = part.Size.Height;
                                    }
                                    location.X = bounds.X;
                                    location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                                    lineMax = float.MinValue;
                                }
                                part.Bounds.Location = location;
                                part.Bounds.Size = part.Size;
                                if (lineMax < part.Size.Height) {
                                    lineMax = part.Size.Height;
                                }
                                location.X += part.Size.Width;
                                index++;
                            }
                        }
                    }
                    else {
                        // A word that is wider than the rest of the line starts a new one. There
                        // it is placed, ends the line on an exact fit, or is split at the full
                        // line width.
                        location.X = bounds.X;
                        location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                        lineMax = run.Size.Height;
                        remaining = bounds.Right - location.X;
                        if (run.Size.Width < remaining) {
                            run.Bounds.Location = location;
                            run.Bounds.Size = run.Size;
                            location.X += run.Size.Width;
                        }
                        else if (run.Size.Width == remaining) {
                            run.Bounds.Location = location;
                            run.Bounds.Size = run.Size;
                            location.X = bounds.X;
                            location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                            lineMax = float.MinValue;
                        }
                        else {
                            SplitRun(runs, index, run, remaining, location, remaining);
                            if (lineMax < run.Size.Height) {
                                lineMax = run.Size.Height;
                            }
                            location.X = bounds.X;
                            location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                            lineMax = float.MinValue;
                        }
                    }
                }
                else if (run.Size.Width < remaining) {
                    run.Bounds.Location = location;
                    run.Bounds.Size = run.Size;
                    if (lineMax < run.Size.Height) {
                        lineMax = run.Size.Height;
                    }
                    location.X += run.Size.Width;
                }
                else if (run.Size.Width == remaining) {
                    run.Bounds.Location = location;
                    run.Bounds.Size = run.Size;
                    if (lineMax < run.Size.Height) {
                        lineMax = run.Size.Height;
                    }
                    location.X += run.Size.Width;
                    location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                    lineMax = float.MinValue;
                }
                else {
                    // Too wide: the head that fits goes at the pen position and the tail moves to
                    // the next line. For example, with 30 pixels left and a 50-pixel word, a head
                    // up to 30 pixels wide is inserted and the tail continues below.
                    SplitRun(runs, index, run, remaining, location, remaining);
                    if (lineMax < run.Size.Height) {
                        lineMax = run.Size.Height;
                    }
                    location.X = bounds.X;
                    location.Y += (lineMax == float.MinValue) ? lineHeight : lineMax;
                    lineMax = float.MinValue;
                }
            }
            index++;
        }
    }
    /// <summary>
    /// Groups runs into lines by an increase in Bounds.Y; lineY starts at float.MaxValue so the
    /// first run never closes a line. Each line's width is the sum of its run widths minus trailing
    /// spaces. For a bounds width of 200 and a line width of 150, words move by 25 when centred and
    /// by 50 when right-aligned.
    /// </summary>
    private void AlignHorizontally(System.Collections.ArrayList runs, bool center) {
        int lineStart = 0;
        float lineY = float.MaxValue;
        float lineWidth = 0f;
        for (int index = 0; index < runs.Count; index++) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() == RunKind.LineBreak) {
                continue;
            }
            if (run.Bounds.Y > lineY) {
                lineWidth = TrimTrailingSpaces(runs, lineStart, index - 1, lineWidth);
                ShiftWords(runs, lineStart, index, center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth);
                lineWidth = 0f;
                lineStart = index;
            }
            lineWidth += run.Size.Width;
            lineY = run.Bounds.Y;
        }
        lineWidth = TrimTrailingSpaces(runs, lineStart, runs.Count - 1, lineWidth);
        ShiftWords(runs, lineStart, runs.Count, center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth);
    }
    /// <summary>
    /// Walks back from last, stopping at the first Word. It subtracts each Space width on the way
    /// and does not examine the run at lineStart itself.
    /// </summary>
    private float TrimTrailingSpaces(System.Collections.ArrayList runs, int lineStart, int last, float lineWidth) {
        for (int index = last; index > lineStart; index--) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() == RunKind.Word) {
                break;
            }
            if (run.GetKind() == RunKind.Space) {
                lineWidth -= run.Size.Width;
            }
        }
        return lineWidth;
    }
    /// <summary>
    /// Shifts over the half-open range [first, end) and moves only Word runs, leaving spaces and
    /// breaks where WrapLines put them.
    /// </summary>
    private void ShiftWords(System.Collections.ArrayList runs, int first, int end, float offset) {
        for (int index = first; index < end; index++) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() == RunKind.Word) {
                run.Bounds.X += offset;
            }
        }
    }
    /// <summary>
    /// Groups Word runs into lines by Y. When the word heights in a line differ, every other word
    /// in it is moved to the baseline of the first word with the greatest height. Lines whose words
    /// all have one height are left alone.
    /// </summary>
    private void AlignBaselines(System.Collections.ArrayList runs) {
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        TextRun tallest = null;
        for (int index = 0; index < runs.Count; index++) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() != RunKind.Word) {
                continue;
            }
            if (run.Bounds.Y > lineY) {
                if (minHeight != maxHeight) {
                    AlignToBaseline(runs, lineStart, index, tallest);
                }
                lineStart = index;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }
            lineY = run.Bounds.Y;
            if (run.Size.Height < minHeight) {
                minHeight = run.Size.Height;
            }
            if (run.Size.Height > maxHeight) {
                maxHeight = run.Size.Height;
                tallest = run;
            }
        }
        // Covers the last line, and returns when no Word runs exist (the sentinels were never
        // replaced) or when all heights in that line are equal.
        if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null) {
            return;
        }
        AlignToBaseline(runs, lineStart, runs.Count, tallest);
    }
    /// <summary>
    /// Each word moves down by the tallest word's ascent minus its own ascent minus the tallest
    /// font's extra line gap, scaled by scaleY. For example, ascents of 16 and 8 with a gap of 3
    /// give a shift of 5 pixels. The tallest word itself stays in place.
    /// </summary>
    private void AlignToBaseline(System.Collections.ArrayList runs, int first, int end, TextRun tallest) {
        System.Drawing.Font tallestFont = tallest.GetFont();
        float tallestHeight = GetFontHeight(tallestFont);
        float ascent = tallestHeight * tallestFont.FontFamily.GetCellAscent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
        float descent = tallestHeight * tallestFont.FontFamily.GetCellDescent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
        float spacing = tallestHeight * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
        float gap = spacing - ascent - descent;
        for (int index = first; index < end; index++) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() != RunKind.Word || (object)run == (object)tallest) {
                continue;
            }
            System.Drawing.Font runFont = run.GetFont();
            float runAscent = GetFontHeight(runFont) * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
            run.Bounds.Y += (ascent - runAscent - gap) * scaleY;
        }
    }
    /// <summary>
    /// Walks backwards to total the line heights: a Word line contributes its tallest word. A
    /// LineBreak followed by a non-Word adds lineHeight for the empty line, and a trailing
    /// LineBreak adds nothing. For a bounds height of 100 and lines of 16 and 20, the total is 36,
    /// so words move by 32 when centred or 64 at the bottom. When the text is taller than the
    /// bounds, the offset is negative.
    /// </summary>
    private void AlignVertically(System.Collections.ArrayList runs, bool center) {
        float lineMax = float.MinValue;
        float lineY = float.MinValue;
        float totalHeight = 0f;
        for (int index = runs.Count - 1; index >= 0; index--) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() == RunKind.LineBreak) {
                if (index < runs.Count - 1) {
                    if (((TextRun)runs[index + 1]).GetKind() != RunKind.Word) {
                        totalHeight += lineHeight;
                    }
                    else {
                        totalHeight += lineMax;
                    }
                }
                lineMax = float.MinValue;
                lineY = float.MinValue;
            }
            else if (run.GetKind() == RunKind.Word) {
                if (run.Bounds.Y < lineY) {
                    totalHeight += lineMax;
                    lineMax = float.MinValue;
                }
                lineY = run.Bounds.Y;
                if (run.Size.Height > lineMax) {
                    lineMax = run.Size.Height;
                }
            }
        }
        if (lineMax != float.MinValue) {
            totalHeight += lineMax;
        }
        float offset = center ? (bounds.Height - totalHeight) / 2f : bounds.Height - totalHeight;
        for (int index = runs.Count - 1; index >= 0; index--) {
            TextRun run = (TextRun)runs[index];
            if (run.GetKind() == RunKind.Word) {
                run.Bounds.Y += offset;
            }
        }
    }
    /// <summary>
    /// Rounds the context's font-metrics height up to a whole pixel, so 15.2 gives 16. It reads the
    /// context stored by LayoutText.
    /// </summary>
    private float GetFontHeight(System.Drawing.Font font) {
        return (float)((int)System.Math.Ceiling((double)context.GetFontMetrics().GetHeight(font)));
    }
}
