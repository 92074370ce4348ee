/*
 * Returns the positions of cached items whose payload falls in one group: date payloads are
 * compared on the date part the grouping's kind selects, and int or double payloads against the
 * numeric range in the key's text, with positions kept in cache order.
 */
using System;
using System.Collections;

partial class SheetRecordWriter2
{
private ArrayList MatchDates( int index, BlockNode node, CellKey2 key)
{
 ArrayList m = new ArrayList( );
for ( int obj = 0; obj < node.Cache.Items.Count; obj++)
{
object k = node.Cache.Items[obj];
// Every cache item must be a StateHolder or this cast throws; payloads that are not DateTime, int
// or double add nothing.
StateHolder holder = (StateHolder)k;
if (holder.Payload is DateTime)
{
DateTime d = (DateTime)holder.Payload;
int last = node.Cache.Grouping.GroupItems.Count - 1;
switch (node.Cache.Grouping.Kind) 
{
case FilterOperator.Seconds:
// For these time parts the first and last group positions never match; position n stands for value
// n-1, so index 1 matches second 0.
if (index != 0 && index != last)
if (( d.Second) == (index - 1))
{
m.Add(obj);}
break;
case FilterOperator.Minutes:
if (index != 0 && index != last)
if (( d.Minute) == (index - 1))
{
m.Add(obj);}
break;
case FilterOperator.Hours:
if (index != 0 && index != last)
if (( d.Hour) == (index - 1))
{
m.Add(obj);}
break;
case FilterOperator.Days:
if (index != 0 && index != last)
if (( new DateTime(2000, d.Month, d.Day).DayOfYear) == (index))
{
m.Add(obj);}
break;
case FilterOperator.Months:
if (index >= 1 && index <= 12)
if (( d.Month) == (index))
{m.Add(obj);}
break;
case FilterOperator.Quarters:
switch(index)
{
case 1:
if (d.Month >= 1 && d.Month <= 3)
{m.Add(obj);}
break;
case 2:
if (d.Month >= 4 && d.Month <= 6)
{m.Add(obj);}
break;
case 3:
if (d.Month >= 7 && d.Month <= 9)
{m.Add(obj);}
break;
case 4:
if (d.Month >= 10 && d.Month <= 12)
{m.Add(obj);}
break;
}
break;
case FilterOperator.Years:
if (index != 0 && index != last)
{
// The year is read from the first four characters of the key's text rather than derived from
// index.
string b = (string)key.GetValue( );
int i = ValueFormatter.ParseInt(b.Substring(0,4));
if (d.Year == (i))
{m.Add(obj);}
}
break;
}
}
else if (holder.Payload is int || holder.Payload is double)
{
double c = 0d;
if ((holder.Payload is int))
c= (int)holder.Payload;
else
c= (double)holder.Payload;
// A '<' key matches values below its bound; a key with no '-' matches values above the bound
// after its first character; otherwise "f-e" matches f through e inclusive.
if ((key.GetValue().ToString().IndexOf('<') != -1))
{
double a = ValueFormatter.ParseNumber(key.GetValue().ToString().Substring(1));
if (!(c >= a))
m.Add(obj);}
else if ((key.GetValue().ToString().IndexOf('-') == -1))
{
double a = ValueFormatter.ParseNumber(key.GetValue().ToString().Substring(1));
if (!(c <= a))
m.Add(obj);}
else
{
// Searching from position 1 skips a leading minus, so "-5-10" gives dash 2 and the range -5
// through 10.
int dash = key.GetValue().ToString().IndexOf('-', 1);
double f = ValueFormatter.ParseNumber(key.GetValue().ToString().Substring(0, dash));
double e = ValueFormatter.ParseNumber(key.GetValue().ToString().Substring(dash + 1));
if (!(c < f) && !(c > e))
m.Add(obj);
}
}
}
return m;
}
}
