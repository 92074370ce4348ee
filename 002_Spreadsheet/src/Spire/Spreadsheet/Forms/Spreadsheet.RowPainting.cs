/*
 * Paints one spreadsheet row and works out the styles it is painted with. PaintCells fills each
 * visible cell's background and collects its border edges. It then collects text that spills in
 * from columns left of the visible range, hands the visible range to PaintCell with the same
 * layout list, and draws the collected text. Borders are drawn last, with interior vertical edges
 * removed wherever collected text runs across them. GetCellInfo supplies every cell's style by
 * merging the sheet's base style and format with any matching conditional formats. The methods
 * share the graphics and sheet fields and write clipTop and clipHeight.
 */
using Spire.Spreadsheet.Forms.Collections;
using Spire.Spreadsheet.Forms.Utility;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
		#region Methods
		/// <summary>
		/// paintedWidth ends as the summed width of the non-zero-width columns handled before the
		/// loop stops at VisualCellRight.
		/// </summary>
		private void PaintCells(int row, int firstColumn, int lastColumn, int columnLimit, int top, int height, int left, ref int paintedWidth)
		{
			if (height <= 0)
			{
				return;
			}
			// The row's vertical extent goes into clipTop and clipHeight only when this row is the
			// header row of an enabled row filter; for other rows those fields keep their previous
			// values.
			if (sheet.GetRowFilter() != null && sheet.GetRowFilter().IsEnabled() && sheet.GetRowFilter().GetHeaderRow() == row)
			{
				clipTop = top;
				clipHeight = height;
			}
			Rectangle cellRect;
			cellRect = new Rectangle();
			cellRect.Y = top;
			cellRect.Height = height;
			cellRect.X = left;
			ArrayList borderedCells = new ArrayList();
			paintedWidth = 0;
			Color gridColor;
			gridColor = sheet.GetGridColor();
			int column;
			for (column = firstColumn; column <= lastColumn; column++)
			{
				cellRect.Width = sheet.GetColumnWidth(column);
				// Zero-width columns are skipped without moving X or adding to paintedWidth.
				if (cellRect.Width <= 0)
				{
					continue;
				}
				paintedWidth = paintedWidth + cellRect.Width;
				Rectangle bounds;
				Rectangle fillRect;
				bounds = cellRect;
				fillRect = cellRect;
				// The fill rectangle is moved down one pixel but keeps the full row height.
				fillRect.Y += 1;
				Utility.CellStyle style;
				style = GetCellInfo(row, column).cellStyle;
				CellPainter.FillCellBackground(graphics, fillRect, Rectangle.Empty, style.ForegroundColor);
				BorderedCell borderedCell;
				borderedCell = new BorderedCell();
				// Level holds the column index, which the border pass compares with firstColumn
				// and lastColumn.
				borderedCell.Level = column;
				borderedCell.Bounds = bounds;
				borderedCell.Shapes = CellPainter.GetBorderEdges(style, gridColor, sheet.ShowGridlines());
				Utility.CellStyle styleLeft;
				BorderStyleInfo[] leftEdges;
				styleLeft = GetCellInfo(row, column - 1).cellStyle;
				leftEdges = CellPainter.GetBorderEdges(styleLeft, gridColor, sheet.ShowGridlines());
				// The left neighbour's edge 1 is the edge it shares with this cell. This cell
				// keeps its edge 0 only when that shared edge is a thin line in the grid colour.
				if (leftEdges[1].Style != BorderLineType.Thin || leftEdges[1].Color != gridColor)
				{
					borderedCell.Shapes[0].Style = BorderLineType.None;
				}
				Utility.CellStyle styleTop;
				BorderStyleInfo[] topEdges;
				styleTop = GetCellInfo(row - 1, column).cellStyle;
				topEdges = CellPainter.GetBorderEdges(styleTop, gridColor, sheet.ShowGridlines());
				// In the same way, edge 2 is kept only when the upper neighbour's edge 3 is a thin
				// line in the grid colour.
				if (topEdges[3].Style != BorderLineType.Thin || topEdges[3].Color != gridColor)
				{
					borderedCell.Shapes[2].Style = BorderLineType.None;
				}
				borderedCells.Add(borderedCell);
				cellRect.X = cellRect.X + cellRect.Width;
				// The cell that crosses VisualCellRight has already been added, so it is still
				// drawn.
				if (cellRect.X > VisualCellRight)
				{
					break;
				}
			}
			ArrayList textLayouts;
			textLayouts = new ArrayList();
			// Searches the columns left of the visible range, from firstColumn - 1 down to 0, for
			// one cell whose text overflows into view.
			CollectCellText(row, 0, firstColumn - 1, columnLimit, top, height, left, textLayouts);
			PaintCell(row, firstColumn, lastColumn, columnLimit, top, height, left, textLayouts);
			int i;
			// Each StringFormat is disposed right after its text is drawn, so these layouts can't
			// be drawn again.
			for (i = 0; i < textLayouts.Count; i++)
			{
				CellTextLayout layout;
				layout = (CellTextLayout)textLayouts[i];
				CellPainter.DrawRotatedText(graphics, layout.Bounds, layout.ClipArea, layout.Text, layout.Format, layout.Font, layout.TextColor, layout.Rotation);
				layout.Format.Dispose();
			}
			// Borders are drawn after the text. Suppose a clip area spans x=100 to 250 and a cell
			// spans 150 to 200: the clip area passes both of the cell's sides, so both vertical
			// edges are dropped and the text runs through the cell. Edges at firstColumn and
			// lastColumn are kept.
			for (i = 0; i < borderedCells.Count; i++)
			{
				BorderedCell borderedCell;
				borderedCell = (BorderedCell)borderedCells[i];
				int j;
				for (j = 0; j < textLayouts.Count; j++)
				{
					CellTextLayout layout;
					RectangleF clipArea;
					Rectangle cellBounds;
					layout = (CellTextLayout)textLayouts[j];
					clipArea = layout.ClipArea;
					cellBounds = borderedCell.Bounds;
					if (!clipArea.IntersectsWith(cellBounds))
					{
						continue;
					}
					if (clipArea.Left < cellBounds.Left && borderedCell.Level != firstColumn)
					{
						borderedCell.Shapes[0].Style = BorderLineType.None;
					}
					if (clipArea.Right > cellBounds.Right && borderedCell.Level != lastColumn)
					{
						borderedCell.Shapes[1].Style = BorderLineType.None;
					}
				}
				CellPainter.DrawBorders(graphics, borderedCell.Bounds, Rectangle.Empty, borderedCell.Shapes);
			}
		}

		/// <summary>
		/// Walks leftward from startColumn to firstColumn, moving the rectangle's X left by each
		/// column width, so cellRect ends up at the scanned column's real position relative to
		/// left. At most one layout is added, for the first cell that holds text.
		/// </summary>
		private void CollectCellText(int row, int firstColumn, int startColumn, int columnLimit, int top, int height, int left, ArrayList layouts)
		{
			const int stringKey = 13;
			Rectangle cellRect;
			cellRect = new Rectangle();
			cellRect.Y = top;
			cellRect.Height = height;
			cellRect.X = left;
			if (sheet.GetRows()[row].IsHidden)
			{
				return;
			}
			int column;
			for (column = startColumn; column >= firstColumn; column--)
			{
				if (sheet.GetColumns()[column].IsHidden)
				{
					continue;
				}
				// A merged cell, a picture or an embedded control in the path ends the search.
				if (sheet.IsCellMerged(new CellAdressInfo(row, column)))
				{
					return;
				}
				HyperlinkCellObject hyperlink;
				CellPictureObject picture;
				EmbeddedControlBase control;
				hyperlink = sheet.GetHyperlinks()[row, column] as HyperlinkCellObject;
				picture = sheet.GetPictures()[row, column] as CellPictureObject;
				control = sheet.GetEmbeddedControls()[row, column] as EmbeddedControlBase;
				if (picture != null || control != null)
				{
					return;
				}
				SheetCell cell;
				cell = sheet.CellAt(row, column);
				cellRect.Width = sheet.GetColumnWidth(column);
				// An empty cell only moves X left and lets the search go on.
				if (cell == null || cell.GetValue() == null)
				{
					if (cellRect.Width > 0)
					{
						cellRect.X -= cellRect.Width;
					}
					continue;
				}
				if (cellRect.Width <= 0)
				{
					continue;
				}
				cellRect.X -= cellRect.Width;
				Rectangle textRect;
				textRect = cellRect;
				// The text area is inset by one pixel on each side.
				textRect.X += 1;
				textRect.Y += 1;
				textRect.Width -= 2;
				textRect.Height -= 2;
				CellDisplayInfo info;
				Utility.CellStyle style;
				info = GetCellInfo(row, column);
				style = info.cellStyle;
				// Wrapped or rotated text is not taken as overflow, and the search moves on to the
				// next column left.
				if (style.WrapText || style.Rotation != 0)
				{
					continue;
				}
				TextStyle textStyle;
				string numberFormat;
				Color textColor;
				string text;
				textStyle = info.styleRecord;
				numberFormat = style.ResolveNumberFormat();
				textColor = textStyle.GetColor();
				text = CellValueFormatter.FormatValue(cell.GetValue(), numberFormat, ref textColor);
				if (text.Length == 0)
				{
					continue;
				}
				int alignment;
				alignment = style.HAlignInt;
				// General alignment is chosen by the value's type. Strings, chars,
				// FormulaException values and a number format equal to the decoded string get 1,
				// bools get 2, and all other values get 3.
				if (style.HorizontalAlignment == HorizontalAlignmentType.General)
				{
					object value;
					value = cell.GetValue();
					if (value is string || value is char || value is FormulaException || numberFormat == HeaderClickEventHandler.Decode("", stringKey))
					{
						alignment = 1;
					}
					else if (value is bool)
					{
						alignment = 2;
					}
					else
					{
						alignment = 3;
					}
				}
				if (style.TextDirection == TextDirectionType.RightToLeft)
				{
					alignment = 3;
				}
				// An alignment of 3, whether chosen above or forced by right-to-left text, ends
				// the search with no layout.
				if (alignment == 3)
				{
					return;
				}
				float textWidth;
				RectangleF textBounds;
				System.Drawing.StringFormat format;
				textWidth = 0f;
				textBounds = RectangleF.Empty;
				format = new System.Drawing.StringFormat();
				// SetTextLayout fills in textWidth, textBounds and format by reference.
				CellPainter.SetTextLayout(graphics, textRect, text, style.VAlignInt, alignment, style.WrapText, style.Rotation, style.TextDirection, textStyle.GetFont(), ref textWidth, ref textBounds, ref format);
				System.Drawing.Font font;
				font = textStyle.GetFont();
				// Hyperlinks are drawn in blue with a new underlined copy of the font.
				if (hyperlink != null)
				{
					textColor = Color.Blue;
					System.Drawing.FontStyle fontStyle;
					fontStyle = font.Style;
					fontStyle |= System.Drawing.FontStyle.Underline;
					font = new System.Drawing.Font(font.FontFamily.Name, font.Size, fontStyle);
				}
				float textRight;
				// For alignment 0 or 1 the text starts at textRect.Left. With Left=-80 and
				// textWidth=120, textRight is 40, plus the measured width of the indent string
				// when Indent is above zero.
				if (alignment == 0 || alignment == 1)
				{
					textRight = textRect.Left + textWidth;
					if (!style.WrapText && style.Indent > 0 && style.Rotation == 0)
					{
						string indent;
						indent = "";
						int count;
						for (count = style.Indent; count > 0; count--)
						{
							indent += HeaderClickEventHandler.Decode("", stringKey);
						}
						System.Drawing.StringFormat measureFormat;
						Rectangle measureRect;
						CharacterRange[] ranges;
						Region[] regions;
						RectangleF indentBounds;
						measureFormat = new System.Drawing.StringFormat();
						measureRect = textRect;
						// The measuring rectangle is widened to 1024 so the indent string is
						// measured on one line.
						measureRect.Width = 1024;
						ranges = new CharacterRange[1];
						ranges[0] = new CharacterRange(0, indent.Length);
						measureFormat.SetMeasurableCharacterRanges(ranges);
						regions = graphics.MeasureCharacterRanges(indent, textStyle.GetFont(), measureRect, measureFormat);
						indentBounds = regions[0].GetBounds(graphics);
						textRight += indentBounds.Width;
					}
				}
				else
				{
					// Otherwise the text is centred on the cell. With Left=-80, Width=60 and
					// textWidth=120, textRight is -80 - 30 + 120 = 10.
					textRight = textRect.Left - (textWidth - textRect.Width) / 2f + textWidth;
				}
				// Text whose right end does not pass left never reaches the visible area.
				if (!(textRight > left))
				{
					return;
				}
				float textLeft;
				textLeft = textRight - textWidth;
				if (style.WrapText)
				{
					return;
				}
				// Is given the next column to the right, columnLimit and left, and may change
				// textRight by reference. A false result drops the text.
				if (!TryFindOverflowRight(row, startColumn + 1, columnLimit, left, ref textRight))
				{
					return;
				}
				CellTextLayout layout;
				layout = new CellTextLayout();
				layout.Bounds = new RectangleF(textLeft, textRect.Top, textWidth, textRect.Height);
				// Bounds covers the whole text, while ClipArea starts at left, so only the part
				// inside the visible range is drawn.
				layout.ClipArea = new RectangleF(left, textRect.Top, textRight - left, textRect.Height);
				layout.Text = text;
				layout.Rotation = style.Rotation;
				layout.Font = font;
				layout.TextColor = textColor;
				layout.Format = format;
				layouts.Add(layout);
				return;
			}
		}

		/// <summary>
		/// Without matching conditions the sheet's style and format are returned as they are.
		/// Otherwise every condition that evaluates true is copied onto one accumulator style and
		/// font in ModifiedStateComparer order. Copying stops after the first true condition whose
		/// isEnabled is set. The accumulated result is then merged over the base style and format.
		/// </summary>
		private CellDisplayInfo GetCellInfo(int row, int column)
		{
			CellDisplayInfo info;
			Utility.CellStyle baseStyle;
			TextStyle baseFormat;
			SheetCell cell;
			info = new CellDisplayInfo();
			baseStyle = sheet.GetCellStyle(row, column);
			baseFormat = sheet.GetCellFormat(row, column);
			cell = sheet.CellAt(row, column);
			Utility.CellStyle conditionStyle;
			Utility.Font conditionFont;
			ArrayList conditions;
			conditionStyle = new Utility.CellStyle(this);
			conditionFont = new Utility.Font();
			conditions = new ArrayList();
			int i;
			for (i = 0; i < sheet.GetConditionalFormats().ConditionalFormattings.Count; i++)
			{
				IConditionalFormatting formatting;
				formatting = sheet.GetConditionalFormats()[i];
				foreach (QuadValues area in formatting.Areas)
				{
					// The first and second values bound the rows and the third and fourth bound
					// the columns, all inclusive. Each formatting adds its conditions once, even
					// when several of its areas contain the cell.
					if (row < area.GetFirstValue() || row > area.GetSecondValue() || column < area.GetThirdValue() || column > area.GetFourthValue())
					{
						continue;
					}
					conditions.AddRange(formatting.FormatConditions);
					break;
				}
			}
			if (conditions.Count <= 0)
			{
				info.styleRecord = baseFormat;
				info.cellStyle = baseStyle;
				return info;
			}
			conditions.Sort(new ModifiedStateComparer());
			foreach (DataFormatCondition condition in conditions)
			{
				// A missing cell matches no condition, so the merge runs with an untouched
				// accumulator.
				if (cell == null || !EvaluateCondition(condition, cell.GetValue()))
				{
					continue;
				}
				StyleCopier.CopyStyleProperties(conditionStyle, condition.GetStyle());
				FontConverter.CopyProperties(conditionFont, condition.GetFont());
				if (condition.isEnabled)
				{
					break;
				}
			}
			Utility.CellStyle mergedStyle;
			TextStyle mergedFormat;
			mergedStyle = StyleCopier.MergeCellStyle(baseStyle, conditionStyle);
			mergedFormat = FontConverter.ApplyFont(baseFormat, conditionFont);
			info.styleRecord = mergedFormat;
			info.cellStyle = mergedStyle;
			return info;
		}
		#endregion
    }
}
