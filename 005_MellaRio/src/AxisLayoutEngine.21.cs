/*
 * Copies settings from one writer object to another, rebuilds two node lists of a SeriesSource,
 * and gathers the nodes of a shape tree by depth. BuildLevels and CollectDeepest both call
 * MeasureDepth to find the tree's depth, then use CollectLevel to gather every node at a chosen
 * level, left to right.
 */
using System;
using System.Collections;

internal partial class AxisLayoutEngine
{
    public static int DefaultCount = 10;

    private static void CopyState(ElementWriter2 target, ElementWriter2 source)
    {
        // When target.ᜉ() is true, nothing is copied at all.
        if (target.ᜉ())
        {
            return;
        }
        target.ᜀ(source.ᜀ());
        target.ᜀ(source.ᜃ());
        target.ᜄ(source.ᜊ());
        // Each value paired with a flag is copied only when the source's flag is false, while the
        // flag itself is always copied.
        if (!source.ᜊ())
        {
            target.ᜀ(source.ᜂ());
        }
        target.ᜁ(source.ᜏ());
        target.ᜂ(source.__ndaa8f60f065c43639695d66b());
        target.ᜂ(source.ᜈ());
        target.ᜈ(source.__n956e6de7a9f35b6174829277());
        if (!source.__n956e6de7a9f35b6174829277())
        {
            target.ᜂ(source.ᜎ());
        }
        target.ᜉ(source.__n7e6de8310002e8a3b1672ab1());
        if (!source.__n7e6de8310002e8a3b1672ab1())
        {
            target.ᜄ(source.__n01485efd6a05ab365aec7ee8());
        }
        target.ᜇ(source.__n844e20388dd97f9e974f1348());
        if (!source.__n844e20388dd97f9e974f1348())
        {
            target.ᜃ(source.ᜐ());
        }
        target.ᜆ(source.__n31947bfb9e0da96472aaac41());
        if (!source.__n31947bfb9e0da96472aaac41())
        {
            target.ᜅ(source.__n9ba8e90e2376b82eff7294a5());
        }
    }

    private static void CloneDocumentNodes(SeriesSource A_0)
    {
        // Each entry of ᜊ is copied into a new CellValue4 and appended to ᜂ before ᜊ is cleared,
        // so its contents move to ᜂ.
        for (int j = 0; j < A_0.ᜧ().ᜊ().Count; j++)
        {
            CellValue8 prⲔ2 = (CellValue8)A_0.ᜧ().ᜊ()[j];
            CellValue4 bgg2 = new CellValue4(null, prⲔ2.ᜀ());
            bgg2.ᜀ(prⲔ2.ᜁ());
            bgg2.ᜁ(prⲔ2.ᜃ());
            bgg2.ᜂ(prⲔ2.ᜄ());
            bgg2.ᜀ(prⲔ2.ᜂ());
            A_0.ᜧ().ᜂ().Add(bgg2);
        }
        // After clearing, ᜊ is refilled with copies built from ᜅ, so it ends up holding only those
        // copies.
        A_0.ᜧ().ᜊ().Clear();
        int i = 0;
        while (i < A_0.ᜧ().ᜅ().Count)
        {
            CellValue8 prⲔ = (CellValue8)A_0.ᜧ().ᜅ()[i];
            CellValue4 item = new CellValue4(null, prⲔ.ᜀ());
            item.ᜀ(prⲔ.ᜁ());
            item.ᜁ(prⲔ.ᜃ());
            item.ᜂ(prⲔ.ᜄ());
            item.ᜀ(prⲔ.ᜂ());
            A_0.ᜧ().ᜊ().Add(item);
            i++;
        }
    }

    internal static ArrayList[] BuildLevels(IShapeCollection A_0)
    {
        ArrayList[] listArray = null;
        int depth = MeasureDepth(A_0);
        // A depth of 0 or 1 returns null, not an empty array. For depth 3, two lists are built,
        // one for level 0 and one for level 1, and the deepest level is left to CollectDeepest.
        if (depth <= 1)
        {
            return listArray;
        }
        listArray = new ArrayList[depth - 1];
        for (int num3 = 0; num3 < depth - 1; num3++)
        {
            listArray[num3] = new ArrayList();
            CollectLevel(A_0, num3, 0, listArray[num3]);
        }
        return listArray;
    }

    internal static ArrayList CollectDeepest(IShapeCollection A_0)
    {
        ArrayList list = new ArrayList();
        int num = MeasureDepth(A_0);
        // For an empty collection the depth is 0, so the target level is -1 and the returned list
        // is empty.
        CollectLevel(A_0, num - 1, 0, list);
        return list;
    }

    private static int MeasureDepth(IShapeCollection A_0)
    {
        if (A_0.Count == 0)
        {
            return 0;
        }
        CellValue8 prⲔ = A_0.ᜀ(0);
        int num = 1;
        // Depth is measured along first children only, so a branch shorter than the first one adds
        // nothing at the deeper levels.
        while (prⲔ.ᜅ().Count > 0)
        {
            num++;
            prⲔ = prⲔ.ᜅ().ᜀ(0);
        }
        return num;
    }

    private static void CollectLevel(IShapeCollection A_0, int A_1, int A_2, ArrayList A_3)
    {
        // A_2 is the current level, counted from 0. With A_1 = 2, the recursion descends twice,
        // then adds each grandchild in order.
        if (A_1 == A_2)
        {
            for (int index = 0; index < A_0.Count; index++)
            {
                CellValue8 prⲔ = A_0.ᜀ(index);
                A_3.Add(prⲔ);
            }
            return;
        }
        for (int num2 = 0; num2 < A_0.Count; num2++)
        {
            CellValue8 prⲔ2 = A_0.ᜀ(num2);
            CollectLevel(prⲔ2.ᜅ(), A_1, A_2 + 1, A_3);
        }
    }
}
