/*
 * Filters lists of DataRow objects by the int values they hold in their qks arrays. The first two
 * methods walk a range of levels from records. At each level they either compare a row value with
 * a key taken from that level's node, or, for linked nodes, look for a row in cellInfo.jtb with
 * the same value. The third method keeps rows whose given column equals a value. Results are new
 * lists, except the jth() shortcut, which hands back the caller's own list.
 */
using System.Collections;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// A row is kept only if no checked level rejects it. skipActive both skips level atpa and,
    /// when records is in Linked state, moves the start level from jsz down to 0.
    /// </summary>
    internal ArrayList CollectMatches(ArrayList rows, CellInfo cellInfo, bool skipActive, RecordList2 records)
    {
        ArrayList matches = new ArrayList();

        if (cellInfo.jta == BorderSide.Hidden)
        {
            return matches;
        }
        if (cellInfo.jth())
        {
            // This returns the same list instance that was passed in, not a copy.
            return rows;
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            DataRow row = (DataRow)rows[rowIndex];
            bool include = true;

            int start;
            if (records.State() == LayoutMode.Linked && skipActive)
                start = 0;
            else
                start = cellInfo.jsz;

            for (int level = start; level < cellInfo.jtc; level++)
            {
                if (skipActive && level == atpa)
                    continue;

                BlockNode node = records.aqse(level);

                // A level whose jtd index is past the node's qle() count is passed over rather
                // than rejecting the row; for example, index 3 with qle() 3 skips.
                if (cellInfo.jtd[level] >= node.qmc().qle())
                    continue;

                if (node.qmj() < 0)
                    continue;

                CellKey2 key = node.qmc().qlf(cellInfo.jtd[level]);

                if (key.oeu())
                    continue;

                // For a linked level, the row passes if some jtb row holds the same int in column
                // dsh. A null in this row, or a null reached in a jtb row, ends the scan with no
                // match; with jtb values [null, 7] and row value 7, the row is rejected.
                if (node.qln.aqna != null && node.qls == LayoutMode.Linked)
                {
                    int column = node.qln.aqna.dsh;
                    bool found = false;

                    for (int other = 0; other < cellInfo.jtb.Count; other++)
                    {
                        DataRow linked = (DataRow)cellInfo.jtb[other];

                        if (row.qks[column] == null)
                            break;

                        if (linked.qks[column] == null)
                            break;

                        if ((int)row.qks[column] != (int)linked.qks[column])
                            continue;

                        found = true;
                        break;
                    }

                    if (!found)
                        include = false;

                    // A failed linked level clears include but does not leave the loop, so later
                    // levels are still evaluated.
                    continue;
                }

                // An ordinary level requires a non-null value in column qlz that equals the key's
                // oeq(); anything else rejects the row at once.
                if (row.qks[node.qlz] != null && (int)row.qks[node.qlz] == key.oeq())
                    continue;

                include = false;
                break;
            }

            if (include)
                matches.Add(row);
        }
        return matches;
    }

    /// <summary>
    /// Same filtering as CollectMatches, except fromFirstLevel alone decides the start at level 0,
    /// independent of skipActive.
    /// </summary>
    internal ArrayList CollectMatchesFiltered(ArrayList rows, CellInfo cellInfo, bool skipActive, RecordList2 records, bool fromFirstLevel)
    {
        ArrayList matches = new ArrayList();

        if (cellInfo.jta == BorderSide.Hidden)
        {
            return matches;
        }
        if (cellInfo.jth())
        {
            return rows;
        }

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            DataRow row = (DataRow)rows[rowIndex];
            bool include = true;

            int start;
            if (records.State() == LayoutMode.Linked && fromFirstLevel)
                start = 0;
            else
                start = cellInfo.jsz;

            for (int level = start; level < cellInfo.jtc; level++)
            {
                if (skipActive && level == atpa)
                    continue;

                BlockNode node = records.aqse(level);

                if (cellInfo.jtd[level] >= node.qmc().qle())
                    continue;

                if (node.qmj() < 0)
                    continue;

                CellKey2 key = node.qmc().qlf(cellInfo.jtd[level]);

                if (key.oeu())
                    continue;

                if (node.qln.aqna != null && node.qls == LayoutMode.Linked)
                {
                    int column = node.qln.aqna.dsh;
                    bool found = false;

                    for (int other = 0; other < cellInfo.jtb.Count; other++)
                    {
                        DataRow linked = (DataRow)cellInfo.jtb[other];

                        if (row.qks[column] == null)
                            break;

                        if (linked.qks[column] == null)
                            break;

                        if ((int)row.qks[column] != (int)linked.qks[column])
                            continue;

                        found = true;
                        break;
                    }

                    if (!found)
                        include = false;

                    continue;
                }

                if (row.qks[node.qlz] != null && (int)row.qks[node.qlz] == key.oeq())
                    continue;

                include = false;
                break;
            }

            if (include)
                matches.Add(row);
        }
        return matches;
    }

    /// <summary>
    /// Rows too short to have the column, or holding null there, are skipped; with column 2 and
    /// value 5, [1, null, 5] is kept and [1, 5] is skipped.
    /// </summary>
    internal ArrayList CollectByKeyValue(ArrayList rows, int column, int value)
    {
        ArrayList matches = new ArrayList();
        for (int index = 0; index < rows.Count; index++)
        {
            DataRow row = (DataRow)(rows[index]);
            if (row.qks.Length <= column)
                continue;
            if (row.qks[column] == null)
                continue;
            if ((int)row.qks[column] != value)
                continue;
            matches.Add(row);
        }
        return matches;
    }
}
