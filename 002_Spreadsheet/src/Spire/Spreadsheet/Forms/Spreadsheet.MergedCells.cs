/*
 * Paints cell-level extras and multi-cell content for the spreadsheet control. PaintCell draws an
 * embedded button or combo box and positions the cell editor beside it, while PaintCellOverlay
 * draws check boxes. Three linear scans over the sheet's merge list find the merged range around a
 * cell. PaintRange and the two image painters turn cell indices into pixel rectangles relative to
 * an origin. They count from the index that ComputeColumnAtOffset or ComputeRowAtOffset returns,
 * adding sizes forward or subtracting them backward, so content that starts before that index gets
 * a negative offset.
 */
using System.Drawing;
using System.Windows.Forms;


namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : UserControl
	{
		#region 私有方法
		private void PaintCell(Rectangle bounds, int row, int column)
		{
			// When the cell has no embedded control, the editor gets the whole cell rectangle.
			// Control types other than the three handled here return without placing an editor.
			EmbeddedControlBase control = this.sheet.GetEmbeddedControls()[row, column] as EmbeddedControlBase;
			if (control == null)
			{
				this.PlaceCellEditor(bounds, row, column);
				return;
			}
			if (control is ButtonCell)
			{
				ButtonCell button = (ButtonCell)control;
				button.Draw(this.graphics, bounds);
				// The width shrinks by the button's width so the editor sits left of the drawn
				// button and does not cover it.
				bounds.Width -= button.GetButtonWidth();
				this.PlaceCellEditor(bounds, row, column);
				return;
			}
			if (control is ComboBoxCell)
			{
				ComboBoxCell comboBox = (ComboBoxCell)control;
				comboBox.Draw(this.graphics, bounds);
				// The editor is placed only when GetDropDown is true; otherwise the combo box is
				// drawn and no editor is placed.
				if (comboBox.GetDropDown())
				{
					bounds.Width -= ComboBoxCell.DefaultButtonWidth;
					this.PlaceCellEditor(bounds, row, column);
				}
			}
		}

		private void PaintCellOverlay(Rectangle bounds, int row, int column)
		{
			EmbeddedControlBase control = this.sheet.GetEmbeddedControls()[row, column] as EmbeddedControlBase;
			if (control != null)
			{
				if (control is CheckBoxObject)
				{
					// The one-pixel downward shift applies only to the check box drawing.
					bounds.Y += 1;
					CheckBoxObject checkBox = (CheckBoxObject)control;
					bool isChecked = checkBox.GetChecked();
					// While the check box is active, its state comes from the current cell value
					// through IsTrueValue rather than from the stored checked flag.
					if (checkBox.IsActive)
					{
						isChecked = checkBox.IsTrueValue(this.sheet.GetCellValue(row, column));
					}
					CheckBoxObject.DrawCheckBox(this.graphics, bounds, isChecked);
				}
			}
		}

		/// <summary>
		/// Scans merges in index order and returns the first range containing the cell, or null
		/// when none does or the list is empty.
		/// </summary>
		private CellRangeInfo GetMergedRange(CellAdressInfo cell)
		{
			int index = 0;
			while (index < this.sheet.GetMergeCount())
			{
				CellRangeInfo range = this.sheet.GetMerge(index);
				if (range.ContainsCell(cell))
				{
					return range;
				}
				index++;
			}
			return null;
		}

		private bool IsMergedCell(CellAdressInfo cell)
		{
			int index = 0;
			while (index < this.sheet.GetMergeCount())
			{
				CellRangeInfo range = this.sheet.GetMerge(index);
				if (range.ContainsCell(cell))
				{
					return true;
				}
				index++;
			}
			return false;
		}

		/// <summary>
		/// Uses the same scan as IsMergedCell and tests only whether some merge contains the given
		/// cell.
		/// </summary>
		private bool HasMergeAt(CellAdressInfo cell, int row, int column)
		{
			int index = 0;
			while (index < this.sheet.GetMergeCount())
			{
				CellRangeInfo range = this.sheet.GetMerge(index);
				if (range.ContainsCell(cell))
				{
					return true;
				}
				index++;
			}
			return false;
		}

		/// <summary>
		/// Paints the anchor (top-left) cell's content stretched over a merged range. bounds is the
		/// full range rectangle, and visible is the part from the origin onward. Returns early when
		/// the range ends before the index that ComputeColumnAtOffset or ComputeRowAtOffset
		/// returns.
		/// </summary>
		private void PaintRange(CellRangeInfo range, Rectangle origin)
		{
			int top = range.Top;
			int left = range.Left;
			int bottom = range.Bottom;
			int right = range.Right;
			int height = 0;
			int row = top;
			while (row <= bottom)
			{
				height += this.sheet.GetRowHeight(row);
				row++;
			}
			int width = 0;
			int column = left;
			while (column <= right)
			{
				width += this.sheet.GetColumnWidth(column);
				column++;
			}
			Rectangle bounds = new Rectangle
			{
				Width = width,
				Height = height
			};
			Rectangle visible = new Rectangle();
			if (right < this.sheet.ComputeColumnAtOffset())
			{
				return;
			}
			if (bottom < this.sheet.ComputeRowAtOffset())
			{
				return;
			}
			// The range starts at or after that column, so it is fully on the right side and
			// visible equals bounds horizontally.
			if (left >= this.sheet.ComputeColumnAtOffset())
			{
				bounds.X = origin.X;
				column = this.sheet.ComputeColumnAtOffset();
				while (column < left)
				{
					bounds.X += this.sheet.GetColumnWidth(column);
					column++;
				}
				visible.X = bounds.X;
				visible.Width = bounds.Width;
			}
			else
			{
				// Example: origin.X 0, that column 5, left 3, all widths 10, range 3..5. bounds.X
				// becomes -20 and bounds.Width is 30. visible.X is 0, and visible.Width is 30 - 20
				// = 10.
				bounds.X = origin.X;
				column = this.sheet.ComputeColumnAtOffset() - 1;
				while (column >= left)
				{
					bounds.X -= this.sheet.GetColumnWidth(column);
					column--;
				}
				visible.X = origin.X;
				visible.Width = bounds.Width - (visible.X - bounds.X);
			}
			// Rows follow the same rule as columns, using heights in place of widths.
			if (top >= this.sheet.ComputeRowAtOffset())
			{
				bounds.Y = origin.Y;
				row = this.sheet.ComputeRowAtOffset();
				while (row < top)
				{
					bounds.Y += this.sheet.GetRowHeight(row);
					row++;
				}
				visible.Y = bounds.Y;
				visible.Height = bounds.Height;
			}
			else
			{
				bounds.Y = origin.Y;
				row = this.sheet.ComputeRowAtOffset() - 1;
				while (row >= top)
				{
					bounds.Y -= this.sheet.GetRowHeight(row);
					row--;
				}
				visible.Y = origin.Y;
				visible.Height = bounds.Height - (visible.Y - bounds.Y);
			}
			this.PaintCellContent(bounds, visible, top, left);
		}

		/// <summary>
		/// Draws a picture anchored at its cell, offset by its X/Y offsets and sized to its scaled
		/// size. lastRow and lastColumn find the last cell that the picture reaches, so the picture
		/// is skipped only when it ends before that column or row.
		/// </summary>
		private void PaintRangeImage(CellPictureObject picture, Rectangle origin)
		{
			int firstRow = picture.Row;
			int firstColumn = picture.Column;
			int lastRow = picture.Row;
			int lastColumn = picture.Column;
			int height = 0;
			int bottomOffset = picture.ScaledHeight() + picture.GetOffsetY();
			int row = firstRow;
			// Adds row heights until the total passes the offset plus height. Example: heights 20,
			// offsetY 5, scaled height 30 give bottomOffset 35. The total 20 bumps lastRow once,
			// and 40 ends the loop, so lastRow is Row + 1.
			while (height <= bottomOffset)
			{
				height += this.sheet.GetRowHeight(row);
				if (height <= bottomOffset)
				{
					lastRow++;
				}
				row++;
			}
			int width = 0;
			int rightOffset = picture.ScaledWidth() + picture.GetOffsetX();
			int column = firstColumn;
			while (width <= rightOffset)
			{
				width += this.sheet.GetColumnWidth(column);
				if (width <= rightOffset)
				{
					lastColumn++;
				}
				column++;
			}
			Rectangle bounds = new Rectangle
			{
				Width = width,
				Height = height
			};
			// The width and height summed above only drive these checks, because the final size is
			// replaced by the scaled size below.
			if (lastColumn < this.sheet.ComputeColumnAtOffset())
			{
				return;
			}
			if (lastRow < this.sheet.ComputeRowAtOffset())
			{
				return;
			}
			if (firstColumn >= this.sheet.ComputeColumnAtOffset())
			{
				bounds.X = origin.X;
				column = this.sheet.ComputeColumnAtOffset();
				while (column < firstColumn)
				{
					bounds.X += this.sheet.GetColumnWidth(column);
					column++;
				}
			}
			else
			{
				bounds.X = origin.X;
				column = this.sheet.ComputeColumnAtOffset() - 1;
				while (column >= firstColumn)
				{
					bounds.X -= this.sheet.GetColumnWidth(column);
					column--;
				}
			}
			if (firstRow >= this.sheet.ComputeRowAtOffset())
			{
				bounds.Y = origin.Y;
				row = this.sheet.ComputeRowAtOffset();
				while (row < firstRow)
				{
					bounds.Y += this.sheet.GetRowHeight(row);
					row++;
				}
			}
			else
			{
				bounds.Y = origin.Y;
				row = this.sheet.ComputeRowAtOffset() - 1;
				while (row >= firstRow)
				{
					bounds.Y -= this.sheet.GetRowHeight(row);
					row--;
				}
			}
			bounds.X += picture.GetOffsetX();
			bounds.Y += picture.GetOffsetY();
			bounds.Width = picture.ScaledWidth();
			bounds.Height = picture.ScaledHeight();
			// Resetting the clip lets the picture draw past the cell-clipping region set for other
			// painting.
			this.graphics.ResetClip();
			Image image = picture.GetImage();
			// The whole source image is scaled into the destination rectangle.
			this.graphics.DrawImage(image, (RectangleF)bounds, new RectangleF(0f, 0f, (float)image.Width, (float)image.Height), GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Same placement and drawing as PaintRangeImage, but for an ImageCellObject, whose image
		/// comes from its Picture property.
		/// </summary>
		private void PaintMergedImage(ImageCellObject picture, Rectangle origin)
		{
			int firstRow = picture.Row;
			int firstColumn = picture.Column;
			int lastRow = picture.Row;
			int lastColumn = picture.Column;
			int height = 0;
			int bottomOffset = picture.ScaledHeight() + picture.GetOffsetY();
			int row = firstRow;
			while (height <= bottomOffset)
			{
				height += this.sheet.GetRowHeight(row);
				if (height <= bottomOffset)
				{
					lastRow++;
				}
				row++;
			}
			int width = 0;
			int rightOffset = picture.ScaledWidth() + picture.GetOffsetX();
			int column = firstColumn;
			while (width <= rightOffset)
			{
				width += this.sheet.GetColumnWidth(column);
				if (width <= rightOffset)
				{
					lastColumn++;
				}
				column++;
			}
			Rectangle bounds = new Rectangle
			{
				Width = width,
				Height = height
			};
			if (lastColumn < this.sheet.ComputeColumnAtOffset())
			{
				return;
			}
			if (lastRow < this.sheet.ComputeRowAtOffset())
			{
				return;
			}
			if (firstColumn >= this.sheet.ComputeColumnAtOffset())
			{
				bounds.X = origin.X;
				column = this.sheet.ComputeColumnAtOffset();
				while (column < firstColumn)
				{
					bounds.X += this.sheet.GetColumnWidth(column);
					column++;
				}
			}
			else
			{
				bounds.X = origin.X;
				column = this.sheet.ComputeColumnAtOffset() - 1;
				while (column >= firstColumn)
				{
					bounds.X -= this.sheet.GetColumnWidth(column);
					column--;
				}
			}
			if (firstRow >= this.sheet.ComputeRowAtOffset())
			{
				bounds.Y = origin.Y;
				row = this.sheet.ComputeRowAtOffset();
				while (row < firstRow)
				{
					bounds.Y += this.sheet.GetRowHeight(row);
					row++;
				}
			}
			else
			{
				bounds.Y = origin.Y;
				row = this.sheet.ComputeRowAtOffset() - 1;
				while (row >= firstRow)
				{
					bounds.Y -= this.sheet.GetRowHeight(row);
					row--;
				}
			}
			bounds.X += picture.GetOffsetX();
			bounds.Y += picture.GetOffsetY();
			bounds.Width = picture.ScaledWidth();
			bounds.Height = picture.ScaledHeight();
			this.graphics.ResetClip();
			Image image = picture.Picture;
			this.graphics.DrawImage(image, (RectangleF)bounds, new RectangleF(0f, 0f, (float)image.Width, (float)image.Height), GraphicsUnit.Pixel);
		}

		#endregion
	}
}
