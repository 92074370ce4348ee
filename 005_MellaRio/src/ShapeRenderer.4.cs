/*
 * Draws one conditional-format icon inside a cell. FindRangeIndex compares the evaluated value
 * with a threshold for each item to choose an index. BuildLayout maps that index to an icon, and
 * GetPicture loads it from a stream store and caches it by key. The icon is then scaled and placed
 * in the cell bounds according to the alignment and an option flag.
 */
using ArrayList = System.Collections.ArrayList;
using RectangleF = System.Drawing.RectangleF;
using IDisposable = System.IDisposable;
using BinaryReader = System.IO.BinaryReader;
using MemoryStream = System.IO.MemoryStream;
using Monitor = System.Threading.Monitor;
internal partial class ShapeRenderer : LayoutElementBase
{
    public ShapeRenderer(SheetModel model, ChartAnchor anchor, EvalContext context, RangeBounds bounds)
    {
        // The store and the picture cache are created only when alhb is still null, so later
        // constructions reuse what is already there.
        if (alhb == null)
        {
            alhb = StreamStoreFactory.gkh(NameResolver.azni("Images/"));
            alhc = new System.Collections.Hashtable();
        }
        algx = model;
        algy = anchor;
        algz = context;
        alha = bounds;
    }
    private PictureData GetPicture(CellArea iconSet, int index)
    {
        string key = "";
        PictureData picture;
        // The key joins the icon set text and the index, for example "<set>|2|", so each icon in a
        // set gets its own cache entry.
        key = KeyBuilder.hma(iconSet) + "|" + index + "|";
        picture = (PictureData)alhc[key];
        Monitor.Enter(alhc);
        try
        {
            // The picture is loaded from the store only on a cache miss. It is built at the origin
            // with a fixed 12x12 size, which BuildLayout scales later.
            if (picture == null)
            {
                StorageEntry entry = alhb.gmh(key);
                BinaryReader reader = new BinaryReader(alhb.glo(entry));
                byte[] data = new byte[entry.gpy()];
                reader.Read(data, 0, data.Length);
                MemoryStream stream = new MemoryStream(data);
                picture = PictureData.__n454f63ac30c8322997ef025e(new System.Drawing.PointF(0.0f, 0.0f), new System.Drawing.SizeF(12.0f, 12.0f), stream);
                alhc[key] = picture;
            }
        }
        finally
        {
            Monitor.Exit(alhc);
        }
        return picture;
    }
    /// <summary>
    /// Returns the highest item index whose threshold the current value passes, or -1 for blank or
    /// error values or when any step throws. For thresholds [0,33,67] and value 50 with strict
    /// comparison: 50&gt;67 fails, then 50&gt;33 passes, so the result is 1.
    /// </summary>
    private int FindRangeIndex()
    {
        ChartItem item;
        int index;
        ChartItem current;
        double threshold;
        try
        {
            ArrayList values = new ArrayList();
            System.Collections.IEnumerator enumerator = algx.ogh().GetEnumerator();
            try
            {
                for (; enumerator.MoveNext(); )
                {
                    item = (ChartItem)enumerator.Current;
                    if (item.jwv() == null) continue;
                    object value = LayoutElementBase.__n5feceb66ffc86f38d952786c(algz, item, alha, algy);
                    values.Add(value);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            index = algx.ogh().Count - 1;
            for (; index >= 0; )
            {
                current = algx.ogh().aswm(index);
                threshold = (double)values[index];
                if (algz.tpj() == ItemKind.Blank)
                {
                    return -1;
                }
                if (algz.tpj() == ItemKind.Error)
                {
                    return -1;
                }
                // Items flagged by jwx pass when the value equals the threshold, and all other
                // items need a strictly greater value.
                if (current.jwx())
                {
                    if (algz.tpu() >= threshold)
                    {
                        return index;
                    }
                }
                else if (algz.tpu() > threshold)
                {
                    return index;
                }
                index--;
            }
        }
        catch
        {
            return -1;
        }
        // Returns 0 when no threshold passes.
        return 0;
    }
    public override GraphicsContext BuildLayout(RectangleF bounds, double[] scales, Alignment alignment)
    {
        int count = algx.ogh().Count;
        int index = FindRangeIndex();
        if (index == -1)
        {
            return null;
        }
        if (algx.ogl())
        {
            // Flips the index for reversed order. With 3 items, index 0 becomes 2 and index 1
            // stays 1.
            index = count - 1 - index;
        }
        PictureData picture = null;
        if (algx.ogi() != CellArea.Custom)
        {
            picture = GetPicture(algx.ogi(), index);
        }
        else if (algx.ogg().azse(index).jwh() != CellArea.NoIcons)
        {
            picture = GetPicture(algx.ogg().azse(index).jwh(), algx.ogg().azse(index).jwg());
        }
        GraphicsContext container = new GraphicsContext();
        GraphicsContext image = new GraphicsContext();
        if (picture == null)
        {
            // With no icon the empty container is still returned, unlike the null returned for an
            // index of -1.
            return container;
        }
        ((ElementWriter)image).__n5ef6fdf32513aa7cd11f72be(picture);
        // The smaller of the two scales is used for both axes, which keeps the square icon square.
        float scale = (float)System.Math.Min(scales[0], scales[1]);
        float top;
        float left = bounds.Left;
        if (alignment == Alignment.Center)
        {
            // Centers the 12-unit icon vertically. For bounds from 0 to 20 at scale 1, top = 10 -
            // 6 = 4.
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        }
        else if (alignment != Alignment.Top)
        {
            // Any alignment other than Center or Top puts the icon at the bottom, one unit above
            // the lower edge.
            top = bounds.Bottom - 12f * scale - 1f;
        }
        else
        {
            top = bounds.Top;
        }
        if (!algx.ogk())
        {
            // When ogk is false the icon is centered across the width. Otherwise it stays at the
            // left edge.
            left = bounds.Left + bounds.Width / 2f - 6f * scale;
        }
        // The icon is scaled and moved to (left, top), then nested in a container built from the
        // cell bounds.
        image.__n454f63ac30c8322997ef025e(new Matrix2D(scale, 0f, 0f, scale, left, top));
        container.__n454f63ac30c8322997ef025e(RectangleConverter.__n1253e9373e781b7500266caa(bounds));
        ((ElementWriter)container).__n5ef6fdf32513aa7cd11f72be(image);
        return container;
    }
    public override bool HasContent()
    {
        return algx.ogk();
    }
    static ShapeRenderer()
    {
    }
}
