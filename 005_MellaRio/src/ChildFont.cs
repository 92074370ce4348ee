/*
 * Creates a format from a parent format and keeps a font obtained through the parent's font.
 */
using MellaRio.Core;

internal class ChildFont : ExtendedFormat
{
public ChildFont(ExtendedFormat parentFormat) : base((ParentContainer)parentFormat.AppImplementation, parentFormat.Parent)
{
parentFormat.ᜇ(this);
this.font = AppImplementation.ᜀ(parentFormat.ᜀ());
this.ᜂ(-1);
this.ᜬ();
this.ᜃ(parentFormat);
}
/// <summary>
/// Returns the font stored by the constructor rather than asking the parent format.
/// </summary>
public override IFont ᜀ()
{
return font;
}
}
