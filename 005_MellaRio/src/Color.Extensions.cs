/*
 * Provides static colour adjustments on System.Drawing.Color, covering per-channel edits in linear
 * light, HSL-based hue, saturation and lightness edits, alpha changes, plain 2.2 gamma, and
 * grayscale. Linear-light methods decode each channel with LinearizeChannel, change it, and
 * re-encode it with EncodeChannel. HSL methods run ToHsl, change one field, then call FromHsl. The
 * class keeps no state, so calls can come in any order. Most methods build their result with the
 * three-argument FromArgb, so the input alpha is dropped and the result is opaque; only the alpha
 * methods keep RGB and set alpha.
 */
using System;
using System.Drawing;

internal class ColorAdjuster
{
    /// <summary>
    /// 使颜色变亮
    /// </summary>
    /// <param name="color"></param>
    /// <param name="depth">0-1之间的颜色深度</param>
    /// <returns></returns>
    internal static Color LightenLinear(Color color, double depth)
    {
        double dblRed;
        double dblR = 0;
        int[] colors = { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            dblRed = LinearizeChannel(colors[i]);
            // For depth at or below zero only this scaling applies, multiplying by 2 - depth,
            // which is at least 2; EncodeChannel turns anything at or above 1 into 255.
            dblR = dblRed * (1 + (1 - depth));

            // For positive depth the channel is blended toward white as depth * linear + (1 -
            // depth). Depth 1 keeps the channel, while depth 0.5 turns 0 into linear 0.5, which
            // encodes to 188.
            if (depth > 0)
                dblR = (dblRed * (1 - (1 - depth))) + (1 - depth);

            colors[i] = EncodeChannel(dblR);
        }

        return Color.FromArgb(colors[0], colors[1], colors[2]);
    }

    /// <summary>
    /// 按比例缩放颜色
    /// </summary>
    /// <param name="color"></param>
    /// <param name="depth">缩放比例</param>
    /// <returns></returns>
    internal static Color ScaleLinear(Color color, double depth)
    {
        double dblRed;
        int[] colors = { color.R, color.G, color.B };
        for (int i = 0; i < 3; i++)
        {
            // Scaling happens in linear light and is clamped to 0..1; depth 0.5 turns 255 (linear
            // 1) into 0.5, which encodes to 188.
            dblRed = LinearizeChannel(colors[i]) * depth;
            if (dblRed < 0)
                dblRed = 0;
            else if (dblRed > 1)
                dblRed = 1;

            colors[i] = EncodeChannel(dblRed);
        }

        return Color.FromArgb(colors[0], colors[1], colors[2]);
    }

    /// <summary>
    /// 调整颜色亮度
    /// </summary>
    /// <param name="color"></param>
    /// <param name="parameter"></param>
    /// <returns></returns>
    internal static Color AdjustLightness(Color color, double parameter)
    {
        // Zero returns the input as is, alpha included; every other path is rebuilt by FromHsl and
        // comes back opaque.
        if (parameter == 0)
            return color;

        var hslColor = ToHsl(color);
        // Negative values scale lightness toward 0, so -1 gives black; positive values blend it
        // toward 1, so 1 gives white. For example, lightness 0.4 with 0.5 gives 0.4 * 0.5 + 0.5 =
        // 0.7.
        if (parameter < 0)
            hslColor.Lightness = hslColor.Lightness * (1 + parameter);
        else if (parameter > 0)
            hslColor.Lightness = hslColor.Lightness * (1 - parameter) + parameter;

        return FromHsl(hslColor);
    }

    /// <summary>
    /// 生成具有指定透明度的颜色
    /// </summary>
    /// <param name="baseColor"></param>
    /// <param name="transparency">透明度0-1之间</param>
    /// <returns></returns>
    internal static Color FadeToTransparent(Color baseColor, double transparency)
    {
        // Transparency 0 gives alpha 255 and 1 gives 0, while 0.5 gives 127.5, rounded away from
        // zero to 128. Values outside 0..1 produce an alpha outside 0..255, which Color.FromArgb
        // rejects with ArgumentException.
        int alpha = (int)Math.Round((255 * (1 - transparency)), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, baseColor);
    }

