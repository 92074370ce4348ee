/*
 * Builds the drawing for one legend symbol. It first picks a legend entry by comparing a value
 * from the cache entry with a threshold computed for each entry. It then places a 12-by-12 picture
 * inside the given bounds according to the alignment. FindEntryIndex supplies the entry,
 * CreateSymbol supplies the picture, and BuildLegendSymbol handles placement and grouping.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class LegendRenderer : LegendRendererBase
{
    public LegendRenderer(LegendModel model, ChartTheme theme, CacheEntry cacheEntry, LegendStyles styles)
    {
        if (afoz == null)
        {
            afpa = new Hashtable();
        }
        afov = model;
        afow = theme;
        afox = cacheEntry;
        afoy = styles;
    }

    private Image GetCachedImage(LegendElementType type)
    {
        Image image = (Image)afpa[type];
        lock (afpa)
        {
            if (image == null)
            {
                afpa[type] = image;
            }
        }
        return image;
    }

    /// <summary>
    /// The picture is a blank 16-by-16 bitmap saved as PNG, placed at the origin at 12 by 12 units.
    /// That is the size BuildLegendSymbol assumes when centering and bottom-aligning.
    /// </summary>
    private EmbeddedPicture CreateSymbol(LegendElementType type, int index)
    {
        GetCachedImage(type);
        Bitmap image = new Bitmap(16, 16);
        MemoryStream memoryStream = new MemoryStream();
        image.Save(memoryStream, ImageFormat.Png);
        EmbeddedPicture result = EmbeddedPicture.__nad48ff99415b2f007dc35b7e(new PointF(0f, 0f), new SizeF(12f, 12f), memoryStream);
        return result;
    }

    private int FindEntryIndex()
    {
        // These parallel lists hold each entry and its threshold in entry order; the threshold is
        // null where aktq() returns null.
        ArrayList thresholds = new ArrayList();
        ArrayList records = new ArrayList();
        try
        {
            foreach (LegendEntry entry in afov.atxk())
            {
                records.Add(entry);
                if (entry.aktq() == null)
                {
                    thresholds.Add(null);
                    continue;
                }
                object threshold = LegendRendererBase.__n5feceb66ffc86f38d952786c(afox, entry, afoy, afow);
                thresholds.Add(threshold);
            }
            // Entries are checked from last to first, and the first whose threshold loa() exceeds
            // wins; akts() also allows equality. With thresholds null, 10 and 20 and a value of
            // 15, index 1 is returned. With a value of 10 and akts() false, the walk reaches the
            // null entry and 0 is returned.
            int index = afov.atxk().Count - 1;
            for (; index >= 0; index--)
            {
                LegendEntry entry = (LegendEntry)records[index];
                if (thresholds[index] == null)
                {
                    continue;
                }
                double threshold = (double)thresholds[index];
                // Error and Blank modes return -1 at the first entry that has a threshold.
                if (afox.lnp() == PlacementMode.Error || afox.lnp() == PlacementMode.Blank)
                {
                    return -1;
                }
                if (entry.akts())
                {
                    if (afox.loa() >= threshold)
                    {
                        return index;
                    }
                }
                else if (afox.loa() > threshold)
                {
                    return index;
                }
            }
        }
        catch
        {
            // Any exception, including a threshold that is not a boxed double, gives -1.
            return -1;
        }
        return 0;
    }

    public override DrawingGroup BuildLegendSymbol(RectangleF bounds, double[] scales, LegendAlignment alignment)
    {
        int entryCount = afov.atxk().Count;
        int entryIndex = FindEntryIndex();
        // -1 yields no drawing, while a missing picture later yields an empty group.
        if (entryIndex == -1)
        {
            return null;
        }
        if (!afov.atxo())
        {
            // With 3 entries, index 0 becomes 2.
            entryIndex = entryCount - 1 - entryIndex;
        }
        EmbeddedPicture picture = null;
        if (afov.atxl() != LegendElementType.Custom)
        {
            picture = CreateSymbol(afov.atxl(), entryIndex);
        }
        else if (afov.atxj().lli(entryIndex).aync() != LegendElementType.None)
        {
            // For Custom, the entry's own element type is passed to atxk before atxl() is read
            // again.
            afov.atxk(afov.atxj().lli(entryIndex).aync());
            picture = CreateSymbol(afov.atxl(), entryIndex);
        }
        DrawingGroup group = new DrawingGroup();
        DrawingGroup symbol = new DrawingGroup();
        if (picture == null)
        {
            return group;
        }
        ((DrawingNode)symbol).__n7b1a278f5abe8e9da907fc9c((DrawingElement)picture);
        // The smaller scale keeps the symbol square. With top 0, bottom 40 and scale 2, Middle
        // gives top 8 and the fallback gives 40 - 24 - 1 = 15.
        float scale = (float)Math.Min(scales[0], scales[1]);
        float top;
        float left = bounds.Left;
        if (alignment == LegendAlignment.Middle)
        {
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        }
        else if (alignment == LegendAlignment.Top)
        {
            top = bounds.Top;
        }
        else
        {
            top = bounds.Bottom - 12f * scale - 1f;
        }
        if (!afov.atxn())
        {
            left = bounds.Left + bounds.Width / 2f - 6f * scale;
        }
        symbol.__nad48ff99415b2f007dc35b7e(new Matrix(scale, 0f, 0f, scale, left, top));
        group.__nad48ff99415b2f007dc35b7e(new RectangleShape(bounds));
        ((DrawingNode)group).__n7b1a278f5abe8e9da907fc9c((DrawingElement)symbol);
        return group;
    }

    /// <summary>
    /// Returns the same flag that decides left alignment over centering.
    /// </summary>
    public override bool HasEntries()
    {
        return afov.atxn();
    }
}
