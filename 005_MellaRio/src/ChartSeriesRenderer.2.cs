/*
 * Chooses an icon for a cell by comparing its value with a list of thresholds and returns a canvas
 * that draws that icon inside the cell bounds. FindIconIndex works out one threshold per request
 * in the page cache, then scans from the last request downward for the first threshold the value
 * reaches. BuildShapes can mirror that index, takes the image either from a fixed icon set or from
 * per-page settings, and places a 12-unit image scaled by the smaller of the two scales. Icon
 * images are read from a resource archive shared by all instances and cached by key.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Picks the icon that matches a cell value and builds the shapes to draw it.
/// </summary>
internal class ChartSeriesRenderer : BasePainter
{
    #region === PRIVATE=variables ======================================
    private static PackageArchive iconArchive; // archive holding the icon images
    private static Hashtable iconCache;        // icons already loaded, by key

    private PageCache pageCache;
    private CalcEngine2 context;
    private CellValue8 cellValue;
    private CellRange4 range;
    #endregion

    public ChartSeriesRenderer(PageCache pageCache, CalcEngine2 context, CellValue8 cellValue, CellRange4 range)
    {
        // The archive and cache are created by the first constructor call and reused by every
        // later instance.
        if (iconArchive == null)
        {
            iconArchive = PackageArchive.Load(ResourceHelper.GetResourceStream(RecordTableEnumerator.b("", 19)));
            iconCache = new Hashtable();
        }
        this.pageCache = pageCache;
        this.context = context;
        this.cellValue = cellValue;
        this.range = range;
    }

    public override bool IsEnabled
    {
        get { return pageCache.IsEnabled; }
    }

    /// <summary>
    /// Loads an icon image once and keeps it in the cache.
    /// </summary>
    private ImageShape GetIcon(CellNumberFormat iconSet, int index)
    {
        // The cache key combines the icon set's name and the index with fixed strings, and the
        // same key names the part inside the archive.
        string key = string.Concat(FormatMappings.PatternTypeToName(iconSet), RecordTableEnumerator.b("", 1), index, RecordTableEnumerator.b("", 1));
        ImageShape icon = (ImageShape)iconCache[key];
        lock (iconCache)
        {
            // A missing icon is read in full from its archive part into memory, wrapped as a 12 by
            // 12 image and stored, so later calls with the same key reuse it.
            if (icon == null)
            {
                PackagePart part = iconArchive.GetPart(key);
                BinaryReader reader = new BinaryReader(iconArchive.GetPartStream(part));
                byte[] data = new byte[(int)part.Size];
                reader.Read(data, 0, data.Length);
                MemoryStream stream = new MemoryStream(data);
                icon = ImageShape.Create(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
                iconCache[key] = icon;
            }
        }
        return icon;
    }

    /// <summary>
    /// Finds the index of the threshold that the cell value reaches, -1 when no icon applies.
    /// </summary>
    private int FindIconIndex()
    {
        // Holds one entry per request, null where the request has no data, so positions match the
        // request indices used below.
        ArrayList thresholds = new ArrayList();
        try
        {
            foreach (CellValue6 request in pageCache.Requests)
            {
                if (request.Data != null)
                    thresholds.Add(BasePainter.GetThreshold(cellValue, request, range, context));
                else
                    thresholds.Add(null);
            }

            // Scanning from the top lets the highest reached threshold win; with thresholds 0, 33
            // and 67 and a value of 50, index 2 fails and index 1 is returned.
            for (int i = pageCache.Requests.Count - 1; i >= 0; i--)
            {
                CellValue6 request = pageCache.Requests.GetItem(i);
                if (thresholds[i] == null)
                    continue;
                double threshold = (double)thresholds[i];
                // Error and text values are only checked once a non-null threshold is found, and
                // then no icon is drawn.
                if (cellValue.GetValueKind2() == CellKind4.Error || cellValue.GetValueKind2() == CellKind4.Text)
                    return -1;

                // IsEnabled makes the test inclusive (>=); otherwise the value must be strictly
                // greater than the threshold.
                if (request.IsEnabled)
                {
                    if (cellValue.GetNumber() >= threshold)
                        return i;
                }
                else if (cellValue.GetNumber() > threshold)
                {
                    return i;
                }
            }
            // Reached when no threshold is met or none could be worked out, and the first icon is
            // used.
            return 0;
        }
        catch
        {
            // Any exception while the thresholds are worked out or compared suppresses the icon.
            return -1;
        }
    }

    public override Canvas3 BuildShapes(RectangleF bounds, double[] scales, TextAlignment3 alignment)
    {
        int count = pageCache.Requests.Count;
        int index = FindIconIndex();
        if (index == -1)
            return null;

        // IsBusy mirrors the index; with 3 requests, index 0 becomes 2 and index 2 becomes 0.
        if (pageCache.IsBusy)
            index = count - 1 - index;

        ImageShape icon = null;
        // A Custom set takes the icon set and icon index from the page at that index; NoIcons
        // there leaves icon null, and an empty canvas is returned.
        if (pageCache.PageSize != CellNumberFormat.Custom)
            icon = GetIcon(pageCache.PageSize, index);
        else if (pageCache.Pages.GetPage(index).IconSet != CellNumberFormat.NoIcons)
            icon = GetIcon(pageCache.Pages.GetPage(index).IconSet, pageCache.Pages.GetPage(index).IconIndex);

        Canvas3 canvas = new Canvas3();
        Canvas3 iconCanvas = new Canvas3();
        if (icon == null)
            return canvas;

        iconCanvas.AddChild(icon);
        // Scaling both axes by the smaller factor keeps the 12-unit icon square.
        float scale = (float)Math.Min(scales[0], scales[1]);
        float top;
        float left = bounds.Left;
        // Centered places the icon's middle on the cell's middle; for a cell from 0 to 40 at scale
        // 1, top is 20 - 6 = 14. Other alignments put the icon at the top, or its bottom edge 1
        // unit above the cell bottom.
        if (alignment == TextAlignment3.Center)
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        else if (alignment == TextAlignment3.Top)
            top = bounds.Top;
        else
            top = bounds.Bottom - 12f * scale - 1f;

        // When IsEnabled is false the icon is centred horizontally instead of starting at the left
        // edge.
        if (!pageCache.IsEnabled)
            left = bounds.Left + bounds.Width / 2f - 6f * scale;

        iconCanvas.SetTransform(new Transform(scale, 0f, 0f, scale, left, top));
        // Clipping to the cell bounds keeps a scaled icon from drawing past the cell.
        canvas.SetClip(GradientBrush.FromRectangle(bounds));
        canvas.AddChild(iconCanvas);
        return canvas;
    }
}
