/// <summary>
/// Carries one boolean, Flag, that starts true and is read from or written to the child named by
/// FlagName.
/// </summary>
internal class FlagBinder {

    internal bool Flag = true;

    internal static string FlagName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 5);

    internal void ReadFlag(ElementNode node)
    {
        node = node.dcg(FlagName, node.NamespaceURI);
        // True is passed here and as the last argument on write, matching the initial value of
        // Flag.
        Flag = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), "", true);
    }

    internal void WriteFlag(ElementNode node)
    {
        node = node.dch(FlagName, node.NamespaceURI);
        node.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), "", Flag, true);
    }
}
