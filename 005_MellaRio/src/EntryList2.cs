/*
 * A typed list of color adjustments, each a SourceIndexPair holding an AdjustmentKind and an
 * integer value. SetValue, GetValue and FindEntry work on the first entry of a kind, while Add and
 * AddEntry always append, so duplicate kinds can exist. ApplyAdjustments walks the entries in list
 * order and feeds each result into the next. Before calling ColorAdjuster, it turns each stored
 * integer into a fraction by dividing by 100000, or by 60000 for hue set and hue offset.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class EntryList2 : CollectionBase
{
    #region 实施操作
    /// <summary>
    /// Appends without checking the kind and returns the new entry's position, which is Count minus
    /// one.
    /// </summary>
    public int Add(SourceIndexPair entry)
    {
        this.InnerList.Add(((SourceIndexPair)(entry)));
        return (this.Count - 1);
    }

    /// <summary>
    /// Read-only; the stored object is cast back on each access, and an index outside the list
    /// throws from the underlying ArrayList.
    /// </summary>
    public SourceIndexPair this[int index]
    {
        get
        {
            return (SourceIndexPair)(this.InnerList[index]);
        }
    }

    /// <summary>
    /// Always appends, even when the kind is already present; a later duplicate is then reached
    /// only by index or by ApplyAdjustments, never by GetValue or FindEntry.
    /// </summary>
    internal int AddEntry(AdjustmentKind kind, int value)
    {
        this.InnerList.Add(new SourceIndexPair(kind, value));
        return (this.Count - 1);
    }

    /// <summary>
    /// Overwrites the value of the first entry of this kind, or appends a new entry when none
    /// matches. The assignment changes the stored object itself, because the indexer returns the
    /// same reference that the list holds.
    /// </summary>
    internal void SetValue(AdjustmentKind kind, int value)
    {
        for (int I = 0; I < this.Count; I++)
        {
            if (this[I].Kind == kind)
            {
                this[I].Index = value;
                return;
            }
        }

        InnerList.Add(new SourceIndexPair(kind, value));
    }

    /// <summary>
    /// Returns 0 when the kind is absent, so a missing entry can't be told apart from one stored as
    /// 0.
    /// </summary>
    internal int GetValue(AdjustmentKind kind)
    {
        for (int I = 0; I < this.Count; I++)
        {
            if (this[I].Kind == kind)
            {
                return this[I].Index;
            }
        }
        return 0;
    }

    internal Color ApplyAdjustments(Color color, bool applyList)
    {
        // With applyList false, only the Tint value is used, and it goes through AdjustLightness:
        // a Tint of 25000 becomes 0.25, and a missing Tint gives 0.
        if (!applyList) return ColorAdjuster.AdjustLightness(color, this.GetValue(AdjustmentKind.Tint) / 100000.0);
        // Order matters here, because each adjustment starts from the color the previous one
        // produced; kinds not handled below leave the color unchanged.
        for (int I = 0; I < this.Count; I++)
        {
            SourceIndexPair rEffect = this[I];
            switch (rEffect.Kind)
            {
                case AdjustmentKind.Tint:
                    // For example, an Index of 50000 is passed as 0.5.
                    color = ColorAdjuster.LightenLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Shade:
                    color = ColorAdjuster.ScaleLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Alpha:
                    color = ColorAdjuster.FadeToTransparent(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.AlphaModulation:
                    color = ColorAdjuster.ReduceOpacity(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.AlphaOffset:
                    color = ColorAdjuster.SubtractOpacity(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Red:
                    color = ColorAdjuster.SetRedChannel(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.RedModulation:
                    color = ColorAdjuster.ScaleRedLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.RedOffset:
                    color = ColorAdjuster.OffsetRedLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Green:
                    color = ColorAdjuster.SetGreenChannel(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.GreenModulation:
                    color = ColorAdjuster.ScaleGreenLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.GreenOffset:
                    color = ColorAdjuster.OffsetGreenLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Blue:
                    color = ColorAdjuster.SetBlueChannel(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.BlueModulation:
                    color = ColorAdjuster.ScaleBlueLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.BlueOffset:
                    color = ColorAdjuster.OffsetBlueLinear(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Hue:
                    // Hue values use a divisor of 60000, so 5400000 is passed as 90.0.
                    color = ColorAdjuster.SetHue(color, rEffect.Index / 60000.0);
                    break;

                case AdjustmentKind.HueModulation:
                    color = ColorAdjuster.ScaleHue(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.HueOffset:
                    color = ColorAdjuster.ShiftHue(color, rEffect.Index / 60000.0);
                    break;

                case AdjustmentKind.Saturation:
                    color = ColorAdjuster.SetSaturation(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.SaturationModulation:
                    color = ColorAdjuster.ScaleSaturation(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.SaturationOffset:
                    color = ColorAdjuster.OffsetSaturation(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.Luminance:
                    color = ColorAdjuster.SetLightness(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.LuminanceModulation:
                    color = ColorAdjuster.ScaleLightness(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.LuminanceOffset:
                    color = ColorAdjuster.OffsetLightness(color, rEffect.Index / 100000.0);
                    break;

                case AdjustmentKind.InverseGamma:
                    // This case and the four that follow take no value; the entry's Index is
                    // ignored.
                    color = ColorAdjuster.ApplyInverseGamma(color);
                    break;

                case AdjustmentKind.Gamma:
                    color = ColorAdjuster.ApplyGamma(color);
                    break;

                case AdjustmentKind.Complement:
                    color = ColorAdjuster.RotateHueHalfTurn(color);
                    break;

                case AdjustmentKind.Grayscale:
                    color = ColorAdjuster.ToGrayscale(color);
                    break;

                case AdjustmentKind.Inverse:
                    color = ColorAdjuster.InvertLinear(color);
                    break;
            }
        }
        return color;
    }

    /// <summary>
    /// Appends fresh copies through AddEntry, so the existing entries stay, duplicates carry over,
    /// and later changes to either list don't reach the other.
    /// </summary>
    internal void CopyFrom(EntryList2 source)
    {
        for (int I = 0; I < source.Count; I++)
        {
            SourceIndexPair rEffect = source[I];
            this.AddEntry(rEffect.Kind, rEffect.Index);
        }
    }

    /// <summary>
    /// Checks that the counts match and that each entry's value equals the other list's first value
    /// for that kind; order is not compared, so {Tint 1, Shade 2} equals {Shade 2, Tint 1}. A null
    /// other throws on the Count access.
    /// </summary>
    internal bool ContentEquals(EntryList2 other)
    {
        if (this.Count != other.Count) return false;
        for (int I = 0; I < this.Count; I++)
        {
            SourceIndexPair rEffect = this[I];
            if (rEffect.Index != other.GetValue(rEffect.Kind))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the stored object itself, so changing its Index changes this list; returns null when
    /// no entry has the kind.
    /// </summary>
    internal SourceIndexPair FindEntry(AdjustmentKind kind)
    {
        for (int I = 0; I < this.Count; I++)
        {
            if (this[I].Kind == kind)
            {
                return this[I];
            }
        }
        return null;
    }
    #endregion
}
