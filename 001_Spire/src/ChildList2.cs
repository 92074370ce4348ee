/*
 * Keeps one ChildItem per node that dck returns from an ElementNode. When writing, it hands each
 * item, in list order, a node that dch returns from the target element.
 */
using System.Collections;
internal class ChildList2 : ElementBase2, System.Collections.IEnumerable {
    internal override void Load(ElementNode A_0) {
        ElementNode[] nodes = A_0.dck("", "");
        // Clearing first makes Load replace the list, so loading twice leaves no duplicate items.
        this.items.Clear();
        foreach (ElementNode node in nodes) {
            this.items.Add(new ChildItem(node));
        }
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0) {
        if (this.Count == 0) {
            return;
        }
        foreach (ChildItem item in this) {
            ElementNode child = A_0.dch("", "");
            item.aool(child);
        }
    }
    public int Count {
        get { return this.items.Count; }
    }
    public ChildItem this[int index] {
        // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the ArrayList.
        get { return ((ChildItem)this.items[index]); }
    }
    internal int Add(ChildItem A_0) {
        return this.items.Add(A_0);
    }
    public System.Collections.IEnumerator GetEnumerator() {
        return this.items.GetEnumerator();
    }
    private System.Collections.ArrayList items = new System.Collections.ArrayList();
}
