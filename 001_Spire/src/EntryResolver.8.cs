/*
 * Rebuilds the paragraph-numbering formats of every source in the presentation. When renumber is
 * set, it first gathers each non-negative number id used by visible numbered paragraphs in
 * renderers, source shapes, source relations and slide format tables, maps those ids onto a dense
 * 0-based sequence and passes the map to ApplyNumbering. It then empties the shared text container
 * in the document store and walks every source, either building the span, collection, holder and
 * format chain and applying the format, or removing the format chain when the paragraphs carry no
 * format. Finally it rewrites slide format keys through the map and detaches the shared container
 * if it stayed empty.
 */
using System;
using System.Collections;

internal sealed partial class EntryResolver
{
    /// <summary>
    /// When renumber is false, numbers stays null for the whole call and is passed as null to each
    /// ApplyFormat call and skipped in the final slide remap.
    /// </summary>
    internal void MergeFormats(ConfigHolder config, bool renumber)
    {
        // Together with an empty string, this value is passed to TextLineFormatCollection.b to get
        // the name used for every holder lookup and every NamedRecord created here, so lookups and
        // newly built holders use the same name.
        int stringKey = 8;
        SortedList renderers = ShapeFactory.GetRenderers(this);
        // Maps each old number id to its new short id; only built when renumber is set.
        SortedList numbers = null;
        // The shared TextContainer under the document store; it is cleared below, or created
        // lazily on the first shape that needs it, and removed at the end if nothing was added.
        TextContainer container = null;

        if (renumber)
        {
            // Used as a set ordered by id: the value 1 is a placeholder that is later overwritten
            // with the new number, and a repeated id lands on the same key.
            numbers = new SortedList();

            foreach (PathRenderer renderer in renderers.Values)
            {
                if (renderer == null)
                    continue;
                FillConverterBase body = renderer.Body();
                if (body == null)
                    continue;
                body.Prepare();
                ParagraphList2 paragraphs = body.Paragraphs();
                if (paragraphs == null)
                    continue;
                foreach (Paragraph paragraph in paragraphs)
                {
                    // Hidden paragraphs, unnumbered paragraphs and negative ids are not collected,
                    // so they take no slot in the new sequence.
                    if (paragraph.IsVisible() && paragraph.HasNumber() && paragraph.NumberId >= 0)
                        numbers[paragraph.NumberId] = 1;
                }
            }

            foreach (ContextSource source in GetSources())
            {
                foreach (DictionaryEntry entry in source.Shapes())
                {
                    ShapeCollection4 shapes = entry.Value as ShapeCollection4;
                    if (shapes == null)
                        continue;
                    shapes.Refresh();
                    foreach (Paragraph paragraph in shapes.Paragraphs())
                    {
                        if (paragraph.IsVisible() && paragraph.HasNumber() && paragraph.NumberId >= 0)
                            numbers[paragraph.NumberId] = 1;
                    }
                }
            }

            foreach (ContextSource source in GetSources())
            {
                PartRelation relation = source.Relation();
                if (relation == null || relation.Paragraphs() == null)
                    continue;
                foreach (Paragraph paragraph in relation.Paragraphs())
                {
                    if (paragraph.IsVisible() && paragraph.HasNumber() && paragraph.NumberId >= 0)
                        numbers[paragraph.NumberId] = 1;
                }
            }

            foreach (ConvertedSlide slide in GetSlides())
            {
                ShapeCollection3 shapes = slide.Source.GetCollection();
                if (shapes == null)
                    continue;
                // Slide-level format tables reference number ids through FormatKey indexes, so
                // those indexes are collected as well and get renumbered with the paragraphs.
                NodeHolder holder = shapes.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                if (holder == null || holder.Content() == null)
                    continue;
                foreach (BinaryBlock block in holder.Content().Items)
                {
                    ItemTable table = block as ItemTable;
                    if (table == null)
                        continue;
                    foreach (FormatKey formatKey in table.Entries)
                    {
                        if (formatKey.GetIndex() >= 0)
                            numbers[formatKey.GetIndex()] = 1;
                    }
                }
            }

            // Keys come out in ascending order, so ids {2, 5, 9} become 2→0, 5→1, 9→2, keeping
            // relative order while closing gaps.
            short next = 0;
            // Keys are copied first because assigning into the SortedList while enumerating its
            // live Keys collection would invalidate the enumerator.
            foreach (object key in new ArrayList(numbers.Keys))
                numbers[key] = next++;

            ApplyNumbering(numbers);
        }

        // The lookup chain assumes the store child with id 5000 and its holder exist; if the store
        // is missing, the call on null throws and is logged, leaving container null so it can be
        // created lazily later.
        try
        {
            ShapeCollection3 store = renderState.GetDocument().GetStore().GetChild(5000) as ShapeCollection3;
            NodeHolder holder = store.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
            if (holder != null)
            {
                container = holder.Content().GetChild(4014) as TextContainer;
                if (container != null)
                    container.Items.Clear();
            }
        }
        catch (Exception ex)
        {
            // Only index and null-reference failures are swallowed and logged; any other exception
            // is rethrown.
            if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException))
                throw;
            ErrorLogger.Log(ex);
        }

        foreach (ContextSource source in GetSources())
        {
            foreach (PathRenderer renderer in source.Renderers())
            {
                if (renderer.Body() == null || renderer.Body().Paragraphs() == null)
                    continue;
                FillConverterBase body = renderer.Body();
                // HasFormat selects between building or reusing the format chain and tearing an
                // existing one down.
                bool numbered = body.Paragraphs().HasFormat();
                if (numbered)
                {
                    // Each node created in this branch is given this parent, taken from the
                    // template span, and is marked with SetCreated(true).
                    object parent = body.TextBody().TemplateSpan().Properties().Parent;
                    ParagraphSpan span = body.TextBody().GetSpan();
                    if (span == null)
                    {
                        span = new ParagraphSpan();
                        span.Properties().Parent = parent;
                        span.Properties().SetCreated(true);
                        body.TextBody().Spans().Add(span);
                    }
                    ShapeCollection3 collection = span.Collection();
                    if (collection == null)
                    {
                        collection = new ShapeCollection3();
                        collection.Parent = parent;
                        collection.SetCreated(true);
                        span.Children().Add(collection);
                    }
                    NodeHolder holder = collection.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                    if (holder == null)
                    {
                        holder = new NodeHolder();
                        // The new holder receives the named record first, so later Find calls with
                        // the same name locate it, followed by an empty ParagraphList3.
                        holder.Items.Add(new NamedRecord(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 0));
                        ParagraphList3 list = new ParagraphList3();
                        list.Parent = parent;
                        holder.SetCreated(true);
                        holder.Items.Add(list);
                        collection.SetHolder(holder);
                    }
                    // An existing first format is reused; only when none exists is a new RunFormat
                    // appended.
                    RunFormat format = holder.Content().FirstFormat();
                    if (format == null)
                    {
                        format = new RunFormat();
                        format.Parent = parent;
                        holder.Content().Items.Add(format);
                    }
                    body.Paragraphs().ApplyFormat(format, numbers);
                }
                else
                {
                    // Removal goes bottom-up: the format first, then the holder if its content is
                    // empty, then the collection if it has no items, so non-empty containers are
                    // kept.
                    ParagraphSpan span = body.TextBody().GetSpan();
                    if (span == null)
                        continue;
                    ShapeCollection3 collection = span.Collection();
                    if (collection == null)
                        continue;
                    NodeHolder holder = collection.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                    if (holder != null && holder.Content() != null)
                    {
                        RunFormat format = holder.Content().FirstFormat();
                        if (format != null)
                            holder.Content().Items.Remove(format);
                        if (holder.Content().Items.Count == 0)
                            collection.Items.Remove(holder);
                    }
                    if (collection.Items.Count == 0)
                        span.Children().Remove(collection);
                }
            }

            // The source relation gets the same build-or-strip treatment as the renderers, working
            // on relation.Content instead of a renderer body.
            PartRelation relation = source.Relation();
            if (relation != null && relation.Paragraphs() != null)
            {
                bool numbered = relation.Paragraphs().HasFormat();
                if (numbered)
                {
                    object parent = relation.Content.TemplateSpan().Properties().Parent;
                    ParagraphSpan span = relation.Content.GetSpan();
                    if (span == null)
                    {
                        span = new ParagraphSpan();
                        span.Properties().Parent = parent;
                        span.Properties().SetCreated(true);
                        relation.Content.Spans().Add(span);
                    }
                    ShapeCollection3 collection = span.Collection();
                    if (collection == null)
                    {
                        collection = new ShapeCollection3();
                        collection.Parent = parent;
                        collection.SetCreated(true);
                        span.Children().Add(collection);
                    }
                    NodeHolder holder = collection.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                    if (holder == null)
                    {
                        holder = new NodeHolder();
                        holder.Items.Add(new NamedRecord(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 0));
                        ParagraphList3 list = new ParagraphList3();
                        list.Parent = parent;
                        holder.SetCreated(true);
                        holder.Items.Add(list);
                        collection.SetHolder(holder);
                    }
                    RunFormat format = holder.Content().FirstFormat();
                    if (format == null)
                    {
                        format = new RunFormat();
                        format.Parent = parent;
                        holder.Content().Items.Add(format);
                    }
                    relation.Paragraphs().ApplyFormat(format, numbers);
                }
                else
                {
                    ParagraphSpan span = relation.Content.GetSpan();
                    if (span != null)
                    {
                        ShapeCollection3 collection = span.Collection();
                        if (collection != null)
                        {
                            NodeHolder holder = collection.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                            if (holder != null && holder.Content() != null)
                            {
                                RunFormat format = holder.Content().FirstFormat();
                                if (format != null)
                                    holder.Content().Items.Remove(format);
                                if (holder.Content().Items.Count == 0)
                                    collection.Items.Remove(holder);
                            }
                            if (collection.Items.Count == 0)
                                span.Children().Remove(collection);
                        }
                    }
                }
            }

            foreach (DictionaryEntry entry in source.Shapes())
            {
                ShapeCollection4 shapes = entry.Value as ShapeCollection4;
                if (shapes == null)
                    continue;
                // The hyperlink extension is read before the HasFormat check and later picks the
                // region for the created format.
                Hyperlink link = shapes.Extensions.Find(typeof(Hyperlink)) as Hyperlink;
                if (!shapes.Paragraphs().HasFormat())
                    continue;
                // On the first formatted shape with no container, the store, its holder and the
                // container are created if absent and linked into the document.
                if (container == null)
                {
                    ShapeCollection3 store = renderState.GetDocument().GetStore().GetChild(5000) as ShapeCollection3;
                    if (store == null)
                    {
                        store = new ShapeCollection3();
                        store.Parent = renderState;
                        store.SetCreated(true);
                        renderState.GetDocument().GetStore().Items.Add(store);
                    }
                    NodeHolder holder = store.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                    if (holder == null)
                    {
                        holder = new NodeHolder();
                        holder.Items.Add(new NamedRecord(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), 0));
                        ParagraphList3 list = new ParagraphList3();
                        list.Parent = store.Parent;
                        holder.SetCreated(true);
                        holder.Items.Add(list);
                        store.SetHolder(holder);
                    }
                    container = new TextContainer();
                    // The container takes the holder's parent, while the holder's list takes the
                    // store's parent, which is renderState.
                    container.Parent = holder.Parent;
                    container.SetCreated(true);
                    holder.Content().Items.Add(container);
                }
                Region2 region = Region2.Default;
                // Without a hyperlink, Region2.Default is used; otherwise the link's action type
                // is cast to Region2.
                if (link != null)
                    region = (Region2)link.ActionType();
                // The shape key is unboxed as int and shifted left by four, so key 3 gives 48; a
                // key boxed as any other type makes the unboxing cast throw.
                RunFormat format = container.CreateFormat(source.SourceId(), (short)((int)entry.Key << 4), region);
                // When CreateFormat returns null, the shape's paragraphs are left unformatted.
                if (format != null)
                    shapes.Paragraphs().ApplyFormat(format, numbers);
            }
        }

        // Skipped when renumbering was off or when no ids were found.
        if (numbers != null && numbers.Count > 0)
        {
            foreach (ConvertedSlide slide in GetSlides())
            {
                ShapeCollection3 shapes = slide.Source.GetCollection();
                if (shapes == null)
                    continue;
                NodeHolder holder = shapes.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                if (holder == null || holder.Content() == null)
                    continue;
                foreach (BinaryBlock block in holder.Content().Items)
                {
                    ItemTable table = block as ItemTable;
                    if (table == null)
                        continue;
                    foreach (FormatKey formatKey in table.Entries)
                    {
                        // Indexes not present in the map keep their value; the stored value is a
                        // boxed short, matching the cast.
                        if (formatKey.GetIndex() >= 0 && numbers.Contains(formatKey.GetIndex()))
                            formatKey.SetIndex((short)numbers[formatKey.GetIndex()]);
                    }
                }
            }
        }

        // Runs only if the container exists and received no formats during this call.
        if (container != null && container.Items.Count == 0)
        {
            try
            {
                ShapeCollection3 store = renderState.GetDocument().GetStore().GetChild(5000) as ShapeCollection3;
                // Any null link in this chain throws NullReferenceException, which the catch below
                // logs instead of propagating.
                store.Find(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)).Content().Items.Remove(container);
            }
            catch (Exception ex)
            {
                if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException))
                    throw;
                ErrorLogger.Log(ex);
            }
        }
    }
}
