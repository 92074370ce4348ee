/*
 * Relation element whose header writing first makes three inherited dcl calls, each paired with
 * this element's NamespaceURI, and then lets the base class write its own header.
 */
using System.Xml;

internal class NamespaceDeclarationElement : RelationElement
{
    internal static readonly string DeclarationPrefix = Spire.Presentation.Collections.TextLineFormatCollection.b("a:bodyPr", 4);

    public NamespaceDeclarationElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void WriteHeader()
    {
        // These calls run before base.WriteHeader, so whatever they emit comes ahead of the base
        // header output.
        dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("thyr", 0), NamespaceURI);
        dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("keel", 0), NamespaceURI);
        dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("keer", 0), NamespaceURI);
        base.WriteHeader();
    }
}
