/*
 * Represents one colour adjustment as a kind plus an amount, and applies it in place to a colour
 * context whose channels are treated as fractions from 0 to 1. The constructor clamps the amount
 * into a per-kind range taken from a table indexed by the kind's integer value, so later steps can
 * rely on that range. ApplyTo switches on the kind. Tint and shade work in linear light through
 * the sRGB conversion helpers, and hue, saturation and luminance kinds go through an HSL round
 * trip via ColorFormat. The remaining kinds set, offset or scale a single channel or alpha
 * directly. The static helpers can also be called on their own with three channel references.
 */
using Spire.Presentation.Drawing;
using System;

internal struct ColorEffect
{
    private const double GammaExponent = 2.2;

    /// <summary>
    /// Power-law gamma pair: 0.4545… is 1/2.2, so applying one exponent after the other returns the
    /// input up to rounding.
    /// </summary>
    private const double InverseGammaExponent = 0.45454545454545453;

    private ColorTransformKind kind;

    private float amount;

    /// <summary>
    /// Allowed amount range per kind. The row index is the kind's integer value, column 0 is the
    /// minimum and column 1 the maximum. Rows of {0, 0} force the amount to zero, and the 2147483
    /// ceilings leave those kinds practically unbounded above.
    /// </summary>
    private static readonly float[,] ValueRanges = new float[,]
    {
        { 0f, 1f },
        { 0f, 1f },
        { 0f, 0f },
        { 0f, 0f },
        { 0f, 0f },
        { 0f, 1f },
        { -1f, 1f },
        { 0f, 2147483f },
        { 0f, 360f },
        { -360f, 360f },
        { 0f, 2147483f },
        { 0f, 1f },
        { -1f, 1f },
        { 0f, 2147483f },
        { 0f, 1f },
        { -1f, 1f },
        { 0f, 2147483f },
        { 0f, 1f },
        { -1f, 1f },
        { 0f, 2147483f },
        { 0f, 1f },
        { -1f, 1f },
        { 0f, 2147483f },
        { 0f, 1f },
        { -1f, 1f },
        { 0f, 2147483f },
        { 0f, 0f },
        { 0f, 0f }
    };

    /// <summary>
    /// Meant for kinds that take no amount; the 0 still passes through the clamp in the other
    /// constructor.
    /// </summary>
    public ColorEffect(ColorTransformKind kind) : this(kind, 0f)
    {
    }

    public ColorEffect(ColorTransformKind kind, float amount)
    {
        this.kind = kind;
        float min = 0f;
        float max = 0f;
        // Kinds outside the table keep min = max = 0, so any finite amount ends up as 0.
        if ((int)this.kind >= 0 && (int)this.kind < ColorEffect.ValueRanges.GetLength(0))
        {
            min = ColorEffect.ValueRanges[(int)this.kind, 0];
            max = ColorEffect.ValueRanges[(int)this.kind, 1];
        }
        // Clamp into the row's range. For a row of {-1, 1}, 1.5 becomes 1 and -3 becomes -1, while
        // an amount already inside the range is kept as is.
        if (amount < min)
        {
            amount = min;
        }
        else if (amount > max)
        {
            amount = max;
        }
        this.amount = amount;
    }

    public ColorTransformKind Kind
    {
        get
        {
            return this.kind;
        }
    }

    public float Amount
    {
        get
        {
            return this.amount;
        }
    }

