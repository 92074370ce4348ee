/// <summary>
/// Picks one list item by comparing an expression against per-item thresholds, then builds a small
/// PNG marker for it and positions it inside given bounds. ArrangeItemMarkers calls FindItemIndex,
/// may mirror the index, creates the marker graphic and nests it in scaled and translated
/// transforms. The static image table is shared by every instance and locked on access.
/// </summary>
internal class ThumbnailPainter : ItemRendererBase {
    private static System.Collections.Hashtable imageCache;
    private ListProvider listProvider;
    private ItemFormatter formatter;
    private Expression expression;
    private OutputSink output;

    public ThumbnailPainter(ListProvider list, ItemFormatter formatter, Expression expression, OutputSink output)
        : base() {
        // The table is static, so only the first constructed instance creates it and later
        // instances reuse it.
        if (ThumbnailPainter.imageCache == null) {
            ThumbnailPainter.imageCache = new System.Collections.Hashtable();
        }
        this.listProvider = list;
        this.formatter = formatter;
        this.expression = expression;
        this.output = output;
    }
    private System.Drawing.Image GetCachedImage(ItemKind kind) {
        lock (ThumbnailPainter.imageCache) {
            System.Drawing.Image image = (System.Drawing.Image)ThumbnailPainter.imageCache[kind];
            if (image != null) {
                return image;
            }
            ThumbnailPainter.imageCache[kind] = image;
            return image;
        }
    }
    private PngGraphic CreateMarkerGraphic(ItemKind kind, int index) {
        this.GetCachedImage(kind);
        // A new 16 by 16 bitmap is encoded as PNG into an in-memory stream, which becomes a
        // graphic at the origin sized 12 by 12 units, the size the layout below assumes.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        PngGraphic graphic = PngGraphic.__nd6d824abba4afde81129c71d(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), stream);
        return graphic;
    }
    private int FindItemIndex() {
        // Both lists stay aligned with the provider's items: an item with no iku() gets a null
        // threshold, so the backward scan skips it.
        System.Collections.ArrayList thresholds = new System.Collections.ArrayList();
        System.Collections.ArrayList records = new System.Collections.ArrayList();
        try {
            foreach (ItemRecord item in this.listProvider.mtr()) {
                records.Add(item);
                if (item.iku() == null) {
                    thresholds.Add(null);
                    continue;
                }
                object threshold = ItemRendererBase.__n5feceb66ffc86f38d952786c(this.expression, item, this.output, this.formatter);
                thresholds.Add(threshold);
            }
            int index = this.listProvider.mtr().Count - 1;
            // Returns the last item whose threshold the expression's sbl() reaches, inclusively
            // when ikw() is true. For thresholds [null, 10, 20], sbl() of 15 and ikw() false,
            // index 2 fails 15 > 20 and index 1 passes 15 > 10, so 1 is returned.
            for (; index >= 0; index--) {
                ItemRecord item = (ItemRecord)records[index];
                if (thresholds[index] == null) {
                    continue;
                }
                double threshold = (double)thresholds[index];
                if (this.expression.sba() == ItemMode.Error || this.expression.sba() == ItemMode.Blank) {
                    return -1;
                }
                if (item.ikw()) {
                    if (this.expression.sbl() >= threshold) {
                        return index;
                    }
                } else if (this.expression.sbl() > threshold) {
                    return index;
                }
            }
            return 0;
        } catch {
            return -1;
        }
    }
    public override RenderTransform ArrangeItemMarkers(System.Drawing.RectangleF bounds, double[] scales, Direction direction) {
        int count = this.listProvider.mtr().Count;
        int index = this.FindItemIndex();
        if (index == -1) {
            return null;
        }
        if (!this.listProvider.mtv()) {
            // Mirrors the index when mtv() is false: with 5 items, index 1 becomes 3.
            index = count - 1 - index;
        }
        PngGraphic graphic = null;
        if (this.listProvider.mts() != ItemKind.Custom) {
            graphic = this.CreateMarkerGraphic(this.listProvider.mts(), index);
        } else if (this.listProvider.mtq().ayas(index).ikg() != ItemKind.None) {
            // The chosen item's kind is passed to the provider's mtr before mts() is read for the
            // marker.
            this.listProvider.mtr(this.listProvider.mtq().ayas(index).ikg());
            graphic = this.CreateMarkerGraphic(this.listProvider.mts(), index);
        }
        RenderTransform result = new RenderTransform();
        RenderTransform marker = new RenderTransform();
        if (graphic == null) {
            return result;
        }
        ((IDrawingContainer)marker).__n29db0c6782dbd5000559ef4d((IDrawable)graphic);
        // Uses the smaller of the first two scale factors, so scales needs at least two entries.
        float scale = (float)System.Math.Min(scales[0], scales[1]);
        float top = 0f;
        float left = bounds.Left;
        if (direction == Direction.Middle) {
            // Centers the 12-unit marker vertically: bounds from 0 to 40 with scale 2 give 20 - 12
            // = 8.
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        } else if (direction == Direction.Top) {
            top = bounds.Top;
        } else {
            top = bounds.Bottom - 12f * scale - 1f;
        }
        if (!this.listProvider.mtu()) {
            // When mtu() is false the marker is centered horizontally; otherwise it stays at the
            // left edge.
            left = bounds.Left + bounds.Width / 2f - 6f * scale;
        }
        marker.__nd6d824abba4afde81129c71d(new MatrixTransform(scale, 0f, 0f, scale, left, top));
        result.__nd6d824abba4afde81129c71d(BoundsConverter.__n8c1f1046219ddd216a023f79(bounds));
        ((IDrawingContainer)result).__n29db0c6782dbd5000559ef4d((IDrawable)marker);
        return result;
    }
    public override bool IsEnabled() {
        return this.listProvider.mtu();
    }
}
