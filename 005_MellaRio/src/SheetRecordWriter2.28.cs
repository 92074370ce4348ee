/*
 * Evaluates formula child entries against block nodes, then filters them, reorders them or turns
 * them into results, all through the shared state in the atos and atot fields. ReadObjectValue is
 * the common evaluator: FilterAndMapEntries and RewriteEntries call it once per child, in child
 * order. BuildPositionPairs, GetResultForIndex and HasMultipleSlots read node lists from atos and
 * return null or false when a bound check fails. DeserializeBytes decodes a byte buffer into an
 * object in two steps.
 */
using System;
using System.Collections;

partial class SheetRecordWriter2
{
    static SheetRecordWriter2 ()
    {
        atpp = 50;
    }

    /// <summary>
    /// Works in two passes. The first maps each child's qkv to its evaluated value. The second
    /// removes every child that got no entry. Hashtable.Add throws if two kept children share a
    /// qkv.
    /// </summary>
    void FilterAndMapEntries (BlockNode output , FormulaNode atts , CellContext resultDoc)
    {
        FormulaNode attsChild;
        object attRes;
        Hashtable resNS = new Hashtable ();
        for (int i = 0; i < atts.qkx.Count; i++)
        {
            attsChild = (FormulaNode) atts.qkx [i];
            attRes = ReadObjectValue (attsChild.qku , (CellKey2) null , attsChild.qkw , true , output , i , null);
            attRes = atqk (attRes);
            // A value is kept only when it is non-null and resultDoc.agrh rejects it.
            if (attRes != null && !resultDoc.agrh (attRes))
            {
                resNS.Add (attsChild.qkv , attRes);
            }
        }
        for (int j = 0; j < atts.qkx.Count; j++)
        {
            attsChild = (FormulaNode) atts.qkx [j];
            if (resNS.ContainsKey (attsChild.qkv))
            {
                continue;
            }
            if (attsChild.qkw != null)
            {
                for (int m = 0; m < attsChild.qkw.Count; m++)
                {
                    DataRow ns = (DataRow) attsChild.qkw [m];
                    // Before a child is dropped, each of its qkw rows is flagged through qkt.
                    ns.qkt = true;
                }
            }
            // The j-- step makes the next pass read the element that shifted into slot j, so no
            // child is skipped.
            atts.qkx.RemoveAt (j--);
        }
    }

    int [][] BuildPositionPairs (int value)
    {
        BlockNode node;
        int [][] numbers;
        // A negative value means count the qualifying nodes first. For example, nodes with qnz of
        // -1, 0 and 5, each with qle 2, give a count of 1.
        if (value < 0)
        {
            value = 0;
            for (int i = 0 ; i < atos.gbf ().Count () ; i++)
            {
                node = atos.gbf ().aqse (i);
                if (node.qnz () >= 0 && node.qnz () < node.qmc ().qle ())
                {
                    value++;
                }
            }
        }
        if (value == 0)
        {
            return null;
        }
        // A non-negative value is taken as the row count. The fill loop below uses the same qnz
        // range test.
        numbers = new int[value][];
        int count = 0;
        for (int i = 0 ; i < atos.gbf ().Count () ; i++)
        {
            node = atos.gbf ().aqse (i);
            if (node.qnz () >= 0 && node.qnz () < node.qmc ().qle ())
            {
                CellKey2 stringValue = node.qmc ().qlf ((int) node.qnz ());
                numbers [count] = new int[2];
                numbers [count] [0] = node.qlq.qmj ();
                numbers [count] [1] = stringValue.oeq ();
                count++;
            }
        }
        return numbers;
    }

    internal object ResolveUnused (ArrayList values , bool flag , CellInfo first , CellInfo second)
    {
        return null;
    }

