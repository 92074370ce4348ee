/// <summary>
/// Holds an enabled flag, true by default, that is read from the val attribute of a named child and
/// written back through WriteBool.
/// </summary>
internal class BoolFlagElement
{
    internal bool IsEnabled = true;
    internal static string ElementName = "";
    internal void ReadIsEnabled(ElementNode x)
    {
        x = x.Read(ElementName, x.NamespaceURI);
        IsEnabled = x.Read("val", "", true);
    }
    internal void WriteIsEnabled(ElementNode x)
    {
        x = x.Write(ElementName, x.NamespaceURI);
        x.WriteBool("val", "", IsEnabled);
    }
}
