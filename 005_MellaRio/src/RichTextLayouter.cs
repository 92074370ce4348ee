/*
 * Lays out a list of styled text runs inside a rectangle and draws them through a RenderContext.
 * Layout splits the runs at pattern matches into Text, Space and LineBreak pieces, measures each
 * piece, wraps the pieces into lines starting at the top-left of the bounds, shifts lines for
 * horizontal and vertical alignment, and finally moves shorter runs down onto the tallest run's
 * baseline. Each placed run keeps its placed rectangle in baaw and its measured size in baay, and
 * every later step reads those two values. Draw runs Layout on first use and then passes each Text
 * run to the context, while MeasureText refines widths by rendering into a small bitmap and
 * scanning it for ink.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class RichTextLayouter
{
    #region Var
    /// <summary>
    /// Set by Layout and then used by MeasureString, FontHeight and Draw, so none of the measuring
    /// helpers can run before Layout has stored a context.
    /// </summary>
    private RenderContext _context;
    /// <summary>
    /// Wrapping starts at this rectangle's top-left, and alignment offsets are computed against its
    /// width and height.
    /// </summary>
    private RectangleF _bounds;
    private TextAlignmentOptions _alignment;
    private Font _font;
    /// <summary>
    /// Default line advance, used whenever no run height has been recorded for the current line; it
    /// is the measured height scaled by _heightScale.
    /// </summary>
    private float _lineHeight = 0;
    /// <summary>
    /// Multiplies every measured width in SplitRuns; with 2, a piece measured 40 wide is laid out
    /// 80 wide.
    /// </summary>
    private float _widthScale = 1f;
    /// <summary>
    /// Multiplies measured heights, the default line height and the baseline shift in
    /// AlignToBaseline.
    /// </summary>
    private float _heightScale = 1f;
    /// <summary>
    /// A new ArrayList filled at construction; Layout inserts, removes and replaces entries here,
    /// not in the TextRunList passed in.
    /// </summary>
    private ArrayList _runs;
    /// <summary>
    /// Becomes true only when Layout reaches its end, so an early empty return leaves Draw with
    /// nothing to draw.
    /// </summary>
    private bool _isLaidOut = false;
    #endregion

    #region Init
    /// <summary>
    /// Converts the integer rectangle to a RectangleF and uses a scale of 1 in both directions.
    /// </summary>
    public RichTextLayouter(Rectangle bounds, TextAlignmentOptions alignment, TextRunList runs, Font font)
        : this(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), alignment, runs, font)
    {
    }

    /// <summary>
    /// Uses a scale of 1 for both width and height.
    /// </summary>
    public RichTextLayouter(RectangleF bounds, TextAlignmentOptions alignment, TextRunList runs, Font font)
        : this(bounds, alignment, runs, font, 1f, 1f)
    {
    }

    public RichTextLayouter(RectangleF bounds, TextAlignmentOptions alignment, TextRunList runs, Font font, float widthScale, float heightScale)
    {
        _bounds = bounds;
        _alignment = alignment;
        _runs = new ArrayList();
        // Copies every entry of the incoming list by index, so later edits to _runs leave that
        // list's own order and length alone.
        for (int i = 0; i < runs.get_Count(); i++)
        {
            _runs.Add(runs.__n5feceb66ffc86f38d952786c(i));
        }
        _font = font;
        _widthScale = widthScale;
        _heightScale = heightScale;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns RectangleF.Empty when the bounds have no area or there are no runs; otherwise it
    /// returns the box enclosing all placed Text runs.
    /// </summary>
    public RectangleF Layout(RenderContext context)
    {
        float x1, y1, x2, y2;
        bool isFirst;
        if (!HasArea())
        {
            return RectangleF.Empty;
        }
        _context = context;
        // Measures with the layouter's own font, not a run's font, so this default advance stays
        // the same whatever fonts the runs use.
        _lineHeight = _context.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 10), _font).Height * _heightScale;
        if (_runs == null || _runs.Count <= 0)
        {
            return RectangleF.Empty;
        }

        // The order matters: wrapping needs the split and measured pieces, and both alignment
        // steps group runs into lines by equal Y, which AdjustBaselines breaks by moving shorter
        // runs down, so it has to come last.
        SplitRuns(_runs);
        WrapRuns(_runs);
        // Center centers each line, any value other than Near or Center pushes lines to the right
        // edge, and Near leaves them where wrapping put them.
        if (_alignment.aoji() == StringAlignment.Center)
        {
            AlignHorizontally(_runs, true);
        }
        else if (_alignment.aoji() != StringAlignment.Near)
        {
            AlignHorizontally(_runs, false);
        }
        if (_alignment.aojj() != StringAlignment.Near)
        {
            // Passes center only when the value is neither Near nor Far; Far moves the whole block
            // to the bottom.
            AlignVertically(_runs, _alignment.aojj() != StringAlignment.Far);
        }
        AdjustBaselines(_runs);

        // Only Text runs count, so a layout holding just spaces and breaks returns a zero
        // rectangle at the origin. For runs at (10,5,40,20) and (60,25,30,20) the result is
        // (10,5,80,40).
        x1 = 0;
        y1 = 0;
        x2 = 0;
        y2 = 0;
        isFirst = true;
        for (int i = 0; i < _runs.Count; i++)
        {
            TextRun temp = (TextRun)_runs[i];
            if (temp.__n5feceb66ffc86f38d952786c() != TextRunKind.Text)
            {
                continue;
            }
            if (isFirst)
            {
                x1 = temp.baaw.Left;
                y1 = temp.baaw.Top;
                x2 = temp.baaw.Right;
                y2 = temp.baaw.Bottom;
                isFirst = false;
            }
            else
            {
                if (temp.baaw.Left < x1)
                {
                    x1 = temp.baaw.Left;
                }
                if (temp.baaw.Top < y1)
                {
                    y1 = temp.baaw.Top;
                }
                if (temp.baaw.Right > x2)
                {
                    x2 = temp.baaw.Right;
                }
                if (temp.baaw.Bottom > y2)
                {
                    y2 = temp.baaw.Bottom;
                }
            }
        }

        _isLaidOut = true;
        return new RectangleF(x1, y1, x2 - x1, y2 - y1);
    }

    /// <summary>
    /// Lays out on the first call only; the next calls reuse the positions already stored in the
    /// runs.
    /// </summary>
    public void Draw(RenderContext context)
    {
        if (!_isLaidOut)
        {
            Layout(context);
            if (!_isLaidOut)
            {
                return;
            }
        }
        foreach (TextRun temp in _runs)
        {
            if (temp.__n5feceb66ffc86f38d952786c() != TextRunKind.Text)
            {
                continue;
            }
            Font font = temp.__nd4735e3a265e16eee03f5971();
            // GetCellAscent, GetCellDescent and GetLineSpacing are in design units, so multiplying
            // by the pixel height and dividing by the em height gives pixels; with height 16, em
            // 2048, ascent 1800, descent 400 and spacing 2400 this is about 14.06, 3.13 and 18.75.
            float topSpace = FontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float bottomSpace = FontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            float lineSpacing = FontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
            // Moves the run left by the spacing that is left after ascent and descent, about 1.56
            // pixels in the example above.
            temp.baaw.X = temp.baaw.X - ((lineSpacing) - topSpace - bottomSpace);//设置偏移量, 本质上是设置为x轴上的偏移量
            // GenericTypographic matches the format used when the widths were measured, so the
            // drawn text lines up with its measured box.
            StringFormat format4Origin = new StringFormat(StringFormat.GenericTypographic);
            _context.__n5feceb66ffc86f38d952786c(temp.__n6b86b273ff34fce19d6b804e(), temp.__nd4735e3a265e16eee03f5971(), new SolidBrush(temp.__n4e07408562bedb8b60ce05c1()), temp.baaw.Location, format4Origin);
        }
    }

    /// <summary>
    /// A rectangle of zero or negative width or height counts as having no area.
    /// </summary>
    private bool HasArea()
    {
        if (_bounds.Width <= 0f ||
            _bounds.Height <= 0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs in four passes over the same list: split at the pattern into Text and LineBreak runs,
    /// cut out pattern matches as Space runs, join groups of runs, then measure each run into baay.
    /// </summary>
    private void SplitRuns(ArrayList runs)
    {
        Regex lineBreakRegex = new Regex(RecordTableEnumerator.b("", 3));
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun temp = (TextRun)runs[i];
            // When the pattern is not found the run stays as it is; otherwise the pieces are
            // inserted in front of it and the run itself is removed.
            string[] lines = lineBreakRegex.Split(temp.__n6b86b273ff34fce19d6b804e());
            if (lines.Length <= 1)
            {
                continue;
            }
            for (int j = 0; j < lines.Length; j++)
            {
                // An empty piece gets no Text run, but it still gets a LineBreak run between it
                // and the next piece, so a split into "" and "x" gives LineBreak then Text "x".
                if (lines[j] != "")
                {
                    runs.Insert(i, new TextRun(lines[j], temp.__nd4735e3a265e16eee03f5971(), temp.__n4e07408562bedb8b60ce05c1(), TextRunKind.Text));
                    i++;
                }
                if (j < lines.Length - 1)
                {
                    runs.Insert(i, new TextRun("", temp.__nd4735e3a265e16eee03f5971(), temp.__n4e07408562bedb8b60ce05c1(), TextRunKind.LineBreak));
                    i++;
                }
            }
            // After the insertions the original run sits at i; removing it and stepping back makes
            // the loop continue with the run that followed it.
            runs.RemoveAt(i);
            i--;
        }

        Regex separatorRegex = new Regex(RecordTableEnumerator.b("", 3));
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun temp = (TextRun)runs[i];
            string text = temp.__n6b86b273ff34fce19d6b804e();
            // Each match becomes a Space run carrying the matched text, and the text between and
            // after matches becomes Text runs, all with the original font and color.
            MatchCollection matches = separatorRegex.Matches(text);
            if (matches.Count <= 0)
            {
                continue;
            }
            int position = 0;
            for (int j = 0; j < matches.Count; j++)
            {
                if (matches[j].Index > position)
                {
                    runs.Insert(i, new TextRun(text.Substring(position, matches[j].Index - position), temp.__nd4735e3a265e16eee03f5971(), temp.__n4e07408562bedb8b60ce05c1(), TextRunKind.Text));
                    i++;
                }
                runs.Insert(i, new TextRun(matches[j].Value, temp.__nd4735e3a265e16eee03f5971(), temp.__n4e07408562bedb8b60ce05c1(), TextRunKind.Space));
                i++;
                position = matches[j].Index + matches[j].Value.Length;
                // The remainder after the last match is added only when characters are left, so
                // text ending in a match adds no empty Text run.
                if (j == matches.Count - 1 && position <= text.Length - 1)
                {
                    runs.Insert(i, new TextRun(text.Substring(position, text.Length - position), temp.__nd4735e3a265e16eee03f5971(), temp.__n4e07408562bedb8b60ce05c1(), TextRunKind.Text));
                    i++;
                }
            }
            runs.RemoveAt(i);
            i--;
        }

        // Walks neighbouring pairs: a group ends when the two-argument check on current and next
        // fails or when next is a LineBreak, and CombineRuns turns the group into one Text run.
        int index = 0;
        int start = index;
        ArrayList merged = new ArrayList();
        while (index + 1 < runs.Count)
        {
            TextRun current = (TextRun)runs[index];
            TextRun next = (TextRun)runs[index + 1];
            if (!current.__n5feceb66ffc86f38d952786c(next) || next.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
            {
                merged.Add(CombineRuns(runs, start, index, current));
                start = index + 1;
                if (next.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
                {
                    // A LineBreak is copied into the new list as it is and never joined with the
                    // text around it.
                    merged.Add(next);
                    start = index + 2;
                }
            }
            if (next.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
            {
                index++;
                if (index == runs.Count - 1)
                {
                    merged.Add(CombineRuns(runs, start, index, current));
                }
            }
            index++;
            if (index == runs.Count - 1)
            {
                merged.Add(CombineRuns(runs, start, index, current));
            }
        }
        // A list of one run never enters the pair loop, so that run is kept directly.
        if (runs.Count == 1)
        {
            merged.Add(runs[0]);
        }
        // The joined runs replace the list's contents in place, so the caller's reference to _runs
        // sees the result.
        runs.Clear();
        for (int i = 0; i < merged.Count; i++)
        {
            runs.Add(merged[i]);
        }

        for (int i = 0; i < runs.Count; i++)
        {
            TextRun temp = (TextRun)runs[i];
            SizeF size;
            if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
            {
                // A LineBreak has empty text, so it is measured with a fixed string instead,
                // giving it a real height for WrapRuns to advance by.
                size = MeasureString(RecordTableEnumerator.b("", 3), temp.__nd4735e3a265e16eee03f5971());
            }
            else
            {
                size = MeasureString(temp.__n6b86b273ff34fce19d6b804e(), temp.__nd4735e3a265e16eee03f5971());
            }
            size.Width *= _widthScale;
            size.Height *= _heightScale;
            temp.baay = size;
        }
    }

    /// <summary>
    /// Joins the text of runs first through last inclusive and gives the result the font and color
    /// of format; the result is always of kind Text, even when Space runs were part of the group.
    /// </summary>
    private static TextRun CombineRuns(ArrayList runs, int first, int last, TextRun format)
    {
        string text = "";
        for (int k = first; k <= last; k++)
        {
            text += ((TextRun)runs[k]).__n6b86b273ff34fce19d6b804e();
        }
        return new TextRun(text, format.__nd4735e3a265e16eee03f5971(), format.__n4e07408562bedb8b60ce05c1(), TextRunKind.Text);
    }

    /// <summary>
    /// Returns two strings: the longest prefix that still fits maxWidth, and the text left over for
    /// the next line.
    /// </summary>
    private string[] SplitToFit(string text, float maxWidth, Font font)
    {
        // Null or empty text gives two empty strings, and a single character is kept whole, even
        // if it is wider than maxWidth.
        if (text == null || text.Length < 1)
        {
            return new string[]
            {
                "",
                ""
            };
        }
        string[] words = new string[2];
        if (text.Length == 1)
        {
            return new string[]
            {
                text,
                ""
            };
        }
        // Grows the prefix one character at a time until it is too wide. When the first character
        // is already too wide (i = 1), the result is "" and the whole text. When no prefix is too
        // wide, both entries stay null.
        for (int i = 1; i <= text.Length; i++)
        {
            SizeF sizeF = MeasureString(text.Substring(0, i), font);
            if (sizeF.Width > maxWidth)
            {
                words[0] = text.Substring(0, i - 1);
                // The remainder starts at index i - 2 when that is positive, otherwise at i - 1.
                words[1] = text.Substring((i - 2 > 0) ? (i - 2) : (i - 1));
                break;
            }
        }

        return words;
    }

    private SizeF MeasureString(string text, Font font)
    {
        // Measures with no practical size limit so the text is never wrapped by the measuring
        // call.
        return MeasureText(_context, text, font, new SizeF(2147483647f, 2147483647f));
    }

    /// <summary>
    /// Returns a size whose width is tightened by finding the last inked pixel column in a bitmap
    /// rendering, since the context's own measurement can include extra space at the end.
    /// </summary>
    private SizeF MeasureText(RenderContext context, string text, Font font, SizeF maxSize)
    {
        int fontHeight = (int)Math.Ceiling((double)context.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));
        if (text == null || text.Length == 0)
        {
            // Empty or null text still has the height of the font, so a blank run keeps its line
            // open.
            return new SizeF(0, fontHeight);
        }
        Regex reg = new Regex(RecordTableEnumerator.b("", 17));
        // Text that matches the pattern, or whose last character does, is measured by placing the
        // marker string on both sides and taking the difference, so trailing space is counted.
        if (reg.IsMatch(text) || reg.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF sizeFSpace = context.__n5feceb66ffc86f38d952786c(text, font, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A result taller than 1.5 times the font height is returned unchanged instead of
            // being narrowed.
            if (sizeFSpace.Height > fontHeight * 1.5f)
            {
                return sizeFSpace;
            }
            string marker = RecordTableEnumerator.b("", 17);
            string wrapped = marker + text + marker;
            SizeF maxMeasureSize = new SizeF(2147483647f, 2147483647f);
            SizeF markerSize = MeasureText(context, marker, font, maxMeasureSize);
            SizeF wrappedSize = MeasureText(context, wrapped, font, maxMeasureSize);
            float spaceWidth;
            // For example a wrapped width of 50 with a marker width of 20 gives 10; a result of
            // zero or less falls back to a fifth of the font height.
            if (wrappedSize.Width - 2f * markerSize.Width > 0f)
            {
                spaceWidth = wrappedSize.Width - 2f * markerSize.Width;
            }
            else
            {
                spaceWidth = fontHeight / 5f;
            }
            return new SizeF(spaceWidth, sizeFSpace.Height);
        }

        StringFormat format4Origin = new StringFormat(StringFormat.GenericTypographic);
        format4Origin.FormatFlags |= (StringFormatFlags.MeasureTrailingSpaces);
        SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, maxSize, format4Origin);
        bool hasMarker = false;
        // A single-line result gets a marker appended and one font height of extra room, and the
        // marker branch below then removes its width.
        if (sizeF.Height < fontHeight * 1.5f)
        {
            text += RecordTableEnumerator.b("", 17);
            maxSize.Width += fontHeight;
            sizeF = context.__n5feceb66ffc86f38d952786c(text, font, maxSize, format4Origin);
            hasMarker = true;
        }

        int height = (int)Math.Ceiling((double)sizeF.Height);
        if (height < 1 || sizeF.Width < 1f)
        {
            return sizeF;
        }

        // The bitmap covers only a tenth of the measured width, at least 10 pixels, because only
        // the right end of the text is drawn into it and scanned.
        int bitmapWidth = (int)(sizeF.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }

        float width;
        using (Bitmap bmp = new Bitmap(bitmapWidth, height))
        using (Graphics g = Graphics.FromImage(bmp))
        {
            width = (int)Math.Ceiling((double)sizeF.Width);
            if (!hasMarker)
            {
                g.Clear(Color.White);
                // Draws the text so its right end lands inside the bitmap, then walks columns
                // leftward from the right edge and takes one off the width for each column without
                // a non-white pixel. With a width of 120 and the last three columns blank, the
                // result is 117. If no column has ink, the width drops by the full bitmap width.
                g.DrawString(text, font, Brushes.Black, new RectangleF(bitmapWidth - width, 0f, width, height), format4Origin);
                for (int x = bitmapWidth - 1; x >= 0; x--)
                {
                    width--;
                    bool found = false;
                    for (int y = 0; y < height; y++)
                    {
                        if (bmp.GetPixel(x, y).R != 255)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        width++;
                        break;
                    }
                }
            }
            else
            {
                float textRight = width;
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Black, bitmapWidth - textRight, 0f, format4Origin);
                for (int x = bitmapWidth - 1; x >= 0; x--)
                {
                    textRight--;
                    // Only the row at half the font height is checked, and the decrement comes
                    // before the test, so textRight ends one column further left than the last
                    // blank column.
                    if (bmp.GetPixel(x, fontHeight / 2).R != 255)
                    {
                        break;
                    }
                }

                // A second marker is appended and the same scan is repeated, so the two scans
                // differ by about one marker.
                text += RecordTableEnumerator.b("", 17);
                SizeF extendedSize = context.__n5feceb66ffc86f38d952786c(text, font, maxSize, format4Origin);
                float extendedRight = (int)Math.Ceiling((double)extendedSize.Width);
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Black, bitmapWidth - extendedRight, 0f, format4Origin);
                for (int x = bitmapWidth - 1; x >= 0; x--)
                {
                    extendedRight--;
                    if (bmp.GetPixel(x, fontHeight / 2).R != 255)
                    {
                        break;
                    }
                }

                // Takes off half the gap between the two scans; with textRight 100 and
                // extendedRight 110 the width is 95.
                width = textRight - (extendedRight - textRight) / 2f;
            }
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Puts the run's rectangle at location with its measured size, so any change to baay must be
    /// made before this call.
    /// </summary>
    private static void Place(TextRun run, PointF location)
    {
        run.baaw.Location = location;
        run.baaw.Size = run.baay;
    }

    /// <summary>
    /// float.MinValue marks a line with no run height recorded yet; then the default _lineHeight is
    /// used instead.
    /// </summary>
    private float NextLineY(float y, float lineHeight)
    {
        return y + ((lineHeight == float.MinValue) ? _lineHeight : lineHeight);
    }

    /// <summary>
    /// Splits the run so its head fits fitWidth and inserts the head as a new Text run before it,
    /// placed at location with width partWidth. The run moves to index + 1 holding the rest, so the
    /// caller's next step handles that rest at the start of the next line.
    /// </summary>
    private void InsertLeadingPart(ArrayList runs, int index, TextRun run, float fitWidth, PointF location, float partWidth)
    {
        string[] texts = SplitToFit(run.__n6b86b273ff34fce19d6b804e(), fitWidth, run.__nd4735e3a265e16eee03f5971());
        TextRun part = new TextRun(texts[0], run.__nd4735e3a265e16eee03f5971(), run.__n4e07408562bedb8b60ce05c1(), TextRunKind.Text);
        part.baaw = new RectangleF(location, new SizeF(partWidth, run.baay.Height));
        part.baay = part.baaw.Size;
        runs.Insert(index, part);
        run.__n5feceb66ffc86f38d952786c(texts[1]);
        // The rest is measured again here without _widthScale or _heightScale.
        run.baay = MeasureString(run.__n6b86b273ff34fce19d6b804e(), run.__nd4735e3a265e16eee03f5971());
    }

    /// <summary>
    /// Moves a cursor from the top-left of the bounds, placing runs left to right and starting a
    /// new line on a LineBreak or when a run does not fit. lineHeight holds the tallest run on the
    /// current line, or float.MinValue when none has been placed yet.
    /// </summary>
    private void WrapRuns(ArrayList runs)
    {
        PointF point = _bounds.Location;
        float lineHeight = float.MinValue;
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun temp = (TextRun)runs[i];
            float available = _bounds.Right - point.X;

            if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
            {
                // A LineBreak gets the full bounds width at the current Y and moves the cursor to
                // the start of the next line, using its own height when the line is still empty.
                temp.baaw = new RectangleF(_bounds.X, point.Y, _bounds.Width, temp.baay.Height);
                point.X = _bounds.X;
                point.Y = point.Y + ((lineHeight == float.MinValue) ? temp.baay.Height : lineHeight);
                lineHeight = float.MinValue;
                continue;
            }

            if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.Space)
            {
                // A space that does not fit is cut down to the room left on the line and ends it;
                // spaces never raise the line height.
                if (temp.baay.Width < available)
                {
                    Place(temp, point);
                    point.X += temp.baay.Width;
                }
                else
                {
                    temp.baay.Width = available;
                    Place(temp, point);
                    point.X = _bounds.X;
                    point.Y = NextLineY(point.Y, lineHeight);
                    lineHeight = float.MinValue;
                }
                continue;
            }

            if (temp.__n5feceb66ffc86f38d952786c() != TextRunKind.Text)
            {
                continue;
            }

            TextRun previous = (i > 0) ? (TextRun)runs[i - 1] : null;
            // A Text run at the very start or right after another non-Space run is placed on its
            // own, split when it is too wide, and the line ends when it fills the width exactly.
            if (previous == null || previous.__n5feceb66ffc86f38d952786c() != TextRunKind.Space)
            {
                if (temp.baay.Width < available)
                {
                    Place(temp, point);
                    if (lineHeight < temp.baay.Height)
                    {
                        lineHeight = temp.baay.Height;
                    }
                    point.X += temp.baay.Width;
                }
                else if (temp.baay.Width == available)
                {
                    Place(temp, point);
                    if (lineHeight < temp.baay.Height)
                    {
                        lineHeight = temp.baay.Height;
                    }
                    point.X += temp.baay.Width;
                    point.Y = NextLineY(point.Y, lineHeight);
                    lineHeight = float.MinValue;
                }
                else
                {
                    InsertLeadingPart(runs, i, temp, available, point, available);
                    if (lineHeight < temp.baay.Height)
                    {
                        lineHeight = temp.baay.Height;
                    }
                    point.X = _bounds.X;
                    point.Y = NextLineY(point.Y, lineHeight);
                    lineHeight = float.MinValue;
                }
                continue;
            }

            // A Text run after a Space is grouped with the Text runs that follow it, so a word
            // made of several runs is kept together when it fits.
            if (temp.baay.Width <= available)
            {
                float groupWidth = temp.baay.Width;
                int end = i + 1;
                while (end < runs.Count)
                {
                    TextRun following = (TextRun)runs[end];
                    if (following.__n5feceb66ffc86f38d952786c() != TextRunKind.Text)
                    {
                        break;
                    }
                    groupWidth += following.baay.Width;
                    // The run that pushes the total past the room left is counted in groupWidth
                    // but is not part of the group, since end is not advanced for it.
                    if (groupWidth > available)
                    {
                        break;
                    }
                    end++;
                }

                if (groupWidth < available)
                {
                    for (; i < end; i++)
                    {
                        TextRun part = (TextRun)runs[i];
                        Place(part, point);
                        if (lineHeight < part.baay.Height)
                        {
                            lineHeight = part.baay.Height;
                        }
                        point.X += part.baay.Width;
                    }
                    // The placement loop leaves i one past the group; stepping back lets the outer
                    // i++ land on the first run after the group.
                    i--;
                }
                else if (groupWidth == available)
                {
                    TextRun last = temp;
                    for (; i < end; i++)
                    {
                        last = (TextRun)runs[i];
                        Place(last, point);
                        if (lineHeight < last.baay.Height)
                        {
                            lineHeight = last.baay.Height;
                        }
                        point.X += last.baay.Width;
                    }
                    i--;
                    // Advances by the last run's height, not by lineHeight, and leaves X where the
                    // group ended.
                    point.Y += last.baay.Height;
                    lineHeight = float.MinValue;
                }
                else
                {
                    for (; i < end; i++)
                    {
                        TextRun part = (TextRun)runs[i];
                        // The room left is reduced by each run; a run that would drive it below
                        // zero ends the line, or it is split when the cursor is already at the
                        // line start.
                        available -= part.baay.Width;
                        if (available < 0f)
                        {
                            if (point.X != _bounds.X)
                            {
                                point.X = _bounds.X;
                                point.Y = NextLineY(point.Y, lineHeight);
                                lineHeight = float.MinValue;
                                break;
                            }
                            InsertLeadingPart(runs, i, part, _bounds.Width, point, available);
                            if (lineHeight < part.baay.Height)
                            {
                                lineHeight = part.baay.Height;
                            }
                            point.X = _bounds.X;
                            point.Y = NextLineY(point.Y, lineHeight);
                            lineHeight = float.MinValue;
                        }
                        Place(part, point);
                        if (lineHeight < part.baay.Height)
                        {
                            lineHeight = part.baay.Height;
                        }
                        point.X += part.baay.Width;
                    }
                }
            }
            else
            {
                // A word that is wider than the room left starts a new line at once, and it is
                // split only if it is still too wide for a whole line.
                point.X = _bounds.X;
                point.Y = NextLineY(point.Y, lineHeight);
                lineHeight = temp.baay.Height;
                available = _bounds.Right - point.X;
                if (temp.baay.Width < available)
                {
                    Place(temp, point);
                    point.X += temp.baay.Width;
                }
                else if (temp.baay.Width == available)
                {
                    Place(temp, point);
                    point.X = _bounds.X;
                    point.Y = NextLineY(point.Y, lineHeight);
                    lineHeight = float.MinValue;
                }
                else
                {
                    InsertLeadingPart(runs, i, temp, available, point, available);
                    if (lineHeight < temp.baay.Height)
                    {
                        lineHeight = temp.baay.Height;
                    }
                    point.X = _bounds.X;
                    point.Y = NextLineY(point.Y, lineHeight);
                    lineHeight = float.MinValue;
                }
            }
        }
    }

    /// <summary>
    /// A run whose Y is greater than the Y of the previous run starts a new line; the finished line
    /// is then shifted as one block. LineBreak runs are skipped, and a line's width is the sum of
    /// the measured widths of its runs.
    /// </summary>
    private void AlignHorizontally(ArrayList runs, bool center)
    {
        int lineStart = 0;
        float lineY = float.MaxValue;
        float lineWidth = 0f;
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun temp = (TextRun)runs[i];
            if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
            {
                continue;
            }
            if (temp.baaw.Y > lineY)
            {
                ShiftLine(runs, lineStart, i, lineWidth, center);
                lineWidth = 0f;
                lineStart = i;
            }
            lineWidth += temp.baay.Width;
            lineY = temp.baaw.Y;
        }
        ShiftLine(runs, lineStart, runs.Count, lineWidth, center);
    }

    /// <summary>
    /// Trailing Space runs, scanned back from the end until the first Text run, are removed from
    /// the width so they do not take part in the alignment. Only Text runs are moved.
    /// </summary>
    private void ShiftLine(ArrayList runs, int start, int end, float lineWidth, bool center)
    {
        for (int j = end - 1; j > start; j--)
        {
            TextRun trailing = (TextRun)runs[j];
            if (trailing.__n5feceb66ffc86f38d952786c() == TextRunKind.Text)
            {
                break;
            }
            if (trailing.__n5feceb66ffc86f38d952786c() == TextRunKind.Space)
            {
                lineWidth -= trailing.baay.Width;
            }
        }

        // With bounds width 200 and runs of width 60, 10, 50 and a trailing space of 10, the width
        // is 120, so centering shifts by 40 and right alignment by 80.
        float offset = center ? (_bounds.Width - lineWidth) / 2f : _bounds.Width - lineWidth;
        for (int j = start; j < end; j++)
        {
            TextRun shifted = (TextRun)runs[j];
            if (shifted.__n5feceb66ffc86f38d952786c() == TextRunKind.Text)
            {
                shifted.baaw.X = shifted.baaw.X + offset;
            }
        }
    }

    /// <summary>
    /// Groups Text runs into lines by Y and calls AlignToBaseline only for lines where run heights
    /// differ, giving it the first run that reached the line's greatest height.
    /// </summary>
    private void AdjustBaselines(ArrayList runs)
    {
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lineY = float.MaxValue;
        TextRun tallest = null;
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun temp = (TextRun)runs[i];
            if (temp.__n5feceb66ffc86f38d952786c() != TextRunKind.Text)
            {
                continue;
            }
            if (temp.baaw.Y > lineY)
            {
                if (minHeight != maxHeight)
                {
                    AlignToBaseline(runs, lineStart, i, tallest);
                }
                lineStart = i;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }
            lineY = temp.baaw.Y;
            if (temp.baay.Height < minHeight)
            {
                minHeight = temp.baay.Height;
            }
            if (temp.baay.Height > maxHeight)
            {
                maxHeight = temp.baay.Height;
                tallest = temp;
            }
        }

        // The last line is handled here because no later run with a greater Y closes it inside the
        // loop.
        if (minHeight != maxHeight && minHeight != float.MaxValue && maxHeight != float.MinValue && tallest != null)
        {
            AlignToBaseline(runs, lineStart, runs.Count, tallest);
        }
    }

    /// <summary>
    /// All runs of a line start at the same top, so each other run is moved down by the tallest
    /// run's ascent minus its own ascent, less the tallest font's spacing gap. With ascents 28 and
    /// 14 and a gap of 2, the run moves down 12 at a height scale of 1.
    /// </summary>
    private void AlignToBaseline(ArrayList runs, int start, int end, TextRun tallest)
    {
        Font font = tallest.__nd4735e3a265e16eee03f5971();
        float ascent = FontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        float descent = FontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        float lineSpacing = FontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
        float gap = lineSpacing - ascent - descent;
        for (int j = start; j < end; j++)
        {
            TextRun temp = (TextRun)runs[j];
            if (temp.__n5feceb66ffc86f38d952786c() != TextRunKind.Text || ReferenceEquals(temp, tallest))
            {
                continue;
            }
            Font runFont = temp.__nd4735e3a265e16eee03f5971();
            float runAscent = FontHeight(runFont) * runFont.FontFamily.GetCellAscent(runFont.Style) / runFont.FontFamily.GetEmHeight(runFont.Style);
            temp.baaw.Y = temp.baaw.Y + (ascent - runAscent - gap) * _heightScale;
        }
    }

    /// <summary>
    /// Walks the runs from last to first, adding up line heights to get the height of the whole
    /// block, and then moves every Text run by the same amount, which keeps the runs of each line
    /// at equal Y.
    /// </summary>
    private void AlignVertically(ArrayList runs, bool center)
    {
        float lineHeight = float.MinValue;
        float lineY = float.MinValue;
        float totalHeight = 0f;
        for (int i = runs.Count - 1; i >= 0; i--)
        {
            TextRun temp = (TextRun)runs[i];
            if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.LineBreak)
            {
                // A break followed by a non-Text run or by another break marks an empty line and
                // adds the default height. A break followed by Text adds the height of the line
                // after it. A break at the very end adds nothing.
                if (i < runs.Count - 1)
                {
                    if (((TextRun)runs[i + 1]).__n5feceb66ffc86f38d952786c() != TextRunKind.Text)
                    {
                        totalHeight += _lineHeight;
                    }
                    else
                    {
                        totalHeight += lineHeight;
                    }
                }
                lineHeight = float.MinValue;
                lineY = float.MinValue;
            }
            else if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.Text)
            {
                // Walking backwards, a smaller Y means the previous line has ended, so its height
                // is added without any break between them.
                if (temp.baaw.Y < lineY)
                {
                    totalHeight += lineHeight;
                    lineHeight = float.MinValue;
                }
                lineY = temp.baaw.Y;
                if (temp.baay.Height > lineHeight)
                {
                    lineHeight = temp.baay.Height;
                }
            }
        }

        if (lineHeight != float.MinValue)
        {
            totalHeight += lineHeight;
        }

        // Two lines of heights 20 and 30 total 50; with bounds height 100, centering moves them
        // down 25 and Far moves them down 50.
        float offset = center ? (_bounds.Height - totalHeight) / 2f : _bounds.Height - totalHeight;
        for (int i = runs.Count - 1; i >= 0; i--)
        {
            TextRun temp = (TextRun)runs[i];
            if (temp.__n5feceb66ffc86f38d952786c() == TextRunKind.Text)
            {
                temp.baaw.Y = temp.baaw.Y + offset;
            }
        }
    }

    /// <summary>
    /// Rounds the context's font metric up to a whole pixel, the same rounding MeasureText uses, so
    /// both agree on the font height.
    /// </summary>
    private float FontHeight(Font font)
    {
        return (int)Math.Ceiling((double)_context.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(font));
    }
    #endregion
}