    /// <summary>
    /// Changes the passed colour context in place and returns right after the one branch that
    /// matches the kind.
    /// </summary>
    internal void ApplyTo(ColorFormat.ColorContext color)
    {
        switch (this.kind)
        {
            case ColorTransformKind.Tint:
                {
                    // Tint mixes toward white in linear light: linear value × amount + (1 −
                    // amount). With amount 0.5, a red channel of 0 becomes 0.5 linear, which
                    // ToSrgb maps to about 0.735. Amount 1 leaves a channel unchanged and amount 0
                    // gives 1.
                    float offset = 1f - this.amount;
                    color.Red = ColorEffect.ToSrgb(ColorEffect.ToLinear(color.Red) * this.amount + offset);
                    color.Green = ColorEffect.ToSrgb(ColorEffect.ToLinear(color.Green) * this.amount + offset);
                    color.Blue = ColorEffect.ToSrgb(ColorEffect.ToLinear(color.Blue) * this.amount + offset);
                    return;
                }
            case ColorTransformKind.Shade:
                {
                    // Shade scales linear light toward black, so amount 0 yields 0 and amount 1
                    // keeps the channel.
                    color.Red = ColorEffect.ToSrgb(ColorEffect.ToLinear(color.Red) * this.amount);
                    color.Green = ColorEffect.ToSrgb(ColorEffect.ToLinear(color.Green) * this.amount);
                    color.Blue = ColorEffect.ToSrgb(ColorEffect.ToLinear(color.Blue) * this.amount);
                    return;
                }
            case ColorTransformKind.Complement:
                {
                    ColorEffect.ToComplement(ref color.Red, ref color.Green, ref color.Blue);
                    return;
                }
            case ColorTransformKind.Inverse:
                {
                    ColorEffect.Invert(ref color.Red, ref color.Green, ref color.Blue);
                    return;
                }
            case ColorTransformKind.Gray:
                {
                    // Weighted sum of the channels, with green weighted most and blue least,
                    // divided by 765. The same value goes into all three channels, so the colour
                    // becomes neutral.
                    float gray = (color.Red * 163f + color.Green * 547f + color.Blue * 54f) / 765f;
                    color.Red = gray;
                    color.Green = gray;
                    color.Blue = gray;
                    return;
                }
            case ColorTransformKind.Alpha:
                {
                    // Alpha is replaced outright and limited only by the constructor's clamp,
                    // whereas the offset and modulation branches below clamp their result to 0..1.
                    color.Alpha = this.amount;
                    return;
                }
            case ColorTransformKind.AlphaOffset:
                {
                    color.Alpha = ColorFormat.Clamp(color.Alpha + this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.AlphaModulation:
                {
                    color.Alpha = ColorFormat.Clamp(color.Alpha * this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.Hue:
                {
                    float h;
                    float s;
                    float l;
                    // Each HSL branch converts to hue, saturation and lightness, changes one
                    // component, and writes back through SetHsl, keeping the other two components.
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    h = this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.HueOffset:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    h += this.amount;
                    // Float % keeps the dividend's sign, so a negative result needs +360. For
                    // example, 350 + 20 gives 10, while 10 − 30 gives −20 and then 340.
                    h %= 360f;
                    if (h < 0f)
                    {
                        h += 360f;
                    }
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.HueModulation:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    // Modulating the hue is a scale followed by the same wrap into the 0..360
                    // range.
                    h *= this.amount;
                    h %= 360f;
                    if (h < 0f)
                    {
                        h += 360f;
                    }
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.Saturation:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    s = this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.SaturationOffset:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    s += this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.SaturationModulation:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    s *= this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.Luminance:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    l = this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.LuminanceOffset:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    l += this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.LuminanceModulation:
                {
                    float h;
                    float s;
                    float l;
                    ColorFormat.RgbToHsl(color.Red, color.Green, color.Blue, out h, out s, out l);
                    l *= this.amount;
                    color.SetHsl(h, s, l);
                    return;
                }
            case ColorTransformKind.Red:
                {
                    // Direct channel kinds: the plain kind assigns the amount, Offset adds it and
                    // Modulation multiplies by it. Offset and Modulation clamp their result to
                    // 0..1.
                    color.Red = this.amount;
                    return;
                }
            case ColorTransformKind.RedOffset:
                {
                    color.Red = ColorFormat.Clamp(color.Red + this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.RedModulation:
                {
                    color.Red = ColorFormat.Clamp(color.Red * this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.Green:
                {
                    color.Green = this.amount;
                    return;
                }
            case ColorTransformKind.GreenOffset:
                {
                    color.Green = ColorFormat.Clamp(color.Green + this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.GreenModulation:
                {
                    color.Green = ColorFormat.Clamp(color.Green * this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.Blue:
                {
                    color.Blue = this.amount;
                    return;
                }
            case ColorTransformKind.BlueOffset:
                {
                    color.Blue = ColorFormat.Clamp(color.Blue + this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.BlueModulation:
                {
                    color.Blue = ColorFormat.Clamp(color.Blue * this.amount, 0f, 1f);
                    return;
                }
            case ColorTransformKind.Gamma:
                {
                    // Gamma applies the 1/2.2 power to each channel and InverseGamma applies the
                    // 2.2 power.
                    ColorEffect.EncodeGamma(ref color.Red, ref color.Green, ref color.Blue);
                    return;
                }
            case ColorTransformKind.InverseGamma:
                {
                    ColorEffect.DecodeGamma(ref color.Red, ref color.Green, ref color.Blue);
                    return;
                }
            // Kinds not listed leave the colour unchanged.
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Raising to 1/2.2 lifts mid-tones: 0.5 becomes about 0.73, while 0 and 1 stay fixed.
    /// </summary>
    internal static void EncodeGamma(ref float red, ref float green, ref float blue)
    {
        red = (float)Math.Pow((double)red, 0.45454545454545453);
        green = (float)Math.Pow((double)green, 0.45454545454545453);
        blue = (float)Math.Pow((double)blue, 0.45454545454545453);
    }

    /// <summary>
    /// Counterpart of EncodeGamma: 0.73 goes back to about 0.5.
    /// </summary>
    internal static void DecodeGamma(ref float red, ref float green, ref float blue)
    {
        red = (float)Math.Pow((double)red, 2.2);
        green = (float)Math.Pow((double)green, 2.2);
        blue = (float)Math.Pow((double)blue, 2.2);
    }

    /// <summary>
    /// Subtracts each channel from the largest one, so the strongest channel drops to 0. For
    /// example, (0.2, 0.5, 0.8) becomes (0.6, 0.3, 0).
    /// </summary>
    internal static void ToComplement(ref float red, ref float green, ref float blue)
    {
        float max = Math.Max(red, Math.Max(green, blue));
        red = max - red;
        green = max - green;
        blue = max - blue;
    }

    /// <summary>
    /// Mirrors each channel around the middle of the 0..1 scale, so 0.2 becomes 0.8.
    /// </summary>
    internal static void Invert(ref float red, ref float green, ref float blue)
    {
        red = 1f - red;
        green = 1f - green;
        blue = 1f - blue;
    }

    /// <summary>
    /// sRGB-to-linear transfer. Values up to 0.04045 use the straight segment (divide by 12.92),
    /// larger values use the 2.4 power curve, and 0 and 1 map to themselves.
    /// </summary>
    internal static float ToLinear(float value)
    {
        if (value <= 0.04045f)
        {
            return value / 12.92f;
        }
        return (float)Math.Pow(((double)value + 0.055) / 1.055, 2.4);
    }

    /// <summary>
    /// Inverse of ToLinear: below 0.0031308 it multiplies by 12.92, and above that it applies the
    /// 1/2.4 power, then multiplies by 1.055 and subtracts 0.055.
    /// </summary>
    internal static float ToSrgb(float value)
    {
        if (value <= 0.0031308)
        {
            return value * 12.92f;
        }
        return (float)(Math.Pow((double)value, 0.4166666666666667) * 1.055 - 0.055);
    }

    /// <summary>
    /// True when the kind's table row allows more than one value. Kinds outside the table and rows
    /// of {0, 0} report false.
    /// </summary>
    internal bool HasRange
    {
        get
        {
            float min;
            float max;
            if ((int)this.kind >= 0 && (int)this.kind < ColorEffect.ValueRanges.GetLength(0))
            {
                min = ColorEffect.ValueRanges[(int)this.kind, 0];
                max = ColorEffect.ValueRanges[(int)this.kind, 1];
            }
            else
            {
                min = 0f;
                max = 0f;
            }
            return min != max;
        }
    }

    /// <summary>
    /// Compares enum order, so this is true exactly for kinds whose value lies between Alpha and
    /// AlphaModulation inclusive.
    /// </summary>
    internal bool IsHueBased
    {
        get
        {
            return this.kind >= ColorTransformKind.Alpha && this.kind <= ColorTransformKind.AlphaModulation;
        }
    }
}
