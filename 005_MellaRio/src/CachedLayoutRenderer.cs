internal partial class CachedLayoutRenderer : BaseRenderer
{
    public CachedLayoutRenderer(ItemProvider apointInfo,
        CHARTFBI chartFromat, Comparand variableDic, XlsOfficeDrawing officeDrawing)
    {
        if (sharedCache == null)
        {
            ps = new System.Collections.Hashtable();
        }
        this.xlsPicFormula = apointInfo;
        this.internalPopChartFromat = chartFromat;
        this.variableDic = variableDic;
        this.officeDrawing = officeDrawing;
    }
    private System.Drawing.Image GetCachedImage(ItemKind type)
    {
        System.Drawing.Image image = (System.Drawing.Image)ps[type];
        lock (ps)
        {
            if (image == null)
            {
                ps[type] = image;
            }
        }
        return image;
    }
    private Marker CreateMarker(ItemKind type, int pictureIndex)
    {
        GetCachedImage(type);
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        Marker image = Marker.Create
            (new System.Drawing.PointF(0, 0), new System.Drawing.SizeF(12, 12), stream);
        return image;
    }
    /// <summary>
    /// Measures each item that has a value and stores null for the rest, so the widths stay in step
    /// with the records by index. It then walks from the last index down and returns the first
    /// index whose width the comparand value exceeds (or equals, for a primary item). It returns -1
    /// for Stretch or Fill mode, or if anything throws. Example: widths 10, 20, 30 and value 25
    /// with no primary items gives index 1.
    /// </summary>
    private int FindMarkerIndex()
    {
        System.Collections.ArrayList widths = new System.Collections.ArrayList();
        System.Collections.ArrayList records = new System.Collections.ArrayList();
        try
        {
            foreach (Item pictureData in xlsPicFormula.GetItems())
            {
                records.Add(pictureData);
                if (pictureData.GetValue() != null)
                {
                    object item = BaseRenderer.MeasureItem
                        (variableDic, pictureData, officeDrawing, internalPopChartFromat);
                    widths.Add(item);
                }
                else
                {
                    widths.Add(null);
                }
            }
            int defaultCount = xlsPicFormula.GetItems().Count - 1;
            for (; defaultCount >= 0; defaultCount--)
            {
                Item pictureData = (Item)records[defaultCount];
                if (widths[defaultCount] == null)
                {
                    continue;
                }
                // The measured value is unboxed as a double, so any other result type throws and
                // ends in the catch, which returns -1.
                double defaultWidth = (double)widths[defaultCount];
                // The mode is only checked once a measured item is reached, so if every item has a
                // null value the method returns 0 even in Stretch or Fill mode.
                if (variableDic.GetMode() == LayoutMode.Stretch
                    || variableDic.GetMode() == LayoutMode.Fill)
                {
                    return -1;
                }
                if (pictureData.IsPrimary())
                {
                    if (variableDic.GetValue() >= defaultWidth)
                    {
                        return defaultCount;
                    }
                }
                else if (variableDic.GetValue() > defaultWidth)
                {
                    return defaultCount;
                }
            }
            // No threshold was met, or the list is empty.
            return 0;
        }
        catch
        {
            return -1;
        }
    }
    /// <summary>
    /// Picks a marker index, builds a 12 by 12 marker and places it in the rectangle, scaled by the
    /// smaller of the two sizes. Returns null when no index applies, and an empty result when no
    /// marker is made.
    /// </summary>
    public override LayoutResult ComputeLayout
        (System.Drawing.RectangleF rect, double[] strSize, LayoutPhase valRowCalc)
    {
        int count = xlsPicFormula.GetItems().Count;
        int tranIndex = FindMarkerIndex();
        if (tranIndex == -1)
        {
            return null;
        }
        if (!xlsPicFormula.KeepsOrder())
        {
            // The index is mirrored when the provider does not keep order: with 5 items, index 1
            // becomes 3.
            tranIndex = count - 1 - tranIndex;
        }
        Marker image = null;
        if (xlsPicFormula.GetKind() != ItemKind.Custom)
        {
            image = CreateMarker(xlsPicFormula.GetKind(), tranIndex);
        }
        else if (xlsPicFormula.GetSource().GetItem(tranIndex).GetKind() != ItemKind.None)
        {
            xlsPicFormula.ApplyKind
                (xlsPicFormula.GetSource().GetItem(tranIndex).GetKind());
            image = CreateMarker(xlsPicFormula.GetKind(), tranIndex);
        }
        LayoutResult rect2 = new LayoutResult();
        LayoutResult trans = new LayoutResult();
        if (image == null)
        {
            return rect2;
        }
        trans.AddChild(image);
        float height = (float)System.Math.Min(strSize[0], strSize[1]);
        float y;
        float x = rect.Left;
        if (valRowCalc == LayoutPhase.Middle)
        {
            // The marker is 12 units tall before scaling, so 6 times height is half its drawn
            // height. For top 0, bottom 100 and height 2, Middle gives y 38 and the bottom case
            // gives 100 - 24 - 1 = 75.
            y = (rect.Top + rect.Bottom) / 2 - 6 * height;
        }
        else if (valRowCalc == LayoutPhase.Top)
        {
            y = rect.Top;
        }
        else
        {
            y = rect.Bottom - 12 * height - 1;
        }
        if (!xlsPicFormula.HasItems())
        {
            // With no items, the marker is also centred horizontally.
            x = rect.Left + rect.Width / 2 - 6 * height;
        }
        trans.SetTransform
            (new TransformMatrix(height, 0, 0, height, x, y));
        // The outer result clips to the rectangle, and the scaled marker sits inside it as a
        // child.
        rect2.SetClip
            (GeometryConverter.FromRectangle(rect));
        rect2.AddChild(trans);
        return rect2;
    }
    public override bool HasItems()
    {
        return xlsPicFormula.HasItems();
    }
}
