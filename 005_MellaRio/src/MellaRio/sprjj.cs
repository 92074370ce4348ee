/*
 * Builds an sprjj from an existing spruh, reusing its AppImplementation and Parent; a() returns
 * the cox font set in the constructor.
 */
using MellaRio.Core;
namespace MellaRio
{
	internal class sprjj : spruh
	{
		public override IFont a()
		{
			return cox;
		}

		public sprjj(spruh A_0)
			: base(A_0.AppImplementation, A_0.Parent)
		{
			A_0.h(this);
			cox = base.AppImplementation.a(A_0.a());
			c(-1);
			@as();
			d(A_0);
		}
	}
}
