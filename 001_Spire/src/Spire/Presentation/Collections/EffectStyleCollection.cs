/*
 * Exposes the inherited effect style list as a non-generic ICollection, with copying delegated to
 * bfby.
 */
using System;
using System.Collections;
namespace Spire.Presentation.Collections
{
	public sealed class EffectStyleCollection : EffectStyleList, ICollection
	{
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		public object SyncRoot
		{
			get
			{
				// Callers must lock on this object themselves.
				return this;
			}
		}
		internal EffectStyleCollection()
		{
		}
		public void CopyTo(Array array, int index)
		{
			bfby.CopyTo(array, index);
		}
	}
}
