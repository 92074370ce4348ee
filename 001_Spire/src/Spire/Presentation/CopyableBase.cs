/*
 * Bridges ICloneable to a typed copy: Clone returns whatever the subclass's CreateCopy builds.
 */
using System;

namespace Spire.Presentation
{
	internal abstract class CopyableBase : System.ICloneable
	{
		public abstract Spire.Presentation.CopyableBase CreateCopy();

		public object Clone()
		{
			return this.CreateCopy();
		}

		protected CopyableBase()
		{
		}
	}
}
