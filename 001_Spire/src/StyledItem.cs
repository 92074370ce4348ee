/// <summary>
/// Holds display settings for one item: an enabled flag, a font, an order number, a label, format,
/// data-binding and brush settings, plus a source document. The document-taking constructor stores
/// that document and seeds the font from a chained call on it. The order-only constructor leaves
/// the document and the font null. Both constructors start the item disabled, and the label,
/// format, data binding and brush settings stay null until their setters run. Setters assign
/// without checks. The explicit IStyledItem methods forward to the public getters, so interface
/// callers and direct callers read the same fields.
/// </summary>
internal class StyledItem : IStyledItem {
    private SourceDocument source;
    private bool enabled;
    private System.Drawing.Font font;
    private int order;
    private string label;
    private BulletShape formatSettings;
    private DataSeries dataBinding;
    private BrushSettings brushSettings;

    internal StyledItem(SourceDocument document, int order) {
        this.source = document;
        this.order = order;
        this.font = document.ᜃ().ᜂ();
        this.enabled = false;
    }

    internal StyledItem(int order) {
        this.order = order;
        this.enabled = false;
    }

    public bool Enabled() {
        return this.enabled;
    }

    bool IStyledItem.IsEnabled() {
        return this.Enabled();
    }

    public void SetEnabled(bool value) {
        this.enabled = value;
    }

    public System.Drawing.Font Font() {
        return this.font;
    }

    System.Drawing.Font IStyledItem.GetFont() {
        return this.Font();
    }

    public void SetFont(System.Drawing.Font value) {
        this.font = value;
    }

    public int Order() {
        return this.order;
    }

    int IStyledItem.GetOrder() {
        return this.Order();
    }

    public void SetOrder(int value) {
        this.order = value;
    }

    internal string Label() {
        return this.label;
    }

    internal void SetLabel(string value) {
        this.label = value;
    }

    internal BulletShape FormatSettings() {
        return this.formatSettings;
    }

    internal void SetFormatSettings(BulletShape value) {
        this.formatSettings = value;
    }

    internal DataSeries DataBinding() {
        return this.dataBinding;
    }

    internal void SetDataBinding(DataSeries value) {
        this.dataBinding = value;
    }

    internal BrushSettings BrushSettings() {
        return this.brushSettings;
    }

    internal void SetBrushSettings(BrushSettings value) {
        this.brushSettings = value;
    }
}
