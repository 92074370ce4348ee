/*
 * Remembers a true, false or unset state for combined ranges, keyed by the rectangle array each
 * range returns. One store holds true keys and another holds false keys, and a reset empties both.
 */
using MellaRio.Core;
using MellaRio.Core.Application;
using System;
using System.Collections.Generic;
using System.Drawing;
internal class RectangleStateManager
{
    public void ResetRectangleState()
    {
        trueRectangles.Clear();
        falseRectangles.Clear();
    }
    public bool? EvaluateRectangleState(ICombinedRange combinedRange)
    {
        Rectangle[] innerRect = combinedRange.GetRectangles();
        bool? mixedState = null;
            // The true store is checked first, and a key found in neither store reads as null.
            if (trueRectangles.Contains(innerRect))
            {
                mixedState = new bool?(true);
            }
            else if (falseRectangles.Contains(innerRect))
            {
                mixedState = new bool?(false);
            }
            return mixedState;
    }
    public void ApplyRectangleState(ICombinedRange combinedRange, bool? textState)
    {
        Rectangle[] innerRect = combinedRange.GetRectangles();
        bool? value = textState;
            // Null removes the key from both stores, so the range reads as unset afterwards.
            if (!value.HasValue)
            {
                trueRectangles.Remove(innerRect);
                falseRectangles.Remove(innerRect);
            }
            else
            {
                bool? isMixed = textState;
            bool valueOrDefault = isMixed.GetValueOrDefault();
                // Each branch also removes the key from the other store, so switching false to
                // true or back leaves no stale entry for the lookup to find.
                if (!valueOrDefault)
                {
                    trueRectangles.Remove(innerRect);
                    falseRectangles.Add(innerRect);
                }
                else
                {
                    trueRectangles.Add(innerRect);
                    falseRectangles.Remove(innerRect);
                }
            }
    }
    private RectangleStore trueRectangles = new RectangleStore();
    private RectangleStore falseRectangles = new RectangleStore();
}
