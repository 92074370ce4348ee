internal class AttributeNode : ElementBase2 {
    internal string prefix;
    internal string value;
    internal int position;
    internal AttributeNode(ElementNode node) {
        this.prefix = "";
        this.value = "";
        Load(node);
    }
    internal override void Load(ElementNode A_0) {
        this.prefix = A_0.dcg("", "", "");
        this.value = A_0.GetAttribute("", "");
        this.position = A_0.dcg("", "", 0);
        base.Load(A_0);
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0) {
        A_0.dcg("", "", this.prefix, "");
        A_0.dch("", "", this.value);
        A_0.dcg("", "", this.position, 0);
        base.__n5feceb66ffc86f38d952786c(A_0);
    }
}
