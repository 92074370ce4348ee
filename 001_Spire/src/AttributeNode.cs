/// <summary>
/// Keeps a prefix, value and position for an ElementNode: Load reads them and
/// __n5feceb66ffc86f38d952786c writes them back, each then handing the element to the base class.
/// </summary>
internal class AttributeNode : ElementBase2 {
    internal string prefix;
    internal string value;
    internal int position;
    /// <summary>
    /// Both strings start empty, so they hold a non-null value before Load assigns them.
    /// </summary>
    internal AttributeNode(ElementNode node) {
        this.prefix = "";
        this.value = "";
        Load(node);
    }
    internal override void Load(ElementNode element) {
        this.prefix = element.dcg("", "", "");
        this.value = element.GetAttribute("", "");
        this.position = element.dcg("", "", 0);
        base.Load(element);
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode element) {
        element.dcg("", "", this.prefix, "");
        element.dch("", "", this.value);
        element.dcg("", "", this.position, 0);
        base.__n5feceb66ffc86f38d952786c(element);
    }
}
