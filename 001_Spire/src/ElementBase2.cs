// ElementBase2: the base of the objects that read their values from an ElementNode and write them back to one.
// Written from its subclasses. Each subclass overrides one reading step and one writing step, under names that
// differ from class to class. Each name hands on to the next one below, so a caller that reads through Load, or
// writes through the first name, reaches the step that the subclass overrides.
internal abstract class ElementBase2
{
    // The element name a subclass sets for itself (the SmartArt connection list, ElementCollection).
    internal string edc;

    internal virtual void Load(ElementNode node) { __n6b86b273ff34fce19d6b804e(node); }
    internal virtual void __n6b86b273ff34fce19d6b804e(ElementNode node) { ReadXml(node); }
    internal virtual void ReadXml(ElementNode node) { Read(node); }
    internal virtual void Read(ElementNode node) { Setup(node); }
    internal virtual void Setup(ElementNode node) { Apply(node); }
    internal virtual void Apply(ElementNode node) { LoadItems(node); }
    internal virtual void LoadItems(ElementNode node) { ReadStyles(node); }
    internal virtual void ReadStyles(ElementNode node) { ReadAttributes(node); }
    internal virtual void ReadAttributes(ElementNode node) {  }

    internal virtual void __n5feceb66ffc86f38d952786c(ElementNode node) { WriteXml(node); }
    internal virtual void WriteXml(ElementNode node) { Write(node); }
    internal virtual void Write(ElementNode node) { Save(node); }
    internal virtual void Save(ElementNode node) { WriteStyles(node); }
    internal virtual void WriteStyles(ElementNode node) { WriteAttributes(node); }
    internal virtual void WriteAttributes(ElementNode node) {  }
}
