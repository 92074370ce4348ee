internal class ConditionalRuleBlock
{
internal CellRecord11 record;
internal EntryCollection entries;
internal RecordWriter7 reader;
internal int id;
internal byte[] rawData;
internal int stage = -1;
internal ConditionalRuleBlock(int id, CellRecord11 record, int stage)
{
this.id = id;
this.record = record;
switch (record.xua)
{
case ScriptArea.Cell:
case ScriptArea.Range:
LoadEntries();
this.stage = stage;
return;
case ScriptArea.Header:
case ScriptArea.Footer:
case ScriptArea.Note:
return;
}
LoadEntries();
rawData = record.xuq();
if (rawData != null)
{
this.stage = stage;
}
}
internal bool HasRemainingChunks
{
get
{
if (stage > -1)
{
return stage < 3;
}
return false;
}
}
internal bool IsComplete
{
get
{
if (entries != null)
{
return true;
}
ScriptArea kind = record.xua;
if (kind == ScriptArea.Cell || kind == ScriptArea.Range)
{
return false;
}
return true;
}
}
internal int GetSize
{
get
{
int size = 4;
if (reader != null)
{
size += reader.fyu();
}
if (entries != null)
{
size += 8 + ListPacket.ComputeListSize(entries);
}
if (size > 4)
{
return size;
}
return 6;
}
}
private void LoadEntries()
{
if (record.xug == null)
{
return;
}
reader = new RecordWriter7(record.xug);
entries = new EntryCollection();
entries.CaptureState(record.xug);
if (entries.Count < 1)
{
entries = null;
}
}
}
