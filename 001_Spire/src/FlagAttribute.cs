/// <summary>
/// Holds a visibility flag, true by default, that is read from and written to the val attribute of
/// the child named by VisibleElementName.
/// </summary>
internal class FlagAttribute
{
    internal bool IsVisible = true;
    internal static string VisibleElementName = "";
    internal void ReadIsVisible(ElementNode x)
    {
        x = x.Read(VisibleElementName, x.NamespaceURI);
        IsVisible = x.Read("val", "", true);
    }
    internal void WriteIsVisible(ElementNode x)
    {
        x = x.Write(VisibleElementName, x.NamespaceURI);
        x.Write("val", "", IsVisible, true);
    }
}
