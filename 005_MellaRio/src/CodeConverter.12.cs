using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeConverter
{
internal static string ToRecordName(FunctionId2 id)
{
int key = 19;
switch (id)
{
case FunctionId2.Id0:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id1:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id2:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id3:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id4:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id5:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id6:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id7:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id8:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id9:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id10:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id11:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id12:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id13:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id14:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id15:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id16:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id17:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id18:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id19:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id20:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id21:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id22:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id23:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id24:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id25:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id26:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id27:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id28:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id29:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id30:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id31:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id32:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id33:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id34:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id35:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id36:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id37:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id38:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id39:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id40:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id41:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id42:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id43:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id44:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id45:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id46:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id47:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id48:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id49:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id50:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id51:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id52:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id53:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id54:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id55:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id56:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id57:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id58:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id59:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id60:
return RecordTableEnumerator.Decode("", key);
case FunctionId2.Id61:
return RecordTableEnumerator.Decode("", key);
default:
return RecordTableEnumerator.Decode("", key);
}
}

internal static RecordKind2 ParseRecordKind(string name)
{
int index;
if (name == null)
{
return RecordKind2.Kind25;
}
if (LookupTables.RecordKindIndex == null)
{
int key = 4;
Dictionary<string, int> table = new Dictionary<string, int>(27);
table.Add(RecordTableEnumerator.Decode("", key), 0);
table.Add(RecordTableEnumerator.Decode("", key), 1);
table.Add(RecordTableEnumerator.Decode("", key), 2);
table.Add(RecordTableEnumerator.Decode("", key), 3);
table.Add(RecordTableEnumerator.Decode("", key), 4);
table.Add(RecordTableEnumerator.Decode("", key), 5);
table.Add(RecordTableEnumerator.Decode("", key), 6);
table.Add(RecordTableEnumerator.Decode("", key), 7);
table.Add(RecordTableEnumerator.Decode("", key), 8);
table.Add(RecordTableEnumerator.Decode("", key), 9);
table.Add(RecordTableEnumerator.Decode("", key), 10);
table.Add(RecordTableEnumerator.Decode("", key), 11);
table.Add(RecordTableEnumerator.Decode("", key), 12);
table.Add(RecordTableEnumerator.Decode("", key), 13);
table.Add(RecordTableEnumerator.Decode("", key), 14);
table.Add(RecordTableEnumerator.Decode("", key), 15);
table.Add(RecordTableEnumerator.Decode("", key), 16);
table.Add(RecordTableEnumerator.Decode("", key), 17);
table.Add(RecordTableEnumerator.Decode("", key), 18);
table.Add(RecordTableEnumerator.Decode("", key), 19);
table.Add(RecordTableEnumerator.Decode("", key), 20);
table.Add(RecordTableEnumerator.Decode("", key), 21);
table.Add(RecordTableEnumerator.Decode("", key), 22);
table.Add(RecordTableEnumerator.Decode("", key), 23);
table.Add(RecordTableEnumerator.Decode("", key), 24);
table.Add(RecordTableEnumerator.Decode("", key), 25);
table.Add(RecordTableEnumerator.Decode("", key), 26);
LookupTables.RecordKindIndex = table;
}
if (!LookupTables.RecordKindIndex.TryGetValue(name, out index))
{
return RecordKind2.Kind25;
}
switch (index)
{
case 0:
return RecordKind2.Kind9;
case 1:
return RecordKind2.Kind10;
case 2:
return RecordKind2.Kind11;
case 3:
return RecordKind2.Kind12;
case 4:
return RecordKind2.Kind17;
case 5:
return RecordKind2.Kind18;
case 6:
return RecordKind2.Kind19;
case 7:
return RecordKind2.Kind20;
case 8:
return RecordKind2.Kind13;
case 9:
return RecordKind2.Kind14;
case 10:
return RecordKind2.Kind15;
case 11:
return RecordKind2.Kind16;
case 12:
return RecordKind2.Kind25;
case 13:
return RecordKind2.Kind0;
case 14:
return RecordKind2.Kind22;
case 15:
return RecordKind2.Kind8;
case 16:
return RecordKind2.Kind5;
case 17:
return RecordKind2.Kind3;
case 18:
return RecordKind2.Kind21;
case 19:
return RecordKind2.Kind23;
case 20:
return RecordKind2.Kind24;
case 21:
return RecordKind2.Kind2;
case 22:
return RecordKind2.Kind6;
case 23:
return RecordKind2.Kind4;
case 24:
return RecordKind2.Kind26;
case 25:
return RecordKind2.Kind7;
case 26:
return RecordKind2.Kind1;
default:
return RecordKind2.Kind25;
}
}
}
