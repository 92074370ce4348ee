internal partial class MarkerImageRenderer : SeriesRendererBase
{
    /// <summary>
    /// Stores the series, context, scale and theme that FindMarkerIndex and RenderMarker read
    /// later, and creates the image cache only when ajrf is null.
    /// </summary>
    public MarkerImageRenderer(ChartSeries group, RenderContext fmt, ChartScale xFct, RenderTheme sheet)
    {
        if (ajrf == null)
        {
            imageCache = new System.Collections.Hashtable();
        }
        series = group;
        context = fmt;
        scale = xFct;
        theme = sheet;
    }
    /// <summary>
    /// Reads the cached image for a marker kind outside the lock, then inside the lock writes the
    /// entry back when the read gave null; the value read is what gets returned.
    /// </summary>
    System.Drawing.Image GetImage(MarkerKind drawType)
    {

        System.Drawing.Image image = (System.Drawing.Image)imageCache[drawType];
        lock (imageCache)
        {
            if (image == null)
            {
                imageCache[drawType] = image;
            }
        }

        return image;
    }

    MarkerImage CreateMarkerImage(MarkerKind type, int i)
    {
        System.Drawing.Image image = GetImage(type);
        // A 16x16 bitmap is encoded as PNG into a memory stream and wrapped as a 12x12 marker at
        // the origin; RenderMarker's 6 and 12 offsets are the half and full sizes of this 12-unit
        // marker.
        System.Drawing.Bitmap bt = new System.Drawing.Bitmap(16,16);
        System.IO.MemoryStream ms = new System.IO.MemoryStream();
        bt.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

        MarkerImage texture = MarkerImage.__nd6d824abba4afde81129c71d(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF(12, 12), ms);

        return texture;
    }

    /// <summary>
    /// Returns the index of the last point, walking backwards, whose computed value passes the
    /// scale comparison. It returns -1 for Date or Category scales or on any exception, and 0 when
    /// no point matches.
    /// </summary>
    int FindMarkerIndex()
    {
        System.Collections.ArrayList tDs = new System.Collections.ArrayList();
        System.Collections.ArrayList pts = new System.Collections.ArrayList();
        try
        {
            foreach (DataPoint sf2 in series.mua())
            {
                pts.Add(sf2);
                if (sf2.ilg() != null)
                {
                    double tre = SeriesRendererBase.__n5feceb66ffc86f38d952786c(scale, sf2, theme, context);
                    tDs.Add(tre);
                }
            }
            // Values are added only for points whose ilg() is non-null, so if fewer values than
            // points exist, tDs[ii] throws and the catch returns -1.
            var ii = series.mua().Count - 1;
            pts.Reverse();
            foreach (DataPoint sf2 in pts)
            {
                var t = (double)tDs[ii];
                if (scale.sbj() == ScaleMode.Date)
                {
                    return -1;
                }
                if (scale.sbj() == ScaleMode.Category)
                {
                    return -1;
                }
                // With sbu() = 5 and t = 5, an ili() point matches because 5 >= 5, while any other
                // point does not, since 5 <= 5.
                if (sf2.ili())
                {
                    if (scale.sbu() >= t)
                    {
                        return ii;
                    }
                }
                else
                {
                    if (!(scale.sbu() <= t))
                    {
                        return ii;
                    }
                }
                ii -= 1;
            }
            return 0;
        }
        catch
        {
            return -1;
        }
    }

    public override DrawingGroup RenderMarker(System.Drawing.RectangleF rectangle_0, double[] data, Alignment textAlignment)
    {
        int total = series.mua().Count;

        int tdatac = FindMarkerIndex();
        if (tdatac == -1)
            return null;

        // 倒置的问题
        if (!series.mue())
        {
            // The index is mirrored when mue() is false: with 10 points, index 2 becomes 7.
            tdatac = total - 1 - tdatac;
        }

        DrawingGroup geoPath = new DrawingGroup();

        DrawingGroup litePath = new DrawingGroup();
        MarkerImage texture = null;

        if (series.mub() == MarkerKind.Automatic)
        {
            // In Automatic mode the kind comes from the point at tdatac; if it is None, no texture
            // is built and an empty group is returned.
            if (series.mtz().aycc(tdatac).iks() != MarkerKind.None)
            {
                series.mua(series.mtz().aycc(tdatac).iks());
                texture = CreateMarkerImage(series.mub(), tdatac);
            }
        }
        else
        {
            texture = CreateMarkerImage(series.mub(), tdatac);
        }

        if (texture != null)
        {
            litePath.__n29db0c6782dbd5000559ef4d(texture);
            // The smaller of the two factors scales both axes, so the marker stays square.
            float num = (float)System.Math.Min(data[0], data[1]);
            float y = 0;
            double x = rectangle_0.Left;
            if (textAlignment == Alignment.Center)
            {
                // Example: Top 0, Bottom 40 and num 2 give y = 20 - 12 = 8, so the 24-unit marker
                // spans 8 to 32.
                y = (rectangle_0.Top + rectangle_0.Bottom) / 2 - 6 * num;
            }
            else if (textAlignment == Alignment.Top)
            {
                y = rectangle_0.Top;
            }
            else
            {
                y = rectangle_0.Bottom - 12 * num - 1;
            }
            if (!series.mud())
            {
                // When mud() is false, the marker is centered horizontally; otherwise it sits at
                // the left edge.
                x = rectangle_0.Left + rectangle_0.Width / 2 - 6 * num;
            }

            litePath.__nd6d824abba4afde81129c71d(new ImageTransform(num, 0, 0, num, (float)x, y));

            // The group holds the rectangle geometry, with the transformed marker as its child.
            geoPath.__nd6d824abba4afde81129c71d(RectangleGeometry.__n8c1f1046219ddd216a023f79(rectangle_0));
            geoPath.__n29db0c6782dbd5000559ef4d(litePath);
        }

        return geoPath;
    }

    public override bool ShouldRender()
    {
        return series.mud();
    }
}
