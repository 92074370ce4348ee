internal class ClonedFont : CellFormat
{
    #region //Constructors
    /// <summary>
    /// Shares the source format's application and parent, then stores a font obtained from the
    /// source's Font through the application.
    /// </summary>
    public ClonedFont(CellFormat format)
        : base((ApplicationCore)format.AppImplementation, format.Parent)
    {
        format.ᜇ(this);
        font = AppImplementation.ᜀ(format.Font);
        this.ᜂ(-1);
        ᜬ();
        this.ᜃ(format);
    }
    #endregion
    public override MellaRio.Core.IFont Font
    {
        get
        {
            // Returns the field set in the constructor instead of the base class font.
            return font;
        }
    }
}
