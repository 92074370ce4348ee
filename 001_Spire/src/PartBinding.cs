/// <summary>
/// Holds the text settings of one part: a BorderStyle3 built from the constructor's three
/// arguments, exposed both as Content and as Layout, plus an order, a label and two alignments.
/// isPristine starts true and is cleared only when Order is set, not when the label or either
/// alignment changes.
/// </summary>
internal class PartBinding : ITextSettings
{
    private BorderStyle3 content;
    private int order;
    private string label;
    private TextAlignment primaryStyle;
    private TextAlignment secondaryStyle;
    internal bool isPristine;
    internal PartBinding(ChartData2 A_0, object A_1, RenderStage A_2)
    {
        this.isPristine = true;
        this.content = new BorderStyle3(A_0, A_1, A_2);
        this.order = 0;
        this.label = string.Empty;
        // Both frames of the new content start at FrameKind.None and both alignments at Center, so
        // a fresh binding has order 0 and an empty label.
        this.content.gqp().__n5feceb66ffc86f38d952786c(FrameKind.None);
        this.primaryStyle = TextAlignment.Center;
        this.secondaryStyle = TextAlignment.Center;
        this.content.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(FrameKind.None);
    }

    internal BorderStyle3 Content
    {
        get { return this.content; }
    }
    public ContentNode Layout
    {
        get { return this.content; }
    }
    public int Order
    {
        get { return this.order; }
        set
        {
            this.order = value;
            this.isPristine = false;
        }
    }
    public string Label
    {
        get { return this.label; }
        set { this.label = value; }
    }
    public TextAlignment PrimaryStyle
    {
        get { return this.primaryStyle; }
        set { this.primaryStyle = value; }
    }
    public TextAlignment SecondaryStyle
    {
        get { return this.secondaryStyle; }
        set { this.secondaryStyle = value; }
    }
    internal bool HasLabel
    {
        // False for the empty label the constructor sets.
        get { return this.label.Length > 0; }
    }
}
