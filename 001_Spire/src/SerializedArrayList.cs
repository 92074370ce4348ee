/*
 * Holds binary records read from a length-bounded stretch of a stream and writes them back,
 * leaving out records that would be empty on output. Reading drops shape id lists that report
 * being modified. Writing and size calculation share the same skip rules, so for the same
 * filterTimings flag the computed size matches the bytes written. ApplyToItems passes an owner
 * object to each kept record in list order.
 */
using System;
using System.Collections;
using System.IO;

internal class SerializedArrayList : ArrayList
{
    /// <summary>
    /// Reads records until the stream position reaches the start position plus length; a length of
    /// zero or less reads nothing, and a record that runs past the end is still added before the
    /// loop stops.
    /// </summary>
    internal void ReadItems(object parent, BinaryReader reader, int length)
    {
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end)
        {
            RecordBase2 record = ElementFactory.ReadElement(parent, reader);
            if (record is ShapeIdListRecord)
            {
                ShapeIdListRecord shapeIdList = (ShapeIdListRecord)record;
                if (shapeIdList.IsModified())
                {
                    // A modified shape id list is consumed from the stream but never added, so it
                    // is not written back.
                    continue;
                }
            }

            Add(record);
        }
    }

    internal int Serialize(BinaryWriter writer)
    {
        // Writes without timing filtering, so SlideTiming records are never skipped here.
        return SerializeItems(writer, false);
    }

    internal int SerializeItems(BinaryWriter writer, bool filterTimings)
    {
        // The result is the number of bytes written, measured from the stream position before the
        // first record.
        long start = writer.BaseStream.Position;
        foreach (RecordBase2 record in this)
        {
            // A child list with no children, or whose single child is a container with no items,
            // is left out entirely.
            if (record is ChildListRecord)
            {
                ChildListRecord childList = (ChildListRecord)record;
                if (childList.Children().Count == 0)
                {
                    continue;
                }

                if (childList.Children().Count == 1 && childList.Children()[0] is ContainerRecord2)
                {
                    ContainerRecord2 container = (ContainerRecord2)(childList.Children()[0]);
                    if (container.Items.Count == 0)
                    {
                        continue;
                    }
                }
            }

            // With filtering on, a timing whose timeline status is Unset is written only if its
            // slide exists, has records, and record 511 there is a flag record with bit 0x08 set;
            // timings with any other status are written.
            if (filterTimings && record is SlideTiming)
            {
                SlideTiming timing = (SlideTiming)record;
                if (timing.GetTimeline().GetStatus() == StatusCode.Unset)
                {
                    if (timing.GetSlide() == null)
                    {
                        continue;
                    }

                    if (timing.GetSlide().GetRecords() == null)
                    {
                        continue;
                    }

                    FlagRecord flagRecord = timing.GetSlide().GetRecords()[511] as FlagRecord;
                    if (flagRecord == null)
                    {
                        continue;
                    }

                    if ((flagRecord.Flags() & 0x08u) == 0u)
                    {
                        continue;
                    }
                }
            }

            record.WriteRecord(writer);
        }

        return (int)(writer.BaseStream.Position - start);
    }

    internal virtual int GetSerializedSize()
    {
        return CalculateSerializedSize(false);
    }

    /// <summary>
    /// Must apply exactly the skip rules of SerializeItems, or the size computed here would
    /// disagree with the bytes later written.
    /// </summary>
    internal virtual int CalculateSerializedSize(bool filterTimings)
    {
        int size = 0;
        foreach (RecordBase2 record in this)
        {
            if (record is ChildListRecord)
            {
                ChildListRecord childList = (ChildListRecord)record;
                if (childList.Children().Count == 0)
                {
                    continue;
                }

                if (childList.Children().Count == 1 && childList.Children()[0] is ContainerRecord2)
                {
                    ContainerRecord2 container = (ContainerRecord2)(childList.Children()[0]);
                    if (container.Items.Count == 0)
                    {
                        continue;
                    }
                }
            }

            if (filterTimings && record is SlideTiming)
            {
                SlideTiming timing = (SlideTiming)record;
                if (timing.GetTimeline().GetStatus() == StatusCode.Unset)
                {
                    if (timing.GetSlide() == null)
                    {
                        continue;
                    }

                    if (timing.GetSlide().GetRecords() == null)
                    {
                        continue;
                    }

                    FlagRecord flagRecord = timing.GetSlide().GetRecords()[511] as FlagRecord;
                    if (flagRecord == null)
                    {
                        continue;
                    }

                    if ((flagRecord.Flags() & 0x08u) == 0u)
                    {
                        continue;
                    }
                }
            }

            size += record.GetSize();
        }

        return size;
    }

    internal void ApplyToItems(object owner)
    {
        // Records are visited in list order, each with the same owner object.
        foreach (RecordBase2 record in this)
        {
            record.ApplyTo(owner);
        }
    }
}
