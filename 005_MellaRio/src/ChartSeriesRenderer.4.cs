/*
 * Produces the shape for a chart series' symbol. It finds a point index from the series values
 * against the axis set and chooses a symbol type from the series or from that point. It then loads
 * a picture for that type and index from a shared resource store and places it in the bounds,
 * scaled and aligned by label position. The resource store and the picture cache are static, so
 * every renderer shares them once the first constructor has created them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartSeriesRenderer : SeriesRendererBase
{
    private SeriesSource series;
    private ChartStyle style;
    private ChartAxisSet axisSet;
    private RenderOptions options;
    private static StringEncoder resources;
    private static Hashtable pictureCache;

    public ChartSeriesRenderer(SeriesSource series, ChartStyle style, ChartAxisSet axisSet, RenderOptions options)
    {
        if (resources == null)
        {
            resources = StringEncoder.gjb(TextDecoder.azjk(RecordTableEnumerator.b("", 10)));
            pictureCache = new Hashtable();
        }
        this.series = series;
        this.style = style;
        this.axisSet = axisSet;
        this.options = options;
    }

    /// <summary>
    /// Pictures are keyed by the field-type string, the index and a trailing comma, so one type and
    /// index reuse a single cached picture. On a miss, gos() sizes a buffer, the entry's bytes are
    /// read into a stream, and a 12 by 12 picture at the origin is built and stored.
    /// </summary>
    private PictureObject GetSymbolPicture(ChartFieldType fieldType, int index)
    {
        string symbolPicture = CacheKeyFactory.hks(fieldType) + "," + index + ",";
        PictureObject picture = (PictureObject)pictureCache[symbolPicture];
        lock (pictureCache)
        {
            if (picture != null)
            {
                return picture;
            }
            RecordReference imageFile = resources.glb(symbolPicture);
            BinaryReader binaryReader = new BinaryReader(resources.gki(imageFile));
            byte[] buffer = new byte[imageFile.gos()];
            binaryReader.Read(buffer, 0, buffer.Length);
            MemoryStream stream = new MemoryStream(buffer);
            picture = PictureObject.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
            pictureCache[symbolPicture] = picture;
            return picture;
        }
    }

    /// <summary>
    /// Values are collected per point, with null where jvo() is null, so list positions match point
    /// indexes. The scan runs backwards and returns the first index whose value is below tnl(), or
    /// at or below it when jvq() is set. With values [5, null, 2] and tnl() of 3 it returns 2; with
    /// tnl() of 1 nothing matches and it returns 0.
    /// </summary>
    private int FindLastPointIndex()
    {
        ArrayList values = new ArrayList();
        try
        {
            foreach (SeriesPoint point in series.oeq())
            {
                if (point.jvo() != null)
                {
                    object value = SeriesRendererBase.__n5feceb66ffc86f38d952786c(axisSet, point, options, style);
                    values.Add(value);
                }
                else
                {
                    values.Add(null);
                }
            }
            for (int index = series.oeq().Count - 1; index >= 0; index--)
            {
                SeriesPoint point = series.oeq().assu(index);
                if (values[index] == null)
                {
                    continue;
                }
                double value = (double)values[index];
                // Radar and polar charts yield -1 at the first non-null value, as does any
                // exception, which makes BuildShapes return null.
                if (axisSet.tna() == PointKind.Radar || axisSet.tna() == PointKind.Polar)
                {
                    return -1;
                }
                if (point.jvq())
                {
                    if (axisSet.tnl() >= value)
                    {
                        return index;
                    }
                }
                else if (axisSet.tnl() > value)
                {
                    return index;
                }
            }
            return 0;
        }
        catch
        {
            return -1;
        }
    }

    public override GraphicsState BuildShapes(RectangleF bounds, double[] scales, LabelPosition position)
    {
        int count = series.oeq().Count;
        int index = FindLastPointIndex();
        if (index == -1)
        {
            return null;
        }
        // A reversed series mirrors the index: with 5 points, index 1 becomes 5 - 1 - 1 = 3.
        if (series.oeu())
        {
            index = count - 1 - index;
        }
        PictureObject picture = null;
        // A series-level symbol type wins unless it is Automatic; in that case the point's own
        // type is used, with its juz() value as the picture index.
        if (series.oer() != ChartFieldType.Automatic)
        {
            picture = GetSymbolPicture(series.oer(), index);
        }
        else if (series.oep().azog(index).jva() != ChartFieldType.None)
        {
            picture = GetSymbolPicture(series.oep().azog(index).jva(), series.oep().azog(index).juz());
        }
        GraphicsState group = new GraphicsState();
        GraphicsState symbol = new GraphicsState();
        if (picture != null)
        {
            symbol.__n5ef6fdf32513aa7cd11f72be(picture);
            // The picture is 12 units square, so 6 * scale is half its size. With Top 0, Bottom 40
            // and scale 2, a horizontal label puts the symbol at 20 - 12 = 8, centred. Any
            // position other than Top puts it 1 unit above the bottom.
            float scale = (float)Math.Min(scales[0], scales[1]);
            float top = 0f;
            float left = bounds.Left;
            if (position == LabelPosition.Horizontal)
            {
                top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
            }
            else if (position != LabelPosition.Top)
            {
                top = bounds.Bottom - 12f * scale - 1f;
            }
            else
            {
                top = bounds.Top;
            }
            if (!series.oet())
            {
                left = bounds.Left + bounds.Width / 2f - 6f * scale;
            }
            symbol.__n454f63ac30c8322997ef025e(new ShapeTransform(scale, 0f, 0f, scale, left, top));
            group.__n454f63ac30c8322997ef025e(GeometryHelper.__n1253e9373e781b7500266caa(bounds));
            group.__n5ef6fdf32513aa7cd11f72be(symbol);
        }
        return group;
    }

    public override bool IsVisible()
    {
        return series.oet();
    }
}
