/*
 * Collects cells into rectangles of cell coordinates and turns them into a worksheet range. Each
 * added cell starts as a zero-size rectangle whose Left equals Right and Top equals Bottom, so the
 * edges are inclusive cell indexes. AddMergedCell grows only the most recent rectangle, and only
 * along a single column or a single row. BuildRange maps the rectangles onto the sheet, returning
 * one range for a single rectangle and a range collection for several.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[DefaultMember("Item")]
internal partial class RectangleCollection
{
    private List<Rectangle> rectangles = new List<Rectangle>();

    [SpecialName]
    public Rectangle GetItem(int index)
    {
        return this.rectangles[index];
    }

    [SpecialName]
    public int Count()
    {
        return this.rectangles.Count;
    }

    public void AddMergedCell(int row, int column)
    {
        int count = this.Count();
        bool addNew = true;
        Rectangle rectangle = Rectangle.Empty;
        if (count > 0)
        {
            // Rectangle is a struct, so changes here affect a copy that is written back to the
            // list at the end.
            rectangle = this.GetItem(count - 1);
            // Example with (row, column) cells: (5,2), (6,2) and (7,2) start at rows 5..5.
            // Bottom+1 then matches 6 and 7 in turn, ending with Top 5, Height 2 and Bottom 7. A
            // following (7,3) misses both branches, since Left is 2 and Height is not 0, so it
            // starts a new rectangle.
            if (rectangle.Width == 0 && rectangle.Left == column)
            {
                addNew = false;
                if (rectangle.Top - 1 == row)
                {
                    ++rectangle.Height;
                    --rectangle.Y;
                }
                else
                {
                    if (rectangle.Bottom + 1 == row)
                    {
                        ++rectangle.Height;
                    }
                    else
                    {
                        // A same-column cell that is next to neither end starts a new rectangle;
                        // this includes a repeat of a cell already covered.
                        addNew = true;
                    }
                }
            }
            else
            {
                if (rectangle.Height == 0 && rectangle.Top == row)
                {
                    addNew = false;
                    if (rectangle.Left - 1 == column)
                    {
                        ++rectangle.Width;
                        --rectangle.X;
                    }
                    else
                    {
                        if (rectangle.Right + 1 == column)
                        {
                            ++rectangle.Width;
                        }
                        else
                        {
                            addNew = true;
                        }
                    }
                }
            }
        }

        if (addNew)
        {
            this.rectangles.Add(RectangleCollection.CreateRectangle(row, column));
        }
        else
        {
            this.rectangles[count - 1] = rectangle;
        }
    }

    public void Clear()
    {
        this.rectangles.Clear();
    }

    public IXLSRange BuildRange(IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        int count = this.rectangles.Count;
        if (count == 0)
        {
            return null;
        }

        if (count == 1)
        {
            Rectangle rectangle = this.GetItem(0);
            return sheet[rectangle.Top, rectangle.Left, rectangle.Bottom,
                rectangle.Right];
        }

        // With several rectangles the sheet must be an XlsWorksheet, since it is cast to one to
        // obtain the collection.
        IXLSRanges xlsRanges = ((XlsWorksheet) sheet).ᜤ();
        for (int index = 0; index < count; ++index)
        {
            Rectangle rectangle2 = this.GetItem(index);
            ((XlsRangesCollection) xlsRanges).Add(sheet.AllocatedRange[rectangle2.Top, rectangle2.Left,
                rectangle2.Bottom, rectangle2.Right]);
        }

        return xlsRanges;
    }

    public static Rectangle CreateRectangle(int row, int column)
    {
        return Rectangle.FromLTRB(column, row, column, row);
    }
}
