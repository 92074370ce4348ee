/*
 * Groups a stream of cell coordinates into rectangles and turns them into a worksheet range.
 * AddCell only looks at the last rectangle and grows it when the new cell extends a one-row or
 * one-column run. ToRange then builds a single range, or a collection of ranges, from the result.
 */
using MellaRio.Core;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class RectangleCollection
{
  private List<Rectangle> rectangles = new List<Rectangle>();

  public Rectangle this[int index] => this.rectangles[index];

  public int Count => this.rectangles.Count;

  /// <summary>
  /// X holds the column and Y the row, with inclusive edges, so a single cell has width and height
  /// 0. For example, cell (5,3) gives Y=5, H=0; adding (6,3) matches Bottom+1, so H becomes 1 and
  /// the rectangle covers rows 5 to 6. A repeated cell or a gap starts a new rectangle.
  /// </summary>
  public void AddCell(int row, int column)
  {
    int count = this.Count;
    bool flag = true;
    Rectangle rectangle = Rectangle.Empty;
    if (count > 0)
    {
      rectangle = this[count - 1];
      if (rectangle.Width == 0 && rectangle.Left == column)
      {
        flag = false;
        if (rectangle.Top - 1 == row)
        {
          ++rectangle.Height;
          --rectangle.Y;
        }
        else if (rectangle.Bottom + 1 == row)
          ++rectangle.Height;
        else
          flag = true;
      }
      else if (rectangle.Height == 0 && rectangle.Top == row)
      {
        flag = false;
        if (rectangle.Left - 1 == column)
        {
          ++rectangle.Width;
          --rectangle.X;
        }
        else if (rectangle.Right + 1 == column)
          ++rectangle.Width;
        else
          flag = true;
      }
    }
    if (flag)
      this.rectangles.Add(RectangleCollection.CreateCellRectangle(row, column));
    else
      this.rectangles[count - 1] = rectangle;
  }

  public void Clear() => this.rectangles.Clear();

  public IXLSRange ToRange(IWorksheet parentWorksheet)
  {
    if (parentWorksheet == null)
      throw new ArgumentNullException(nameof (parentWorksheet));
    int count = this.rectangles.Count;
    switch (count)
    {
      // With no cells there is no range and null is returned.
      case 0:
        return (IXLSRange) null;
      case 1:
        Rectangle rectangle = this[0];
        return parentWorksheet[rectangle.Top, rectangle.Left, rectangle.Bottom, rectangle.Right];
      default:
        IXLSRanges ixlsRanges = ((MellaRio.Core.Spreadsheet.XlsWorksheet) parentWorksheet).method_5();
        for (int index = 0; index < count; ++index)
        {
          Rectangle current = this[index];
          ((MellaRio.Core.Spreadsheet.Collections.XlsRangesCollection) ixlsRanges).Add(parentWorksheet.AllocatedRange[current.Top, current.Left, current.Bottom, current.Right]);
        }
        return ixlsRanges;
    }
  }

  public static Rectangle CreateCellRectangle(int row, int column)
  {
    return Rectangle.FromLTRB(column, row, column, row);
  }
}
