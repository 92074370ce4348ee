/*
 * Picks and places one icon for a cell from a threshold list held in m_iconSet. The first instance
 * to be constructed loads a shared static resource collection and image cache, and every later
 * instance reuses them. FindIconIndex compares the cell's number against the computed threshold
 * values, then BuildLayoutShapes may reverse that index. It then takes a built-in or per-entry
 * icon image through GetIconImage, scales the 12×12 image and positions it inside the cell
 * rectangle according to the alignment.
 */
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Util;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using System;
using System.Collections;
using System.IO;

internal class ChartLayoutBuilder : SheetLayoutBase
{
    private static RecordCollection s_resources;

    private static Hashtable s_imageCache;

    private spr1380 m_iconSet;

    private Exporter m_exporter;

    private CellRecord3 m_cell;

    private CellBounds m_bounds;

    static ChartLayoutBuilder()
    {
    }

    public ChartLayoutBuilder(spr1380 A_0, Exporter A_1, CellRecord3 A_2, CellBounds A_3)
    {
        if (s_resources == null)
        {
            s_resources = RecordCollection.gkx(spr5788.azon("bArrow.png"));
            s_imageCache = new Hashtable();
        }
        m_iconSet = A_0;
        m_exporter = A_1;
        m_cell = A_2;
        m_bounds = A_3;
    }

    private spr2948 GetIconImage(spr356 iconType, int index)
    {
        // The same key is used both for the cache and for the lookup in the resource collection.
        string text = TextConverter.hmq(iconType) + RecordTableEnumerator.b("", 5) + index + RecordTableEnumerator.b("", 5);
        spr2948 item = (spr2948)s_imageCache[text];
        // The lock covers the load-and-store, so that a missing image is read from resources and
        // cached under a single lock.
        lock (s_imageCache)
        {
            if (item == null)
            {
                PartInfo entry = s_resources.gmx(text);
                var br = new BinaryReader(s_resources.gme(entry));
                var buffer = new byte[entry.gqo()];
                br.Read(buffer, 0, buffer.Length);
                var ms = new MemoryStream(buffer);
                // The image is created at the origin with a 12×12 size, and BuildLayoutShapes
                // later scales and moves it.
                item = spr2948.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF(12f, 12f), ms);
                s_imageCache[text] = item;
            }
        }
        return item;
    }

    private int FindIconIndex()
    {
        try
        {
            ArrayList arrayList = new ArrayList();
            foreach (object obj in m_iconSet.ogy())
            {
                BorderLine key = (BorderLine)obj;
                if (key.jxk() != null)
                {
                    object value = SheetLayoutBase.__n5feceb66ffc86f38d952786c(m_cell, key, m_bounds, m_exporter);
                    arrayList.Add(value);
                }
            }
            // The scan runs from the last entry down and returns the first one the cell reaches.
            // For example, with thresholds 0, 33 and 67 and a cell value of 50, i=2 fails and i=1
            // succeeds, so the result is 1. If no threshold is reached, the result falls through
            // to 0.
            int i = m_iconSet.ogy().Count - 1;
            while (i >= 0)
            {
                BorderLine line = m_iconSet.ogy().asxm(i);
                double limitValue = (double)arrayList[i];
                // This check sits inside the loop, so an empty list returns 0 even for an empty or
                // error cell.
                if (this.m_cell.tqa() == CalcMode.Empty || this.m_cell.tqa() == CalcMode.Error)
                {
                    return -1;
                }
                // When jxm() is true the threshold is inclusive (>=); otherwise it is strict (>).
                if (line.jxm())
                {
                    if (this.m_cell.ToDouble() >= limitValue)
                    {
                        return i;
                    }
                }
                else if (this.m_cell.ToDouble() > limitValue)
                {
                    return i;
                }
                i--;
            }
            return 0;
        }
        catch
        {
            return -1;
        }
    }

    public override ImageBytes BuildLayoutShapes(RectangleF A_0, double[] A_1, CellAlignment A_2)
    {
        int num = m_iconSet.ogy().Count;
        int num2 = FindIconIndex();
        if (num2 == -1)
        {
            return null;
        }
        if (m_iconSet.ohc())
        {
            // This reverses the order: with 3 entries, index 0 becomes 2.
            num2 = num - 1 - num2;
        }
        spr2948 imageRecord;
        if (m_iconSet.ogz() != spr356.Custom)
        {
            imageRecord = GetIconImage(m_iconSet.ogz(), num2);
        }
        else if (m_iconSet.ogx().aztj(num2).jww() == spr356.NoIcons)
        {
            imageRecord = null;
        }
        else
        {
            imageRecord = GetIconImage(m_iconSet.ogx().aztj(num2).jww(), m_iconSet.ogx().aztj(num2).jwv());
        }
        ImageBytes container = new ImageBytes();
        ImageBytes iconShape = new ImageBytes();
        if (imageRecord == null)
        {
            // An empty container means no icon to draw, while null means an empty or error cell.
            return container;
        }
        iconShape.__n5ef6fdf32513aa7cd11f72be(imageRecord);
        // The scale is the smaller of the two factors. For example, with a scale of 1.5 and a
        // rectangle running from 10 to 40, Middle gives a top of 25−9=16, and the bottom case
        // gives 40−18−1=21.
        float num3 = (float)Math.Min(A_1[0], A_1[1]);
        float top = 0f;
        float left = A_0.Left;
        if (A_2 == CellAlignment.Middle)
        {
            top = (A_0.Top + A_0.Bottom) / 2f - 6f * num3;
        }
        else if (A_2 == CellAlignment.Top)
        {
            top = A_0.Top;
        }
        else
        {
            top = A_0.Bottom - 12f * num3 - 1f;
        }
        // When ohb() is false, the icon is centred horizontally; when it is true, it stays at the
        // left edge.
        if (!m_iconSet.ohb())
        {
            left = A_0.Left + A_0.Width / 2f - 6f * num3;
        }
        iconShape.__n454f63ac30c8322997ef025e(new TransformMatrix(num3, 0, 0, num3, left, top));
        container.__n454f63ac30c8322997ef025e(spr1984.__n1253e9373e781b7500266caa(A_0));
        container.__n5ef6fdf32513aa7cd11f72be(iconShape);
        return container;
    }

    public override bool HasContent()
    {
        // This reports the same ohb() flag that keeps the icon at the left edge.
        return m_iconSet.ohb();
    }
}
