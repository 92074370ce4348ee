/*
 * Holds a flat list of binary records and offers lookups by record type, level or flag id, size
 * sums over leading records, and serialization. Create wraps a new list of parsed records.
 * AddAnimation and AddGroup insert before the last two children, so those two stay at the end.
 * WriteTo emits an 8-byte header for each child, holding its packed value, type and data length,
 * followed by the child's own bytes.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal sealed class AnimationEffectList : RecordBase {
   /// <summary>
   /// Starts at 1 until it is set through Version(long).
   /// </summary>
   private long version = 1L;

   internal AnimationEffectList(object owner) {
      Owner = owner;
   }

   internal long Version() {
      return version;
   }

   internal void Version(long value) {
      version = value;
   }

   /// <summary>
   /// Sums data length plus 8 header bytes for the children before the first 4085 record. It
   /// returns -1 if the list is empty or the first child is a 4085 record. For example, bodies of
   /// 10 and 20 bytes before a 4085 give 0 + 18 + 28 = 46.
   /// </summary>
   internal int ComputeBodySize() {
      int size = -1;
      for (int index = 0; index < Children.Count; index++) {
         BinaryRecord record = (BinaryRecord) Children[index];
         if (record.GetRecordType() == 4085) {
            break;
         }
         if (index == 0) {
            size = 0;
         }
         size += record.GetDataLength() + 8;
      }
      return size;
   }

   /// <summary>
   /// The loop never breaks, so the last 4085 child is returned, or null if there is none.
   /// </summary>
   internal FileHeaderRecord FindFirstGroup() {
      FileHeaderRecord header = null;
      for (int index = 0; index < Children.Count; index++) {
         if (((BinaryRecord) Children[index]).GetRecordType() == 4085) {
            header = (FileHeaderRecord) Children[index];
         }
      }
      return header;
   }

   /// <summary>
   /// Same sum as ComputeBodySize, but it stops at the first 6002 record and returns -1 when the
   /// list is empty or starts with one.
   /// </summary>
   internal int ComputeTotalLength() {
      int length = -1;
      for (int index = 0; index < Children.Count; index++) {
         BinaryRecord record = (BinaryRecord) Children[index];
         if (record.GetRecordType() == 6002) {
            break;
         }
         if (index == 0) {
            length = 0;
         }
         length += record.GetDataLength() + 8;
      }
      return length;
   }

   /// <summary>
   /// Returns the last 6002 child and throws when there is none, so CountEntries never receives
   /// null.
   /// </summary>
   internal OffsetTableRecord FindCounter() {
      OffsetTableRecord counter = null;
      int found = 0;
      for (int index = 0; index < Children.Count; index++) {
         if (((BinaryRecord) Children[index]).GetRecordType() == 6002) {
            counter = (OffsetTableRecord) Children[index];
            found++;
         }
      }
      if (found == 0) {
         int messageId = 1;
         throw new ProcessingException(AnimationEffectCollection.b("", messageId));
      }
      return counter;
   }

   internal int CountEntries() {
      OffsetTableRecord counter = FindCounter();
      return counter.CountEntries(Children);
   }

   /// <summary>
   /// Largest Level among the children; 0 for an empty list or when no level is above 0.
   /// </summary>
   internal int MaxDuration() {
      int max = 0;
      for (int index = 0; index < Children.Count; index++) {
         max = Math.Max(max, ((BinaryRecord) Children[index]).Level);
      }
      return max;
   }

   /// <summary>
   /// First child whose Level matches, or null.
   /// </summary>
   internal BinaryRecord FindByCategory(int level) {
      for (int index = 0; index < Children.Count; index++) {
         if (((BinaryRecord) Children[index]).Level == level) {
            return (BinaryRecord) Children[index];
         }
      }
      return null;
   }

   internal ArrayList Effects() {
      ArrayList effects = new ArrayList();
      for (int index = 0; index < Children.Count; index++) {
         if (((BinaryRecord) Children[index]).GetRecordType() == 1006) {
            effects.Add(Children[index]);
         }
      }
      return effects;
   }

   internal ArrayList GroupEffects() {
      ArrayList groups = new ArrayList();
      for (int index = 0; index < Children.Count; index++) {
         if (((BinaryRecord) Children[index]).GetRecordType() == 1016) {
            groups.Add(Children[index]);
         }
      }
      return groups;
   }

   internal ShapeGroup2 Group() {
      return (ShapeGroup2) FindChild(1016);
   }

   /// <summary>
   /// When the 1000 child is missing, this throws only if the owner, cast to PresentationDocument,
   /// reports an active target; otherwise it returns null.
   /// </summary>
   internal ContainerNode2 GetMedia() {
      int messageId = 17;
      ContainerNode2 media = (ContainerNode2) FindChild(1000);
      if (media != null) {
         return media;
      }
      if (((PresentationDocument) Owner).HasActiveTarget()) {
         throw new Exception(AnimationEffectCollection.b("", messageId));
      }
      return media;
   }

   /// <summary>
   /// Inserting at Count - 2 keeps the final two children last; with fewer than two children the
   /// index is negative and ArrayList.Insert throws.
   /// </summary>
   internal void AddAnimation(AnimationEffect3 effect) {
      Children.Insert(Children.Count - 2, effect);
   }

   internal void AddGroup(ShapeGroup2 group) {
      Children.Insert(Children.Count - 2, group);
   }

   /// <summary>
   /// Only IdentifiedRecord children with a FlagRecord are compared, by its Flags() value, and the
   /// first match wins.
   /// </summary>
   internal IdentifiedRecord FindById(uint id) {
      for (int index = 0; index < Children.Count; index++) {
         IdentifiedRecord record = Children[index] as IdentifiedRecord;
         if (record == null) {
            continue;
         }
         FlaggedRecord flagged = record.FlagRecord;
         if (flagged == null) {
            continue;
         }
         if (flagged.Flags() == id) {
            return record;
         }
      }
      return null;
   }

   /// <summary>
   /// Each child takes 2 bytes of packed value, 2 of type and 4 of length, then its body at offset
   /// + 8. The child's returned count plus 8 advances the cursor. For example, bodies of 4 and 6
   /// bytes put the second header at offset + 12, for a total of 22. The buffer must hold all of
   /// it.
   /// </summary>
   internal override int WriteTo(int offset, byte[] buffer) {
      int written = 0;
      for (int index = 0; index < Children.Count; index++) {
         EndianBinaryCodec.WriteInt16At(buffer, written + offset,
                     ((BinaryRecord) Children[index]).Packed);
         EndianBinaryCodec.WriteUInt16At(buffer, written + offset + 2,
                     ((BinaryRecord) Children[index]).GetRecordType());
         EndianBinaryCodec.WriteInt32At(buffer, written + offset + 4,
                     ((BinaryRecord) Children[index]).GetDataLength());
         written += ((BinaryRecord) Children[index]).
                WriteTo(written + offset + 8, buffer) + 8;
      }
      return written;
   }

   /// <summary>
   /// Copies the references into a new list, so later inserts into this list leave the caller's
   /// list unchanged, while the records themselves stay shared.
   /// </summary>
   internal static AnimationEffectList Create(object owner, ArrayList records) {
      AnimationEffectList list = new AnimationEffectList(owner);
      ArrayList copy = new ArrayList(records.Count);
      for (int index = 0; index < records.Count; index++) {
         BinaryRecord record = (BinaryRecord) records[index];
         copy.Add(record);
      }
      list.Children = copy;
      return list;
   }
}
