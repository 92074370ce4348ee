// ColorFormat: the color of a fill, line or effect. Written from its callers: the color arithmetic that the color
// transforms and effects use (RGB to HSL and back, clamping) and the float RGBA value they work on (ColorContext;
// ColorTransform is the name other files give the same value).
using System;
using System.Drawing;

namespace Spire.Presentation.Drawing
{
    public partial class ColorFormat
    {
        internal class ColorContext
        {
            internal static readonly ColorContext Empty = new ColorContext(0f, 0f, 0f, 0f);

            internal float Red;
            internal float Green;
            internal float Blue;
            internal float Alpha = 1f;

            internal ColorContext()
            {
            }

            internal ColorContext(float red, float green, float blue)
                : this(red, green, blue, 1f)
            {
            }

            internal ColorContext(float red, float green, float blue, float alpha)
            {
                Red = red;
                Green = green;
                Blue = blue;
                Alpha = alpha;
            }

            internal ColorContext(Color color)
                : this(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f)
            {
            }

            internal void SetHsl(float hue, float saturation, float luminance)
            {
                HslToRgb(hue, Clamp(saturation, 0f, 1f), Clamp(luminance, 0f, 1f), out Red, out Green, out Blue);
            }

            internal Color ToColor()
            {
                return Color.FromArgb(ToByte(Alpha), ToByte(Red), ToByte(Green), ToByte(Blue));
            }

            // The channel names other callers use: aboq alpha, abor red, abos green, abot blue.
            internal float aboq { get { return Alpha; } set { Alpha = value; } }
            internal float abor { get { return Red; } set { Red = value; } }
            internal float abos { get { return Green; } set { Green = value; } }
            internal float abot { get { return Blue; } set { Blue = value; } }

            private static int ToByte(float value)
            {
                return (int)Math.Round(Clamp(value, 0f, 1f) * 255f);
            }
        }

        internal class ColorTransform : ColorContext
        {
            internal ColorTransform()
            {
            }

            internal ColorTransform(float red, float green, float blue, float alpha)
                : base(red, green, blue, alpha)
            {
            }
        }

        internal static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        // Hue in degrees [0, 360); red, green, blue, saturation and luminance in [0, 1].
        internal static void RgbToHsl(float red, float green, float blue, out float hue, out float saturation, out float luminance)
        {
            float max = Math.Max(red, Math.Max(green, blue));
            float min = Math.Min(red, Math.Min(green, blue));
            float delta = max - min;
            luminance = (max + min) / 2f;
            if (delta <= 0f)
            {
                hue = 0f;
                saturation = 0f;
                return;
            }
            saturation = luminance <= 0.5f ? delta / (max + min) : delta / (2f - max - min);
            if (max == red)
            {
                hue = (green - blue) / delta;
            }
            else if (max == green)
            {
                hue = 2f + (blue - red) / delta;
            }
            else
            {
                hue = 4f + (red - green) / delta;
            }
            hue *= 60f;
            if (hue < 0f)
            {
                hue += 360f;
            }
        }

        internal static void GetHsl(float red, float green, float blue, out float hue, out float saturation, out float luminance)
        {
            RgbToHsl(red, green, blue, out hue, out saturation, out luminance);
        }

        // RgbToHsl under the name the picture effects call.
        internal static void abog(float red, float green, float blue, out float hue, out float saturation, out float luminance)
        {
            RgbToHsl(red, green, blue, out hue, out saturation, out luminance);
        }

        // HSL (hue in degrees) to an opaque color value, under the name the picture effects call.
        internal static ColorTransform abok(float hue, float saturation, float luminance)
        {
            ColorTransform result = new ColorTransform();
            HslToRgb(hue, saturation, luminance, out result.Red, out result.Green, out result.Blue);
            return result;
        }

        internal static ColorContext HslToRgb(float hue, float saturation, float luminance)
        {
            ColorContext result = new ColorContext();
            HslToRgb(hue, saturation, luminance, out result.Red, out result.Green, out result.Blue);
            return result;
        }

        internal static ColorContext HslToColorContext(float hue, float saturation, float luminance)
        {
            return HslToRgb(hue, saturation, luminance);
        }

        private static void HslToRgb(float hue, float saturation, float luminance, out float red, out float green, out float blue)
        {
            if (saturation <= 0f)
            {
                red = green = blue = luminance;
                return;
            }
            float q = luminance < 0.5f ? luminance * (1f + saturation) : luminance + saturation - luminance * saturation;
            float p = 2f * luminance - q;
            float h = (hue % 360f + 360f) % 360f / 360f;
            red = HueToChannel(p, q, h + 1f / 3f);
            green = HueToChannel(p, q, h);
            blue = HueToChannel(p, q, h - 1f / 3f);
        }

        private static float HueToChannel(float p, float q, float t)
        {
            if (t < 0f)
            {
                t += 1f;
            }
            if (t > 1f)
            {
                t -= 1f;
            }
            if (t < 1f / 6f)
            {
                return p + (q - p) * 6f * t;
            }
            if (t < 0.5f)
            {
                return q;
            }
            if (t < 2f / 3f)
            {
                return p + (q - p) * (2f / 3f - t) * 6f;
            }
            return p;
        }
    }
}
