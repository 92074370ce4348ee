internal partial class IndexElement
{
    internal int Priority;
    internal static string PriorityElementName = "";
    /// <summary>
    /// Reads the loop attribute of the priority child into Priority, with 0 passed as the default
    /// argument.
    /// </summary>
    internal void ReadPriority(ElementNode x)
    {
        x = x.Read(PriorityElementName, x.NamespaceURI);
        Priority = x.Read("loop", "", 0);
    }
    /// <summary>
    /// Writes Priority back as the loop attribute of a new priority child.
    /// </summary>
    internal void WritePriority(ElementNode x)
    {
        x = x.Write(PriorityElementName, x.NamespaceURI);
        x.Write("loop", "", Priority);
    }
}
