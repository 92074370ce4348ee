/*
 * Draws a bar sparkline into a caller-supplied bitmap through a drawing context, and owns both
 * objects. The constructor lays out bar slots from the chart size and item count, then calls
 * ScaleData to pick a ChartDirection, collect bar values and build one positioned segment per
 * item. Render reads that state to fill each bar with theme colours, optionally draws a middle
 * axis, and returns the bitmap. Disposing the renderer also disposes that returned bitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class BarChartRenderer : IDisposable
{
    ChartTheme _quickChart;

    Bitmap _graphics;

    /// <summary>
    /// Every fill and the axis line are drawn through this context, which Render may flip
    /// vertically first.
    /// </summary>
    RenderContext _gFlip;

    ChartDirection _direction;

    int _widthAxisY;

    int _heightAxisX;

    int _chartHeight;

    int _chartWidth;

    float _eachSheetwidthExtra;

    float _eachCentreSheetWidth;

    float _categoryWidth;

    /// <summary>
    /// Holds one BarSegment per item, in input order, with its left x and value; Render draws from
    /// this list.
    /// </summary>
    ArrayList _locationWidth;

    /// <summary>
    /// Holds item values indexed like the input until sorted; Render reads its first and last slots
    /// as the extreme values.
    /// </summary>
    float[] _locationHeight;

    private bool _isDisposed = false;

    float _beginLocationWidth;

    internal BarChartRenderer(ChartTheme quickChart, ChartDatum[] category, int iWith, int iheight, Bitmap graphics, RenderContext gFlip)
    {
        int category_Length = category.Length;
        _quickChart = quickChart;
        // Subtracts half of the outer gap around the bars, rounded. For width 100 and 4 items:
        // 0.3*100/4 = 7.5 rounds to 8, giving 92.
        _widthAxisY = iWith - Convert.ToInt32(iWith * 0.3 - iWith * 0.3 / category_Length * (category_Length - 1));
        _heightAxisX = iheight - 8;
        _chartHeight = iheight;
        _chartWidth = iWith;
        _locationWidth = new ArrayList();
        _locationHeight = new float[category_Length];
        _graphics = graphics;
        _categoryWidth = _chartWidth * 0.7f / category_Length;
        _eachSheetwidthExtra = _chartWidth * 0.3f / category_Length;
        // Works out to half of _eachSheetwidthExtra. For width 100 and 4 items, each bar is 17.5
        // wide, the gap is 7.5 and the first bar starts at 3.75, so the last bar ends at 96.25.
        _eachCentreSheetWidth = Convert.ToSingle((_chartWidth * 0.3f - _chartWidth * 0.3f / category_Length * (category_Length - 1)) / 2f);
        _gFlip = gFlip;
        ScaleData(category);
    }

    private void ScaleData(ChartDatum[] data)
    {
        BarSegment segment;
        // The returned direction selects the vertical layout in Render. An unlisted value makes
        // ScaleData return before any segment is built, so Render then draws no bars.
        _direction = SortUtilities.CountOccurrences(data);
        int category_Length = data.Length;
        ChartDatum datum = null;
        int index;

        for (index = 0; index < category_Length; index++)
        {
            datum = data[index];
            // Items whose text matches the looked-up string count as 0 for the extreme values
            // instead of being converted.
            if (!string.Equals(datum.ToString(), RecordTableEnumerator.GetString("", 16), StringComparison.InvariantCultureIgnoreCase))
            {
                _locationHeight[index] = Convert.ToSingle(datum.Value);
            }
            else
            {
                _locationHeight[index] = 0f;
            }
        }

        // After this call, Render treats index 0 and the last index as the high and low values,
        // swapping them in Mixed mode.
        SortUtilities.SelectionSort(_locationHeight);

        switch (_direction)
        {
            case ChartDirection.Negative:
                _beginLocationWidth = Convert.ToInt32(_locationHeight[0]);
                break;
            case ChartDirection.Mixed:
            case ChartDirection.Positive:
                break;
            default:
                return;
        }

        for (index = 1; index <= category_Length; index++)
        {
            segment = new BarSegment();
            // The bar's left edge moves one bar-plus-gap per item: 3.75, 28.75, 53.75 and 78.75 in
            // the 100-wide example.
            segment.Position = _eachCentreSheetWidth + (_eachSheetwidthExtra + _categoryWidth) * (index - 1);
            if (SortUtilities.MatchesAnyName(data[index - 1]))
            {
                segment.Value = Convert.ToSingle(data[index - 1].Value);
            }
            else
            {
                // Items rejected by MatchesAnyName still get a bar, drawn with value 1.
                segment.Value = 1f;
            }
            _locationWidth.Add(segment);
        }
    }

    internal Bitmap Render()
    {
        _gFlip.SetSmoothingMode(SmoothingMode.HighQuality);

        // Rotating by 180° and scaling x by -1 together mirror only the y axis, and the
        // -_chartHeight shift keeps the drawing inside the bitmap.
        if (_direction == ChartDirection.Negative || _direction == ChartDirection.Mixed)
        {
            _gFlip.RotateTransform(180f);
            _gFlip.TranslateTransform(0f, 0f);
            _gFlip.ScaleTransform(-1f, 1f);
            _gFlip.TranslateTransform(0f, -_chartHeight);
        }

        bool isMixed = _direction == ChartDirection.Mixed;

        foreach (BarSegment width in _locationWidth)
        {
            float iRelativeWidth = width.Position;
            // Uses integer division. For height 40, _heightAxisX is 32, so bars are 16 tall and
            // the axis sits at y = 20.
            float halfHeight = _heightAxisX / 2;
            float top;
            float height;

            switch (_direction)
            {
                case ChartDirection.Negative:
                    // Positive values fill from the axis line down by halfHeight, negative ones
                    // fill the band above it, and zero gets height 0.
                    top = Math.Abs(halfHeight) + 4f;
                    if (width.Value > 0f)
                    {
                        height = halfHeight;
                    }
                    else if (width.Value != 0f)
                    {
                        top = top - halfHeight;
                        height = halfHeight;
                    }
                    else
                    {
                        height = width.Value;
                    }
                    break;
                case ChartDirection.Positive:
                    top = 4.5f;
                    // Values of zero or below keep their own value as the height, so they are
                    // drawn with no positive extent.
                    height = width.Value > 0f ? halfHeight : width.Value;
                    break;
                case ChartDirection.Mixed:
                    top = 5f;
                    height = halfHeight;
                    break;
                default:
                    continue;
            }

            // All fills cover the same opaque rectangle, so each later match paints over earlier
            // ones. In Mixed mode, first, last, high and low colours override the negative colour.
            // Otherwise the negative colour is drawn last and wins.
            if (_quickChart.ShowMarkers())
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetMarkersColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }

            _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetSeriesColor().Color)), iRelativeWidth, top, _categoryWidth, height);

            if (isMixed && _quickChart.ShowNegativePoints() && width.Value < 0f)
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetNegativePointsColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }

            if (_quickChart.ShowFirstPoint() && width.Equals(_locationWidth[0]))
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetFirstPointColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }

            if (_quickChart.ShowLastPoint() && width.Equals(_locationWidth[_locationWidth.Count - 1]))
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetLastPointColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }

            float highValue = isMixed ? _locationHeight[_locationHeight.Length - 1] : _locationHeight[0];
            float lowValue = isMixed ? _locationHeight[0] : _locationHeight[_locationHeight.Length - 1];

            // The comparison uses rounded integers, so 3.4 and 2.6 both match a high value of 3.
            if (_quickChart.ShowHighPoint() && Convert.ToInt32(highValue) == Convert.ToInt32(width.Value))
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetHighPointColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }

            if (_quickChart.ShowLowPoint() && Convert.ToInt32(lowValue) == Convert.ToInt32(width.Value))
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetLowPointColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }

            if (!isMixed && _quickChart.ShowNegativePoints() && width.Value < 0f)
            {
                _gFlip.FillRectangle(new SolidBrush(Color.FromArgb(255, _quickChart.GetNegativePointsColor().Color)), iRelativeWidth, top, _categoryWidth, height);
            }
        }

        if (_quickChart.ShowAxis())
        {
            Pen pen = new Pen(Color.FromArgb(255, _quickChart.GetAxisColor().Color), 0.5f);
            _gFlip.DrawLine(pen, 0f, _heightAxisX / 2 + 4f, (float)_chartWidth, _heightAxisX / 2 + 4f);
            pen.Dispose();
        }

        // The theme is reset only after every bar and the axis are drawn.
        _quickChart.ResetState();
        // The renderer still owns this bitmap. Disposing the renderer also disposes the bitmap, so
        // the caller must finish with it first.
        return _graphics;
    }

    /// <summary>
    /// 释放本类的所有资源
    /// </summary>
    public void Dispose()
    {
        Dispose3(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 释放本类的所有资源
    /// </summary>
    protected virtual void Dispose3(bool disposing)
    {
        // The bitmap and context are released only on the first explicit call. The finalizer
        // passes false, so it releases neither.
        if (!_isDisposed)
        {
            if (disposing)
            {
                _graphics.Dispose();
                _gFlip.Dispose();
            }
        }
        _isDisposed = true;
    }

    /// <summary>
    /// 析构函数
    /// </summary>
    /// <remarks>
    /// 必须显式调用Dispose函数来释放资源
    /// </remarks>
    ~BarChartRenderer()
    {
        Dispose3(false);
    }
}