    internal object GetResultForIndex (int value)
    {
        if (atos.fyf.amdt == null)
        {
            return null;
        }
        if (value >= atos.fyf.amdt.aqmw.Count)
        {
            return null;
        }
        ColumnInfo ai = (ColumnInfo) atos.fyf.amdt.aqmw [value];
        if (ai.aqml >= atos.fyf.amda.Count)
        {
            return null;
        }
        ColumnInfo4 atit = (ColumnInfo4) atos.fyf.amda [(int) ai.aqml];
        // Each guard returns null instead of indexing a missing or too-short collection.
        if (columnRecords == null)
        {
            return null;
        }
        if (colSpans == null)
        {
            return null;
        }
        CellInfo pre = (CellInfo) columnRecords [atps];
        CellInfo nxt = (CellInfo) colSpans [atit.aqmz];
        ArrayList sibs = new ArrayList ();
        // The layout mode of the node at ai.aqml decides the source. Anything other than Previous
        // matches pre.jtb against the nxt span using gbd. Previous matches against pre itself
        // using gbe.
        if (atos.gbi ().aqse ((int) ai.aqml).qls != LayoutMode.Previous)
        {
            sibs = CollectMatches (pre.jtb , nxt , atoz == LayoutMode.Next , atos.gbd ());
        }
        else
        {
            sibs = CollectMatches (pre.jtb , pre , atoz == LayoutMode.Previous , atos.gbe ());
        }
        int index = 0;
        bool asterisk = false;
        BlockNode node = atos.gbi ().aqse (atit.aqog ());
        ArrayList values = ResultBuilder.ExtractColumnValues (sibs , false , node , atoy , node.qnv () , atos.fyf , 0 , null , out index , out asterisk);
        return RangeFactory.afpt (node.qnv () , index , values , asterisk);
    }

    internal object DeserializeBytes (byte[] text)
    {
        DecodeState doc;
        if (text == null)
        {
            return null;
        }
        // A null from the decode step stops the call before ObjectDecoder runs.
        doc = atot.agqe ().tdd ().mcb ((Cell5) null , text , 0);
        if (doc == null)
        {
            return null;
        }
        ObjectDecoder xpath = new ObjectDecoder (atot.agqe ().tby ());
        return xpath.akoj (doc , (Cell5) null);
    }

    internal object ReadObjectValue (CellKey2 href , CellKey2 mediaType , ArrayList options , bool abs , BlockNode insN , int insPos , CellInfo level )
    {
        // When insN.qmr() holds and options is non-empty, this writer is registered through tbd
        // only while atqk evaluates. The registration is then cleared with null, so later calls do
        // not see it.
        if (insN.qmr () && options.Count != 0)
        {
            atpr = true;
            atot.agqe ().tbd (this);
            object result = atqk (insN.qlq.qln.aqmv);
            atot.agqe ().tbd (null);
            return result;
        }
        int n = 0;
        bool ai = false;
        // Otherwise n and ai come out of the extraction and go into RangeFactory.afpt together
        // with the values.
        ArrayList sibs = ResultBuilder.ExtractColumnValues (options , abs , insN , atoy , insN.qnv () , atos.fyf , insPos , level , out n , out ai);
        return RangeFactory.afpt (insN.qnv () , n , sibs , ai);
    }

    internal object GetPlaceholder (int value)
    {
        return null;
    }

    void RewriteEntries (FormulaNode atts , RecordList2 records , int index)
    {
        BlockNode node = records.aqse (index);
        int position = node.qmw ();
        // A qmw position outside the gbg range leaves atts untouched.
        if (position >= atos.gbg ().Count ())
        {
            return;
        }
        if (position < 0)
        {
            return;
        }
        BlockNode target = atos.gbg ().aqse (position);
        LayoutTable table = new LayoutTable (true , node.qnr ());
        for (int i = 0 ; i < atts.qkx.Count ; i++)
        {
            FormulaNode attsChild = (FormulaNode) atts.qkx [i];
            object attRes = ReadObjectValue (attsChild.qku , (CellKey2) null , attsChild.qkw , true , target , i , null);
            attRes = atqk (attRes);
            table.amby (attRes , i);
        }
        // The table is fed each value with its original index. The index order it returns rebuilds
        // qkx, so qkx ends up with as many children as that array has entries.
        int [] order = table.amby ();
        ArrayList sorted = new ArrayList ();
        for (int i = 0 ; i < order.Length ; i++)
        {
            sorted.Add (atts.qkx [order [i]]);
        }
        atts.qkx = sorted;
    }

    bool HasMultipleSlots (RecordList2 records)
    {
        if (records.Count () <= 1)
        {
            return false;
        }
        BlockNode last = records.aqse (records.Count () - 1);
        // When gbg holds more than one node and the last record is the same reference as gbh(),
        // the result is false.
        if (atos.gbg ().Count () > 1 && (object) last == (object) atos.gbh ())
        {
            return false;
        }
        if (last.qme (CellOption.Spanned))
        {
            return false;
        }
        // Otherwise the result is true only when the last record is neither Spanned nor Empty.
        return !last.qme (CellOption.Empty);
    }
}
