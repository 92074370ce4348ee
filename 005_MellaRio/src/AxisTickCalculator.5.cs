/*
 * Static layout helpers for chart series. LayoutAll runs AdjustPages on five series taken from a
 * model. The panel helpers (ToggleState, ToggleExpanded, DockPanel, AlignPanel, CenterPanel) swap
 * their direction flag when pac() is Mirrored or MirroredRotated, then move the panel rectangle
 * reached through pai().kkm().agzm. DockPanel and AlignPanel use the shared static gaps
 * DefaultWidth and DefaultHeight. InterpolateValue and InterpolateWithRange clamp a series value,
 * write the clamped value back through __n6b86b273ff34fce19d6b804e, and map it to a coordinate
 * between origin and origin + length.
 */
using System.Collections;
using System.Drawing;

internal partial class AxisTickCalculator {
    /// <summary>
    /// Margin used by AlignPanel between a panel and the bounds or the model edge.
    /// </summary>
    public static int DefaultWidth;
    /// <summary>
    /// Gap that DockPanel removes from the remaining bounds after each docked panel, in addition to
    /// the panel's own size.
    /// </summary>
    public static int DefaultHeight;

    /// <summary>
    /// Each of the five series is adjusted on its own, using only its own text style.
    /// </summary>
    internal static void LayoutAll(ChartModel4 model) {
        AdjustPages(model.__n4a44dc15364204a80fe80e90());
        AdjustPages(model.ahcu());
        AdjustPages(model.ahco());
        AdjustPages(model.ahcv());
        AdjustPages(model.ahcw());
    }

    private static void AdjustPages(ChartSeries2 series) {
        TextStyle style = series.pah();
        // Computes the ceiling of Size / 3 after truncating Size to an int. For example, Size 10
        // gives 9 / 3 + 1 = 4, and Size 9 gives 8 / 3 + 1 = 3.
        series.pad(((int)style.__n5feceb66ffc86f38d952786c().Size - 1) / 3 + 1);
        // Takes 70% of pao() and rounds it half up. For example, 4 gives 2.8 + 0.5 = 3.3, which
        // truncates to 3.
        series.ozw((int)(series.pao() * 0.7f + 0.5f));
        // If rounding leaves pap() equal to pao(), one is subtracted from it. For example, pao()
        // of 1 rounds to 1 and is reduced to 0.
        if (series.pap() == series.pao()) {
            series.ozw(series.pao() - 1);
        }
        // The lower bound of 1 runs last, so it also catches the 0 produced by the decrement just
        // above.
        if (series.pap() < 1) {
            series.ozw(1);
        }
    }

