/// <summary>
/// Holds two flags that start as true and a StyleBase3 reference that stays null until it is set.
/// Every setter stores its value as given, with no checks.
/// </summary>
internal class StyleOptions : StyleBase2
{
    private bool isVisible = true;
    private bool isEnabled = true;
    private StyleBase3 style;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible() { return isVisible; }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsVisible(bool value) { isVisible = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() { return isEnabled; }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool value) { isEnabled = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public StyleBase3 Style() { return style; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Style(StyleBase3 value) { style = value; }
    public StyleOptions() { }
}
