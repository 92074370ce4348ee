internal partial class AxisTickCalculator {
    /// <summary>
    /// Recolours every series in the model, and then every point in each series, from the model's
    /// palettes. Each series takes one of two paths, chosen by IsPrimary: primary series get a
    /// shorter list of line-coloured kinds, black marker borders and a forced Style3 marker. Other
    /// series get a longer kind list, a border in the marker colour and a fill chosen by index or
    /// style. Each non-null point then repeats the same rules, either with its own palette colours
    /// or with the series colours worked out for it.
    /// </summary>
    internal static void RenderCells(ChartModel4 model) {
        SeriesCollection seriesList;
        ChartModel3 series;
        int colorIndex;
        TokenKind kind;
        bool autoFormat;
        System.Drawing.Color seriesColor;
        int paletteIndex;
        System.Drawing.Color lineColor;
        System.Drawing.Color markerColor;
        bool variesByPoint;
        DataPointCollection2 points;
        DataPoint3 point;
        int pointColorIndex;
        System.Drawing.Color pointColor;
        int pointPaletteIndex;
        System.Drawing.Color pointLineColor;
        System.Drawing.Color pointMarkerColor;
        // ApplyDefaults runs only when the plot area kind is Automatic. It runs before any series
        // or palette is read, so the loop below sees whatever it sets.
        if (model.GetChart().GetPlotArea().GetKind() == AlignmentKind2.Automatic) {
            model.ApplyDefaults();
        }

        seriesList = model.GetSeries();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
            series = seriesList.GetAt(seriesIndex);
            colorIndex = series.GetIndex();
            kind = series.GetKind();
            autoFormat = series.IsAutoFormat();
            // The fill colour uses colorIndex exactly as it is. The line and marker colours come
            // from paletteIndex, which is 8 higher for non-primary series, but from the same
            // palette. For example, series index 2 on the non-primary palette gets its fill from
            // entry 2 and its line from entry 10. A primary series gets both from entry 2.
            seriesColor = model.GetPalette(series.IsPrimary()).GetColor(colorIndex);
            paletteIndex = colorIndex;
            if (!series.IsPrimary()) {
                paletteIndex += 8;
            }

            lineColor = model.GetPalette(series.IsPrimary()).GetColor(paletteIndex);
            // The marker colour is always the same as the line colour. Both are kept so that the
            // marker code below reads separately from the line code.
            markerColor = lineColor;
            series.GetFill().SetColor(seriesColor);
            if (series.IsPrimary()) {
                // The line colour is overwritten only when the line kind is Automatic, or when the
                // line is flagged automatic and its kind is not None. Even then, only the six
                // kinds listed here get the colour. Every other kind keeps its existing line
                // colour.
                if (series.GetLine().GetKind() == AlignmentKind2.Automatic || (series.GetLine().IsAutomatic() && series.GetLine().GetKind() != AlignmentKind2.None)) {
                    switch (kind) {
                        case TokenKind.Kind37:
                        case TokenKind.Kind38:
                        case TokenKind.Kind39:
                        case TokenKind.Kind62:
                        case TokenKind.Kind64:
                        case TokenKind.Kind57:
                            series.GetLine().SetColor(lineColor);
                            break;
                    }
                }

                if (autoFormat) {
                    if (series.GetMarker().GetStyle() != Alignment3.None) {
                        series.GetMarker().GetBorder().SetColor(System.Drawing.Color.Black);
                        series.GetMarker().GetFill().SetColor(markerColor);
                    }

                    series.GetMarker().SetStyle(Alignment3.Style3);
                }
            } else {
                // For non-primary series the set of line-coloured kinds is larger: twelve kinds,
                // including all six of the primary list.
                if (series.GetLine().GetKind() == AlignmentKind2.Automatic || (series.GetLine().IsAutomatic() && series.GetLine().GetKind() != AlignmentKind2.None)) {
                    switch (kind) {
                        case TokenKind.Kind37:
                        case TokenKind.Kind39:
                        case TokenKind.Kind42:
                        case TokenKind.Kind38:
                        case TokenKind.Kind41:
                        case TokenKind.Kind40:
                        case TokenKind.Kind60:
                        case TokenKind.Kind63:
                        case TokenKind.Kind62:
                        case TokenKind.Kind64:
                        case TokenKind.Kind57:
                        case TokenKind.Kind58:
                            series.GetLine().SetColor(lineColor);
                            break;
                    }
                }

                if (autoFormat) {
                    // An Auto marker gets its border from the marker colour. Its fill depends on
                    // colorIndex % 9: remainders 3, 4, 6, 7 and 8 give Color.Empty, and 0, 1, 2
                    // and 5 give the marker colour. For example, index 12 gives 3, so the fill is
                    // empty, while index 10 gives 1, so the fill is the marker colour.
                    if (series.GetMarker().GetStyle() == Alignment3.Auto) {
                        series.GetMarker().GetBorder().SetColor(markerColor);
                        switch (colorIndex % 9) {
                            case 3:
                            case 4:
                            case 6:
                            case 7:
                            case 8:
                                series.GetMarker().GetFill().SetColor(System.Drawing.Color.Empty);
                                break;
                            default:
                                series.GetMarker().GetFill().SetColor(markerColor);
                                break;
                        }
                    } else if (series.GetMarker().GetStyle() != Alignment3.None) {
                        series.GetMarker().GetBorder().SetColor(markerColor);
                        switch (series.GetMarker().GetStyle()) {
                            case Alignment3.Style5:
                            case Alignment3.Style6:
                            case Alignment3.Style8:
                            case Alignment3.Style9:
                            case Alignment3.Style10:
                                series.GetMarker().GetFill().SetColor(System.Drawing.Color.Empty);
                                break;
                            default:
                                series.GetMarker().GetFill().SetColor(markerColor);
                                break;
                        }
                    }

                    if (series.GetMarker().GetStyle() == Alignment3.Auto) {
                        series.GetMarker().SetStyle(CellPainter.GetDefaultStyle(series, colorIndex));
                    }
                }
            }

            // variesByPoint is true for the eight kinds listed here. It is one of the two ways,
            // with a single-series model, that a point can get its own palette colours below.
            variesByPoint = false;
            switch (series.GetKind()) {
                case TokenKind.Kind44:
                case TokenKind.Kind45:
                case TokenKind.Kind48:
                case TokenKind.Kind49:
                case TokenKind.Kind47:
                case TokenKind.Kind46:
                case TokenKind.Kind35:
                case TokenKind.Kind36:
                    variesByPoint = true;
                    break;
            }

            points = series.GetPoints();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
                point = points.GetAt(pointIndex);
                // The point's colour index is its position in the collection, not a count of
                // non-null points. A null entry is skipped but still uses up an index, so the
                // point after it gets the next palette slot.
                pointColorIndex = pointIndex;
                if (point == null) {
                    continue;
                }

                if (series.IsVaryColors() && (variesByPoint || seriesList.Count == 1)) {
                    // The same offset of 8 applies per point. For example, point 3 of a
                    // non-primary series gets its fill from entry 3 and its line from entry 11.
                    pointColor = model.GetPalette(series.IsPrimary()).GetColor(pointColorIndex);
                    pointPaletteIndex = pointColorIndex;
                    if (!series.IsPrimary()) {
                        pointPaletteIndex += 8;
                    }

                    pointLineColor = model.GetPalette(series.IsPrimary()).GetColor(pointPaletteIndex);
                    pointMarkerColor = pointLineColor;
                    point.GetFill().SetColor(pointColor);
                    if (series.IsPrimary()) {
                        // These are the same line-kind condition and primary kind list as at the
                        // series level, but applied to the point's own line, using the point's
                        // palette colour.
                        if (point.GetLine().GetKind() == AlignmentKind2.Automatic || (point.GetLine().IsAutomatic() && point.GetLine().GetKind() != AlignmentKind2.None)) {
                            switch (kind) {
                                case TokenKind.Kind37:
                                case TokenKind.Kind38:
                                case TokenKind.Kind39:
                                case TokenKind.Kind62:
                                case TokenKind.Kind64:
                                case TokenKind.Kind57:
                                    point.GetLine().SetColor(pointLineColor);
                                    break;
                            }
                        }

                        // As at the series level, a primary point's marker gets a black border and
                        // the point colour unless its style is None, and its style is then forced
                        // to Style3.
                        if (autoFormat) {
                            if (point.GetMarker().GetStyle() != Alignment3.None) {
                                point.GetMarker().GetBorder().SetColor(System.Drawing.Color.Black);
                                point.GetMarker().GetFill().SetColor(pointMarkerColor);
                            }

                            point.GetMarker().SetStyle(Alignment3.Style3);
                        }
                    } else {
                        if (point.GetLine().GetKind() == AlignmentKind2.Automatic || (point.GetLine().IsAutomatic() && point.GetLine().GetKind() != AlignmentKind2.None)) {
                            switch (kind) {
                                case TokenKind.Kind37:
                                case TokenKind.Kind39:
                                case TokenKind.Kind42:
                                case TokenKind.Kind38:
                                case TokenKind.Kind41:
                                case TokenKind.Kind40:
                                case TokenKind.Kind60:
                                case TokenKind.Kind61:
                                case TokenKind.Kind62:
                                case TokenKind.Kind63:
                                case TokenKind.Kind64:
                                case TokenKind.Kind57:
                                case TokenKind.Kind59:
                                case TokenKind.Kind58:
                                    point.GetLine().SetColor(pointLineColor);
                                    break;
                            }
                        }

                        if (autoFormat) {
                            if (point.GetMarker().GetStyle() == Alignment3.Auto) {
                                point.GetMarker().GetBorder().SetColor(pointMarkerColor);
                                // The empty-fill test uses the point's position rather than the
                                // series index. Within one series, points 3, 4, 6, 7 and 8, then
                                // 12, 13 and so on, get hollow Auto markers.
                                switch (pointColorIndex % 9) {
                                    case 3:
                                    case 4:
                                    case 6:
                                    case 7:
                                    case 8:
                                        point.GetMarker().GetFill().SetColor(System.Drawing.Color.Empty);
                                        break;
                                    default:
                                        point.GetMarker().GetFill().SetColor(pointMarkerColor);
                                        break;
                                }
                            } else if (point.GetMarker().GetStyle() != Alignment3.None) {
                                // Explicit marker styles follow the same five hollow styles as at
                                // the series level, with the border set to the point's marker
                                // colour.
                                point.GetMarker().GetBorder().SetColor(pointMarkerColor);
                                switch (point.GetMarker().GetStyle()) {
                                    case Alignment3.Style5:
                                    case Alignment3.Style6:
                                    case Alignment3.Style8:
                                    case Alignment3.Style9:
                                    case Alignment3.Style10:
                                        point.GetMarker().GetFill().SetColor(System.Drawing.Color.Empty);
                                        break;
                                    default:
                                        point.GetMarker().GetFill().SetColor(pointMarkerColor);
                                        break;
                                }
                            }

                            if (point.GetMarker().GetStyle() == Alignment3.Auto) {
                                // The default style is chosen from the point's position, so points
                                // in a vary-colours series can get different marker shapes.
                                point.GetMarker().SetStyle(CellPainter.GetDefaultStyle(series, pointColorIndex));
                            }
                        }
                    }
                } else {
                    // In this branch every point gets the series fill, line and marker colours
                    // worked out above, so all points of the series match it.
                    point.GetFill().SetColor(seriesColor);
                    if (series.IsPrimary()) {
                        if (point.GetLine().GetKind() == AlignmentKind2.Automatic || (point.GetLine().IsAutomatic() && point.GetLine().GetKind() != AlignmentKind2.None)) {
                            switch (kind) {
                                case TokenKind.Kind37:
                                case TokenKind.Kind38:
                                case TokenKind.Kind39:
                                case TokenKind.Kind62:
                                case TokenKind.Kind64:
                                case TokenKind.Kind57:
                                    // The point line takes the series lineColor under the same
                                    // primary kind list and the same automatic-line condition,
                                    // checked against the point's own line.
                                    point.GetLine().SetColor(lineColor);
                                    break;
                            }
                        }

                        if (autoFormat) {
                            if (point.GetMarker().GetStyle() != Alignment3.None) {
                                // This repeats the primary marker rule with the series colours: a
                                // black border and the series marker colour unless the style is
                                // None, then Style3 in every case.
                                point.GetMarker().GetBorder().SetColor(System.Drawing.Color.Black);
                                point.GetMarker().GetFill().SetColor(markerColor);
                            }

                            point.GetMarker().SetStyle(Alignment3.Style3);
                        }
                    } else {
                        // For non-primary series this uses the fourteen-kind point list, not the
                        // twelve-kind series list, even though the colour comes from the series.
                        if (point.GetLine().GetKind() == AlignmentKind2.Automatic || (point.GetLine().IsAutomatic() && point.GetLine().GetKind() != AlignmentKind2.None)) {
                            switch (kind) {
                                case TokenKind.Kind37:
                                case TokenKind.Kind39:
                                case TokenKind.Kind42:
                                case TokenKind.Kind38:
                                case TokenKind.Kind41:
                                case TokenKind.Kind40:
                                case TokenKind.Kind60:
                                case TokenKind.Kind61:
                                case TokenKind.Kind62:
                                case TokenKind.Kind63:
                                case TokenKind.Kind64:
                                case TokenKind.Kind57:
                                case TokenKind.Kind59:
                                case TokenKind.Kind58:
                                    point.GetLine().SetColor(lineColor);
                                    break;
                            }
                        }

                        if (autoFormat) {
                            if (point.GetMarker().GetStyle() == Alignment3.Auto) {
                                point.GetMarker().GetBorder().SetColor(markerColor);
                                // The modulo uses colorIndex, so every Auto marker in the series
                                // gets the same hollow-or-filled choice as the series marker.
                                switch (colorIndex % 9) {
                                    case 3:
                                    case 4:
                                    case 6:
                                    case 7:
                                    case 8:
                                        point.GetMarker().GetFill().SetColor(System.Drawing.Color.Empty);
                                        break;
                                    default:
                                        point.GetMarker().GetFill().SetColor(markerColor);
                                        break;
                                }
                            } else if (point.GetMarker().GetStyle() != Alignment3.None) {
                                // Explicit styles use the same hollow list as before, with the
                                // border and fill taken from the series marker colour.
                                point.GetMarker().GetBorder().SetColor(markerColor);
                                switch (point.GetMarker().GetStyle()) {
                                    case Alignment3.Style5:
                                    case Alignment3.Style6:
                                    case Alignment3.Style8:
                                    case Alignment3.Style9:
                                    case Alignment3.Style10:
                                        point.GetMarker().GetFill().SetColor(System.Drawing.Color.Empty);
                                        break;
                                    default:
                                        point.GetMarker().GetFill().SetColor(markerColor);
                                        break;
                                }
                            }

                            if (point.GetMarker().GetStyle() == Alignment3.Auto) {
                                point.GetMarker().SetStyle(CellPainter.GetDefaultStyle(series, colorIndex));
                            }
                        }
                    }
                }
            }
        }
    }
}
