/*
 * Derives chart gradient settings from a GradientStops object. GetGradientStyle picks a style from
 * the gradient type: linear gradients go by angle, rectangle gradients go by fill rectangle, and
 * circle gradients keep Horizontal. ResolveShadingVariant turns that style into a shading variant,
 * using NeedsColorFallback and the stops' doubled flag. FindMatchingPreset searches every
 * GradientPresetType for stops equal to the given ones, in plain or inverted order.
 * ApplyGradientDegree writes a degree onto a fill for one-color gradients only.
 */
using Spire;
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HashFunction;
using MellaRio.Core.Spreadsheet.Shapes;
internal partial class ChartBorderReader
{
    /// <summary>
    /// Any style not handled by the switch keeps the initial ShadingVariants1. Only From_Corner
    /// reads FillToRect; the other styles depend only on the two computed flags.
    /// </summary>
    private static GradientVariantsType ResolveShadingVariant(GradientStops stops, GradientStyleType style, GradientColorType colorType, bool inverted)
    {
        GradientVariantsType result;
        bool needsFallback, isDoubled;
        GradientStyleType styleType;
        if (stops == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䠚᠜募崞", 12045));
        result = GradientVariantsType.ShadingVariants1;
        needsFallback = NeedsColorFallback(stops, colorType, inverted);
        isDoubled = stops.IsDoubled;
        styleType = style;
        switch (styleType)
        {
            case GradientStyleType.Horizontal:
            case GradientStyleType.Vertical:
            case GradientStyleType.Diagonl_Up:
                // Trace for these styles: no fallback and not doubled gives 1, no fallback and
                // doubled gives 3, fallback and not doubled gives 2, fallback and doubled gives 4.
                result = ChooseShadingVariant(needsFallback, isDoubled);
                break;
            case GradientStyleType.Diagonl_Down:
                // Diagonl_Down swaps variants 1 and 2 compared with the other linear styles. For
                // example, no fallback and not doubled gives 2 here, not 1.
                result = SelectVariantFromFlags(needsFallback, isDoubled);
                break;
            case GradientStyleType.From_Corner:
                result = FindFillRectVariant(stops.FillToRect);
                break;
            case GradientStyleType.From_Center:
                // From_Center ignores isDoubled.
                if (needsFallback)
                    result = GradientVariantsType.ShadingVariants2;
                else
                    result = GradientVariantsType.ShadingVariants3;
                break;
        }
        return result;
    }
    private static GradientVariantsType SelectVariantFromFlags(bool needsFallback, bool isDoubled)
    {
        // Every branch below overwrites this initial value.
        GradientVariantsType result = GradientVariantsType.ShadingVariants2;
        if (needsFallback)
        {
            if (isDoubled)
                result = GradientVariantsType.ShadingVariants4;
            else
                result = GradientVariantsType.ShadingVariants1;
        }
        else
        {
            if (isDoubled)
                result = GradientVariantsType.ShadingVariants3;
            else
                result = GradientVariantsType.ShadingVariants2;
        }
        return result;
    }
    private static GradientVariantsType ChooseShadingVariant(bool needsFallback, bool isDoubled)
    {
        GradientVariantsType result = GradientVariantsType.ShadingVariants1;
        if (needsFallback)
        {
            if (isDoubled)
                result = GradientVariantsType.ShadingVariants4;
            else
                result = GradientVariantsType.ShadingVariants2;
        }
        else
        {
            if (isDoubled)
                result = GradientVariantsType.ShadingVariants3;
            else
                result = GradientVariantsType.ShadingVariants1;
        }
        return result;
    }
    /// <summary>
    /// The matching position in XlsShapeFill.eda is cast straight to the enum, so that table's
    /// order must follow the enum's numeric values. The first equal rectangle wins, and if none
    /// match the result is ShadingVariants1.
    /// </summary>
    private static GradientVariantsType FindFillRectVariant(Rectangle fillRect)
    {
        Rectangle[] rects = XlsShapeFill.eda;
        GradientVariantsType variant = GradientVariantsType.ShadingVariants1;
        for (int index = 0, count = rects.Length; index < count; index++)
        {
            if (rects[index] == fillRect)
            {
                variant = (GradientVariantsType)index;
                break;
            }
        }
        return variant;
    }
    /// <summary>
    /// OneColor reads stops[0], so it needs at least one stop; it falls back when that stop has a
    /// positive shade or tint. TwoColor never falls back. Preset falls back exactly when inverted
    /// is true. Any other color type returns false.
    /// </summary>
    private static bool NeedsColorFallback(GradientStops stops, GradientColorType colorType, bool inverted)
    {
        bool result = false;
        if (stops == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("唎夑崘嬾傓空", 53435));
        if (colorType == GradientColorType.OneColor)
        {
            if (stops[0].Shade > 0 || stops[0].Tint > 0)
                result = true;
        }
        else if (colorType == GradientColorType.TwoColor)
        {
            result = false;
        }
        else if (colorType == GradientColorType.Preset)
        {
            result = inverted;
        }
        return result;
    }
    private static GradientStyleType GetGradientStyle(GradientStops stops)
    {
        // Circle gradients and any unlisted type fall through with this Horizontal default.
        GradientStyleType result = GradientStyleType.Horizontal;
        if (stops == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䠚᠜唜稞崠嘢崤唦唨〉", 12045));
        GradientType gradientType = stops.GradientType;
        switch (gradientType)
        {
            case MellaRio.Core.Spreadsheet.Shapes.GradientType.Circle:
                break;
            case MellaRio.Core.Spreadsheet.Shapes.GradientType.Liniar:
                result = GetAngleGradientStyle(stops);
                break;
            case MellaRio.Core.Spreadsheet.Shapes.GradientType.Rect:
                result = GetCornerGradientStyle(stops);
                break;
        }
        return result;
    }
    private static GradientStyleType GetCornerGradientStyle(GradientStops stops)
    {
        if (stops == null)
        {
            throw new ArgumentNullException("stops");
        }
        else if (stops.FillToRect == XlsShapeFill.ecz)
        {
            return GradientStyleType.From_Center;
        }
        else
        {
            return GradientStyleType.From_Corner;
        }
    }
    private static GradientStyleType GetAngleGradientStyle(GradientStops stops)
    {
        GradientStyleType result = GradientStyleType.Horizontal;
        if (stops == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("襒﨔漖匘地戜ㄞ楠ᄢ称", 26925));
        int angle = stops.Angle;
        // Trace: 0 gives Vertical. Any value up to 5400000, including negative angles, gives
        // Horizontal. Values from 5400001 to 18900000 give Diagonl_Down, for example 10800000.
        // Anything larger gives Diagonl_Up.
        if (angle == 0)
        {
            result = GradientStyleType.Vertical;
        }
        else if (angle <= 5400000)
        {
            result = GradientStyleType.Horizontal;
        }
        else
        {
            if (angle > 18900000)
                result = GradientStyleType.Diagonl_Up;
            else
                result = GradientStyleType.Diagonl_Down;
        }
        return result;
    }
    /// <summary>
    /// Within each preset the direct comparison runs first, so a preset matching both orders
    /// reports inverted as false. When no preset matches, inverted is false and the result is -1
    /// cast to the enum.
    /// </summary>
    private static GradientPresetType FindMatchingPreset(GradientStops stops, out bool inverted)
    {
        GradientPresetType[] presets;
        GradientPresetType result;
        GradientStops invertedStops;
        int index;
        if (stops == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("伎䴐倒吔昖⠘䰚或吞嬠唢", 17191));
        presets = (GradientPresetType[])Enum.GetValues(typeof(GradientPresetType));
        // This only reassigns the local parameter, and the shrunk stops are used for both
        // comparisons.
        if (stops.IsDoubled)
            stops = stops.ShrinkGradientStops();
        inverted = false;
        result = (GradientPresetType)(-1);
        GradientPresetType preset;
        GradientStops presetStops;
        // Inversion is applied to the object returned by Clone rather than to stops, which keeps
        // the direct comparison against the un-inverted order.
        invertedStops = stops.Clone();
        invertedStops.InvertGradientStops();
        index = 0;
        while (index < presets.Length)
        {
            preset = presets[index];
            presetStops = XlsShapeFill.eea(preset);
            if (presetStops.dzn(stops))
            {
                result = preset;
                break;
            }

            if (presetStops.dzn(invertedStops))
            {
                inverted = true;
                result = preset;
                break;
            }

            index++;
        }
        return result;
    }
    /// <summary>
    /// Color types other than OneColor leave fill unchanged. The one-color path reads stops[0] and
    /// stops[1], so it needs at least two stops.
    /// </summary>
    private static void ApplyGradientDegree(GradientStops stops, GradientColorType colorType, IShapeFill fill)
    {
        if (stops == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("传吢女怨娪昬娮㈰㈲息栴", 44364));
        if (fill == null)
            throw new ArgumentNullException("fill");
        if (colorType == GradientColorType.OneColor)
        {
            int tint = Math.Max(stops[0].Tint, stops[1].Tint);
            int shade = Math.Max(stops[0].Shade, stops[1].Shade);
            // Shade takes priority over tint even when the tint is larger. For example, shade
            // 25000 gives a degree of 0.25.
            if (shade > 0)
            {
                fill.GradientDegree = (shade / 100000.0);
                return;
            }

            if (tint > 0)
            {
                // Tint is mirrored, so tint 25000 gives 1.0 - 0.25 = 0.75.
                fill.GradientDegree = (1.0 - (tint / 100000.0));
                return;
            }

            // With no positive shade or tint, the degree defaults to the midpoint.
            fill.GradientDegree = 0.5;
        }
    }
}
