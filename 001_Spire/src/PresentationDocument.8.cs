/*
 * Copies slides between presentation documents, or within one, while keeping their linked parent
 * chain, effect keys and group version numbers consistent. CopyTree is the entry point for another
 * target document: it makes a temporary local copy, refreshes its text, then walks the ZOrder
 * chain from that copy up to its root and copies each node root-first through CopyNode. A shared
 * keyMap records old-to-new keys so that nodes already copied are reused. A shared versionMap
 * gives each copied group a fresh version number. MergeTrees and RebuildIndex bring run flags and
 * text state into line before and after copying.
 */
using System;
using System.Collections;

internal sealed partial class PresentationDocument
{
    // Fields
    private AnimationEffectList document;

    // Methods
    private Slide2 CopyNode(Slide2 source, PresentationDocument target, SortedList keyMap, IDictionary versionMap, Slide2 previous)
    {
        // The source's header id is the key for reuse lookups in keyMap and, when the source has
        // no effect keys, for the fallback key.
        int key = source.Host.GetRecord().GetHeader().GetInfo().GetId();
        // Reuse applies only when the high bit of ColorCount is set and keyMap already maps this
        // key to a nonzero value, meaning an earlier call copied it. Rows are checked before
        // columns.
        if ((source.ColorCount() & 0x80000000u) != 0 && keyMap.ContainsKey(key) && (int)keyMap[key] != 0)
        {
            int mappedKey = (int)keyMap[key];
            for (int row = 0; row < target.Rows().Count; row++)
            {
                if (target.Rows().Item(row).Host.GetRecord().GetHeader().GetInfo().GetId() == mappedKey)
                {
                    // The match links the source's version to the existing row's version, so later
                    // group copies in the same run reuse that number instead of allocating a new
                    // one.
                    uint sourceVersion = ((ShapeGroup4)source).ResolveVersion();
                    if (sourceVersion != 0)
                    {
                        versionMap[sourceVersion] = ((ShapeGroup4)target.Rows().Item(row)).ResolveVersion();
                    }
                    return target.Rows().Item(row);
                }
            }
            for (int column = 0; column < target.Columns().Count; column++)
            {
                if (target.Columns().Item(column).Host.GetRecord().GetHeader().GetInfo().GetId() == mappedKey)
                {
                    return target.Columns().Item(column);
                }
            }
            // A key can be mapped even when no node in the target carries the mapped id; the
            // caller then gets null and skips this node.
            return null;
        }

        Slide2 copy = source.CloneTo(target);
        if (copy == null)
        {
            return null;
        }
        if (previous != null)
        {
            // Links the copy to its parent in the copied chain through the parent's ColorCount
            // value.
            copy.ZOrder(previous.ColorCount());
        }

        if (copy is ShapeGroup4)
        {
            target.document.AddGroup(((ShapeGroup4)copy).Group);
            uint version = ((ShapeGroup4)source).ResolveVersion();
            if (version != 0)
            {
                if (!versionMap.Contains(version))
                {
                    // versionMap[0] holds the last version handed out. It is seeded once from the
                    // highest row version in this document, with 0x80000000 as the floor.
                    if (!versionMap.Contains(0u))
                    {
                        uint maxVersion = 0x80000000u;
                        for (int row = 0; row < Rows().Count; row++)
                        {
                            uint rowVersion = ((ShapeGroup4)Rows().Item(row)).ResolveVersion();
                            if (maxVersion < rowVersion)
                            {
                                maxVersion = rowVersion;
                            }
                        }
                        versionMap[0u] = maxVersion;
                    }
                    // Worked example: rows with versions 0x80000003 and 0x80000005 seed
                    // 0x80000005, so the first new version is 0x80000006 and the seed moves up to
                    // match.
                    uint nextVersion = (uint)versionMap[0u] + 1u;
                    versionMap[version] = nextVersion;
                    versionMap[0u] = nextVersion;
                }
                ((ShapeGroup4)source).ApplyVersion((uint)versionMap[version]);
            }
            target.annotations.Add(copy);
        }
        else
        {
            target.document.AddAnimation(copy.Animation);
            target.columns.Add(copy);
        }

        EffectTable table = target.document.GetMedia().GetRoot().GetMaster().GetEffectTable();
        OffsetRecord offsets = copy.Host.GetRecord().GetOffsets();
        // Bumps the table's third counter for the new node. The copy's offset becomes the current
        // number of unique keys.
        table.SetThirdValue(table.GetThirdValue() + 1);
        offsets.Offset(table.CountUniqueKeys());

        SortedList keys = new SortedList();
        EffectTable sourceTable = document.GetMedia().GetRoot().GetMaster().GetEffectTable();
        sourceTable.CollectKeys(keys, source.Host.GetRecord().GetEffectKeys(), true);
        if (keys.Count == 0)
        {
            // With no effect keys, the source id with its low 10 bits cleared is used as the only
            // key, with value 0.
            int baseKey = (int)(source.Host.GetRecord().GetHeader().GetInfo().GetId() & 0xFFFFFC00L);
            keys[baseKey] = 0;
        }

        IDictionaryEnumerator entry = keys.GetEnumerator();
        while (entry.MoveNext())
        {
            int oldKey = (int)entry.Key;
            int value = (int)entry.Value;
            table.GetEntries().Add(new IntPoint(offsets.Offset(), value));
            // Each new key is 1024 times the entry count after the add. If the table now holds 5
            // entries, the old key maps to 5120; the 1024 stride matches the 0xFFFFFC00 mask
            // above.
            keyMap[oldKey] = table.GetEntries().Count * 1024;
        }

        if (source is ShapeGroup4)
        {
            copy.ApplyState(source);
        }
        // RemapKeys rewrites the copy's keys through keyMap, and its result becomes the table's
        // base key. It must run after all keys of this node have been added to keyMap.
        table.SetBaseKey(copy.RemapKeys(keyMap));

        // Node, shape and tree syncing is needed only across documents. A copy within the same
        // document already shares its structures.
        if (this != target)
        {
            SyncNodes(target, copy.Host.GetRecord().GetNodes());
            MergeShapes(target, copy, source);
            DiffTrees(target, copy);
            SyncNodes(target, copy);
        }
        copy.Refresh();
        return copy;
    }

