/*
 * Works out how densely an axis can place its labels within a rectangle and writes the chosen
 * spacing back onto the axis. FlattenNodes turns a list of CellValue4 nodes into an ArrayList of
 * ints. LayoutPage measures one formatted label and counts the labels in the axis range. It then
 * tests whether they all fit along the bounds, and otherwise turns labels from 0 to 45 to 90
 * degrees. When they still don't fit, it computes a step and, for some units, moves to the next
 * LegendPosition unit. It changes only the axis passed in and keeps no state of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Builds a new ArrayList in input order, one boxed int per node, each taken from the node's
    /// ᜁ() and passed through ConvertToInt with the same flag. An empty list gives an empty result,
    /// and the input list is not changed.
    /// </summary>
    internal static ArrayList FlattenNodes(IList nodes, bool flag)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < nodes.Count; index++)
        {
            // The cast throws InvalidCastException for any element that is not a CellValue4, so
            // the list must hold only that type.
            int value = ConvertToInt(((CellValue4)nodes[index]).ᜁ(), flag);
            result.Add(value);
        }
        return result;
    }

    /// <summary>
    /// Takes one of three paths, chosen from the axis's __n956… and __n7e6… flags, and returns from
    /// each path on its own. Each path compares the space all labels need (count times extent) with
    /// the available length of bounds. If labels are turned, it retries the test at the new angle.
    /// Otherwise it falls back to a step and unit written through the axis setters.
    /// </summary>
    private static void LayoutPage(RenderContext2 context, sprᩩ axis, Rectangle bounds, TokenKind kind, bool horizontal, bool fixedLabels)
    {
        SeriesSource source = axis.icw();
        // Stays 0 throughout, so every fit test below compares count * extent with available.
        float spacing = 0f;
        float extent;
        float available;
        String text = ValueFormatter.ᜀ(axis, axis.__n7d47d6f177ecfcc035affa0d());
        SizeF area = new SizeF(bounds.Width, bounds.Height);
        bool rotated = axis.ᜆ().ᜋ();
        // Only the axis minimum is formatted and measured; its size stands in for every label.
        System.Drawing.Size textSize = TextMeasurer2.ᜀ(source.ᜢ(), text, 0, axis.ᜆ().ᜉ(), area, sprἄ.ᜁ, sprἄ.ᜁ);
        // Labels along a horizontal layout are stacked against the bounds height, so only the text
        // height counts.
        if (horizontal)
        {
            available = bounds.Height;
            extent = textSize.Height;
        }
        else
        {
            available = bounds.Width;
            // The angle read from ᜆ().ᜈ() is used in degrees. Example: a height of 14 at 30
            // degrees gives 14 / 0.5 = 28; at 0 degrees, or when rotated is set, the text width is
            // used.
            if (rotated || axis.ᜆ().ᜈ() == 0)
                extent = textSize.Width;
            else if (axis.ᜆ().ᜈ() == 90 || axis.ᜆ().ᜈ() == -90)
                extent = textSize.Height;
            else
                extent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.ᜆ().ᜈ()) * Math.PI / 180));
        }
        int minimum = (int)axis.__n7d47d6f177ecfcc035affa0d();
        int maximum = (int)axis.__n9ba8e90e2376b82eff7294a5();
        LegendPosition unit = axis.ᜢ();
        int count;
        // The count includes both ends of the range when ᜎ() or the source flag is set: a helper
        // result of 10 gives 11. Otherwise it is at least 1, so an empty range still reserves one
        // label.
        if (axis.ᜎ() || source.__n956e6de7a9f35b6174829277())
        {
            count = ValueFormatter.ᜁ(unit, minimum, maximum, axis.icw().__ndd235c913ad50da834ff0bb6()) + 1;
        }
        else
        {
            count = ValueFormatter.ᜁ(unit, minimum, maximum, axis.icw().__ndd235c913ad50da834ff0bb6());
            if (count == 0)
            {
                count = 1;
            }
        }

        // First path: both flags are set, and the axis gets a step in the current unit or in a
        // larger one.
        if (axis.__n956e6de7a9f35b6174829277() && axis.__n7e6de8310002e8a3b1672ab1())
        {
            while (true)
            {
                // The test is strict, so an exact fit counts as not fitting. On a fit the step
                // stays 1 in the axis's own unit.
                if (count * (extent + spacing) < available)
                {
                    axis.ᜄ(1);
                    axis.ᜆ(1);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                    return;
                }
                // Labels are turned only when rotated is set, fixedLabels is not, and the angle is
                // still 0. Turning to 45 happens once, and the loop then retests at the new angle.
                if (!rotated || fixedLabels || axis.ᜆ().ᜈ() != 0)
                {
                    break;
                }
                axis.ᜆ().ᜂ(45);
                extent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.ᜆ().ᜈ()) * Math.PI / 180));
            }
            // If 45 degrees was not enough, go straight to 90, where the extent is just the text
            // height.
            if (rotated && !fixedLabels && axis.ᜆ().ᜈ() == 45)
            {
                axis.ᜆ().ᜂ(90);
                extent = textSize.Height;
            }
            // Turned labels reserve twice their extent, which halves how many fit.
            if (rotated && !fixedLabels && axis.ᜆ().ᜈ() > 0)
            {
                extent *= 2;
            }
            // Number of labels that fit. This is zero when a single extent is larger than the
            // available space, so it is raised to 1 before count % perLabel below.
            int perLabel = (int)(available / (extent + spacing));
            if (perLabel == 0)
            {
                perLabel = 1;
            }
            int step;
            // The step is count divided by perLabel, rounded up. Example: count 25 and perLabel 4
            // give 25 % 4 = 1, so step = 6 + 1 = 7.
            if (count % perLabel == 0)
            {
                step = count / perLabel;
            }
            else
            {
                step = count / perLabel + 1;
            }
            // For unit ᜀ, steps up to 2 are kept as they are and steps up to 7 or 14 snap to 7 or
            // 14. Steps up to 30 become 1 in unit ᜁ, and larger steps move to ᜁ or ᜂ, divided by
            // 30 or 360.
            if (axis.ᜢ() == LegendPosition.ᜀ)
            {
                if (step <= 2)
                {
                    axis.ᜄ(step);
                    axis.ᜆ(1);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                }
                else if (step <= 7)
                {
                    axis.ᜄ(7);
                    axis.ᜆ(1);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                }
                else if (step <= 14)
                {
                    axis.ᜄ(14);
                    axis.ᜆ(7);
                    axis.ᜂ(axis.ᜢ());
                    axis.ᜀ(axis.ᜢ());
                }
                else if (step <= 30)
                {
                    axis.ᜄ(1);
                    axis.ᜆ(1);
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜀ(LegendPosition.ᜁ);
                }
                else if (step <= 360)
                {
                    // The step is divided by 30 and rounded up: 45 gives 2, 60 gives 2.
                    axis.ᜄ(step % 30 == 0 ? step / 30 : step / 30 + 1);
                    // Half of ᜈ(), truncated, with 0 raised to 1: 5 gives 2, and 1 gives 1.
                    axis.ᜆ((int)(axis.ᜈ() / 2) == 0 ? 1 : (int)(axis.ᜈ() / 2));
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜀ(LegendPosition.ᜁ);
                }
                else
                {
                    axis.ᜄ(step % 360 == 0 ? step / 360 : step / 360 + 1);
                    axis.ᜆ((int)(axis.ᜈ() / 2) == 0 ? 1 : (int)(axis.ᜈ() / 2));
                    axis.ᜂ(LegendPosition.ᜂ);
                    axis.ᜀ(LegendPosition.ᜂ);
                }
            }
            else if (axis.ᜢ() == LegendPosition.ᜁ)
            {
                // For unit ᜁ, steps below 12 stay in ᜁ. From 12 upward the step is divided by 12,
                // rounded up, in unit ᜂ: 12 gives 1 and 13 gives 2.
                if (step < 12)
                {
                    axis.ᜄ(step);
                    axis.ᜆ((int)(axis.ᜈ() / 2) == 0 ? 1 : (int)(axis.ᜈ() / 2));
                    axis.ᜂ(LegendPosition.ᜁ);
                    axis.ᜀ(LegendPosition.ᜁ);
                }
                else
                {
                    axis.ᜄ(step % 12 == 0 ? step / 12 : step / 12 + 1);
                    axis.ᜆ((int)(axis.ᜈ() / 2) == 0 ? 1 : (int)(axis.ᜈ() / 2));
                    axis.ᜂ(LegendPosition.ᜂ);
                    axis.ᜀ(LegendPosition.ᜂ);
                }
            }
            else
            {
                // Any other unit keeps the raw step and sets unit ᜂ.
                axis.ᜄ(step);
                axis.ᜆ((int)(axis.ᜈ() / 2) == 0 ? 1 : (int)(axis.ᜈ() / 2));
                axis.ᜂ(LegendPosition.ᜂ);
                axis.ᜀ(LegendPosition.ᜂ);
            }
            return;
        }

        // Second path: only __n956… is set. The axis already holds a unit (__ndaa8…) and a step
        // (__n01485…), and results here never go below that step.
        if (axis.__n956e6de7a9f35b6174829277())
        {
            // The number of steps is the span in the axis's own unit, divided by its own step and
            // rounded up by ChartRenderer.RoundUp.
            int ticks = ChartRenderer.RoundUp((float)(ValueFormatter.ᜀ(axis.__ndaa8f60f065c43639695d66b(), minimum, maximum, axis.icw().__ndd235c913ad50da834ff0bb6()) / axis.__n01485efd6a05ab365aec7ee8()));
            if (axis.ᜎ() || source.__n956e6de7a9f35b6174829277())
            {
                count = ticks + 1;
            }
            else
            {
                count = ticks;
                if (count == 0)
                {
                    count = 1;
                }
            }
            while (true)
            {
                // On a fit, the axis's own unit and step are copied across unchanged.
                if (count * (extent + spacing) < available)
                {
                    axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                    axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    return;
                }
                if (!rotated || fixedLabels || axis.ᜆ().ᜈ() != 0)
                {
                    break;
                }
                axis.ᜆ().ᜂ(45);
                extent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.ᜆ().ᜈ()) * Math.PI / 180));
            }
            if (rotated && !fixedLabels && axis.ᜆ().ᜈ() == 45)
            {
                axis.ᜆ().ᜂ(90);
                extent = textSize.Height;
            }
            if (rotated && !fixedLabels && axis.ᜆ().ᜈ() > 0)
            {
                extent *= 2;
            }
            int perLabel = (int)(available / (extent + spacing));
            if (perLabel == 0)
            {
                perLabel = 1;
            }
            int step;
            if (count % perLabel == 0)
            {
                step = count / perLabel;
            }
            else
            {
                step = count / perLabel + 1;
            }
            if (axis.ᜢ() == LegendPosition.ᜀ)
            {
                if (step <= 2)
                {
                    // LegendPosition values are compared by their enum order here. When the axis's
                    // own unit ranks above the current one, it is kept as it is with its own step.
                    if (axis.__ndaa8f60f065c43639695d66b() > axis.ᜢ())
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    else
                    {
                        axis.ᜂ(axis.ᜢ());
                        axis.ᜄ(step);
                        // The step picked from the range is raised to the axis's own step when it
                        // is smaller.
                        if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8())
                        {
                            axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        }
                    }
                }
                else if (step <= 7)
                {
                    if (axis.__ndaa8f60f065c43639695d66b() > axis.ᜢ())
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    else
                    {
                        axis.ᜂ(axis.ᜢ());
                        axis.ᜄ(7);
                        if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8())
                        {
                            axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        }
                    }
                }
                else if (step <= 14)
                {
                    if (axis.__ndaa8f60f065c43639695d66b() > axis.ᜢ())
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    else
                    {
                        axis.ᜂ(axis.ᜢ());
                        axis.ᜄ(14);
                        if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8())
                        {
                            axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        }
                    }
                }
                else if (step <= 30)
                {
                    // From step 15 upward, only an own unit of ᜂ is kept as it is. Otherwise the
                    // unit becomes ᜁ, and the own step is a floor only when the own unit is also
                    // ᜁ.
                    if (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜂ)
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    else
                    {
                        axis.ᜂ(LegendPosition.ᜁ);
                        axis.ᜄ(1);
                        if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8() && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ)
                        {
                            axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        }
                    }
                }
                else if (step <= 360)
                {
                    if (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜂ)
                    {
                        axis.ᜂ(axis.__ndaa8f60f065c43639695d66b());
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                    else
                    {
                        axis.ᜂ(LegendPosition.ᜁ);
                        axis.ᜄ(step % 30 == 0 ? step / 30 : step / 30 + 1);
                        if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8() && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ)
                        {
                            axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        }
                    }
                }
                else
                {
                    // Above 360 the unit becomes ᜂ, with the step divided by 360 and rounded up:
                    // 400 gives 2.
                    axis.ᜄ(step % 360 == 0 ? step / 360 : step / 360 + 1);
                    axis.ᜂ(LegendPosition.ᜂ);
                    if (axis.ᜈ() < axis.__n01485efd6a05ab365aec7ee8() && axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜂ)
                    {
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                    }
                }
            }
            else if (axis.ᜢ() == LegendPosition.ᜁ)
            {
                // For unit ᜁ, an own unit other than ᜁ keeps the own step but sets unit ᜂ.
                // Otherwise the larger of step and own step is used in ᜁ.
                if (step < 12)
                {
                    if (axis.__ndaa8f60f065c43639695d66b() != LegendPosition.ᜁ)
                    {
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                    else if (axis.__n01485efd6a05ab365aec7ee8() <= step)
                    {
                        axis.ᜄ(step);
                        axis.ᜂ(LegendPosition.ᜁ);
                    }
                    else
                    {
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        axis.ᜂ(LegendPosition.ᜁ);
                    }
                }
                else
                {
                    // The same rounded-up division by 12 as in the first path, before the larger
                    // of the two steps is chosen in unit ᜂ.
                    if (step % 12 == 0)
                    {
                        step = step / 12;
                    }
                    else
                    {
                        step = step / 12 + 1;
                    }
                    if (axis.__ndaa8f60f065c43639695d66b() == LegendPosition.ᜁ)
                    {
                        axis.ᜄ(step);
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                    else if (axis.__n01485efd6a05ab365aec7ee8() <= step)
                    {
                        axis.ᜄ(step);
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                    else
                    {
                        axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                        axis.ᜂ(LegendPosition.ᜂ);
                    }
                }
            }
            else
            {
                // Any other unit takes the larger of the computed step and the own step, then sets
                // unit ᜂ.
                if (axis.__n01485efd6a05ab365aec7ee8() <= step)
                {
                    axis.ᜄ(step);
                }
                else
                {
                    axis.ᜄ(axis.__n01485efd6a05ab365aec7ee8());
                }
                axis.ᜂ(LegendPosition.ᜂ);
            }
            return;
        }

        // Third path: no step is changed here, only the halved ᜈ() and the unit from ᜡ() when
        // __n7e6… is set.
        if (axis.__n7e6de8310002e8a3b1672ab1())
        {
            axis.ᜆ((int)(axis.ᜈ() / 2) == 0 ? 1 : (int)(axis.ᜈ() / 2));
            axis.ᜀ(axis.ᜡ());
        }
        // Without rotation allowed there is nothing more to adjust.
        if (!rotated || fixedLabels)
        {
            return;
        }
        // The count uses unit ᜡ() and the axis's own step ᜈ().
        int labels = ChartRenderer.RoundUp((float)(ValueFormatter.ᜀ(axis.ᜡ(), minimum, maximum, axis.icw().__ndd235c913ad50da834ff0bb6()) / axis.ᜈ()));
        if (axis.ᜎ() || source.__n956e6de7a9f35b6174829277())
        {
            count = labels + 1;
        }
        else
        {
            count = labels;
            if (count == 0)
            {
                count = 1;
            }
        }
        // Turns labels while they don't fit. From 0 it goes to 45 and retests; from 45 it goes to
        // 90 and returns. Any other nonzero angle returns unchanged, and a fit ends the loop
        // without a change.
        while (count * (extent + spacing) > available)
        {
            if (axis.ᜆ().ᜈ() != 0)
            {
                if (axis.ᜆ().ᜈ() == 45)
                {
                    axis.ᜆ().ᜂ(90);
                }
                return;
            }
            axis.ᜆ().ᜂ(45);
            extent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.ᜆ().ᜈ()) * Math.PI / 180));
        }
    }
}