    /// <summary>
    /// Returns true for exactly the fifteen kinds listed and false for every other kind.
    /// </summary>
    internal static bool IsNavigationKey(TokenKind kind) {
        switch (kind) {
            case TokenKind.ArrowLeft:
            case TokenKind.ArrowRight:
            case TokenKind.ArrowUp:
            case TokenKind.ArrowDown:
            case TokenKind.Home:
            case TokenKind.End:
            case TokenKind.PageUp:
            case TokenKind.PageDown:
            case TokenKind.PageHome:
            case TokenKind.NextField:
            case TokenKind.PreviousField:
            case TokenKind.LastField:
            case TokenKind.ScrollUp:
            case TokenKind.ScrollDown:
            case TokenKind.ScrollEnd:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The result of pab() is discarded here. When pac() is a mirrored mode, the effective flip is
    /// the opposite of the argument.
    /// </summary>
    private static void ToggleState(ChartSeries2 series, bool flip) {
        series.pab();
        if (series.pac() == AnchorMode2.Mirrored || series.pac() == AnchorMode2.MirroredRotated) {
            flip = !flip;
        }
        if (flip && series.pai().kkk) {
            series.pai().__n5feceb66ffc86f38d952786c(90);
        }
    }

    /// <summary>
    /// Same flag logic as ToggleState, but the test and the value 90 apply to ozw() instead of
    /// pai().
    /// </summary>
    private static void ToggleExpanded(ChartSeries2 series, bool flip) {
        series.pab();
        if (series.pac() == AnchorMode2.Mirrored || series.pac() == AnchorMode2.MirroredRotated) {
            flip = !flip;
        }
        if (flip && series.ozw().aveu()) {
            series.ozw().__n5feceb66ffc86f38d952786c(90);
        }
    }

    /// <summary>
    /// Docks the panel against one edge of bounds and shrinks bounds by the panel size plus
    /// DefaultHeight, so later panels dock into the space that remains. For example, with
    /// horizontal and ozj, bounds X=0 and Width=500, panel width 100 and DefaultHeight 10, the
    /// panel gets X=0 and bounds become X=110, Width=390.
    /// </summary>
    private static void DockPanel(ChartSeries2 series, ref Rectangle bounds, bool horizontal, Size size) {
        Size panelSize = new Size(size.Width, size.Height);
        series.pab();
        if (series.pac() == AnchorMode2.Mirrored || series.pac() == AnchorMode2.MirroredRotated) {
            horizontal = !horizontal;
        }
        if (horizontal) {
            if (series.ozj) {
                series.pai().kkm().agzm.X = bounds.X;
                bounds.X += panelSize.Width + DefaultHeight;
                bounds.Width -= panelSize.Width + DefaultHeight;
            } else {
                // On the right edge only the width shrinks, because bounds.X already marks the
                // free area's left side.
                series.pai().kkm().agzm.X = bounds.Right - panelSize.Width;
                bounds.Width -= panelSize.Width + DefaultHeight;
            }
        } else {
            if (series.ozj) {
                // With ozj in the vertical case the panel goes to the bottom, so bounds.Y stays
                // where it is.
                series.pai().kkm().agzm.Y = bounds.Bottom - panelSize.Height;
                bounds.Height -= panelSize.Height + DefaultHeight;
            } else {
                series.pai().kkm().agzm.Y = bounds.Y;
                bounds.Y += panelSize.Height + DefaultHeight;
                bounds.Height -= panelSize.Height + DefaultHeight;
            }
        }
        // The size is set after the position, because each branch above computes the position from
        // panelSize and not from the panel's current size.
        series.pai().kkm().agzm.Size = panelSize;
    }

    /// <summary>
    /// Places an already sized panel just outside bounds without changing bounds, which is passed
    /// by value. On the right and bottom sides, when the room left before the model's extent is
    /// smaller than the panel plus DefaultWidth and the matching kkm() check is true, the panel is
    /// pulled back inside that extent.
    /// </summary>
    private static void AlignPanel(ChartSeries2 series, Rectangle bounds, bool horizontal) {
        Size size = series.pai().kkm().agzm.Size;
        ChartModel4 model = series.pab();
        if (series.pac() == AnchorMode2.Mirrored || series.pac() == AnchorMode2.MirroredRotated) {
            horizontal = !horizontal;
        }
        if (horizontal) {
            if (series.ozj) {
                // The left placement adds the extra DefaultWidth gap only when this check is
                // false.
                if (series.pai().kkm().__n19581e27de7ced00ff1ce50b()) {
                    series.pai().kkm().agzm.X = bounds.X - size.Width;
                } else {
                    series.pai().kkm().agzm.X = bounds.X - size.Width - DefaultWidth;
                }
            } else if (model.__nd4735e3a265e16eee03f5971() - bounds.Right < size.Width + DefaultWidth
                    && series.pai().kkm().__n19581e27de7ced00ff1ce50b()) {
                // For example, an extent of 800, bounds.Right of 750, width 100 and DefaultWidth 5
                // gives 50 < 105, so X = 800 - 100 - 5 = 695.
                series.pai().kkm().agzm.X = model.__nd4735e3a265e16eee03f5971() - size.Width - DefaultWidth;
            } else {
                series.pai().kkm().agzm.X = bounds.Right;
            }
        } else {
            if (series.ozj) {
                if (model.__nc6f3ac57944a531490cd3990() - bounds.Bottom < size.Height + DefaultWidth
                        && series.pai().kkm().__neb1e33e8a81b697b75855af6()) {
                    series.pai().kkm().agzm.Y = model.__nc6f3ac57944a531490cd3990() - size.Height - DefaultWidth;
                } else {
                    series.pai().kkm().agzm.Y = bounds.Bottom;
                }
            } else if (bounds.Y < size.Height + DefaultWidth && series.pai().kkm().__neb1e33e8a81b697b75855af6()) {
                // When there is not enough room above bounds, the panel is pinned DefaultWidth
                // below the top.
                series.pai().kkm().agzm.Y = DefaultWidth;
            } else {
                series.pai().kkm().agzm.Y = bounds.Y - size.Height;
            }
        }
    }

    /// <summary>
    /// Centers the panel on the axis opposite its docking direction, within model.ahct().agzm.
    /// Integer division drops the half pixel. For example, Y=20, Height=300 and a panel height of
    /// 101 give 20 + 199 / 2 = 119.
    /// </summary>
    private static void CenterPanel(ChartSeries2 series, bool horizontal) {
        ChartModel4 model = series.pab();
        if (series.pac() == AnchorMode2.Mirrored || series.pac() == AnchorMode2.MirroredRotated) {
            horizontal = !horizontal;
        }
        if (horizontal) {
            series.pai().kkm().agzm.Y = model.ahct().agzm.Y + (model.ahct().agzm.Height - series.pai().kkm().agzm.Height) / 2;
            return;
        }
        series.pai().kkm().agzm.X = model.ahct().agzm.X + (model.ahct().agzm.Width - series.pai().kkm().agzm.Width) / 2;
    }

    /// <summary>
    /// The direction is invert XOR __n44cb730c420480a0477b505a. When __ne7f6c011776e8db7cd330b54 is
    /// true, value, max and min pass through ayjq, and the clamped value goes back through ayjr
    /// before it is stored. For example, min 0, max 100, value 25, origin 10 and length 200 give 60
    /// when flipped and 160 otherwise.
    /// </summary>
    internal static float InterpolateValue(ChartSeries2 series, int origin, int length, bool invert) {
        bool flipped = invert ? !series.__n44cb730c420480a0477b505a() : series.__n44cb730c420480a0477b505a();
        double value = series.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(series.__n4b227777d4dd1fc61c6f884f())
            : series.__n4b227777d4dd1fc61c6f884f();
        double max = series.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c())
            : series.__nb17ef6d19c7a5b1ee83b907c();
        double min = series.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4())
            : series.__nf5ca38f748a1d6eaf726b8a4();
        // Maximum anchoring replaces the series value with max before clamping.
        if (series.__nef2d127de37b942baad06145() == AnchorMode.Maximum) {
            value = max;
        }
        if (value > max) {
            value = max;
        }
        if (value < min) {
            value = min;
        }
        series.__n6b86b273ff34fce19d6b804e(series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(value) : value);
        if (flipped) {
            return (float)(origin + (value - min) / (max - min) * length);
        }
        return (float)(origin + (max - value) / (max - min) * length);
    }

