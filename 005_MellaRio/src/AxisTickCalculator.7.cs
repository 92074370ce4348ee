/*
 * Resizes a chart's plot rectangle in place, using two series groups (primary and secondary) and
 * the chart model. When either group reports mws(), both groups shrink the bounds through
 * PieChartRenderer. For a doughnut or exploded doughnut kind, the code then works out ring radii,
 * stores them on the model and re-centres the bounds around the resulting ring size. Otherwise,
 * when either group reports mwu(), the code records a label area on each shown label set and may
 * measure every label to reserve margins. On every path that reaches the end, the bounds pass
 * through MathHelper.ayjs and are clamped to at least 15 by 15.
 */
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts.DataPoints;
using MellaRio.Base;
internal partial class AxisTickCalculator
{
    /// <summary>
    /// The bounds are passed by ref and changed in place. The model also gains radius and
    /// label-area values as side effects, so callers should read the model only after this returns.
    /// </summary>
    private static void FitLabelsInBounds(RenderContext2 context, ChartModel4 model, ChartModel3 primary, ChartModel3 secondary, ref System.Drawing.Rectangle bounds)
    {
        int holePercent, sizePercent;
        TokenKind primaryKind, secondaryKind;
        primaryKind = primary.__n8527a891e224136950ff32ca();
        secondaryKind = secondary.__n8527a891e224136950ff32ca();
        // Doughnut kinds are checked before exploded doughnut kinds. A chart with one group of
        // each kind is therefore sized as a plain doughnut.
        if (primary.mws() || secondary.mws())
        {
            holePercent = 75;
            sizePercent = 100;
            // Both shrink calls run before any radius is computed, so every width and height below
            // refers to the already reduced bounds.
            PieChartRenderer.ShrinkBounds(model, ref bounds, primary);
            PieChartRenderer.ShrinkBounds(model, ref bounds, secondary);
            if (primaryKind == TokenKind.Doughnut || secondaryKind == TokenKind.Doughnut)
            {
                if (primaryKind == TokenKind.Doughnut)
                {
                    holePercent = primary.__ne29c9c180c6279b0b02abd6a();
                    sizePercent = primary.__n4523540f1504cd17100c4835();
                }

                // When both groups are doughnuts, the secondary group's values win because they
                // are assigned last.
                if (secondaryKind == TokenKind.Doughnut)
                {
                    holePercent = secondary.__ne29c9c180c6279b0b02abd6a();
                    sizePercent = secondary.__n4523540f1504cd17100c4835();
                }

                // Worked example: Width 400, holePercent 50, sizePercent 100 gives
                // 100*400/(200+100+100) = 100.
                int ringRadius = 100 * bounds.Width / (200 + 2 * holePercent + sizePercent);
                // When holePercent is above 100, the inner value is derived first and clamped. The
                // outer value is then recovered from it by dividing by holePercent.
                if (holePercent > 100)
                {
                    // Worked example: ringRadius 80 and holePercent 150 give 120. With a height of
                    // 200, that is clamped to 100.
                    int innerRadius = holePercent * ringRadius / 100;
                    if (innerRadius > bounds.Height / 2)
                    {
                        model.__n19581e27de7ced00ff1ce50b(bounds.Height / 2);
                    }
                    else
                    {
                        model.__n19581e27de7ced00ff1ce50b(innerRadius);
                    }

                    model.ahde(model.ahdf() * 100 / holePercent);
                    model.ahcq((int)(model.ahdd() * sizePercent / 100f));
                    // n is the width left over after the ring's total span. Inflating by -n/2
                    // centres the rectangle on that span, and integer halving can leave it one
                    // pixel off. The height is cut down to 2*ahdf().
                    int n = bounds.Width - (2 * model.ahdd() + model.ahdg() + 2 * model.ahdf());
                    int o = bounds.Height - 2 * model.ahdf();
                    bounds.Inflate(-n / 2, -o / 2);
                    return;
                }

                // The radius is capped at half the height so that the ring fits vertically.
                if (ringRadius > bounds.Height / 2)
                {
                    model.ahde(bounds.Height / 2);
                }
                else
                {
                    model.ahde(ringRadius);
                }

                // Worked example: ahdd() of 100 and holePercent 50 give 50.
                model.__n19581e27de7ced00ff1ce50b((int)(model.ahdd() * holePercent / 100f));
                model.ahcq((int)(model.ahdd() * sizePercent / 100f));
                int g = bounds.Width - (2 * model.ahdd() + model.ahdg() + 2 * model.ahdf());
                int i = bounds.Height - 2 * model.ahdd();
                bounds.Inflate(-g / 2, -i / 2);
                return;
            }

            if (primaryKind == TokenKind.DoughnutExploded || secondaryKind == TokenKind.DoughnutExploded)
            {
                if (primaryKind == TokenKind.DoughnutExploded)
                {
                    holePercent = primary.__ne29c9c180c6279b0b02abd6a();
                    // For exploded doughnuts, only half of the size value is used.
                    sizePercent = primary.__n4523540f1504cd17100c4835() / 2;
                }

                if (secondaryKind == TokenKind.DoughnutExploded)
                {
                    holePercent = secondary.__ne29c9c180c6279b0b02abd6a();
                    sizePercent = secondary.__n4523540f1504cd17100c4835() / 2;
                }

                // Worked example: Width 400, holePercent 50, and a size value of 100 halved to 50
                // give 100*400/300 = 133.
                int pieRadius = 100 * bounds.Width / (200 + holePercent + sizePercent);
                if (holePercent > 100)
                {
                    int innerSize = holePercent * pieRadius / 100;
                    if (innerSize > bounds.Height / 2)
                    {
                        model.__n19581e27de7ced00ff1ce50b(bounds.Height / 2);
                    }
                    else
                    {
                        model.__n19581e27de7ced00ff1ce50b(innerSize);
                    }

                    model.ahde(model.ahdf() * 100 / holePercent);
                    model.ahcq((int)(model.ahdd() * sizePercent / 100f));
                    int x = bounds.Width - (2 * model.ahdd() + model.ahdg() + 2 * model.ahdf());
                    int y = bounds.Height - 2 * model.ahdf();
                    bounds.Inflate(-x / 2, -y / 2);
                    return;
                }

                if (pieRadius > bounds.Height / 2)
                {
                    model.ahde(bounds.Height / 2);
                }
                else
                {
                    model.ahde(pieRadius);
                }

                model.__n19581e27de7ced00ff1ce50b((int)(model.ahdd() * holePercent / 100f));
                model.ahcq((int)(model.ahdd() * sizePercent / 100f));
                // In this path, the target width is 2*ahdd() + ahdg() + ahdf(). The height becomes
                // 2*ahdd().
                int s = bounds.Width - (2 * model.ahdd() + model.ahdg() + model.ahdf());
                int t = bounds.Height - 2 * model.ahdd();
                bounds.Inflate(-s / 2, -t / 2);
                return;
            }

            // Neither group is a doughnut kind, so the bounds only pass through MathHelper.ayjs.
            // The minimum-size clamp at the end is not applied here.
            MathHelper.ayjs(ref bounds);
            return;
        }

        // When neither group reports mwu(), the bounds are left exactly as received, with no
        // minimum clamp.
        if (!primary.mwu() && !secondary.mwu())
        {
            return;
        }

        // The label area's width is 30% of the model value. For example, 500 gives 150.
        System.Drawing.SizeF labelArea = new System.Drawing.SizeF(model.__nd4735e3a265e16eee03f5971() * 0.3f, (float)model.__nc6f3ac57944a531490cd3990());
        bool primaryLabelsShown = model.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != ValueKind8.Hidden;
        bool secondaryLabelsShown = model.ahco().__n6f4b6612125fb3a0daecd279() != ValueKind8.Hidden;
        // When this flag is set, labels are measured and margins are reserved for them. Otherwise,
        // only the label area is recorded on each label set.
        if (model.ahct().__n4fc82b26aecb47d2868c4efb())
        {
            int gap = 10;
            // A fixed 13-pixel margin comes off each side, so the width and height each drop by
            // 26.
            bounds.Inflate(-13, -13);
            int maxWidth = 0;
            int maxHeight = 0;
            int primarySpacing = 0;
            int secondarySpacing = 0;
            if (primary.mwu() && primaryLabelsShown)
            {
                // Half the measured width of the gap text is stored through the setter, and the
                // spacing is then read back from hni().
                System.Drawing.Size gapSize = TextMeasurer.mta(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", gap), model.__n4a44dc15364204a80fe80e90().pah().__n5feceb66ffc86f38d952786c());
                model.__n4a44dc15364204a80fe80e90().pah().__n6b86b273ff34fce19d6b804e(gapSize.Width / 2);
                primarySpacing = model.__n4a44dc15364204a80fe80e90().pah().hni();
                // maxWidth and maxHeight are shared with the secondary loop, so they hold the
                // largest label across both groups.
                for (int index = 0; index < model.__n4a44dc15364204a80fe80e90().ozh.Count; index++)
                {
                    string text = model.__n4a44dc15364204a80fe80e90().ozh[index].ToString();
                    System.Drawing.Font font = model.__n4a44dc15364204a80fe80e90().pah().__n5feceb66ffc86f38d952786c();
                    int angle = model.__n4a44dc15364204a80fe80e90().pah().__nef2d127de37b942baad06145();
                    System.Drawing.Size textSize = TextMeasurer.msy(model.__n5feceb66ffc86f38d952786c(), text, angle, font, labelArea, TextAlignment.Center, TextAlignment.Center);
                    if (textSize.Width > maxWidth)
                    {
                        maxWidth = textSize.Width;
                    }

                    if (textSize.Height > maxHeight)
                    {
                        maxHeight = textSize.Height;
                    }
                }

                model.__n4a44dc15364204a80fe80e90().ozb = labelArea.Width;
                model.__n4a44dc15364204a80fe80e90().ozc = labelArea.Height;
            }

            // This mirrors the primary block for the secondary label set. It can only raise the
            // shared maxima.
            if (secondary.mwu() && secondaryLabelsShown)
            {
                System.Drawing.Size gapSize = TextMeasurer.mta(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", gap), model.ahco().pah().__n5feceb66ffc86f38d952786c());
                model.ahco().pah().__n6b86b273ff34fce19d6b804e(gapSize.Width / 2);
                secondarySpacing = model.ahco().pah().hni();
                for (int index = 0; index < model.ahco().ozh.Count; index++)
                {
                    string text = model.ahco().ozh[index].ToString();
                    System.Drawing.Font font = model.ahco().pah().__n5feceb66ffc86f38d952786c();
                    int angle = model.ahco().pah().__nef2d127de37b942baad06145();
                    System.Drawing.Size textSize = TextMeasurer.msy(model.__n5feceb66ffc86f38d952786c(), text, angle, font, labelArea, TextAlignment.Center, TextAlignment.Center);
                    if (textSize.Width > maxWidth)
                    {
                        maxWidth = textSize.Width;
                    }

                    if (textSize.Height > maxHeight)
                    {
                        maxHeight = textSize.Height;
                    }
                }

                model.ahco().ozb = labelArea.Width;
                model.ahco().ozc = labelArea.Height;
            }

            // Spacing is added only when some label had a height. For example, a maxHeight of 12
            // with spacings 3 and 5 becomes 17.
            if (maxHeight > 0)
            {
                if (primarySpacing < secondarySpacing)
                {
                    primarySpacing = secondarySpacing;
                }

                maxHeight += primarySpacing;
            }

            // Each side gives up the largest label size. The width drops by 2*maxWidth and the
            // height by 2*maxHeight.
            bounds.Inflate(-maxWidth, -maxHeight);
        }
        else
        {
            // Without the flag, nothing is measured, and the bounds change only through the steps
            // below.
            if (primary.mwu() && primaryLabelsShown)
            {
                model.__n4a44dc15364204a80fe80e90().ozb = labelArea.Width;
                model.__n4a44dc15364204a80fe80e90().ozc = labelArea.Height;
            }

            if (secondary.mwu() && secondaryLabelsShown)
            {
                model.ahco().ozb = labelArea.Width;
                model.ahco().ozc = labelArea.Height;
            }
        }

        MathHelper.ayjs(ref bounds);
        // A floor of 15 keeps the rectangle usable after heavy shrinking. The floor grows only the
        // width and height and leaves the position unchanged.
        int minSize = 15;
        if (bounds.Width < minSize)
        {
            bounds.Width = minSize;
        }

        if (bounds.Height < minSize)
        {
            bounds.Height = minSize;
        }
    }
}
