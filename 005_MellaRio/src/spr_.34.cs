/*
 * Resizes a chart's drawing rectangle and sets size values on the data source, choosing one of two
 * paths from the two chart data objects. When either reports ᜮ(), sizes come from width and height
 * percentages tied to the token kind, with separate formulas for kinds ᜮ and ᜱ. Otherwise, when
 * either reports oyw(), each axis used gets a label area, and if ᝄ().ᜢ() holds the rectangle is
 * inset by the largest measured label plus padding. That second path ends by clamping both sides
 * to at least 15.
 */
using System.Drawing;

internal partial struct sprᵣ
{
    private static void FitSheetSize(RenderContext2 context, DataSeriesSource source, ChartData primary, ChartData secondary, ref Rectangle bounds)
    {
        // Passed with an empty string to build the sample text whose width sets the axis padding.
        const int sampleKey = 14;
        const int minimumSize = 15;

        // Both source adjustments run before the kinds are compared, so they apply whichever
        // sizing branch follows.
        if (primary.ᜮ() || secondary.ᜮ())
        {
            TokenKind primaryKind = primary.ᝇ();
            TokenKind secondaryKind = secondary.ᝇ();

            int widthPercent = 75;
            int heightPercent = 100;

            spr᪵.ᜀ(source, ref bounds, primary);
            spr᪵.ᜀ(source, ref bounds, secondary);

            if (primaryKind == TokenKind.ᜮ || secondaryKind == TokenKind.ᜮ)
            {
                // When both kinds are ᜮ, the secondary values win because they are assigned last.
                if (primaryKind == TokenKind.ᜮ)
                {
                    widthPercent = primary.__n7e6de8310002e8a3b1672ab1();
                    heightPercent = primary.ᜁ();
                }

                if (secondaryKind == TokenKind.ᜮ)
                {
                    widthPercent = secondary.__n7e6de8310002e8a3b1672ab1();
                    heightPercent = secondary.ᜁ();
                }

                // With bounds.Width 700 and the default 75 and 100 percents, the divisor is 450
                // and integer division gives 155.
                int extent = 100 * bounds.Width / (200 + 2 * widthPercent + heightPercent);

                // A width percent above 100 makes the width the driving size and derives the other
                // from it; otherwise the extent itself is used and width follows as a percentage.
                if (widthPercent > 100)
                {
                    // For example, widthPercent 150 with extent 155 gives 232, capped at half the
                    // rectangle height.
                    int scaledExtent = widthPercent * extent / 100;

                    if (scaledExtent > bounds.Height / 2)
                    {
                        source.ᜂ(bounds.Height / 2);
                    }
                    else
                    {
                        source.ᜂ(scaledExtent);
                    }

                    // widthPercent exceeds 100 in this branch, so the divisor is never zero.
                    source.ᜁ(source.ᜉ() * 100 / widthPercent);
                    source.ᜄ((int)(source.rby() * heightPercent / 100f));
                }
                else
                {
                    // Caps the extent at half the rectangle height.
                    if (extent > bounds.Height / 2)
                    {
                        source.ᜁ(bounds.Height / 2);
                    }
                    else
                    {
                        source.ᜁ(extent);
                    }

                    source.ᜂ((int)(source.rby() * widthPercent / 100f));
                    source.ᜄ((int)(source.rby() * heightPercent / 100f));
                }

                return;
            }

            // With no ᜱ kind either, only MathHelper.ᜁ adjusts the bounds and no sizes are written
            // to the source.
            if (primaryKind != TokenKind.ᜱ && secondaryKind != TokenKind.ᜱ)
            {
                MathHelper.ᜁ(ref bounds);
                return;
            }

            if (primaryKind == TokenKind.ᜱ)
            {
                widthPercent = primary.__n7e6de8310002e8a3b1672ab1();
                // The height percent is halved for this kind, unlike the ᜮ case.
                heightPercent = primary.ᜁ() / 2;
            }

            if (secondaryKind == TokenKind.ᜱ)
            {
                widthPercent = secondary.__n7e6de8310002e8a3b1672ab1();
                heightPercent = secondary.ᜁ() / 2;
            }

            // The denominator is smaller than for kind ᜮ; with width 700 and percents 75 and 100
            // it is 275, giving 254.
            int flatExtent = 100 * bounds.Width / (100 + widthPercent + heightPercent);

            if (widthPercent > 100)
            {
                int scaledFlatExtent = widthPercent * flatExtent / 100;

                if (scaledFlatExtent > bounds.Height / 2)
                {
                    source.ᜂ(bounds.Height / 2);
                }
                else
                {
                    source.ᜂ(scaledFlatExtent);
                }

                source.ᜁ(source.ᜉ() * 100 / widthPercent);
                source.ᜄ((int)(source.rby() * heightPercent / 100f));
            }
            else
            {
                if (flatExtent > bounds.Height / 2)
                {
                    source.ᜁ(bounds.Height / 2);
                }
                else
                {
                    source.ᜁ(flatExtent);
                }

                source.ᜂ((int)(source.rby() * widthPercent / 100f));
                source.ᜄ((int)(source.rby() * heightPercent / 100f));
            }

            return;
        }

        // Neither flag set means the bounds are returned unchanged, skipping the minimum-size
        // clamp as well.
        if (!primary.oyw() && !secondary.oyw())
        {
            return;
        }

        // Width is 20 percent of ᜢ(); this area is stored on each axis as its label limit.
        SizeF labelArea = new SizeF(source.ᜢ() * 0.2f, (float)source.__n353581f5e56762bc03effb33());

        // Axes whose kind is Horizontal2 get no label area and are not measured.
        bool primaryAxisUsed = source.rbs().__n6235e2d6b703075f237d6e78() != AxisKind.Horizontal2;
        bool secondaryAxisUsed = source.rbt().__n6235e2d6b703075f237d6e78() != AxisKind.Horizontal2;

        if (source.ᝄ().ᜢ())
        {
            // One margin is shared by both axes, so it ends as the largest label width and height
            // found on either.
            Size margin = Size.Empty;
            int primaryPadding = 0;
            int secondaryPadding = 0;

            if (primary.oyw() && primaryAxisUsed)
            {
                source.rbs().trk = labelArea.Width;
                source.rbs().trl = labelArea.Height;

                Size sample = TextMeasurer.ᜂ(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", sampleKey), source.rbs().ᜆ().ᜉ());
                // Padding is half the sample text width, stored on the axis and read back on the
                // next line.
                source.rbs().ᜆ().ᜀ(sample.Width / 2);

                primaryPadding = source.rbs().ᜆ().ᜀ();

                for (int index = 0; index < source.rbs().trq.Count; index++)
                {
                    string text = source.rbs().trq[index].ToString();
                    Font font = source.rbs().ᜆ().ᜉ();
                    int rotation = source.rbs().ᜆ().ᜈ();

                    Size labelSize = TextMeasurer.ᜀ(source.ᝅ(), text, rotation, font, labelArea, sprἄ.ᜁ, sprἄ.ᜁ);

                    if (labelSize.Width > margin.Width)
                    {
                        margin.Width = labelSize.Width;
                    }

                    if (labelSize.Height > margin.Height)
                    {
                        margin.Height = labelSize.Height;
                    }
                }
            }

            if (secondary.oyw() && secondaryAxisUsed)
            {
                source.rbt().trk = labelArea.Width;
                source.rbt().trl = labelArea.Height;

                Size sample = TextMeasurer.ᜂ(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", sampleKey), source.rbt().ᜆ().ᜉ());
                source.rbt().ᜆ().ᜀ(sample.Width / 2);

                secondaryPadding = source.rbt().ᜆ().ᜀ();

                for (int index = 0; index < source.rbt().trq.Count; index++)
                {
                    string text = source.rbt().trq[index].ToString();
                    Font font = source.rbt().ᜆ().ᜉ();
                    int rotation = source.rbt().ᜆ().ᜈ();

                    Size labelSize = TextMeasurer.ᜀ(source.ᝅ(), text, rotation, font, labelArea, sprἄ.ᜁ, sprἄ.ᜁ);

                    if (labelSize.Width > margin.Width)
                    {
                        margin.Width = labelSize.Width;
                    }

                    if (labelSize.Height > margin.Height)
                    {
                        margin.Height = labelSize.Height;
                    }
                }
            }

            // Padding is added only if some label had a non-zero size, and the larger of the two
            // axis paddings is used.
            if (margin != Size.Empty)
            {
                if (primaryPadding < secondaryPadding)
                {
                    primaryPadding = secondaryPadding;
                }

                margin.Width += primaryPadding;
                margin.Height += primaryPadding;
            }

            // Negative inflation shrinks each side, so width drops by twice margin.Width and
            // height by twice margin.Height.
            bounds.Inflate(-margin.Width, -margin.Height);
        }
        else
        {
            // Without measurement the label areas are still recorded, but the rectangle is not
            // inset.
            if (primary.oyw() && primaryAxisUsed)
            {
                source.rbs().trk = labelArea.Width;
                source.rbs().trl = labelArea.Height;
            }

            if (secondary.oyw() && secondaryAxisUsed)
            {
                source.rbt().trk = labelArea.Width;
                source.rbt().trl = labelArea.Height;
            }
        }

        MathHelper.ᜁ(ref bounds);

        // Guarantees a 15-pixel floor even if insetting or MathHelper.ᜁ made the rectangle smaller
        // or negative.
        if (bounds.Width < minimumSize)
        {
            bounds.Width = minimumSize;
        }

        if (bounds.Height < minimumSize)
        {
            bounds.Height = minimumSize;
        }
    }
}