    /// <summary>
    /// 给颜色添加不透明度
    /// </summary>
    /// <param name="baseColor"></param>
    /// <param name="opacity"></param>
    /// <returns></returns>
    internal static Color ReduceOpacity(Color baseColor, double opacity)
    {
        // The current transparency (1 - A/255) is multiplied by opacity and turned back into
        // alpha. With A = 0 and opacity 0.5 the alpha is 128, and opacity 0 always gives 255.
        int alpha = (int)Math.Round((255 * (1 - (1 - baseColor.A / 255.0)*opacity)), 0, MidpointRounding.AwayFromZero);
        return Color.FromArgb(alpha, baseColor);
    }

    /// <summary>
    /// 减少颜色的不透明度
    /// </summary>
    /// <param name="baseColor"></param>
    /// <param name="opacity"></param>
    /// <returns></returns>
    internal static Color SubtractOpacity(Color baseColor, double opacity)
    {
        // The expression reduces to A - 255 * opacity, floored at 0 but with no upper bound; A 200
        // with opacity 0.2 gives 149.
        int alpha = Math.Max(0, (int)Math.Round((255 * (1 - (1 - baseColor.A / 255.0) - opacity)), 0, MidpointRounding.AwayFromZero));
        return Color.FromArgb(alpha, baseColor);
    }

    /// <summary>
    /// 设置红色分量
    /// </summary>
    /// <param name="color"></param>
    /// <param name="parameter"></param>
    /// <returns></returns>
    internal static Color SetRedChannel(Color color, double parameter)
    {
        // LinearizeChannel(255) is exactly 1, so the linear value becomes the parameter itself.
        // Encoding clamps it, so 0.5 gives 188, 1 or more gives 255, and 0 or less gives 0.
        var red = LinearizeChannel(255);
        red *= parameter;
        var alpha = EncodeChannel(red);
        // The value held in alpha is passed as the red argument; green and blue are kept and the
        // result is opaque.
        return Color.FromArgb(alpha, (int)color.G, (int)color.B);
    }

    /// <summary>
    /// Multiplies the linear red value, so red 255 with parameter 0.5 becomes 188; out-of-range
    /// products are clamped by EncodeChannel.
    /// </summary>
    internal static Color ScaleRedLinear(Color color, double parameter)
    {
        var red = LinearizeChannel((int)color.R);
        red *= parameter;
        var alpha = EncodeChannel(red);
        return Color.FromArgb(alpha, (int)color.G, (int)color.B);
    }

    /// <summary>
    /// Adds to the linear red value, so 0.5 turns red 0 into 188 and any sum of 1 or more into 255.
    /// </summary>
    internal static Color OffsetRedLinear(Color color, double parameter)
    {
        var red = LinearizeChannel((int)color.R);
        red += parameter;
        var alpha = EncodeChannel(red);
        return Color.FromArgb(alpha, (int)color.G, (int)color.B);
    }

    /// <summary>
    /// The green and blue methods below repeat the three red patterns, writing the value held in
    /// alpha into their own channel.
    /// </summary>
    internal static Color SetGreenChannel(Color color, double parameter)
    {
        var green = LinearizeChannel(255);
        green *= parameter;
        var alpha = EncodeChannel(green);
        return Color.FromArgb((int)color.R, alpha, (int)color.B);
    }

    internal static Color ScaleGreenLinear(Color color, double parameter)
    {
        var green = LinearizeChannel((int)color.G);
        green *= parameter;
        var alpha = EncodeChannel(green);
        return Color.FromArgb((int)color.R, alpha, (int)color.B);
    }

    internal static Color OffsetGreenLinear(Color color, double parameter)
    {
        var green = LinearizeChannel((int)color.G);
        green += parameter;
        var alpha = EncodeChannel(green);
        return Color.FromArgb((int)color.R, alpha, (int)color.B);
    }

    internal static Color SetBlueChannel(Color color, double parameter)
    {
        var blue = LinearizeChannel(255);
        blue *= parameter;
        var alpha = EncodeChannel(blue);
        return Color.FromArgb((int)color.R, (int)color.G, alpha);
    }

