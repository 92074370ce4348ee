internal partial class PrintOptions
{
    /// <summary>
    /// Plain value holder: each field has a getter and a setter that store the value as given,
    /// without validation, so a null is accepted and returned unchanged.
    /// </summary>
    private System.String reference;
    private System.String summary;
    private System.String footer;
    /// <summary>
    /// Pattern and alignment keep their enum's default value until their setters are called.
    /// </summary>
    private FillPattern3 pattern;
    private HorizontalAlignment2 alignment;

    internal System.String Reference()
    {
        return this.reference;
    }

    internal void SetReference(System.String value)
    {
        this.reference = value;
    }

    internal System.String Summary()
    {
        return this.summary;
    }

    internal void SetSummary(System.String value)
    {
        this.summary = value;
    }

    internal System.String Footer()
    {
        return this.footer;
    }

    internal void SetFooter(System.String value)
    {
        this.footer = value;
    }

    internal FillPattern3 Pattern()
    {
        return this.pattern;
    }

    internal void SetPattern(FillPattern3 value)
    {
        this.pattern = value;
    }

    internal HorizontalAlignment2 Alignment()
    {
        return this.alignment;
    }

    internal void SetAlignment(HorizontalAlignment2 value)
    {
        this.alignment = value;
    }
}
