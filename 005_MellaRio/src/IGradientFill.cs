/*
 * Shape fill with fore and back colors, a Tile property, replaceable gradient stops and a rotated
 * flag, layered on IShapeFill.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial interface IGradientFill : IShapeFill
{
    // Methods
    OColor GetForeColor();
    OColor GetBackColor();

    // Properties
    bool Tile { get; set; }

    // Methods
    GradientStops GetGradientStops();
    void SetGradientStops(GradientStops gradientStops);
    bool GetIsRotated();
    void SetIsRotated(bool rotated);
}
