/*
 * Lays out a block of styled text cells inside a rectangle and draws them through a RenderContext.
 * Render drives every step: it stores the context and a default line height, then SplitCells
 * breaks each cell's string into pieces and regex-matched segments and measures them. LayoutCells
 * then gives each cell a rectangle by moving a cursor left to right and wrapping at the right
 * edge. The Align methods shift those rectangles per row horizontally, the whole block vertically,
 * and cells onto a shared baseline. The cell list passed to the constructor is edited in place by
 * these steps, and later steps tell rows apart only by changes in a cell's Y. Only cells of kind
 * CellKind.ᜂ are drawn; the other kinds only take up space.
 */
using System;
using System.Drawing;
using LanvoDex;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

partial class TextLayout2 {
    /// <summary>
    /// Set only by Render; MeasureString and GetFontHeight read it, so every layout step must run
    /// after that assignment.
    /// </summary>
    private RenderContext context;
    private RectangleF bounds;
    private CellFormat format;
    private Font font;
    /// <summary>
    /// Row advance used by LayoutCells and AlignVertically when a row has no measured cell height
    /// yet; computed in Render from the block font and verticalScale.
    /// </summary>
    private float lineHeight;
    /// <summary>
    /// Multiplies measured widths in SplitCells; the four-argument constructor sets it to 1.
    /// </summary>
    private float horizontalScale;
    /// <summary>
    /// Multiplies measured heights in SplitCells and the baseline shifts in AlignBaselines.
    /// </summary>
    private float verticalScale;
    /// <summary>
    /// Holds the caller's ArrayList itself, not a copy; SplitCells and LayoutCells insert and
    /// remove cells in it, so the caller sees the split cells after Render.
    /// </summary>
    private System.Collections.ArrayList cells;

