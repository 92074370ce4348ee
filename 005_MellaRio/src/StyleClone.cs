/*
 * Builds a BorderWriter from another under the same AppContext and Parent, keeping the font that
 * uqb returns for the source's font.
 */
using MellaRio.Core;

internal class StyleClone : BorderWriter
{
private MellaRio.Core.IFont styleFont;

public StyleClone(BorderWriter range) : base((AppContext)range.AppImplementation, range.Parent)
{
range.__n7902699be42c8a8e46fbbb45(this);
styleFont = AppImplementation.uqb(range.__n5feceb66ffc86f38d952786c());
this.kqn(-1);
krr();
this.kqr(range);
}

public override MellaRio.Core.IFont __n5feceb66ffc86f38d952786c()
{
return styleFont;
}
}