    internal static Color ScaleBlueLinear(Color color, double parameter)
    {
        var blue = LinearizeChannel((int)color.B);
        blue *= parameter;
        var alpha = EncodeChannel(blue);
        return Color.FromArgb((int)color.R, (int)color.G, alpha);
    }
    internal static Color OffsetBlueLinear(Color color, double parameter)
    {
        var blue = LinearizeChannel((int)color.B);
        blue += parameter;
        var alpha = EncodeChannel(blue);
        return Color.FromArgb((int)color.R, (int)color.G, alpha);
    }
    internal static Color RotateHueHalfTurn(Color currColor)
    {
        var hslColor = ToHsl(currColor);
        // Keeps the hue within 0..360, so 30 becomes 210 and 200 becomes 20. Grays have saturation
        // 0, and FromHsl returns them unchanged.
        hslColor.Hue = hslColor.Hue < 180f ? hslColor.Hue + 180f : hslColor.Hue - 180f;

        return FromHsl(hslColor);
    }
    internal static Color InvertLinear(Color color)
    {
        int[] colors = { color.R, color.G, color.B };
        // Inverts in linear light, so 0 and 255 swap, but 128 (linear about 0.216) becomes 229
        // rather than 127.
        for (int i = 0; i < 3; i++)
            colors[i] = EncodeChannel(1 - LinearizeChannel(colors[i]));

        return Color.FromArgb(colors[0], colors[1], colors[2]);
    }

