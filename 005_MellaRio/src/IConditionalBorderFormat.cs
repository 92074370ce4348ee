/*
 * Conditional-format contract that reports the color of each border edge, the diagonal border, the
 * fill and the font, and holds a read/write integer priority.
 */
using MellaRio;
using MellaRio.Core;

internal interface IConditionalBorderFormat : IExcelApplication, IConditionalFormat
{
    // Methods
    OColor GetLeftBorderColor();
    OColor GetRightBorderColor();
    OColor GetTopBorderColor();
    OColor GetBottomBorderColor();
    OColor GetDiagonalBorderColor();
    OColor GetFillColor();
    OColor GetFontColor();
    int GetPriority();
    void SetPriority(int priority);
}
