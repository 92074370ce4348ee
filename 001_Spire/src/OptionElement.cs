/*
 * Holds one two-way setting, Choice, and moves it between the instance and the node named by
 * NodeName. The static constructor fills NodeName and the two-entry NodeNames list before either
 * method runs.
 */
using Spire.Presentation.Collections;

internal class OptionElement
{
    internal static string NodeName;
    internal static readonly NamedIndexList NodeNames;

    /// <summary>
    /// Keeps BinaryStep.Second until ReadChoice replaces it.
    /// </summary>
    internal BinaryStep Choice = BinaryStep.Second;

    internal void ReadChoice(ElementNode element)
    {
        int key = 18;

        element = element.dcg(NodeName, element.NamespaceURI);
        // Passes 1 as the last argument, where the reads in LineFormatElement pass 0.
        Choice = (BinaryStep)element.dcg(NodeNames, TextLineFormatCollection.b("", key), "", 1);
    }

    internal void WriteChoice(ElementNode element)
    {
        int key = 12;

        element = element.dch(NodeName, element.NamespaceURI);
        element.dch(NodeNames, TextLineFormatCollection.b("", key), "", (int)Choice);
    }

    public OptionElement()
    {
    }

    static OptionElement()
    {
        int key = 8;

        NodeName = TextLineFormatCollection.b("", key);
        string[] names = new string[]
        {
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key)
        };
        NodeNames = new NamedIndexList(names);
    }
}
