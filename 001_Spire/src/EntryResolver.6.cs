internal sealed partial class EntryResolver {
    /// <summary>
    /// Remaps every font index in source from this resolver's font list to target's. The mapping is
    /// built first, then applied to the style table, element bodies, nested containers and, for
    /// slides, region decoders. Unmapped indices become 0.
    /// </summary>
    private void BuildLinkMap(EntryResolver target, ContextSource source) {
        // Maps a font's Index() in this resolver to its index in target. SortedList.Add throws
        // ArgumentException if two local fonts report the same Index(). Values are boxed ints, so
        // readers unbox with (int) before narrowing to short.
        System.Collections.SortedList fontMap = new System.Collections.SortedList();
        for (int i = 0; i < Fonts().Count; i++) {
            bool found = false;
            for (int j = 0; j < target.Fonts().Count; j++) {
                // Linear search in which the first target font that Equals the local font wins.
                // The cost is local count times target count.
                if (Fonts().GetFont(i).Equals(target.Fonts().GetFont(j))) {
                    fontMap.Add(Fonts().GetFont(i).Index(), target.Fonts().GetFont(j).Index());
                    found = true;
                    break;
                }
            }
            if (!found) {
                // When no equal font exists, a copy bound to target is appended, and AddFont's
                // return value becomes the mapped index. Example: local fonts 0 and 1, target
                // already holds an equal of local 1 at index 3; the map becomes {0 → AddFont
                // result, 1 → 3}.
                fontMap.Add(Fonts().GetFont(i).Index(), target.Fonts().AddFont(new FontReference(target, Fonts().GetFont(i))));
            }
        }
        // The enumerator cast requires StyleTable() to enumerate as a dictionary. Entries whose
        // value is not a ShapeCollection4 are skipped.
        System.Collections.IDictionaryEnumerator styles = (System.Collections.IDictionaryEnumerator)source.StyleTable().GetEnumerator();
        while (styles.MoveNext()) {
            ShapeCollection4 collection = styles.Value as ShapeCollection4;
            if (collection == null) {
                continue;
            }
            for (int p = 0; p < collection.Paragraphs().Count; p++) {
                // Paragraph-level font index, rewritten through the map.
                int fontIndex = collection.Paragraphs().GetParagraph(p).GetFontIndex();
                if (fontMap.ContainsKey(fontIndex)) {
                    collection.Paragraphs().GetParagraph(p).SetFontIndex((short)(int)fontMap[fontIndex]);
                }
                else {
                    // An index with no entry in the map is reset to 0 rather than left pointing
                    // into the wrong list.
                    collection.Paragraphs().GetParagraph(p).SetFontIndex(0);
                }
                // Each run carries four separate font slots: Latin, East Asian, complex and
                // symbol. Each slot is remapped independently by the same lookup-or-zero rule.
                for (int r = 0; r < collection.Paragraphs().GetParagraph(p).Runs().Count; r++) {
                    fontIndex = collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetLatinFont();
                    if (fontMap.ContainsKey(fontIndex)) {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetLatinFont((short)(int)fontMap[fontIndex]);
                    }
                    else {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetLatinFont(0);
                    }
                    fontIndex = collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetEastAsianFont();
                    if (fontMap.ContainsKey(fontIndex)) {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetEastAsianFont((short)(int)fontMap[fontIndex]);
                    }
                    else {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetEastAsianFont(0);
                    }
                    fontIndex = collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetComplexFont();
                    if (fontMap.ContainsKey(fontIndex)) {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetComplexFont((short)(int)fontMap[fontIndex]);
                    }
                    else {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetComplexFont(0);
                    }
                    fontIndex = collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetSymbolFont();
                    if (fontMap.ContainsKey(fontIndex)) {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetSymbolFont((short)(int)fontMap[fontIndex]);
                    }
                    else {
                        collection.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetSymbolFont(0);
                    }
                }
            }
        }
        // The same paragraph and run rewrite is applied to each element of source.
        for (int k = 0; k < source.Elements().Count; k++) {
            PathRenderer element = source.Elements().ItemAt(k);
            // Only bodies whose Reference() is null are rewritten here; elements with a reference
            // keep their indices in this pass.
            if (element.Body() != null && element.Reference() == null) {
                FillConverterBase body = element.Body();
                for (int p = 0; p < body.Paragraphs().Count; p++) {
                    int fontIndex = body.Paragraphs().GetParagraph(p).GetFontIndex();
                    if (fontMap.ContainsKey(fontIndex)) {
                        body.Paragraphs().GetParagraph(p).SetFontIndex((short)(int)fontMap[fontIndex]);
                    }
                    else {
                        body.Paragraphs().GetParagraph(p).SetFontIndex(0);
                    }
                    for (int r = 0; r < body.Paragraphs().GetParagraph(p).Runs().Count; r++) {
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetLatinFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetLatinFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetLatinFont(0);
                        }
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetEastAsianFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetEastAsianFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetEastAsianFont(0);
                        }
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetComplexFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetComplexFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetComplexFont(0);
                        }
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetSymbolFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetSymbolFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetSymbolFont(0);
                        }
                    }
                }
            }
            // This check is independent of the body test above, so a container element's children
            // are still walked even when its own body was skipped.
            IReadable readable = source.Elements().ItemAt(k) as IReadable;
            if (readable != null) {
                SaveEntries(readable, fontMap);
            }
        }
        // Only ConvertedSlide has a RegionTable. For any other source, the work ends after the
        // elements.
        ConvertedSlide slide = source as ConvertedSlide;
        if (slide == null) {
            return;
        }
        // Region values 0 through 8 are cast to Region2. A region without a decoder is skipped,
        // and each decoder remaps with the same fontMap.
        for (int region = 0; region < 9; region++) {
            BlockDecoder decoder = slide.RegionTable.GetDecoder((Region2)region);
            if (decoder != null) {
                decoder.RemapFonts(fontMap);
            }
        }
    }
    /// <summary>
    /// Recursive helper that rewrites paragraph and run font indices for every element of
    /// container, then descends into any element that is itself an IReadable. Recursion depth
    /// equals the nesting depth. Unlike the top-level loop, it does not check Reference(), so all
    /// nested bodies are rewritten.
    /// </summary>
    private static void SaveEntries(IReadable container, System.Collections.SortedList fontMap) {
        for (int i = 0; i < container.Elements().Count; i++) {
            // A null body skips only the text rewrite; the element is still tested below for
            // children.
            FillConverterBase body = container.Elements().ItemAt(i).Body();
            if (body != null) {
                for (int p = 0; p < body.Paragraphs().Count; p++) {
                    int fontIndex = body.Paragraphs().GetParagraph(p).GetFontIndex();
                    // The same lookup-or-zero rule as in BuildLinkMap: a mapped index is narrowed
                    // to short, and an unmapped one becomes 0.
                    if (fontMap.ContainsKey(fontIndex)) {
                        body.Paragraphs().GetParagraph(p).SetFontIndex((short)(int)fontMap[fontIndex]);
                    }
                    else {
                        body.Paragraphs().GetParagraph(p).SetFontIndex(0);
                    }
                    // All four run font slots are handled the same way as in BuildLinkMap.
                    for (int r = 0; r < body.Paragraphs().GetParagraph(p).Runs().Count; r++) {
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetLatinFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetLatinFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetLatinFont(0);
                        }
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetEastAsianFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetEastAsianFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetEastAsianFont(0);
                        }
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetComplexFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetComplexFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetComplexFont(0);
                        }
                        fontIndex = body.Paragraphs().GetParagraph(p).Runs().GetRun(r).GetSymbolFont();
                        if (fontMap.ContainsKey(fontIndex)) {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetSymbolFont((short)(int)fontMap[fontIndex]);
                        }
                        else {
                            body.Paragraphs().GetParagraph(p).Runs().GetRun(r).SetSymbolFont(0);
                        }
                    }
                }
            }
            // Descends into nested containers with the same map, so the whole tree shares one
            // mapping.
            IReadable child = container.Elements().ItemAt(i) as IReadable;
            if (child != null) {
                SaveEntries(child, fontMap);
            }
        }
    }
    /// <summary>
    /// Copies images referenced by shape options from this resolver's blip store into target's and
    /// rewrites the stored blip indices. Group nodes are walked recursively; only LeafNode entries
    /// with non-null Options() are inspected.
    /// </summary>
    private void SaveChildren(EntryResolver target, EventSource children) {
        for (int i = 0; i < children.Count; i++) {
            if (children[i] is GroupNode2) {
                // Group children are handled by recursion before moving on, so nesting depth sets
                // the recursion depth.
                this.SaveChildren(target, ((GroupNode2)children[i]).Children());
                continue;
            }
            if (!(children[i] is LeafNode)) {
                continue;
            }
            Block options = ((LeafNode)children[i]).Options();
            if (options == null) {
                continue;
            }
            // Only these four property ids are checked for a blip reference. Other properties are
            // never touched.
            int[] blipProperties = new int[] { 260, 271, 390, 453 };
            for (int j = 0; j < blipProperties.Length; j++) {
                // A property that is missing or is not a Cell2 yields null through the as-cast and
                // is skipped.
                Cell2 property = options.Properties()[blipProperties[j]] as Cell2;
                // A blip index of 0 or less means no image is referenced, so there is nothing to
                // copy.
                if (property == null || property.BlipIndex() <= 0) {
                    continue;
                }
                // The index is looked up in this resolver's store, not target's. A null result
                // leaves the property unchanged.
                ImagePart image = BlipStore().GetBlip((int)property.BlipIndex());
                if (image == null) {
                    continue;
                }
                // The blip must be a PictureShape2, or the explicit cast throws
                // InvalidCastException. Each qualifying reference calls AddBlip again, and this
                // code does no de-duplication of its own. The property is then pointed at the
                // index AddBlip returns in target.
                property.SetBlipIndex((uint)target.BlipStore().AddBlip(new ImagePart(target, (PictureShape2)image)));
            }
        }
    }
}
