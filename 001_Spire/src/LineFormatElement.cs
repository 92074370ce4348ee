/*
 * Reads and writes twelve enum-valued settings and one optional child node, and keeps them on the
 * instance between calls. ReadAttributes and WriteAttributes both first step to the node named by
 * RootName. They then visit the twelve ModuleFlag fields in the same order, so the positions in
 * AttributeNames, the fields and the calls in both methods must stay aligned. The static
 * constructor fills RootName and AttributeNames before either instance method can run.
 */
using Spire.Presentation.Collections;

internal partial class LineFormatElement
{
    /// <summary>
    /// Set by ReadAttributes. WriteAttributes appends it only when it is not null, so a new
    /// instance that was never read writes no such child.
    /// </summary>
    internal ElementNode ContainerNode;
    /// <summary>
    /// Each field is filled by one call in ReadAttributes and written back as its integer in
    /// WriteAttributes. A new field needs a name in the static array and a call in both methods,
    /// all at the same position.
    /// </summary>
    internal ModuleFlag AttributeNode1;
    internal ModuleFlag AttributeNode2;
    internal ModuleFlag AttributeNode3;
    internal ModuleFlag AttributeNode4;
    internal ModuleFlag AttributeNode5;
    internal ModuleFlag AttributeNode6;
    internal ModuleFlag AttributeNode7;
    internal ModuleFlag AttributeNode8;
    internal ModuleFlag AttributeNode9;
    internal ModuleFlag AttributeNode10;
    internal ModuleFlag AttributeNode11;
    internal ModuleFlag AttributeNode12;
    internal static string RootName;
    internal static readonly NamedIndexList AttributeNames;

    internal void ReadAttributes(ElementNode element)
    {
        int key = 16;

        // The parameter is replaced with the result of this call, so ContainerNode and all twelve
        // lookups run against that node rather than the one the caller passed.
        element = element.dcg(RootName, element.NamespaceURI);
        ContainerNode = element.dcg(TextLineFormatCollection.b("", key), element.NamespaceURI);

        // Each lookup passes 0 as its last argument. The returned int is cast to ModuleFlag with
        // no range check, so a number with no named member can land in a field.
        AttributeNode1 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode2 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode3 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode4 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode5 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode6 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode7 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode8 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode9 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode10 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode11 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
        AttributeNode12 = (ModuleFlag)element.dcg(AttributeNames, TextLineFormatCollection.b("", key), "", 0);
    }

    internal void WriteAttributes(ElementNode element)
    {
        int key = 19;

        // Same reassignment as in ReadAttributes, so the child and all twelve values go beneath
        // the node returned here.
        element = element.dch(RootName, element.NamespaceURI);
        if (ContainerNode != null)
        {
            element.AppendChild(ContainerNode);
        }

        // Casting each field back to int reverses the cast in ReadAttributes, so a read followed
        // by a write passes the same numbers through.
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode1);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode2);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode3);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode4);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode5);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode6);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode7);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode8);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode9);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode10);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode11);
        element.dch(AttributeNames, TextLineFormatCollection.b("", key), "", (int)AttributeNode12);
    }

    public LineFormatElement()
    {
    }

    /// <summary>
    /// Runs once, before the type's first use, so RootName and the twelve-entry AttributeNames list
    /// exist before any read or write.
    /// </summary>
    static LineFormatElement()
    {
        int key = 18;

        RootName = TextLineFormatCollection.b("", key);
        string[] names = new string[]
        {
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key),
            TextLineFormatCollection.b("", key)
        };
        AttributeNames = new NamedIndexList(names);
    }
}
