/*
 * Lays out and paints the bars of one stacked series in a horizontal bar chart, and returns where
 * each painted bar ended up so that data labels can be placed. BuildBarRows takes the primary or
 * secondary axes from the series' axis group and derives the zero line and a row height per
 * category. It then walks the data points in order: each bar is offset by the same-sign values of
 * the series stacked before it, its error bars are drawn, and the bar is clipped to the plot
 * bounds and painted. When series lines are on, DrawConnector joins each drawn bar to the last one
 * drawn, carrying that bar between calls through a by-ref list. Series whose category axis sits at
 * the bottom are handed whole to LayoutChartSeries.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BarChartLayout2
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries, one per painted non-blank point: series index,
    /// point index, the clipped RectangleF and whether the label goes on the right. Categories are
    /// spread along bounds.Height and values along bounds.Width.
    /// </summary>
    internal static ArrayList BuildBarRows(RenderContext2 context, ChartModel2 dataSource, ChartSeries2 series, Rectangle bounds, int categoryCount)
    {
        ChartGrouping _axisGroup = series.GetAxisGroup();
        //图表类型
        ChartType_Chart _chartType = ChartType_Chart.BarStacked;
        ChartSeriesCollection _seriesCollection = dataSource.GetSeriesCollection();

        ValueAxis _categoryAxis;
        ValueAxis _valueAxis;
        int _stackedSeriesCount;
        if (_axisGroup == ChartGrouping.Primary)
        {
            _categoryAxis = dataSource.GetPrimaryCategoryAxis();
            _valueAxis = dataSource.GetPrimaryValueAxis();
            // Number of stacked bar series sharing this axis group; each category row is divided
            // among them to get the bar thickness.
            _stackedSeriesCount = _seriesCollection.CountByAxisAndType(ChartGrouping.Primary, _chartType);
        }
        else
        {
            _categoryAxis = dataSource.GetSecondaryCategoryAxis();
            _valueAxis = dataSource.GetSecondaryValueAxis();
            _stackedSeriesCount = _seriesCollection.CountByAxisAndType(ChartGrouping.Secondary, _chartType);
        }

        //零值位置
        float _zeroPosition;
        if (_valueAxis.IsReverseOrder())
        {
            _zeroPosition = bounds.X + (float)_valueAxis.GetMaximum() / (float)(_valueAxis.GetMaximum() - _valueAxis.GetMinimum()) * bounds.Width;
        }
        else
        {
            // Example: min -10, max 30, Width 400, X 0 gives 400 - 30/40*400 = 100, leaving the
            // left quarter for negatives; on a reversed axis zero sits at 300 instead.
            _zeroPosition = bounds.Right - (float)_valueAxis.GetMaximum() / (float)(_valueAxis.GetMaximum() - _valueAxis.GetMinimum()) * bounds.Width;
        }

        // With the category axis at the bottom the series is laid out by LayoutChartSeries, and
        // its result is returned unchanged.
        if (_categoryAxis.GetPosition() == AxisPosition.Bottom)
        {
            return LayoutChartSeries(context, dataSource, series, bounds, _zeroPosition);
        }

        double _minimum = _valueAxis.GetMinimum();
        double _maximum = _valueAxis.GetMaximum();
        // Overlap and gap width arrive as percentages, so 100 becomes 1.0.
        float _overlap = series.GetOverlap() / 100f;
        float _gapWidth = series.GetGapWidth() / 100f;
        //存放显示标签位置信息用的动态数组。
        ArrayList _result = new ArrayList();

        int _slotCount;
        // Categories between tick marks each get their own row; categories on the tick lines make
        // n categories span n-1 rows, with a floor of one row so a single category does not divide
        // by zero.
        if (_categoryAxis.IsCrossBetween() || dataSource.HasBetweenCategories())
        {
            _slotCount = categoryCount;
        }
        else
        {
            _slotCount = categoryCount - 1;
            if (_slotCount == 0)
            {
                _slotCount = 1;
            }
        }

        double _slotHeight = (double)bounds.Height / (double)_slotCount;
        IList _stackedSeries = _seriesCollection.GetSeriesByAxisAndTypes(_axisGroup, new ChartType_Chart[] { _chartType });
        // Position of this series among the stacked series; it decides which earlier series stack
        // beneath it. A series not found there yields an empty result.
        int _seriesPosition = _seriesCollection.IndexOfSeries(series, _axisGroup, new ChartType_Chart[] { _chartType });
        if (_seriesPosition == -1)
        {
            return _result;
        }

        int _seriesIndex = series.GetIndex();
        DataPointList _dataPoints = series.GetDataPoints();
        // Holds the rectangle and side flag of the last bar drawn, for series lines.
        ArrayList _previousBar = new ArrayList();

        //平均值
        double _average = 0d;
        // Mean of the non-blank values, used only by standard-deviation error bars. Blank and null
        // points add nothing but still count in the divisor: values 4, blank, 8 give 12/3 = 4.
        for (int j = 0; j < _dataPoints.Count; j++)
        {
            DataPoint2 _averagePoint = series.GetDataPoints().GetItem(j);
            if (_averagePoint != null && !_averagePoint.IsBlank())
            {
                _average += _averagePoint.GetValue();
            }
        }
        _average /= _dataPoints.Count;

        for (int i = 0; i < _dataPoints.Count; i++)
        {
            DataPoint2 _point = _dataPoints.GetItem(i);
            // A row holds n bar thicknesses, less the overlapped parts, plus one gap. Example: row
            // 60, n 2, overlap 0.5, gap 1.5 gives 60/(2 - 0.5 + 1.5) = 20, so overlap is 10, gap
            // 30 and the second series is offset by 10.
            float _barHeight = (float)_slotHeight / (_stackedSeriesCount - _overlap * (_stackedSeriesCount - 1) + _gapWidth);
            float _overlapHeight = _barHeight * _overlap;
            float _gapHeight = _barHeight * _gapWidth;
            float _offset = _seriesPosition * (_barHeight - _overlapHeight);
            // Measured from the row start: half the gap, then this series' offset. In the example
            // above, point 1 of the second series starts at 60 + 15 + 10 = 85.
            float _top = (float)_slotHeight * i + _gapHeight / 2f + _offset;
            if (!_categoryAxis.IsCrossBetween() && !dataSource.HasBetweenCategories())
            {
                // On-tick categories centre their row on the tick line, so the row moves back by
                // half a row.
                _top -= (float)(_slotHeight / 2d);
            }
            if (_categoryAxis.IsReverseOrder())
            {
                _top = bounds.Y + _top;
            }
            else
            {
                // Unreversed categories run bottom-up: the offset is measured from the bottom
                // edge, and the bar's own thickness is subtracted to get its top.
                _top = bounds.Y + bounds.Height - _top - _barHeight;
            }

            ArrayList _currentBar = new ArrayList();
            // A null point draws nothing, but DrawConnector is still called for it below.
            if (_point != null)
            {
                double _value = _point.GetValue();
                //累加值
                double _total = _value;
                // The stack is built per sign: a positive value sits on the sum of earlier
                // positive values, a negative one on the sum of earlier zero-or-negative values,
                // so each sign grows away from zero on its own side.
                if (_value >= 0d)
                {
                    for (int k = 0; k < _seriesPosition; k++)
                    {
                        DataPoint2 _stackedPoint = ((ChartSeries2)_stackedSeries[k]).GetDataPoints().GetItem(i);
                        if (_stackedPoint != null)
                        {
                            double _stackedValue = _stackedPoint.GetValue();
                            if (_stackedValue > 0d)
                            {
                                _total += _stackedValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < _seriesPosition; k++)
                    {
                        DataPoint2 _stackedPoint = ((ChartSeries2)_stackedSeries[k]).GetDataPoints().GetItem(i);
                        if (_stackedPoint != null)
                        {
                            double _stackedValue = _stackedPoint.GetValue();
                            if (_stackedValue <= 0d)
                            {
                                _total += _stackedValue;
                            }
                        }
                    }
                }

                // Widths are pixels over the full axis range. Example: range 40, Width 400, value
                // 5 stacked on an earlier 10 gives bar 50 and stack 150, so the bar covers 100 to
                // 150 px past zero.
                float _barWidth = (float)Math.Abs(_value) / (float)(_valueAxis.GetMaximum() - _valueAxis.GetMinimum()) * bounds.Width;
                float _stackWidth = (float)Math.Abs(_total) / (float)(_valueAxis.GetMaximum() - _valueAxis.GetMinimum()) * bounds.Width;
                // A zero-width bar is not painted but can still produce a label entry.
                bool _isEmptyBar = false;
                if (_barWidth == 0f)
                {
                    _isEmptyBar = true;
                }

                //误差线
                DataLabel3 _errorBars = series.GetErrorBars();
                // The error bar anchor starts on the zero line at the bar's vertical centre; its X
                // is moved to the stack end further down.
                PointF _errorPoint = new PointF(_zeroPosition, _top + _barHeight / 2f);
                float _plus = 0f;
                float _minus = 0f;
                if (_errorBars != null)
                {
                    double tickInterval = _valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (_valueAxis.Ticks.Count - 1) : 0d;
                    switch (_errorBars.GetValueType())
                    {
                        case LabelPosition2.Custom:
                            double _customValue = 0d;
                            try
                            {
                                // A missing entry gives 0; a value that fails conversion is logged
                                // and leaves _customValue as it was.
                                _customValue = _errorBars.GetPlusValues().Count > i ? Convert.ToDouble(_errorBars.GetPlusValues()[i]) : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // Error lengths are scaled from the plot height and the tick count;
                            // one tick gives zero.
                            float.TryParse((tickInterval * (_customValue / _valueAxis.GetMajorUnit())).ToString(), out _plus);
                            try
                            {
                                // If this conversion fails, _customValue still holds the plus
                                // value, which then becomes the minus length.
                                _customValue = _errorBars.GetMinusValues().Count > i ? Convert.ToDouble(_errorBars.GetMinusValues()[i]) : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            float.TryParse((tickInterval * (_customValue / _valueAxis.GetMajorUnit())).ToString(), out _minus);
                            break;
                        case LabelPosition2.FixedValue:
                            float.TryParse((tickInterval * (_errorBars.GetValue() / _valueAxis.GetMajorUnit())).ToString(), out _plus);
                            _minus = _plus;
                            break;
                        case LabelPosition2.Percentage:
                            // The percentage is taken of this point's own value, so a negative
                            // value gives a negative length.
                            float.TryParse((tickInterval * (_point.GetValue() / _valueAxis.GetMajorUnit() * (_errorBars.GetValue() / 100d))).ToString(), out _plus);
                            _minus = _plus;
                            break;
                        case LabelPosition2.StandardDeviation:
                            // Length scales the series average by the setting. This case draws on
                            // its own at a height derived from the average rather than at the
                            // bar's centre, and is kept out of the shared draw below.
                            float.TryParse((tickInterval * (_average * _errorBars.GetValue() / _valueAxis.GetMajorUnit())).ToString(), out _plus);
                            _minus = _plus;
                            float _errorY = (float)(_average / (_maximum - _minimum) * bounds.Height) - bounds.Y / _dataPoints.Count;
                            if (_valueAxis.IsReverseOrder())
                            {
                                if (_value < 0d)
                                {
                                    _errorPoint.X += _stackWidth;
                                }
                                else
                                {
                                    _errorPoint.X -= _stackWidth;
                                }
                            }
                            else
                            {
                                if (_value < 0d)
                                {
                                    _errorPoint.X -= _stackWidth;
                                }
                                else
                                {
                                    _errorPoint.X += _stackWidth;
                                }
                            }
                            _errorBars.Draw(new PointF(_errorPoint.X, _errorY), _plus, _minus);
                            break;
                        case LabelPosition2.StandardError:
                            // Standard error ignores the data: 1.2 tick intervals for wide or
                            // square plots, 0.8 for tall ones.
                            if (bounds.Height <= bounds.Width)
                            {
                                _plus = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                _plus = (float)(tickInterval * 0.8);
                            }
                            _minus = _plus;
                            break;
                    }

                    // Error bars are drawn before the bar is clipped or culled, so they appear
                    // even for bars that are not painted below.
                    if (_errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                    {
                        // Move the anchor to the far end of the whole stack, on the side the value
                        // grows toward: rightward for positives unless the value axis is reversed.
                        if (_valueAxis.IsReverseOrder())
                        {
                            if (_value < 0d)
                            {
                                _errorPoint.X += _stackWidth;
                            }
                            else
                            {
                                _errorPoint.X -= _stackWidth;
                            }
                        }
                        else
                        {
                            if (_value < 0d)
                            {
                                _errorPoint.X -= _stackWidth;
                            }
                            else
                            {
                                _errorPoint.X += _stackWidth;
                            }
                        }
                        _errorBars.Draw(_errorPoint, _plus, _minus);
                    }
                }

                float _barLeft;
                if (_valueAxis.IsReverseOrder())
                {
                    // A reversed axis puts positives left of zero, so the stack end is the bar's
                    // left edge. Otherwise a positive bar ends at the stack end and starts
                    // barWidth before it, while a negative bar starts at the stack end.
                    _barLeft = _value >= 0d ? _zeroPosition - _stackWidth : _zeroPosition + _stackWidth - _barWidth;
                }
                else
                {
                    _barLeft = _value >= 0d ? _zeroPosition + _stackWidth - _barWidth : _zeroPosition - _stackWidth;
                }

                System.Drawing.RectangleF _filledRect = new RectangleF(_barLeft, _top, _barWidth, _barHeight);
                // Clip horizontally to the plot; the right edge gets one pixel of slack before
                // trimming.
                if (_filledRect.X < bounds.X)
                {
                    _filledRect.Width -= bounds.X - _filledRect.X;
                    _filledRect.X = (float)bounds.X;
                }
                if (_filledRect.Right > bounds.Right + 1)
                {
                    _filledRect.Width -= _filledRect.Right - bounds.Right;
                }

                // Bars wholly above or below the plot are skipped; a partly visible bar is cut at
                // one edge only.
                if (_filledRect.Bottom >= bounds.Y && _filledRect.Y <= bounds.Bottom)
                {
                    if (_filledRect.Y < bounds.Y)
                    {
                        _filledRect.Height -= bounds.Y - _filledRect.Y;
                        _filledRect.Y = (float)bounds.Y;
                    }
                    else if (_filledRect.Bottom > bounds.Bottom)
                    {
                        _filledRect.Height -= _filledRect.Bottom - bounds.Bottom;
                    }

                    // A bar is kept only if about a third of its thickness survives clipping: with
                    // thickness 20 the clipped height must reach about 5.33.
                    if (_filledRect.Height + 1f >= (_barHeight - 1f) / 3f)
                    {
                        if (!_isEmptyBar)
                        {
                            // The fill colour comes from the palette of the series' style, picked
                            // by the series index.
                            PaintBarBorder(context, _point, _filledRect, dataSource.GetPalette(series.GetStyleIndex()).GetColor(_seriesIndex), _zeroPosition, _valueAxis);
                        }

                        object[] _labelItem = new object[4];
                        bool _isRightSide;
                        // Bars centred left of zero take the left side; zero-valued bars follow
                        // the direction of the value axis.
                        if (_filledRect.X + _filledRect.Width / 2f < _zeroPosition)
                        {
                            _isRightSide = false;
                        }
                        else if (_value != 0d)
                        {
                            _isRightSide = true;
                        }
                        else
                        {
                            _isRightSide = !_valueAxis.IsReverseOrder();
                        }

                        _labelItem[0] = _seriesIndex;
                        _labelItem[1] = i;
                        _labelItem[2] = _filledRect;
                        _labelItem[3] = _isRightSide;
                        // Blank points are painted as laid out but get no label entry.
                        if (!_point.IsBlank())
                        {
                            _result.Add(_labelItem);
                        }

                        if (series.HasSeriesLines())
                        {
                            _currentBar.Add(_filledRect);
                            _currentBar.Add(_isRightSide);
                        }
                    }
                }
            }

            // Called for every point, including those with no bar; an empty currentBar leaves the
            // previous bar in place.
            DrawConnector(context, series, ref _previousBar, _currentBar);
        }

        return _result;
    }

    /// <summary>
    /// Draws one series line from the last drawn bar to this one, then advances previousBar. Each
    /// list holds the RectangleF followed by the side flag.
    /// </summary>
    private static void DrawConnector(RenderContext2 context, ChartSeries2 series, ref ArrayList previousBar, ArrayList currentBar)
    {
        RectangleF _filledRect;
        bool _isRightSide;
        RectangleF _filledLastRect;
        bool _isRightSide2;
        System.Drawing.PointF _start;
        System.Drawing.PointF _end;

        if (previousBar.Count > 0 && currentBar.Count > 0 && series.HasSeriesLines())
        {
            _filledRect = (RectangleF)previousBar[0];
            _isRightSide = (bool)previousBar[1];

            _filledLastRect = (RectangleF)currentBar[0];
            _isRightSide2 = (bool)currentBar[1];

            // If the earlier bar sits higher, the line runs from its bottom corner to the current
            // bar's top corner, otherwise from top to bottom. Each corner is on the right or left
            // edge according to that bar's side flag.
            if (_filledRect.Y < _filledLastRect.Y)
            {
                _start = _isRightSide ? new PointF(_filledRect.Right, _filledRect.Bottom) : new PointF(_filledRect.Left, _filledRect.Bottom);
                _end = _isRightSide2 ? new PointF(_filledLastRect.Right, _filledLastRect.Top) : new PointF(_filledLastRect.Left, _filledLastRect.Top);
            }
            else
            {
                _start = _isRightSide ? new PointF(_filledRect.Right, _filledRect.Top) : new PointF(_filledRect.Left, _filledRect.Top);
                _end = _isRightSide2 ? new PointF(_filledLastRect.Right, _filledLastRect.Bottom) : new PointF(_filledLastRect.Left, _filledLastRect.Bottom);
            }

            LineDrawer.DrawLine(context, _start, _end, series.GetSeriesLineFormat());
        }

        // Only a drawn bar replaces previousBar, so points without a bar are bridged and the next
        // line joins the nearest visible bars.
        if (currentBar.Count > 0)
        {
            previousBar = currentBar;
        }
    }
}
