// Types moved out of Spire.Presentation.11.2.cs that name types absent from the fragment, so the rest of that file compiles.
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The two handles are separate members of different types, so a caller that needs both must
/// request each one.
/// </summary>
internal interface IPageSource
{
    [System.Runtime.CompilerServices.SpecialName]
    ChartElement PrimaryHandle();
    [System.Runtime.CompilerServices.SpecialName]
    BrushOwner SecondaryHandle();
}

/// <summary>
/// Options, Text, Font and ForeColor each have their own setter, and the order of the setter calls
/// is not fixed by this contract.
/// </summary>
internal partial interface IStyledItem
{
    [System.Runtime.CompilerServices.SpecialName]
    RunOptions Options();
    [System.Runtime.CompilerServices.SpecialName]
    void SetOptions(RunOptions options);
    [System.Runtime.CompilerServices.SpecialName]
    string Text();
    [System.Runtime.CompilerServices.SpecialName]
    void SetText(string text);
    [System.Runtime.CompilerServices.SpecialName]
    Font Font();
    [System.Runtime.CompilerServices.SpecialName]
    void SetFont(Font font);
    [System.Runtime.CompilerServices.SpecialName]
    Color ForeColor();
    [System.Runtime.CompilerServices.SpecialName]
    void SetForeColor(Color color);
}

internal interface IPatternBrush
{
    [System.Runtime.CompilerServices.SpecialName]
    BrushFactoryBase Factory();
    [System.Runtime.CompilerServices.SpecialName]
    IPictureFormat Background();
    /// <summary>
    /// Both colours and the hatch style are passed in one call, so the pattern never holds a new
    /// foreground colour with an old background colour.
    /// </summary>
    void SetPattern(Color foreColor, Color backColor, HatchStyle hatchStyle);
}
