/*
 * Places a range's floating shapes and pictures, lays out cells whose content spills into
 * neighbouring columns, and swaps in fallback fonts for text runs. LayoutDrawingsInRange and
 * LayoutOverflowCells both turn row and column positions into coordinates the same way: they start
 * from ᜊ and ᜉ and add each crossed column's xog.ows value or row's xog.ᜇ value, times 72 and ᜑ[0]
 * or ᜑ[1]. Both write these coordinates into fields of ᜈ before calling the member that consumes
 * them. The two font methods try the same candidate order: the run's own font value, the book's
 * default, a second candidate, then bvw.ᜀ.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
partial class spr᩺ : __n208eb1d30645b263f7582b5b
{
    private sprḩ LayoutDrawingsInRange(sprḩ range, bool renderAll)
    {
        double left, top;
        int row, hiddenRow, column, hiddenColumn;
        System.Drawing.Rectangle shapeBounds, rangeBounds;
        ajl drawing;
        float width, height;
        int drawingIndex;
        sprᮇ pictures;
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;
        System.IO.MemoryStream stream;
        int pictureIndex;
        axd picture;
        int pictureRow, pictureColumn;
        __n3f3c72983a43705a0e9944a5 image;
        left = 0;
        top = 0;
        if (xob != null)
        {
            foreach (kg shape in xob)
            {
                // Shapes rejected by amz.ᜀ for this range get no position and are never rendered
                // here.
                if (!amz.ᜀ(shape, range, ᜤ))
                {
                    continue;
                }
                ᜈ.ᜑ = null;
                if (!shape.ᜂ().epl())
                {
                    continue;
                }
                left = ᜊ;
                top = ᜉ;
                // Top adds the heights of rows from the range's first row up to, but not
                // including, the shape's start row.
                for (row = range.sde; row < shape.ᜌ(); row++)
                {
                    top += xog.ᜇ(row) * 72 * ᜑ[1];
                }
                // For a shape that starts above the range, the first loop does nothing. This loop
                // instead subtracts those rows. For example, with the range starting at row 5 and
                // the shape at row 3, rows 4 and 3 are subtracted.
                if (shape.ᜌ() < range.sde)
                {
                    for (hiddenRow = range.sde - 1; hiddenRow >= shape.ᜌ(); hiddenRow--)
                    {
                        top -= xog.ᜇ(hiddenRow) * 72 * ᜑ[1];
                    }
                }
                ᜈ.wmd = (float)top;
                for (column = range.ᜁ; column < shape.ᜃ(); column++)
                {
                    left += xog.ows(column) * 72 * ᜑ[0];
                }
                if (shape.ᜃ() < range.ᜁ)
                {
                    for (hiddenColumn = range.ᜁ - 1; hiddenColumn >= shape.ᜃ(); hiddenColumn--)
                    {
                        left -= xog.ows(hiddenColumn) * 72 * ᜑ[0];
                    }
                }
                ᜈ.wmc = (float)left;
                // With renderAll, every shape that passed the filters is drawn, whatever its gne
                // flag.
                if (renderAll)
                {
                    ᜂ(shape, renderAll);
                    continue;
                }
                if (shape.gne)
                {
                    continue;
                }
                // Bounds are inclusive on both ends, hence the +1. A shape spanning columns 2 to 4
                // is 3 wide.
                shapeBounds = new Rectangle(shape.ᜃ(), shape.ᜌ(), shape.ᜆ() - shape.ᜃ() + 1, shape.ᜎ() - shape.ᜌ() + 1);
                rangeBounds = new Rectangle(range.ᜁ, range.sde, range.ᜃ - range.ᜁ + 1, range.ᜂ - range.sde + 1);
                if (!rangeBounds.IntersectsWith(shapeBounds))
                {
                    continue;
                }
                ᜂ(shape, renderAll);
                // Setting gne makes a shape that overlaps several ranges get drawn only for the
                // first range it intersects.
                shape.gne = true;
            }
        }
        if (xnr.gyo() == null)
        {
            return range;
        }
        if (xnr.gyo().Count <= 0)
        {
            return range;
        }
        for (drawingIndex = 0; drawingIndex < xnr.gyo().Count; drawingIndex++)
        {
            drawing = xnr.gyo().ᜀ(drawingIndex);
            pictures = drawing.ᜎ();
            // Only collections whose gyc() matches xnr.gyc() are used; pictures from the others
            // are ignored.
            if (pictures.ᜁ().gyc() != xnr.gyc())
            {
                continue;
            }
            for (pictureIndex = 0; pictureIndex < pictures.Count; pictureIndex++)
            {
                picture = pictures.ᜀ(pictureIndex);
                // The picture's anchor cell must lie inside the range on both axes, boundaries
                // included.
                if (picture.ᜃ() < range.sde)
                {
                    continue;
                }
                if (picture.ᜃ() > range.ᜂ)
                {
                    continue;
                }
                if (picture.ᜀ() < range.ᜁ)
                {
                    continue;
                }
                if (picture.ᜀ() > range.ᜃ)
                {
                    continue;
                }
                left = ᜊ;
                top = ᜉ;
                for (pictureRow = range.sde; pictureRow < picture.ᜃ(); pictureRow++)
                {
                    top += xog.ᜇ(pictureRow) * 72 * ᜑ[1];
                }
                for (pictureColumn = range.ᜁ; pictureColumn < picture.ᜀ(); pictureColumn++)
                {
                    left += xog.ows(pictureColumn) * 72 * ᜑ[0];
                }
                // Width and height come from the anchor cell alone, not from any span.
                width = (float)(xog.ows(picture.ᜀ()) * 72 * ᜑ[0]);
                height = (float)(xog.ᜇ(picture.ᜃ()) * 72 * ᜑ[1]);
                new __ne091590ee55907f97b31bcfa();
                setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
                setting.ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
                stream = new MemoryStream();
                // The picture is written to the stream with the setting's format, EMF. The stream
                // then becomes the image placed at the computed point.
                picture.ᜀ(stream, setting);
                image = __n3f3c72983a43705a0e9944a5.ᜀ(new PointF((float)left, (float)top), new SizeF(width, height), stream);
                ᜈ.ᜀ(image);
                stream = null;
            }
        }
        return range;
    }
    private void LayoutOverflowCells(int firstRow, int lastRow, int firstColumn, int lastColumn, int option)
    {
        float left, offset, width;
        int startColumn, column, hiddenCount, key;
        System.Collections.ArrayList cells;
        ᜈ.wlv = this;
        cells = this.ᜀ(firstRow, lastRow, firstColumn, lastColumn, option);
        foreach (sprᱡ cell in cells)
        {
            left = ᜊ;
            offset = 0;
            startColumn = cell.ᜊ();
            // A negative vht moves the start back by vid() - 1 columns, clamped at 0. For example,
            // ᜊ = 5 and vid() = 3 give a start of 3.
            if (cell.vht < 0)
            {
                startColumn = cell.ᜊ() - (cell.vid() - 1);
                if (startColumn < 0)
                {
                    startColumn = 0;
                }
            }
            for (column = firstColumn; column < startColumn; column++)
            {
                offset += (float)xog.ows(column) * 72 * (float)ᜑ[0];
            }
            ᜈ.wmb = 0;
            ᜈ.wme = 0;
            if (cell.vht > 0)
            {
                // Each column with a zero ᜑ value raises the end bound by one. For example, with ᜊ
                // = 2, vid() = 2 and column 3 at zero, columns 2 to 4 are summed. The scan never
                // passes column 16383.
                for (hiddenCount = 0, column = startColumn; column < cell.ᜊ() + cell.vid() + hiddenCount && column <= 16383; column++)
                {
                    if (xog.ᜑ(column) == 0)
                    {
                        hiddenCount++;
                    }
                    width = (float)xog.ows(column) * 72 * (float)ᜑ[0];
                    ᜈ.wmb += width;
                    ᜈ.wme += xog.ᜑ(column);
                }
            }
            else
            {
                // A vht of zero or less sums from the start up to and including the cell's own
                // column.
                for (column = startColumn; column <= cell.ᜊ() && column <= 16383; column++)
                {
                    width = (float)xog.ows(column) * 72 * (float)ᜑ[0];
                    ᜈ.wmb += width;
                    ᜈ.wme += xog.ᜑ(column);
                }
            }
            left += offset;
            if (xny > 0 && firstColumn > xny)
            {
                left += (float)ᜋ;
            }
            // When xnr.ᜡ() is true, the position is mirrored inside xnt.ihh. The offset from its
            // left edge is measured back from its right edge, and the summed width wmb is
            // subtracted.
            if (xnr.ᜡ())
            {
                ᜈ.wmc = xnt.ihh.Right - (left - xnt.ihh.Left) - ᜈ.wmb + 1f;
            }
            else
            {
                ᜈ.wmc = left;
            }
            if (HasVisibleColumns(xog, cell))
            {
                ᜁ(cell);
            }
            // The key adds ᜇ() shifted left by 10 bits to ᜊ(); for example, 3 and 7 give 3079. The
            // first cell stored under a key is kept.
            key = (cell.ᜇ() << 10) + cell.ᜊ();
            if (ᜈ.wmp.Contains(key))
            {
                continue;
            }
            ᜈ.wmp[key] = cell;
        }
    }
    private static bool HasVisibleColumns(atu layout, sprᱡ cell)
    {
        double totalWidth;
        int count, column;
        // A null cell, or one where ᜉ() is true, counts as having nothing visible.
        if (cell == null) { return false; }
        if (cell.ᜉ()) { return false; }
        totalWidth = 0; count = 0; column = cell.ᜊ();
        // The walk covers vid() columns from ᜊ() in steps of vht, so a negative vht walks left.
        // The method returns true only when the summed ᜑ values are above zero; a NaN total also
        // returns false.
        for (; count < cell.vid(); count++)
        {
            totalWidth += layout.ᜑ(column);
            column += cell.vht;
        }
        if (!(totalWidth > 0)) { return false; }
        return true;
    }
    public static void ᜀ(System.Collections.ArrayList runs, ash book, string fallbackFontName)
    {
        sprⅭ defaultFont, font;
        foreach (yy run in runs)
        {
            // A run with no font gets a new one built from book.omn() before any check.
            if (run.ᜁ == null)
            {
                run.ᜁ = new sprⅭ(book.omn(), null);
            }
            // Runs whose current font value passes bjf.ᜀ for their text keep their font.
            if (bjf.ᜀ(run.ᜁ.ᜃ(), run.ᜁ.ljp(), run.jjd))
            {
                continue;
            }
            defaultFont = book.omp().ᜤ();
            // A new sprⅭ is filled from the run's font by ᜀ. Only its ᜃ value is changed before it
            // replaces the run's font.
            font = new sprⅭ(book.omn(), null);
            font.ᜀ(run.ᜁ);
            // The candidates go in order: the book default's value, then fallbackFontName, then
            // bvw.ᜀ as the last resort.
            if (bjf.ᜀ(defaultFont.ᜃ(), run.ᜁ.ljp(), run.jjd))
            {
                font.ᜃ(defaultFont.ᜃ());
            }
            else if (bjf.ᜀ(fallbackFontName, run.ᜁ.ljp(), run.jjd))
            {
                font.ᜃ(fallbackFontName);
            }
            else
            {
                font.ᜃ(bvw.ᜀ);
            }
            run.ᜁ = font;
        }
    }
    /// <summary>
    /// Works like the static ᜀ, with two differences: it collects each run's text into cell.vhq,
    /// and it uses ᜯ.ᜃ() where that method takes a parameter.
    /// </summary>
    private void ApplyFallbackFonts(sprᱡ cell)
    {
        bool hasNonAscii;
        int index;
        sprⅭ defaultFont, font;
        foreach (yy run in cell.ᜀ())
        {
            // Run text is appended to the cell's text before the empty check, so an empty run
            // is still added before it is skipped.
            cell.vhq += run.jjd;
            if (run.ᜁ == null)
            {
                run.ᜁ = new sprⅭ(xns.omn(), null);
            }
            hasNonAscii = false;
            if (string.IsNullOrEmpty(run.jjd))
            {
                // An empty run is skipped; later runs in the cell are still processed.
                continue;
            }
            // Only runs with a character above 127 are checked. "Café" qualifies because é is 233,
            // while "Cafe" keeps its font untested.
            for (index = 0; index < run.jjd.Length; index++)
            {
                if (run.jjd[index] > 127)
                {
                    hasNonAscii = true;
                    break;
                }
            }
            if (!hasNonAscii)
            {
                continue;
            }
            if (bjf.ᜀ(run.ᜁ.ᜃ(), run.ᜁ.ljp(), run.jjd))
            {
                continue;
            }
            defaultFont = xns.omp().ᜤ();
            font = new sprⅭ(xns.omn(), null);
            font.ᜀ(run.ᜁ);
            if (bjf.ᜀ(defaultFont.ᜃ(), run.ᜁ.ljp(), run.jjd))
            {
                font.ᜃ(defaultFont.ᜃ());
            }
            else if (bjf.ᜀ(ᜯ.ᜃ(), run.ᜁ.ljp(), run.jjd))
            {
                font.ᜃ(ᜯ.ᜃ());
            }
            else
            {
                font.ᜃ(bvw.ᜀ);
            }
            run.ᜁ = font;
        }
    }
}
