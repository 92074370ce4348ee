/*
 * Keeps an ordered list of CellBlockRecord entries tied to a parent CellRecord14 and a Worksheet2.
 * Each new record is created by the collection and given the collection itself. It is then reached
 * by the index returned when it was added. Two yes/no queries walk every CellRecord11 in each
 * entry's adlu table.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class RuleCollection3 : CollectionBase
{
    internal Worksheet2 Settings;
    internal CellRecord14 Parent;

    internal RuleCollection3(CellRecord14 parent, Worksheet2 settings) : base()
    {
        this.Parent = parent;
        this.Settings = settings;
    }

    /// <summary>
    /// Unlike AppendEntry, this passes false to the record constructor. The returned index is the
    /// new last position.
    /// </summary>
    internal int AddEntry()
    {
        this.InnerList.Add((object)new CellBlockRecord(this, false));
        return this.Count - 1;
    }

    public int AppendEntry()
    {
        this.InnerList.Add((object)new CellBlockRecord(this));
        return this.Count - 1;
    }

    public CellBlockRecord GetEntry(int index)
    {
        // An index outside 0 to Count-1 makes the ArrayList throw.
        return (CellBlockRecord) this.InnerList[index];
    }

    /// <summary>
    /// Returns false for an empty collection. The scan does not stop at the first match, so every
    /// record's xvn is called.
    /// </summary>
    internal bool HasFlaggedItem()
    {
        bool result = false;
        if (this.Count > 0)
        {
            for (int index = 0; index < this.Count; index++)
            {
                RecordTable table = this.GetEntry(index).adlu;
                foreach (CellRecord11 record in table.GetRecords())
                {
                    if (record.xvn())
                    {
                        result = true;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when any record's xvg result equals ScriptArea.beoz. An empty collection yields
    /// false.
    /// </summary>
    internal bool HasStateMatch()
    {
        bool result = false;
        if (this.Count > 0)
        {
            for (int index = 0; index < this.Count; index++)
            {
                RecordTable table = this.GetEntry(index).adlu;
                foreach (CellRecord11 record in table.GetRecords())
                {
                    if (record.xvg() == ScriptArea.beoz)
                    {
                        result = true;
                    }
                }
            }
        }

        return result;
    }
}
