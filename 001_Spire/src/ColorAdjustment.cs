/*
 * Describes one color modification as a kind plus an amount, and applies it in place to a color's
 * RGB, alpha or HSL components. The constructor clamps the amount against a per-kind min/max row
 * from a static table indexed by the kind's integer value, and HasRange reads the same table.
 * Apply picks one formula per kind: tint and shade work in linear light through the sRGB
 * conversions, hue, saturation and luminance kinds go through HSL, and channel and alpha kinds
 * edit one component directly.
 */
using Spire.Presentation.Drawing;
using System;

internal struct ColorAdjustment
{
    /// <summary>
    /// Exponent 2.2 is used by GammaDecode; its reciprocal, 1/2.2, is used by GammaEncode.
    /// </summary>
    private const double GammaExponent = 2.2;
    private const double InverseGammaExponent = 0.45454545454545453;
    private ColorTransformKind ColorModification;
    private float amount;
    /// <summary>
    /// One row per kind, indexed by the kind's integer value: column 0 is the minimum amount,
    /// column 1 the maximum.
    /// </summary>
    private static readonly float[,] ColorModificationList;

    public ColorAdjustment(ColorTransformKind type) : this(type, 0f)
    {
    }

    public ColorAdjustment(ColorTransformKind type, float factor)
    {
        this.ColorModification = type;
        float num = 0f;
        float num2 = 0f;
        // Kinds outside the table keep min = max = 0, so their amount is clamped to 0.
        if ((this.ColorModification >= ColorTransformKind.Tint) && (((int)this.ColorModification) < ColorModificationList.GetLength(0)))
        {
            num = ColorModificationList[(int)this.ColorModification, 0];
            num2 = ColorModificationList[(int)this.ColorModification, 1];
        }
        // Example: with a row of {0, 1}, a factor of 1.5 becomes 1 and -0.2 becomes 0. A NaN
        // factor passes both tests and is stored unchanged.
        if (factor < num)
        {
            factor = num;
        }
        else if (factor > num2)
        {
            factor = num2;
        }
        this.amount = factor;
    }

    public ColorTransformKind Operation
    {
        get { return this.ColorModification; }
    }

    public float Amount
    {
        get { return this.amount; }
    }

    internal void Apply(ColorFormat.ColorTransform color)
    {
        float hue;
        float saturation;
        float luminance;
        switch (this.ColorModification)
        {
            case ColorTransformKind.Tint:
                {
                    // Tint scales the linear value by amount and adds 1 - amount, pulling it
                    // toward white. Example: amount 0.5 on red 0 gives linear 0.5, which is about
                    // 0.735 back in sRGB.
                    float offset = 1f - this.amount;
                    color.Red = LinearToSrgb(SrgbToLinear(color.Red) * this.amount + offset);
                    color.Green = LinearToSrgb(SrgbToLinear(color.Green) * this.amount + offset);
                    color.Blue = LinearToSrgb(SrgbToLinear(color.Blue) * this.amount + offset);
                    return;
                }
            case ColorTransformKind.Shade:
                // Shade scales the linear value toward black. Example: amount 0.5 on red 1 gives
                // linear 0.5, about 0.735 in sRGB.
                color.Red = LinearToSrgb(SrgbToLinear(color.Red) * this.amount);
                color.Green = LinearToSrgb(SrgbToLinear(color.Green) * this.amount);
                color.Blue = LinearToSrgb(SrgbToLinear(color.Blue) * this.amount);
                return;

            case ColorTransformKind.Complement:
                InvertFromMax(ref color.Red, ref color.Green, ref color.Blue);
                return;

            case ColorTransformKind.Inverse:
                InvertChannels(ref color.Red, ref color.Green, ref color.Blue);
                return;

            case ColorTransformKind.Gray:
                {
                    // Weighted mix of the channels divided by 765, with green weighted most. All
                    // three channels receive the same value.
                    float gray = (color.Red * 163f + color.Green * 547f + color.Blue * 54f) / 765f;
                    color.Red = gray;
                    color.Green = gray;
                    color.Blue = gray;
                    return;
                }
            case ColorTransformKind.Alpha:
                // Set directly; the constructor has already clamped amount to the kind's row.
                color.Alpha = this.amount;
                return;

            case ColorTransformKind.AlphaOffset:
                color.Alpha = ColorFormat.Clamp(color.Alpha + this.amount, 0f, 1f);
                return;

            case ColorTransformKind.AlphaModulation:
                color.Alpha = ColorFormat.Clamp(color.Alpha * this.amount, 0f, 1f);
                return;

            case ColorTransformKind.Hue:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                // The existing hue is replaced, while the saturation and luminance just read are
                // kept.
                hue = this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.HueOffset:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                hue += this.amount;
                // C# % keeps the dividend's sign. Example: 350 + 20 = 370 gives 10, and 10 - 30 =
                // -20 stays -20 until 360 is added, giving 340.
                hue %= 360f;
                if (hue < 0f)
                {
                    hue += 360f;
                }
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.HueModulation:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                // Scaling then wrapping. Example: hue 200 with amount 2 gives 400, which wraps to
                // 40.
                hue *= this.amount;
                hue %= 360f;
                if (hue < 0f)
                {
                    hue += 360f;
                }
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.Saturation:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                saturation = this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.SaturationOffset:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                // The sum is handed to SetHsl without clamping here.
                saturation += this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.SaturationModulation:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                saturation *= this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.Luminance:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                luminance = this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.LuminanceOffset:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                luminance += this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.LuminanceModulation:
                ColorFormat.GetHsl(color.Red, color.Green, color.Blue, out hue, out saturation, out luminance);
                luminance *= this.amount;
                color.SetHsl(hue, saturation, luminance);
                return;

            case ColorTransformKind.Red:
                // The channel kinds without Offset or Modulation overwrite the channel; the Offset
                // and Modulation variants clamp their result to 0..1.
                color.Red = this.amount;
                return;

            case ColorTransformKind.RedOffset:
                color.Red = ColorFormat.Clamp(color.Red + this.amount, 0f, 1f);
                return;

            case ColorTransformKind.RedModulation:
                color.Red = ColorFormat.Clamp(color.Red * this.amount, 0f, 1f);
                return;

            case ColorTransformKind.Green:
                color.Green = this.amount;
                return;

            case ColorTransformKind.GreenOffset:
                color.Green = ColorFormat.Clamp(color.Green + this.amount, 0f, 1f);
                return;

            case ColorTransformKind.GreenModulation:
                color.Green = ColorFormat.Clamp(color.Green * this.amount, 0f, 1f);
                return;

            case ColorTransformKind.Blue:
                color.Blue = this.amount;
                return;

            case ColorTransformKind.BlueOffset:
                color.Blue = ColorFormat.Clamp(color.Blue + this.amount, 0f, 1f);
                return;

            case ColorTransformKind.BlueModulation:
                color.Blue = ColorFormat.Clamp(color.Blue * this.amount, 0f, 1f);
                return;

            case ColorTransformKind.Gamma:
                // Gamma raises each channel to 1/2.2 and InverseGamma to 2.2, so one undoes the
                // other up to rounding.
                GammaEncode(ref color.Red, ref color.Green, ref color.Blue);
                return;

            case ColorTransformKind.InverseGamma:
                GammaDecode(ref color.Red, ref color.Green, ref color.Blue);
                return;

            default:
                return;
        }
    }

