/*
 * Builds a flat list of RecordNode items in which trailing Group nodes whose own Count is 3 act as
 * open containers. AppendRecords flushes text gathered in a StringBuilder into a Text record. It
 * then folds that record into the open groups from the innermost outward, closing each folded
 * group by setting its Count to 0. AppendTextRecord pushes Open records or new open groups,
 * TryAddRecord adds an Open record carrying bytes, and TryAddText wraps the last item in a Group.
 * Invalid sequences raise FormulaException with SyntaxError.
 */
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents a collection of record nodes.
/// </summary>
internal class RecordCollection : CollectionBase
{
    public RecordNode this[int index]
    {
        get { return (RecordNode)InnerList[index]; }
    }

    /// <summary>
    /// Pending text is flushed first. With nothing pending, the last item is reused, and an empty
    /// collection is an error. The method returns true or throws.
    /// </summary>
    internal bool TryAddText(StringBuilder strBuilder)
    {
        if (strBuilder.Length == 0)
        {
            if (Count == 0)
                throw new FormulaException(ErrorCode3.SyntaxError, "Attempting to add an empty string");
        }
        else
            AppendRecords(strBuilder);

        RecordNode record = (RecordNode)InnerList[Count - 1];
        if (record.Kind == OperandKind2.Open)
            throw new FormulaException(ErrorCode3.SyntaxError, "Attempting to add a string that does not start at the beginning");

        // The last item is replaced by a Group whose single child it is, so the collection count
        // is unchanged.
        InnerList.RemoveAt(Count - 1);
        RecordNode group = new RecordNode();
        group.Kind = OperandKind2.Group;
        group.Name = RecordTableEnumerator.GetString("", 18);
        group.Data = Marker.Group;
        group.AddChild(record);
        InnerList.Add(group);

        return true;
    }

    internal void AppendTextRecord(StringBuilder strBuilder, string title, bool blank)
    {
        RecordNode record = new RecordNode();
        record.Kind = OperandKind2.Open;
        record.Name = title;
        // Count 3 is the value the folding loops treat as an open container once Kind becomes
        // Group below.
        record.Count = 3;

        // Pending text is flushed, and the new item stays an Open record with no marker.
        if (strBuilder.Length != 0)
            AppendRecords(strBuilder);
        else if (Count != 0)
        {
            RecordNode previous = (RecordNode)InnerList[Count - 1];

            OperandKind2 lastType = previous.Kind;
            // After an Open record or an open group, the new item opens a group itself; after
            // anything else it stays Open with a continue marker.
            if (lastType == OperandKind2.Open
                || (lastType == OperandKind2.Group && previous.Count == 3))
            {
                record.Kind = OperandKind2.Group;
                record.Data = blank ? Marker.BlankStart : Marker.Start;
            }
            else
            {
                record.Data = blank ? Marker.BlankContinue : Marker.Continue;
            }
        }
        else
        {
            record.Kind = OperandKind2.Group;
            record.Data = blank ? Marker.BlankStart : Marker.Start;
        }

        InnerList.Add(record);
    }

    internal bool TryAddRecord(StringBuilder strBuilder, string title, int length, byte[] bytes)
    {
        if (strBuilder.Length == 0)
        {
            if (Count == 0)
                throw new FormulaException(ErrorCode3.SyntaxError, "Attempting to add an empty string");
        }
        else
            AppendRecords(strBuilder);

        // Adding is rejected after an Open record or while a group is still open.
        RecordNode record = (RecordNode)InnerList[Count - 1];
        OperandKind2 lastType = record.Kind;
        if (lastType == OperandKind2.Open)
            throw new FormulaException(ErrorCode3.SyntaxError, "Attempting to add a string that does not start at the beginning");
        if (lastType == OperandKind2.Group && record.Count == 3)
            throw new FormulaException(ErrorCode3.SyntaxError, RecordTableEnumerator.GetString("", 15));

        RecordNode newRecord = new RecordNode();
        newRecord.Name = title;
        newRecord.Data = bytes;
        newRecord.Kind = OperandKind2.Open;

        newRecord.Count = length;
        InnerList.Add(newRecord);

        return true;
    }

    internal void InsertRecord(RecordNode record)
    {
        // This is the same folding as AppendRecords: each trailing open group takes the record as
        // a child, is closed and removed, then becomes the record for the next group out, and the
        // outermost result is appended.
        int i = Count - 1;
        while (i >= 0)
        {
            RecordNode current = (RecordNode)InnerList[i];
            if (current.Kind != OperandKind2.Group || current.Count != 3)
                break;

            current.AddChild(record);
            record = current;
            current.Count = 0;
            RemoveAt(i);
            i--;
        }

        InnerList.Add(record);
    }

    internal void AddBlankRecord()
    {
        RecordNode record = new RecordNode();
        record.Kind = OperandKind2.Text;
        InnerList.Add(record);
    }

    internal void AppendRecords(StringBuilder strBuilder)
    {
        RecordNode record = new RecordNode();
        // The builder is emptied so the same text is never flushed twice.
        record.Name = strBuilder.ToString();
        strBuilder.Remove(0, strBuilder.Length);
        record.Kind = OperandKind2.Text;

        if (Count != 0)
        {
            bool isFirst = true;
            int i = Count - 1;
            while (i >= 0)
            {
                RecordNode last = (RecordNode)InnerList[i];
                if (last.Kind != OperandKind2.Group || last.Count != 3)
                    break;

                // Only the innermost open group can merge. If its name matches the marker string
                // and the text passes NameValidator, the group becomes one Text record named by
                // both strings instead of holding the text as a child.
                if (isFirst
                    && last.Name == RecordTableEnumerator.GetString("", 16)
                    && NameValidator.IsValidName(record.Name))
                {
                    last.Kind = OperandKind2.Text;
                    last.Name = RecordTableEnumerator.GetString("", 16) + record.Name;
                    last.Data = null;
                }
                else
                {
                    last.AddChild(record);
                }
                isFirst = false;

                last.Count = 0;
                // Example: for [A, G1 open, G2 open] and text x, G2 takes x and is removed, then
                // G1 takes G2 and is removed, leaving [A, G1].
                record = last;
                RemoveAt(i);
                i--;
            }
        }

        InnerList.Add(record);
    }
}
