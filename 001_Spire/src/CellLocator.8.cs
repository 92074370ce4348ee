/*
 * Brings a CellLocator's per-node style records in line with the formats in use, optionally
 * renumbering those formats first. When renumber is set, each format index referenced by extruder
 * grids, node item entries, node bindings and document cell templates is gathered into a sorted
 * map, packed into consecutive short values and passed to ApplyProperties. Each grid, binding and
 * item then either has its style record removed when inactive, or gets its run, body, element and
 * style chain created on demand and filled through avue with the map. Item styles share one
 * TableCellFrame, which is cleared at the start, created lazily and removed again if it ends up
 * empty. Finally the cell template specs are rewritten to the new indices.
 */
using System;
using System.Collections;

internal sealed partial class CellLocator
{
    /// <summary>
    /// Cell kind passed to the frame for an item entry whose properties hold no MetricInfo.
    /// </summary>
    private const CellKind DefaultCellKind = (CellKind)4;

    /// <summary>
    /// The order of the phases matters: the map must be complete and renumbered before any avue
    /// call or template rewrite reads it. When renumber is false, indexMap stays null, avue
    /// receives null, and the template rewrite at the end is skipped.
    /// </summary>
    internal void SyncFormatRecords(ChangeNotice notice, bool renumber)
    {
        SortedList extruders = ContextFactory2.aghv(this);
        SortedList indexMap = null;

        if (renumber)
        {
            // Only the keys matter while collecting; the value 1 is a placeholder. Because keys
            // are unique, an index seen by several sources is counted once.
            indexMap = new SortedList();

            foreach (PathExtruder extruder in extruders.Values)
            {
                if (extruder == null)
                    continue;
                Grid grid = extruder.GetTextBody();
                if (grid == null)
                    continue;
                // ahzj is called on the grid before its items are read, and arvc is called on each
                // item entry below, so the index scan sees whatever state those calls leave.
                grid.ahzj();
                SyncItemCollection items = grid.__n9400f1b21cb527d7fa3d3eab();
                if (items == null)
                    continue;
                MarkUsedFormats(indexMap, items);
            }

            foreach (GridNode node in this.adal())
            {
                foreach (DictionaryEntry entry in node.dva())
                {
                    ItemEntry item = entry.Value as ItemEntry;
                    if (item == null)
                        continue;
                    item.arvc();
                    MarkUsedFormats(indexMap, item.__nf5ca38f748a1d6eaf726b8a4());
                }
            }

            foreach (GridNode node in this.adal())
            {
                SlideBindingArgs binding = node.fil();
                if (binding != null && binding.__n5feceb66ffc86f38d952786c() != null)
                    MarkUsedFormats(indexMap, binding.__n5feceb66ffc86f38d952786c());
            }

            // Template specs are marked without the flag checks in MarkUsedFormats. Any
            // non-negative index counts as used, so their formats survive renumbering.
            foreach (Document doc in this.adam())
            {
                TextBody2 body = doc.aqfy.avsw();
                if (body == null)
                    continue;
                ElementNode element = body.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                if (element == null || element.dkp() == null)
                    continue;
                foreach (BlockItem block in element.dkp().dki)
                {
                    CellTemplate template = block as CellTemplate;
                    if (template == null)
                        continue;
                    foreach (CellSpec spec in template.dln)
                    {
                        if (spec.ajzl() >= 0)
                            indexMap[spec.ajzl()] = 1;
                    }
                }
            }

            // SortedList enumerates keys in ascending order, so the new values keep the old
            // relative order. For example, used indices {3, 7, 12} become 3→0, 7→1, 12→2. The keys
            // are copied into an ArrayList first, because a collection cannot be modified while it
            // is being enumerated.
            short index = 0;
            ArrayList keys = new ArrayList(indexMap.Keys);
            foreach (object key in keys)
                indexMap[key] = index++;

            this.ApplyProperties(indexMap);
        }

        // Any existing frame under the root body's element is emptied so item styles can be
        // rebuilt from scratch. If the lookup fails, frame stays null and is created later only
        // when needed.
        TableCellFrame frame = null;
        try
        {
            // If the lookup by key 5000 yields no TextBody2, rootBody is null and the next line
            // throws a NullReferenceException, which the handler below logs instead of
            // propagating.
            TextBody2 rootBody = this.document.ajyd().agqy().dkl(5000) as TextBody2;
            ElementNode rootElement = rootBody.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
            if (rootElement != null)
            {
                frame = rootElement.dkp().dkl(4014) as TableCellFrame;
                if (frame != null)
                    frame.dki.Clear();
            }
        }
        catch (Exception ex)
        {
            // Only index and null failures are tolerated here; any other exception is rethrown
            // unchanged.
            if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException))
                throw;
            ErrorLogger.aeqe(ex);
        }

        foreach (GridNode node in this.adal())
        {
            ArrayList nodeExtruders = node.fiz();
            foreach (PathExtruder extruder in nodeExtruders)
            {
                // Extruders without a text body are skipped. Unlike the collection pass, this loop
                // does not null-check the extruder itself.
                if (extruder.GetTextBody() == null)
                    continue;
                Grid grid = extruder.GetTextBody();
                bool isActive = grid.__n9400f1b21cb527d7fa3d3eab().avud();
                // An inactive item collection means the style record is no longer needed. Removal
                // works from the inside out: the style first, then the element if it is left
                // empty, then the body if it is left empty, so no empty containers remain.
                if (!isActive)
                {
                    ContentRun run = grid.__n7a61b53701befdae0eeeffae().atyy();
                    if (run != null)
                    {
                        TextBody2 body = run.atzn();
                        if (body != null)
                        {
                            ElementNode element = body.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                            if (element != null && element.dkp() != null)
                            {
                                StyleContext style = element.dkp().rpa();
                                if (style != null)
                                    element.dkp().dki.Remove(style);
                                if (element.dkp().dki.Count == 0)
                                    body.dki.Remove(element);
                            }
                            if (body.dki.Count == 0)
                                run.atzj().Remove(body);
                        }
                    }
                }
                else
                {
                    // The owner is taken from the grid's existing structure and assigned to every
                    // newly created run, body, anchor and style, so that new nodes attach to the
                    // same owner as the existing ones.
                    object owner = grid.__n7a61b53701befdae0eeeffae().atze().dza().gaa;
                    ContentRun run = grid.__n7a61b53701befdae0eeeffae().atyy();
                    // Each missing link in the run → body → element → style chain is created and
                    // attached before the next level is looked up, so later steps never see a null
                    // parent.
                    if (run == null)
                    {
                        run = new ContentRun();
                        run.dza().gaa = owner;
                        run.dza().gaf(true);
                        grid.__n7a61b53701befdae0eeeffae().puc().Add(run);
                    }
                    TextBody2 body = run.atzn();
                    if (body == null)
                    {
                        body = new TextBody2();
                        body.dic = owner;
                        body.dif(true);
                        run.atzj().Add(body);
                    }
                    ElementNode element = body.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                    if (element == null)
                    {
                        element = new ElementNode();
                        // A new element starts with a CellValue of zero followed by an AnchorNode,
                        // and is then attached to the body through the setter overload.
                        element.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), (short)0));
                        AnchorNode anchor = new AnchorNode();
                        anchor.dic = owner;
                        element.dif(true);
                        element.dki.Add(anchor);
                        body.__n5feceb66ffc86f38d952786c(element);
                    }
                    StyleContext style = element.dkp().rpa();
                    if (style == null)
                    {
                        style = new StyleContext();
                        style.dic = owner;
                        element.dkp().dki.Add(style);
                    }
                    // avue fills the style from the grid's items, using the renumbering map when
                    // one was built.
                    grid.__n9400f1b21cb527d7fa3d3eab().avue(style, indexMap);
                }
            }

            // Bindings go through the same remove-or-create logic as grids. Their chain is reached
            // through dvh rather than through a grid.
            SlideBindingArgs binding = node.fil();
            if (binding != null && binding.__n5feceb66ffc86f38d952786c() != null)
            {
                bool isActive = binding.__n5feceb66ffc86f38d952786c().avud();
                if (!isActive)
                {
                    ContentRun run = binding.dvh.atyy();
                    if (run != null)
                    {
                        TextBody2 body = run.atzn();
                        if (body != null)
                        {
                            ElementNode element = body.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                            if (element != null && element.dkp() != null)
                            {
                                StyleContext style = element.dkp().rpa();
                                if (style != null)
                                    element.dkp().dki.Remove(style);
                                if (element.dkp().dki.Count == 0)
                                    body.dki.Remove(element);
                            }
                            if (body.dki.Count == 0)
                                run.atzj().Remove(body);
                        }
                    }
                }
                else
                {
                    object owner = binding.dvh.atze().dza().gaa;
                    ContentRun run = binding.dvh.atyy();
                    if (run == null)
                    {
                        run = new ContentRun();
                        run.dza().gaa = owner;
                        run.dza().gaf(true);
                        binding.dvh.puc().Add(run);
                    }
                    TextBody2 body = run.atzn();
                    if (body == null)
                    {
                        body = new TextBody2();
                        body.dic = owner;
                        body.dif(true);
                        run.atzj().Add(body);
                    }
                    ElementNode element = body.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                    if (element == null)
                    {
                        element = new ElementNode();
                        element.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), (short)0));
                        AnchorNode anchor = new AnchorNode();
                        anchor.dic = owner;
                        element.dif(true);
                        element.dki.Add(anchor);
                        body.__n5feceb66ffc86f38d952786c(element);
                    }
                    StyleContext style = element.dkp().rpa();
                    if (style == null)
                    {
                        style = new StyleContext();
                        style.dic = owner;
                        element.dkp().dki.Add(style);
                    }
                    binding.__n5feceb66ffc86f38d952786c().avue(style, indexMap);
                }
            }

            // Item entries do not get a chain of their own. Their styles are requested from the
            // shared frame, keyed by the node and the entry key.
            foreach (DictionaryEntry entry in node.dva())
            {
                ItemEntry item = entry.Value as ItemEntry;
                if (item == null)
                    continue;
                // The metric is read before the activity check but is used only for active
                // entries.
                MetricInfo metric = item.aihv.adce(typeof(MetricInfo)) as MetricInfo;
                if (!item.__nf5ca38f748a1d6eaf726b8a4().avud())
                    continue;

                // The frame is created at most once per call, together with any missing root body
                // or element. The root body is added to the document with the document as its
                // owner.
                if (frame == null)
                {
                    TextBody2 rootBody = this.document.ajyd().agqy().dkl(5000) as TextBody2;
                    if (rootBody == null)
                    {
                        rootBody = new TextBody2();
                        rootBody.dic = this.document;
                        rootBody.dif(true);
                        this.document.ajyd().agqy().dki.Add(rootBody);
                    }
                    ElementNode rootElement = rootBody.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                    if (rootElement == null)
                    {
                        rootElement = new ElementNode();
                        rootElement.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), (short)0));
                        AnchorNode anchor = new AnchorNode();
                        anchor.dic = rootBody.dic;
                        rootElement.dif(true);
                        rootElement.dki.Add(anchor);
                        rootBody.__n5feceb66ffc86f38d952786c(rootElement);
                    }
                    frame = new TableCellFrame();
                    frame.dic = rootElement.dic;
                    frame.dif(true);
                    rootElement.dkp().dki.Add(frame);
                }

                // A MetricInfo overrides the default kind with the value from its tkg.
                CellKind kind = DefaultCellKind;
                if (metric != null)
                    kind = (CellKind)metric.tkg();
                // The entry key must be a boxed int, or the unboxing cast throws. It is shifted
                // left by four before the narrowing cast: key 3 becomes 48. In an unchecked
                // context, key 2048 gives 32768, which wraps to -32768.
                StyleContext style = frame.__n5feceb66ffc86f38d952786c(node.__n6b86b273ff34fce19d6b804e(), (short)((int)entry.Key << 4), kind);
                // The frame may return no style, in which case the item is left as is.
                if (style != null)
                    item.__nf5ca38f748a1d6eaf726b8a4().avue(style, indexMap);
            }
        }

        // The rewrite runs only after renumbering has produced at least one entry. Each
        // non-negative spec index that appears in the map is replaced with its packed value
        // through ajzm.
        if (indexMap != null && indexMap.Count > 0)
        {
            foreach (Document doc in this.adam())
            {
                TextBody2 body = doc.aqfy.avsw();
                if (body == null)
                    continue;
                ElementNode element = body.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
                if (element == null || element.dkp() == null)
                    continue;
                foreach (BlockItem block in element.dkp().dki)
                {
                    CellTemplate template = block as CellTemplate;
                    if (template == null)
                        continue;
                    foreach (CellSpec spec in template.dln)
                    {
                        if (spec.ajzl() >= 0 && indexMap.Contains(spec.ajzl()))
                            spec.ajzm((short)indexMap[spec.ajzl()]);
                    }
                }
            }
        }

        // A frame that exists but holds no styles is taken out of the root element, so no empty
        // frame is left in the document. A frame that holds styles, or no frame at all, ends the
        // method here.
        if (frame == null || frame.dki.Count != 0)
            return;

        try
        {
            // The root body and element are looked up again rather than reused from the earlier
            // steps. A null along this path throws a NullReferenceException, which is logged
            // below.
            TextBody2 rootBody = this.document.ajyd().agqy().dkl(5000) as TextBody2;
            rootBody.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13)).dkp().dki.Remove(frame);
        }
        catch (Exception ex)
        {
            if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException))
                throw;
            ErrorLogger.aeqe(ex);
        }
    }

    /// <summary>
    /// Adds each qualifying format's plf index as a key in indexMap; repeated indices overwrite the
    /// same key. Every element of items is cast to BulletFormat4, so an element of another type
    /// throws InvalidCastException.
    /// </summary>
    private static void MarkUsedFormats(SortedList indexMap, SyncItemCollection items)
    {
        foreach (BulletFormat4 format in items)
        {
            // A format counts as used only when both plz and pmv are true and its plf is not
            // negative. A negative plf is never entered into the map.
            if (format.plz() && format.pmv() && format.plf >= 0)
                indexMap[format.plf] = 1;
        }
    }
}
