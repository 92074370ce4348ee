/*
 * Passes its context and owner straight to the StyleCollection base and adds nothing.
 */
using MellaRio.Core;

internal class BoundExporter : StyleCollection
{
	internal BoundExporter(ContextSource context, object owner) : base(context, owner)
	{
	}
}
