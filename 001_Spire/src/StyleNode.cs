internal partial class StyleNode : ElementBase2 {
    /// <summary>
    /// Loading gives effectDag the whole element but gives textFormat only what dcg returns, while
    /// writing gives both of them the element itself.
    /// </summary>
    internal override void Load(ElementNode A_0) {
        this.effectDag.bezd(A_0);
        this.textFormat.chj(A_0.dcg("", ""));
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0) {
        this.effectDag.beze(A_0);
        A_0.__nd4735e3a265e16eee03f5971("", "");
        this.textFormat.chj(A_0, "");
    }
    /// <summary>
    /// Both parts are built with a null argument when the object is created, so they exist before
    /// either method runs.
    /// </summary>
    internal Spire.Presentation.Drawing.EffectDag effectDag = new Spire.Presentation.Drawing.EffectDag(null);
    internal Spire.Presentation.TextLineFormat textFormat = new Spire.Presentation.TextLineFormat(null);
}
