/*
 * Lays out a list of formatted text runs inside a rectangle and draws them through a
 * RenderContext. Arrange rewrites the run list in place: it breaks runs at line-break and
 * separator pattern matches, merges neighbouring runs, measures each run into bbip, and places
 * each run into bbin line by line, wrapping or splitting runs that don't fit. It then shifts lines
 * for horizontal and vertical alignment and aligns baselines within each line. Draw arranges first
 * when no Arrange call has completed, then draws every Text run at its placed location. All
 * measuring reads the context field, which only Arrange sets, so Arrange must run before any
 * measuring helper.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

/// <summary>
/// Lays out and draws text runs inside a rectangle.
/// </summary>
internal partial class CellTextLayout
{
    #region Fields
    /// <summary>
    /// Assigned only by Arrange; measureText(string, Font) and getFontHeight read it, so they need
    /// Arrange to have run first.
    /// </summary>
    private RenderContext context;
    private RectangleF bounds;
    private CalloutStyle style;
    private Font defaultFont;

    /// <summary>
    /// Height of a measured sample string in the default font, times scaleY. Layout uses it as the
    /// line advance when no Text run on the current line has recorded a height.
    /// </summary>
    private float lineHeight;
    /// <summary>
    /// Multipliers applied to every measured width (scaleX) and height (scaleY); both are 1 when
    /// either shorter constructor is used.
    /// </summary>
    private float scaleX;
    private float scaleY;

    /// <summary>
    /// ItemHandle runs being laid out; splitElements replaces its contents and layoutElements
    /// inserts split-off heads into it.
    /// </summary>
    private ArrayList items;
    /// <summary>
    /// Becomes true only when Arrange reaches its end, so an Arrange that returned early leaves
    /// Draw with nothing to draw.
    /// </summary>
    private bool arranged;
    #endregion

    #region Constructor
    /// <summary>
    /// Converts the integer rectangle to a RectangleF and delegates, ending with scale factors of
    /// 1.
    /// </summary>
    public CellTextLayout(Rectangle mbounds, CalloutStyle morientation, CellCollection4 elements, Font mdefaultFont)
        : this(new RectangleF(mbounds.X, mbounds.Y, mbounds.Width, mbounds.Height), morientation, elements, mdefaultFont)
    {
    }

    public CellTextLayout(RectangleF mbounds, CalloutStyle morientation, CellCollection4 elements, Font mdefaultFont)
        : this(mbounds, morientation, elements, mdefaultFont, 1f, 1f)
    {
    }

    /// <summary>
    /// Copies each element of the collection by index into a new ArrayList; the collection
    /// reference itself isn't kept, so adding to it later doesn't reach this layout.
    /// </summary>
    public CellTextLayout(RectangleF mbounds, CalloutStyle morientation, CellCollection4 elements, Font mdefaultFont, float mscalex, float mscaley)
    {
        bounds = mbounds;
        style = morientation;
        items = new ArrayList();
        for (int i = 0; i < elements.get_Count(); i++)
        {
            items.Add(elements.__n5feceb66ffc86f38d952786c(i));
        }

        defaultFont = mdefaultFont;
        scaleX = mscalex;
        scaleY = mscaley;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns RectangleF.Empty and leaves arranged false when the bounds have no positive width or
    /// height or there are no runs. The step order matters: runs must be split and measured before
    /// layoutElements places them, and both alignment passes shift positions that layoutElements
    /// set.
    /// </summary>
    public RectangleF Arrange(RenderContext mg)
    {
        // Checked before context is assigned, so a rejected call keeps whatever context an earlier
        // call stored.
        if (!checkCanDraw()) return RectangleF.Empty;
        context = mg;

        //	calc text height
        lineHeight = context.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), defaultFont).Height * scaleY;

        if (items == null) return RectangleF.Empty;
        if (items.Count <= 0) return RectangleF.Empty;

        // After this call, items holds the split, merged and measured runs instead of the caller's
        // original elements.
        splitElements(items);

        StringAlignment horizontal = style.apnb();
        StringAlignment vertical = style.apnc();

        layoutElements(items);
        // Near leaves positions as laid out; Center passes true to centre each line, and Far
        // passes false to push each line to the right edge.
        if (horizontal != StringAlignment.Near) alignHoriz(items, horizontal == StringAlignment.Center);
        // The flag is true for Center and false for Far, so Far moves the text to the bottom; Near
        // skips the shift entirely.
        if (vertical != StringAlignment.Near) alignVert(items, vertical != StringAlignment.Far);
        // Runs last: alignHoriz changes only X and alignVert adds one offset to every Text run, so
        // runs of one line still share a Y and the per-line grouping here still finds them.
        alignBaselines(items);

        //	bounding box of the text runs
        float left = 0f;
        // The box covers Text runs only, so NewLine and Whitespace runs never widen it. With no
        // Text run at all the result is a zero-size rectangle at (0, 0).
        float top = 0f;
        float right = 0f;
        float bottom = 0f;
        bool first = true;
        for (int i = 0; i < items.Count; i++)
        {
            ItemHandle item = (ItemHandle)items[i];
            if (item.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;
            if (first)
            {
                // The first Text run seeds all four edges, so an empty starting box at (0, 0)
                // can't stretch the result toward the origin.
                left = item.bbin.Left;
                top = item.bbin.Top;
                right = item.bbin.Right;
                bottom = item.bbin.Bottom;
                first = false;
            }
            else
            {
                if (item.bbin.Left < left) left = item.bbin.Left;
                if (item.bbin.Top < top) top = item.bbin.Top;
                if (item.bbin.Right > right) right = item.bbin.Right;
                if (item.bbin.Bottom > bottom) bottom = item.bbin.Bottom;
            }
        }

        arranged = true;

        return new RectangleF(left, top, right - left, bottom - top);
    }

    public void Draw(RenderContext mg)
    {
        // Arrange is retried here only while no earlier call completed; when it still fails, Draw
        // returns without drawing.
        if (!arranged) Arrange(mg);
        if (!arranged) return;
        foreach (ItemHandle a in items)
        {
            if (a.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;
            Font f = a.__nd4735e3a265e16eee03f5971();
            // Ascent, descent and line spacing are font design units scaled to the rounded font
            // height. Example: height 16, em 2048, ascent 1800, descent 400, spacing 2400 gives
            // 14.06, 3.125 and 18.75.
            float cellAscent = getFontHeight(f) * f.FontFamily.GetCellAscent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
            float cellDescent = getFontHeight(f) * f.FontFamily.GetCellDescent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
            float lineSpacing = getFontHeight(f) * f.FontFamily.GetLineSpacing(f.Style) / f.FontFamily.GetEmHeight(f.Style);
            // Moves the run left by the font's leading, that is line spacing minus ascent minus
            // descent; with the numbers above, 18.75 - 14.06 - 3.125 = 1.56.
            a.bbin.X -= lineSpacing - cellAscent - cellDescent;

            // A copy of the typographic format, the same base format the non-blank path of
            // measureText measures with.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            // Draws the run's text in its own font, with a solid brush of its colour, at the
            // top-left corner of its placed box.
            context.__n5feceb66ffc86f38d952786c(a.__n6b86b273ff34fce19d6b804e(), a.__nd4735e3a265e16eee03f5971(), new SolidBrush(a.__n4e07408562bedb8b60ce05c1()), a.bbin.Location, format);
        }
    }

    /// <summary>
    /// Layout needs a positive width and height; a zero or negative size makes Arrange return
    /// RectangleF.Empty.
    /// </summary>
    private bool checkCanDraw()
    {
        if (agfuWidthInvalid()) return false;
        if (bounds.Height <= 0) return false;
        return true;
    }

    private bool agfuWidthInvalid()
    {
        return bounds.Width <= 0;
    }

    /// <summary>
    /// Breaks the elements up at newlines and separators, merges neighbouring runs of the same format and measures them
    /// </summary>
    private void splitElements(ArrayList elements)
    {
        //	first, break up elements by newlines
        Regex newLine = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // First pass: an element whose text the line-break pattern splits into two or more pieces
        // is replaced by those pieces as Text runs with a NewLine run between each pair. Example:
        // pieces "ab" and "cd" give Text "ab", NewLine, Text "cd". Empty pieces add no Text run
        // but still get their NewLine, so two adjacent breaks give two NewLines.
        for (int i = 0; i < elements.Count; i++)
        {
            ItemHandle element = (ItemHandle)elements[i];
            string[] split = newLine.Split(element.__n6b86b273ff34fce19d6b804e());
            // Elements without a match stay unchanged and keep their kind.
            if (split.Length <= 1) continue;
            for (int t = 0; t < split.Length; t++)
            {
                if (split[t] != "")
                {
                    ItemHandle part = new ItemHandle(split[t], element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.Text);
                    // Inserting at i and then incrementing i keeps i on the original element, so
                    // the new runs are never scanned again by this pass.
                    elements.Insert(i, part);
                    i++;
                }
                // A NewLine goes only between pieces, never after the last one.
                if (t == split.Length - 1) break;
                ItemHandle lineBreak = new ItemHandle("", element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.NewLine);
                elements.Insert(i, lineBreak);
                i++;
            }
            // Removes the original element; the decrement cancels the loop's increment, so the
            // next pass starts on the element that followed the original.
            elements.RemoveAt(i);
            i--;
        }

        //	then, split out the separators
        Regex separator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // Second pass: each separator match becomes a Whitespace run, and the text between matches
        // becomes Text runs, all with the element's font and colour. Example: "ab--cd" with one
        // match "--" at index 2 gives Text "ab", Whitespace "--", then Text "cd" from index 4.
        for (int i = 0; i < elements.Count; i++)
        {
            ItemHandle element = (ItemHandle)elements[i];
            string text = element.__n6b86b273ff34fce19d6b804e();
            MatchCollection matches = separator.Matches(text);
            if (matches.Count <= 0) continue;
            int last = 0;
            for (int j = 0; j < matches.Count; j++)
            {
                // A match at the very start, or directly after the previous match, adds no empty
                // Text run before it.
                if (matches[j].Index > last)
                {
                    string str = text.Substring(last, matches[j].Index - last);
                    elements.Insert(i, new ItemHandle(str, element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.Text));
                    i++;
                }
                elements.Insert(i, new ItemHandle(matches[j].Value, element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.Whitespace));
                i++;
                last = matches[j].Index + matches[j].Value.Length;
                // The remainder after the final match is added only when that match doesn't end at
                // the string's last character.
                if (j == matches.Count - 1 && last <= text.Length - 1)
                {
                    string rest = text.Substring(last, text.Length - last);
                    elements.Insert(i, new ItemHandle(rest, element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.Text));
                    i++;
                }
            }
            // As in the first pass, the original is removed and i is stepped back to the next
            // unprocessed element.
            elements.RemoveAt(i);
            i--;
        }

        //	merge neighbouring runs of the same format
        int index = 0;
        // Third pass: a group of consecutive elements from runStart to index is joined into one
        // Text run whenever the two-argument __n5feceb66ffc86f38d952786c call on the current and
        // next element returns false, or when the next element is a NewLine. Example: "ab", "c",
        // "d" where every call returns true become a single Text "abcd".
        int runStart = index;
        ArrayList merged = new ArrayList();
        // A one-element list is kept as it is, with its kind. Otherwise every merged entry is
        // either a joined Text run or a copied NewLine, so Whitespace runs end up inside joined
        // Text runs.
        if (elements.Count == 1) merged.Add(elements[0]);
        while (index + 1 < elements.Count)
        {
            ItemHandle current = (ItemHandle)elements[index];
            ItemHandle next = (ItemHandle)elements[index + 1];
            if (!current.__n5feceb66ffc86f38d952786c(next) || next.__n5feceb66ffc86f38d952786c() == RunKind.NewLine)
            {
                string joined = "";
                for (int k = runStart; k <= index; k++) joined += ((ItemHandle)elements[k]).__n6b86b273ff34fce19d6b804e();
                // The joined run takes the font and colour of current, the last element of the
                // group.
                merged.Add(new ItemHandle(joined, current.__nd4735e3a265e16eee03f5971(), current.__n4e07408562bedb8b60ce05c1(), RunKind.Text));
                runStart = index + 1;
                if (next.__n5feceb66ffc86f38d952786c() == RunKind.NewLine)
                {
                    // The NewLine is copied unchanged, and runStart skips past it so its empty
                    // text joins no group.
                    merged.Add(next);
                    runStart = index + 2;
                }
            }
            if (next.__n5feceb66ffc86f38d952786c() == RunKind.NewLine)
            {
                index++;
                // When the NewLine is the last element, runStart already lies past it, so the join
                // here adds an empty Text run after the final line break.
                if (index == elements.Count - 1)
                {
                    string joined = "";
                    for (int k = runStart; k <= index; k++) joined += ((ItemHandle)elements[k]).__n6b86b273ff34fce19d6b804e();
                    merged.Add(new ItemHandle(joined, current.__nd4735e3a265e16eee03f5971(), current.__n4e07408562bedb8b60ce05c1(), RunKind.Text));
                }
            }
            index++;
            // At the last element, the open group, including that element, is joined and added.
            if (index == elements.Count - 1)
            {
                string joined = "";
                for (int k = runStart; k <= index; k++) joined += ((ItemHandle)elements[k]).__n6b86b273ff34fce19d6b804e();
                merged.Add(new ItemHandle(joined, current.__nd4735e3a265e16eee03f5971(), current.__n4e07408562bedb8b60ce05c1(), RunKind.Text));
            }
        }

        // The merged runs replace the list's contents in place, so the caller's ArrayList
        // reference holds the new runs.
        elements.Clear();
        for (int k = 0; k < merged.Count; k++)
        {
            elements.Add(merged[k]);
        }

        //	measure every element
        for (int i = 0; i < elements.Count; i++)
        {
            ItemHandle element = (ItemHandle)elements[i];
            SizeF size;
            // A NewLine is measured with a sample string, which gives it a real line height for
            // layoutElements to advance by.
            if (element.__n5feceb66ffc86f38d952786c() == RunKind.NewLine)
                size = measureText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), element.__nd4735e3a265e16eee03f5971());
            else
                size = measureText(element.__n6b86b273ff34fce19d6b804e(), element.__nd4735e3a265e16eee03f5971());
            // The scale factors are applied once here, so every later comparison against the
            // bounds uses scaled sizes.
            size.Width *= scaleX;
            size.Height *= scaleY;
            element.bbip = size;
        }
    }

    /// <summary>
    /// Splits the text at the first character that no longer fits into the width
    /// </summary>
    private string[] splitToWidth(string s, float maxWidth, Font font)
    {
        // Returns a two-element array of head and tail; null or empty input gives two empty
        // strings.
        if (s == null || s.Length < 1)
        {
            string[] empty = new string[2];
            empty[0] = "";
            empty[1] = "";
            return empty;
        }

        string[] returnmatters = new string[2];
        // A single character is returned as the head without being measured, even when it is wider
        // than maxWidth.
        if (s.Length == 1)
        {
            string[] single = new string[2];
            single[0] = s;
            single[1] = "";
            return single;
        }

        // Measures ever longer prefixes, one measureText call (with bitmap probing) per prefix,
        // until one is wider than maxWidth. If the very first character is too wide, the head is
        // empty and the tail is the whole string.
        for (int substringlength = 1; substringlength <= s.Length; substringlength++)
        {
            SizeF matterssize = measureText(s.Substring(0, substringlength), font);
            if (matterssize.Width > maxWidth)
            {
                returnmatters[0] = s.Substring(0, substringlength - 1);
                returnmatters[1] = s.Substring(substringlength - 2 > 0 ? substringlength - 2 : substringlength - 1);
                return returnmatters;
            }
        }
        return returnmatters;
    }

    private SizeF measureText(string s, Font font)
    {
        // Measures against the context stored by Arrange, with an unbounded layout size.
        return measureText(context, s, font, new SizeF(int.MaxValue, int.MaxValue));
    }

    /// <summary>
    /// Measures the text, trimming the blank pixels on its right side
    /// </summary>
    private SizeF measureText(RenderContext g, string s, Font font, SizeF z)
    {
        // The same rounded-up per-font value getFontHeight returns; it serves as the single-line
        // height for the checks below.
        int fontLineHeight = (int)Math.Ceiling((double)g.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));

        // Empty or null text has zero width but a full line height, so empty runs still take
        // vertical space.
        if (s == null || s.Length == 0) return new SizeF(0f, fontLineHeight);

        Regex blank = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        // Text that the blank pattern matches, or whose last character it matches, is measured by
        // difference: the text framed by a padding string on each side, minus twice the padding
        // string alone.
        if (blank.IsMatch(s) || blank.IsMatch(s.Substring(s.Length - 1)))
        {
            SizeF measured = g.__n5feceb66ffc86f38d952786c(s, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A result taller than 1.5 lines counts as multi-line text and is returned as
            // measured.
            if (measured.Height > fontLineHeight * 1.5f) return measured;

            string pad = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            string paddedText = string.Concat(pad, s, pad);
            SizeF unbounded = new SizeF(int.MaxValue, int.MaxValue);
            SizeF padSize = measureText(g, pad, font, unbounded);
            SizeF paddedSize = measureText(g, paddedText, font, unbounded);
            float blankWidth;
            // Example: padded width 30 and padding width 8 give 30 - 16 = 14. When the difference
            // is zero or less, a fifth of the line height is used instead, e.g. 16 / 5 = 3.2.
            if (paddedSize.Width - 2f * padSize.Width > 0f)
                blankWidth = paddedSize.Width - 2f * padSize.Width;
            else
                blankWidth = fontLineHeight / 5f;
            return new SizeF(blankWidth, measured.Height);
        }

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        // Trailing spaces are added to the measured width, which typographic formatting otherwise
        // leaves out.
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF size = g.__n5feceb66ffc86f38d952786c(s, font, z, format);
        bool padded = false;
        // A single-line result gets a padding string appended and the layout width widened by one
        // line height, so the pixel probe below works on a padded string; padded marks that case.
        if (size.Height < fontLineHeight * 1.5f)
        {
            s += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            z.Width += fontLineHeight;
            size = g.__n5feceb66ffc86f38d952786c(s, font, z, format);
            padded = true;
        }

        int height = (int)Math.Ceiling((double)size.Height);
        // Zero-height or sub-pixel-wide results are returned unchanged, with no bitmap probing.
        if (height < 1) return size;
        if (size.Width < 1f) return size;

        // The bitmap is a tenth of the measured width, at least 10 pixels. The text is drawn so
        // that its right end sits at the bitmap's right edge, and only that end matters for the
        // scan. Example: width 250 gives 25 pixels; width 60 gives 10.
        int bitmapWidth = (int)(size.Width * 0.1);
        if (bitmapWidth < 10) bitmapWidth = 10;

        Bitmap bitmap = new Bitmap(bitmapWidth, height);
        Graphics bitmapGraph = Graphics.FromImage(bitmap);
        float width = (int)Math.Ceiling((double)size.Width);

        if (padded)
        {
            // single starts at the rounded width and loses one for each column scanned from the
            // right, including the first column with ink. Only the red channel is tested, and only
            // on the row at half the line height.
            float single = width;
            bitmapGraph.Clear(Color.White);
            bitmapGraph.DrawString(s, font, Brushes.Black, bitmapWidth - single, 0f, format);
            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                single--;
                if (bitmap.GetPixel(x, fontLineHeight / 2).R != 255) break;
            }

            // A second padding string is appended and the same probe repeated, giving twice for
            // the doubly padded text.
            s += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            SizeF doubleSize = g.__n5feceb66ffc86f38d952786c(s, font, z, format);
            float twice = (int)Math.Ceiling((double)doubleSize.Width);
            bitmapGraph.Clear(Color.White);
            bitmapGraph.DrawString(s, font, Brushes.Black, bitmapWidth - twice, 0f, format);
            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                twice--;
                if (bitmap.GetPixel(x, fontLineHeight / 2).R != 255) break;
            }

            // Example: single 40 and twice 52 give 40 - (52 - 40) / 2 = 34.
            width = single - (twice - single) / 2f;
        }
        else
        {
            bitmapGraph.Clear(Color.White);
            // Without padding, the text is drawn into a box ending at the bitmap's right edge, and
            // whole columns are scanned from the right.
            RectangleF area = new RectangleF(bitmapWidth - width, 0f, width, height);
            bitmapGraph.DrawString(s, font, Brushes.Black, area, format);
            for (int x = bitmapWidth - 1; x >= 0; x--)
            {
                // width drops by one per column and is raised back by one at the first column with
                // any non-white pixel, so the result is the rounded width minus the fully white
                // columns on the right. Example: 30 with 3 white columns gives 27.
                width--;
                int y = 0;
                while (y < height && bitmap.GetPixel(x, y).R == 255) y++;
                if (y < height)
                {
                    width++;
                    break;
                }
            }
        }

        // The returned height is the rounded-up measured height; only the width comes from pixel
        // probing.
        bitmap.Dispose();
        bitmapGraph.Dispose();

        return new SizeF(width, height);
    }

    /// <summary>
    /// Positions the elements line by line, breaking them where they don't fit
    /// </summary>
    private void layoutElements(ArrayList elements)
    {
        // Starts at the top-left corner of the bounds. lineAdvance holds the tallest Text run
        // placed on the current line, and float.MinValue means none yet, in which case a line
        // break advances by lineHeight.
        PointF position = bounds.Location;
        float lineAdvance = float.MinValue;

        for (int i = 0; i < elements.Count; i++)
        {
            ItemHandle element = (ItemHandle)elements[i];
            // Recomputed for every element from the current X to the right edge of the bounds.
            float available = bounds.Right - position.X;
            RunKind kind = element.__n5feceb66ffc86f38d952786c();

            if (kind == RunKind.NewLine)
            {
                // A NewLine gets a full-width box at the current Y. If no Text run set
                // lineAdvance, the NewLine's own measured height is used, so consecutive breaks
                // each add a line.
                element.bbin = new RectangleF(bounds.X, position.Y, bounds.Width, element.bbip.Height);
                position.X = bounds.Location.X;
                position.Y += (lineAdvance == float.MinValue ? element.bbip.Height : lineAdvance);
                lineAdvance = float.MinValue;
                continue;
            }

            if (kind == RunKind.Whitespace)
            {
                // A Whitespace run is placed only when it fits strictly. Otherwise it is clipped
                // to the remaining width and the line wraps after it.
                if (element.bbip.Width < available)
                {
                    element.bbin.Location = position;
                    element.bbin.Size = element.bbip;
                    position.X += element.bbip.Width;
                }
                else
                {
                    element.bbip.Width = available;
                    element.bbin.Location = position;
                    element.bbin.Size = element.bbip;
                    position.X = bounds.X;
                    position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                    lineAdvance = float.MinValue;
                }
                continue;
            }

            // Only Text runs remain; anything else is left without a placed box.
            if (kind != RunKind.Text) continue;

            ItemHandle previous = null;
            ItemHandle other = null;
            if (i > 0) previous = (ItemHandle)elements[i - 1];

            // The first element, or one not after a Whitespace run: placed when it fits strictly;
            // an exact fit is placed and then wraps; a wider run is split.
            if (previous == null || previous.__n5feceb66ffc86f38d952786c() != RunKind.Whitespace)
            {
                if (element.bbip.Width < available)
                {
                    element.bbin.Location = position;
                    element.bbin.Size = element.bbip;
                    if (lineAdvance < element.bbip.Height) lineAdvance = element.bbip.Height;
                    position.X += element.bbip.Width;
                }
                else if (element.bbip.Width == available)
                {
                    element.bbin.Location = position;
                    element.bbin.Size = element.bbip;
                    if (lineAdvance < element.bbip.Height) lineAdvance = element.bbip.Height;
                    position.X += element.bbip.Width;
                    position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                    lineAdvance = float.MinValue;
                }
                else
                {
                    // The head is inserted at i with the full remaining width and the element's
                    // old height. The element keeps the remeasured tail and moves to i + 1, so the
                    // next pass of the loop places the tail on the new line.
                    string[] bits = splitToWidth(element.__n6b86b273ff34fce19d6b804e(), available, element.__nd4735e3a265e16eee03f5971());
                    ItemHandle head = new ItemHandle(bits[0], element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.Text);
                    head.bbin = new RectangleF(position, new SizeF(available, element.bbip.Height));
                    head.bbip = head.bbin.Size;
                    elements.Insert(i, head);
                    element.__n5feceb66ffc86f38d952786c(bits[1]);
                    element.bbip = measureText(element.__n6b86b273ff34fce19d6b804e(), element.__nd4735e3a265e16eee03f5971());
                    if (lineAdvance < element.bbip.Height) lineAdvance = element.bbip.Height;
                    position.X = bounds.X;
                    position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                    lineAdvance = float.MinValue;
                }
                continue;
            }

            //	the word follows a separator
            if (element.bbip.Width <= available)
            {
                //	get the width of the word run
                float runWidth = element.bbip.Width;
                int end = i + 1;
                while (end < elements.Count)
                {
                    other = (ItemHandle)elements[end];
                    if (other.__n5feceb66ffc86f38d952786c() != RunKind.Text) break;
                    runWidth += other.bbip.Width;
                    if (runWidth > available) break;
                    end++;
                }

                // The whole group fits strictly and is placed side by side. The decrement cancels
                // the for loop's increment, so scanning resumes at end.
                if (runWidth < available)
                {
                    for (; i < end; i++)
                    {
                        other = (ItemHandle)elements[i];
                        other.bbin.Location = position;
                        other.bbin.Size = other.bbip;
                        if (lineAdvance < other.bbip.Height) lineAdvance = other.bbip.Height;
                        position.X += other.bbip.Width;
                    }
                    i--;
                }
                else if (runWidth == available)
                {
                    for (; i < end; i++)
                    {
                        other = (ItemHandle)elements[i];
                        other.bbin.Location = position;
                        other.bbin.Size = other.bbip;
                        if (lineAdvance < other.bbip.Height) lineAdvance = other.bbip.Height;
                        position.X += other.bbip.Width;
                    }
                    i--;
                    position.Y += other.bbip.Height;
                    lineAdvance = float.MinValue;
                }
                else if (available != bounds.Right - position.X)
                {
                    position.X = bounds.X;
                    position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                    lineAdvance = float.MinValue;
                    i--;
                }
                else
                {
                    // The group is wider than the space left: runs are placed one at a time. A run
                    // that overflows away from the line start wraps the line; one that overflows
                    // at the line start is split against the full bounds width.
                    while (i < end)
                    {
                        other = (ItemHandle)elements[i];
                        available -= other.bbip.Width;
                        if (available < 0f)
                        {
                            if (position.X != bounds.X)
                            {
                                position.X = bounds.X;
                                position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                                lineAdvance = float.MinValue;
                                break;
                            }

                            string[] bits = splitToWidth(other.__n6b86b273ff34fce19d6b804e(), bounds.Width, other.__nd4735e3a265e16eee03f5971());
                            ItemHandle head = new ItemHandle(bits[0], other.__nd4735e3a265e16eee03f5971(), other.__n4e07408562bedb8b60ce05c1(), RunKind.Text);
                            head.bbin = new RectangleF(position, new SizeF(available, other.bbip.Height));
                            head.bbip = head.bbin.Size;
                            elements.Insert(i, head);
                            other.__n5feceb66ffc86f38d952786c(bits[1]);
                            other.bbip = measureText(other.__n6b86b273ff34fce19d6b804e(), other.__nd4735e3a265e16eee03f5971());
                            if (lineAdvance < other.bbip.Height) lineAdvance = other.bbip.Height;
                            position.X = bounds.X;
                            position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                            lineAdvance = float.MinValue;
                        }

                        other.bbin.Location = position;
                        other.bbin.Size = other.bbip;
                        if (lineAdvance < other.bbip.Height) lineAdvance = other.bbip.Height;
                        position.X += other.bbip.Width;
                        i++;
                    }
                }
                continue;
            }

            //	otherwise, move the word onto the next line
            position.X = bounds.X;
            position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
            lineAdvance = element.bbip.Height;
            available = bounds.Right - position.X;

            if (element.bbip.Width < available)
            {
                element.bbin.Location = position;
                element.bbin.Size = element.bbip;
                position.X += element.bbip.Width;
            }
            else if (element.bbip.Width == available)
            {
                element.bbin.Location = position;
                element.bbin.Size = element.bbip;
                position.X = bounds.X;
                position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                lineAdvance = float.MinValue;
            }
            else
            {
                string[] bits = splitToWidth(element.__n6b86b273ff34fce19d6b804e(), available, element.__nd4735e3a265e16eee03f5971());
                ItemHandle head = new ItemHandle(bits[0], element.__nd4735e3a265e16eee03f5971(), element.__n4e07408562bedb8b60ce05c1(), RunKind.Text);
                head.bbin = new RectangleF(position, new SizeF(available, element.bbip.Height));
                head.bbip = head.bbin.Size;
                elements.Insert(i, head);
                element.__n5feceb66ffc86f38d952786c(bits[1]);
                element.bbip = measureText(element.__n6b86b273ff34fce19d6b804e(), element.__nd4735e3a265e16eee03f5971());
                if (lineAdvance < element.bbip.Height) lineAdvance = element.bbip.Height;
                position.X = bounds.X;
                position.Y += (lineAdvance == float.MinValue ? lineHeight : lineAdvance);
                lineAdvance = float.MinValue;
            }
        }
    }

    /// <summary>
    /// Shifts every line to the right edge or to the center
    /// </summary>
    private void alignHoriz(ArrayList elements, bool center)
    {
        // A new line is detected when a run's Y is greater than the previous run's. Since lineY
        // starts at float.MaxValue, the first run never closes a line; NewLine runs are skipped
        // and take part in no width.
        int lineStart = 0;
        float lineY = float.MaxValue;
        float lineWidth = 0f;
        float offset;

        for (int i = 0; i < elements.Count; i++)
        {
            ItemHandle element = (ItemHandle)elements[i];
            if (element.__n5feceb66ffc86f38d952786c() == RunKind.NewLine) continue;

            if (element.bbin.Y > lineY)
            {
                //	trailing separators don't count
                for (int j = i - 1; j > lineStart; j--)
                {
                    ItemHandle trailing = (ItemHandle)elements[j];
                    if (trailing.__n5feceb66ffc86f38d952786c() == RunKind.Text) break;
                    if (trailing.__n5feceb66ffc86f38d952786c() == RunKind.Whitespace) lineWidth -= trailing.bbip.Width;
                }

                // Example: bounds width 200 and line width 120 give a shift of 80 for the right
                // edge or 40 for centring. Only Text runs move; Whitespace boxes stay where they
                // were.
                offset = center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth;
                for (int j = lineStart; j < i; j++)
                {
                    ItemHandle item = (ItemHandle)elements[j];
                    if (item.__n5feceb66ffc86f38d952786c() == RunKind.Text) item.bbin.X += offset;
                }

                lineWidth = 0f;
                lineStart = i;
            }

            lineWidth += element.bbip.Width;
            lineY = element.bbin.Y;
        }

        // The last line is closed after the loop with the same trim and shift.
        for (int j = elements.Count - 1; j > lineStart; j--)
        {
            ItemHandle trailing = (ItemHandle)elements[j];
            if (trailing.__n5feceb66ffc86f38d952786c() == RunKind.Text) break;
            if (trailing.__n5feceb66ffc86f38d952786c() == RunKind.Whitespace) lineWidth -= trailing.bbip.Width;
        }

        offset = center ? (bounds.Width - lineWidth) / 2f : bounds.Width - lineWidth;
        for (int j = lineStart; j < elements.Count; j++)
        {
            ItemHandle item = (ItemHandle)elements[j];
            if (item.__n5feceb66ffc86f38d952786c() == RunKind.Text) item.bbin.X += offset;
        }
    }

    /// <summary>
    /// Aligns the runs of every line on the baseline of its tallest run
    /// </summary>
    private void alignBaselines(ArrayList elements)
    {
        // Text runs are grouped into lines the way alignHoriz groups them; each line records its
        // shortest and tallest measured height and the tallest run.
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        ItemHandle tallest = null;

        for (int i = 0; i < elements.Count; i++)
        {
            ItemHandle element = (ItemHandle)elements[i];
            if (element.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;

            if (element.bbin.Y > lineY)
            {
                // Lines whose runs all share one height are left alone. In other lines, every run
                // except the tallest moves down by the tallest run's ascent minus its own ascent
                // minus the tallest run's leading, scaled by scaleY. Example: ascent 20, run
                // ascent 14, leading 2 give 4 * scaleY.
                if (minHeight != maxHeight)
                {
                    Font lineFont = tallest.__nd4735e3a265e16eee03f5971();
                    float lineAscent = getFontHeight(lineFont) * lineFont.FontFamily.GetCellAscent(lineFont.Style) / lineFont.FontFamily.GetEmHeight(lineFont.Style);
                    float lineDescent = getFontHeight(lineFont) * lineFont.FontFamily.GetCellDescent(lineFont.Style) / lineFont.FontFamily.GetEmHeight(lineFont.Style);
                    float lineSpacing = getFontHeight(lineFont) * lineFont.FontFamily.GetLineSpacing(lineFont.Style) / lineFont.FontFamily.GetEmHeight(lineFont.Style);
                    float lineLeading = lineSpacing - lineAscent - lineDescent;

                    for (int j = lineStart; j < i; j++)
                    {
                        ItemHandle run = (ItemHandle)elements[j];
                        if (run.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;
                        if (object.ReferenceEquals(run, tallest)) continue;
                        Font runFont = run.__nd4735e3a265e16eee03f5971();
                        float runAscent = getFontHeight(runFont) * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
                        run.bbin.Y += (lineAscent - runAscent - lineLeading) * scaleY;
                    }
                }

                // maxHeight is reset, so the first run of the new line becomes tallest even though
                // tallest still points at the old one.
                lineStart = i;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }

            lineY = element.bbin.Y;
            if (element.bbip.Height < minHeight) minHeight = element.bbip.Height;
            if (element.bbip.Height > maxHeight)
            {
                maxHeight = element.bbip.Height;
                tallest = element;
            }
        }

        // The last line is handled after the loop. It returns early when its runs share one height
        // or when no Text run was seen.
        if (minHeight == maxHeight) return;
        if (minHeight == float.MaxValue) return;
        if (maxHeight == float.MinValue) return;
        if (tallest == null) return;

        Font font = tallest.__nd4735e3a265e16eee03f5971();
        float em = getFontHeight(font);
        float ascent = em * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        float descent = em * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        float spacing = em * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        float leading = spacing - ascent - descent;

        for (int j = lineStart; j < elements.Count; j++)
        {
            ItemHandle item = (ItemHandle)elements[j];
            if (item.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;
            if (object.ReferenceEquals(item, tallest)) continue;
            Font f = item.__nd4735e3a265e16eee03f5971();
            float itemAscent = getFontHeight(f) * f.FontFamily.GetCellAscent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
            item.bbin.Y += (ascent - itemAscent - leading) * scaleY;
        }
    }

    /// <summary>
    /// Shifts the text down to the bottom or to the middle of the bounds
    /// </summary>
    private void alignVert(ArrayList elements, bool center)
    {
        // Walks the runs from the end and adds each line's tallest measured height to total; a
        // Text run at a smaller Y than the one after it closes the later line.
        float lineMax = float.MinValue;
        float lineY = float.MinValue;
        float total = 0f;

        //	sum up the heights of the lines, from the bottom up
        for (int i = elements.Count - 1; i >= 0; i--)
        {
            ItemHandle element = (ItemHandle)elements[i];

            if (element.__n5feceb66ffc86f38d952786c() == RunKind.NewLine)
            {
                // A NewLine adds lineHeight when the element after it isn't Text (an empty line),
                // and otherwise the height of the line that follows. The reset below keeps that
                // line from being added twice; a NewLine at the very end adds nothing.
                if (i < elements.Count - 1)
                {
                    if (((ItemHandle)elements[i + 1]).__n5feceb66ffc86f38d952786c() != RunKind.Text)
                        total += lineHeight;
                    else
                        total += lineMax;
                }
                lineMax = float.MinValue;
                lineY = float.MinValue;
                continue;
            }

            if (element.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;

            if (element.bbin.Y < lineY)
            {
                total += lineMax;
                lineMax = float.MinValue;
            }
            lineY = element.bbin.Y;
            if (element.bbip.Height > lineMax) lineMax = element.bbip.Height;
        }

        // Adds the first line, which no NewLine or Y change closed.
        if (lineMax != float.MinValue) total += lineMax;

        // Example: bounds height 100 and text height 40 give 60 for the bottom or 30 for the
        // middle. Text taller than the bounds gives a negative offset, which moves it up.
        float offset = center ? (bounds.Height - total) / 2f : bounds.Height - total;

        for (int i = elements.Count - 1; i >= 0; i--)
        {
            ItemHandle element = (ItemHandle)elements[i];
            if (element.__n5feceb66ffc86f38d952786c() != RunKind.Text) continue;
            // Only Text runs move; NewLine and Whitespace boxes keep their Y.
            element.bbin.Y += offset;
        }
    }

    /// <summary>
    /// measures the size of fonts
    /// </summary>
    /// <param name="font"></param>
    /// <returns></returns>
    private float getFontHeight(Font font)
    {
        // Rounds up the same per-font value measureText uses as its line height and returns it as
        // a float; it reads context, so Arrange must have set it.
        return (int)Math.Ceiling((double)context.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));
    }
    #endregion
}
