/*
 * Wraps an XML element node created through the base constructor and carries two static name
 * strings that the static constructor sets once.
 */
using System.Xml;

internal class NameElement : XmlElementBase
{
    internal static readonly string PrimaryName;
    
    internal static readonly string SecondaryName;
    
    public NameElement(string prefix, string localName, string namespaceUri, XmlDocument document)        : 
            base(prefix, localName, namespaceUri, document)
    {
    }
    
    static NameElement()
    {
        PrimaryName = "";
        SecondaryName = "";
    }
}