    internal static void GammaEncode(ref float r, ref float g, ref float b)
    {
        // Example: 0.5 becomes about 0.730.
        r = (float)Math.Pow((double)r, InverseGammaExponent);
        g = (float)Math.Pow((double)g, InverseGammaExponent);
        b = (float)Math.Pow((double)b, InverseGammaExponent);
    }

    internal static void GammaDecode(ref float r, ref float g, ref float b)
    {
        // Example: 0.5 becomes about 0.218.
        r = (float)Math.Pow((double)r, GammaExponent);
        g = (float)Math.Pow((double)g, GammaExponent);
        b = (float)Math.Pow((double)b, GammaExponent);
    }

    internal static void InvertFromMax(ref float r, ref float g, ref float b)
    {
        // Each channel becomes the largest channel minus itself. Example: (0.2, 0.6, 0.4) becomes
        // (0.4, 0, 0.2).
        float num = Math.Max(r, Math.Max(g, b));
        r = num - r;
        g = num - g;
        b = num - b;
    }

    internal static void InvertChannels(ref float r, ref float g, ref float b)
    {
        // Example: (0.2, 0.6, 0.4) becomes (0.8, 0.4, 0.6).
        r = 1f - r;
        g = 1f - g;
        b = 1f - b;
    }

    internal static float SrgbToLinear(float source)
    {
        // Piecewise curve: a straight segment divided by 12.92 near zero, and a 2.4 power above
        // 0.04045.
        if (source <= 0.04045f)
        {
            return (source / 12.92f);
        }
        return (float)Math.Pow((source + 0.055) / 1.055, 2.4);
    }

    internal static float LinearToSrgb(float source)
    {
        // Inverse of SrgbToLinear; 0.41666... is 1/2.4. Example: 0.5 becomes about 0.735.
        if (source <= 0.0031308)
        {
            return (source * 12.92f);
        }
        return (float)((Math.Pow((double)source, 0.4166666666666667) * 1.055) - 0.055);
    }

    internal bool HasRange
    {
        get
        {
            // Uses the same lookup as the constructor. Kinds with a {0, 0} row, or kinds outside
            // the table, report false.
            float min = 0f;
            float max = 0f;
            if ((this.ColorModification >= ColorTransformKind.Tint) && (((int)this.ColorModification) < ColorModificationList.GetLength(0)))
            {
                min = ColorModificationList[(int)this.ColorModification, 0];
                max = ColorModificationList[(int)this.ColorModification, 1];
            }
            return (min != max);
        }
    }

    internal bool IsOperationInRange
    {
        get
        {
            // Relies on the alpha kinds having consecutive enum values from Alpha to
            // AlphaModulation.
            return ((this.ColorModification >= ColorTransformKind.Alpha) && (this.ColorModification <= ColorTransformKind.AlphaModulation));
        }
    }

    static ColorAdjustment()
    {
        // Row order must match the ColorTransformKind integer values, because the constructor and
        // HasRange index rows by the cast kind.
        float[,] nullableArray = new float[,] { { 0f, 1f }, { 0f, 1f }, { 0f, 0f }, { 0f, 0f }, { 0f, 0f }, { 0f, 1f }, { -1f, 1f }, { 0f, 2.147483E+06f }, { 0f, 360f }, { -360f, 360f }, { 0f, 2.147483E+06f }, { 0f, 1f }, { -1f, 1f }, { 0f, 2.147483E+06f }, { 0f, 1f }, { -1f, 1f }, { 0f, 2.147483E+06f }, { 0f, 1f }, { -1f, 1f }, { 0f, 2.147483E+06f }, { 0f, 1f }, { -1f, 1f }, { 0f, 2.147483E+06f }, { 0f, 1f }, { -1f, 1f }, { 0f, 2.147483E+06f }, { 0f, 0f }, { 0f, 0f } };
        ColorModificationList = nullableArray;
    }
}
