/*
 * Works out an integer result for a cell by trying several sources in turn, and collects range
 * objects from two sources on agox. IndexOf2 tries the value's own result first, then the block
 * found for the index, then the pool entry for the key. ToArrayList puts picture ranges first and
 * then adds the nodes from lls.
 */
using System.Collections;

internal partial class CellGrid : System.Collections.IEnumerable
{
    internal int IndexOf2(CellValue8 value, int index, int key)
    {
        BlockInfo ij;
        int num4;
        // Throughout this method, -1 means no result, so a value holding -1 falls through to the
        // next source.
        if (value != null && value.CompareResult != -1)
            return value.CompareResult;
        CellInfo4 qysrr = this.agow.FindOrInsertBlock(index, true, false);
        if (qysrr != null && qysrr.akcx())
            return qysrr.akcw();
        num4 = this.blockPool.arda(key);
        // When the key has no pool index, arcu supplies the answer instead of a pool entry.
        if (num4 == -1)
            return this.blockPool.arcu(key);
        ij = this.blockPool.arcw(num4);
        if (ij.xvj())
            return ij.xva();
        // -1 is returned only when no source gave a result.
        return -1;
    }


    internal ArrayList ToArrayList()
    {
        ArrayList treeNodeCollection = new ArrayList();
        if (this.agox.lmi != null && this.agox.lmi.ayov != null && this.agox.lmi.ayov.Count > 0)
        {
            Hashtable ayov = this.agox.lmi.ayov;
            foreach (DictionaryEntry dictionaryEntry in ayov)
            {
                ChartPicture v = (ChartPicture)dictionaryEntry.Value;
                // Null entries are skipped, so the list can have fewer items than the table.
                if (v == null)
                    continue;
                CellRange4 treeNode = ValueFormatter.angi(v.pff);
                treeNodeCollection.Add(treeNode);
            }
        }
        if (this.agox.lls != null)
        {
            ArrayList nodes = this.agox.lls.tkf();
            treeNodeCollection.AddRange(nodes);
        }
        // An empty list is returned as null, so callers must check for null.
        if (treeNodeCollection.Count != 0)
            return treeNodeCollection;
        return null;
    }
}