    /// <summary>
    /// Copies a node within this document using a fresh key map and no version map or parent, then
    /// moves it to position id.
    /// </summary>
    public Slide2 CopyWithId(Slide2 source, int id)
    {
        SortedList keyMap = new SortedList();
        Slide2 copy = this.CopyNode(source, this, keyMap, null, null);
        copy.MoveRange(id);
        return copy;
    }

    public Slide2 CopyTree(Slide2 source, int id, PresentationDocument target, SortedList keyMap)
    {
        // When the source already belongs to the target, a plain in-target copy is enough.
        if ((object)source.GetContext() == (object)target)
        {
            return target.CopyWithId(source, id);
        }

        Slide2 original = source;
        // The temporary copy is placed after the active columns. It is removed at the end, after
        // its chain has been copied.
        Slide2 tempCopy = this.CopyWithId(source, Columns().ActiveCount() + 1);

        // Registers every text body and reloads each paragraph and run from its style, so the
        // temporary copy carries resolved formatting before it is copied across.
        ArrayList shapes = tempCopy.ShapesList();
        for (int i = 0; i < shapes.Count; i++)
        {
            ShapeRenderer renderer = (ShapeRenderer)shapes[i];
            if (renderer.GetBody() == null)
            {
                continue;
            }
            TextBoxShape body = renderer.GetBody();
            body.GetOwner().Register(body);
            PartCollection paragraphs = body.TextFrame();
            for (int p = 0; p < paragraphs.Count; p++)
            {
                Paragraph paragraph = paragraphs.GetParagraph(p);
                paragraph.LoadFromStyle();
                for (int r = 0; r < paragraph.Runs().Count; r++)
                {
                    ShapeStyle4 run = paragraph.Runs().GetRun(r);
                    run.Refresh();
                }
            }
        }

        // Does the same style reload for handler shapes. Entries that are not PresentationShape
        // are skipped.
        CollectionWrapper handlers = tempCopy.GetHandlers();
        for (int i = 0; i < handlers.Count; i++)
        {
            PresentationShape shape = handlers.Item(i) as PresentationShape;
            if (shape == null)
            {
                continue;
            }
            shape.GetParent().Register(shape);
            PartCollection paragraphs = shape.GetParagraphs();
            for (int p = 0; p < paragraphs.Count; p++)
            {
                Paragraph paragraph = paragraphs.GetParagraph(p);
                paragraph.LoadFromStyle();
                for (int r = 0; r < paragraph.Runs().Count; r++)
                {
                    ShapeStyle4 run = paragraph.Runs().GetRun(r);
                    run.Refresh();
                }
            }
        }

        source = tempCopy;
        ArrayList chain = new ArrayList();
        if (keyMap == null)
        {
            keyMap = new SortedList();
        }

        // Collects the effect keys of all existing rows and columns into keyMap with the flag set
        // to false. CopyNode's reuse check then compares against what this document already holds.
        EffectTable table = Presentation().GetMedia().GetRoot().GetMaster().GetEffectTable();
        for (int i = 0; i < Rows().Count; i++)
        {
            table.CollectKeys(keyMap, Rows().Item(i).Host.GetRecord().GetEffectKeys(), false);
        }
        for (int i = 0; i < Columns().Count; i++)
        {
            table.CollectKeys(keyMap, Columns().Item(i).Host.GetRecord().GetEffectKeys(), false);
        }

        Slide2 current = source;
        // Follows ZOrder links through FindByKey until a node with link 0, the root, is reached.
        // The chain lists the node first and the root last.
        while (current.ZOrder() != 0u)
        {
            chain.Add(current);
            current = FindByKey(current.ZOrder());
        }
        chain.Add(current);

        ArrayList groups = new ArrayList();
        Slide2 result = null;
        Hashtable versionMap = new Hashtable();
        // Copies root-first so that each copy can be linked to its already-copied parent through
        // result.
        for (int index = chain.Count - 1; index >= 0; index--)
        {
            Slide2 node = (Slide2)chain[index];
            if (node is ShapeGroup4)
            {
                ShapeGroup4 group = (ShapeGroup4)node;
                RebuildIndex(group);
                uint version = group.ResolveVersion();
                if (version != 0u)
                {
                    // Rows that share the group's nonzero version are set aside and copied after
                    // the chain, so related groups move together.
                    for (int row = 0; row < Rows().Count; row++)
                    {
                        if (((ShapeGroup4)Rows().Item(row)).ResolveVersion() == version)
                        {
                            groups.Add(Rows().Item(row));
                        }
                    }
                }
            }

            Slide2 copy = this.CopyNode(node, target, keyMap, versionMap, result);
            if (copy == null)
            {
                continue;
            }
            // Sets the link again after CopyNode, because a reused node comes back without the
            // link that CopyNode sets on fresh copies.
            copy.ZOrder(result == null ? 0u : result.ColorCount());
            result = copy;
            if (index == 0)
            {
                // Index 0 is the temporary copy itself. Its visibility and lock flags are taken
                // from the untouched original.
                MergeTrees(original, copy);
            }
        }

        if (result != null)
        {
            result.MoveRange(id);
        }

        // The extra groups are copied with no parent. They share versionMap, so matching versions
        // stay matched in the target.
        for (int i = 0; i < groups.Count; i++)
        {
            ShapeGroup4 group = (ShapeGroup4)groups[i];
            RebuildIndex(group);
            this.CopyNode(group, target, keyMap, versionMap, null);
        }

        Columns().RemoveItem(tempCopy);
        return result;
    }

