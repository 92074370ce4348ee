/*
 * Rewrites the numeric references that a slide or a record list holds, so that they point into
 * another PresentationDocument's tables instead of this one's. DiffTrees first builds a SortedList
 * that maps the Ordinal of each entry in this document's OptionSet to an entry in the target's
 * OptionSet. Where the target has no equal entry, it adds a new CellStyle there. It then rewrites
 * ids in the slide's handlers, in its view shapes and, for ShapeGroup4 slides, in up to nine child
 * records. SyncValues carries the same rewrite into nested groups. SyncNodes separately copies
 * image parts that SlideTiming records reference and stores their new indexes.
 */
using System;
using System.Collections;

internal sealed partial class PresentationDocument
{
    /// <summary>
    /// A_0 is the target document, which may gain OptionSet entries; A_1 is the slide whose ids are
    /// rewritten in place. The whole map is built before any rewriting, because every later pass
    /// only reads it.
    /// </summary>
    private void DiffTrees(PresentationDocument A_0, Slide2 A_1)
    {
        bool flag;
        IDictionaryEnumerator enumerator;
        PresentationShape slideLayout;
        int num3;
        int num5;
        ShapeRenderer slide;
        TextBoxShape shapeTree;
        int num6;
        int num7;
        int num8;
        GroupShape2 group;
        ShapeGroup4 gridTable;
        int num9;
        ChildRecord xmlListing;
        int key;
        // Keys are this document's ordinals and values are the target's. SortedList.Add throws
        // ArgumentException if two entries in this OptionSet report the same Ordinal.
        SortedList shapeIdList = new SortedList();
        for (int i = 0; i < OptionSet().Count; i++)
        {
            flag = false;
            // This is a linear search using Equals, and the first equal target entry wins, so the
            // cost is the source count times the target count.
            for (int j = 0; j < A_0.OptionSet().Count; j++)
            {
                if (OptionSet().hho(i).Equals(A_0.OptionSet().hho(j)))
                {
                    shapeIdList.Add(OptionSet().hho(i).Ordinal(), A_0.OptionSet().hho(j).Ordinal());
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                // With no equal entry, a CellStyle built from the source entry for A_0 is passed
                // to hhn on the target's OptionSet, and hhn's return value becomes the mapped
                // ordinal.
                shapeIdList.Add(OptionSet().hho(i).Ordinal(), A_0.OptionSet().hhn(new CellStyle(A_0, OptionSet().hho(i))));
            }
        }
        // GetHandlers is enumerated as a dictionary, and only values that are PresentationShape
        // are processed.
        enumerator = (IDictionaryEnumerator)A_1.GetHandlers().GetEnumerator();
        while (enumerator.MoveNext())
        {
            slideLayout = enumerator.Value as PresentationShape;
            if (slideLayout == null)
            {
                continue;
            }
            for (num3 = 0; num3 < slideLayout.__n59e19706d51d39f66711c265().Count; num3++)
            {
                // Each entry has one id, read and written through ftv, plus a list from fux whose
                // items each carry four more ids.
                key = slideLayout.__n59e19706d51d39f66711c265().fry(num3).ftv();
                if (shapeIdList.ContainsKey(key))
                {
                    // The (int)(short)(int) cast keeps only the low 16 bits as a signed value. For
                    // example, a mapped ordinal of 70000 is stored as 4464, and 40000 is stored as
                    // -25536.
                    slideLayout.__n59e19706d51d39f66711c265().fry(num3).ftv((int)(short)(int)shapeIdList[key]);
                }
                else
                {
                    // An id that is absent from the map is reset to 0 instead of being left in the
                    // source numbering.
                    slideLayout.__n59e19706d51d39f66711c265().fry(num3).ftv(0);
                }
                for (num5 = 0; num5 < slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().Count; num5++)
                {
                    // The four ids are not all read and written through the same member: qjc is
                    // written back via qjd, qje via qiv and qjf via qio, while qiy is used for
                    // both.
                    key = slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qjc();
                    if (shapeIdList.ContainsKey(key))
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qjd((int)(short)(int)shapeIdList[key]);
                    }
                    else
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qjd(0);
                    }
                    key = slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qiy();
                    if (shapeIdList.ContainsKey(key))
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qiy((int)(short)(int)shapeIdList[key]);
                    }
                    else
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qiy(0);
                    }
                    key = slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qje();
                    if (shapeIdList.ContainsKey(key))
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qiv((int)(short)(int)shapeIdList[key]);
                    }
                    else
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qiv(0);
                    }
                    key = slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qjf();
                    if (shapeIdList.ContainsKey(key))
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qio((int)(short)(int)shapeIdList[key]);
                    }
                    else
                    {
                        slideLayout.__n59e19706d51d39f66711c265().fry(num3).fux().gyb(num5).qio(0);
                    }
                }
            }
        }
        // The second pass applies the same remapping to the body text frames of the shapes in the
        // slide's view.
        for (num6 = 0; num6 < A_1.GetView().Count; num6++)
        {
            slide = A_1.GetView().svh(num6);
            // A body is only remapped when EnumerateEffects returns null. A shape with effects
            // keeps its body ids here, although it is still checked below for group recursion.
            if (slide.GetBody() != null && slide.EnumerateEffects() == null)
            {
                shapeTree = slide.GetBody();
                for (num7 = 0; num7 < shapeTree.TextFrame().Count; num7++)
                {
                    key = shapeTree.TextFrame().fry(num7).ftv();
                    if (shapeIdList.ContainsKey(key))
                    {
                        shapeTree.TextFrame().fry(num7).ftv((int)(short)(int)shapeIdList[key]);
                    }
                    else
                    {
                        shapeTree.TextFrame().fry(num7).ftv(0);
                    }
                    for (num8 = 0; num8 < shapeTree.TextFrame().fry(num7).fux().Count; num8++)
                    {
                        key = shapeTree.TextFrame().fry(num7).fux().gyb(num8).qjc();
                        if (shapeIdList.ContainsKey(key))
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qjd((int)(short)(int)shapeIdList[key]);
                        }
                        else
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qjd(0);
                        }
                        key = shapeTree.TextFrame().fry(num7).fux().gyb(num8).qiy();
                        if (shapeIdList.ContainsKey(key))
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qiy((int)(short)(int)shapeIdList[key]);
                        }
                        else
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qiy(0);
                        }
                        key = shapeTree.TextFrame().fry(num7).fux().gyb(num8).qje();
                        if (shapeIdList.ContainsKey(key))
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qiv((int)(short)(int)shapeIdList[key]);
                        }
                        else
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qiv(0);
                        }
                        key = shapeTree.TextFrame().fry(num7).fux().gyb(num8).qjf();
                        if (shapeIdList.ContainsKey(key))
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qio((int)(short)(int)shapeIdList[key]);
                        }
                        else
                        {
                            shapeTree.TextFrame().fry(num7).fux().gyb(num8).qio(0);
                        }
                    }
                }
            }
            // The group check is independent of the body check, so a group that also has a body
            // goes through both paths.
            group = (object)A_1.GetView().svh(num6) as GroupShape2;
            if (group != null)
            {
                SyncValues(group, shapeIdList);
            }
        }
        // Only a ShapeGroup4 slide carries the extra child records that take the map.
        gridTable = (object)A_1 as ShapeGroup4;
        if (gridTable != null)
        {
            // Every ItemKind3 value from 0 through 8 is tried. A kind that yields null is skipped,
            // and each record that is found receives the whole map to remap its own ids.
            for (num9 = 0; num9 < 9; num9++)
            {
                xmlListing = gridTable.btt.__n5feceb66ffc86f38d952786c((ItemKind3)num9);
                if (xmlListing != null)
                {
                    xmlListing.__n5feceb66ffc86f38d952786c(shapeIdList);
                }
            }
        }
    }

    /// <summary>
    /// This is the recursive counterpart of the view pass in DiffTrees. For each child of A_0, it
    /// remaps the body text frame ids through A_1 with the same fields, the same 16-bit truncation
    /// and the same fallback to 0. It then descends into the child if the child is a GroupShape2.
    /// Unlike the top-level pass, it does not check EnumerateEffects. Recursion depth equals the
    /// nesting depth of the groups.
    /// </summary>
    private static void SyncValues(GroupShape2 A_0, SortedList A_1)
    {
        TextBoxShape slideShapeTree;
        int num;
        int num2;
        GroupShape2 group;
        for (int i = 0; i < A_0.GetShapes().Count; i++)
        {
            // A child without a body gives null here and is only considered for the group
            // recursion below.
            slideShapeTree = A_0.GetShapes().svh(i).GetBody();
            if (slideShapeTree != null)
            {
                for (int j = 0; j < slideShapeTree.TextFrame().Count; j++)
                {
                    num = slideShapeTree.TextFrame().fry(j).ftv();
                    if (A_1.ContainsKey(num))
                    {
                        slideShapeTree.TextFrame().fry(j).ftv((int)(short)(int)A_1[num]);
                    }
                    else
                    {
                        slideShapeTree.TextFrame().fry(j).ftv(0);
                    }
                    for (num2 = 0; num2 < slideShapeTree.TextFrame().fry(j).fux().Count; num2++)
                    {
                        // This uses the same read and write pairing as in DiffTrees: qjc goes to
                        // qjd, qje to qiv and qjf to qio.
                        num = slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qjc();
                        if (A_1.ContainsKey(num))
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qjd((int)(short)(int)A_1[num]);
                        }
                        else
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qjd(0);
                        }
                        num = slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qiy();
                        if (A_1.ContainsKey(num))
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qiy((int)(short)(int)A_1[num]);
                        }
                        else
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qiy(0);
                        }
                        num = slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qje();
                        if (A_1.ContainsKey(num))
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qiv((int)(short)(int)A_1[num]);
                        }
                        else
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qiv(0);
                        }
                        num = slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qjf();
                        if (A_1.ContainsKey(num))
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qio((int)(short)(int)A_1[num]);
                        }
                        else
                        {
                            slideShapeTree.TextFrame().fry(j).fux().gyb(num2).qio(0);
                        }
                    }
                }
            }
            group = (object)A_0.GetShapes().svh(i) as GroupShape2;
            if (group != null)
            {
                // The same map is passed down, so nested shapes use the ordinals that DiffTrees
                // built once.
                SyncValues(group, A_1);
            }
        }
    }

    /// <summary>
    /// Walks A_1 depth first. For SlideTiming records, it copies the referenced image parts from
    /// this document into A_0 and rewrites each reference to the index the copy gets in A_0's
    /// AnimationSet. Items that are neither ShapeContainer nor SlideTiming are ignored.
    /// </summary>
    private void SyncNodes(PresentationDocument A_0, SerializedArrayList A_1)
    {
        RecordList locationOfChildren;
        int[] numArray;
        FlagRecord imageRId;
        ImagePart2 imageTarget;
        for (int i = 0; i < A_1.Count; i++)
        {
            if (A_1[i] is ShapeContainer)
            {
                // A container is handled by recursing into its item list, and the loop then moves
                // on without further checks on that item.
                this.SyncNodes(A_0, ((ShapeContainer)A_1[i]).GetItems());
                continue;
            }
            if (!(A_1[i] is SlideTiming))
            {
                continue;
            }
            locationOfChildren = ((SlideTiming)A_1[i]).GetSlide();
            if (locationOfChildren == null)
            {
                continue;
            }
            // This fixed set of record keys is checked on each SlideTiming. A key with no record,
            // or with a record that is not a FlagRecord, is skipped.
            numArray = new int[] { 260, 271, 390, 453 };
            for (int k = 0; k < numArray.Length; k++)
            {
                imageRId = locationOfChildren.GetRecords()[(object)numArray[k]] as FlagRecord;
                if (imageRId == null)
                {
                    continue;
                }
                // Flags is unsigned, so this check only skips 0, which the code treats as having
                // no image to copy.
                if (imageRId.Flags() <= 0u)
                {
                    continue;
                }
                // The lookup uses this document's AnimationSet, which is the source side. A flag
                // value above int.MaxValue turns negative through the (int) cast. If no part is
                // found, the record keeps its old value.
                imageTarget = AnimationSet().ibh((int)imageRId.Flags());
                if (imageTarget == null)
                {
                    continue;
                }
                // A new ImagePart2 bound to A_0 is built from the source part and passed to ibi on
                // A_0's AnimationSet. The returned index, cast to uint, is written back into the
                // record.
                imageRId.__n5feceb66ffc86f38d952786c((uint)A_0.AnimationSet().ibi(new ImagePart2(A_0, (PictureBase)imageTarget)));
            }
        }
    }
}
