using System.Collections;

#pragma warning disable 1591

internal sealed class WrappedCollection : MetaCharacterMap, ICollection
	{
		internal WrappedCollection()
		{
		}

		public void CopyTo(System.Array A_0, int A_1)
		{
			entries.CopyTo(A_0, A_1);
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