    /// <summary>
    /// Returns 0 for an empty collection. Otherwise it maps the value in one of three ways: along a
    /// date axis, along category positions 1..count, or numerically as in InterpolateValue but with
    /// the flipped direction reversed.
    /// </summary>
    internal static float InterpolateWithRange(ChartSeries2 series, int origin, int length, bool invert, SeriesCollection seriesCollection) {
        if (seriesCollection.Count == 0) {
            return 0f;
        }
        bool flipped = invert ? !series.__n44cb730c420480a0477b505a() : series.__n44cb730c420480a0477b505a();
        ChartModel4 model = series.pab();
        if (series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date) {
            AxisScale2 scale = series.__nd4735e3a265e16eee03f5971();
            int maxDate = (int)series.__nb17ef6d19c7a5b1ee83b907c();
            int minDate = (int)series.__nf5ca38f748a1d6eaf726b8a4();
            int span;
            // Under this condition maxDate is pushed forward by one interval before the span is
            // measured. In the other branch a zero span is raised to 1.
            if (series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a()) {
                maxDate = ChartRenderer4.AddDateInterval(scale, scale, 1, maxDate, model.__n7a61b53701befdae0eeeffae());
                span = ChartRenderer4.GetDateDifference(scale, maxDate, minDate, series.pab().__n7a61b53701befdae0eeeffae());
            } else {
                span = ChartRenderer4.GetDateDifference(scale, maxDate, minDate, series.pab().__n7a61b53701befdae0eeeffae());
                if (span == 0) {
                    span = 1;
                }
            }
            // The value is truncated to the scale's date part before it is clamped between minDate
            // and maxDate.
            int date = ChartRenderer4.TruncateDatePart(scale, (int)series.__n4b227777d4dd1fc61c6f884f(), model.__n7a61b53701befdae0eeeffae());
            if (series.__nef2d127de37b942baad06145() == AnchorMode.Maximum) {
                date = maxDate;
            }
            if (date > maxDate) {
                date = maxDate;
            } else if (date < minDate) {
                date = minDate;
            }
            series.__n6b86b273ff34fce19d6b804e((double)date);
            if (flipped) {
                // The flipped case measures from the end of the range, so minDate lands at origin
                // + length.
                return origin + length - (float)ChartRenderer4.GetDateDifference(scale, date, minDate, series.pab().__n7a61b53701befdae0eeeffae()) / (float)span * length;
            }
            return origin + (float)ChartRenderer4.GetDateDifference(scale, date, minDate, series.pab().__n7a61b53701befdae0eeeffae()) / (float)span * length;
        }

        // The count grows by one under the same condition that extends the date range. It is then
        // kept at 2 or more, so count - first is never zero.
        int count = GetLargestCount((IList)seriesCollection.arys());
        if (series.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a()) {
            count++;
        }
        int first = 1;
        if (count <= first) {
            count = 2;
        }
        double value = series.__n4b227777d4dd1fc61c6f884f();
        if (series.__nef2d127de37b942baad06145() == AnchorMode.Maximum) {
            value = count;
        }
        if (value > count) {
            value = count;
        } else if (value < first) {
            value = first;
        }
        // Category mapping is used when the first element's mww() is false. For example, count 5,
        // value 2 and length 400 give 100, or 300 when flipped.
        if (!seriesCollection.aryl(0).mww()) {
            series.__n6b86b273ff34fce19d6b804e(value);
            if (flipped) {
                return (float)(origin + (count - value) / (count - first) * length);
            }
            return (float)(origin + (value - first) / (count - first) * length);
        }

        // The numeric path clamps exactly as InterpolateValue does. Here, however, flipped places
        // max at origin.
        value = series.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(series.__n4b227777d4dd1fc61c6f884f())
            : series.__n4b227777d4dd1fc61c6f884f();
        double max = series.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c())
            : series.__nb17ef6d19c7a5b1ee83b907c();
        double min = series.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4())
            : series.__nf5ca38f748a1d6eaf726b8a4();
        if (series.__nef2d127de37b942baad06145() == AnchorMode.Maximum) {
            value = max;
        }
        if (value > max) {
            value = max;
        }
        if (value < min) {
            value = min;
        }
        series.__n6b86b273ff34fce19d6b804e(series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(value) : value);
        if (flipped) {
            return (float)(origin + (max - value) / (max - min) * length);
        }
        return (float)(origin + (value - min) / (max - min) * length);
    }
}
