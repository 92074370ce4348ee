/*
 * Draws a threshold icon for a cell: the cell's numeric value is compared against the evaluated
 * threshold of each series item to pick an icon position. The constructor loads a shared resource
 * table and image cache once, on the first instance. Draw calls FindThresholdIndex, adjusts the
 * index for reversed order, and resolves it to a picture through GetPicture. That picture is then
 * scaled and placed inside the cell bounds according to vertical alignment and whether the value
 * is also shown.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Paints the threshold icon of a cell value.
/// </summary>
internal class ChartPainter2 : ChartPainter
{
    /// <summary>
    /// Static, so it is shared by every instance; it is set only by the first constructor call.
    /// </summary>
    private static RecordTable streamStore;
    /// <summary>
    /// Maps a category-and-index key to a decoded Picture, so each icon image is read from the
    /// resource table once.
    /// </summary>
    private static Hashtable imageCache;

    private ArgumentList series;
    private ObjectDecoder style;
    private Cell5 metrics;
    private CellRange4 context;

    public ChartPainter2(ArgumentList series, ObjectDecoder style, Cell5 metrics, CellRange4 context)
    {
        if (streamStore == null)
        {
            streamStore = RecordTable.Load(ResourceLoader.GetStream(RecordTableEnumerator.DecodeString("", 13)));
            imageCache = new Hashtable();
        }
        this.series = series;
        this.style = style;
        this.metrics = metrics;
        this.context = context;
    }

    #region Methods

    /// <summary>
    /// The key joins the category name and index with a separator string. On a cache miss, the
    /// blob's bytes are read in full and decoded into a 12 by 12 picture at the origin.
    /// </summary>
    private Picture GetPicture(ValueCategory category, int index)
    {
        string key = string.Concat(new object[]
        {
            FormulaPrinter.GetCategoryName(category),
            RecordTableEnumerator.DecodeString("", 18),
            index,
            RecordTableEnumerator.DecodeString("", 18)
        });
        Picture p = (Picture)imageCache[key];

        lock (imageCache)
        {
            if (p == null)
            {
                BlobInfo blob = streamStore.Find(key);
                BinaryReader reader = new BinaryReader(streamStore.GetStream(blob));

                byte[] content = new byte[(int)blob.GetSize()];
                reader.Read(content, 0, content.Length);

                MemoryStream strm = new MemoryStream(content);
                p = Picture.FromStream(new PointF(0f, 0f), new SizeF(12f, 12f), strm);

                imageCache[key] = p;
            }
        }

        return p;
    }

    /// <summary>
    /// Each item's threshold is evaluated first. The scan then runs from the last item to the first
    /// and returns the first index whose threshold the value meets. Inclusive items use &gt;= and
    /// others use &gt;. For example, with thresholds 0, 33 and 67 and a value of 50, index 2 fails
    /// and index 1 matches. If nothing matches the result is 0, and a blank or error value, or any
    /// exception, gives -1.
    /// </summary>
    private int FindThresholdIndex()
    {
        ArrayList values = new ArrayList();
        try
        {
            foreach (CellValue5 item in series.GetItems())
            {
                if (item.GetData() != null)
                {
                    values.Add(ChartPainter.Evaluate(metrics, item, context, style));
                }
            }

            for (int i = series.GetItems().Count - 1; i >= 0; i--)
            {
                CellValue5 item = series.GetItems().GetItem(i);
                double threshold = (double)values[i];

                if (metrics.GetValueKind() == CellKind6.Blank || metrics.GetValueKind() == CellKind6.Error)
                {
                    return -1;
                }

                if (item.IsInclusive())
                {
                    if (metrics.DoubleValue >= threshold)
                    {
                        return i;
                    }
                }
                else if (metrics.DoubleValue > threshold)
                {
                    return i;
                }
            }

            return 0;
        }
        catch
        {
            return -1;
        }
    }

    public override Layer Draw(RectangleF bounds, double[] scale, FillKind2 alignment)
    {
        int count = series.GetItems().Count;
        int index = FindThresholdIndex();
        if (index == -1)
        {
            return null;
        }

        // Reversal mirrors the position, so with 3 items, index 0 becomes 2.
        if (series.IsReversed())
        {
            index = count - 1 - index;
        }

        Picture cachedPicture = null;
        // Built-in icon sets use the position directly. Custom sets look up the icon at that
        // position and use its own category and index, and a NoIcons entry leaves the picture
        // null.
        if (series.GetCategory() != ValueCategory.Custom)
        {
            cachedPicture = GetPicture(series.GetCategory(), index);
        }
        else if (series.GetIcons().GetIcon(index).GetCategory() != ValueCategory.NoIcons)
        {
            cachedPicture = GetPicture(series.GetIcons().GetIcon(index).GetCategory(), series.GetIcons().GetIcon(index).GetIndex());
        }

        Layer layer = new Layer();
        Layer iconLayer = new Layer();
        // With no picture the result is an empty layer, unlike the null returned when no threshold
        // applies.
        if (cachedPicture == null)
        {
            return layer;
        }

        iconLayer.Add(cachedPicture);
        // The smaller of the two scales keeps the icon square; 12 is the icon size and 6 half of
        // it. Center alignment puts the icon's midline on the bounds' midline, and any alignment
        // other than Center or Top sits it 1 unit above the bottom edge.
        float factor = (float)Math.Min(scale[0], scale[1]);
        float top = 0f;
        float left = bounds.Left;

        if (alignment == FillKind2.Center)
        {
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * factor;
        }
        else if (alignment != FillKind2.Top)
        {
            top = bounds.Bottom - 12f * factor - 1f;
        }
        else
        {
            top = bounds.Top;
        }

        // When the value is not shown, the icon is centred horizontally; otherwise it stays at the
        // left edge.
        if (!series.ShowValue())
        {
            left = bounds.Left + bounds.Width / 2f - 6f * factor;
        }

        iconLayer.SetTransform(new TransformMatrix(factor, 0f, 0f, factor, left, top));
        // Clipping to the bounds keeps a scaled icon from drawing outside the cell.
        layer.SetClip(PathContainer.FromRectangle(bounds));
        layer.Add(iconLayer);
        return layer;
    }

    public override bool HasLegend()
    {
        return series.ShowValue();
    }
    #endregion
}
