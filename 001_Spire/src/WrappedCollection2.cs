/*
 * Adds ICollection to the inherited list base: CopyTo forwards to suu, and it reports no
 * synchronization and locks on itself.
 */
using System;
using System.Collections;

internal sealed class WrappedCollection2 : ListCollectionBase, ICollection
{
 internal WrappedCollection2(){}

 public void CopyTo(Array array, int index)
 {
  suu.CopyTo(array, index);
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
