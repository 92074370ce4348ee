/*
 * Passes its constructor arguments to XmlElementBase and keeps one static read-only label set at
 * type load.
 */
using System.Xml;

class DefaultLabelHolder : XmlElementBase
{
    public DefaultLabelHolder(string name, string kind, string value, XmlDocument document)
        : base(name, kind, value, document)
    {
    }
    static DefaultLabelHolder()
    {
        DefaultLabel = "";
    }
    internal static readonly string DefaultLabel;
}
