/// <summary>
/// Holds an active flag, true unless read otherwise, that is loaded from a named child's val
/// attribute and written back as 1 or 0.
/// </summary>
internal class ToggleElement
{
    internal bool IsActive = true;
    internal static string ElementName = "";
    internal void ReadIsActive(ElementNode x)
    {
        x = x.Read(ElementName, x.NamespaceURI);
        IsActive = x.Read("val", "", true);
    }
    internal void WriteIsActive(ElementNode x)
    {
        x = x.Write(ElementName, x.NamespaceURI);
        x.Write("val", "", IsActive ? 1 : 0);
    }
}
