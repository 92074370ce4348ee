/*
 * Defines a DocumentElement subtype whose constructor only forwards both arguments to the base.
 */
namespace MellaRio
{
	internal class ForwardingHandler : DocumentElement
	{
		internal ForwardingHandler(HandlerInfo control, object owner)
			: base(control, owner)
		{
		}
	}
}
