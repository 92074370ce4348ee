/*
 * Rebuilds the animation records that the document's slides, shapes and text bodies carry. When
 * asked, it first gathers keys from bold paragraphs with a set, non-negative stored size and from
 * the non-negative flags of every BindingKey in the entry lists, renumbers them densely and passes
 * that map to ApplyEffectMap. Each slide's shape bodies, slide wrapper and shapes then either get
 * a full chain of list, container, animation and effect records filled through fsa, or have their
 * effect removed and empty containers pruned. BindingKey flags are then rewritten to the new
 * numbers, and a root lookup table left empty is dropped. IndexOutOfRangeException and
 * NullReferenceException in the root lookups are logged, not thrown.
 */
using System;
using System.Collections;

using Spire.Presentation.Collections;

internal sealed partial class PresentationDocument
{
    internal void RebuildAnimations(ObjectHolder holder, bool renumberKeys)
    {
        // Only the values of this index are read; its keys play no part here.
        SortedList shapeIndex = ShapeSearch.BuildShapeIndex(this);
        // Stays null unless renumberKeys is true, so fsa then gets a null map and the flag
        // remapping near the end is skipped.
        SortedList keyMap = null;

        if (renumberKeys)
        {
            // A SortedList keeps its keys in ascending order, so the numbers handed out later
            // follow the sorted order of the original values. Until then each value is just the
            // placeholder 1.
            keyMap = new SortedList();

            foreach (ShapeRenderer renderer in shapeIndex.Values)
            {
                if (renderer == null)
                {
                    continue;
                }
                TextBoxShape body = renderer.GetBody();
                if (body == null)
                {
                    continue;
                }
                // SaveParagraphs is called before TextFrame is read, so the paragraphs are
                // gathered only after that call has run.
                body.SaveParagraphs();
                PartCollection paragraphs = body.TextFrame();
                if (paragraphs == null)
                {
                    continue;
                }
                foreach (Paragraph paragraph in paragraphs)
                {
                    // The same filter is used in every collection loop: a paragraph counts only if
                    // Bold() and IsSizeSet() are both true and StoredSize is zero or more.
                    if (!paragraph.Bold() || !paragraph.IsSizeSet() || paragraph.StoredSize < 0)
                    {
                        continue;
                    }
                    // Assigning through the indexer instead of Add means a value seen twice just
                    // overwrites its entry and never throws on a duplicate key.
                    keyMap[paragraph.StoredSize] = 1;
                }
            }

            foreach (Slide2 slide in Columns())
            {
                foreach (DictionaryEntry entry in slide.bsu())
                {
                    PresentationShape shape = entry.Value as PresentationShape;
                    if (shape == null)
                    {
                        continue;
                    }
                    // avm() runs on each shape before its paragraphs are enumerated.
                    shape.avm();
                    foreach (Paragraph paragraph in shape.__n59e19706d51d39f66711c265())
                    {
                        if (!paragraph.Bold() || !paragraph.IsSizeSet() || paragraph.StoredSize < 0)
                        {
                            continue;
                        }
                        keyMap[paragraph.StoredSize] = 1;
                    }
                }
            }

            foreach (Slide2 slide in Columns())
            {
                ShapeWrapper wrapper = slide.CurrentSlide();
                // Slides with no wrapper, or whose wrapper returns null paragraphs, add nothing.
                if (wrapper == null || wrapper.__n5feceb66ffc86f38d952786c() == null)
                {
                    continue;
                }
                foreach (Paragraph paragraph in wrapper.__n5feceb66ffc86f38d952786c())
                {
                    if (!paragraph.Bold() || !paragraph.IsSizeSet() || paragraph.StoredSize < 0)
                    {
                        continue;
                    }
                    keyMap[paragraph.StoredSize] = 1;
                }
            }

            // Besides paragraph sizes, the non-negative flags of every BindingKey in the entry
            // lists of each group are also added as keys, so these share one numbering.
            foreach (ShapeGroup4 group in Rows())
            {
                ContainerRecord2 container = group.btt.dqv();
                if (container == null)
                {
                    continue;
                }
                // Groups with no matching animation container or no child record are skipped.
                ContainerRecord3 animations = container.FindChild(AnimationEffectCollection.b("", 15));
                if (animations == null || animations.Child() == null)
                {
                    continue;
                }
                foreach (BinaryRecord record in animations.Child().bfk)
                {
                    EntryListRecord entries = record as EntryListRecord;
                    if (entries == null)
                    {
                        continue;
                    }
                    foreach (BindingKey key in entries.lrg)
                    {
                        if (key.Flags() < 0)
                        {
                            continue;
                        }
                        keyMap[key.Flags()] = 1;
                    }
                }
            }

            // Gives each distinct key its rank: keys 3, 7 and 12 become 0, 1 and 2. The counter is
            // a short, so more than 32767 keys would wrap to negative values.
            short nextIndex = 0;
            // The keys are copied first because setting a value through the indexer while
            // enumerating the live Keys collection would invalidate the enumerator.
            foreach (object key in new ArrayList(keyMap.Keys))
            {
                keyMap[key] = nextIndex++;
            }
            // The dense map is applied before any effect record is rebuilt below.
            ApplyEffectMap(keyMap);
        }

        // An existing lookup table is cleared and reused. If none is found it is created only when
        // a shape first needs one.
        EntryLookupTable lookup = null;
        try
        {
            // If bfl(5000) returns nothing or something other than a ContainerRecord2, root is
            // null, the next line throws NullReferenceException, and the catch leaves lookup null.
            ContainerRecord2 root = document.nby().hzu().bfl(5000) as ContainerRecord2;
            ContainerRecord3 rootAnimations = root.FindChild(AnimationEffectCollection.b("", 15));
            if (rootAnimations != null)
            {
                lookup = rootAnimations.Child().bfl(4014) as EntryLookupTable;
                if (lookup != null)
                {
                    lookup.bfk.Clear();
                }
            }
        }
        catch (Exception e)
        {
            // Only these two exception types are logged and swallowed. Anything else is rethrown
            // with its original stack by the bare throw.
            if (!(e is IndexOutOfRangeException) && !(e is NullReferenceException))
            {
                throw;
            }
            GraphicsUtils.LogException(e);
        }

        foreach (Slide2 slide in Columns())
        {
            foreach (ShapeRenderer renderer in slide.ShapesList())
            {
                if (renderer.GetBody() == null)
                {
                    continue;
                }
                TextBoxShape body = renderer.GetBody();
                // When fry() is true the record chain is found or built step by step, creating
                // each missing level, and then filled. Otherwise the body's effect is removed.
                if (body.TextFrame().fry())
                {
                    // The owner is taken from the parent group and stamped on every record created
                    // for this body.
                    object owner = body.GetParentGroup().ijv().bxg().kqx;
                    ChildListRecord list = body.GetParentGroup().ijz();
                    if (list == null)
                    {
                        list = new ChildListRecord();
                        list.bxg().kqx = owner;
                        list.bxg().krc(true);
                        body.GetParentGroup().dbz().Add(list);
                    }
                    // Only the first container that FindFirstOfTypeC returns is used, so later
                    // ones of the same type are never touched.
                    ContainerRecord2 container = list.FindFirstOfTypeC();
                    if (container == null)
                    {
                        container = new ContainerRecord2();
                        container.Owner = owner;
                        container.IsContinued = true;
                        list.Children().Add(container);
                    }
                    ContainerRecord3 animations = container.FindChild(AnimationEffectCollection.b("", 15));
                    if (animations == null)
                    {
                        animations = new ContainerRecord3();
                        // A new animation container holds the AttributeItem first and then a
                        // ChildRecord2, which later lookups through Child() depend on.
                        animations.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 15), (short)0));
                        ChildRecord2 child = new ChildRecord2();
                        child.Owner = owner;
                        animations.IsContinued = true;
                        animations.bfk.Add(child);
                        container.__n5feceb66ffc86f38d952786c(animations);
                    }
                    EffectNode3 effect = animations.Child().lrv();
                    if (effect == null)
                    {
                        effect = new EffectNode3();
                        effect.Owner = owner;
                        animations.Child().bfk.Add(effect);
                    }
                    // fsa writes the frame into the effect using keyMap, which may be null when no
                    // renumbering was asked for.
                    body.TextFrame().fsa(effect, keyMap);
                }
                else
                {
                    ChildListRecord list = body.GetParentGroup().ijz();
                    if (list == null)
                    {
                        // Without a list there is nothing to prune.
                        continue;
                    }
                    ContainerRecord2 container = list.FindFirstOfTypeC();
                    if (container == null)
                    {
                        continue;
                    }
                    ContainerRecord3 animations = container.FindChild(AnimationEffectCollection.b("", 15));
                    if (animations != null && animations.Child() != null)
                    {
                        EffectNode3 effect = animations.Child().lrv();
                        if (effect != null)
                        {
                            // Pruning cascades upward: the effect goes first, then the animation
                            // container once its child has no records, then the container once it
                            // is empty. The list itself is never removed.
                            animations.Child().bfk.Remove(effect);
                        }
                        // This runs even when no effect was found, so a child that was already
                        // empty is pruned too.
                        if (animations.Child().bfk.Count == 0)
                        {
                            container.bfk.Remove(animations);
                        }
                    }
                    if (container.bfk.Count == 0)
                    {
                        list.Children().Remove(container);
                    }
                }
            }

            // The slide wrapper follows the same build-or-prune steps, with its records hanging
            // off wrapper.ufp and its owner taken from there.
            ShapeWrapper wrapper = slide.CurrentSlide();
            if (wrapper != null && wrapper.__n5feceb66ffc86f38d952786c() != null)
            {
                if (wrapper.__n5feceb66ffc86f38d952786c().fry())
                {
                    object slideOwner = wrapper.ufp.ijv().bxg().kqx;
                    ChildListRecord slideList = wrapper.ufp.ijz();
                    if (slideList == null)
                    {
                        slideList = new ChildListRecord();
                        slideList.bxg().kqx = slideOwner;
                        slideList.bxg().krc(true);
                        wrapper.ufp.dbz().Add(slideList);
                    }
                    ContainerRecord2 slideContainer = slideList.FindFirstOfTypeC();
                    if (slideContainer == null)
                    {
                        slideContainer = new ContainerRecord2();
                        slideContainer.Owner = slideOwner;
                        slideContainer.IsContinued = true;
                        slideList.Children().Add(slideContainer);
                    }
                    ContainerRecord3 slideAnimations = slideContainer.FindChild(AnimationEffectCollection.b("", 15));
                    if (slideAnimations == null)
                    {
                        slideAnimations = new ContainerRecord3();
                        slideAnimations.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 15), (short)0));
                        ChildRecord2 slideChild = new ChildRecord2();
                        slideChild.Owner = slideOwner;
                        slideAnimations.IsContinued = true;
                        slideAnimations.bfk.Add(slideChild);
                        slideContainer.__n5feceb66ffc86f38d952786c(slideAnimations);
                    }
                    EffectNode3 slideEffect = slideAnimations.Child().lrv();
                    if (slideEffect == null)
                    {
                        slideEffect = new EffectNode3();
                        slideEffect.Owner = slideOwner;
                        slideAnimations.Child().bfk.Add(slideEffect);
                    }
                    wrapper.__n5feceb66ffc86f38d952786c().fsa(slideEffect, keyMap);
                }
                else
                {
                    ChildListRecord slideList = wrapper.ufp.ijz();
                    if (slideList != null)
                    {
                        ContainerRecord2 slideContainer = slideList.FindFirstOfTypeC();
                        if (slideContainer != null)
                        {
                            ContainerRecord3 slideAnimations = slideContainer.FindChild(AnimationEffectCollection.b("", 15));
                            if (slideAnimations != null && slideAnimations.Child() != null)
                            {
                                EffectNode3 slideEffect = slideAnimations.Child().lrv();
                                if (slideEffect != null)
                                {
                                    slideAnimations.Child().bfk.Remove(slideEffect);
                                }
                                if (slideAnimations.Child().bfk.Count == 0)
                                {
                                    slideContainer.bfk.Remove(slideAnimations);
                                }
                            }
                            // Only containers left completely empty are removed from the slide
                            // list.
                            if (slideContainer.bfk.Count == 0)
                            {
                                slideList.Children().Remove(slideContainer);
                            }
                        }
                    }
                }
            }

            foreach (DictionaryEntry entry in slide.bsu())
            {
                PresentationShape shape = entry.Value as PresentationShape;
                if (shape == null)
                {
                    continue;
                }
                // ExtraData is fetched before the fry() check but is used only to choose the entry
                // kind.
                ExtraData extra = shape.ato.tzb(typeof(ExtraData)) as ExtraData;
                // Unlike bodies and wrappers, a shape whose fry() is false is simply skipped.
                // Nothing of it is removed here.
                if (!shape.__n59e19706d51d39f66711c265().fry())
                {
                    continue;
                }
                // The root container, its animation container and the lookup table are built only
                // for the first shape that needs them. Later shapes reuse the same lookup.
                if (lookup == null)
                {
                    ContainerRecord2 root = document.nby().hzu().bfl(5000) as ContainerRecord2;
                    if (root == null)
                    {
                        root = new ContainerRecord2();
                        // A root created here belongs to the document itself, and the records
                        // below it take their owner from it.
                        root.Owner = document;
                        root.IsContinued = true;
                        document.nby().hzu().bfk.Add(root);
                    }
                    ContainerRecord3 rootAnimations = root.FindChild(AnimationEffectCollection.b("", 15));
                    if (rootAnimations == null)
                    {
                        rootAnimations = new ContainerRecord3();
                        rootAnimations.bfk.Add(new AttributeItem(AnimationEffectCollection.b("", 15), (short)0));
                        ChildRecord2 rootChild = new ChildRecord2();
                        rootChild.Owner = root.Owner;
                        rootAnimations.IsContinued = true;
                        rootAnimations.bfk.Add(rootChild);
                        root.__n5feceb66ffc86f38d952786c(rootAnimations);
                    }
                    lookup = new EntryLookupTable();
                    lookup.Owner = rootAnimations.Owner;
                    lookup.IsContinued = true;
                    rootAnimations.Child().bfk.Add(lookup);
                }
                // The kind defaults to the value 4 unless ExtraData is present, in which case
                // nal() supplies it.
                ItemKind3 kind = (ItemKind3)4;
                if (extra != null)
                {
                    kind = (ItemKind3)extra.nal();
                }
                // The entry key must be a boxed int or the cast throws. It is shifted left by four
                // bits, so key 3 becomes 48. A null result leaves the shape unfilled.
                EffectNode3 entryNode = lookup.__n5feceb66ffc86f38d952786c(slide.ColorCount(), (short)((int)entry.Key << 4), kind);
                if (entryNode != null)
                {
                    shape.__n59e19706d51d39f66711c265().fsa(entryNode, keyMap);
                }
            }
        }

        // With a non-empty map, a second pass over the same entry lists rewrites each non-negative
        // flag to its dense number. For example, flag 7 becomes 1 when the keys were 3, 7 and 12.
        if (keyMap != null && keyMap.Count > 0)
        {
            foreach (ShapeGroup4 group in Rows())
            {
                ContainerRecord2 container = group.btt.dqv();
                if (container == null)
                {
                    continue;
                }
                ContainerRecord3 animations = container.FindChild(AnimationEffectCollection.b("", 15));
                if (animations == null || animations.Child() == null)
                {
                    continue;
                }
                foreach (BinaryRecord record in animations.Child().bfk)
                {
                    EntryListRecord entries = record as EntryListRecord;
                    if (entries == null)
                    {
                        continue;
                    }
                    foreach (BindingKey key in entries.lrg)
                    {
                        if (key.Flags() < 0)
                        {
                            continue;
                        }
                        // Keys missing from the map keep their flag, which guards the cast below
                        // against a null value.
                        if (!keyMap.Contains(key.Flags()))
                        {
                            continue;
                        }
                        // The stored values were boxed as short during renumbering, so this
                        // unboxing cast matches them.
                        key.Flags((short)keyMap[key.Flags()]);
                    }
                }
            }
        }

        // The lookup is dropped only if it exists and ended with no records, such as when it was
        // cleared above and no shape added an entry.
        if (lookup == null || lookup.bfk.Count != 0)
        {
            return;
        }
        try
        {
            ContainerRecord2 root = document.nby().hzu().bfl(5000) as ContainerRecord2;
            // Each step of this chain can meet a missing record. The resulting
            // NullReferenceException is logged by the handler below, and the lookup then stays in
            // place.
            root.FindChild(AnimationEffectCollection.b("", 15)).Child().bfk.Remove(lookup);
        }
        catch (Exception e)
        {
            if (!(e is IndexOutOfRangeException) && !(e is NullReferenceException))
            {
                throw;
            }
            GraphicsUtils.LogException(e);
        }
    }
}