    /// <summary>
    /// Same style reload as in CopyTree, but limited to text bodies whose kind is Body.
    /// </summary>
    private static void RebuildIndex(ShapeGroup4 group)
    {
        ArrayList shapes = group.ShapesList();
        for (int i = 0; i < shapes.Count; i++)
        {
            ShapeRenderer renderer = (ShapeRenderer)shapes[i];
            if (renderer.GetBody() == null)
            {
                continue;
            }
            TextBoxShape body = renderer.GetBody();
            ItemKind3 kind = ((IElement2)body).GetKind();
            if (kind != ItemKind3.Body)
            {
                continue;
            }
            body.GetOwner().Register(body);
            PartCollection paragraphs = body.TextFrame();
            for (int p = 0; p < paragraphs.Count; p++)
            {
                Paragraph paragraph = paragraphs.GetParagraph(p);
                paragraph.LoadFromStyle();
                for (int r = 0; r < paragraph.Runs().Count; r++)
                {
                    ShapeStyle4 run = paragraph.Runs().GetRun(r);
                    run.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Pairs shapes, paragraphs and runs by index and copies each run's visible and locked flags
    /// from source to target.
    /// </summary>
    private static void MergeTrees(Slide2 source, Slide2 target)
    {
        ArrayList sourceShapes = source.ShapesList();
        ArrayList targetShapes = target.ShapesList();
        for (int i = 0; i < sourceShapes.Count; i++)
        {
            ShapeRenderer sourceRenderer = (ShapeRenderer)sourceShapes[i];
            if (sourceRenderer.GetBody() == null)
            {
                continue;
            }
            // An index mismatch or a missing body on the target side is logged. The rest of that
            // shape is skipped and the loop goes on with the next one.
            try
            {
                ShapeRenderer targetRenderer = (ShapeRenderer)targetShapes[i];
                TextBoxShape sourceBody = sourceRenderer.GetBody();
                TextBoxShape targetBody = targetRenderer.GetBody();
                PartCollection sourceParagraphs = sourceBody.TextFrame();
                PartCollection targetParagraphs = targetBody.TextFrame();
                for (int p = 0; p < sourceParagraphs.Count; p++)
                {
                    Paragraph sourceParagraph = sourceParagraphs.GetParagraph(p);
                    Paragraph targetParagraph = targetParagraphs.GetParagraph(p);
                    for (int r = 0; r < sourceParagraph.Runs().Count; r++)
                    {
                        ShapeStyle4 sourceRun = sourceParagraph.Runs().GetRun(r);
                        ShapeStyle4 targetRun = targetParagraph.Runs().GetRun(r);
                        targetRun.IsVisible(sourceRun.IsVisible());
                        targetRun.IsLocked(sourceRun.IsLocked());
                    }
                }
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
            }
        }

        CollectionWrapper sourceHandlers = source.GetHandlers();
        CollectionWrapper targetHandlers = target.GetHandlers();
        // Only the first eight handler slots are compared. A slot where either side is not a
        // PresentationShape is skipped.
        for (int i = 0; i < 8; i++)
        {
            PresentationShape sourceShape = sourceHandlers.Item(i) as PresentationShape;
            PresentationShape targetShape = targetHandlers.Item(i) as PresentationShape;
            if (sourceShape == null || targetShape == null)
            {
                continue;
            }
            try
            {
                PartCollection sourceParagraphs = sourceShape.GetParagraphs();
                PartCollection targetParagraphs = targetShape.GetParagraphs();
                for (int p = 0; p < sourceParagraphs.Count; p++)
                {
                    Paragraph sourceParagraph = sourceParagraphs.GetParagraph(p);
                    Paragraph targetParagraph = targetParagraphs.GetParagraph(p);
                    for (int r = 0; r < sourceParagraph.Runs().Count; r++)
                    {
                        ShapeStyle4 sourceRun = sourceParagraph.Runs().GetRun(r);
                        ShapeStyle4 targetRun = targetParagraph.Runs().GetRun(r);
                        targetRun.IsVisible(sourceRun.IsVisible());
                        targetRun.IsLocked(sourceRun.IsLocked());
                    }
                }
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
            }
        }
    }
}
