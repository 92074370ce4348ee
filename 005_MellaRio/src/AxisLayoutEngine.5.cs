    internal partial class AxisLayoutEngine
    {
        internal static void ApplyDefaultSeriesColors(SeriesSource A_0)
        {
            // When A_0's preset equals ColorPreset.ᜁ, A_0.ᜪ() runs first, so its effect is in
            // place before any color is looked up below.
            if (A_0.ᝁ().pad().ᜉ() == ColorPreset.ᜁ)
            {
                A_0.ᜪ();
            }

            // seriesList.Count is read again inside the point loop, so a chart with exactly one
            // series takes the per-point branch whenever series.ᜤ() holds, even for kinds that
            // IsPerPointKind rejects.
            sprᰯ seriesList = A_0.ᜧ();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                sprᾪ series = seriesList.ᜁ(seriesIndex);

                // Colors are read by index from the object that A_0.ᜆ returns for the series'
                // __n01485efd6a05ab365aec7ee8 flag. For example, with the flag false and
                // paletteIndex 2, the line uses entry 2 and the fill uses entry 10.
                int paletteIndex = series.ᜫ();

                TokenKind kind = series.ᝉ();

                bool applyFormat = series.ᜑ();

                System.Drawing.Color lineColor = A_0.ᜆ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(paletteIndex);

                // fillIndex equals paletteIndex when the flag is true, so line and fill then share
                // one entry; otherwise it is shifted by 8.
                int fillIndex = paletteIndex;

                if (!series.__n01485efd6a05ab365aec7ee8())
                {
                    fillIndex += 8;
                }

                System.Drawing.Color fillColor = A_0.ᜆ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(fillIndex);

                // The series line color is written unconditionally, before any fill or marker
                // test.
                series.ᜏ().ᜀ(lineColor);

                if (series.__n01485efd6a05ab365aec7ee8())
                {
                    // A fill is overwritten only when its preset is ColorPreset.ᜁ, or when ᜅ()
                    // holds and the preset is not ColorPreset.ᜀ; any other fill setting is left
                    // unchanged.
                    bool seriesHasFill = series.ᜬ().ᜄ() == ColorPreset.ᜁ || (series.ᜬ().ᜅ() && series.ᜬ().ᜄ() != ColorPreset.ᜀ);

                    if (seriesHasFill && IsPaletteFillKind(kind))
                    {
                        series.ᜬ().ᜀ(fillColor);
                    }

                    // With the flag true, a marker whose style is not Alignment5.ᜅ gets a black
                    // border and the fill color inside. The style is then forced to Alignment5.ᜇ
                    // in every case, Alignment5.ᜅ included.
                    if (applyFormat)
                    {
                        if (series.hik().ᜀ() != Alignment5.ᜅ)
                        {
                            series.hik().ᜂ().ᜀ(System.Drawing.Color.Black);
                            series.hik().ᜅ().ᜀ(fillColor);
                        }

                        series.hik().ᜀ(Alignment5.ᜇ);
                    }
                }
                else
                {
                    // Same fill test as the flag-true branch, but the accepted kinds come from
                    // IsSeriesFillKind, which is a wider set than IsPaletteFillKind.
                    bool seriesHasFill = series.ᜬ().ᜄ() == ColorPreset.ᜁ || (series.ᜬ().ᜅ() && series.ᜬ().ᜄ() != ColorPreset.ᜀ);

                    if (seriesHasFill && IsSeriesFillKind(kind))
                    {
                        series.ᜬ().ᜀ(fillColor);
                    }

                    if (applyFormat)
                    {
                        // For style Alignment5.ᜀ the inside color depends on the index slot. For
                        // example, paletteIndex 12 gives slot 3, so the inside becomes Color.Empty
                        // while the border still gets fillColor.
                        if (series.hik().ᜀ() == Alignment5.ᜀ)
                        {
                            series.hik().ᜂ().ᜀ(fillColor);

                            series.hik().ᜅ().ᜀ(IsHollowSlot(paletteIndex) ? System.Drawing.Color.Empty : fillColor);
                        }
                        else if (series.hik().ᜀ() != Alignment5.ᜅ)
                        {
                            series.hik().ᜂ().ᜀ(fillColor);

                            series.hik().ᜅ().ᜀ(IsOpenBorderStyle(series.hik().ᜀ()) ? System.Drawing.Color.Empty : fillColor);
                        }

                        // This runs after the colors are set, so a style that was Alignment5.ᜀ has
                        // already received its slot-based colors before
                        // AxisLabelLayout.GetLabelPosition replaces it.
                        if (series.hik().ᜀ() == Alignment5.ᜀ)
                        {
                            series.hik().ᜀ(AxisLabelLayout.GetLabelPosition(series, paletteIndex));
                        }
                    }
                }

                // perPoint, together with series.ᜤ() and the single-series case, decides whether
                // points get colors by their own position or copy the series' colors.
                bool perPoint = IsPerPointKind(series.ᝉ());

                sprẲ points = series.ᜐ();

                for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                {
                    ChartElement2 point = points.ᜁ(pointIndex);

                    // Null entries are skipped, but pointIndex still advances, so the next point's
                    // color index counts the null slot.
                    if (point == null)
                    {
                        continue;
                    }

                    // In the per-point branch each point is colored by its position, independent
                    // of paletteIndex. For example, point 3 of a flag-false series gets line entry
                    // 3 and fill entry 11.
                    if (series.ᜤ() && (perPoint || seriesList.Count == 1))
                    {
                        System.Drawing.Color pointLineColor = A_0.ᜆ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(pointIndex);

                        int pointFillIndex = pointIndex;

                        if (!series.__n01485efd6a05ab365aec7ee8())
                        {
                            pointFillIndex += 8;
                        }

                        System.Drawing.Color pointFillColor = A_0.ᜆ(series.__n01485efd6a05ab365aec7ee8()).ᜁ(pointFillIndex);

                        point.GetLayout().ᜀ(pointLineColor);

                        if (series.__n01485efd6a05ab365aec7ee8())
                        {
                            bool pointHasFill = point.GetAxis().ᜄ() == ColorPreset.ᜁ || (point.GetAxis().ᜅ() && point.GetAxis().ᜄ() != ColorPreset.ᜀ);

                            // Points of a flag-true series use IsPaletteFillKind, just as the
                            // series itself does.
                            if (pointHasFill && IsPaletteFillKind(kind))
                            {
                                point.GetAxis().ᜀ(pointFillColor);
                            }

                            if (applyFormat)
                            {
                                if (point.GetExpandedExplicit().ᜀ() != Alignment5.ᜅ)
                                {
                                    point.GetExpandedExplicit().ᜂ().ᜀ(System.Drawing.Color.Black);
                                    point.GetExpandedExplicit().ᜅ().ᜀ(pointFillColor);
                                }

                                point.GetExpandedExplicit().ᜀ(Alignment5.ᜇ);
                            }
                        }
                        else
                        {
                            bool pointHasFill = point.GetAxis().ᜄ() == ColorPreset.ᜁ || (point.GetAxis().ᜅ() && point.GetAxis().ᜄ() != ColorPreset.ᜀ);

                            // Points of a flag-false series use IsPointFillKind, which accepts ᝅ
                            // and ᝃ in addition to every kind that IsSeriesFillKind accepts.
                            if (pointHasFill && IsPointFillKind(kind))
                            {
                                point.GetAxis().ᜀ(pointFillColor);
                            }

                            if (applyFormat)
                            {
                                if (point.GetExpandedExplicit().ᜀ() == Alignment5.ᜀ)
                                {
                                    point.GetExpandedExplicit().ᜂ().ᜀ(pointFillColor);

                                    // The slot rule here uses pointIndex, so whether the inside is
                                    // cleared varies with point position rather than with the
                                    // series.
                                    point.GetExpandedExplicit().ᜅ().ᜀ(IsHollowSlot(pointIndex) ? System.Drawing.Color.Empty : pointFillColor);
                                }
                                else if (point.GetExpandedExplicit().ᜀ() != Alignment5.ᜅ)
                                {
                                    point.GetExpandedExplicit().ᜂ().ᜀ(pointFillColor);

                                    point.GetExpandedExplicit().ᜅ().ᜀ(IsOpenBorderStyle(point.GetExpandedExplicit().ᜀ()) ? System.Drawing.Color.Empty : pointFillColor);
                                }

                                if (point.GetExpandedExplicit().ᜀ() == Alignment5.ᜀ)
                                {
                                    // GetLabelPosition receives pointIndex here, while the shared
                                    // branch below passes paletteIndex.
                                    point.GetExpandedExplicit().ᜀ(AxisLabelLayout.GetLabelPosition(series, pointIndex));
                                }
                            }
                        }
                    }
                    else
                    {
                        // In the shared branch every point copies the series' lineColor and
                        // fillColor, so all its points get the same colors.
                        point.GetLayout().ᜀ(lineColor);

                        if (series.__n01485efd6a05ab365aec7ee8())
                        {
                            bool pointHasFill = point.GetAxis().ᜄ() == ColorPreset.ᜁ || (point.GetAxis().ᜅ() && point.GetAxis().ᜄ() != ColorPreset.ᜀ);

                            if (pointHasFill && IsPaletteFillKind(kind))
                            {
                                point.GetAxis().ᜀ(fillColor);
                            }

                            if (applyFormat)
                            {
                                if (point.GetExpandedExplicit().ᜀ() != Alignment5.ᜅ)
                                {
                                    point.GetExpandedExplicit().ᜂ().ᜀ(System.Drawing.Color.Black);
                                    point.GetExpandedExplicit().ᜅ().ᜀ(fillColor);
                                }

                                point.GetExpandedExplicit().ᜀ(Alignment5.ᜇ);
                            }
                        }
                        else
                        {
                            bool pointHasFill = point.GetAxis().ᜄ() == ColorPreset.ᜁ || (point.GetAxis().ᜅ() && point.GetAxis().ᜄ() != ColorPreset.ᜀ);

                            if (pointHasFill && IsPointFillKind(kind))
                            {
                                point.GetAxis().ᜀ(fillColor);
                            }

                            if (applyFormat)
                            {
                                if (point.GetExpandedExplicit().ᜀ() == Alignment5.ᜀ)
                                {
                                    point.GetExpandedExplicit().ᜂ().ᜀ(fillColor);

                                    // The slot rule uses the series' paletteIndex, so every point
                                    // of the series gets the same inside-color decision.
                                    point.GetExpandedExplicit().ᜅ().ᜀ(IsHollowSlot(paletteIndex) ? System.Drawing.Color.Empty : fillColor);
                                }
                                else if (point.GetExpandedExplicit().ᜀ() != Alignment5.ᜅ)
                                {
                                    point.GetExpandedExplicit().ᜂ().ᜀ(fillColor);

                                    point.GetExpandedExplicit().ᜅ().ᜀ(IsOpenBorderStyle(point.GetExpandedExplicit().ᜀ()) ? System.Drawing.Color.Empty : fillColor);
                                }

                                if (point.GetExpandedExplicit().ᜀ() == Alignment5.ᜀ)
                                {
                                    point.GetExpandedExplicit().ᜀ(AxisLabelLayout.GetLabelPosition(series, paletteIndex));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for indices whose remainder mod 9 is 3, 4, 6, 7 or 8, so the pattern
        /// repeats every 9 indices. For example, 0, 1, 2 and 5 give false, while 13 gives slot 4
        /// and so true. A negative index yields a negative remainder in C#, which matches no case
        /// and returns false.
        /// </summary>
        private static bool IsHollowSlot(int index)
        {
            int slot = index % 9;

            return slot == 3 || slot == 4 || slot == 6 || slot == 7 || slot == 8;
        }

        /// <summary>
        /// Lists the marker styles for which the inside is set to Color.Empty while the border
        /// keeps the fill color; every other style gets both colors.
        /// </summary>
        private static bool IsOpenBorderStyle(Alignment5 style)
        {
            switch (style)
            {
                case Alignment5.ᜊ:
                case Alignment5.ᜈ:
                case Alignment5.ᜆ:
                case Alignment5.ᜄ:
                case Alignment5.ᜂ:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Kinds listed here let points take colors by their own index when series.ᜤ() holds, even
        /// when there are several series.
        /// </summary>
        private static bool IsPerPointKind(TokenKind kind)
        {
            switch (kind)
            {
                case TokenKind.Automatic2:
                case TokenKind.ᜭ:
                case TokenKind.ᜰ:
                case TokenKind.ᜱ:
                case TokenKind.ᜯ:
                case TokenKind.ᜮ:
                case TokenKind.Image2:
                case TokenKind.Chart:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// These fill kinds apply in the flag-true branch, to both series and points. It is the
        /// smallest of the three fill sets and a subset of both others.
        /// </summary>
        private static bool IsPaletteFillKind(TokenKind kind)
        {
            switch (kind)
            {
                case TokenKind.ᜥ:
                case TokenKind.ᜦ:
                case TokenKind.ᜧ:
                case TokenKind.ᝆ:
                case TokenKind.ᝀ:
                case TokenKind.ᝁ:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// These fill kinds are checked only for the own fill of a flag-false series.
        /// </summary>
        private static bool IsSeriesFillKind(TokenKind kind)
        {
            switch (kind)
            {
                case TokenKind.ᜥ:
                case TokenKind.ᜧ:
                case TokenKind.ᜪ:
                case TokenKind.ᜦ:
                case TokenKind.ᜩ:
                case TokenKind.ᜨ:
                case TokenKind.ᝄ:
                case TokenKind.ᝇ:
                case TokenKind.ᝆ:
                case TokenKind.ᝀ:
                case TokenKind.ᝁ:
                case TokenKind.ᝂ:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// These fill kinds are checked for points of a flag-false series, in both the per-point
        /// and shared branches.
        /// </summary>
        private static bool IsPointFillKind(TokenKind kind)
        {
            switch (kind)
            {
                case TokenKind.ᜥ:
                case TokenKind.ᜧ:
                case TokenKind.ᜪ:
                case TokenKind.ᜦ:
                case TokenKind.ᜩ:
                case TokenKind.ᜨ:
                case TokenKind.ᝄ:
                case TokenKind.ᝅ:
                case TokenKind.ᝆ:
                case TokenKind.ᝇ:
                case TokenKind.ᝀ:
                case TokenKind.ᝁ:
                case TokenKind.ᝃ:
                case TokenKind.ᝂ:
                    return true;
                default:
                    return false;
            }
        }
    }
