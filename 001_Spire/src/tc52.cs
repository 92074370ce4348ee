/// <summary>
/// Reads and writes a size stored as an attribute of its own element.
/// </summary>
internal class SizeSerializer {

    internal int Size;

    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);

    /// <summary>
    ///     Reads the size from the child element of the given element.
    /// </summary>
    /// <param name="editorS">XML element</param>
    internal void ReadSize(ElementNode editorS) {
        editorS = editorS.search(ElementName, editorS.NamespaceURI);
        Size = editorS.search(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), "", 0);
    }

    /// <summary>
    ///     Writes the size to a new child element of the given element.
    /// </summary>
    /// <param name="editorS">XML element</param>
    internal void WriteSize(ElementNode editorS) {
        editorS = editorS.append(ElementName, editorS.NamespaceURI);
        editorS.append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), "", Size);
    }
}
