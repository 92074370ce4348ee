using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class ToolbarItemRenderer : ToolbarRendererBase
{
    private IToolbarModel model;
    private ItemTheme theme;
    private LayoutMetrics metrics;
    private IToolbarHost host;
    /// <summary>
    /// Shared by every instance of the renderer; the first constructor call creates it, and later
    /// instances reuse it.
    /// </summary>
    private static Hashtable imageCache;

    public ToolbarItemRenderer(IToolbarModel model, ItemTheme theme, LayoutMetrics metrics, IToolbarHost host)
    {
        if (imageCache == null)
        {
            imageCache = new Hashtable();
        }
        this.model = model;
        this.theme = theme;
        this.metrics = metrics;
        this.host = host;
    }

    private Image GetCachedImage(ItemKind kind)
    {
        Image img = (Image) imageCache[kind];
        lock (imageCache)
        {
            if (img == null)
            {
                imageCache[kind] = img;
            }
        }
        return img;
    }

    private Glyph CreateGlyph(ItemKind kind, int index)
    {
        this.GetCachedImage(kind);
        Bitmap image = new Bitmap(0x10, 0x10);
        MemoryStream imageOutputStream = new MemoryStream();
        image.Save(imageOutputStream, System.Drawing.Imaging.ImageFormat.Png);
        return Glyph.__n7b1a278f5abe8e9da907fc9c(new PointF(0f, 0f), new SizeF(12f, 12f), imageOutputStream);
    }

    /// <summary>
    /// Gets a value from the base helper for each item whose iht() is non-null, then walks the
    /// items from last to first. It returns the first index whose value metrics.rxy() exceeds, or
    /// equals when ihv() is true. For example, with values [null, 2.0, 5.0] and rxy() = 3, index 2
    /// fails (3 &gt; 5 is false) and index 1 is returned.
    /// </summary>
    private int FindActiveIndex()
    {
        ArrayList list = new ArrayList();
        ArrayList items = new ArrayList();
        try
        {
            foreach (ToolbarItem item in this.model.mqn())
            {
                items.Add(item);
                if (item.iht() != null)
                {
                    object obj2 = ToolbarRendererBase.__n5feceb66ffc86f38d952786c(this.metrics, item, this.host, this.theme);
                    list.Add(obj2);
                }
                else
                {
                    // The null placeholder keeps list aligned index-for-index with items.
                    list.Add(null);
                }
            }
            int num = this.model.mqn().Count - 1;
            while (num >= 0)
            {
                ToolbarItem item2 = (ToolbarItem) items[num];
                if (list[num] == null)
                {
                    num--;
                    continue;
                }
                double num2 = (double) list[num];
                // This check runs only on reaching an item that has a value, so a model with no
                // valued items returns 0 whatever the state.
                if ((this.metrics.rxn() == ItemState.Collapsed) || (this.metrics.rxn() == ItemState.Hidden))
                {
                    return -1;
                }
                if (item2.ihv() ? (this.metrics.rxy() >= num2) : (this.metrics.rxy() > num2))
                {
                    return num;
                }
                num--;
            }
            return 0;
        }
        catch
        {
            // Any exception while reading items or values yields -1, which BuildLayout treats as
            // "draw nothing".
            return -1;
        }
    }

    public override LayoutResult BuildLayout(RectangleF bounds, double[] scales, LayoutMode mode)
    {
        Glyph image;
        int num = this.model.mqn().Count;
        int num2 = this.FindActiveIndex();
        if (num2 == -1)
        {
            // A null result means no layout at all, while a missing glyph below still yields an
            // empty LayoutResult.
            return null;
        }
        if (!this.model.mqr())
        {
            // Mirrors the index when mqr() is false: with 5 items, index 1 becomes 3.
            num2 = (num - 1) - num2;
        }
        if (this.model.mqo() != ItemKind.Inherit)
        {
            image = this.CreateGlyph(this.model.mqo(), num2);
        }
        else if (this.model.mqm().axus(num2).ihf() == ItemKind.None)
        {
            image = null;
        }
        else
        {
            // Stores the per-item kind into the model first, so the following mqo() call returns
            // it.
            this.model.mqn(this.model.mqm().axus(num2).ihf());
            image = this.CreateGlyph(this.model.mqo(), num2);
        }
        LayoutResult result = new LayoutResult();
        LayoutResult layer = new LayoutResult();
        if (image != null)
        {
            layer.__nd6d824abba4afde81129c71d(image);
            // The smaller scale keeps the 12-unit glyph square.
            float scale = (float) Math.Min(scales[0], scales[1]);
            float top;
            if (mode == LayoutMode.Center)
            {
                // Centres the glyph vertically: top 0, bottom 40 and scale 2 give 20 - 12 = 8.
                top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
            }
            else if (mode == LayoutMode.Top)
            {
                top = bounds.Top;
            }
            else
            {
                // Bottom alignment leaves a 1-unit gap above the lower edge.
                top = (bounds.Bottom - (12f * scale)) - 1f;
            }
            float left = bounds.Left;
            if (!this.model.mqq())
            {
                // When mqq() is false, the glyph is centred horizontally instead of left-aligned.
                left = (bounds.Left + (bounds.Width / 2f)) - (6f * scale);
            }
            layer.__n7b1a278f5abe8e9da907fc9c(new AffineMatrix(scale, 0f, 0f, scale, left, top));
            // The clip limits the glyph layer to the supplied bounds.
            result.__n7b1a278f5abe8e9da907fc9c(new ClipRegion(bounds));
            result.__nd6d824abba4afde81129c71d(layer);
        }
        return result;
    }

    public override bool IsActive()
    {
        return this.model.mqq();
    }
}
