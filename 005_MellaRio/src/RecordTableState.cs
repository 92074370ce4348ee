/*
 * Holds the mutable state of one record table: caption strings, several ArrayList and Hashtable
 * collections, and the RecordContext given at construction. ApplyRewrite and ApplyTransform walk
 * Lookup and rewrite each CellRecord3's okl through LayoutMath. RemoveStaleRecords empties Lookup
 * and prunes matching FormatEntry items. SyncRange drops one FormulaRef from Entries that matches
 * a cell's fhr bounds.
 */
using System;
using System.Collections;
internal partial class RecordTableState
{
 internal RecordContext Context;
 internal string Title;
 internal string Prefix;
 internal string Label;
 internal string Footer;
 internal string Caption;
 internal bool IsDirty;
 internal SettingsStore Options=new SettingsStore();
 internal ArrayList Pending=new ArrayList();
 internal ArrayList Rows=new ArrayList();
 internal ArrayList Entries=new ArrayList();
 internal ArrayList Columns=new ArrayList();
 internal ArrayList Items=new ArrayList();
 internal ArrayList Buffer=new ArrayList(1);
 internal ArrayList Removed=new ArrayList();
 internal ArrayList Queue=new ArrayList();
 internal ArrayList Snapshots=new ArrayList();
 internal ArrayList Groups=new ArrayList();
 internal ArrayList Marks=new ArrayList();
 internal System.Collections.Hashtable Lookup=new System.Collections.Hashtable();
 internal System.Collections.Hashtable Cache=new System.Collections.Hashtable();
 internal string Source;
 internal RecordTableState(RecordContext context)
 {
  Context=context;
 }
 internal bool HasPendingItems()
 {
  // Only Queue is checked; entries in Pending do not count as pending here.
  if(Queue.Count>0)
  {
   return true;
  }
  return false;
 }
 internal void ApplyRewrite(int first,int second)
 {
  // Values are changed in place and no keys are added or removed, so the Hashtable enumerator
  // stays valid during the walk.
  System.Collections.IDictionaryEnumerator enumerator=Lookup.GetEnumerator();
  CellRecord3 record=null;
  while(enumerator.MoveNext())
  {
   record=(CellRecord3)enumerator.Value;
   if(record==null)
   {
    continue;
   }
   CellRange3 range=XmlHelper.aloc(record.okl);
   bool changed=false;
   // Each non-null record's okl is parsed with aloc, passed through rco with first and second, and
   // written back with alnw; null values in Lookup are skipped.
   range=LayoutMath.rco(range,first,second,ref changed);
   record.okl=XmlHelper.alnw(range);
  }
 }
 internal void ApplyTransform(int first,int second)
 {
  System.Collections.IDictionaryEnumerator enumerator=Lookup.GetEnumerator();
  CellRecord3 record=null;
  while(enumerator.MoveNext())
  {
   record=(CellRecord3)enumerator.Value;
   if(record==null)
   {
    continue;
   }
   CellRange3 range=XmlHelper.aloc(record.okl);
   bool changed=false;
   // Same parse, adjust and write-back round trip as ApplyRewrite, but through rcn.
   range=LayoutMath.rcn(range,first,second,ref changed);
   record.okl=XmlHelper.alnw(range);
  }
 }
 internal void RemoveStaleRecords()
 {
  System.Collections.IDictionaryEnumerator enumerator=Lookup.GetEnumerator();
  CellRecord3 record=null;
  while(enumerator.MoveNext())
  {
   record=(CellRecord3)enumerator.Value;
   if(record!=null)
   {
    CellRange3 range=XmlHelper.aloc(record.okl);
    int position=range.acpk;
    if(record.okm!=null)
    {
     int offset=XmlHelper.alpm(record.okm);
     position-=offset+1;
    }
   }
  }
  // Lookup is emptied completely, so later ApplyRewrite or ApplyTransform calls find no records
  // until it is refilled.
  Lookup.Clear();
  // Matches are collected first and removed afterwards, because removing from Items while indexing
  // up to the fixed itemCount would skip entries or run past the end.
  System.Collections.ArrayList matches=new ArrayList();
  int itemCount=Items.Count;
  int index=0;
  while(index<itemCount)
  {
   FormatEntry entry=(FormatEntry)Items[index];
   if(entry.aaiw==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12))
   {
    matches.Add(entry);
   }
   index++;
  }
  int matchCount=matches.Count;
  for(int i=0;i<matchCount;i++)
  {
   object match=matches[i];
   Items.Remove(match);
  }
  Context.kug().adyk.hlv();
 }
 internal void SyncRange(CellObject cell)
 {
  if(cell.fhr==null)
  {
   return;
  }
  // A value of -1 marks an absent bound, and the method returns early when both bounds are absent.
  int startIndex=-1;
  int endIndex=-1;
  if(cell.fhr.alsd!=null)
  {
   startIndex=XmlHelper.alqn(cell.fhr.alsd);
  }
  if(cell.fhr.alse!=null)
  {
   endIndex=XmlHelper.alqn(cell.fhr.alse);
  }
  if(startIndex==-1&&endIndex==-1)
  {
   return;
  }
  FormulaRef found=null;
  System.Collections.IEnumerator enumerator=Entries.GetEnumerator();
  try
  {
   while(enumerator.MoveNext())
   {
    object current=enumerator.Current;
    FormulaRef reference=(FormulaRef)current;
    // Every reference whose awqr matches either bound overwrites found, so the last match wins.
    // For example, with matches at positions 0 and 3, only the one at 3 is removed.
    if(reference.awqr==XmlHelper.alpk(startIndex))
    {
     found=reference;
     continue;
    }
    if(!(reference.awqr==XmlHelper.alpk(endIndex)))
    {
     continue;
    }
    found=reference;
   }
  }
  finally
  {
   // The enumerator is disposed only when it implements IDisposable, as foreach would do.
   System.IDisposable disposable=enumerator as IDisposable;
   if(disposable!=null)
   {
    disposable.Dispose();
   }
  }
  if(found!=null)
  {
   Entries.Remove(found);
  }
 }
}