    /// <summary>
    /// Uses 1 for both scale factors, so measured sizes keep their unscaled values.
    /// </summary>
    public TextLayout2(RectangleF rangeF, CellFormat format, System.Collections.ArrayList aryData, Font font) :
        this(rangeF, format, aryData, font, 1f, 1f) {
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="MapRect">The area that including all cells</param>
    /// <param name="format">The CellFormat of this block</param>
    /// <param name="aryData">The target CellCollection</param>
    /// <param name="font">The font of this row region</param>
    /// <param name="HoriShrinkScale">The horizontal scale factor</param>
    /// <param name="VertShrinkScale">The vertical scale factor</param>
    public TextLayout2(RectangleF MapRect, CellFormat format, System.Collections.ArrayList aryData, Font font, float HoriShrinkScale, float VertShrinkScale) {
        // No argument is checked here.
        bounds = MapRect;
        this.format = format;
        cells = aryData;
        this.font = font;

        horizontalScale = HoriShrinkScale;
        verticalScale = VertShrinkScale;
    }
    
    /// <summary>
    /// Draws the cells of this block.
    /// </summary>
    /// <param name="g">The render context.</param>
    public void Render(RenderContext g) {
        // The context is stored first because the line-height measurement below and every later
        // measuring step read it.
        context = g;

        // lineHeight is the Height returned by context.ᜀ for a fixed string and the block font,
        // times verticalScale; it is computed even when the block is skipped just after.
        lineHeight = context.ᜀ(RecordTableEnumerator.b("맀쵂을╆쑈㝊㱌䕎ᑐ텒掔문㥖㹘԰̲", 10), font).Height * verticalScale;

        // Cells of current block will be printed on current pdf page
        if (!HasSize()) return;
        // A null or empty list leaves nothing to lay out or draw.
        if (cells == null || cells.Count <= 0) return;

        // Splitting and measuring come first because LayoutCells places cells by their kfg sizes,
        // and every Align step shifts the rectangles LayoutCells sets.
        SplitCells(cells);

        // Both branches lay out and align horizontally in the same way and differ only in whether
        // AlignVertically runs: with Near nothing moves vertically, Center centres the block and
        // Far puts it at the bottom.
        if (format.ᜀ() == StringAlignment.Near) {
            LayoutCells(cells);
            // Near keeps rows at the left edge, Center centres each row, and any other value
            // aligns rows to the right.
            if (format.ᜂ() == StringAlignment.Center) {
                AlignHorizontally(cells, true);
            } else if (format.ᜂ() != StringAlignment.Near) {
                AlignHorizontally(cells, false);
            }
            AlignBaselines(cells);
        } else {
            // Any value other than Far reaching here centres the block; Far aligns it to the
            // bottom.
            bool isAlignCenter = format.ᜀ() != StringAlignment.Far;

            LayoutCells(cells);
            if (format.ᜂ() == StringAlignment.Center) {
                AlignHorizontally(cells, true);
            } else if (format.ᜂ() != StringAlignment.Near) {
                AlignHorizontally(cells, false);
            }
            AlignVertically(cells, isAlignCenter);
            AlignBaselines(cells);
        }

        // The rectangle handed to g.ᜂ is the block moved 4 units left with its size unchanged; the
        // parameterless g.ᜂ() runs once every cell is drawn.
        RectangleF rcBounds = new RectangleF(bounds.X - 4f, bounds.Y, bounds.Width, bounds.Height);
        g.ᜂ(rcBounds);

        foreach (TextCell row in cells) {
            // Cells of other kinds only reserve space in the layout and are not drawn.
            if (row.kff != CellKind.ᜂ) continue;

            Font fnt = row.ᜁ();
            // FontFamily metrics are in design units; multiplying by the font height and dividing
            // by the em height puts them in the same units as that height.
            int fontheight = GetFontHeight(fnt);
            float fontAscent = fontheight * fnt.FontFamily.GetCellAscent(fnt.Style)
                / fnt.FontFamily.GetEmHeight(fnt.Style);
            float fontDescent = fontheight * fnt.FontFamily.GetCellDescent(fnt.Style)
                / fnt.FontFamily.GetEmHeight(fnt.Style);
            float lineSpace = fontheight * fnt.FontFamily.GetLineSpacing(fnt.Style)
                / fnt.FontFamily.GetEmHeight(fnt.Style);

            // The draw position moves left by the font's extra line gap, line spacing minus ascent
            // and descent. With font height 20, em height 1000, ascent 800, descent 200 and line
            // spacing 1150, that is 23 - 16 - 4, so X drops by 3.
            row.kfe.X -= (lineSpace - fontAscent - fontDescent);

            // current page canvas draw a string
            context.ᜀ(row.ᜂ(), row.ᜁ(), new SolidBrush(row.ᜀ()), row.kfe.Location, new StringFormat(StringFormat.GenericTypographic));
        }

        g.ᜂ();
    }

    /// <summary>
    /// Determines whether the block has a size.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if width and height are positive; otherwise, <c>false</c>.
    /// </returns>
    private bool HasSize() {
        // Zero or negative width or height, and NaN, give false, and Render then draws nothing.
        if (bounds.Width > 0 && bounds.Height > 0)
            return true;
   
        return false;
    }

    /// <summary>
    /// Splits the cells' text into lines and separate segments, then measures every cell.
    /// </summary>
    /// <param name="aryText">The ary text.</param>
    private void SplitCells(System.Collections.ArrayList aryText) {
        // Split into lines.
        Regex r = new Regex(RecordTableEnumerator.b("街䕢÷", 3));
        // Each cell whose string the regex splits into two or more pieces is replaced: its pieces
        // are inserted before it, then it is removed. New cells land behind the scan index, so
        // they are never split again.
        for (int i = 0; i < aryText.Count; i++) {
            TextCell element = (TextCell)aryText[i];
            string[] aryDevideString = r.Split(element.ᜂ());
            // A string with no split point yields one piece and the cell stays as it is.
            if (aryDevideString.Length <= 1) continue;

            for (int j = 0; j < aryDevideString.Length; j++) {
                // Empty pieces make no text cell, but the kind ᜀ cell after them is still added;
                // pieces a, empty, b become cells a, ᜀ, ᜀ, b.
                if (aryDevideString[j] != "") {
                    TextCell retemp = new TextCell(aryDevideString[j], element.ᜁ(), element.ᜀ(), CellKind.ᜂ);
                    aryText.Insert(i, retemp);
                    i++;
                }

                // No kind ᜀ cell follows the last piece.
                if (j == aryDevideString.Length - 1) break;

                TextCell emptyrt = new TextCell("", element.ᜁ(), element.ᜀ(), CellKind.ᜀ);
                aryText.Insert(i, emptyrt);
                i++;
            }

            // After the insertions i points at the original cell; removing it and stepping back
            // one makes the loop's i++ land on the cell that followed it.
            aryText.RemoveAt(i);
            i--;
        }

        // Separate the matched segments.
        Regex segmentRegex = new Regex(RecordTableEnumerator.b("", 3));
        // Every regex match in a cell's string becomes its own kind ᜁ cell, the text between
        // matches becomes kind ᜂ cells, and the original cell is removed as in the first pass.
        for (int i = 0; i < aryText.Count; i++) {
            TextCell element = (TextCell)aryText[i];
            MatchCollection colMc = segmentRegex.Matches(element.ᜂ());
            if (colMc.Count <= 0) continue;

            int strStart = 0;
            for (int j = 0; j < colMc.Count; j++) {
                // Text before a match is kept only when non-empty, so adjacent matches produce no
                // empty cells between them.
                if (colMc[j].Index > strStart) {
                    // The text before the segment.
                    string sBefore = element.ᜂ().Substring(strStart, colMc[j].Index - strStart);
                    TextCell beforert = new TextCell(sBefore, element.ᜁ(), element.ᜀ(), CellKind.ᜂ);
                    aryText.Insert(i, beforert);
                    i++;
                }

                TextCell segmentrt = new TextCell(colMc[j].Value, element.ᜁ(), element.ᜀ(), CellKind.ᜁ);
                aryText.Insert(i, segmentrt);
                i++;

                // strStart moves past the match; for a one-character match at index 2 of a
                // five-character string it becomes 3, and the last two characters form the
                // remainder cell.
                strStart = colMc[j].Index + colMc[j].Value.Length;

                // Add the remain text to the end.
                if (j == colMc.Count - 1 && strStart <= element.ᜂ().Length - 1) {
                    string sRemain = element.ᜂ().Substring(strStart, element.ᜂ().Length - strStart);
                    TextCell renounrt = new TextCell(sRemain, element.ᜁ(), element.ᜀ(), CellKind.ᜂ);
                    aryText.Insert(i, renounrt);
                    i++;
                }
            }

            aryText.RemoveAt(i);
            i--;
        }

        // Measure the cells.
        for (int i = 0; i < aryText.Count; i++) {
            TextCell element = (TextCell)aryText[i];

            // Kind ᜀ cells take the size of the string from RecordTableEnumerator.b, not of their
            // own string.
            if (element.kff == CellKind.ᜀ) {
                SizeF size = MeasureString(RecordTableEnumerator.b("", 3), element.ᜁ());
                size.Width *= horizontalScale;
                size.Height *= verticalScale;
                element.kfg = size;
            } else if (element.kff == CellKind.ᜁ && element.ᜂ() != RecordTableEnumerator.b("", 3)) {
                // For a kind ᜁ cell whose string differs from the RecordTableEnumerator.b result,
                // height comes from measuring that shared string and width from measuring the
                // cell's own string.
                SizeF size = MeasureString(RecordTableEnumerator.b("", 3), element.ᜁ());
                size.Width *= horizontalScale;
                size.Height *= verticalScale;
                if (element.ᜂ() != RecordTableEnumerator.b("", 3)) {
                    SizeF textSize = MeasureString(element.ᜂ(), element.ᜁ());
                    size.Width = textSize.Width * horizontalScale;
                }
                element.kfg = size;
            } else if (element.kff == CellKind.ᜁ && element.ᜂ() == RecordTableEnumerator.b("", 3)) {
                // The width reaches the next stop after the preceding text.
                string precedingText = "";
                // Walks back over earlier cells, stopping at the previous cell with the same
                // string or at a kind ᜀ cell, and joins their strings from nearest to farthest.
                for (int j = i - 1; j >= 0; j--) {
                    TextCell preceding = (TextCell)aryText[j];
                    if (preceding.ᜂ() == RecordTableEnumerator.b("", 3) || preceding.kff == CellKind.ᜀ) break;
                    precedingText += preceding.ᜂ();
                }
                SizeF size = MeasureString(precedingText, element.ᜁ());
                size.Width *= horizontalScale;
                // The width runs to the next multiple of 100 past the scaled preceding width: 130
                // gives 100 - 30 = 70, ending at 200; exactly 200 gives a full 100.
                size.Width = 100f - size.Width % 100f;
                size.Height *= verticalScale;
                element.kfg = size;
            } else {
                // Every other cell, kind ᜂ included, is measured on its own string.
                SizeF size = MeasureString(element.ᜂ(), element.ᜁ());
                size.Width *= horizontalScale;
                size.Height *= verticalScale;
                element.kfg = size;
            }
        }
    }
    
    /// <summary>
    /// Splits the text at the last character that still fits the width.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="width">The width.</param>
    /// <param name="font">The font.</param>
    /// <returns></returns>
    private string[] SplitText(string text, float width, Font font) {
        // Null or empty input gives two empty strings and one character is returned whole, so the
        // loop below always starts with at least two characters.
        if (text == null)
        {
            return new string[2] { "", "" };
        }
        if (text.Length < 1)
        {
            return new string[2] { "", "" };
        }
        if (text.Length == 1)
        {
            return new string[2] { text, "" };
        }

        string[] result = new string[2];
        int realLength = 1;
        string subStr;
        SizeF strLength;
        
        // Grows the prefix one character at a time and measures it; the first prefix wider than
        // width decides the cut. If every prefix fits, the loop ends and both entries of result
        // stay null.
        while (realLength <= text.Length) {
            subStr = text.Substring(0, realLength);
            strLength = MeasureString(subStr, font);
            
            if (strLength.Width > width) {
                // The first part drops the character that overflowed, and the second starts at
                // realLength - 2 when that is positive, else at realLength - 1. Overflow at
                // realLength 4 gives the first 3 characters and a second part from index 2;
                // overflow at realLength 1 gives an empty first part and the whole string.
                int getLastTwoIndex = (realLength - 2 > 0 ? realLength - 2 : realLength - 1);
                result[0] = text.Substring(0, realLength - 1);
                result[1] = text.Substring(getLastTwoIndex);

                return result;
            }
            realLength ++;
        }
        return result;
    }

    /// <summary>
    /// Measures the size of this string.
    /// </summary>
    /// <param name="str">The STR.</param>
    /// <param name="font">The font.</param>
    /// <returns></returns>
    private SizeF MeasureString(string str, Font font) {
        // Passes int.MaxValue for both layout dimensions with the context set in Render; the size
        // comes back unscaled, so callers that need scaled sizes multiply it themselves.
        SizeF size = BrushFactory2.ᜀ(context, str, font, new SizeF(int.MaxValue, int.MaxValue));
        return size;
    }

    /// <summary>
    /// Places the cells' rects row by row.
    /// </summary>
    /// <param name="aryRt">The ary rt.</param>
    private void LayoutCells(System.Collections.ArrayList aryRt) {
        // Cursor where the next cell starts; it moves right as cells are placed and back to
        // bounds.X, one row lower, at each wrap. Its Y is only ever added to.
        PointF tagPositionPoint = bounds.Location;
        // Height of the tallest cell placed in the current row; float.MinValue means none yet, and
        // a wrap then advances by lineHeight, or by the cell's own height for kind ᜀ.
        float tempMaxHeight = float.MinValue;

        for (int i = 0; i < aryRt.Count; i++) {
            TextCell element = (TextCell)aryRt[i];
            // Space left on the current row, recomputed for each cell from the cursor.
            float width = bounds.Right - tagPositionPoint.X;

            // A line break takes the whole row.
            if (element.kff == CellKind.ᜀ) {
                // A kind ᜀ cell spans the full block width and ends the row; the next row starts
                // below the tallest cell placed, or below this cell's height if the row was empty.
                element.kfe = new RectangleF(bounds.X, tagPositionPoint.Y, bounds.Width, element.kfg.Height);
                tagPositionPoint.X = bounds.X;
                tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? element.kfg.Height : tempMaxHeight);
                tempMaxHeight = float.MinValue;
                continue;
            }

            // Draw fixed cells' rect.
            if (element.kff == CellKind.ᜁ) {
                // A kind ᜁ cell is placed as is only when strictly narrower than the space left;
                // otherwise its width is cut to that space, it is placed at the cursor, and the
                // row ends.
                if (element.kfg.Width < width) {
                    element.kfe.Location = tagPositionPoint;
                    element.kfe.Size = element.kfg;
                    tagPositionPoint.X += element.kfg.Width;

                    if (tempMaxHeight < element.kfg.Height) {
                        tempMaxHeight = element.kfg.Height;
                    }
                } else {
                    // Fix the fixed cell a new line
                    element.kfg.Width = width;
                    element.kfe.Location = tagPositionPoint;
                    element.kfe.Size = element.kfg;

                    tagPositionPoint.X = bounds.X;
                    tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                    tempMaxHeight = float.MinValue;
                }
                continue;
            }

            // Only kind ᜂ cells go on from here; any other kind gets no rectangle.
            if (element.kff != CellKind.ᜂ) continue;

            TextCell last = null, next = null;

            if (i > 0)
                last = (TextCell)aryRt[i - 1];

            // A text cell right after a kind ᜁ cell is kept on the row together with the text
            // cells after it when they fit.
            if (last != null && last.kff == CellKind.ᜁ) {
                if (element.kfg.Width <= width) {
                    // Collect the following text cells that fit the rest of the row.
                    float rowWidth = element.kfg.Width;
                    int rowEnd = i + 1;
                    // Gathers following kind ᜂ cells until one of another kind, one whose first
                    // character is in IsChinese's range, or one that pushes rowWidth past width;
                    // that last one counts in rowWidth but not in rowEnd.
                    while (rowEnd < aryRt.Count) {
                        next = (TextCell)aryRt[rowEnd];
                        if (next.kff != CellKind.ᜂ) break;
                        if (IsChinese(next.ᜂ())) break;

                        rowWidth += next.kfg.Width;
                        if (rowWidth > width) break;
                        rowEnd++;
                    }

                    // The group fits with room to spare: each cell is placed in turn, and i is
                    // stepped back so the for loop's i++ resumes at rowEnd.
                    if (rowWidth < width) {
                        for (; i < rowEnd; i++) {
                            next = (TextCell)aryRt[i];
                            next.kfe.Location = tagPositionPoint;
                            next.kfe.Size = next.kfg;
                            if (tempMaxHeight < next.kfg.Height) {
                                tempMaxHeight = next.kfg.Height;
                            }
                            tagPositionPoint.X += next.kfg.Width;
                        }
                        i--;
                    } else if (rowWidth == width) {
                        for (; i < rowEnd; i++) {
                            next = (TextCell)aryRt[i];
                            next.kfe.Location = tagPositionPoint;
                            next.kfe.Size = next.kfg;
                            if (tempMaxHeight < next.kfg.Height) {
                                tempMaxHeight = next.kfg.Height;
                            }
                            tagPositionPoint.X += next.kfg.Width;
                        }
                        i--;
                        // The group fills the row exactly, so the cursor moves down by the height
                        // of the last cell placed and the row maximum is cleared.
                        tagPositionPoint.Y += next.kfg.Height;
                        tempMaxHeight = float.MinValue;
                    } else if (tagPositionPoint.X != bounds.X) {
                        // The group is too wide but the row already holds cells: the cursor wraps
                        // and i is stepped back so the same cell is tried again on the new row.
                        tagPositionPoint.X = bounds.X;
                        tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                        tempMaxHeight = float.MinValue;
                        i--;
                    } else {
                        // The group is too wide even from the left edge: cells are placed one by
                        // one while their widths are taken from the space left. The first to
                        // overflow ends the row if the cursor has moved; otherwise SplitText cuts
                        // it against the full block width, the head is inserted before it, and the
                        // remeasured tail goes on the next row.
                        while (i < rowEnd) {
                            next = (TextCell)aryRt[i];
                            width -= next.kfg.Width;

                            if (width < 0f) {
                                if (tagPositionPoint.X != bounds.X) {
                                    tagPositionPoint.X = bounds.X;
                                    tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                                    tempMaxHeight = float.MinValue;
                                    break;
                                }

                                string[] strAndApend = SplitText(next.ᜂ(), bounds.Width, next.ᜁ());
                                TextCell re1 = new TextCell(strAndApend[0], next.ᜁ(), next.ᜀ(), CellKind.ᜂ);
                                re1.kfe = new RectangleF(tagPositionPoint, new SizeF(width, next.kfg.Height));
                                re1.kfg = re1.kfe.Size;
                                aryRt.Insert(i, re1);

                                next.ᜀ(strAndApend[1]);
                                next.kfg = MeasureString(next.ᜂ(), next.ᜁ());
                                if (tempMaxHeight < next.kfg.Height) {
                                    tempMaxHeight = next.kfg.Height;
                                }

                                tagPositionPoint.X = bounds.X;
                                tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                                tempMaxHeight = float.MinValue;
                            }

                            next.kfe.Location = tagPositionPoint;
                            next.kfe.Size = next.kfg;
                            if (tempMaxHeight < next.kfg.Height) {
                                tempMaxHeight = next.kfg.Height;
                            }
                            tagPositionPoint.X += next.kfg.Width;
                            i++;
                        }
                    }
                } else {
                    // The cell alone is wider than the space after the kind ᜁ cell: it starts a
                    // new row, and if it still does not fit there, the following row starts below
                    // it.
                    tagPositionPoint.X = bounds.X;
                    tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                    tempMaxHeight = element.kfg.Height;
                    width = bounds.Right - tagPositionPoint.X;

                    element.kfe.Location = tagPositionPoint;
                    element.kfe.Size = element.kfg;
                    if (element.kfg.Width < width) {
                        tagPositionPoint.X += element.kfg.Width;
                    } else {
                        tagPositionPoint.X = bounds.X;
                        tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                        tempMaxHeight = float.MinValue;
                    }
                }
                continue;
            }

            // A text cell that fits is placed at the cursor; one that fills the space exactly is
            // placed and ends the row.
            if (element.kfg.Width < width) {
                element.kfe.Location = tagPositionPoint;
                element.kfe.Size = element.kfg;
                if (tempMaxHeight < element.kfg.Height) {
                    tempMaxHeight = element.kfg.Height;
                }
                tagPositionPoint.X += element.kfg.Width;
            } else if (element.kfg.Width == width) { 
                element.kfe.Location = tagPositionPoint;
                element.kfe.Size = element.kfg;
                if (tempMaxHeight < element.kfg.Height) {
                    tempMaxHeight = element.kfg.Height;
                }
                tagPositionPoint.X += element.kfg.Width;
                tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                tempMaxHeight = float.MinValue;
            } else {
                // A cell wider than the space left is cut with SplitText at that width. The head
                // is inserted at i, which moves this cell to i + 1, so the for loop's i++ reaches
                // the tail next and lays it out on the new row.
                string[] strAndApend = SplitText(element.ᜂ(), width, element.ᜁ());
                TextCell re1 = new TextCell(strAndApend[0], element.ᜁ(), element.ᜀ(), CellKind.ᜂ);
                // The head's rectangle takes the whole remaining width and the original cell's
                // height, whatever the head itself measures.
                re1.kfe = new RectangleF(tagPositionPoint, new SizeF(width, element.kfg.Height));
                re1.kfg = re1.kfe.Size;

                aryRt.Insert(i, re1);

                element.ᜀ(strAndApend[1]);
                // The tail is remeasured by MeasureString, which applies neither scale factor, and
                // its height counts toward the row just ended.
                element.kfg = MeasureString(element.ᜂ(), element.ᜁ());
                if (tempMaxHeight < element.kfg.Height) {
                    tempMaxHeight = element.kfg.Height;
                }

                tagPositionPoint.X = bounds.X;
                tagPositionPoint.Y += (tempMaxHeight == float.MinValue ? lineHeight : tempMaxHeight);
                tempMaxHeight = float.MinValue;
            }
        }
    }

