/*
 * Fill contract that holds the fore color and back color in two forms, as a System.Drawing.Color
 * and as an ExcelColors palette entry, along with pattern color and type, visibility and the
 * automatic flag.
 */
using System.Drawing;

internal partial interface IFillFormat
{
    // Methods
    MellaRio.OColor GetOColor();
    Color GetRgbColor();
    void SetRgbColor(Color color);
    MellaRio.ExcelColors GetPaletteColor();
    void SetPaletteColor(MellaRio.ExcelColors color);
    /// <summary>
    /// The back color has its own RGB and palette accessors, separate from the fore-color pair
    /// above.
    /// </summary>
    Color GetBackColor();
    void SetBackColor(Color color);
    MellaRio.ExcelColors GetBackPalette();
    void SetBackPalette(MellaRio.ExcelColors color);
    MellaRio.OColor GetPatternColor();
    MellaRio.ExcelPatternType GetPatternType();
    void SetPatternType(MellaRio.ExcelPatternType patternType);
    bool GetIsVisible();
    void SetIsVisible(bool visible);

    // Properties
    MellaRio.Core.IShapeFill Fill { get; }

    // Methods
    bool GetIsAutomatic();
    void SetIsAutomatic(bool automatic);
}
