/*
 * Turns a contrast mode and a base color into the color to draw. The two auto modes first become
 * darken or lighten modes, chosen by the base color's HSL brightness. The result is then a shaded
 * copy of the base color, a fixed color, or black or white.
 */
using System.Drawing;

namespace Spire.Presentation
{
    internal struct ContrastColor
    {
        public static Color ResolveDisplayColor(ContrastMode mode, Color baseColor)
        {
            if (mode == ContrastMode.Auto || mode == ContrastMode.AutoAlt)
            {
                // Auto becomes Darken or Lighten, and AutoAlt becomes DarkenAlt or LightenAlt, so
                // the switch below never receives an auto mode.
                mode = ResolveAutoMode(baseColor, mode);
            }

            return mode switch
            {
                ContrastMode.Transparent => System.Drawing.Color.Transparent,
                ContrastMode.WindowText => SystemColors.WindowText,
                ContrastMode.Same => baseColor,
                ContrastMode.Darken => ColorShade.AdjustBrightness(baseColor, -ColorShade.DefaultDarkenRatio),
                ContrastMode.DarkenAlt => ColorShade.AdjustBrightness(baseColor, -ColorShade.DefaultLightenRatio),
                ContrastMode.Lighten => ColorShade.AdjustBrightness(baseColor, ColorShade.DefaultDarkenRatio),
                ContrastMode.LightenAlt => ColorShade.AdjustBrightness(baseColor, ColorShade.DefaultLightenRatio),
                ContrastMode.BlackOrWhite => GetBlackOrWhite(baseColor),
                _ => ColorShade.AdjustBrightness(baseColor, 0f)
            };
        }

        private static ContrastMode ResolveAutoMode(Color color, ContrastMode mode)
        {
            // Brightness runs from 0 to 1. Only values above 0.4 count as light and get darkened,
            // so a color at exactly 0.4 is lightened.
            if (color.GetBrightness() > BrightnessThreshold)
            {
                return (mode == ContrastMode.Auto) ? ContrastMode.Darken : ContrastMode.DarkenAlt;
            }
            return (mode == ContrastMode.Auto) ? ContrastMode.Lighten : ContrastMode.LightenAlt;
        }

        private static Color GetBlackOrWhite(Color color)
        {
            // Uses the same threshold with <=, so a color at exactly 0.4 gets white.
            return (color.GetBrightness() <= BrightnessThreshold) ? System.Drawing.Color.White : System.Drawing.Color.Black;
        }

        private static readonly float BrightnessThreshold = 0.4f;
    }
}
