/*
 * Helpers that turn a set of gradient stops into gradient settings: a rotate flag, a gradient
 * style, a matching preset type with a mirror flag, and a gradient degree for one-color fills.
 * Each method is static and reads only the stops and arguments it is given. Only
 * ApplyGradientDegree changes anything, writing the degree onto the fill it receives.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartBorderReader
{
    #region Methods

    /// <summary>
    /// The result depends on the color type. One-color gradients rotate when the first stop has a
    /// positive shade or tint, two-color gradients never rotate, and presets follow isInv. Any
    /// other type gives false.
    /// </summary>
    private static bool ResolveGradientRotateFlag(GradientStops stops, GradientColorType gct, bool isInv)
    {
        if (stops == null)
            throw new ArgumentNullException("stops");

        if (stops != null)
        {
            bool result = false;
            GradientColorType gctColored = gct;

            switch (gctColored)
            {
                case GradientColorType.OneColor:
                    if (stops[0].Shade > 0)
                        result = true;
                    else if (stops[0].Tint > 0)
                        result = true;
                    break;
                case GradientColorType.TwoColor:
                    result = false;
                    break;
                case GradientColorType.Preset:
                    result = isInv;
                    break;
                default:
                    break;
            }
            return result;
        }
        return false;
    }

    /// <summary>
    /// Linear gradients take their style from the angle and rect gradients from the fill-to-rect
    /// value. Circle and any other type keep the Horizontal default.
    /// </summary>
    private static GradientStyleType GetGradientStyle(GradientStops stops)
    {
        if (stops == null)
            throw new ArgumentNullException("stops");

        GradientStyleType result = GradientStyleType.Horizontal;
        if (stops != null)
        {
            switch (stops.GradientType)
            {
                case GradientType.Liniar :
                    result = GetGradientStyleFromAngle(stops);
                    break;
                case GradientType.Circle :
                    break;
                case GradientType.Rect :
                    result = GetFillToRectStyle(stops);
                    break;
            }
        }
        return result;
    }

    private static GradientStyleType GetFillToRectStyle(GradientStops stops)
    {
        if (stops == null)
            throw new ArgumentNullException("stops");
        // Any fill-to-rect other than the centered one counts as a corner fill.
        return stops.FillToRect == XlsShapeFill.CenterFillToRect ?
            GradientStyleType.From_Center : GradientStyleType.From_Corner;
    }

    private static GradientStyleType GetGradientStyleFromAngle(GradientStops stops)
    {
        if (stops == null)
            throw new ArgumentNullException("stops");

        GradientStyleType result = GradientStyleType.Horizontal;
        int angle = stops.Angle;

        // The checks run in order, so a larger angle falls through to a later branch. For example,
        // 0 gives Vertical, 3000000 gives Horizontal, 10000000 gives Diagonl_Down and 20000000
        // gives Diagonl_Up.
        if (angle == 0)
            result = GradientStyleType.Vertical;
        else if (angle <= 5400000)
            result = GradientStyleType.Horizontal;
        else if (angle > 18900000)
            result = GradientStyleType.Diagonl_Up;
        else
            result = GradientStyleType.Diagonl_Down;
        return result;
    }

    private static GradientPresetType FindMatchingPresetType(GradientStops stops, out bool shouldMirror)
    {
        if (stops == null)
            throw new ArgumentNullException("stops");

        GradientPresetType[] vals = (GradientPresetType[])Enum.GetValues(typeof(GradientPresetType));
        // Doubled stops are shrunk first, so both the direct and the inverted comparison use the
        // shrunk set.
        if (stops.IsDoubled)
            stops = stops.ShrinkGradientStops();
        GradientPresetType gp = 0;
        shouldMirror = false;
        gp = (GradientPresetType)(-1);

        GradientStops invStops = stops.Clone();
        invStops.InvertGradientStops();
        // get type of preset not found, we try preset with inverted gradient
        for (int index = 0; index < vals.Length; index++)
        {
            gp = vals[index];
            GradientStops gs = XlsShapeFill.GetPresetGradientStops(gp);
            if (gs.IsStopsEqual(stops))
            {
                return gp;
            }
            if (gs.IsStopsEqual(invStops))
            {
                shouldMirror = true;
                return gp;
            }
        }
        return (GradientPresetType)(-1);
    }

    private static void ApplyGradientDegree(GradientStops stops, GradientColorType gct, IShapeFill fill)
    {
        if (stops == null)
            throw new ArgumentNullException("stops");
        if (fill == null)
            throw new ArgumentNullException("stops");

        if (stops != null && fill != null)
        {
            // Only one-color gradients get a degree. This method reads stops 0 and 1, so it needs
            // at least two stops.
            if (gct != GradientColorType.OneColor)
                return;

            int maxTint = Math.Max(stops[0].Tint, stops[1].Tint);
            int maxShade = Math.Max(stops[0].Shade, stops[1].Shade);

            double d;
            // Shade takes priority over tint. For example, a max shade of 40000 gives 0.4, no
            // shade with a max tint of 30000 gives 0.7, and neither gives 0.5.
            if (maxShade > 0)
                d = maxShade / 100000.0;
            else if (maxTint > 0)
                d = 1 - maxTint / 100000.0;
            else
                d = 0.5;

            fill.GradientDegree = d;
        }
    }

    #endregion
}
