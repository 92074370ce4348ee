/*
 * Picks one icon for an item by comparing a value from ajma against values computed for each entry
 * of ajly.mqc(), then draws that icon scaled and placed inside the item's rectangle.
 * FindMatchingIndex does the comparison. BuildItemGraphics turns its index into an icon through
 * CreateIcon and wraps the icon in nested canvases. The icon is laid out as a 12-unit square, and
 * the placement math in BuildItemGraphics depends on that size. All state comes from the four
 * objects passed to the constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal partial class CachedItemRenderer : spr1460
{
    public CachedItemRenderer(spr1116 A_0, spr2610 A_1, RefToken A_2, spr4889 A_3)
    {
        if (ajmc == null)
        {
            ajmd = new Hashtable();
        }
        ajly = A_0;
        ajlz = A_1;
        ajma = A_2;
        ajmb = A_3;
    }

    /// <summary>
    /// Reads the entry for A_0 from the shared ajmd table; the write under the lock only runs when
    /// that read found nothing.
    /// </summary>
    private Image GetCachedImage(spr274 A_0)
    {
        Image image = (Image)ajmd[A_0];
        lock (ajmd)
        {
            if (image == null)
            {
                ajmd[A_0] = image;
            }
        }
        return image;
    }

    private spr2374 CreateIcon(spr274 A_0, int A_1)
    {
        GetCachedImage(A_0);
        // Encodes a 16 by 16 bitmap as PNG into a stream; the element built from it sits at the
        // origin with a 12 by 12 size, which the layout in BuildItemGraphics relies on.
        Bitmap image = new Bitmap(16, 16);
        MemoryStream imageStream = new MemoryStream();
        image.Save(imageStream, ImageFormat.Png);
        return spr2374.__n7b1a278f5abe8e9da907fc9c(new PointF(0f, 0f), new SizeF(12f, 12f), imageStream);
    }

    /// <summary>
    /// Returns the matching index. It returns -1 when ajma's rxc is AutoMax or AutoMin or when
    /// anything throws, and 0 when no entry matches.
    /// </summary>
    private int FindMatchingIndex()
    {
        try
        {
            // First pass: arrayList gets one computed value per entry, or null when the entry's
            // ihi() is null, so it stays aligned by index with items.
            ArrayList arrayList = new ArrayList();
            ArrayList items = new ArrayList();
            System.Collections.IEnumerator enumerator = ajly.mqc().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    spr392 obj = (spr392)enumerator.Current;
                    items.Add(obj);
                    if (obj.ihi() != null)
                    {
                        object value = spr1460.__n5feceb66ffc86f38d952786c(ajma, obj, ajmb, ajlz);
                        arrayList.Add(value);
                    }
                    else
                    {
                        arrayList.Add(null);
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
            // The index counts down and each step takes the item stored at that index, so every
            // item meets its own value.
            int num = ajly.mqc().Count - 1;
            enumerator = ajly.mqc().GetEnumerator();
            try
            {
                // This second enumeration only drives the loop count; entries are read from items
                // and arrayList by num.
                while (enumerator.MoveNext())
                {
                    spr392 label = (spr392)items[num];
                    // Entries without a value are skipped before the rxc mode is checked.
                    if (arrayList[num] == null)
                    {
                        num--;
                        continue;
                    }
                    double num2 = (double)arrayList[num];
                    if (ajma.rxc() == spr3244.AutoMax || ajma.rxc() == spr3244.AutoMin)
                    {
                        return -1;
                    }
                    // When ihk() is set the match is inclusive: with rxn 50 and a value of 50 this
                    // returns the index, while otherwise rxn must exceed 50.
                    if (label.ihk())
                    {
                        if (ajma.rxn() >= num2)
                        {
                            return num;
                        }
                    }
                    else if (ajma.rxn() > num2)
                    {
                        return num;
                    }
                    num--;
                }
            }
            finally
            {
                if (enumerator is IDisposable disposable2)
                {
                    disposable2.Dispose();
                }
            }
            return 0;
        }
        catch
        {
            return -1;
        }
    }

    public override Canvas BuildItemGraphics(RectangleF A_0, double[] A_1, spr2684 A_2)
    {
        // Returns null when no index matches and an empty canvas when no icon is chosen; otherwise
        // an outer canvas holds a transformed inner canvas with the icon.
        int num = ajly.mqc().Count;
        int num2 = FindMatchingIndex();
        if (num2 == -1)
        {
            return null;
        }
        if (!ajly.mqg())
        {
            // Flips the index when mqg() is false: with 5 entries, index 1 becomes 5 - 1 - 1 = 3.
            num2 = num - 1 - num2;
        }
        spr2374 obj = null;
        if (ajly.mqd() != spr274.CustomSet)
        {
            obj = CreateIcon(ajly.mqd(), num2);
        }
        else if (ajly.mqb().axuh(num2).igu() != spr274.NoIcons)
        {
            ajly.mqc(ajly.mqb().axuh(num2).igu());
            obj = CreateIcon(ajly.mqd(), num2);
        }
        Canvas obj2 = new Canvas();
        Canvas obj3 = new Canvas();
        if (obj == null)
        {
            return obj2;
        }
        ((ElementSink)obj3).__nd6d824abba4afde81129c71d(obj);
        // Scales uniformly by the smaller factor, so the 12-unit icon keeps its shape; with
        // factors 2 and 1.5 it spans 18 units.
        float num3 = (float)Math.Min(A_1[0], A_1[1]);
        float num4 = A_0.Left;
        float num5;
        if (A_2 == spr2684.Center)
        {
            // Subtracts half the scaled height (6 times the scale) to center vertically; any
            // alignment other than Center or Top aligns to the bottom with a 1-unit gap.
            num5 = (A_0.Top + A_0.Bottom) / 2f - 6f * num3;
        }
        else if (A_2 != spr2684.Top)
        {
            num5 = A_0.Bottom - 12f * num3 - 1f;
        }
        else
        {
            num5 = A_0.Top;
        }
        if (!ajly.mqf())
        {
            // When mqf() is false the icon is centered horizontally; otherwise it stays at the
            // left edge.
            num4 = A_0.Left + A_0.Width / 2f - 6f * num3;
        }
        // The matrix scales by num3 and then translates to (num4, num5), so the offsets are in the
        // outer rectangle's coordinates.
        obj3.__n7b1a278f5abe8e9da907fc9c(new Matrix(num3, 0f, 0f, num3, num4, num5));
        obj2.__n7b1a278f5abe8e9da907fc9c(new spr1608(A_0));
        ((ElementSink)obj2).__nd6d824abba4afde81129c71d(obj3);
        return obj2;
    }

    public override bool IsActive()
    {
        return ajly.mqf();
    }
}
