// ExtendedXmlElement's steps under the names its callers of another version use (Point3DAttribute reads an attribute
// or its default through GetAttributeOrDefault, which is GetStringAttribute).
internal partial class ExtendedXmlElement
{
    public string GetAttributeOrDefault(string localName, string namespaceUri, string defaultValue)
    {
        return GetStringAttribute(localName, namespaceUri, defaultValue);
    }
}
