/// <summary>
/// Returns a Row2 style sheet and a Cell theme.
/// </summary>
internal interface IResourceLookup
{
    // Methods
    Row2 GetStyleSheet();
    Cell GetTheme();
}
