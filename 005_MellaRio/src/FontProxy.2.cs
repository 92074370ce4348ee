/*
 * Wraps an existing font holder in a standalone copy: the constructor copies the source's state
 * and clones its font, and Font returns that clone.
 */
#pragma warning disable 1591
using MellaRio.Core;
internal partial class FontProxy : FontHolder
{
    public FontProxy(FontHolder source)
        : base((ParentContainer)source.AppImplementation, source.Parent)
    {
        source.CloneSourceTo(this);
        m_font = AppImplementation.CloneFont(source.Font);
        this.InitIDs(-1);
        Execute();
        this.Assign(source);
    }
    public override IFont Font
    {
        get
        {
            return m_font;
        }
    }
}