    /// <summary>
    /// Formats the cells' rect by row. Align right or Align Center;
    /// </summary>
    /// <param name="aryRt">The ary rt.</param>
    /// <param name="isAlignCenter">if set to <c>true</c> [is align center].</param>
    private void AlignHorizontally(System.Collections.ArrayList aryRt, bool isAlignCenter) {
        // Index of the first cell of the row being summed; a row change is seen only when a cell's
        // Y is greater than the previous cell's.
        int beginIndexofOnePorRow = 0;
        // float.MaxValue keeps the first cell from being read as a row change.
        float tempRowTop = float.MaxValue;
        // Sum of kfg widths of the row's cells; kind ᜀ cells are skipped and add nothing.
        float tempRightWidth = 0f;
        float minusPoint;

        for (int i = 0; i < aryRt.Count; i++) {
            TextCell element = (TextCell)aryRt[i];
            if (element.kff == CellKind.ᜀ) continue;

            if (element.kfe.Y > tempRowTop) {
                // Trailing fixed cells don't count for the row width.
                for (int j = i - 1; j > beginIndexofOnePorRow; j--) {
                    TextCell trailing = (TextCell)aryRt[j];
                    if (trailing.kff == CellKind.ᜂ) break;
                    if (trailing.kff == CellKind.ᜁ) {
                        tempRightWidth -= trailing.kfg.Width;
                    }
                }

                // The shift is the free width, halved when centring: with bounds width 300 and a
                // row 120 wide, it is 90 for centre and 180 for right.
                if (isAlignCenter) {
                    minusPoint = (bounds.Width - tempRightWidth) / 2f;
                } else {
                    minusPoint = bounds.Width - tempRightWidth;
                }

                // Only kind ᜂ cells are shifted; other cells keep their layout positions and are
                // not drawn.
                for (int j = beginIndexofOnePorRow; j < i; j++) {
                    TextCell rowElement = (TextCell)aryRt[j];
                    if (rowElement.kff == CellKind.ᜂ) {
                        rowElement.kfe.X += minusPoint;
                    }
                }

                tempRightWidth = 0f;
                beginIndexofOnePorRow = i;
            }

            tempRightWidth += element.kfg.Width;
            tempRowTop = element.kfe.Y;
        }

        // The last row.
        for (int j = aryRt.Count - 1; j > beginIndexofOnePorRow; j--) {
            TextCell trailing = (TextCell)aryRt[j];
            if (trailing.kff == CellKind.ᜂ) break;
            if (trailing.kff == CellKind.ᜁ) {
                tempRightWidth -= trailing.kfg.Width;
            }
        }

        if (isAlignCenter) {
            minusPoint = (bounds.Width - tempRightWidth) / 2f;
        } else {
            minusPoint = bounds.Width - tempRightWidth;
        }

        for (int j = beginIndexofOnePorRow; j < aryRt.Count; j++) {
            TextCell rowElement = (TextCell)aryRt[j];
            if (rowElement.kff == CellKind.ᜂ) {
                rowElement.kfe.X += minusPoint;
            }
        }
    }

