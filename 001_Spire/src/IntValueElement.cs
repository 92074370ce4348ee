internal partial class IntValueElement
{
    internal int PageIndex;
    internal static string ElementName = "";

    /// <summary>
    /// Copies the descr attribute of the named child into PageIndex, with 0 passed as the default
    /// argument; WritePageIndex writes it back the same way.
    /// </summary>
    internal void ReadPageIndex(ElementNode x)
    {
        x = x.Read(ElementName, x.NamespaceURI);
        PageIndex = x.Read("descr", "", 0);
    }
    internal void WritePageIndex(ElementNode x)
    {
        x = x.Write(ElementName, x.NamespaceURI);
        x.Write("descr", "", PageIndex);
    }
}
