/// <summary>
/// Abstract node that keeps its parent under a fixed key in the keyed storage inherited from
/// ElementSnapshot; CopyFrom copies another node's stored entries into this one.
/// </summary>
internal abstract class NodeBase : ElementSnapshot {
    private const int ParentKey = 9999;

    [System.Runtime.CompilerServices.SpecialName]
    internal NodeBase get_Parent() {
        // When method_21 is false for ParentKey, the node is treated as its own parent, so a root
        // returns itself instead of null.
        if (!method_21(ParentKey)) {
            return this;
        }

        return (NodeBase)method_52(ParentKey);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void set_Parent(NodeBase parent) {
        vmethod_15(ParentKey, parent);
    }

    internal NodeBase() {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public NodeBase(IBindingHost host) : base(host) {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public NodeBase(IBindingHost host, Document document) : base(host, document) {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public NodeBase(EffectHost effectHost, int index) : base(effectHost, index) {
    }

    internal void CopyFrom(NodeBase source) {
        // Walks the source by index, turns each index into a key with method_40, then writes that
        // key's value here through vmethod_15.
        for (int i = 0; i < source.method_6(); i++) {
            int key = source.method_40(i);
            vmethod_15(key, source.method_13(key));
        }
    }
}
