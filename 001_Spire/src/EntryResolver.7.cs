/*
 * Copies the list-style bullet pictures used by one piece of content from this resolver into
 * another, then rewrites the copied content's list-style indices to point at the new pictures.
 * CopyContent collects every used index into a sorted map, clones each picture into the target and
 * stores its new index in the map, then walks the destination content and swaps old indices for
 * new ones. When the source has no resolvable parent, slide-level format keys are collected and
 * rewritten as well. EmbedBinaryPart separately copies one embedded binary part into the target
 * when the target reports none.
 */
using Spire.Presentation.Collections;
using System;
using System.Collections;

internal sealed partial class EntryResolver {
    /// <summary>
    /// Destination paragraphs are remapped with a map built only from source indices, so each
    /// non-negative index they carry must already be a key of that map.
    /// </summary>
    private void CopyContent(EntryResolver target, ContextSource destination, ContextSource source) {
        ArrayList shapes = source.fiv();

        //key is index of old list stlye, value is index of copied list style
        SortedList styleMap = new SortedList();

        ContextSource root = source;
        // Follows fii() links through duu().aczz() until a link is 0 or does not resolve, so root
        // ends as the topmost reachable ancestor, or as source itself when it has no link.
        while (root.fii() != 0u) {
            ContextSource parent = root.duu().aczz(root.fii());
            if (parent == null)
                break;
            root = parent;
        }

        // Only a root source reads ply() and also gathers the destination slide's format keys; a
        // derived source reads plc from its own shapes and entries alone.
        if (source == root) {
            foreach (PathRenderer shape in shapes) {
                if (shape.Body() == null)
                    continue;
                foreach (Paragraph paragraph in shape.Body().__n9400f1b21cb527d7fa3d3eab()) {
                    // The value 1 only marks the index as used; SortedList keeps one entry per
                    // index however many paragraphs share it, and the loop below overwrites the
                    // value.
                    if (paragraph.ply() >= 0)
                        styleMap[paragraph.ply()] = 1;
                }
            }

            foreach (DictionaryEntry entry in source.duw()) {
                ShapeCollection4 collection = entry.Value as ShapeCollection4;
                if (collection == null)
                    continue;
                foreach (Paragraph paragraph in collection.__nf5ca38f748a1d6eaf726b8a4()) {
                    if (paragraph.ply() >= 0)
                        styleMap[paragraph.ply()] = 1;
                }
            }

            ConvertedSlide slide = destination as ConvertedSlide;
            if (slide != null) {
                ShapeCollection3 formats = slide.aqft.avsr();
                if (formats != null) {
                    NodeHolder holder = formats.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 9));
                    if (holder != null && holder.dkl() != null) {
                        foreach (BinaryBlock block in holder.dkl().dke) {
                            ItemTable table = block as ItemTable;
                            if (table == null)
                                continue;
                            foreach (FormatKey key in table.dlj) {
                                if (key.ajzf() >= 0)
                                    styleMap[key.ajzf()] = 1;
                            }
                        }
                    }
                }
            }
        } else {
            foreach (PathRenderer shape in shapes) {
                if (shape.Body() == null)
                    continue;
                foreach (Paragraph paragraph in shape.Body().__n9400f1b21cb527d7fa3d3eab()) {
                    if (paragraph.plc >= 0)
                        styleMap[paragraph.plc] = 1;
                }
            }

            foreach (DictionaryEntry entry in source.duw()) {
                ShapeCollection4 collection = entry.Value as ShapeCollection4;
                if (collection == null)
                    continue;
                foreach (Paragraph paragraph in collection.__nf5ca38f748a1d6eaf726b8a4()) {
                    if (paragraph.plc >= 0)
                        styleMap[paragraph.plc] = 1;
                }
            }
        }

        // Each used index is cloned into the target once. For example, if indices 3 and 5 are used
        // and the target store returns 0 and 1, the map becomes 3→0 and 5→1, and a paragraph with
        // plc 5 is later set to 1. Replacing the value of an existing key leaves Count and key
        // order unchanged, so positional access stays valid.
        for (int index = 0; index < styleMap.Count; index++) {
            short oldIndex = (short)styleMap.GetKey(index);
            BulletImagePart image = adbg().dqu(oldIndex);
            styleMap[oldIndex] = target.adbg().dqu(new BulletImagePart(target, (PictureShape2)image));
        }

        // Shapes are re-read from destination, whose paragraphs take the new indices; negative
        // values mean no list style and are skipped.
        shapes = destination.fiv();
        foreach (PathRenderer shape in shapes) {
            if (shape.Body() == null)
                continue;
            foreach (Paragraph paragraph in shape.Body().__n9400f1b21cb527d7fa3d3eab()) {
                //replace list style
                if (paragraph.plc >= 0)
                    paragraph.plc = (short)styleMap[paragraph.plc];
            }
        }

        foreach (DictionaryEntry entry in destination.duw()) {
            ShapeCollection4 collection = entry.Value as ShapeCollection4;
            if (collection == null)
                continue;
            foreach (Paragraph paragraph in collection.__nf5ca38f748a1d6eaf726b8a4()) {
                //replace list style
                if (paragraph.plc >= 0)
                    paragraph.plc = (short)styleMap[paragraph.plc];
            }
        }

        // Format keys are rewritten only in the root case, the same case in which they were
        // gathered; the Contains check leaves keys without a copied picture unchanged.
        if (source != root)
            return;

        ConvertedSlide convertedSlide = destination as ConvertedSlide;
        if (convertedSlide == null)
            return;
        ShapeCollection3 slideFormats = convertedSlide.aqft.avsr();
        if (slideFormats == null)
            return;

        NodeHolder slideHolder = slideFormats.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 9));
        if (slideHolder == null || slideHolder.dkl() == null)
            return;

        foreach (BinaryBlock block in slideHolder.dkl().dke) {
            ItemTable table = block as ItemTable;
            if (table == null)
                continue;
            foreach (FormatKey key in table.dlj) {
                if (key.ajzf() >= 0 && styleMap.Contains(key.ajzf()))
                    key.ajzg((short)styleMap[key.ajzf()]);
            }
        }
    }

    /// <summary>
    /// Acts only when the source count is positive and the target count is zero; the last line
    /// writes a value from the copy back into the target's size record.
    /// </summary>
    private void EmbedBinaryPart(EntryResolver target) {
        ContentSize sourceSize = adav().ajxx().agqs().amua().aiek();
        ContentSize targetSize = target.adav().ajxx().agqs().amua().aiek();
        int sourceCount = sourceSize.agqc();
        int targetCount = targetSize.agqc();
        if (sourceCount <= 0 || targetCount != 0)
            return;

        EmbeddedPart part = adav().ajxn(sourceCount) as EmbeddedPart;
        if (part == null)
            return;

        // The buffer is sized from the part's reported length and filled from offset 0, so the new
        // part gets its own byte array.
        byte[] bytes = new byte[part.__n4b227777d4dd1fc61c6f884f()];
        ((BinaryBlock)part).__n5feceb66ffc86f38d952786c(0, bytes);
        EmbeddedPart copy = new EmbeddedPart(target, 0x1031, 0, bytes.Length, bytes);
        copy.dik(part.dij());
        // The copy takes the target's ajxt() value plus one.
        copy.dib(target.adav().ajxt() + 1);
        // The copy goes ahead of the last two entries of the target's list, so that list must hold
        // at least two items or Insert throws ArgumentOutOfRangeException.
        target.adav().dke.Insert(target.adav().dke.Count - 2, copy);

        targetSize.__n5feceb66ffc86f38d952786c(copy.dia());
    }
}
