/*
 * Lays out styled text fragments inside a rectangle and paints them through a GraphicsTarget.
 * MeasureBounds splits the fragments into Text, Space and NewLine pieces and measures each one,
 * scaled by the constructor's factors. It then places the pieces left to right with wrapping,
 * shifts lines for the CellFormat's horizontal and vertical alignment, lines up baselines, and
 * returns the union of the Text rectangles. Draw uses that layout, running MeasureBounds first if
 * it has not completed. The fragment list is rewritten in place, and the measuring helpers read
 * the renderer that MeasureBounds stores, so MeasureBounds has to run before any measuring.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class TextLayout
{
    /// <summary>
    /// Set by MeasureBounds and then used by every measuring helper and by Draw.
    /// </summary>
    private GraphicsTarget m_renderer;
    private RectangleF m_rect;
    private CellFormat m_format;
    private Font m_font;
    /// <summary>
    /// Height of an empty string in m_font, times m_scaleY; used as the line advance when a line
    /// holds no Text fragment whose height was recorded.
    /// </summary>
    private float m_cellHeight;
    /// <summary>
    /// Both factors multiply the sizes measured in SplitText, and m_scaleY also scales the baseline
    /// shifts in AlignLine.
    /// </summary>
    private float m_scaleX;
    private float m_scaleY;
    /// <summary>
    /// Holds the fragments being laid out; SplitText and SplitFragment insert and remove entries
    /// here, so its count changes during layout.
    /// </summary>
    private ArrayList m_lstTexts;
    /// <summary>
    /// Becomes true only when MeasureBounds reaches its end; its early returns leave it false, so a
    /// later Draw lays out again.
    /// </summary>
    private bool m_bFirstDraw;

    /// <summary>
    /// Converts the integer rectangle to a RectangleF and keeps the other arguments unchanged.
    /// </summary>
    public TextLayout(Rectangle rect, CellFormat format, RecordList texts, Font font)
        : this(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), format, texts, font)
    {
    }

    /// <summary>
    /// Uses a scale of 1 on both axes.
    /// </summary>
    public TextLayout(RectangleF rect, CellFormat format, RecordList texts, Font font)
        : this(rect, format, texts, font, 1f, 1f)
    {
    }

    public TextLayout(RectangleF rect, CellFormat format, RecordList texts, Font font, float sx, float sy)
    {
        m_rect = rect;
        m_format = format;
        // The fragments are gathered into a new list, so the insertions and removals during layout
        // change this list and not the RecordList.
        m_lstTexts = new ArrayList();

        for (int i = 0; i < texts.Count; i++)
        {
            m_lstTexts.Add(texts.GetItem(i));
        }
        m_font = font;
        m_scaleX = sx;
        m_scaleY = sy;
    }

    /// <summary>
    /// Lays out the text fragments and returns the area they occupy.
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public RectangleF MeasureBounds(GraphicsTarget target)
    {
        // A rectangle with no width or height returns before the renderer is stored.
        if (IsEmptyRectangle)
        {
            return RectangleF.Empty;
        }

        m_renderer = target;
        // Measured before the empty-list check, so m_cellHeight is set even when there is nothing
        // to lay out.
        m_cellHeight = m_renderer.MeasureString("", m_font).Height * m_scaleY;

        if (m_lstTexts == null || m_lstTexts.Count <= 0)
        {
            return RectangleF.Empty;
        }

        // Must run first, because every later step works on the split and measured pieces.
        SplitText(m_lstTexts);

        // All nine branches start with CalculateBound and end with AlignBaselines. Near skips the
        // alignment call for that axis. Far passes false (right or bottom), and Center passes
        // true. Any vertical value other than Near or Far takes the last, centered branch.
        if (m_format.GetVerticalAlignment() == StringAlignment.Near)
        {
            if (m_format.GetHorizontalAlignment() == StringAlignment.Near)
            {
                CalculateBound(m_lstTexts);
                // AlignBaselines always runs last because it moves some fragments off their line's
                // shared Y. HorizontalAlign and VerticalAlign find lines by comparing Y values, so
                // they need the unshifted values.
                AlignBaselines(m_lstTexts);
            }
            else if (m_format.GetHorizontalAlignment() == StringAlignment.Center)
            {
                CalculateBound(m_lstTexts);
                HorizontalAlign(m_lstTexts, true);
                AlignBaselines(m_lstTexts);
            }
            else
            {
                CalculateBound(m_lstTexts);
                HorizontalAlign(m_lstTexts, false);
                AlignBaselines(m_lstTexts);
            }
        }
        else if (m_format.GetVerticalAlignment() == StringAlignment.Far)
        {
            if (m_format.GetHorizontalAlignment() == StringAlignment.Near)
            {
                CalculateBound(m_lstTexts);
                VerticalAlign(m_lstTexts, false);
                AlignBaselines(m_lstTexts);
            }
            else if (m_format.GetHorizontalAlignment() == StringAlignment.Center)
            {
                CalculateBound(m_lstTexts);
                HorizontalAlign(m_lstTexts, true);
                VerticalAlign(m_lstTexts, false);
                AlignBaselines(m_lstTexts);
            }
            else
            {
                CalculateBound(m_lstTexts);
                HorizontalAlign(m_lstTexts, false);
                VerticalAlign(m_lstTexts, false);
                AlignBaselines(m_lstTexts);
            }
        }
        else
        {
            if (m_format.GetHorizontalAlignment() == StringAlignment.Near)
            {
                CalculateBound(m_lstTexts);
                VerticalAlign(m_lstTexts, true);
                AlignBaselines(m_lstTexts);
            }
            else if (m_format.GetHorizontalAlignment() == StringAlignment.Center)
            {
                CalculateBound(m_lstTexts);
                HorizontalAlign(m_lstTexts, true);
                VerticalAlign(m_lstTexts, true);
                AlignBaselines(m_lstTexts);
            }
            else
            {
                CalculateBound(m_lstTexts);
                HorizontalAlign(m_lstTexts, false);
                VerticalAlign(m_lstTexts, true);
                AlignBaselines(m_lstTexts);
            }
        }

        // Union of the rectangles of all text fragments
        float fLeft = 0f;
        float fTop = 0f;
        float fBottom = 0f;
        float fRight = 0f;
        bool bFirst = true;
        for (int i = 0; i < m_lstTexts.Count; i++)
        {
            TextFragment tc = (TextFragment)m_lstTexts[i];
            if (tc.GetTextType() != FragmentKind.Text)
                continue;

            // The first Text fragment seeds all four edges; later ones only widen them. For
            // example, (10,5,20,12) and (35,5,15,12) give left 10, top 5, right 50, bottom 17, so
            // the result is (10,5,40,12).
            if (bFirst)
            {
                fLeft = tc.Rectangle.Left;
                fTop = tc.Rectangle.Top;
                fRight = tc.Rectangle.Right;
                fBottom = tc.Rectangle.Bottom;
                bFirst = false;
                continue;
            }

            if (tc.Rectangle.Left < fLeft)
                fLeft = tc.Rectangle.Left;
            if (tc.Rectangle.Top < fTop)
                fTop = tc.Rectangle.Top;
            if (tc.Rectangle.Right > fRight)
                fRight = tc.Rectangle.Right;
            if (tc.Rectangle.Bottom > fBottom)
                fBottom = tc.Rectangle.Bottom;
        }

        // Marks the layout as done so Draw does not repeat it.
        m_bFirstDraw = true;
        return new RectangleF(fLeft, fTop, fRight - fLeft, fBottom - fTop);
    }

    /// <summary>
    /// Draws the text fragments, laying them out first if that has not been done.
    /// </summary>
    /// <param name="target"></param>
    public void Draw(GraphicsTarget target)
    {
        // Layout runs only if no call to MeasureBounds has completed; after that the stored
        // rectangles are reused.
        if (!m_bFirstDraw)
        {
            MeasureBounds(target);
        }

        foreach (TextFragment tc in m_lstTexts)
        {
            // Space and NewLine fragments only take part in layout and are never painted.
            if (tc.GetTextType() != FragmentKind.Text)
                continue;

            Font font = tc.GetFont();
            float fa = GetAscent(font);
            float fd = GetDescent(font);
            float line = GetLineSpacing(font);
            // Moves the draw point left by the font's leading (line spacing minus ascent minus
            // descent). This writes to the fragment's stored rectangle, not to a local copy.
            tc.Rectangle.X -= line - fa - fd;
            // GenericTypographic drops the extra padding of the default StringFormat, which
            // matches how MeasureText measures.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            m_renderer.DrawString(tc.GetValue(), tc.GetFont(), new SolidBrush(tc.GetForeColor()), tc.Rectangle.Location, format);
        }
    }

    private bool IsEmptyRectangle
    {
        get
        {
            // A zero or negative width or height counts as empty.
            if (m_rect.Height <= 0 ||
                m_rect.Width <= 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Splits the fragments into lines and words and measures each piece.
    /// </summary>
    /// <param name="texts"></param>
    private void SplitText(ArrayList texts)
    {
        // Line breaks
        Regex spliteRex = new Regex("(%)");
        // Because the pattern has a capturing group, Regex.Split also returns the matched
        // separators as pieces. Each nonempty piece becomes a Text fragment, and a NewLine
        // fragment goes between each pair of consecutive pieces.
        for (int i = 0; i < texts.Count; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            string[] arrStr = spliteRex.Split(tc.GetValue());
            // A value with no separator comes back as one piece and is left as it is.
            if (arrStr.Length <= 1)
                continue;

            for (int j = 0; j < arrStr.Length; j++)
            {
                if (arrStr[j] != "")
                {
                    // New pieces are inserted at i, and i moves past each one, so i keeps pointing
                    // at the original fragment.
                    texts.Insert(i, new TextFragment(arrStr[j], tc.GetFont(), tc.GetForeColor(), FragmentKind.Text));
                    i++;
                }
                if (j != arrStr.Length - 1)
                {
                    texts.Insert(i, new TextFragment("", tc.GetFont(), tc.GetForeColor(), FragmentKind.NewLine));
                    i++;
                }
            }
            // Removes the original fragment. The decrement offsets the loop's increment, so
            // scanning resumes after the inserted pieces without revisiting them.
            texts.RemoveAt(i);
            i--;
        }

        // Word separators
        Regex spaceRex = new Regex("");
        for (int i = 0; i < texts.Count; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            // Every match becomes a Space fragment, and the text between and after the matches
            // becomes Text fragments. Fragments with no match are skipped.
            MatchCollection matches = spaceRex.Matches(tc.GetValue());
            if (matches.Count <= 0)
                continue;

            int nBeginPosition = 0;
            for (int j = 0; j < matches.Count; j++)
            {
                // Text is emitted only when there are characters before the match, so two adjacent
                // matches produce no empty Text fragment between them.
                if (matches[j].Index > nBeginPosition)
                {
                    string strWord = tc.GetValue().Substring(nBeginPosition, matches[j].Index - nBeginPosition);
                    texts.Insert(i, new TextFragment(strWord, tc.GetFont(), tc.GetForeColor(), FragmentKind.Text));
                    i++;
                }
                texts.Insert(i, new TextFragment(matches[j].Value, tc.GetFont(), tc.GetForeColor(), FragmentKind.Space));
                i++;
                // For example, a match at index 2 of length 1 sets the next start to 3.
                nBeginPosition = matches[j].Index + matches[j].Value.Length;

                // Only after the last match: any remaining characters become one more Text
                // fragment. With a 5-character value and a start of 3, 3 <= 4 holds and the last 2
                // characters are emitted.
                if (j == matches.Count - 1 && nBeginPosition <= tc.GetValue().Length - 1)
                {
                    string strRest = tc.GetValue().Substring(nBeginPosition, tc.GetValue().Length - nBeginPosition);
                    texts.Insert(i, new TextFragment(strRest, tc.GetFont(), tc.GetForeColor(), FragmentKind.Text));
                    i++;
                }
            }
            // Same insert-then-remove step as above, so i ends on the first fragment after the
            // pieces.
            texts.RemoveAt(i);
            i--;
        }

        // Sizes
        for (int i = 0; i < texts.Count; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            SizeF sizeF;
            // A NewLine is measured as an empty string, so it gets zero width and the font height.
            if (tc.GetTextType() == FragmentKind.NewLine)
                sizeF = GetSize("", tc.GetFont());
            else
                sizeF = GetSize(tc.GetValue(), tc.GetFont());
            sizeF.Width *= m_scaleX;
            sizeF.Height *= m_scaleY;
            // Both axes are scaled here; every layout step after this reads ActualSize.
            tc.ActualSize = sizeF;
        }
    }

    /// <summary>
    /// Splits a string that is wider than the given width.
    /// </summary>
    /// <param name="strValue"></param>
    /// <param name="nDivWidth"></param>
    /// <param name="fnt"></param>
    /// <returns></returns>
    private string[] Split(string strValue, float nDivWidth, Font fnt)
    {
        // Empty or null input gives two empty parts.
        if (strValue == null || strValue.Length < 1)
            return new string[] { "", "" };

        string[] arrValue = new string[2];
        // One character cannot be split, so it is returned whole with an empty tail.
        if (strValue.Length == 1)
            return new string[] { strValue, "" };

        //依次往下划分直到大于nDivWidth
        for (int n = 1; n <= strValue.Length; n++)
        {
            SizeF size = GetSize(strValue.Substring(0, n), fnt);
            if (size.Width > nDivWidth)
            {
                arrValue[0] = strValue.Substring(0, n - 1);
                arrValue[1] = strValue.Substring(n - 2 > 0 ? n - 2 : n - 1);
                break;
            }
        }
        // If no prefix is ever wider than nDivWidth, both entries are still null when returned.
        return arrValue;
    }

    private SizeF GetSize(string strText, Font font)
    {
        // Measures with an unbounded layout area so no wrapping happens. It depends on m_renderer
        // having been set by MeasureBounds.
        return MeasureText(m_renderer, strText, font, new SizeF(int.MaxValue, int.MaxValue));
    }

    /// <summary>
    /// Measures a string; the width is corrected by scanning the rendered pixels.
    /// </summary>
    private SizeF MeasureText(GraphicsTarget target, string strText, Font font, SizeF layoutArea)
    {
        // Font height rounded up to whole pixels; it is the reference for the 1.5 times height
        // tests below.
        int nFontHeight = (int)Math.Ceiling(target.GetMetrics().GetFontHeight(font));
        if (strText == null || strText.Length == 0)
            return new SizeF(0f, nFontHeight);

        Regex spaceRex = new Regex("");
        // Strings that match the separator pattern, in whole or in their last character, get their
        // own measuring path.
        if (spaceRex.IsMatch(strText) || spaceRex.IsMatch(strText.Substring(strText.Length - 1)))
        {
            SizeF sizeF = target.MeasureString(strText, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // A result taller than one and a half font heights is treated as multi-line and
            // returned unchanged.
            if (sizeF.Height > nFontHeight * 1.5f)
                return sizeF;

            // Measure between two padding strings and subtract them
            string strPad = "";
            string strPadded = strPad + strText + strPad;
            SizeF maxSize = new SizeF(int.MaxValue, int.MaxValue);
            // The width is the padded string's width minus two pad widths. If that is not
            // positive, it falls back to a fifth of the font height; for example, a font height of
            // 15 gives 3.
            SizeF padSize = MeasureText(target, strPad, font, maxSize);
            SizeF paddedSize = MeasureText(target, strPadded, font, maxSize);
            float fWidth;
            if (paddedSize.Width - 2f * padSize.Width > 0f)
                fWidth = paddedSize.Width - 2f * padSize.Width;
            else
                fWidth = nFontHeight / 5f;
            return new SizeF(fWidth, sizeF.Height);
        }

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        // Typographic measuring that also counts trailing spaces, so the width matches what Draw
        // renders.
        SizeF size = target.MeasureString(strText, font, layoutArea, format);
        bool bPadded = false;
        // For single-line text, a padding string is appended and the layout area widened by one
        // font height, and the text is measured again. bPadded then selects the two-pass pixel
        // scan below.
        if (size.Height < nFontHeight * 1.5f)
        {
            strText += "";
            layoutArea.Width += nFontHeight;
            size = target.MeasureString(strText, font, layoutArea, format);
            bPadded = true;
        }

        int nHeight = (int)Math.Ceiling(size.Height);
        // Zero height or sub-pixel width cannot be refined by pixel scanning, so the measured size
        // is returned.
        if (nHeight < 1)
            return size;
        if (size.Width < 1f)
            return size;

        // The scan bitmap is a tenth of the measured width, with at least 10 columns; for example,
        // a width of 240 gives 24 columns and a width of 60 gives 10.
        int nBitmapWidth = (int)(size.Width * 0.1);
        if (nBitmapWidth < 10)
            nBitmapWidth = 10;

        Bitmap bitmap = new Bitmap(nBitmapWidth, nHeight);
        Graphics graphics = Graphics.FromImage(bitmap);
        // Starts from the measured width rounded up; the pixel scans below move it down.
        float fWidthResult = (int)Math.Ceiling(size.Width);

        if (bPadded)
        {
            // Right edge of the padded string on the middle row
            float fPaddedRight = fWidthResult;
            graphics.Clear(Color.White);
            // The text is drawn so that its measured right end lines up with the bitmap's right
            // edge. The scan then walks left along the middle row, subtracting one for each column
            // up to and including the first inked one.
            graphics.DrawString(strText, font, Brushes.Black, nBitmapWidth - fPaddedRight, 0f, format);
            for (int col = nBitmapWidth - 1; col >= 0; col--)
            {
                fPaddedRight--;
                // The background is white and the text black, so any red value below 255 counts as
                // ink.
                if (bitmap.GetPixel(col, nFontHeight / 2).R != 255)
                    break;
            }

            // Same with the padding added twice
            strText += "";
            // The padding is appended a second time and measured, then scanned the same way; the
            // gap between the two right edges is the width that one padding adds.
            SizeF doubleSize = target.MeasureString(strText, font, layoutArea, format);
            int nScanWidth = (int)(size.Width * 0.1);
            if (nScanWidth < 10)
                nScanWidth = 10;
            float fDoubleRight = (int)Math.Ceiling(doubleSize.Width);
            graphics.Clear(Color.White);
            graphics.DrawString(strText, font, Brushes.Black, nScanWidth - fDoubleRight, 0f, format);
            for (int col = nScanWidth - 1; col >= 0; col--)
            {
                fDoubleRight--;
                if (bitmap.GetPixel(col, nFontHeight / 2).R != 255)
                    break;
            }

            // Takes half of that gap off the first right edge; for example, 100 and 110 give 100 -
            // 10 / 2 = 95.
            fWidthResult = fPaddedRight - (fDoubleRight - fPaddedRight) / 2f;
        }
        else
        {
            // Trim the blank columns at the right end of the rendered text
            graphics.Clear(Color.White);
            // The text is drawn into a box whose right side is the bitmap's right edge, so blank
            // columns at the end of the text fall at the right of the bitmap.
            RectangleF layout = new RectangleF(nBitmapWidth - fWidthResult, 0f, fWidthResult, nHeight);
            graphics.DrawString(strText, font, Brushes.Black, layout, format);
            // Each column checked takes one off the width, and the first column with ink adds it
            // back. For example, a width of 50 with three blank columns on the right ends at 47.
            // At most the bitmap's width can be trimmed.
            for (int col = nBitmapWidth - 1; col >= 0; col--)
            {
                fWidthResult--;
                bool bBlank = true;
                for (int row = 0; row < nHeight; row++)
                {
                    if (bitmap.GetPixel(col, row).R != 255)
                    {
                        bBlank = false;
                        break;
                    }
                }
                if (!bBlank)
                {
                    fWidthResult++;
                    break;
                }
            }
        }

        // Both GDI+ objects are released before returning; the height is the measured height
        // rounded up.
        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(fWidthResult, nHeight);
    }

    /// <summary>
    /// Places the fragments line by line and wraps what does not fit.
    /// </summary>
    /// <param name="texts"></param>
    private void CalculateBound(ArrayList texts)
    {
        // pt is the pen position. fMaxHeight is the tallest Text fragment on the current line;
        // float.MinValue means no Text fragment has been placed there yet.
        PointF pt = m_rect.Location;
        float fMaxHeight = float.MinValue;

        for (int i = 0; i < texts.Count; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            // Space left on the current line; each case below compares against it.
            float fRemainWidth = m_rect.Right - pt.X;

            if (tc.GetTextType() == FragmentKind.NewLine)
            {
                // A NewLine spans the full width. The pen goes to the next line, advancing by the
                // line's tallest fragment, or by the NewLine's own height if the line is empty.
                tc.Rectangle = new RectangleF(m_rect.X, pt.Y, m_rect.Width, tc.ActualSize.Height);
                pt.X = m_rect.Location.X;
                pt.Y += (fMaxHeight == float.MinValue ? tc.ActualSize.Height : fMaxHeight);
                fMaxHeight = float.MinValue;
                continue;
            }

            if (tc.GetTextType() == FragmentKind.Space)
            {
                // A Space is placed only if it is strictly narrower than the space left. Otherwise
                // it is shrunk to fill the line and the line ends. Spaces never raise fMaxHeight.
                if (tc.ActualSize.Width < fRemainWidth)
                {
                    PlaceFragment(tc, pt);
                    pt.X += tc.ActualSize.Width;
                }
                else
                {
                    tc.ActualSize.Width = fRemainWidth;
                    PlaceFragment(tc, pt);
                    pt.X = m_rect.X;
                    MoveToNextLine(ref pt, ref fMaxHeight);
                }
                continue;
            }

            if (tc.GetTextType() != FragmentKind.Text)
                continue;

            // A Text fragment that does not follow a Space (the first fragment, or one after a
            // Text or NewLine) is placed on its own. It fits if narrower than the space left. If
            // exactly as wide, it fills the line and the pen wraps. If wider, it is split.
            TextFragment prev = i > 0 ? (TextFragment)texts[i - 1] : null;
            if (prev == null || prev.GetTextType() != FragmentKind.Space)
            {
                if (tc.ActualSize.Width < fRemainWidth)
                {
                    PlaceFragment(tc, pt);
                    if (fMaxHeight < tc.ActualSize.Height)
                        fMaxHeight = tc.ActualSize.Height;
                    pt.X += tc.ActualSize.Width;
                }
                else if (tc.ActualSize.Width == fRemainWidth)
                {
                    PlaceFragment(tc, pt);
                    if (fMaxHeight < tc.ActualSize.Height)
                        fMaxHeight = tc.ActualSize.Height;
                    pt.X += tc.ActualSize.Width;
                    MoveToNextLine(ref pt, ref fMaxHeight);
                }
                else
                {
                    // SplitFragment inserts the fitting head at i, which pushes tc to i+1. The
                    // loop's next step then handles the tail on the new line.
                    SplitFragment(texts, i, tc, fRemainWidth, fRemainWidth, pt);
                    if (fMaxHeight < tc.ActualSize.Height)
                        fMaxHeight = tc.ActualSize.Height;
                    pt.X = m_rect.X;
                    MoveToNextLine(ref pt, ref fMaxHeight);
                }
                continue;
            }

            // The fragment starts a word
            if (tc.ActualSize.Width <= fRemainWidth)
            {
                float fWordWidth = tc.ActualSize.Width;
                int nEnd = i + 1;
                while (nEnd < texts.Count)
                {
                    TextFragment next = (TextFragment)texts[nEnd];
                    if (next.GetTextType() != FragmentKind.Text)
                        break;
                    fWordWidth += next.ActualSize.Width;
                    if (fWordWidth > fRemainWidth)
                        break;
                    nEnd++;
                }

                // The whole run fits: every piece is placed in turn. The decrement leaves i so
                // that the loop's increment lands on nEnd.
                if (fWordWidth < fRemainWidth)
                {
                    for (; i < nEnd; i++)
                    {
                        TextFragment word = (TextFragment)texts[i];
                        PlaceFragment(word, pt);
                        if (fMaxHeight < word.ActualSize.Height)
                            fMaxHeight = word.ActualSize.Height;
                        pt.X += word.ActualSize.Width;
                    }
                    i--;
                }
                else if (fWordWidth == fRemainWidth)
                {
                    TextFragment word = null;
                    for (; i < nEnd; i++)
                    {
                        word = (TextFragment)texts[i];
                        PlaceFragment(word, pt);
                        if (fMaxHeight < word.ActualSize.Height)
                            fMaxHeight = word.ActualSize.Height;
                        pt.X += word.ActualSize.Width;
                    }
                    i--;
                    pt.Y += word.ActualSize.Height;
                    fMaxHeight = float.MinValue;
                }
                else if (fRemainWidth != m_rect.Right - pt.X)
                {
                    pt.X = m_rect.X;
                    MoveToNextLine(ref pt, ref fMaxHeight);
                    i--;
                }
                else
                {
                    // Places the run piece by piece against the space left. A piece that overflows
                    // wraps the line if the pen is past the left edge. If the pen is at the left
                    // edge, the piece is split at the full rectangle width.
                    while (i < nEnd)
                    {
                        TextFragment word = (TextFragment)texts[i];
                        fRemainWidth -= word.ActualSize.Width;
                        if (fRemainWidth < 0f)
                        {
                            if (pt.X != m_rect.X)
                            {
                                pt.X = m_rect.X;
                                MoveToNextLine(ref pt, ref fMaxHeight);
                                break;
                            }
                            SplitFragment(texts, i, word, m_rect.Width, fRemainWidth, pt);
                            if (fMaxHeight < word.ActualSize.Height)
                                fMaxHeight = word.ActualSize.Height;
                            pt.X = m_rect.X;
                            MoveToNextLine(ref pt, ref fMaxHeight);
                        }
                        PlaceFragment(word, pt);
                        if (fMaxHeight < word.ActualSize.Height)
                            fMaxHeight = word.ActualSize.Height;
                        pt.X += word.ActualSize.Width;
                        i++;
                    }
                }
            }
            else
            {
                // The word goes to a new line
                pt.X = m_rect.X;
                pt.Y += (fMaxHeight == float.MinValue ? m_cellHeight : fMaxHeight);
                fMaxHeight = tc.ActualSize.Height;
                fRemainWidth = m_rect.Right - pt.X;

                if (tc.ActualSize.Width < fRemainWidth)
                {
                    PlaceFragment(tc, pt);
                    pt.X += tc.ActualSize.Width;
                }
                else if (tc.ActualSize.Width == fRemainWidth)
                {
                    PlaceFragment(tc, pt);
                    pt.X = m_rect.X;
                    MoveToNextLine(ref pt, ref fMaxHeight);
                }
                else
                {
                    SplitFragment(texts, i, tc, fRemainWidth, fRemainWidth, pt);
                    if (fMaxHeight < tc.ActualSize.Height)
                        fMaxHeight = tc.ActualSize.Height;
                    pt.X = m_rect.X;
                    MoveToNextLine(ref pt, ref fMaxHeight);
                }
            }
        }
    }

    private void PlaceFragment(TextFragment tc, PointF pt)
    {
        // A fragment's box is always the pen position plus its measured size.
        tc.Rectangle.Location = pt;
        tc.Rectangle.Size = tc.ActualSize;
    }

    private void MoveToNextLine(ref PointF pt, ref float fMaxHeight)
    {
        // Advances by the tallest fragment on the line, or by the cell height if the line had
        // none, and starts a new empty line.
        pt.Y += (fMaxHeight == float.MinValue ? m_cellHeight : fMaxHeight);
        fMaxHeight = float.MinValue;
    }

    /// <summary>
    /// Cuts off the part of a fragment that fits and inserts it before the fragment.
    /// </summary>
    private void SplitFragment(ArrayList texts, int index, TextFragment tc, float fSplitWidth, float fWidth, PointF pt)
    {
        // The head gets a box at pt that is fWidth wide and as tall as the original. It is
        // inserted before tc, which keeps only the tail.
        string[] arrValues = Split(tc.GetValue(), fSplitWidth, tc.GetFont());
        TextFragment objSplit = new TextFragment(arrValues[0], tc.GetFont(), tc.GetForeColor(), FragmentKind.Text);
        objSplit.Rectangle = new RectangleF(pt, new SizeF(fWidth, tc.ActualSize.Height));
        objSplit.ActualSize = objSplit.Rectangle.Size;
        texts.Insert(index, objSplit);
        tc.SetValue(arrValues[1]);
        // The tail is measured again with GetSize directly, without the scale factors that
        // SplitText applies.
        tc.ActualSize = GetSize(tc.GetValue(), tc.GetFont());
    }

    /// <summary>
    /// Aligns each line to the right or to the center.
    /// </summary>
    /// <param name="texts"></param>
    /// <param name="isCenter"></param>
    private void HorizontalAlign(ArrayList texts, bool isCenter)
    {
        // Lines are found by a rise in Y among non-NewLine fragments. fLineY starts at
        // float.MaxValue, so the first fragment never closes a line.
        int nLineStart = 0;
        float fLineY = float.MaxValue;
        float fLineWidth = 0f;

        for (int i = 0; i < texts.Count; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            if (tc.GetTextType() == FragmentKind.NewLine)
                continue;

            if (tc.Rectangle.Y > fLineY)
            {
                // Trailing spaces do not count toward the line's width.
                SubtractTrailingSpaces(texts, nLineStart, i - 1, ref fLineWidth);
                // Center moves a line by half the free width, right alignment by all of it. For
                // example, width 200 and line width 150 give 25 or 50.
                ShiftLine(texts, nLineStart, i, isCenter ? (m_rect.Width - fLineWidth) / 2f : m_rect.Width - fLineWidth);
                fLineWidth = 0f;
                nLineStart = i;
            }

            fLineWidth += tc.ActualSize.Width;
            fLineY = tc.Rectangle.Y;
        }

        // Closes the last line, which the loop never reaches.
        SubtractTrailingSpaces(texts, nLineStart, texts.Count - 1, ref fLineWidth);
        ShiftLine(texts, nLineStart, texts.Count, isCenter ? (m_rect.Width - fLineWidth) / 2f : m_rect.Width - fLineWidth);
    }

    private void SubtractTrailingSpaces(ArrayList texts, int nLineStart, int nLast, ref float fLineWidth)
    {
        // Walks back from the line's end, but never onto its first fragment. It stops at the first
        // Text fragment and subtracts only Space widths; NewLines are passed over.
        for (int i = nLast; i > nLineStart; i--)
        {
            TextFragment tc = (TextFragment)texts[i];
            if (tc.GetTextType() == FragmentKind.Text)
                break;
            if (tc.GetTextType() == FragmentKind.Space)
                fLineWidth -= tc.ActualSize.Width;
        }
    }

    private void ShiftLine(ArrayList texts, int nStart, int nEnd, float fOffset)
    {
        // Only Text fragments move; Space and NewLine boxes keep their places.
        for (int i = nStart; i < nEnd; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            if (tc.GetTextType() == FragmentKind.Text)
                tc.Rectangle.X += fOffset;
        }
    }

    /// <summary>
    /// Moves all lines to the bottom or to the middle of the rectangle.
    /// </summary>
    /// <param name="texts"></param>
    /// <param name="isCenter"></param>
    private void VerticalAlign(ArrayList texts, bool isCenter)
    {
        float fLineHeight = float.MinValue;
        float fLineY = float.MinValue;
        float fTotalHeight = 0f;

        // Walks backwards and adds up line heights, each the tallest Text on its line. A drop in Y
        // ends a wrapped line. A NewLine adds the height of the line after it, or the cell height
        // if the fragment after it is not Text. A trailing NewLine adds nothing.
        for (int i = texts.Count - 1; i >= 0; i--)
        {
            TextFragment tc = (TextFragment)texts[i];
            if (tc.GetTextType() == FragmentKind.NewLine)
            {
                if (i < texts.Count - 1)
                {
                    if (((TextFragment)texts[i + 1]).GetTextType() != FragmentKind.Text)
                        fTotalHeight += m_cellHeight;
                    else
                        fTotalHeight += fLineHeight;
                }
                fLineHeight = float.MinValue;
                fLineY = float.MinValue;
                continue;
            }

            if (tc.GetTextType() != FragmentKind.Text)
                continue;

            if (tc.Rectangle.Y < fLineY)
            {
                fTotalHeight += fLineHeight;
                fLineHeight = float.MinValue;
            }
            fLineY = tc.Rectangle.Y;
            if (tc.ActualSize.Height > fLineHeight)
                fLineHeight = tc.ActualSize.Height;
        }

        // Adds the first line, which no NewLine before it closes.
        if (fLineHeight != float.MinValue)
            fTotalHeight += fLineHeight;

        float fOffset;
        // For example, lines of 12 and 16 in a box 100 tall give an offset of 72 for Far and 36
        // for Center.
        if (isCenter)
            fOffset = (m_rect.Height - fTotalHeight) / 2f;
        else
            fOffset = m_rect.Height - fTotalHeight;

        for (int i = texts.Count - 1; i >= 0; i--)
        {
            TextFragment tc = (TextFragment)texts[i];
            // All Text fragments move by the same offset, so lines keep their spacing and share Y
            // values within each line.
            if (tc.GetTextType() == FragmentKind.Text)
                tc.Rectangle.Y += fOffset;
        }
    }

    /// <summary>
    /// Aligns the fragments of each line to the baseline of its tallest fragment.
    /// </summary>
    /// <param name="texts"></param>
    private void AlignBaselines(ArrayList texts)
    {
        // Groups Text fragments into lines by a rise in Y. For each line it tracks the smallest
        // and largest height and the tallest fragment; lines where every height is the same are
        // left alone.
        int nLineStart = 0;
        float fMinHeight = float.MaxValue;
        float fMaxHeight = float.MinValue;
        float fLineY = float.MaxValue;
        TextFragment objHighest = null;

        for (int i = 0; i < texts.Count; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            if (tc.GetTextType() != FragmentKind.Text)
                continue;

            // Reached at the first fragment of a new line. The finished line is aligned over
            // [nLineStart, i).
            if (tc.Rectangle.Y > fLineY)
            {
                if (fMinHeight != fMaxHeight)
                    AlignLine(texts, nLineStart, i, objHighest);
                nLineStart = i;
                fMinHeight = float.MaxValue;
                fMaxHeight = float.MinValue;
            }

            fLineY = tc.Rectangle.Y;
            if (tc.ActualSize.Height < fMinHeight)
                fMinHeight = tc.ActualSize.Height;
            // Because fMaxHeight is reset to float.MinValue, the first fragment of each line
            // always becomes objHighest, so no fragment from an earlier line carries over.
            if (tc.ActualSize.Height > fMaxHeight)
            {
                fMaxHeight = tc.ActualSize.Height;
                objHighest = tc;
            }
        }

        // The last line is aligned only if it has Text fragments of different heights.
        if (fMinHeight == fMaxHeight || fMinHeight == float.MaxValue || fMaxHeight == float.MinValue || objHighest == null)
            return;

        AlignLine(texts, nLineStart, texts.Count, objHighest);
    }

    private void AlignLine(ArrayList texts, int nStart, int nEnd, TextFragment objHighest)
    {
        Font font = objHighest.GetFont();
        float fAscent = GetAscent(font);
        float fDescent = GetDescent(font);
        // Leading of the tallest fragment's font: line spacing minus ascent minus descent.
        float fLeading = GetLineSpacing(font) - fAscent - fDescent;

        for (int i = nStart; i < nEnd; i++)
        {
            TextFragment tc = (TextFragment)texts[i];
            if (tc.GetTextType() != FragmentKind.Text || ReferenceEquals(tc, objHighest))
                continue;
            // Moves each other fragment down by the tallest font's ascent minus its own font's
            // ascent minus the leading, times m_scaleY. For example, ascent 20, leading 3 and own
            // ascent 12 give 5 × m_scaleY. The tallest fragment itself stays put.
            tc.Rectangle.Y += (fAscent - GetAscent(tc.GetFont()) - fLeading) * m_scaleY;
        }
    }

    private float GetAscent(Font font)
    {
        // Converts the family's ascent in design units to pixels by scaling the rounded font
        // height by ascent over em height.
        return GetFontHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
    }

    private float GetDescent(Font font)
    {
        // Same conversion for the descent.
        return GetFontHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
    }

    private float GetLineSpacing(Font font)
    {
        // Same conversion for the line spacing.
        return GetFontHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
    }

    private float GetFontHeight(Font font)
    {
        // Rounded up to a whole pixel, which matches the rounding MeasureText uses.
        return (int)Math.Ceiling(m_renderer.GetMetrics().GetFontHeight(font));
    }
}
