/*
 * Exposes the inherited entries through ICollection, where copying and enumeration go straight to
 * entries. It reports itself unsynchronized and uses itself as SyncRoot.
 */
using System.Collections;

#pragma warning disable 1591

internal sealed class WrappedCollection : MetaCharacterMap, ICollection
	{
		internal WrappedCollection()
		{
		}

		public void CopyTo(System.Array array, int index)
		{
			entries.CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}

		new public IEnumerator GetEnumerator()
		{
			return entries.GetEnumerator();
		}
	}
