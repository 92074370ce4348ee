/*
 * A list of RecordItem values in which AddRecord appends to the end.
 */
using System.Collections.Generic;

internal class RecordList3 : List<RecordItem>
{

    public void AddRecord(RecordItem record)
    {
        Add(record);
    }
}
