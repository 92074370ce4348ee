// ArchivableObject: the base of the objects that read their values from an XmlElementNode and write them back to
// one (colour sections, style serializers, attribute bindings), written from its subclasses. Like ElementBase2,
// whose steps take an ElementNode, reading hands on from name to name until the one a subclass overrides; the last
// step keeps the child elements as parts (edh, ArchivableObject.Parts.cs). Writing hands on in the same way.
internal abstract partial class ArchivableObject
{
    internal virtual void Load(XmlElementNode node) { ReadXml(node); }
    internal virtual void ReadXml(XmlElementNode node) { ReadFrom(node); }
    internal virtual void ReadFrom(XmlElementNode node) { ReadAttributes(node); }
    internal virtual void ReadAttributes(XmlElementNode node) { ReadColorFormats(node); }
    internal virtual void ReadColorFormats(XmlElementNode node) { ProcessChildElements(node); }
    internal virtual void ProcessChildElements(XmlElementNode node) { edh.asmt(node); }

    internal virtual void __n5feceb66ffc86f38d952786c(XmlElementNode node) { WriteAttributes(node); }
    internal virtual void WriteAttributes(XmlElementNode node) { WriteColorFormats(node); }
    internal virtual void WriteColorFormats(XmlElementNode node) { }
}
