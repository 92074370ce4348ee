/*
 * Converts a GradientStops description into gradient style, preset and shading-degree values.
 * getGradientStyleType picks a style by the gradient kind, delegating linear gradients to an angle
 * test and rectangular ones to a fill-rectangle test. getGradientPresetType finds a preset whose
 * stops equal the given stops, or equal them once inverted. The reversed flag it outputs is what
 * checkTypePreset returns for preset gradients.
 */
using MellaRio;
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartLineReader
{
    private static GradientStyleType getGradientStyleType(GradientStops gs)
    {
        if (gs == null)
            throw new ArgumentNullException("gs");
        // Horizontal is the default, so Circle gradients and any kind not listed in the switch
        // return it unchanged.
        GradientStyleType retVal = GradientStyleType.Horizontal;
        GradientType gradientType = gs.GradientType;
        switch (gradientType)
        {
            case GradientType.Liniar:
                retVal = getGradientStyleTypeDegree(gs);
                break;
            case GradientType.Circle:
                break;
            case GradientType.Rect:
                retVal = getGradientStyleTypeShape(gs);
                break;

        }
        return retVal;
    }

    private static GradientStyleType getGradientStyleTypeShape(GradientStops gStops)
    {
        if (gStops == null)
            throw new ArgumentNullException("gStops");
        // A fill rectangle equal to the default one yields From_Center; any other rectangle yields
        // From_Corner.
        if (gStops.FillToRect == XlsShapeFill.DefaultRect)
            return GradientStyleType.From_Center;
        else
            return GradientStyleType.From_Corner;
    }

    private static GradientStyleType getGradientStyleTypeDegree(GradientStops gStops)
    {
        if (gStops == null)
            throw new ArgumentNullException("gStops");
        GradientStyleType retVal = GradientStyleType.Horizontal;
        int angle = gStops.Angle;
        // Each bound includes its own value, so 5400000 gives Horizontal and 18900000 gives
        // Diagonl_Down. For example, 3000000 gives Horizontal and 20000000 gives Diagonl_Up.
        if (angle == 0)
            retVal = GradientStyleType.Vertical;
        else if (angle <= 5400000)
            retVal = GradientStyleType.Horizontal;
        else if (angle <= 18900000)
            retVal = GradientStyleType.Diagonl_Down;
        else
            retVal = GradientStyleType.Diagonl_Up;
        return retVal;
    }

    private static GradientPresetType getGradientPresetType(GradientStops gStops, out bool isRevered)
    {
        if (gStops == null)
            throw new ArgumentNullException("gStops");
        GradientPresetType[] types = (GradientPresetType[])Enum.GetValues(typeof(GradientPresetType));
        // Doubled stops are shrunk first so that they can be compared with the preset stops.
        if (gStops.IsDoubled) gStops = gStops.ShrinkGradientStops();
        isRevered = false;
        // This value is not a named preset, and it is returned when no preset matches either
        // orientation.
        GradientPresetType res = (GradientPresetType)(-1);
        GradientStops gsClone = gStops.Clone();
        // The inverted copy lets a reversed preset match. Within each preset the direct match is
        // tested first, so isRevered stays false when both orientations match.
        gsClone.InvertGradientStops();
        int len = types.Length;
        for (int i = 0; i < len; i++)
        {
            GradientPresetType type2Check = types[i];
            GradientStops gs = XlsShapeFill.Get_PresetColors(type2Check);
            if (gs.Equals(gStops))
            {
                res = type2Check;
                break;
            }
            if (gs.Equals(gsClone))
            {
                isRevered = true;
                res = type2Check;
                break;
            }
        }
        return res;
    }

    private static bool checkTypePreset(GradientStops gStops, GradientColorType gradColorType, bool isRevered)
    {
        bool retVal = false;
        if (gStops == null)
            throw new ArgumentNullException("gStops");
        switch (gradColorType)
        {
            case GradientColorType.OneColor:
                // A single colour counts as a preset only if its first stop has a positive tint or
                // shade.
                if (gStops[0].Tint > 0 || gStops[0].Shade > 0)
                    retVal = true;
                break;
            case GradientColorType.Preset:
                retVal = isRevered;
                break;
            case GradientColorType.TwoColor:
                retVal = false;
                break;
        }
        return retVal;
    }

    private static void setGradDegree(GradientStops gStops, GradientColorType gradColorType, IShapeFill shFill)
    {
        if (gStops == null)
            throw new ArgumentNullException("gStops");
        if (shFill == null)
            throw new ArgumentNullException("shFill");
        double degree = 0.5;
        if (gradColorType == GradientColorType.OneColor)
        {
            // Both stop 0 and stop 1 are read, so at least two stops are needed.
            int tint = Math.Max(gStops[0].Tint, gStops[1].Tint);
            int shade = Math.Max(gStops[0].Shade, gStops[1].Shade);
            // Tint takes precedence over shade. For example, tint 40000 gives 1 - 0.4 = 0.6, while
            // shade 30000 with no tint gives 0.3. With neither, the degree stays 0.5.
            if (tint > 0)
                degree = 1.0 - (tint / 100000.0);
            else if (shade > 0)
                degree = shade / 100000.0;
            // Only one-colour gradients set GradientDegree, and other fills are left unchanged.
            shFill.GradientDegree = degree;
        }
    }
}
