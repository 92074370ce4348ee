// SerializerBase: the base of the objects that read themselves from an ElementNode and write themselves into one
// (LayoutSerializer, ListAttributeSerializer, PageSettings2, ChildHolder2). Written from its subclasses: a caller
// reads through Load, which reads the attributes, which ends in the base's own read step pwb (LoadCommon); it writes through
// Save, which writes the attributes, which ends in the base's own write step (__n5feceb66ffc86f38d952786c). A
// subclass overrides one step of each chain and calls the base's end step; the base itself holds nothing to read
// or write.
internal abstract class SerializerBase
{
    internal virtual void Load(ElementNode node) { ReadAttributes(node); }
    internal virtual void ReadAttributes(ElementNode node) { pwb(node); }
    internal virtual void pwb(ElementNode node) { }
    internal void LoadCommon(ElementNode node) { pwb(node); }

    internal virtual void Save(ElementNode node) { WriteAttributes(node); }
    internal virtual void WriteAttributes(ElementNode node) { __n5feceb66ffc86f38d952786c(node); }
    internal virtual void __n5feceb66ffc86f38d952786c(ElementNode node) { }
}