    /// <summary>
    /// Decodes a byte with the sRGB curve into linear 0..1, using a straight segment up to 0.04045
    /// and a 2.4 power above it. Bytes below 0 or above 255 clamp to 0 or 1.
    /// </summary>
    internal static double LinearizeChannel(int channel)
    {
        double value = channel / 255.0;
        double result = 0;
        if (value < 0)
        {
            result = 0;
        }
        else if (value <= 0.04045)
        {
            result = value / 12.92;
        }
        else if (value <= 1)
        {
            result = Math.Pow(((value + 0.055) / 1.055), 2.4);
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Inverse of LinearizeChannel: it clamps to 0..1, uses the straight segment up to 0.0031308
    /// and the 1/2.4 power above it, then rounds half away from zero, so the result is always
    /// 0..255. A NaN fails every comparison and ends as 255.
    /// </summary>
    internal static int EncodeChannel(double value)
    {
        double result;
        if (value < 0)
        {
            result = 0;
        }
        else if (value <= 0.0031308)
        {
            result = value * 12.92;
        }
        else if (value < 1)
        {
            result = 1.055 * Math.Pow(value, 1 / 2.4) - 0.055;
        }
        else
        {
            result = 1;
        }
        return (int)Math.Round(result * 255, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// The HSL setters, scalers and offsetters below clamp no field; FromHsl clamps only the final
    /// channels to 0..255.
    /// </summary>
    internal static Color SetHue(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Hue = parameter;
        return FromHsl(hslColor);
    }

    internal static Color ScaleHue(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Hue = hslColor.Hue * parameter;
        return FromHsl(hslColor);
    }

    internal static Color ShiftHue(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Hue = hslColor.Hue + parameter;
        return FromHsl(hslColor);
    }

    internal static Color SetSaturation(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        // Saturation 0 sends FromHsl down its gray branch, which puts lightness * 255 in every
        // channel.
        hslColor.Saturation = parameter;
        return FromHsl(hslColor);
    }

    internal static Color ScaleSaturation(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Saturation = hslColor.Saturation * parameter;
        return FromHsl(hslColor);
    }

    internal static Color OffsetSaturation(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Saturation = hslColor.Saturation + parameter;
        return FromHsl(hslColor);
    }

    internal static Color SetLightness(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Lightness = parameter;
        return FromHsl(hslColor);
    }

    internal static Color ScaleLightness(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Lightness = hslColor.Lightness * parameter;
        return FromHsl(hslColor);
    }

    internal static Color OffsetLightness(Color color, double parameter)
    {
        var hslColor = ToHsl(color);
        hslColor.Lightness = hslColor.Lightness + parameter;
        return FromHsl(hslColor);
    }

    /// <summary>
    /// Uses the plain 2.2 power rather than the piecewise curve of LinearizeChannel and keeps the
    /// result as a byte, so 128 becomes 56.
    /// </summary>
    internal static Color ApplyGamma(Color srcColor)//非线性颜色空间转成线性颜色空间
    {
        double R = Math.Pow((((srcColor.R) / 255.0)), 2.2);
        R *= 255;
        R = Math.Round(R, 0, MidpointRounding.AwayFromZero);
        double G = Math.Pow((((srcColor.G) / 255.0)), 2.2);
        G *= 255;
        G = Math.Round(G, 0, MidpointRounding.AwayFromZero);
        double B = Math.Pow((((srcColor.B) / 255.0)), 2.2);
        B *= 255;
        B = Math.Round(B, 0, MidpointRounding.AwayFromZero);

        return Color.FromArgb((int)R, (int)G, (int)B);
    }

    internal static Color ApplyInverseGamma(Color srcColor)//线性颜色空间转成非线性颜色空间
    {
        int[] colors = { srcColor.R, srcColor.G, srcColor.B };
        for (int i = 0; i < 3; i++)
        {
            double val = colors[i] / 255.0;
            val = Math.Pow(val, 1 / 2.2);
            val *= 255;
            // Adding 0.5 before rounding shifts results upward: 56 gives 129 and 0 gives 1. Input
            // 255 reaches 256, which the Min below brings back to 255.
            double value = (int)Math.Round((val + 0.5), 0, MidpointRounding.AwayFromZero);
            colors[i] = (int)Math.Min(value, 255);
        }
        return Color.FromArgb((int)colors[0], (int)colors[1], (int)colors[2]);
    }
    internal static Color ToGrayscale(Color srcColor)//颜色转灰度值
    {
        // The weights sum to 1 and apply to the encoded bytes directly, so the gray stays within
        // 0..255; pure red (255, 0, 0) gives 54.
        double gray = srcColor.R * 0.2126 + srcColor.G * 0.7152 + srcColor.B * 0.0722;
        gray = Math.Round(gray, 0, MidpointRounding.AwayFromZero);

        return Color.FromArgb((int)gray, (int)gray, (int)gray);
    }

    #region HSL/HSV 转换
    /// <summary>
    /// Hue is in degrees within 0..360, chosen by which channel is largest; saturation is 1 -
    /// min/max and value is max. For example, (255, 128, 0) gives hue about 30.1, saturation 1 and
    /// value 1.
    /// </summary>
    internal static Hsv ToHsv(Color color)
    {
        double r = ((double)color.R / 255);
        double g = ((double)color.G / 255);
        double b = ((double)color.B / 255);

        double max = Math.Max(r, Math.Max(g, b));
        double min = Math.Min(r, Math.Min(g, b));
        double h = 0;
        // Grays get hue 0. Red is tested before green and blue, so when red ties for the maximum,
        // the red formula is used.
        if (max == min)
        {
            h = 0;
        }
        else if (max == r && g >= b)
        {
            h = 60 * ((g - b) / (max - min));
        }
        else if (max == r && g < b)
        {
            // Adding 360 keeps the hue positive when red is largest and blue exceeds green.
            h = 60 * ((g - b) / (max - min)) + 360;
        }
        else if (max == g)
        {
            h = 60 * ((b - r) / (max - min)) + 120;
        }
        else if (max == b)
        {
            h = 60 * ((r - g) / (max - min)) + 240;
        }
        double s;
        if (max == 0)
        {
            s = 0;
        }
        else
        {
            s = 1 - min / max;
        }
        return new Hsv(h, s, max);
    }

    /// <summary>
    /// Hue is computed exactly as in ToHsv, and lightness is the mean of max and min. (255, 128, 0)
    /// gives lightness 0.5 and saturation (1 - 0) / (1 + 0) = 1.
    /// </summary>
    internal static Hsl ToHsl(Color color)
    {
        double r = ((double)color.R / 255);
        double g = ((double)color.G / 255);
        double b = ((double)color.B / 255);

        double max = Math.Max(r, Math.Max(g, b));
        double min = Math.Min(r, Math.Min(g, b));
        double h = 0;
        if (max == min)
        {
            h = 0;
        }
        else if (max == r && g >= b)
        {
            h = 60 * ((g - b) / (max - min));
        }
        else if (max == r && g < b)
        {
            h = 60 * ((g - b) / (max - min)) + 360;
        }
        else if (max == g)
        {
            h = 60 * ((b - r) / (max - min)) + 120;
        }
        else if (max == b)
        {
            h = 60 * ((r - g) / (max - min)) + 240;
        }
        double l = (max + min) / 2;
        double s;
        // This guard prevents division by zero for black, where max + min is 0, and for white,
        // where 2 - (max + min) is 0, by giving every gray saturation 0.
        if (l == 0 || max == min)
        {
            s = 0;
        }
        else
        {
            if (0 < l && l <= 0.5)
            {
                s = (max - min) / (max + min);
            }
            else
            {
                s = (max - min) / (2 - (max + min));
            }
        }
        return new Hsl(h, s, l);
    }

    /// <summary>
    /// temp2 and temp1 are the upper and lower bounds of every channel. The hue fraction is offset
    /// by +1/3, 0 and -1/3 for red, green and blue.
    /// </summary>
    internal static Color FromHsl(Hsl color)
    {
        int i;
        double[] temp = new double[3];
        // Zero saturation skips the hue work and returns a gray; lightness 0.5 gives 128 in each
        // channel.
        if (color.Saturation == 0)
        {
            i = Math.Max(0, Math.Min(255, (int)Math.Round(color.Lightness * 255, 0, MidpointRounding.AwayFromZero)));
            return Color.FromArgb(i, i, i);
        }
        double temp1, temp2, Th;
        if (color.Lightness < 0.5)
        {
            temp2 = color.Lightness * (1.0 + color.Saturation);
        }
        else
        {
            temp2 = color.Lightness + color.Saturation - color.Lightness * color.Saturation;
        }
        temp1 = 2.0 * color.Lightness - temp2;
        Th = color.Hue / 360;

        temp[0] = Th + 0.333333333333333333333333333333333;
        temp[1] = Th;
        temp[2] = Th - 0.333333333333333333333333333333333;

        for (int n = 0; n < 3; n++)
        {
            // Each offset is shifted by at most one turn to bring it into 0..1.
            if (temp[n] < 0)
                temp[n] = temp[n] + 1;
            if (temp[n] > 1)
                temp[n] = temp[n] - 1;

            // Below 1/6 the channel rises from temp1 to temp2; it holds temp2 up to 1/2, falls
            // back up to 2/3, and is temp1 beyond that. Hue 0, saturation 1 and lightness 0.5 give
            // temp2 1, temp1 0 and the colour (255, 0, 0).
            if (temp[n] * 6 < 1)
            {
                temp[n] = temp1 + (temp2 - temp1) * 6 * (temp[n]);
                continue;
            }
            if (temp[n] * 2 < 1)
            {
                temp[n] = temp2;
                continue;
            }
            if (temp[n] * 3 < 2)
            {
                temp[n] = (temp1 + (temp2 - temp1) * ((0.666666666666666666666666666666666) - temp[n]) * 6);
                continue;
            }
            else
            {
                temp[n] = temp1;
                continue;
            }
        }
        // Clamping keeps out-of-range saturation or lightness from producing channels that
        // FromArgb would reject.
        int R = Math.Max(0, Math.Min(255, (int)Math.Round(temp[0] * 255, 0, MidpointRounding.AwayFromZero)));
        int G = Math.Max(0, Math.Min(255, (int)Math.Round(temp[1] * 255, 0, MidpointRounding.AwayFromZero)));
        int B = Math.Max(0, Math.Min(255, (int)Math.Round(temp[2] * 255, 0, MidpointRounding.AwayFromZero)));

        return Color.FromArgb(R, G, B);
    }
    #endregion

}
