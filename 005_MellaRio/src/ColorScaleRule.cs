/*
 * Exposes a color-scale conditional-format rule through IColorScale by reading and writing the
 * stops of a GradientFill kept alongside the owning XlsConditionalFormat. Whether the gradient has
 * a middle stop decides if the scale has two or three points. Criteria and the Get*Condition
 * methods number those points First, Second and Third to match. The colour accessors map the
 * minimum to the gradient's end colour and the maximum to its start colour. SetConditionCount
 * accepts a count of 2 or 3 and lays out a min entry, an optional 50th-percentile entry and a max
 * entry with default colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class ColorScaleRule : MellaRio.Core.IColorScale
{
    /// <summary>
    /// Default colours for a three-condition scale, indexed in min, mid, max order.
    /// </summary>
    private static readonly Color[] threeColorDefaults = new Color[]
    {
    Color.FromArgb(255, 248, 105, 107),
    Color.FromArgb(255, 255, 235, 132),
    Color.FromArgb(255, 99, 190, 123)
    };

    /// <summary>
    /// Default colours for a two-condition scale, indexed in min, max order.
    /// </summary>
    private static readonly Color[] twoColorDefaults = new Color[]
    {
    Color.FromArgb(255, 255, 113, 40),
    Color.FromArgb(255, 255, 239, 156)
    };

    private GradientFill gradientFill;

    internal XlsConditionalFormat conditionalFormat;

    #region IColorScale Members

    IList<MellaRio.Core.Spreadsheet.ColorConditionValue> MellaRio.Core.IColorScale.Criteria
    {
        get
        {
            // A new list is built on every read, so adding or removing entries in the returned
            // list does not change the gradient.
            IList<MellaRio.Core.Spreadsheet.ColorConditionValue> list = new List<MellaRio.Core.Spreadsheet.ColorConditionValue>();
            MellaRio.Core.Spreadsheet.ColorConditionValue item = new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.Start, ConditionValuePosition.First);
            list.Add(item);

            // With a middle stop the result is Start, Middle, End at positions First, Second,
            // Third. Without one it is Start, End at First, Second, so End's position depends on
            // the stop count.
            if (this.gradientFill.HasMiddleStop())
            {
                MellaRio.Core.Spreadsheet.ColorConditionValue item2 = new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.Middle, ConditionValuePosition.Second);
                list.Add(item2);
                MellaRio.Core.Spreadsheet.ColorConditionValue item3 = new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.End, ConditionValuePosition.Third);
                list.Add(item3);
            }
            else
            {
                MellaRio.Core.Spreadsheet.ColorConditionValue item2 = new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.End, ConditionValuePosition.Second);
                list.Add(item2);
            }
            return list;
        }
    }

    public Color GetMinColor()
    {
        return this.gradientFill.EndColor;
    }

    public void SetMinColor(Color value)
    {
        // The gradient is written only when the value differs, so setting the current colour
        // leaves it untouched; the other colour setters follow the same pattern.
        if (this.gradientFill.EndColor != value)
        {
            this.gradientFill.EndColor = value;
        }
    }

    public Color GetMidColor()
    {
        return this.gradientFill.MiddleColor;
    }

    public void SetMidColor(Color value)
    {
        if (this.gradientFill.MiddleColor != value)
        {
            this.gradientFill.MiddleColor = value;
        }
    }

    public Color GetMaxColor()
    {
        return this.gradientFill.StartColor;
    }

    public void SetMaxColor(Color value)
    {
        if (this.gradientFill.StartColor != value)
        {
            this.gradientFill.StartColor = value;
        }
    }

    public IConditionValue GetMaxCondition()
    {
        // The position follows the Criteria numbering: Third when a middle stop exists, otherwise
        // Second.
        if (this.gradientFill.HasMiddleStop())
            return new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.End, ConditionValuePosition.Third);
        return new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.End, ConditionValuePosition.Second);
    }

    public IConditionValue GetMidCondition()
    {
        bool hasMiddle = this.gradientFill.HasMiddleStop();
        MellaRio.Core.Spreadsheet.ColorConditionValue middle = new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.Middle, ConditionValuePosition.Second);
        // The wrapper is always built at Second. When there is no middle stop, the end stop also
        // receives method_2 with an empty string before the wrapper is returned.
        if (!hasMiddle)
            this.gradientFill.End.method_2("");
        return middle;
    }

    public IConditionValue GetMinCondition()
    {
        return new MellaRio.Core.Spreadsheet.ColorConditionValue(this.conditionalFormat, this.gradientFill.Start, ConditionValuePosition.First);
    }

    /// <summary>
    /// Both references are stored as given, with no null checks; every member dereferences
    /// gradientFill.
    /// </summary>
    internal ColorScaleRule(XlsConditionalFormat conditionalFormat, GradientFill gradientFill)
    {
        this.conditionalFormat = conditionalFormat;
        this.gradientFill = gradientFill;
    }

    #endregion
    void MellaRio.Core.IColorScale.SetConditionCount(int count)
    {
        // Counts outside 2..3, such as 1 or 4, reach the throw in the else branch.
        if (count >= 2 && count <= 3)
        {
            IList<MellaRio.Core.IColorConditionValue> list = new List<MellaRio.Core.IColorConditionValue>(3);
            list.Clear();
            // Trace for count 3: the entries become Min "0" with defaults[0], Percentile "50" with
            // defaults[1] and Max "0" with defaults[2]. For count 2 the percentile entry is
            // skipped and Max takes twoColorDefaults[1].
            Color[] minMidMax = (count == 2) ? ColorScaleRule.twoColorDefaults : ColorScaleRule.threeColorDefaults;
            int index = 0;
            list.Add(new MellaRio.Core.Spreadsheet.ColorConditionValue(ConditionValueType.Min, "0", minMidMax[index]));
            index = 1;
            if (count == 3)
            {
                list.Add(new MellaRio.Core.Spreadsheet.ColorConditionValue(ConditionValueType.Percentile, "50", minMidMax[index++]));
            }
            list.Add(new MellaRio.Core.Spreadsheet.ColorConditionValue(ConditionValueType.Max, "0", minMidMax[index++]));
        }
        else
        {
            throw new ArgumentOutOfRangeException("count", "Only 2 or 3 can be used as color count.");
        }
    }
}
