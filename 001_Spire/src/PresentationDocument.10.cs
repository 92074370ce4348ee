/*
 * Carries picture references across when slide content moves into another document, and copies one
 * embedded data record if the target lacks it. MergeShapes first gathers every picture index
 * referenced by the source's paragraphs, and for a root slide also those in the destination
 * group's binding entries. It then copies each picture into the target's mapper and rewrites the
 * destination's indexes to the new ones. The shared pictureMap is filled as a set of old indexes,
 * then reused as an old-to-new map, so collection must finish before any rewrite.
 */
using System.Collections;
using Spire.Presentation.Collections;

internal sealed partial class PresentationDocument
{
    /// <summary>
    /// Re-adds the pictures used by the source shapes to the target document
    /// and points the destination shapes at the new picture indexes.
    /// </summary>
    private void MergeShapes(PresentationDocument target, Slide2 destination, Slide2 source)
    {
        ArrayList shapes = source.ShapesList();
        SortedList pictureMap = new SortedList();
        Slide2 root = source;
        // Follows each ZOrder value as the key of a parent slide until a slide has ZOrder 0 or its
        // parent cannot be found, so root ends as the topmost reachable ancestor.
        while (root.ZOrder() != 0u)
        {
            Slide2 parent = root.GetContext().FindByKey(root.ZOrder());
            if (parent == null)
            {
                break;
            }
            root = parent;
        }

        // A slide that is its own root reads Size() from paragraphs and also gathers binding
        // entries, while a slide below a root reads StoredSize and gathers no bindings.
        if (object.ReferenceEquals(source, root))
        {
            foreach (ShapeRenderer renderer in shapes)
            {
                if (renderer.GetBody() == null)
                {
                    continue;
                }
                foreach (Paragraph paragraph in renderer.GetBody().GetParagraphs())
                {
                    // Negative values mean no picture and are skipped here and in every later
                    // check, so they are never remapped.
                    if (paragraph.Size() >= 0)
                    {
                        pictureMap[paragraph.Size()] = 1;
                    }
                }
            }

            foreach (DictionaryEntry entry in source.GetHandlers())
            {
                PresentationShape shape = entry.Value as PresentationShape;
                if (shape == null)
                {
                    continue;
                }
                foreach (Paragraph paragraph in shape.GetParagraphs())
                {
                    if (paragraph.Size() >= 0)
                    {
                        pictureMap[paragraph.Size()] = 1;
                    }
                }
            }

            // The bindings are read from the destination, not the source, because the destination
            // group already carries the copied records whose picture indexes need remapping.
            ShapeGroup4 group = destination as ShapeGroup4;
            if (group != null)
            {
                ContainerRecord2 container = group.Record.GetContainer();
                if (container != null)
                {
                    ContainerRecord3 bindings = container.FindChild(AnimationEffectCollection.b("", 18));
                    if (bindings != null && bindings.Child() != null)
                    {
                        foreach (BinaryRecord record in bindings.Child().Children)
                        {
                            EntryListRecord list = record as EntryListRecord;
                            if (list == null)
                            {
                                continue;
                            }
                            foreach (BindingKey key in list.Entries)
                            {
                                if (key.Flags() >= 0)
                                {
                                    pictureMap[key.Flags()] = 1;
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (ShapeRenderer renderer in shapes)
            {
                if (renderer.GetBody() == null)
                {
                    continue;
                }
                foreach (Paragraph paragraph in renderer.GetBody().GetParagraphs())
                {
                    if (paragraph.StoredSize >= 0)
                    {
                        pictureMap[paragraph.StoredSize] = 1;
                    }
                }
            }

            foreach (DictionaryEntry entry in source.GetHandlers())
            {
                PresentationShape shape = entry.Value as PresentationShape;
                if (shape == null)
                {
                    continue;
                }
                foreach (Paragraph paragraph in shape.GetParagraphs())
                {
                    if (paragraph.StoredSize >= 0)
                    {
                        pictureMap[paragraph.StoredSize] = 1;
                    }
                }
            }
        }

        // Reassigning an existing key in a SortedList leaves Count and key order unchanged, so
        // walking by position while overwriting values is stable; for example, keys {3, 7} become
        // {3: new index for 3, 7: new index for 7}.
        for (int index = 0; index < pictureMap.Count; index++)
        {
            short pictureIndex = (short)pictureMap.GetKey(index);
            PictureShape3 picture = Mapper().GetPicture(pictureIndex);
            // Each picture is copied into a new PictureShape3 owned by the target, and the index
            // the target mapper returns replaces the placeholder.
            pictureMap[pictureIndex] = target.Mapper().AddPicture(new PictureShape3(target, (PictureBase)picture));
        }

        // From here the destination, not the source, is rewritten, using the old-to-new map built
        // above.
        shapes = destination.ShapesList();
        foreach (ShapeRenderer renderer in shapes)
        {
            if (renderer.GetBody() == null)
            {
                continue;
            }
            foreach (Paragraph paragraph in renderer.GetBody().GetParagraphs())
            {
                if (paragraph.StoredSize >= 0)
                {
                    paragraph.StoredSize = (short)pictureMap[paragraph.StoredSize];
                }
            }
        }

        foreach (DictionaryEntry entry in destination.GetHandlers())
        {
            PresentationShape shape = entry.Value as PresentationShape;
            if (shape == null)
            {
                continue;
            }
            foreach (Paragraph paragraph in shape.GetParagraphs())
            {
                if (paragraph.StoredSize >= 0)
                {
                    paragraph.StoredSize = (short)pictureMap[paragraph.StoredSize];
                }
            }
        }

        // Binding entries were only gathered for a root source, so only then are they remapped.
        if (!object.ReferenceEquals(source, root))
        {
            return;
        }

        ShapeGroup4 destinationGroup = destination as ShapeGroup4;
        ContainerRecord2 destinationContainer = destinationGroup.Record.GetContainer();
        if (destinationContainer == null)
        {
            return;
        }
        ContainerRecord3 destinationBindings = destinationContainer.FindChild(AnimationEffectCollection.b("", 18));
        if (destinationBindings == null || destinationBindings.Child() == null)
        {
            return;
        }
        foreach (BinaryRecord record in destinationBindings.Child().Children)
        {
            EntryListRecord list = record as EntryListRecord;
            if (list == null)
            {
                continue;
            }
            foreach (BindingKey key in list.Entries)
            {
                // An entry whose index is not in the map keeps its current value instead of being
                // looked up.
                if (key.Flags() >= 0 && pictureMap.Contains(key.Flags()))
                {
                    key.Flags((short)pictureMap[key.Flags()]);
                }
            }
        }
    }

    /// <summary>
    /// Copies the embedded data record into the target document when the target has none.
    /// </summary>
    private void CopyEmbeddedPart(PresentationDocument target)
    {
        PositionRecord sourcePosition = Presentation().GetDocument().GetInfo().GetSettings().GetPositionRecord();
        PositionRecord targetPosition = target.Presentation().GetDocument().GetInfo().GetSettings().GetPositionRecord();
        int sourceIndex = sourcePosition.Position();
        int targetIndex = targetPosition.Position();
        // The copy happens only when the source points at a positive record index and the target's
        // position is still 0, so an existing target record is never replaced.
        if (sourceIndex <= 0 || targetIndex != 0)
        {
            return;
        }

        EmbeddedDataObject sourceData = Presentation().GetRecord(sourceIndex) as EmbeddedDataObject;
        if (sourceData == null)
        {
            return;
        }

        // The bytes are copied into a new array so the target's record holds its own buffer; the
        // packed flag is carried over with it.
        byte[] data = new byte[sourceData.DataLength()];
        sourceData.CopyData(0, data);
        EmbeddedDataObject copy = new EmbeddedDataObject(target, 4113, 0, data.Length, data);
        copy.SetPacked(sourceData.Packed);
        // One above the highest level in use gives the new record a level no existing child has;
        // for example, a MaxLevel of 12 gives level 13.
        copy.Level = target.Presentation().MaxLevel() + 1;
        // The record goes in before the last two children rather than at the end.
        target.Presentation().Children.Insert(target.Presentation().Children.Count - 2, copy);
        // The target's settings now point at the new record's level, the same value later read
        // back through Position().
        targetPosition.SetPosition(copy.Level);
    }
}
