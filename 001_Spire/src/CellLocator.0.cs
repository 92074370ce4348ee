internal sealed partial class CellLocator
{
    /// <summary>
    /// Rewrites every font reference under node so that it points into target's font scheme instead
    /// of this locator's. The map from old to new font values is built in full first, because every
    /// later step reads from it. Rewriting then covers the item entries from dva(), the text bodies
    /// of the shapes in duz(), nested sections, and finally, when node is a Document, its style
    /// tables. Any reference whose value has no key in the map is set to 0.
    /// </summary>
    private void SyncTables(CellLocator target, GridNode node)
    {
        System.Collections.SortedList fontMap;
        bool found;
        ItemEntry entry;
        System.Collections.IDictionaryEnumerator enumerator;
        int paragraphIndex;
        int fontIndex;
        int runIndex;
        int shapeIndex;
        int textIndex;
        int textRunIndex;
        int textFontIndex;
        PathExtruder shape;
        Grid textBody;
        Section section;
        StyleTable styleTable;
        int kind;
        Document document;
        int sourceIndex;
        int targetIndex;
        // Keys are the aznj() values of this locator's font entries; values are the matching
        // target values. SortedList.Add throws ArgumentException on a duplicate key, so two source
        // entries with the same aznj() would stop the build.
        fontMap = new System.Collections.SortedList();
        sourceIndex = 0;
        // For each source entry, target entries are searched in order and the first one that
        // Equals it wins. The cost grows with source count times target count.
        while (sourceIndex < FontSchemeAccess().Count)
        {
            found = false;
            for (targetIndex = 0; targetIndex < target.FontSchemeAccess().Count; targetIndex++)
            {
                if (FontSchemeAccess().dvt(sourceIndex).Equals(target.FontSchemeAccess().dvt(targetIndex)))
                {
                    fontMap.Add(FontSchemeAccess().dvt(sourceIndex).aznj(), target.FontSchemeAccess().dvt(targetIndex).aznj());
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // No equal entry exists in target, so a new FontReference is built for target from
                // the source entry and passed to dvu(). Whatever dvu() returns is stored as the
                // mapped value, so every source entry ends up with a key.
                fontMap.Add(FontSchemeAccess().dvt(sourceIndex).aznj(), target.FontSchemeAccess().dvu(new FontReference(target, FontSchemeAccess().dvt(sourceIndex))));
            }
            sourceIndex++;
        }
        // The cast requires that the enumerator from dva() implement IDictionaryEnumerator;
        // otherwise an InvalidCastException is thrown here.
        enumerator = (System.Collections.IDictionaryEnumerator)node.dva().GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Dictionary values that are not ItemEntry instances, including null, are skipped and
            // keep their font values unchanged.
            entry = enumerator.Value as ItemEntry;
            if (entry == null)
            {
                continue;
            }
            for (paragraphIndex = 0; paragraphIndex < entry.__nf5ca38f748a1d6eaf726b8a4().Count; paragraphIndex++)
            {
                // The paragraph-level font is read with pmi() and written back with pmd().
                fontIndex = entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pmi();
                if (fontMap.ContainsKey(fontIndex))
                {
                    // The boxed map value is unboxed to int, cut to 16 bits by the short cast,
                    // then widened again. For example, 70000 would become 4464, while values from
                    // 0 to 32767 pass unchanged.
                    entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pmd((int)(short)(int)fontMap[fontIndex]);
                }
                else
                {
                    // An unmapped value is reset to 0 rather than left pointing at a slot in this
                    // locator's scheme.
                    entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pmd(0);
                }
                // Each run carries four font slots, each read and written by a different pair:
                // aihc/aigx, aihd/aigv, aihb/aihe and aihf/aigo. Every slot is remapped the same
                // way as the paragraph font.
                for (runIndex = 0; runIndex < entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().Count; runIndex++)
                {
                    fontIndex = entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aihc();
                    if (fontMap.ContainsKey(fontIndex))
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aigx((int)(short)(int)fontMap[fontIndex]);
                    }
                    else
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aigx(0);
                    }
                    fontIndex = entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aihd();
                    if (fontMap.ContainsKey(fontIndex))
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aigv((int)(short)(int)fontMap[fontIndex]);
                    }
                    else
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aigv(0);
                    }
                    fontIndex = entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aihb();
                    if (fontMap.ContainsKey(fontIndex))
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aihe((int)(short)(int)fontMap[fontIndex]);
                    }
                    else
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aihe(0);
                    }
                    fontIndex = entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aihf();
                    if (fontMap.ContainsKey(fontIndex))
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aigo((int)(short)(int)fontMap[fontIndex]);
                    }
                    else
                    {
                        entry.__nf5ca38f748a1d6eaf726b8a4().avud(paragraphIndex).pnm().tmj(runIndex).aigo(0);
                    }
                }
            }
        }
        // Shapes are handled after the item entries, and each is looked up again by index through
        // duz().rmj().
        shapeIndex = 0;
        while (shapeIndex < node.duz().Count)
        {
            shape = node.duz().rmj(shapeIndex);
            // Only shapes that have a text body and whose fkg() is null are remapped here; others
            // keep their text fonts.
            if (shape.GetTextBody() != null && shape.fkg() == null)
            {
                // textBody is fetched once in the loop initializer and then reused for every
                // paragraph and run of this shape.
                for (textBody = shape.GetTextBody(), textIndex = 0; textIndex < textBody.__n9400f1b21cb527d7fa3d3eab().Count; textIndex++)
                {
                    textFontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pmi();
                    if (fontMap.ContainsKey(textFontIndex))
                    {
                        textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pmd((int)(short)(int)fontMap[textFontIndex]);
                    }
                    else
                    {
                        textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pmd(0);
                    }
                    for (textRunIndex = 0; textRunIndex < textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().Count; textRunIndex++)
                    {
                        textFontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aihc();
                        if (fontMap.ContainsKey(textFontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aigx((int)(short)(int)fontMap[textFontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aigx(0);
                        }
                        textFontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aihd();
                        if (fontMap.ContainsKey(textFontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aigv((int)(short)(int)fontMap[textFontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aigv(0);
                        }
                        textFontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aihb();
                        if (fontMap.ContainsKey(textFontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aihe((int)(short)(int)fontMap[textFontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aihe(0);
                        }
                        textFontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aihf();
                        if (fontMap.ContainsKey(textFontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aigo((int)(short)(int)fontMap[textFontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(textIndex).pnm().tmj(textRunIndex).aigo(0);
                        }
                    }
                }
            }
            // The same item is tested again as a Section, independent of the text-body branch
            // above. A section can therefore have its own text remapped there and its children
            // remapped by RemapSectionFonts.
            section = node.duz().rmj(shapeIndex) as Section;
            if (section != null)
            {
                RemapSectionFonts(section, fontMap);
            }
            shapeIndex++;
        }
        // Style tables exist only on a Document, so other node types stop after shapes and
        // sections.
        if (node is Document)
        {
            document = (Document)node;
            kind = 0;
            // Kinds 0 through 8 are cast to CellKind in turn. A kind whose avsq() returns null is
            // skipped, and each non-null table receives the whole map to apply itself.
            while (kind < 9)
            {
                styleTable = document.aqfy.avsq((CellKind)kind);
                if (styleTable != null)
                {
                    styleTable.__n5feceb66ffc86f38d952786c(fontMap);
                }
                kind++;
            }
        }
    }
    /// <summary>
    /// Remaps the text bodies of a section's children, depth first, using the same paragraph and
    /// four run-slot rules as SyncTables. The section's own text body is left to the caller.
    /// </summary>
    private static void RemapSectionFonts(Section section, System.Collections.SortedList fontMap)
    {
        Grid textBody;
        int fontIndex;
        int childIndex;
        int paragraphIndex;
        int runIndex;
        Section childSection;
        // The child list is read through aiol() on every pass, so each index is resolved against
        // the current list.
        for (childIndex = 0; childIndex < section.aiol().Count; childIndex++)
        {
            textBody = section.aiol().rmj(childIndex).GetTextBody();
            // Children without a text body are not remapped, but they are still checked for
            // nesting below.
            if (textBody != null)
            {
                for (paragraphIndex = 0; paragraphIndex < textBody.__n9400f1b21cb527d7fa3d3eab().Count; paragraphIndex++)
                {
                    fontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pmi();
                    if (fontMap.ContainsKey(fontIndex))
                    {
                        textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pmd((int)(short)(int)fontMap[fontIndex]);
                    }
                    else
                    {
                        textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pmd(0);
                    }
                    for (runIndex = 0; runIndex < textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().Count; runIndex++)
                    {
                        fontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aihc();
                        if (fontMap.ContainsKey(fontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aigx((int)(short)(int)fontMap[fontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aigx(0);
                        }
                        fontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aihd();
                        if (fontMap.ContainsKey(fontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aigv((int)(short)(int)fontMap[fontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aigv(0);
                        }
                        fontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aihb();
                        if (fontMap.ContainsKey(fontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aihe((int)(short)(int)fontMap[fontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aihe(0);
                        }
                        fontIndex = textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aihf();
                        if (fontMap.ContainsKey(fontIndex))
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aigo((int)(short)(int)fontMap[fontIndex]);
                        }
                        else
                        {
                            textBody.__n9400f1b21cb527d7fa3d3eab().avud(paragraphIndex).pnm().tmj(runIndex).aigo(0);
                        }
                    }
                }
            }
            // A child that is itself a Section is processed recursively before the next sibling.
            // Nesting depth is therefore limited only by stack space.
            childSection = section.aiol().rmj(childIndex) as Section;
            if (childSection != null)
            {
                RemapSectionFonts(childSection, fontMap);
            }
        }
    }
    /// <summary>
    /// Copies images named by holder properties from this locator's color scheme into target's,
    /// then rewrites each header to hold the new target value. Group2 items are entered recursively
    /// through puc(), so holders at any depth are reached. Items that are neither Group2 nor Holder
    /// are ignored.
    /// </summary>
    private void CopyGroupValues(CellLocator target, NodeCollection items)
    {
        int keyIndex;
        Registry2 properties;
        int[] keys;
        ImagePart image;
        Header header;
        int index = 0;
        while (index < items.Count)
        {
            if (items[index] is Group2)
            {
                CopyGroupValues(target, ((Group2)items[index]).puc());
            }
            else if (items[index] is Holder)
            {
                // Holders whose atzc() returns null have nothing to copy and are passed over.
                properties = ((Holder)items[index]).atzc();
                if (properties != null)
                {
                    // The same four property keys are checked on every holder, and the array is
                    // rebuilt for each one.
                    keys = new int[4] { 260, 271, 390, 453 };
                    for (keyIndex = 0; keyIndex < keys.Length; keyIndex++)
                    {
                        // An entry under a key that is not a Header yields null through the as
                        // cast and is skipped.
                        header = properties.dzc()[keys[keyIndex]] as Header;
                        // Only a positive azol() is looked up, so a header holding 0 is left
                        // unchanged.
                        if (header != null && header.azol() > 0)
                        {
                            // When rtp() finds no image for the value, the header keeps its old
                            // value.
                            image = ColorSchemeAccess().rtp((int)header.azol());
                            if (image != null)
                            {
                                // The image is wrapped in a new ImagePart owned by target and
                                // added through rtq(), and rtq's result replaces the header value.
                                // For example, a header holding 5 whose image rtq() stores at 12
                                // would then hold 12.
                                header.__n5feceb66ffc86f38d952786c((uint)target.ColorSchemeAccess().rtq(new ImagePart(target, (Descriptor)image)));
                            }
                        }
                    }
                }
            }
            index++;
        }
    }
}
