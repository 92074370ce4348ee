internal partial class LabelBox
{
    /// <summary>
    /// Assigned only in ComputeBounds. MeasureText(string, Font), GetFontHeight and DrawCells all
    /// read it, so measuring, layout and drawing depend on ComputeBounds having run at least once.
    /// </summary>
    private RenderContext2 context;

    /// <summary>
    /// Layout rectangle: lines start at area.X, wrap at area.Right, and the alignment offsets are
    /// computed from area.Width and area.Height.
    /// </summary>
    private System.Drawing.RectangleF area;

    /// <summary>
    /// Near on either axis leaves the positions from LayoutLines unchanged; any other value
    /// triggers AlignHorizontally or AlignVertically.
    /// </summary>
    private StringAlignmentPair alignment;

    private System.Drawing.Font font;

    /// <summary>
    /// Height of the measured sample string times heightScale. LayoutLines advances the cursor by
    /// it when a line ends before any text height was recorded, and AlignVertically counts it for a
    /// line break not followed by text.
    /// </summary>
    private float defaultLineHeight;

    /// <summary>
    /// Multiplies every measured fragment width in SplitFragments; it is 1 when the four-argument
    /// constructors are used.
    /// </summary>
    private float widthScale;

    /// <summary>
    /// Multiplies measured heights in SplitFragments, the sample line height and the baseline
    /// shifts in AlignBaselines; it is 1 when the four-argument constructors are used.
    /// </summary>
    private float heightScale;

    /// <summary>
    /// TextFragment list that starts as the collector's runs and is rewritten in place by
    /// SplitFragments and LayoutLines. After layout it holds the split and wrapped pieces, not the
    /// original runs.
    /// </summary>
    private System.Collections.ArrayList fragments;

    /// <summary>
    /// Set only at the end of a ComputeBounds call that had a non-empty area and at least one
    /// fragment; DrawCells checks it to decide whether layout must run first.
    /// </summary>
    private bool isLaidOut;

    /// <summary>
    /// Converts the integer rectangle to floats and delegates, so both scales default to 1.
    /// </summary>
    public LabelBox(System.Drawing.Rectangle A_0, StringAlignmentPair A_1, RunCollector A_2, System.Drawing.Font A_3) : 
            this(new System.Drawing.RectangleF(((float)(A_0.X)), ((float)(A_0.Y)), ((float)(A_0.Width)), ((float)(A_0.Height))), A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Delegates with widthScale and heightScale of 1, meaning measured sizes are used unscaled.
    /// </summary>
    public LabelBox(System.Drawing.RectangleF A_0, StringAlignmentPair A_1, RunCollector A_2, System.Drawing.Font A_3) : 
            this(A_0, A_1, A_2, A_3, 1, 1)
    {
    }

    /// <summary>
    /// The list is created here and filled with GetRun(i) for each index below A_2.Count. Later
    /// Insert, RemoveAt and Clear calls therefore change only this box's list, while the fragment
    /// objects are stored as GetRun returned them. The context is not set here; ComputeBounds must
    /// supply it.
    /// </summary>
    public LabelBox(System.Drawing.RectangleF A_0, StringAlignmentPair A_1, RunCollector A_2, System.Drawing.Font A_3, float A_4, float A_5)
    {
        this.area = A_0;
        this.alignment = A_1;
        this.fragments = new System.Collections.ArrayList();
        for (int i = 0; (i < A_2.Count); i = (i + 1))
        {
            this.fragments.Add(A_2.GetRun(i));
        }
        this.font = A_3;
        this.widthScale = A_4;
        this.heightScale = A_5;
    }

    /// <summary>
    /// Runs the whole layout pipeline: split, wrap into lines, align horizontally, align
    /// vertically, align baselines. It then returns the union of the Text fragments' bounds. An
    /// empty or negative area, or no fragments, returns RectangleF.Empty and leaves isLaidOut
    /// false. Each call splits and lays out again the list left by the previous call.
    /// </summary>
    public System.Drawing.RectangleF ComputeBounds(RenderContext2 A_0)
    {
        if (!this.HasArea())
        {
            return System.Drawing.RectangleF.Empty;
        }
        // Stored before any measuring, because MeasureText and GetFontHeight, used by every later
        // step, read this field rather than a parameter.
        this.context = A_0;
        System.Drawing.SizeF sampleSize = this.context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4), this.font);
        // Scaled so that empty-line advances match the scaled heights of measured fragments.
        this.defaultLineHeight = (sampleSize.Height * this.heightScale);
        if ((this.fragments == null) || (this.fragments.Count <= 0))
        {
            return System.Drawing.RectangleF.Empty;
        }
        this.SplitFragments(this.fragments);
        this.LayoutLines(this.fragments);
        // Center passes true, so lines are centred. Far passes false, so lines are pushed against
        // the right edge.
        if (this.alignment.Horizontal != System.Drawing.StringAlignment.Near)
        {
            this.AlignHorizontally(this.fragments, (this.alignment.Horizontal == System.Drawing.StringAlignment.Center));
        }
        // The flag is true for every value except Far, so Center centres the block and Far moves
        // it to the bottom.
        if (this.alignment.Vertical != System.Drawing.StringAlignment.Near)
        {
            this.AlignVertically(this.fragments, (this.alignment.Vertical != System.Drawing.StringAlignment.Far));
        }
        // Runs last because it groups fragments into lines by Bounds.Y. The vertical step shifts
        // every Text fragment by the same amount, so the grouping is unchanged.
        this.AlignBaselines(this.fragments);
        float left = 0f;
        float top = 0f;
        float bottom = 0f;
        float right = 0f;
        // The first Text fragment seeds all four edges. If no fragment is Text, the loop seeds
        // nothing, the result is a zero rectangle at the origin, and isLaidOut still becomes true.
        bool first = true;
        for (int i = 0; (i < this.fragments.Count); i++)
        {
            TextFragment fragment = ((TextFragment)(this.fragments[i]));
            if (fragment.GetKind() != AnchorKind.Text)
            {
                continue;
            }
            if (first)
            {
                left = fragment.Bounds.Left;
                top = fragment.Bounds.Top;
                right = fragment.Bounds.Right;
                bottom = fragment.Bounds.Bottom;
                first = false;
                continue;
            }
            // Example: Text bounds (10,5,20,12) and (35,5,15,14) give left 10, top 5, right 50 and
            // bottom 19, so the result is (10,5,40,14).
            if (fragment.Bounds.Left < left)
            {
                left = fragment.Bounds.Left;
            }
            if (fragment.Bounds.Top < top)
            {
                top = fragment.Bounds.Top;
            }
            if (fragment.Bounds.Right > right)
            {
                right = fragment.Bounds.Right;
            }
            if (fragment.Bounds.Bottom > bottom)
            {
                bottom = fragment.Bounds.Bottom;
            }
        }
        this.isLaidOut = true;
        return new System.Drawing.RectangleF(left, top, (right - left), (bottom - top));
    }

    /// <summary>
    /// Lays out on demand and draws every Text fragment at its computed location. If ComputeBounds
    /// leaves isLaidOut false (no area or no fragments), nothing is drawn. When layout already ran,
    /// A_0 is not used and the context stored by that layout is used instead.
    /// </summary>
    public void DrawCells(RenderContext2 A_0)
    {
        if (!this.isLaidOut)
        {
            this.ComputeBounds(A_0);
            if (!this.isLaidOut)
            {
                return;
            }
        }
        foreach (TextFragment fragment in this.fragments)
        {
            if (fragment.GetKind() != AnchorKind.Text)
            {
                continue;
            }
            System.Drawing.Font fragmentFont = fragment.GetFont();
            // Font metrics come in design units. Multiplying by the pixel line height from
            // GetFontHeight and dividing by the em height converts them to pixels, the same
            // conversion AlignBaselines uses.
            float ascent = ((this.GetFontHeight(fragmentFont) * fragmentFont.FontFamily.GetCellAscent(fragmentFont.Style)) / fragmentFont.FontFamily.GetEmHeight(fragmentFont.Style));
            float descent = ((this.GetFontHeight(fragmentFont) * fragmentFont.FontFamily.GetCellDescent(fragmentFont.Style)) / fragmentFont.FontFamily.GetEmHeight(fragmentFont.Style));
            float lineSpacing = ((this.GetFontHeight(fragmentFont) * fragmentFont.FontFamily.GetLineSpacing(fragmentFont.Style)) / fragmentFont.FontFamily.GetEmHeight(fragmentFont.Style));
            // Moves the fragment left by the font's extra leading (line spacing minus ascent and
            // descent). This changes the stored Bounds itself.
            fragment.Bounds.X -= ((lineSpacing - ascent) - descent);
            // GenericTypographic matches the format MeasureText uses on its pixel-scan path, so
            // drawn widths line up with measured ones.
            System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            this.context.DrawString(fragment.GetText(), fragment.GetFont(), new System.Drawing.SolidBrush(fragment.GetColor()), fragment.Bounds.Location, format);
        }
    }

    /// <summary>
    /// True only when both width and height are strictly positive; a zero-width or zero-height area
    /// makes ComputeBounds return Empty.
    /// </summary>
    private bool HasArea()
    {
        if (this.area.Width <= 0f)
        {
            return false;
        }
        if (this.area.Height <= 0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Four passes over the list. The first splits fragments with lineBreakPattern, the second
    /// splits them with spacePattern, and the third merges neighbours of the same format into Text
    /// runs while keeping LineBreak fragments separate. The last measures every result. Each pass
    /// inserts replacement pieces before the original fragment and then removes the original.
    /// </summary>
    private void SplitFragments(System.Collections.ArrayList A_0)
    {
        System.Text.RegularExpressions.Regex lineBreakPattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15));
        for (int index = 0; (index < A_0.Count); index++)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            // Example: if Split returns "a", "" and "b", the inserts are Text "a", LineBreak,
            // LineBreak, Text "b". An empty piece gets no Text fragment but still gets its
            // LineBreak.
            string[] lines = lineBreakPattern.Split(fragment.GetText());
            if (lines.Length <= 1)
            {
                continue;
            }
            for (int line = 0; (line < lines.Length); line++)
            {
                if (lines[line] != "")
                {
                    A_0.Insert(index, new TextFragment(lines[line], fragment.GetFont(), fragment.GetColor(), AnchorKind.Text));
                    index++;
                }
                if (line != (lines.Length - 1))
                {
                    A_0.Insert(index, new TextFragment("", fragment.GetFont(), fragment.GetColor(), AnchorKind.LineBreak));
                    index++;
                }
            }
            // The inserts have pushed the original to position index, so it is removed there.
            // index-- leaves the loop on the last inserted piece, and the increment then moves to
            // the next original fragment, so pieces are never split again.
            A_0.RemoveAt(index);
            index--;
        }
        // Each fragment with matches is rebuilt as Text for the text before each match, Space for
        // the match itself, and Text for any remainder after the last match. The pieces keep the
        // original's font and color.
        System.Text.RegularExpressions.Regex spacePattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15));
        for (int index = 0; (index < A_0.Count); index++)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            System.Text.RegularExpressions.MatchCollection matches = spacePattern.Matches(fragment.GetText());
            if (matches.Count <= 0)
            {
                continue;
            }
            int start = 0;
            for (int match = 0; (match < matches.Count); match++)
            {
                if (matches[match].Index > start)
                {
                    string before = fragment.GetText().Substring(start, (matches[match].Index - start));
                    A_0.Insert(index, new TextFragment(before, fragment.GetFont(), fragment.GetColor(), AnchorKind.Text));
                    index++;
                }
                A_0.Insert(index, new TextFragment(matches[match].Value, fragment.GetFont(), fragment.GetColor(), AnchorKind.Space));
                index++;
                start = (matches[match].Index + matches[match].Value.Length);
                // Example: text of length 5 with one match at index 2 of length 1 gives Text(0,2)
                // and Space, then start is 3. Since 3 is at most 4, a trailing Text(3,2) is also
                // inserted.
                if ((match == (matches.Count - 1)) && (start <= (fragment.GetText().Length - 1)))
                {
                    string after = fragment.GetText().Substring(start, (fragment.GetText().Length - start));
                    A_0.Insert(index, new TextFragment(after, fragment.GetFont(), fragment.GetColor(), AnchorKind.Text));
                    index++;
                }
            }
            A_0.RemoveAt(index);
            index--;
        }
        // Merge pass: fragments from runStart to position are concatenated into one Text fragment
        // when the next fragment differs in format or is a LineBreak. Example with one format, [a,
        // b, LineBreak, c]: the result is [ab, LineBreak, c].
        int position = 0;
        int runStart = position;
        System.Collections.ArrayList merged = new System.Collections.ArrayList();
        while ((position + 1) < A_0.Count)
        {
            TextFragment current = ((TextFragment)(A_0[position]));
            TextFragment next = ((TextFragment)(A_0[(position + 1)]));
            if (!current.HasSameFormat(next) || (next.GetKind() == AnchorKind.LineBreak))
            {
                string runText = "";
                for (int i = runStart; (i <= position); i++)
                {
                    runText += ((TextFragment)(A_0[i])).GetText();
                }
                merged.Add(new TextFragment(runText, current.GetFont(), current.GetColor(), AnchorKind.Text));
                runStart = (position + 1);
                // The LineBreak is copied as it is, and runStart jumps past it so its empty text
                // never joins a run.
                if (next.GetKind() == AnchorKind.LineBreak)
                {
                    merged.Add(next);
                    runStart = (position + 2);
                }
            }
            // Steps over the LineBreak already added, so it is not read again as current. A run
            // ending right before the list end is flushed here.
            if (next.GetKind() == AnchorKind.LineBreak)
            {
                position++;
                if (position == (A_0.Count - 1))
                {
                    string tailText = "";
                    for (int i = runStart; (i <= position); i++)
                    {
                        tailText += ((TextFragment)(A_0[i])).GetText();
                    }
                    merged.Add(new TextFragment(tailText, current.GetFont(), current.GetColor(), AnchorKind.Text));
                }
            }
            // When position reaches the last index, the final run from runStart is flushed,
            // because the loop condition ends the loop before that index is ever current.
            position++;
            if (position == (A_0.Count - 1))
            {
                string lastText = "";
                for (int i = runStart; (i <= position); i++)
                {
                    lastText += ((TextFragment)(A_0[i])).GetText();
                }
                merged.Add(new TextFragment(lastText, current.GetFont(), current.GetColor(), AnchorKind.Text));
            }
        }
        // The list object is kept and refilled, so the caller's fragments field sees the merged
        // result.
        A_0.Clear();
        for (int i = 0; (i < merged.Count); i++)
        {
            A_0.Add(merged[i]);
        }
        for (int i = 0; (i < A_0.Count); i++)
        {
            TextFragment item = ((TextFragment)(A_0[i]));
            System.Drawing.SizeF size;
            if (item.GetKind() == AnchorKind.LineBreak)
            {
                // LineBreak fragments have empty text, so a fixed string is measured instead to
                // give them a real line height.
                size = this.MeasureText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15), item.GetFont());
            }
            else
            {
                size = this.MeasureText(item.GetText(), item.GetFont());
            }
            // Scaling happens after measuring, so Size carries the scaled values that LayoutLines
            // and the alignment steps use.
            size.Width *= this.widthScale;
            size.Height *= this.heightScale;
            item.Size = size;
        }
    }

    /// <summary>
    /// Returns [head, tail] for wrapping. Prefixes grow one character at a time until the measured
    /// width first exceeds A_1, and the head is that prefix minus its last character. Null or empty
    /// input gives ["", ""] and a single character gives [A_0, ""]. If no prefix exceeds A_1,
    /// neither entry is assigned and both stay null.
    /// </summary>
    private string[] SplitToWidth(string A_0, float A_1, System.Drawing.Font A_2)
    {
        if ((A_0 == null) || (A_0.Length < 1))
        {
            return new string[] { "", "" };
        }
        string[] parts = new string[2];
        if (A_0.Length == 1)
        {
            return new string[] { A_0, "" };
        }
        for (int length = 1; (length <= A_0.Length); length++)
        {
            System.Drawing.SizeF size = this.MeasureText(A_0.Substring(0, length), A_2);
            if (size.Width > A_1)
            {
                parts[0] = A_0.Substring(0, (length - 1));
                parts[1] = A_0.Substring((((length - 2) > 0) ? (length - 2) : (length - 1)));
                break;
            }
        }
        return parts;
    }

    /// <summary>
    /// Measures with the context stored by ComputeBounds and with the large layout size that the
    /// four-argument overload calls unbounded.
    /// </summary>
    private System.Drawing.SizeF MeasureText(string A_0, System.Drawing.Font A_1)
    {
        return this.MeasureText(this.context, A_0, A_1, new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f));
    }

    /// <summary>
    /// Measures text width by three methods. Empty text has width 0 and one line height. Text
    /// matching spacePattern is measured by framing it with marker strings. Any other text is drawn
    /// into a small bitmap, and its right edge is found by scanning pixels. The returned height is
    /// the measured height rounded up to a whole pixel.
    /// </summary>
    private System.Drawing.SizeF MeasureText(RenderContext2 A_0, string A_1, System.Drawing.Font A_2, System.Drawing.SizeF A_3)
    {
        // Rounded up to whole pixels; the 1.5 × lineHeight tests below use it to tell single-line
        // results from wrapped ones.
        int lineHeight = ((int)(System.Math.Ceiling(((double)(A_0.GetTextMeasurer().GetLineHeight(A_2))))));
        if ((A_1 == null) || (A_1.Length == 0))
        {
            return new System.Drawing.SizeF(0f, lineHeight);
        }
        System.Text.RegularExpressions.Regex spacePattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10));
        // True when the pattern matches anywhere in the text or in its last character.
        if (spacePattern.IsMatch(A_1) || spacePattern.IsMatch(A_1.Substring((A_1.Length - 1))))
        {
            System.Drawing.SizeF plainSize = A_0.MeasureString(A_1, A_2, new System.Drawing.PointF(0f, 0f), new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.MeasureTrailingSpaces));
            // A measured height above one and a half lines counts as multi-line, and that size is
            // returned as measured.
            if (plainSize.Height > (lineHeight * 1.5f))
            {
                return plainSize;
            }
            string marker = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10);
            string marked = string.Concat(marker, A_1, marker);
            System.Drawing.SizeF unbounded = new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f);
            // Both calls recurse into this method. The text's width is the framed width minus two
            // marker widths; for example, marker 6 and framed 40 give 28.
            System.Drawing.SizeF markerSize = this.MeasureText(A_0, marker, A_2, unbounded);
            System.Drawing.SizeF markedSize = this.MeasureText(A_0, marked, A_2, unbounded);
            float textWidth;
            if ((markedSize.Width - (2f * markerSize.Width)) > 0f)
            {
                textWidth = (markedSize.Width - (2f * markerSize.Width));
            }
            else
            {
                // Fallback when subtracting the markers leaves nothing: with lineHeight 15 the
                // width becomes 3.
                textWidth = (lineHeight / 5f);
            }
            return new System.Drawing.SizeF(textWidth, plainSize.Height);
        }
        System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        System.Drawing.SizeF size = A_0.MeasureString(A_1, A_2, A_3, format);
        bool padded = false;
        // On single-line text a marker is appended and the layout widened by one line height
        // before measuring again; padded then selects the two-step scan below.
        if (size.Height < (lineHeight * 1.5f))
        {
            A_1 += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10);
            A_3.Width += lineHeight;
            size = A_0.MeasureString(A_1, A_2, A_3, format);
            padded = true;
        }
        int height = ((int)(System.Math.Ceiling(((double)(size.Height)))));
        // Sizes under one pixel can't be scanned in a bitmap, so they are returned as measured.
        if (height < 1)
        {
            return size;
        }
        if (size.Width < 1f)
        {
            return size;
        }
        // The bitmap is 10% of the measured width, but at least 10 pixels: width 250 gives 25,
        // width 60 gives 10.
        int bitmapWidth = ((int)((size.Width * 0.1)));
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bitmapWidth, height);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        float width = ((int)(System.Math.Ceiling(((double)(size.Width)))));
        if (padded)
        {
            float paddedWidth = width;
            graphics.Clear(System.Drawing.Color.White);
            // The string is drawn so that its measured right end lands at the bitmap's right edge.
            // Scanning left along the middle row, one is taken from paddedWidth per column until a
            // non-white pixel is found; the inked column is also counted.
            graphics.DrawString(A_1, A_2, System.Drawing.Brushes.Black, (bitmapWidth - paddedWidth), 0f, format);
            for (int column = (bitmapWidth - 1); (column >= 0); column--)
            {
                paddedWidth--;
                if (bitmap.GetPixel(column, (lineHeight / 2)).R != 255)
                {
                    break;
                }
            }
            A_1 += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10);
            System.Drawing.SizeF doubleSize = A_0.MeasureString(A_1, A_2, A_3, format);
            // Computed from the same size.Width as bitmapWidth, so it equals the bitmap width.
            int probeWidth = ((int)((size.Width * 0.1)));
            if (probeWidth < 10)
            {
                probeWidth = 10;
            }
            float doubleWidth = ((int)(System.Math.Ceiling(((double)(doubleSize.Width)))));
            graphics.Clear(System.Drawing.Color.White);
            graphics.DrawString(A_1, A_2, System.Drawing.Brushes.Black, (probeWidth - doubleWidth), 0f, format);
            for (int column = (probeWidth - 1); (column >= 0); column--)
            {
                doubleWidth--;
                if (bitmap.GetPixel(column, (lineHeight / 2)).R != 255)
                {
                    break;
                }
            }
            // Combines the two scans. For example, a paddedWidth of 47 and a doubleWidth of 55
            // give 47 − 4 = 43.
            width = (paddedWidth - ((doubleWidth - paddedWidth) / 2f));
        }
        else
        {
            graphics.Clear(System.Drawing.Color.White);
            System.Drawing.RectangleF layout = new System.Drawing.RectangleF((bitmapWidth - width), 0f, width, ((float)(height)));
            graphics.DrawString(A_1, A_2, System.Drawing.Brushes.Black, layout, format);
            // Every row of a column is checked, and the width shrinks by one per fully blank
            // column on the right. The inked column is added back, so a ceiling width of 120 with
            // 3 blank columns gives 117.
            for (int column = (bitmapWidth - 1); (column >= 0); column--)
            {
                width--;
                bool inked = false;
                for (int row = 0; (row < height); row++)
                {
                    if (bitmap.GetPixel(column, row).R != 255)
                    {
                        inked = true;
                        break;
                    }
                }
                if (inked)
                {
                    width++;
                    break;
                }
            }
        }
        // The bitmap and graphics are created for every measurement and released here before
        // returning.
        bitmap.Dispose();
        graphics.Dispose();
        return new System.Drawing.SizeF(width, ((float)(height)));
    }

    /// <summary>
    /// Places fragments left to right from area.Location and wraps them at area.Right, writing each
    /// Bounds and splitting Text that doesn't fit. lineHeight holds float.MinValue until text is
    /// placed on the current line. Each line break then advances the cursor by lineHeight, or by
    /// the fallback height when nothing was recorded.
    /// </summary>
    private void LayoutLines(System.Collections.ArrayList A_0)
    {
        System.Drawing.PointF cursor = this.area.Location;
        float lineHeight = float.MinValue;
        for (int index = 0; (index < A_0.Count); index++)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            // Recomputed for every fragment from the current cursor, so it is the room left on the
            // current line.
            float remaining = (this.area.Right - cursor.X);
            if (fragment.GetKind() == AnchorKind.LineBreak)
            {
                // A LineBreak takes the full area width at the current row. Its own height is used
                // only when the line held no text.
                fragment.Bounds = new System.Drawing.RectangleF(this.area.X, cursor.Y, this.area.Width, fragment.Size.Height);
                cursor.X = this.area.Location.X;
                cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? fragment.Size.Height : lineHeight));
                lineHeight = float.MinValue;
                continue;
            }
            if (fragment.GetKind() == AnchorKind.Space)
            {
                // A Space is placed only if it is strictly narrower than the room left. Otherwise
                // it is cut to the remaining width and ends the line.
                if (fragment.Size.Width < remaining)
                {
                    fragment.Bounds.Location = cursor;
                    fragment.Bounds.Size = fragment.Size;
                    cursor.X += fragment.Size.Width;
                }
                else
                {
                    fragment.Size.Width = remaining;
                    fragment.Bounds.Location = cursor;
                    fragment.Bounds.Size = fragment.Size;
                    cursor.X = this.area.X;
                    cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                    lineHeight = float.MinValue;
                }
                continue;
            }
            if (fragment.GetKind() != AnchorKind.Text)
            {
                continue;
            }
            TextFragment previous = null;
            if (index > 0)
            {
                previous = ((TextFragment)(A_0[(index - 1)]));
            }
            // Text at the list start or after anything but a Space is placed directly, ends its
            // line on an exact fit, or is split when wider than the room left.
            if ((previous == null) || (previous.GetKind() != AnchorKind.Space))
            {
                if (fragment.Size.Width < remaining)
                {
                    fragment.Bounds.Location = cursor;
                    fragment.Bounds.Size = fragment.Size;
                    if (lineHeight < fragment.Size.Height)
                    {
                        lineHeight = fragment.Size.Height;
                    }
                    cursor.X += fragment.Size.Width;
                }
                else if (fragment.Size.Width == remaining)
                {
                    fragment.Bounds.Location = cursor;
                    fragment.Bounds.Size = fragment.Size;
                    if (lineHeight < fragment.Size.Height)
                    {
                        lineHeight = fragment.Size.Height;
                    }
                    cursor.X += fragment.Size.Width;
                    cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                    lineHeight = float.MinValue;
                }
                else
                {
                    // The head is inserted before the fragment, with the remaining width and
                    // placed at the cursor. The fragment moves to index+1 and keeps the tail, so
                    // the loop visits it next on the new line. Because its predecessor is now
                    // Text, it comes back to this branch and can be split again.
                    string[] parts = this.SplitToWidth(fragment.GetText(), remaining, fragment.GetFont());
                    TextFragment head = new TextFragment(parts[0], fragment.GetFont(), fragment.GetColor(), AnchorKind.Text);
                    head.Bounds = new System.Drawing.RectangleF(cursor, new System.Drawing.SizeF(remaining, fragment.Size.Height));
                    head.Size = head.Bounds.Size;
                    A_0.Insert(index, head);
                    fragment.SetText(parts[1]);
                    fragment.Size = this.MeasureText(fragment.GetText(), fragment.GetFont());
                    if (lineHeight < fragment.Size.Height)
                    {
                        lineHeight = fragment.Size.Height;
                    }
                    cursor.X = this.area.X;
                    cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                    lineHeight = float.MinValue;
                }
                continue;
            }
            // Text after a Space that doesn't fit first starts a new line, then gets the same
            // three-way handling on the fresh line.
            if (!(fragment.Size.Width <= remaining))
            {
                cursor.X = this.area.X;
                cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                lineHeight = fragment.Size.Height;
                remaining = (this.area.Right - cursor.X);
                if (fragment.Size.Width < remaining)
                {
                    fragment.Bounds.Location = cursor;
                    fragment.Bounds.Size = fragment.Size;
                    cursor.X += fragment.Size.Width;
                }
                else if (fragment.Size.Width == remaining)
                {
                    fragment.Bounds.Location = cursor;
                    fragment.Bounds.Size = fragment.Size;
                    cursor.X = this.area.X;
                    cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                    lineHeight = float.MinValue;
                }
                else
                {
                    string[] parts = this.SplitToWidth(fragment.GetText(), remaining, fragment.GetFont());
                    TextFragment head = new TextFragment(parts[0], fragment.GetFont(), fragment.GetColor(), AnchorKind.Text);
                    head.Bounds = new System.Drawing.RectangleF(cursor, new System.Drawing.SizeF(remaining, fragment.Size.Height));
                    head.Size = head.Bounds.Size;
                    A_0.Insert(index, head);
                    fragment.SetText(parts[1]);
                    fragment.Size = this.MeasureText(fragment.GetText(), fragment.GetFont());
                    if (lineHeight < fragment.Size.Height)
                    {
                        lineHeight = fragment.Size.Height;
                    }
                    cursor.X = this.area.X;
                    cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                    lineHeight = float.MinValue;
                }
                continue;
            }
            // Sums the widths of this fragment and the following consecutive Text fragments while
            // the total stays within the room left; runEnd is exclusive. Example: room 100 and
            // widths 30, 40, 50 sum to 70, then 120 stops, with runEnd at index+2.
            float runWidth = fragment.Size.Width;
            int runEnd = (index + 1);
            TextFragment following = null;
            while (runEnd < A_0.Count)
            {
                following = ((TextFragment)(A_0[runEnd]));
                if (following.GetKind() != AnchorKind.Text)
                {
                    break;
                }
                runWidth += following.Size.Width;
                if (runWidth > remaining)
                {
                    break;
                }
                runEnd++;
            }
            // The whole run fits and is placed in one row. index-- undoes the loop's last
            // increment, so the outer loop resumes at runEnd.
            if (runWidth < remaining)
            {
                for (; (index < runEnd); index++)
                {
                    following = ((TextFragment)(A_0[index]));
                    following.Bounds.Location = cursor;
                    following.Bounds.Size = following.Size;
                    if (lineHeight < following.Size.Height)
                    {
                        lineHeight = following.Size.Height;
                    }
                    cursor.X += following.Size.Width;
                }
                index--;
            }
            else if (runWidth == remaining)
            {
                for (; (index < runEnd); index++)
                {
                    following = ((TextFragment)(A_0[index]));
                    following.Bounds.Location = cursor;
                    following.Bounds.Size = following.Size;
                    if (lineHeight < following.Size.Height)
                    {
                        lineHeight = following.Size.Height;
                    }
                    cursor.X += following.Size.Width;
                }
                index--;
                cursor.Y += following.Size.Height;
                lineHeight = float.MinValue;
            }
            else if (remaining != (this.area.Right - cursor.X))
            {
                cursor.X = this.area.X;
                cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                lineHeight = float.MinValue;
                index--;
            }
            else
            {
                // The run overflows, so its fragments are placed one at a time. Once the room is
                // used up, the line wraps if the cursor is not at the line start. A fragment that
                // overflows at the line start is split against the full area width.
                while (index < runEnd)
                {
                    following = ((TextFragment)(A_0[index]));
                    remaining -= following.Size.Width;
                    if (remaining < 0f)
                    {
                        if (cursor.X != this.area.X)
                        {
                            cursor.X = this.area.X;
                            cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                            lineHeight = float.MinValue;
                            break;
                        }
                        string[] parts = this.SplitToWidth(following.GetText(), this.area.Width, following.GetFont());
                        TextFragment head = new TextFragment(parts[0], following.GetFont(), following.GetColor(), AnchorKind.Text);
                        head.Bounds = new System.Drawing.RectangleF(cursor, new System.Drawing.SizeF(remaining, following.Size.Height));
                        head.Size = head.Bounds.Size;
                        A_0.Insert(index, head);
                        following.SetText(parts[1]);
                        following.Size = this.MeasureText(following.GetText(), following.GetFont());
                        if (lineHeight < following.Size.Height)
                        {
                            lineHeight = following.Size.Height;
                        }
                        cursor.X = this.area.X;
                        cursor.Y = (cursor.Y + ((lineHeight == float.MinValue) ? this.defaultLineHeight : lineHeight));
                        lineHeight = float.MinValue;
                    }
                    following.Bounds.Location = cursor;
                    following.Bounds.Size = following.Size;
                    if (lineHeight < following.Size.Height)
                    {
                        lineHeight = following.Size.Height;
                    }
                    cursor.X += following.Size.Width;
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Groups fragments into lines wherever Bounds.Y increases and skips LineBreak entries. Each
    /// line's Size widths are summed, minus trailing Space widths after its last Text. Every Text
    /// fragment of the line then moves right by the free width (A_1 false) or by half of it (A_1
    /// true).
    /// </summary>
    private void AlignHorizontally(System.Collections.ArrayList A_0, bool A_1)
    {
        int lineStart = 0;
        // float.MaxValue keeps the first fragment from closing a line before any width has been
        // summed.
        float lineY = float.MaxValue;
        float lineWidth = 0f;
        for (int index = 0; (index < A_0.Count); index++)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            if (fragment.GetKind() == AnchorKind.LineBreak)
            {
                continue;
            }
            if (fragment.Bounds.Y > lineY)
            {
                // Stops at the last Text fragment and never reaches lineStart itself, so only
                // trailing Space widths are removed.
                for (int trailing = (index - 1); (trailing > lineStart); trailing--)
                {
                    TextFragment tail = ((TextFragment)(A_0[trailing]));
                    if (tail.GetKind() == AnchorKind.Text)
                    {
                        break;
                    }
                    if (tail.GetKind() == AnchorKind.Space)
                    {
                        lineWidth -= tail.Size.Width;
                    }
                }
                float offset;
                if (A_1)
                {
                    // Example: area width 200 and a line of 150 with a trailing space of 10 give
                    // 140, so the offset is 30 centred and 60 right-aligned.
                    offset = ((this.area.Width - lineWidth) / 2f);
                }
                else
                {
                    offset = (this.area.Width - lineWidth);
                }
                for (int i = lineStart; (i < index); i++)
                {
                    TextFragment item = ((TextFragment)(A_0[i]));
                    if (item.GetKind() == AnchorKind.Text)
                    {
                        item.Bounds.X += offset;
                    }
                }
                lineWidth = 0f;
                lineStart = index;
            }
            lineWidth += fragment.Size.Width;
            lineY = fragment.Bounds.Y;
        }
        // The last line never meets a larger Y, so it is closed here with the same trimming and
        // offset.
        for (int trailing = (A_0.Count - 1); (trailing > lineStart); trailing--)
        {
            TextFragment tail = ((TextFragment)(A_0[trailing]));
            if (tail.GetKind() == AnchorKind.Text)
            {
                break;
            }
            if (tail.GetKind() == AnchorKind.Space)
            {
                lineWidth -= tail.Size.Width;
            }
        }
        float lastOffset;
        if (A_1)
        {
            lastOffset = ((this.area.Width - lineWidth) / 2f);
        }
        else
        {
            lastOffset = (this.area.Width - lineWidth);
        }
        for (int i = lineStart; (i < A_0.Count); i++)
        {
            TextFragment item = ((TextFragment)(A_0[i]));
            if (item.GetKind() == AnchorKind.Text)
            {
                item.Bounds.X += lastOffset;
            }
        }
    }

    /// <summary>
    /// Within each line of Text fragments whose heights differ, every fragment other than the
    /// tallest moves down. The shift is the difference between its font ascent and the tallest
    /// font's ascent, minus the tallest font's extra leading, scaled by heightScale. Lines whose
    /// heights are all equal are left alone.
    /// </summary>
    private void AlignBaselines(System.Collections.ArrayList A_0)
    {
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        TextFragment tallest = null;
        for (int index = 0; (index < A_0.Count); index++)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            if (fragment.GetKind() != AnchorKind.Text)
            {
                continue;
            }
            if (fragment.Bounds.Y > lineY)
            {
                // The tallest fragment belongs to the line being closed. maxHeight is reset with
                // each new line, so the first Text fragment of a line always reassigns tallest.
                if (minHeight != maxHeight)
                {
                    System.Drawing.Font tallestFont = tallest.GetFont();
                    float ascent = ((this.GetFontHeight(tallestFont) * tallestFont.FontFamily.GetCellAscent(tallestFont.Style)) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style));
                    float descent = ((this.GetFontHeight(tallestFont) * tallestFont.FontFamily.GetCellDescent(tallestFont.Style)) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style));
                    float lineSpacing = ((this.GetFontHeight(tallestFont) * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style)) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style));
                    // The extra leading of the tallest font: line spacing minus ascent minus
                    // descent, in pixels.
                    float gap = ((lineSpacing - ascent) - descent);
                    for (int i = lineStart; (i < index); i++)
                    {
                        TextFragment item = ((TextFragment)(A_0[i]));
                        if ((item.GetKind() != AnchorKind.Text) || object.ReferenceEquals(item, tallest))
                        {
                            continue;
                        }
                        System.Drawing.Font itemFont = item.GetFont();
                        float itemHeight = this.GetFontHeight(itemFont);
                        float itemAscent = ((itemHeight * itemFont.FontFamily.GetCellAscent(itemFont.Style)) / itemFont.FontFamily.GetEmHeight(itemFont.Style));
                        // Example: a tallest ascent of 18, a gap of 2 and an item ascent of 12
                        // move the item down 4 pixels at heightScale 1.
                        item.Bounds.Y += (((ascent - itemAscent) - gap) * this.heightScale);
                    }
                }
                lineStart = index;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }
            lineY = fragment.Bounds.Y;
            if (fragment.Size.Height < minHeight)
            {
                minHeight = fragment.Size.Height;
            }
            if (fragment.Size.Height > maxHeight)
            {
                maxHeight = fragment.Size.Height;
                tallest = fragment;
            }
        }
        // Returns when the last line's heights are all equal or when no Text fragment was seen,
        // which leaves tallest null.
        if ((minHeight == maxHeight) || (minHeight == float.MaxValue) || (maxHeight == float.MinValue) || (tallest == null))
        {
            return;
        }
        System.Drawing.Font lastFont = tallest.GetFont();
        float lastHeight = this.GetFontHeight(lastFont);
        float lastAscent = ((lastHeight * lastFont.FontFamily.GetCellAscent(lastFont.Style)) / lastFont.FontFamily.GetEmHeight(lastFont.Style));
        float lastDescent = ((lastHeight * lastFont.FontFamily.GetCellDescent(lastFont.Style)) / lastFont.FontFamily.GetEmHeight(lastFont.Style));
        float lastLineSpacing = ((lastHeight * lastFont.FontFamily.GetLineSpacing(lastFont.Style)) / lastFont.FontFamily.GetEmHeight(lastFont.Style));
        float lastGap = ((lastLineSpacing - lastAscent) - lastDescent);
        for (int i = lineStart; (i < A_0.Count); i++)
        {
            TextFragment item = ((TextFragment)(A_0[i]));
            if ((item.GetKind() != AnchorKind.Text) || object.ReferenceEquals(item, tallest))
            {
                continue;
            }
            System.Drawing.Font itemFont = item.GetFont();
            float itemHeight = this.GetFontHeight(itemFont);
            float itemAscent = ((itemHeight * itemFont.FontFamily.GetCellAscent(itemFont.Style)) / itemFont.FontFamily.GetEmHeight(itemFont.Style));
            item.Bounds.Y += (((lastAscent - itemAscent) - lastGap) * this.heightScale);
        }
    }

    /// <summary>
    /// Walks the list from the end and sums line heights, each the largest Size.Height among its
    /// Text fragments. The block then moves down by the unused area height (A_1 false) or half of
    /// it (A_1 true). A line ends where Y decreases while walking backward, or at a LineBreak.
    /// </summary>
    private void AlignVertically(System.Collections.ArrayList A_0, bool A_1)
    {
        float lineMax = float.MinValue;
        float lineY = float.MinValue;
        float totalHeight = 0f;
        for (int index = (A_0.Count - 1); (index >= 0); index--)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            if (fragment.GetKind() == AnchorKind.LineBreak)
            {
                // A LineBreak as the very last element adds nothing. A LineBreak followed by
                // another non-Text fragment counts as an empty line of defaultLineHeight;
                // otherwise the line below it is counted.
                if (index < (A_0.Count - 1))
                {
                    if (((TextFragment)(A_0[(index + 1)])).GetKind() != AnchorKind.Text)
                    {
                        totalHeight += this.defaultLineHeight;
                    }
                    else
                    {
                        totalHeight += lineMax;
                    }
                }
                lineMax = float.MinValue;
                lineY = float.MinValue;
                continue;
            }
            if (fragment.GetKind() != AnchorKind.Text)
            {
                continue;
            }
            if (fragment.Bounds.Y < lineY)
            {
                totalHeight += lineMax;
                lineMax = float.MinValue;
            }
            lineY = fragment.Bounds.Y;
            if (fragment.Size.Height > lineMax)
            {
                lineMax = fragment.Size.Height;
            }
        }
        // Adds the topmost line, which no earlier fragment closed.
        if (lineMax != float.MinValue)
        {
            totalHeight += lineMax;
        }
        float offset;
        if (A_1)
        {
            // Example: lines of 20 and 15 in an area 100 high give a total of 35, so the offset is
            // 32.5 centred and 65 at the bottom.
            offset = ((this.area.Height - totalHeight) / 2f);
        }
        else
        {
            offset = (this.area.Height - totalHeight);
        }
        for (int index = (A_0.Count - 1); (index >= 0); index--)
        {
            TextFragment fragment = ((TextFragment)(A_0[index]));
            if (fragment.GetKind() == AnchorKind.Text)
            {
                fragment.Bounds.Y += offset;
            }
        }
    }

    /// <summary>
    /// Pixel line height of the font rounded up to a whole number. It reads the context stored by
    /// ComputeBounds, so it only works after that field is assigned.
    /// </summary>
    private float GetFontHeight(System.Drawing.Font A_0)
    {
        return ((int)(System.Math.Ceiling(((double)(this.context.GetTextMeasurer().GetLineHeight(A_0))))));
    }
}
