/*
 * Follows the same pattern as OptionElement, for a single BinaryFlag. The static constructor fills
 * ElementName and two child names. ReadValue steps to ElementName and loads Mode, and WriteValue
 * writes Mode back as an int.
 */
using Spire.Presentation.Collections;

internal class SimpleValueElement
{
    internal static string ElementName;
    internal static readonly NamedIndexList ChildNames;

    /// <summary>
    /// Stays BinaryFlag.On until ReadValue overwrites it. That read passes 1 as its last argument.
    /// </summary>
    internal BinaryFlag Mode = BinaryFlag.On;

    internal void ReadValue(ElementNode element)
    {
        int key = 2;

        element = element.dcg(ElementName, element.NamespaceURI);
        Mode = (BinaryFlag)element.dcg(ChildNames, TextLineFormatCollection.b("", key), "", 1);
    }

    internal void WriteValue(ElementNode element)
    {
        int key = 14;

        element = element.dch(ElementName, element.NamespaceURI);
        element.dch(ChildNames, TextLineFormatCollection.b("", key), "", (int)Mode);
    }

    public SimpleValueElement()
    {
    }

    static SimpleValueElement()
    {
        int key = 13;

        ElementName = TextLineFormatCollection.b("", key);
        string[] names = new string[]
        {
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key)
        };
        ChildNames = new NamedIndexList(names);
    }
}
