internal partial class LayoutCalculator {
    /// <summary>
    /// Walks every series of chartData and then every data point of that series, writing colours
    /// read from the palette that chartData returns for the series' __n0b918943df0962bc7a1824c0
    /// flag. It returns nothing and works only by mutating the series and point objects in place.
    /// The flag selects one of two branch shapes at both series and point level: when it is true, a
    /// non-REGULAR marker role is overwritten with ColorRole.DEGREE; when it is false, the role is
    /// kept or derived from ColorUtil.lzh.
    /// </summary>
    internal static void hbj(ChartData2 chartData) {
        SeriesCollection seriesList = default;
        int seriesIndex = default;
        ChartSeries2 series = default;
        int colorIndex = default;
        TokenKind3 chartType = default;
        bool hasMarkers = default;
        System.Drawing.Color seriesColor = default;
        int fillIndex = default;
        System.Drawing.Color fillColor = default, markerColor = default;
        bool isSpecialType = default;
        SeriesCollection2 points = default;
        int pointIndex = default;
        DataPoint point = default;
        int pointColorIndex = default;
        System.Drawing.Color pointColor = default;
        int pointFillIndex = default;
        System.Drawing.Color pointFillColor = default, pointMarkerColor = default;

        // chartData.afno() runs only when this style reads SOLID, and it runs before the series
        // list is fetched, so its effect is in place before any series is coloured.
        if (chartData.afni().afkp().__n4b227777d4dd1fc61c6f884f() == BorderStyle3.SOLID) {

            chartData.afno();
        }

        // The list is fetched once, but Count is re-read on every pass of the loop. An empty list
        // leaves every series and point untouched.
        seriesList = chartData.afnh();
        seriesIndex = 0;
        while (seriesIndex < seriesList.Count) {

            series = seriesList.aqbq(seriesIndex);
            colorIndex = series.__n5f9c4ab08cac7457e9111a30();
            chartType = series.__n8527a891e224136950ff32ca();
            hasMarkers = series.mcj();
            // colorIndex is a palette index, not a position. Series are visited in list order, but
            // each one picks its own slot via __n5f9c4ab08cac7457e9111a30.
            seriesColor = chartData.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(colorIndex);
            // The fill slot sits 8 positions further on when the flag is false. With colorIndex 2,
            // the flag false gives fillIndex 10, while the flag true reads slot 2 again.
            fillIndex = colorIndex;
            if (!series.__n0b918943df0962bc7a1824c0()) {

                fillIndex += 8;
            }
            fillColor = chartData.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(fillIndex);
            // markerColor is never reassigned after this line, so within one series every marker
            // colour written below is the same value as fillColor.
            markerColor = fillColor;
            // Every series, in either branch, gets seriesColor through mbt() before any of the
            // conditional work below.
            series.mbt().__n5feceb66ffc86f38d952786c(seriesColor);

            if (series.__n0b918943df0962bc7a1824c0()) {

                // The fill is eligible when the style equals SOLID, or when the
                // __n4b227777d4dd1fc61c6f884f flag is set and the style value is non-zero. A zero
                // style with the flag set is therefore skipped.
                if (series.mbs().__nd4735e3a265e16eee03f5971() == BorderStyle3.SOLID
                    || (series.mbs().__n4b227777d4dd1fc61c6f884f() && (int)series.mbs().__nd4735e3a265e16eee03f5971() != 0)) {

                    // Only these six chart kinds take the fill colour in this branch. The
                    // flag-false branch below accepts a wider set.
                    if (chartType == TokenKind3.CHAR37 || chartType == TokenKind3.CHAR38 || chartType == TokenKind3.CHAR39
                        || chartType == TokenKind3.CHAR62 || chartType == TokenKind3.CHAR64 || chartType == TokenKind3.CHAR57) {

                        series.mbs().awlt(fillColor);
                    }
                }

                // hasMarkers is read once per series and also gates the marker handling for each
                // of its points.
                if (hasMarkers) {

                    if (series.mbu().__n4e07408562bedb8b60ce05c1() != ColorRole.REGULAR) {

                        // In this branch the first marker colour is set to black and the second to
                        // the fill colour, as in the per-point code further down.
                        series.mbu().jrk().awlt(System.Drawing.Color.Black);
                        series.mbu().jrj().__n5feceb66ffc86f38d952786c(markerColor);
                    }
                    // This runs whatever the previous role was, so in this branch every series
                    // with markers ends with ColorRole.DEGREE, including one that was REGULAR.
                    series.mbu().__n5feceb66ffc86f38d952786c(ColorRole.DEGREE);
                }
            } else {

                if (series.mbs().__nd4735e3a265e16eee03f5971() == BorderStyle3.SOLID
                    || (series.mbs().__n4b227777d4dd1fc61c6f884f() && (int)series.mbs().__nd4735e3a265e16eee03f5971() != 0)) {

                    if (chartType == TokenKind3.CHAR37 || chartType == TokenKind3.CHAR39 || chartType == TokenKind3.CHAR42
                        || chartType == TokenKind3.CHAR38 || chartType == TokenKind3.CHAR41 || chartType == TokenKind3.CHAR40
                        || chartType == TokenKind3.CHAR60 || chartType == TokenKind3.CHAR63 || chartType == TokenKind3.CHAR62
                        || chartType == TokenKind3.CHAR64 || chartType == TokenKind3.CHAR57 || chartType == TokenKind3.CHAR58) {

                        series.mbs().awlt(fillColor);
                    }
                }

                if (hasMarkers) {

                    // A role whose numeric value is zero gets jrk set to the marker colour. The
                    // jrj colour then depends on colorIndex modulo 9.
                    if ((int)series.mbu().__n4e07408562bedb8b60ce05c1() == 0) {

                        series.mbu().jrk().awlt(markerColor);
                        // Residues 3, 4, 6, 7 and 8 clear jrj to Color.Empty; residues 0, 1, 2 and
                        // 5 give it markerColor. For example, colorIndex 13 gives 13 % 9 = 4 and
                        // so Empty, while 10 gives 1 and so markerColor. A negative index keeps
                        // its sign under C# %, so -6 gives -6 and falls to markerColor.
                        if (colorIndex % 9 == 3 || colorIndex % 9 == 4 || colorIndex % 9 == 6
                            || colorIndex % 9 == 7 || colorIndex % 9 == 8) {

                            series.mbu().jrj().__n5feceb66ffc86f38d952786c(System.Drawing.Color.Empty);
                        } else {

                            series.mbu().jrj().__n5feceb66ffc86f38d952786c(markerColor);
                        }
                    } else if (series.mbu().__n4e07408562bedb8b60ce05c1() != ColorRole.REGULAR) {

                        series.mbu().jrk().awlt(markerColor);
                        // For a non-zero, non-REGULAR role, jrk always takes markerColor. Only
                        // these five roles clear jrj; any other such role gets markerColor. A
                        // REGULAR role skips both assignments.
                        if (series.mbu().__n4e07408562bedb8b60ce05c1() == ColorRole.RECTILINEAR_ARROW
                            || series.mbu().__n4e07408562bedb8b60ce05c1() == ColorRole.CURVILINEAR_ARROW
                            || series.mbu().__n4e07408562bedb8b60ce05c1() == ColorRole.PILE_OF_BALLS
                            || series.mbu().__n4e07408562bedb8b60ce05c1() == ColorRole.RADIATED_LINES
                            || series.mbu().__n4e07408562bedb8b60ce05c1() == ColorRole.HOUR12) {

                            series.mbu().jrj().__n5feceb66ffc86f38d952786c(System.Drawing.Color.Empty);
                        } else {

                            series.mbu().jrj().__n5feceb66ffc86f38d952786c(markerColor);
                        }
                    }

                    // The role is read again after the jrk and jrj writes above. Only a role that
                    // is still zero is replaced with the value ColorUtil.lzh derives from the
                    // series and colorIndex.
                    if ((int)series.mbu().__n4e07408562bedb8b60ce05c1() == 0) {

                        series.mbu().__n5feceb66ffc86f38d952786c(ColorUtil.lzh(series, colorIndex));
                    }
                }
            }

            // isSpecialType is reset for each series, so the result for one series never carries
            // into the next. It becomes true for these eight chart kinds.
            isSpecialType = false;
            if (series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR44
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR45
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR48
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR49
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR47
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR46
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR35
                || series.__n8527a891e224136950ff32ca() == TokenKind3.CHAR36) {

                isSpecialType = true;
            }

            // Points are walked by position. A null entry is skipped, but it still advances
            // pointIndex.
            points = series.mbw();
            pointIndex = 0;
            while (pointIndex < points.Count) {

                point = points.GetSeries(pointIndex);
                // The point's palette slot is its position in the list, including any nulls before
                // it. In [a, null, c], point c reads slot 2.
                pointColorIndex = pointIndex;

                if (point != null) {

                    // Per-point palette colours are used only when __nb17ef6d19c7a5b1ee83b907c is
                    // set and either the chart kind is one of the eight above or the chart has
                    // exactly one series. For example, two series of a kind outside the eight
                    // makes every point fall to the else branch and copy its series' colours.
                    if (series.__nb17ef6d19c7a5b1ee83b907c() && (isSpecialType || seriesList.Count == 1)) {

                        // This uses the same palette and the same +8 fill offset as the series,
                        // but indexed by the point. With pointIndex 3 and the flag false, the
                        // colour comes from slot 3 and the fill from slot 11.
                        pointColor = chartData.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(pointColorIndex);
                        pointFillIndex = pointColorIndex;
                        if (!series.__n0b918943df0962bc7a1824c0()) {

                            pointFillIndex += 8;
                        }
                        pointFillColor = chartData.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(pointFillIndex);
                        pointMarkerColor = pointFillColor;
                        // The point's own colour is written before its fill and marker, mirroring
                        // the series-level order.
                        point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(pointColor);

                        if (series.__n0b918943df0962bc7a1824c0()) {

                            if (point.wvo().__nd4735e3a265e16eee03f5971() == BorderStyle3.SOLID
                                || (point.wvo().__n4b227777d4dd1fc61c6f884f() && (int)point.wvo().__nd4735e3a265e16eee03f5971() != 0)) {

                                if (chartType == TokenKind3.CHAR37 || chartType == TokenKind3.CHAR38 || chartType == TokenKind3.CHAR39
                                    || chartType == TokenKind3.CHAR62 || chartType == TokenKind3.CHAR64 || chartType == TokenKind3.CHAR57) {

                                    point.wvo().awlt(pointFillColor);
                                }
                            }

                            if (hasMarkers) {

                                // This matches the series-level flag-true branch with the point's
                                // colours: jrk takes black, jrj takes the point's fill, and the
                                // role becomes DEGREE.
                                if (point.wvm().__n4e07408562bedb8b60ce05c1() != ColorRole.REGULAR) {

                                    point.wvm().jrk().awlt(System.Drawing.Color.Black);
                                    point.wvm().jrj().__n5feceb66ffc86f38d952786c(pointMarkerColor);
                                }
                                point.wvm().__n5feceb66ffc86f38d952786c(ColorRole.DEGREE);
                            }
                        } else {

                            if (point.wvo().__nd4735e3a265e16eee03f5971() == BorderStyle3.SOLID
                                || (point.wvo().__n4b227777d4dd1fc61c6f884f() && (int)point.wvo().__nd4735e3a265e16eee03f5971() != 0)) {

                                // This list also admits CHAR61 and CHAR59, which the series-level
                                // list does not include.
                                if (chartType == TokenKind3.CHAR37 || chartType == TokenKind3.CHAR39 || chartType == TokenKind3.CHAR42
                                    || chartType == TokenKind3.CHAR38 || chartType == TokenKind3.CHAR41 || chartType == TokenKind3.CHAR40
                                    || chartType == TokenKind3.CHAR60 || chartType == TokenKind3.CHAR61 || chartType == TokenKind3.CHAR62
                                    || chartType == TokenKind3.CHAR63 || chartType == TokenKind3.CHAR64 || chartType == TokenKind3.CHAR57
                                    || chartType == TokenKind3.CHAR59 || chartType == TokenKind3.CHAR58) {

                                    point.wvo().awlt(pointFillColor);
                                }
                            }

                            if (hasMarkers) {

                                // The rules match the series level, but the modulo-9 test uses the
                                // point's position rather than the series' colorIndex. For
                                // example, pointIndex 7 gives residue 7 and clears jrj.
                                if ((int)point.wvm().__n4e07408562bedb8b60ce05c1() == 0) {

                                    point.wvm().jrk().awlt(pointMarkerColor);
                                    if (pointColorIndex % 9 == 3 || pointColorIndex % 9 == 4 || pointColorIndex % 9 == 6
                                        || pointColorIndex % 9 == 7 || pointColorIndex % 9 == 8) {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(System.Drawing.Color.Empty);
                                    } else {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(pointMarkerColor);
                                    }
                                } else if (point.wvm().__n4e07408562bedb8b60ce05c1() != ColorRole.REGULAR) {

                                    point.wvm().jrk().awlt(pointMarkerColor);
                                    if (point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.RECTILINEAR_ARROW
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.CURVILINEAR_ARROW
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.PILE_OF_BALLS
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.RADIATED_LINES
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.HOUR12) {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(System.Drawing.Color.Empty);
                                    } else {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(pointMarkerColor);
                                    }
                                }

                                // Only a role still zero after the writes above is replaced;
                                // ColorUtil.lzh receives the point's position as its index.
                                if ((int)point.wvm().__n4e07408562bedb8b60ce05c1() == 0) {

                                    point.wvm().__n5feceb66ffc86f38d952786c(ColorUtil.lzh(series, pointColorIndex));
                                }
                            }
                        }
                    } else {

                        // Points outside the palette case inherit the series' colours:
                        // seriesColor, fillColor and markerColor.
                        point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(seriesColor);

                        if (series.__n0b918943df0962bc7a1824c0()) {

                            if (point.wvo().__nd4735e3a265e16eee03f5971() == BorderStyle3.SOLID
                                || (point.wvo().__n4b227777d4dd1fc61c6f884f() && (int)point.wvo().__nd4735e3a265e16eee03f5971() != 0)) {

                                if (chartType == TokenKind3.CHAR37 || chartType == TokenKind3.CHAR38 || chartType == TokenKind3.CHAR39
                                    || chartType == TokenKind3.CHAR62 || chartType == TokenKind3.CHAR64 || chartType == TokenKind3.CHAR57) {

                                    // The fill used here is the series' fillColor, not a per-point
                                    // slot, so each eligible point of the series gets the same
                                    // fill.
                                    point.wvo().awlt(fillColor);
                                }
                            }

                            if (hasMarkers) {

                                if (point.wvm().__n4e07408562bedb8b60ce05c1() != ColorRole.REGULAR) {

                                    point.wvm().jrk().awlt(System.Drawing.Color.Black);
                                    point.wvm().jrj().__n5feceb66ffc86f38d952786c(markerColor);
                                }
                                point.wvm().__n5feceb66ffc86f38d952786c(ColorRole.DEGREE);
                            }
                        } else {

                            if (point.wvo().__nd4735e3a265e16eee03f5971() == BorderStyle3.SOLID
                                || (point.wvo().__n4b227777d4dd1fc61c6f884f() && (int)point.wvo().__nd4735e3a265e16eee03f5971() != 0)) {

                                if (chartType == TokenKind3.CHAR37 || chartType == TokenKind3.CHAR39 || chartType == TokenKind3.CHAR42
                                    || chartType == TokenKind3.CHAR38 || chartType == TokenKind3.CHAR41 || chartType == TokenKind3.CHAR40
                                    || chartType == TokenKind3.CHAR60 || chartType == TokenKind3.CHAR61 || chartType == TokenKind3.CHAR62
                                    || chartType == TokenKind3.CHAR63 || chartType == TokenKind3.CHAR64 || chartType == TokenKind3.CHAR57
                                    || chartType == TokenKind3.CHAR59 || chartType == TokenKind3.CHAR58) {

                                    point.wvo().awlt(fillColor);
                                }
                            }

                            if (hasMarkers) {

                                if ((int)point.wvm().__n4e07408562bedb8b60ce05c1() == 0) {

                                    point.wvm().jrk().awlt(markerColor);
                                    // The residue test uses the series' colorIndex, so every point
                                    // of the series makes the same Empty-or-markerColor choice.
                                    if (colorIndex % 9 == 3 || colorIndex % 9 == 4 || colorIndex % 9 == 6
                                        || colorIndex % 9 == 7 || colorIndex % 9 == 8) {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(System.Drawing.Color.Empty);
                                    } else {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(markerColor);
                                    }
                                } else if (point.wvm().__n4e07408562bedb8b60ce05c1() != ColorRole.REGULAR) {

                                    point.wvm().jrk().awlt(markerColor);
                                    if (point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.RECTILINEAR_ARROW
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.CURVILINEAR_ARROW
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.PILE_OF_BALLS
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.RADIATED_LINES
                                        || point.wvm().__n4e07408562bedb8b60ce05c1() == ColorRole.HOUR12) {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(System.Drawing.Color.Empty);
                                    } else {

                                        point.wvm().jrj().__n5feceb66ffc86f38d952786c(markerColor);
                                    }
                                }

                                if ((int)point.wvm().__n4e07408562bedb8b60ce05c1() == 0) {

                                    // Passing colorIndex rather than the point's position gives
                                    // every zero-role point of the series the same lzh result.
                                    point.wvm().__n5feceb66ffc86f38d952786c(ColorUtil.lzh(series, colorIndex));
                                }
                            }
                        }
                    }
                }

                // The increment sits outside the null check, so a null entry cannot stall the loop
                // or shift the slot used by later points.
                pointIndex++;
            }

            // Series advance one by one, and no state besides the reset isSpecialType and the
            // reassigned locals carries from one series to the next.
            seriesIndex++;
        }
    }
}
