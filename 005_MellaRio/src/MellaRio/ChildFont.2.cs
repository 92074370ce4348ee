/*
 * An app object built from another, sharing its implementation and parent, whose font comes from
 * passing the source object's font through the implementation.
 */
using MellaRio.Core;

namespace MellaRio
{
	internal class ChildFont : AppObject
	{
		public ChildFont(AppObject A_0)
			: base(A_0.AppImplementation, A_0.Parent)
		{
			A_0.ᜇ(this);
			dht = AppImplementation.ᜀ(A_0.GetFont());
			ᜂ(-1);
			ᜬ();
			ᜃ(A_0);
		}

		public override IFont GetFont()
		{
			return dht;
		}
	}
}
