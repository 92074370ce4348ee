/*
 * Lays out and paints one spreadsheet row, column by column, for cells inside the visible area,
 * and measures how far cell text may spill into neighbouring empty cells. PaintCell draws
 * pictures, comment markers, the active-cell frame and the selection fill directly, but it does
 * not draw text. Instead it appends a CellTextLayout for each cell with text to the caller's list.
 * The layout holds the text bounds and a clip rectangle. The clip is widened to the left through
 * ComputeOverflow, to the right through TryFindOverflowRight, and narrowed where a cell button
 * takes space. DrawCommentMarker adds the small triangle shown on commented cells.
 */
using System.Collections;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
    /// <summary>
    /// Provides the main efficient spreadsheet control
    /// </summary>
    public partial class Spreadsheet : UserControl
    {
        /// <summary>
        /// Walks the columns startColumn..lastColumn of one row, keeping NowCol as the current cell
        /// rectangle whose X is advanced by each column width. maxColumn only bounds the rightward
        /// overflow search, while the leftward search scans back toward column 0. Text is not drawn
        /// here: every non-empty visible cell adds one CellTextLayout to graphicsObjects.
        /// </summary>
        private void PaintCell(int row, int startColumn, int lastColumn, int maxColumn, int topMostPixelDrawPoint, int heightToDraw, int leftMostPixelDrawPoint, ArrayList graphicsObjects)
        {
            // NowCol is used for clipping the drawing
            Rectangle NowCol = new Rectangle();

            NowCol.Y = topMostPixelDrawPoint;
            NowCol.Height = heightToDraw;
            NowCol.X = leftMostPixelDrawPoint;

            // A hidden row returns before anything is drawn or queued, so the list is left
            // unchanged.
            if (sheet.GetRows()[row].IsHidden)
                return;

            for (int paintColumn = startColumn; paintColumn <= lastColumn; paintColumn++)
            {
                //Exit when out of bounds
                if (NowCol.X > VisualCellRight)
                    return;

                // Hidden columns are skipped without advancing NowCol.X, so the next visible
                // column is drawn where the hidden one would have started.
                if (sheet.GetColumns()[paintColumn].IsHidden)
                    continue;

                NowCol.Width = sheet.GetColumnWidth(paintColumn);
                // A zero-width column would add nothing to X, so skipping it keeps the position
                // correct.
                if (NowCol.Width <= 0) continue;

                // Cells covered by a merge still take up their width, so X advances before
                // skipping; their content is not painted from this column.
                if (sheet.IsHiddenByMerge(new CellAdressInfo(row, paintColumn)))
                {
                    NowCol.X += NowCol.Width;
                    continue;
                }

                HyperlinkCellObject hyperlink = sheet.GetHyperlinks()[row, paintColumn] as HyperlinkCellObject;
                CellPictureObject picture = sheet.GetPictures()[row, paintColumn] as CellPictureObject;
                EmbeddedControlBase control = sheet.GetEmbeddedControls()[row, paintColumn] as EmbeddedControlBase;

                // An original-size picture is drawn before the frame, selection fill and text, so
                // those are painted over it.
                if (picture != null && picture.isOriginalSize)
                {
                    CellPainter.DrawCellImage(graphics, NowCol, Rectangle.Empty, picture.GetImage());
                }

                DrawCommentMarker(NowCol, row, paintColumn);

                // These flags are read further down. isCheckBox suppresses text output, and
                // hasButton with buttonWidth shrinks the text clip so text stops short of the
                // button.
                bool isCheckBox = false;
                bool hasButton = false;
                int buttonWidth = 0;

                if (control != null)
                {
                    if (control is CheckBoxObject)
                    {
                        isCheckBox = true;
                        PaintCellOverlay(NowCol, row, paintColumn);
                    }
                    else if (control is ButtonCell)
                    {
                        ButtonCell button = (ButtonCell)control;
                        // A button that is always shown is drawn in every cell that has one.
                        // Otherwise room is only kept free while the cell is the active cell.
                        if (button.IsAlwaysShown())
                        {
                            button.Draw(graphics, NowCol);
                            hasButton = true;
                            buttonWidth = button.GetButtonWidth();
                        }
                        else
                        {
                            CellAdressInfo buttonCell = sheet.GetActiveCellAddress();
                            if (buttonCell.Row == row && buttonCell.Column == paintColumn)
                            {
                                hasButton = true;
                                buttonWidth = button.GetButtonWidth();
                            }
                        }
                    }
                    else if (control is ComboBoxCell)
                    {
                        // A combo box reserves its default button width only on the active cell.
                        CellAdressInfo comboCell = sheet.GetActiveCellAddress();
                        if (comboCell.Row == row && comboCell.Column == paintColumn)
                        {
                            hasButton = true;
                            buttonWidth = ComboBoxCell.DefaultButtonWidth;
                        }
                    }
                }

                // Get the actual cell we want to draw
                CellAdressInfo cellAdress = sheet.GetActiveCellAddress();
                // The active cell gets a 3-pixel frame inset by one pixel on each side. Its
                // content is drawn by the three-argument PaintCell overload only while the editor
                // is absent or hidden.
                if (row == cellAdress.Row && paintColumn == cellAdress.Column)
                {
                    Pen pen = new Pen(SystemColors.ControlText, 3f);
                    Rectangle frame = NowCol;
                    frame.X += 1;
                    frame.Y += 1;
                    frame.Width -= 2;
                    frame.Height -= 2;
                    graphics.DrawRectangle(pen, frame);
                    if (cellEditor2 == null || !cellEditor2.Visible)
                    {
                        PaintCell(NowCol, row, paintColumn);
                    }
                    pen.Dispose();
                }
                else
                {
                    // Non-active cells are filled with fillColor when they are in the sheet's
                    // selection or in selectionRange.
                    cellAdress = new CellAdressInfo(row, paintColumn);
                    if (sheet.CheckInSelection(cellAdress) || (selectionRange != null && selectionRange.ContainsCell(cellAdress)))
                    {
                        Brush brush = new SolidBrush(fillColor);
                        graphics.FillRectangle(brush, NowCol);
                        brush.Dispose();
                    }
                }

                // Cells with no value, and check box cells, only advance X, so no text layout is
                // queued for them.
                SheetCell forValueToDraw = sheet.CellAt(row, paintColumn);

                // ignore empty cells
                if (forValueToDraw == null || forValueToDraw.GetValue() == null || isCheckBox)
                {
                    NowCol.X += NowCol.Width;
                    continue;
                }

                object value = forValueToDraw.GetValue();

                Rectangle paramCellRect = NowCol;
                CellDisplayInfo displayInfo = GetCellInfo(row, paintColumn);
                CellStyle styleForValueToDraw = displayInfo.cellStyle;
                TextStyle styleEngineForValueToDraw = displayInfo.styleRecord;
                string numberFormat = styleForValueToDraw.ResolveNumberFormat();
                Color textColorToDraw = styleEngineForValueToDraw.GetColor();
                // The number format can change the text colour through the ref argument as well as
                // produce the display string.
                string displayValueToDraw = CellValueFormatter.FormatValue(value, numberFormat, ref textColorToDraw);

                if (control is ComboBoxCell)
                {
                    ComboBoxCell comboBox = (ComboBoxCell)control;
                    // For combo box cells, the text shown is the item matching the stored value
                    // rather than the formatted value.
                    displayValueToDraw = (string)comboBox.GetItemByValue(value);
                }

                // An empty display string queues nothing, so an empty layout never claims overflow
                // space.
                if (displayValueToDraw.Length == 0)
                {
                    NowCol.X += NowCol.Width;
                    continue;
                }

                // The alignment code picks one of three branches below. 0 or 1 anchor text at the
                // left and let it overflow right, 2 centres it, and any other value anchors it at
                // the right.
                int alignment = styleForValueToDraw.HAlignInt;
                if (styleForValueToDraw.HorizontalAlignment == HorizontalAlignmentType.General)
                {
                    // Under General alignment, text, chars, formula errors and cells with an empty
                    // number format go left, booleans are centred, and all other values go right.
                    if (value is string || value is char || value is FormulaException || numberFormat == "")
                        alignment = 1;
                    else if (value is bool)
                        alignment = 2;
                    else
                        alignment = 3;
                }
                // Right-to-left text is always right-anchored, whatever alignment was chosen
                // above.
                if (styleForValueToDraw.TextDirection == TextDirectionType.RightToLeft)
                    alignment = 3;

                float singleLineRealWidth = 0f;
                RectangleF singleLineBoundSize = RectangleF.Empty;
                StringFormat format = new StringFormat();
                // SetTextLayout fills singleLineRealWidth, singleLineBoundSize and format through
                // ref arguments, and the branches below use these measurements to place the text
                // and its clip.
                CellPainter.SetTextLayout(graphics, paramCellRect, displayValueToDraw, styleForValueToDraw.VAlignInt, alignment, styleForValueToDraw.WrapText, styleForValueToDraw.Rotation, styleForValueToDraw.TextDirection, styleEngineForValueToDraw.GetFont(), ref singleLineRealWidth, ref singleLineBoundSize, ref format);
                Font font = styleEngineForValueToDraw.GetFont();

                // A hyperlink overrides both colour and font, adding underline to the cell font's
                // own style and size.
                if (hyperlink != null)
                {
                    textColorToDraw = Color.Blue;
                    FontStyle fontStyle = font.Style;
                    fontStyle |= FontStyle.Underline;
                    font = new Font(font.FontFamily.Name, font.Size, fontStyle);
                }

                if (alignment == 0 || alignment == 1)
                {
                    // clipRight starts at the measured text's right edge and is the value the
                    // rightward overflow search may adjust.
                    float clipRight = singleLineBoundSize.Right;
                    CellTextLayout layout = new CellTextLayout();
                    layout.Bounds = new RectangleF(paramCellRect.Left, paramCellRect.Top, singleLineRealWidth, paramCellRect.Height);
                    RectangleF indentSize = RectangleF.Empty;

                    if (styleForValueToDraw.Indent > 0 && styleForValueToDraw.Rotation == 0)
                    {
                        string pufferIndent = "";
                        for (int indent = styleForValueToDraw.Indent; indent > 0; indent--)
                        {
                            pufferIndent += "";
                        }

                        StringFormat indentFormat = new StringFormat();
                        Rectangle indentRect = paramCellRect;
                        indentRect.Width = 1024;
                        CharacterRange[] ranges = { new CharacterRange(0, pufferIndent.Length) };
                        indentFormat.SetMeasurableCharacterRanges(ranges);
                        Region[] regions = graphics.MeasureCharacterRanges(pufferIndent, styleEngineForValueToDraw.GetFont(), indentRect, indentFormat);
                        indentSize = regions[0].GetBounds(graphics);

                        // The indent shifts the text start to the right and moves the needed clip
                        // edge by the same amount. With wrapping, the width also shrinks so
                        // wrapped lines stay inside the cell.
                        layout.Bounds.X += indentSize.Width;
                        if (styleForValueToDraw.WrapText)
                        {
                            layout.Bounds.Width -= indentSize.Width;
                        }
                        clipRight += indentSize.Width;
                    }

                    layout.Text = displayValueToDraw;
                    layout.Rotation = styleForValueToDraw.Rotation;
                    layout.Font = font;
                    layout.TextColor = textColorToDraw;
                    layout.Format = format;

                    // let the text run into empty cells on the right
                    if (!styleForValueToDraw.WrapText && TryFindOverflowRight(row, paintColumn + 1, maxColumn, paramCellRect.Left + paramCellRect.Width, ref clipRight))
                    {
                        // When overflow is allowed, the clip runs from the cell's left edge to the
                        // adjusted clipRight, so text can run across the empty cells to the right.
                        // Wrapped text always stays within its own cell.
                        layout.ClipArea = new RectangleF(paramCellRect.Left, paramCellRect.Top, clipRight - paramCellRect.Left, paramCellRect.Height);
                    }
                    else
                    {
                        layout.ClipArea = paramCellRect;
                    }

                    // The clip's right edge is cut back to the button's left edge. Example: a cell
                    // spanning 100..180 with a 16-pixel button caps the clip at 164.
                    if (hasButton && layout.ClipArea.Right > paramCellRect.Right - buttonWidth)
                    {
                        layout.ClipArea.Width -= layout.ClipArea.Right - (paramCellRect.Right - buttonWidth);
                    }

                    // The layout is queued here, with the clip already final.
                    graphicsObjects.Add(layout);
                }
                else if (alignment == 2)
                {
                    // The text is centred on the cell. Example: Left 100, width 50 and text width
                    // 80 give leftOffset 85, so the text spans 85..165, overhanging 15 pixels on
                    // each side.
                    float leftOffset = paramCellRect.Left - (singleLineRealWidth - paramCellRect.Width) / 2f;
                    CellTextLayout layout = new CellTextLayout();
                    layout.Bounds = new RectangleF(leftOffset, paramCellRect.Top, singleLineRealWidth, paramCellRect.Height);
                    layout.ClipArea = paramCellRect;
                    // overflowLeft and overflowRight are the edges the centred measured bounds
                    // would need on each side of the cell.
                    float overflowLeft = paramCellRect.Left - (singleLineBoundSize.Width - paramCellRect.Width) / 2f;
                    float overflowRight = paramCellRect.Right + (singleLineBoundSize.Width - paramCellRect.Width) / 2f;

                    // Leftward overflow is only tried when columns left of this one belong to the
                    // same pass. On success the clip starts at the text's own left offset.
                    if (paintColumn > startColumn && ComputeOverflow(row, 0, paintColumn - 1, paramCellRect.Left, ref overflowLeft))
                    {
                        layout.ClipArea.X = leftOffset;
                    }

                    // On the right, the clip extends to the edge found by the search, or else ends
                    // at the cell's right edge.
                    if (TryFindOverflowRight(row, paintColumn + 1, maxColumn, paramCellRect.Right, ref overflowRight))
                    {
                        layout.ClipArea.Width = overflowRight - layout.ClipArea.X;
                    }
                    else
                    {
                        layout.ClipArea.Width = paramCellRect.Right - layout.ClipArea.Left;
                    }

                    // This is the same cut-back as the left-aligned branch, so centred text also
                    // stops before an active button.
                    if (hasButton && layout.ClipArea.Right > paramCellRect.Right - buttonWidth)
                    {
                        layout.ClipArea.Width -= layout.ClipArea.Right - (paramCellRect.Right - buttonWidth);
                    }

                    layout.Text = displayValueToDraw;
                    layout.Rotation = styleForValueToDraw.Rotation;
                    layout.Font = font;
                    layout.TextColor = textColorToDraw;
                    layout.Format = format;
                    graphicsObjects.Add(layout);
                }
                else
                {
                    // The text is right-anchored: its bounds end at the cell's right edge, and
                    // leftOffset is where it starts.
                    float leftOffset = paramCellRect.Right - singleLineRealWidth;
                    CellTextLayout layout = new CellTextLayout();
                    layout.Bounds = new RectangleF(paramCellRect.Right - singleLineRealWidth, paramCellRect.Top, singleLineRealWidth, paramCellRect.Height);
                    RectangleF indentSize = RectangleF.Empty;

                    if (styleForValueToDraw.Indent > 0 && styleForValueToDraw.Rotation == 0)
                    {
                        string pufferIndent = "";
                        for (int indent = styleForValueToDraw.Indent; indent > 0; indent--)
                        {
                            pufferIndent += "";
                        }

                        StringFormat indentFormat = new StringFormat();
                        Rectangle indentRect = paramCellRect;
                        indentRect.Width = 1024;
                        CharacterRange[] ranges = { new CharacterRange(0, pufferIndent.Length) };
                        indentFormat.SetMeasurableCharacterRanges(ranges);
                        Region[] regions = graphics.MeasureCharacterRanges(pufferIndent, styleEngineForValueToDraw.GetFont(), indentRect, indentFormat);
                        indentSize = regions[0].GetBounds(graphics);

                        // The indent pushes unwrapped text further left. Wrapped text instead
                        // loses width, so it stays inside the cell.
                        if (styleForValueToDraw.WrapText)
                        {
                            layout.Bounds.Width -= indentSize.Width;
                        }
                        else
                        {
                            layout.Bounds.X -= indentSize.Width;
                        }
                        // leftOffset follows the indented start so the leftward overflow search
                        // aims for the real text edge.
                        leftOffset = layout.Bounds.X;
                    }

                    // let the text run into empty cells on the left
                    if (paintColumn > startColumn && !styleForValueToDraw.WrapText && ComputeOverflow(row, 0, paintColumn - 1, paramCellRect.Left, ref leftOffset))
                    {
                        // When cells to the left are free, the clip starts at the edge
                        // ComputeOverflow returned and ends at the cell's right edge.
                        layout.ClipArea = new RectangleF(leftOffset, paramCellRect.Top, paramCellRect.Right - leftOffset, paramCellRect.Height);
                    }
                    else
                    {
                        layout.ClipArea = paramCellRect;
                    }

                    // With a button, right-aligned text is confined to the cell minus the button
                    // width and slid left by the same amount, so it ends where the button begins.
                    if (hasButton && layout.ClipArea.Right > paramCellRect.Right - buttonWidth)
                    {
                        layout.ClipArea = paramCellRect;
                        layout.ClipArea.Width -= buttonWidth;
                        layout.Bounds.X -= buttonWidth;
                    }

                    layout.Text = displayValueToDraw;
                    layout.Rotation = styleForValueToDraw.Rotation;
                    layout.Font = font;
                    layout.TextColor = textColorToDraw;
                    layout.Format = format;
                    graphicsObjects.Add(layout);
                }

                //go to next column
                NowCol.X += NowCol.Width;
            }
        }

        /// <summary>
        /// Scans from lastColumn leftward toward firstColumn, subtracting each free column's width
        /// from x, which starts as the current cell's left edge. draw enters as the needed left
        /// edge and leaves as the edge the text may be clipped to. The method returns true once at
        /// least one free column was passed.
        /// </summary>
        private bool ComputeOverflow(int row, int firstColumn, int lastColumn, int x, ref float draw)
        {
            bool found = false;
            bool blocked = false;

            // Example: x 100, draw 60 and free 30-pixel columns give x 70, then 40. Since 40 is
            // below 60 the scan stops and draw stays 60.
            for (int column = lastColumn; column >= firstColumn; column--)
            {
                // A merge-covered cell ends the scan as a blocker, just like an occupied cell.
                if (sheet.IsHiddenByMerge(new CellAdressInfo(row, column)))
                {
                    blocked = true;
                    break;
                }

                SheetCell cell = sheet.CellAt(row, column);
                CellPictureObject picture = sheet.GetPictures()[row, column] as CellPictureObject;
                EmbeddedControlBase control = sheet.GetEmbeddedControls()[row, column] as EmbeddedControlBase;

                // A cell with a value, picture or embedded control stops the overflow. In the
                // example above, an occupied second column leaves draw at 70.
                if ((cell != null && cell.GetValue() != null) || picture != null || control != null)
                {
                    blocked = true;
                    break;
                }

                found = true;
                x -= sheet.GetColumnWidth(column);
                // Once x passes the needed edge there is enough room, and draw is kept as given.
                if (x < draw)
                    break;

                // On reaching firstColumn with room still short, draw is clamped to that column's
                // left edge, so text never extends past it.
                if (column == firstColumn && draw < x)
                {
                    draw = x;
                }
            }

            // When blocked, the clip edge becomes the left edge of the last free column. If the
            // first column scanned is blocked, that is the original x and the method returns
            // false.
            if (blocked)
            {
                draw = x;
            }

            return found;
        }

        /// <summary>
        /// Draws nothing for cells without a CellComment. Otherwise it fills a red right-angled
        /// triangle with 5-pixel legs in the cell's top-right corner.
        /// </summary>
        private void DrawCommentMarker(Rectangle cellRect, int row, int column)
        {
            CellComment comment = sheet.GetComments()[row, column] as CellComment;
            if (comment == null)
                return;

            Point[] points = new Point[3];
            points[0].X = cellRect.Right - 5;
            points[0].Y = cellRect.Top;
            points[1].X = cellRect.Right;
            points[1].Y = cellRect.Top;
            points[2].X = cellRect.Right;
            points[2].Y = cellRect.Top + 5;

            Brush brush = new SolidBrush(Color.Red);
            graphics.FillPolygon(brush, points);
            brush.Dispose();
        }
    }
}
