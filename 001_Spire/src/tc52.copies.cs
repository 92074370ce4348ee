// Other copies of types that are built from another file (moved out of tc52.cs; listed in Copies.props).
/// <summary>
/// Reads and writes an on/off flag stored as an attribute of its own element.
/// </summary>
internal partial class FlagSerializer {

    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);

    internal bool Enabled = true;

    /// <summary>
    ///     Reads the flag from the child element of the given element.
    /// </summary>
    /// <param name="editorS">XML element</param>
    internal void ReadFlag(ElementNode editorS) {
        editorS = editorS.search(ElementName, editorS.NamespaceURI);
        Enabled = editorS.search(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), "", true);
    }

    /// <summary>
    ///     Writes the flag to a new child element of the given element.
    /// </summary>
    /// <param name="editorS">XML element</param>
    internal void WriteFlag(ElementNode editorS) {
        editorS = editorS.append(ElementName, editorS.NamespaceURI);
        editorS.append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), "", Enabled, true);
    }
}
