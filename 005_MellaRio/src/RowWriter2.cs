/*
 * Keeps a list of CellStyle5 records tied to one SheetContext3 and hands back the index where a
 * given style lives, reusing a matching entry where it can. AddOrMerge picks its path from the
 * style's apbw() value, its context and whether apbl() is empty. It may replace an entry that has
 * the same apbl(), or append a copy plus a child entry whose apbs() index points back at it.
 * BuildRecords lays out 21 fixed records and adds five CellData3 entries to context.tbm(). The
 * lookups that read slot 15 and scan from 16 need at least that many entries first.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class RowWriter2 : CollectionBase
{
/// <summary>
/// Every record this list creates is built with this context, so copies from other contexts end up
/// belonging to this sheet.
/// </summary>
private SheetContext3 context;
internal RowWriter2(SheetContext3 sheetContext)
{
context = sheetContext;
}
public CellStyle5 this[int index]
{
get
{
return (CellStyle5)InnerList[index];
}
set
{
InnerList[index]=value;
}
}
/// <summary>
/// Linear scan that returns the first entry whose apbl() equals name, or null when none matches or
/// the list is empty.
/// </summary>
internal CellStyle5 this[string name]
{
get
{
for(int i=0;i<Count;i++)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if(record.apbl()==name)
{
return record;
}
}
return null;
}
}
internal int Append(CellStyle5 style)
{
InnerList.Add(style);
return Count-1;
}
/// <summary>
/// Walks from the end down to index 16, so the fixed entries 0 to 15 are never returned; the result
/// is -1 when no higher entry matches.
/// </summary>
internal int LastIndexOf(CellStyle5 style)
{
for(int i=(InnerList.Count-1);i>=16;i--)
{
if(style.apbs((CellStyle5)InnerList[i]))
{
return i;
}
}
return -1;
}

public int AddOrMerge(CellStyle5 style)
{
if(style.apbw()>0&&style.apbw()!=4095)
{
// For the same context, only entries after the index apbw() names are searched; for example,
// apbw() of 3 starts the scan at 4.
if(style.apbr()==context)
{
for(int i=style.apbw()+1;i<InnerList.Count;i++)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if(style==record||(style.apbw()==record.apbw()&&style.apbs(record)))
{
return i;
}
}
CellStyle5 copy=new CellStyle5(context);
copy.apbm(style);
InnerList.Add(copy);
return InnerList.Count-1;
}
// For a style from another context, its parent is fetched from that context's tea() at apbw() and
// then matched here by apbl(), not by position.
CellStyle5 parent=style.apbr().tea()[style.apbw()];
bool found=false;
int index=0;
for(;index<InnerList.Count;index++)
{
CellStyle5 record=(CellStyle5)InnerList[index];
if((record!=null)&&(record.apbl()==parent.apbl()))
{
found=true;
break;
}
}
// If the parent sits at 7, the search resumes at 8 for an entry whose apbw() is 7; failing that, a
// copy is appended with apbs(7).
if(found)
{
int parentIndex=index;
for(index++;index<InnerList.Count;index++)
{
CellStyle5 record=(CellStyle5)InnerList[index];
if(style==record||(record.apbw()==parentIndex&&style.apbs(record)))
{
return index;
}
}
CellStyle5 child=new CellStyle5(context);
child.apbm(style);
child.apbs(parentIndex);
InnerList.Add(child);
return InnerList.Count-1;
}
// When the parent is absent, a parent copy and then a child pointing at it are appended; with 21
// entries they land at 21 and 22, and 22 is returned.
CellStyle5 parentCopy=new CellStyle5(context);
parentCopy.apbm(parent);
parentCopy.apbj(parent.apbl());
parentCopy.apbv(false);
InnerList.Add(parentCopy);
CellStyle5 childCopy=new CellStyle5(context);
childCopy.apbm(style);
childCopy.apbv(true);
childCopy.apbs(InnerList.Count-1);
InnerList.Add(childCopy);
return InnerList.Count-1;
}
// For an unnamed style, slot 15 is tried first, then entries from the end down to 16 whose apbw()
// is 0.
if(string.IsNullOrEmpty(style.apbl()))
{
if(style.apbs((CellStyle5)InnerList[15]))
{
return 15;
}
for(int i=InnerList.Count-1;i>=16;i--)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if(record.apbw()==0&&style.apbs(record))
{
return i;
}
}
CellStyle5 copy=new CellStyle5(context);
copy.apbm(style);
InnerList.Add(copy);
return InnerList.Count-1;
}
// For a named style, the first entry matching by reference or apbl() is overwritten with the
// caller's own instance.
bool matched=false;
int position=0;
for(;position<InnerList.Count;position++)
{
CellStyle5 record=(CellStyle5)InnerList[position];
if((record!=null)&&(record==style||record.apbl()==style.apbl()))
{
if(record!=style)
{
InnerList[position]=style;
}
matched=true;
break;
}
}
// With no named match, the style itself is appended, followed by a child whose apbs() is the
// style's new index; the child's index is returned.
if(!matched)
{
style.apbv(false);
InnerList.Add(style);
CellStyle5 child=new CellStyle5(context);
child.apbm(style);
child.apbv(true);
child.apbj(0);
child.apbs(InnerList.Count-1);
InnerList.Add(child);
return InnerList.Count-1;
}
int styleIndex=position;
style.apbv(true);
// oldKind is taken from apcb() before the search and passed to each apbj comparison; on the
// new-child path it is written back through apbj before returning.
byte oldKind=style.apcb();
for(position++;position<InnerList.Count;position++)
{
CellStyle5 record=(CellStyle5)InnerList[position];
if((record!=null)&&record.apbw()==styleIndex&&record.apbj(style,oldKind))
{
style.apbv(false);
return position;
}
}
CellStyle5 newChild=new CellStyle5(context);
newChild.apbm(style);
newChild.apbv(true);
newChild.apbj(0);
newChild.apbs(styleIndex);
InnerList.Add(newChild);
style.apbv(false);
style.apbj(oldKind);
return InnerList.Count-1;
}

/// <summary>
/// Overwrites the first entry matching by reference or apbl() and returns its index; otherwise
/// appends.
/// </summary>
internal int SetOrAppend(CellStyle5 style)
{
style.apbv(false);
for(int i=0;i<InnerList.Count;i++)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if((record!=null)&&(record==style||record.apbl()==style.apbl()))
{
InnerList[i]=style;
return i;
}
}
InnerList.Add(style);
return Count-1;
}
internal int Upsert(CellStyle5 style)
{
style.apbv(false);
for(int i=0;i<InnerList.Count;i++)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if((record!=null)&&(record==style||record.apbl()==style.apbl()))
{
InnerList[i]=style;
return i;
}
}
InnerList.Add(style);
return Count-1;
}

/// <summary>
/// Unlike SetOrAppend, the existing match is left in place; InnerList.Add returns the appended
/// index.
/// </summary>
internal int FindOrAddByName(CellStyle5 style)
{
style.apbv(false);
for(int i=0;i<InnerList.Count;i++)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if((record!=null)&&(record==style||record.apbl()==style.apbl()))
{
return i;
}
}
return InnerList.Add(style);
}

/// <summary>
/// Searches only after parentIndex; apbv(true) is applied to the style during the search, and
/// oldFlag is written back after a new record is appended.
/// </summary>
internal int FindOrAddAt(CellStyle5 style,int parentIndex)
{
bool oldFlag=style.apbu();
style.apbv(true);
for(int i=parentIndex+1;i<Count;i++)
{
CellStyle5 record=(CellStyle5)InnerList[i];
if(style==record||(record.apbw()==parentIndex&&style.apbs(record)))
{
return i;
}
}
CellStyle5 record2=new CellStyle5(context);
record2.apbm(style);
record2.apbs(parentIndex);
InnerList.Add(record2);
style.apbv(oldFlag);
return Count-1;
}
/// <summary>
/// Each source entry is copied into a new record under this list's context, with its apbl() passed
/// to apbj, and appended after existing entries.
/// </summary>
internal void CopyFrom(RowWriter2 source)
{
for(int i=0;i<source.Count;i++)
{
CellStyle5 record=new CellStyle5(context);
CellStyle5 sourceRecord=(CellStyle5)source.InnerList[i];
record.apbm(sourceRecord);
record.apbj(sourceRecord.apbl());
InnerList.Add(record);
}
}
internal void InitializeColumns()
{
for(int i=0;i<5;i++)
{
CellData3 externsheet=new CellData3(context,null,false);
externsheet.SetIndex(i);
context.tbm().Add(externsheet);
}
}
internal int AddCell(CellStyle5 style)
{
style.apbv(false);
InnerList.Add(style);
return Count-1;
}
/// <summary>
/// Entries land at index 0, then 1 to 2, 3 to 4 and 5 to 20; f equal to 10 becomes index 15, the
/// slot AddOrMerge checks for unnamed styles.
/// </summary>
internal void BuildRecords()
{
for(int i=0;i<5;i++)
{
CellData3 externsheet=new CellData3(context,null,false);
externsheet.SetIndex(i);
context.tbm().Add(externsheet);
}
CellStyle5 record;
record=new CellStyle5(context);
record.apbv(false);
record.apbj(RecordTableEnumerator.b("",17));
record.apcl().SetIndex(0);
record.apcb(0);
record.apbj(252);
InnerList.Add(record);
for(int d=0;d<2;d++)
{
record=new CellStyle5(context);
record.apbv(false);
record.apcl().SetIndex(1);
record.apcb(0);
record.apbj(8);
InnerList.Add(record);
}
for(int e=0;e<2;e++)
{
record=new CellStyle5(context);
record.apbv(false);
record.apcl().SetIndex(2);
record.apcb(0);
record.apbj(8);
InnerList.Add(record);
}
for(int f=0;f<16;f++)
{
record=new CellStyle5(context);
record.apcl().SetIndex(0);
if(f!=10)
{
record.apbv(false);
}
else
{
record.apbv(true);
}
if(f==10)
{
record.apbj(0);
}
else if(f==11)
{
record.apcb(9);
record.apbj(RecordTableEnumerator.b("",17));
record.apbj(4);
}
else if(f==12)
{
record.apcb(44);
record.apbj(RecordTableEnumerator.b("",17));
record.apbj(4);
}
else if(f==13)
{
record.apcb(42);
record.apbj(RecordTableEnumerator.b("",17));
record.apbj(4);
}
else if(f==14)
{
record.apcb(43);
record.apbj(RecordTableEnumerator.b("",17));
record.apbj(4);
}
else if(f==15)
{
record.apcb(41);
record.apbj(RecordTableEnumerator.b("",17));
record.apbj(4);
}
else
{
record.apbj(8);
}
InnerList.Add(record);
}
// Each built record with a non-empty apbn() is handed to context.tcy().xoy.
for(int i=0;i<InnerList.Count;i++)
{
record=(CellStyle5)InnerList[i];
if(!string.IsNullOrEmpty(record.apbn()))
{
context.tcy().xoy(record);
}
}
}
}