    /// <summary>
    /// Aligns the cells of each row on the baseline of the row's tallest cell.
    /// </summary>
    /// <param name="aryRt">The ary rt.</param>
    private void AlignBaselines(System.Collections.ArrayList aryRt) {
        int beginIndexofOnePorRow = 0;
        float tempMinHeight = float.MaxValue;
        float tempMaxHeight = float.MinValue;
        // Rows are detected as in AlignHorizontally, but only kind ᜂ cells are looked at.
        float tempRowTop = float.MaxValue;

        // The first cell in the row to reach the largest kfg height; the other text cells are
        // moved to its ascent.
        TextCell tempMaxHeightElement = null;

        for (int i = 0; i < aryRt.Count; i++) {
            TextCell element = (TextCell)aryRt[i];
            if (element.kff != CellKind.ᜂ) continue;

            if (element.kfe.Y > tempRowTop) {
                // When every text cell in the row has the same height, the row is left as it is.
                if (tempMinHeight != tempMaxHeight) {
                    Font tempMaxHeightFont = tempMaxHeightElement.ᜁ();
                    float tempMaxHeightFontHeight = GetFontHeight(tempMaxHeightFont);
                    float tempMaxHeightFontAscent = tempMaxHeightFontHeight * tempMaxHeightFont.FontFamily.GetCellAscent(tempMaxHeightFont.Style)
                        / tempMaxHeightFont.FontFamily.GetEmHeight(tempMaxHeightFont.Style);
                    float tempMaxHeightFontDescent = tempMaxHeightFontHeight * tempMaxHeightFont.FontFamily.GetCellDescent(tempMaxHeightFont.Style)
                        / tempMaxHeightFont.FontFamily.GetEmHeight(tempMaxHeightFont.Style);
                    float tempMaxHeightFontLineSpace = tempMaxHeightFontHeight * tempMaxHeightFont.FontFamily.GetLineSpacing(tempMaxHeightFont.Style)
                        / tempMaxHeightFont.FontFamily.GetEmHeight(tempMaxHeightFont.Style);
                    // Gap is the tallest cell's font line spacing minus its ascent and descent,
                    // the same gap Render takes off X.
                    float tempMaxHeightGap = tempMaxHeightFontLineSpace - tempMaxHeightFontAscent - tempMaxHeightFontDescent;

                    for (int j = beginIndexofOnePorRow; j < i; j++) {
                        TextCell temp = (TextCell)aryRt[j];
                        if (temp.kff != CellKind.ᜂ || temp == tempMaxHeightElement) continue;

                        Font cellFont = temp.ᜁ();
                        float fontHeight = GetFontHeight(cellFont);
                        float fontAscent = fontHeight * cellFont.FontFamily.GetCellAscent(cellFont.Style)
                            / cellFont.FontFamily.GetEmHeight(cellFont.Style);
                        // Each other text cell moves down by the tallest ascent minus its own
                        // ascent and the gap, times verticalScale: ascents 16 and 10 with gap 3
                        // drop the cell 3 units at scale 1.
                        temp.kfe.Y += (tempMaxHeightFontAscent - fontAscent - tempMaxHeightGap) * verticalScale;
                    }
                }

                beginIndexofOnePorRow = i;
                tempMinHeight = float.MaxValue;
                tempMaxHeight = float.MinValue;
            }

            tempRowTop = element.kfe.Y;

            // Rows are compared by the kfg sizes from layout, while the shift itself uses font
            // metrics.
            if (tempMinHeight > element.kfg.Height) {
                tempMinHeight = element.kfg.Height;
            }
            if (tempMaxHeight < element.kfg.Height) {
                tempMaxHeight = element.kfg.Height;
                tempMaxHeightElement = element;
            }
        }

        // No text cell at all, or a last row of equal heights, needs no change.
        if (tempMinHeight == tempMaxHeight) return;
        if (tempMinHeight == float.MaxValue) return;
        if (tempMaxHeight == float.MinValue) return;
        if (tempMaxHeightElement == null) return;

        // Format the last row of the big block.
        Font lastMaxHeightFont = tempMaxHeightElement.ᜁ();
        float lastMaxHeightFontHeight = GetFontHeight(lastMaxHeightFont);
        float lastMaxHeightFontAscent = lastMaxHeightFontHeight * lastMaxHeightFont.FontFamily.GetCellAscent(lastMaxHeightFont.Style)
            / lastMaxHeightFont.FontFamily.GetEmHeight(lastMaxHeightFont.Style);
        float lastMaxHeightFontDescent = lastMaxHeightFontHeight * lastMaxHeightFont.FontFamily.GetCellDescent(lastMaxHeightFont.Style)
            / lastMaxHeightFont.FontFamily.GetEmHeight(lastMaxHeightFont.Style);
        float lastMaxHeightFontLineSpace = lastMaxHeightFontHeight * lastMaxHeightFont.FontFamily.GetLineSpacing(lastMaxHeightFont.Style)
            / lastMaxHeightFont.FontFamily.GetEmHeight(lastMaxHeightFont.Style);
        float lastMaxHeightGap = lastMaxHeightFontLineSpace - lastMaxHeightFontAscent - lastMaxHeightFontDescent;

        // The last row gets the same shift here, since no later row change triggers it.
        for (int i = beginIndexofOnePorRow; i < aryRt.Count; i++) {
            TextCell temp = (TextCell)aryRt[i];
            if (temp.kff != CellKind.ᜂ || temp == tempMaxHeightElement) continue;

            Font cellFont = temp.ᜁ();
            float fontHeight = GetFontHeight(cellFont);
            float fontAscent = fontHeight * cellFont.FontFamily.GetCellAscent(cellFont.Style)
                / cellFont.FontFamily.GetEmHeight(cellFont.Style);
            temp.kfe.Y += (lastMaxHeightFontAscent - fontAscent - lastMaxHeightGap) * verticalScale;
        }
    }

