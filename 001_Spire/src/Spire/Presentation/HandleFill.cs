/*
 * Fill provider that wraps a Handle, storing the result of the handle's Duplicate rather than the
 * caller's instance.
 */
using System;

namespace Spire.Presentation
{
	internal sealed class HandleFill : Spire.Presentation.FillProvider
	{
		private Handle target;

		public Handle Target()
		{
			return this.target;
		}

		/// <summary>
		/// Passing the handle already stored does nothing; any other value must be non-null or
		/// ArgumentNullException is thrown, so the constructor rejects null. Otherwise the stored
		/// handle is the result of Duplicate.
		/// </summary>
		public void SetTarget(Spire.Presentation.Handle A_0)
		{
			int a = 6;
			if (A_0 != this.target)
			{
				if (A_0 == null)
				{
					throw new System.ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", a));
				}
				this.target = A_0.Duplicate();
			}
		}

		public HandleFill(Spire.Presentation.Handle A_0)
		{
			this.SetTarget(A_0);
		}

		/// <summary>
		/// The new fill's constructor calls Duplicate on the target again, so the copy does not
		/// store the same handle object as the original.
		/// </summary>
		public override Spire.Presentation.FillProvider Copy()
		{
			return new Spire.Presentation.HandleFill(this.target);
		}
	}
}
