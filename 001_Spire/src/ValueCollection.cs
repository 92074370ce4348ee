/*
 * Exposes the inherited hwk.Values as an ICollection: CopyTo forwards to it, and the collection is
 * unsynchronized and locks on itself.
 */
using System;
using System.Collections;

internal sealed class ValueCollection : BaseCollection, ICollection
{
 internal ValueCollection(){}

 //
 // ICollection
 //

 public void CopyTo(Array array, int index)
 {
  hwk.Values.CopyTo(array, index);
 }

 bool ICollection.IsSynchronized
 {
  get{ return false; } 
 }

 object ICollection.SyncRoot
 {
  get{ return this; } 
 }
}
