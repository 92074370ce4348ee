using MellaRio.Core;

/// <summary>
/// Represents a font owned by a child element and derived from its parent's font.
/// </summary>
internal class ChildFont : ParentNode
{
    /// <summary>
    /// Initializes a new instance of <see cref="ChildFont"/> class from the given parent.
    /// </summary>
    public ChildFont(ParentNode parent) : base((AppHost)parent.AppImplementation, parent.Parent)
    {
        // Registers this instance with the parent before any font work, so the child is attached
        // to its parent element first.
        parent.ᜇ(this);
        // The font comes from the parent's font, and the getter always returns this field.
        dfg = AppImplementation.ᜀ(parent.Font);
        this.ᜂ(-1);
        ᜬ();
        // Copies the parent's remaining settings last, after the font has been set.
        this.ᜃ(parent);
    }

    /// <summary>
    /// Gets the <see cref="IFont"/> object of this element.
    /// </summary>
    public override IFont Font
    {
        get
        {
            return dfg;
        }
    }
}
