/*
 * Draws a single 12×12 icon for a cell by comparing the cell's numeric value with thresholds taken
 * from the segments of alhn. The constructor keeps the group, evaluator, cell and range that later
 * calls read, and creates alhr and alhs on first use. FindIconIndex picks a segment position,
 * ArrangeItems may reverse that position, and LoadImage turns the style and position into an image
 * that is cached in alhs by key.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class ThumbnailRenderer : ItemRendererBase
{
    public ThumbnailRenderer(CellGroup group, FormulaEvaluator2 evaluator, Cell3 cell, CellRange4 range)
    {
        if (alhr == null)
        {
            alhr = CacheStoreFactory.gks(KeyEncoder.azof(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)));
            alhs = new Hashtable();
        }
        alhn = group;
        alho = evaluator;
        alhp = cell;
        alhq = range;
    }

    private PageImage LoadImage(BorderStyle3 style, int index)
    {
        // The key joins the style's category name and the position, each followed by the same
        // separator, so each style and position pair maps to one cached image.
        string key = EnumLabelTables.FormatCategoryName(style)
            + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)
            + index
            + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        PageImage image = (PageImage)alhs[key];
        lock (alhs)
        {
            // On a cache miss the entry's full byte length is read into memory, and a 12×12 image
            // placed at the origin is built from that buffer and stored under the key.
            if (image == null)
            {
                Argument entry = alhr.gms(key);
                BinaryReader reader = new BinaryReader(alhr.glz(entry));
                byte[] data = new byte[(int)entry.gqj()];
                reader.Read(data, 0, data.Length);
                MemoryStream stream = new MemoryStream(data);
                image = PageImage.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
                alhs[key] = image;
            }
        }
        return image;
    }

    private int FindIconIndex()
    {
        // Each segment whose jxj() is not null adds one threshold, evaluated against the cell and
        // range.
        ArrayList thresholds = new ArrayList();
        try
        {
            foreach (Segment2 segment in alhn.ogw())
            {
                if (segment.jxj() != null)
                {
                    thresholds.Add(ItemRendererBase.__n5feceb66ffc86f38d952786c(alhp, segment, alhq, alho));
                }
            }

            // The loop starts at the highest segment and returns the first one the value meets.
            // For example, with thresholds 0, 33 and 67, an inclusive test and a value of 50,
            // position 2 fails and position 1 is returned.
            for (int index = alhn.ogw().Count - 1; index >= 0; index--)
            {
                Segment2 criterion = alhn.ogw().asxh(index);
                double threshold = (double)thresholds[index];
                if (alhp.GetValueKind() == CellKind3.Blank)
                {
                    // Blank and error cells get no icon.
                    return -1;
                }
                if (alhp.GetValueKind() == CellKind3.Error)
                {
                    return -1;
                }
                if (criterion.jxl())
                {
                    if (alhp.NumericValue() >= threshold)
                    {
                        return index;
                    }
                }
                else if (alhp.NumericValue() > threshold)
                {
                    return index;
                }
            }
            // A value below every threshold falls back to position 0, and any exception yields -1.
            return 0;
        }
        catch
        {
            return -1;
        }
    }

    public override DrawingGroup ArrangeItems(RectangleF bounds, double[] scales, ValueKind3 alignment)
    {
        int count = alhn.ogw().Count;
        int index = FindIconIndex();
        if (index == -1)
        {
            return null;
        }
        if (alhn.oha())
        {
            // When oha() is true the position is mirrored, so with 3 segments position 0 becomes
            // 2.
            index = count - 1 - index;
        }

        PageImage image = null;
        if (alhn.ogx() != BorderStyle3.CustomSet)
        {
            image = LoadImage(alhn.ogx(), index);
        }
        else if (alhn.ogv().aztb(index).jwv() != BorderStyle3.NoIcons)
        {
            image = LoadImage(alhn.ogv().aztb(index).jwv(), alhn.ogv().aztb(index).jwu());
        }

        DrawingGroup group = new DrawingGroup();
        DrawingGroup content = new DrawingGroup();
        if (image == null)
        {
            // If no image was found, an empty group is returned instead of null.
            return group;
        }

        content.__n5ef6fdf32513aa7cd11f72be(image);
        // The smaller of the two scales is used, which keeps the icon square.
        float scale = (float)Math.Min(scales[0], scales[1]);
        float top;
        float left = bounds.Left;
        if (alignment == ValueKind3.Center)
        {
            // Six is half the 12-unit icon. For bounds from 0 to 20 at scale 1, top is 10 − 6 = 4.
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        }
        else if (alignment == ValueKind3.Top)
        {
            top = bounds.Top;
        }
        else
        {
            top = bounds.Bottom - 12f * scale - 1f;
        }
        if (!alhn.ogz())
        {
            // Unless ogz() is true, the icon is centred horizontally. Otherwise it stays at the
            // left edge.
            left = bounds.Left + bounds.Width / 2f - 6f * scale;
        }

        content.__n454f63ac30c8322997ef025e(new AffineMatrix(scale, 0f, 0f, scale, left, top));
        group.__n454f63ac30c8322997ef025e(GeometryFactory.__n1253e9373e781b7500266caa(bounds));
        group.__n5ef6fdf32513aa7cd11f72be(content);
        return group;
    }

    public override bool IsSelectionEnabled()
    {
        // The same flag that keeps the icon at the left edge also enables selection.
        return alhn.ogz();
    }
}