    /// <summary>
    /// Moves all text cells down so that the block is aligned to the bottom or the middle.
    /// </summary>
    /// <param name="aryRt">The cell array.</param>
    /// <param name="isAlignCenter">if set to <c>true</c> the block is centered; otherwise it is aligned to the bottom.</param>
    private void AlignVertically(System.Collections.ArrayList aryRt, bool isAlignCenter) {
        float tempMaxHeight = float.MinValue;
        float tempRowTop = float.MinValue;
        // Total height of the rows, summed from the last cell back to the first.
        float tempAddHeight = 0f;

        // Walking backwards, a kind ᜂ cell with smaller Y than the one seen before it belongs to
        // an earlier row, and the row just finished adds its tallest height.
        for (int i = aryRt.Count - 1; i >= 0; i--) {
            TextCell element = (TextCell)aryRt[i];

            if (element.kff == CellKind.ᜀ) {
                // A kind ᜀ cell closes the row after it, adding lineHeight if the next cell is not
                // kind ᜂ and the tallest height gathered since the last reset otherwise; one in
                // last place adds nothing.
                if (i < aryRt.Count - 1) {
                    if (((TextCell)aryRt[i + 1]).kff != CellKind.ᜂ) {
                        tempAddHeight += lineHeight;
                    } else {
                        tempAddHeight += tempMaxHeight;
                    }
                }

                tempMaxHeight = float.MinValue;
                tempRowTop = float.MinValue;
                continue;
            }

            // Kind ᜁ cells add no height of their own.
            if (element.kff != CellKind.ᜂ) continue;

            if (element.kfe.Y < tempRowTop) {
                tempAddHeight += tempMaxHeight;
                tempMaxHeight = float.MinValue;
            }

            tempRowTop = element.kfe.Y;

            if (element.kfg.Height > tempMaxHeight) {
                tempMaxHeight = element.kfg.Height;
            }
        }

        // Adds the first row, which no earlier cell closes.
        if (tempMaxHeight != float.MinValue) {
            tempAddHeight += tempMaxHeight;
        }

        float offset;
        if (isAlignCenter) {//Middle
            // offset is the free height, halved for middle: bounds height 100 and rows totalling
            // 60 give 20 for middle and 40 for bottom; rows taller than the block give a negative
            // offset that moves text up.
            offset = (bounds.Height - tempAddHeight) / 2f;
        } else {//Bottom
            offset = bounds.Height - tempAddHeight;
        }

        // Only kind ᜂ cells move, all by the same offset, so their order by Y stays as
        // AlignBaselines expects.
        for (int m = aryRt.Count - 1; m >= 0; m--) {
            TextCell norElement = (TextCell)aryRt[m];
            if (norElement.kff == CellKind.ᜂ) {
                norElement.kfe.Y += offset;
            }
        }
    }

    /// <summary>
    /// Gets the height of the font.
    /// </summary>
    /// <param name="font">The font.</param>
    /// <returns></returns>
    private int GetFontHeight(Font font) {
        // Reads the context set in Render, so it must not run before Render assigns it; Render and
        // AlignBaselines multiply font design units by this height.
        return BrushFactory2.ᜂ((double)context.ᜀ().ᜀ(font));
    }

    /// <summary>
    /// Determines whether the first character of the specified string is chinese.
    /// </summary>
    /// <param name="str">The target string</param>
    /// <returns>
    /// 	<c>true</c> if the first character is chinese; otherwise, <c>false</c>.
    /// </returns>
    private bool IsChinese(string str) {
        // Only the first character is tested, against 19968 and 40869, both excluded; an empty
        // string makes str[0] throw IndexOutOfRangeException.
        if (str[0] > 19968 && str[0] < 40869) {
            return true;
        }
        return false;
    }
}
