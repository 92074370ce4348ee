/*
 * Exposes NodeList3's Nodes through ICollection, reporting it as not synchronized and using the
 * collection itself as the lock object.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal class UnsynchronizedCollection : NodeList3, ICollection
{

    internal UnsynchronizedCollection()
    {
    }

    public void CopyTo(Array array, int index)
    {
        // Delegates to Nodes.CopyTo, so bounds and element-type errors come from that call.
        Nodes.CopyTo(array, index);
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    object ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }
}
