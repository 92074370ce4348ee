/*
 * Wraps a container record of type 1006 whose children are typed sub-records. Getters look up a
 * child by its type code, and setters either replace an existing child in place or insert a new
 * one at a position. The parsing constructor requires a 1007 child, so every effect read from data
 * has one. The text is kept in an AttributeItem child with suffix 3. A 2032 step record is created
 * on demand right after the 1036 child.
 */
using System;
using Spire.Presentation.Collections;

internal class AnimationEffect3 : RecordBase {
   internal const int TypeId = 1006;

   private uint sequenceNumber;

   /// <summary>
   /// Type-code table that InsertChild uses to place a trigger record the first time one is added;
   /// each type code alternates with a second value.
   /// </summary>
   private static readonly int[] childOrder;

   /// <summary>
   /// Starts as true for both constructed and parsed effects.
   /// </summary>
   internal bool IsEnabled = true;

   internal AnimationEffect3() {
      RecordType = 1006;
   }

   internal AnimationEffect3(object owner, int flags, int type, int length,
                    byte[] data) : base(owner, flags, type, length, data) {
      ShapeRecord firstNode;
      int messageId = 13;
      firstNode = FirstNode();
      // Runs after the base constructor has parsed the children, so data without a 1007 child is
      // rejected here.
      if (firstNode == null) {
         throw new
               NullReferenceException(AnimationEffectCollection.b("", messageId));
      }
   }

   internal override int GetRecordType() {
      return 1006;
   }

   internal ShapeRecord FirstNode() {
      return (ShapeRecord) FindChild(1007);
   }

   internal EffectTiming2 Timing() {
      return (EffectTiming2) FindChild(1036);
   }

   internal SlotRecord Step() {
      return (SlotRecord) FindChild(2032);
   }

   /// <summary>
   /// Returns the existing 2032 child, or makes a new one with suffix 1. The scan stops at the
   /// first 1036 child and the new record goes right after it. For example, with children [1007,
   /// 1036, 4026] it is inserted at index 2. With no 1036 child the index ends at Count - 1, so the
   /// new record is appended.
   /// </summary>
   internal SlotRecord FindStep() {
      SlotRecord step = Step();
      if (step != null) {
         return step;
      }
      int index = 0;
      while (index < Children.Count - 1) {
         BinaryRecord record = (BinaryRecord) Children[index];
         if (record.GetRecordType() == 1036) {
            break;
         }
         index++;
      }
      step = new SlotRecord();
      step.Suffix = 1;
      Children.Insert(index + 1, step);
      return step;
   }

   internal uint SequenceNumber() {
      return sequenceNumber;
   }

   internal void SequenceNumber(uint value) {
      sequenceNumber = value;
   }

   internal FillRecord Fill() {
      return (FillRecord) FindChild(1017);
   }

   internal ContainerRecord2 Trigger() {
      return (ContainerRecord2) FindChild(5000);
   }

   /// <summary>
   /// Only the first 5000 child is replaced, keeping its position; the childOrder table is used
   /// only when no such child exists yet.
   /// </summary>
   internal void Trigger(ContainerRecord2 value) {
      for (int index = 0; index < Children.Count; index++) {
         if (((BinaryRecord) Children[index]).GetRecordType() == 5000) {
            Children[index] = value;
            return;
         }
      }
      InsertChild(value, childOrder);
   }

   internal ShapeEffectParameters FindSequence() {
      for (int index = 0; index < Children.Count; index++) {
         if (Children[index] is ShapeEffectParameters) {
            return (ShapeEffectParameters) Children[index];
         }
      }
      return null;
   }

   /// <summary>
   /// Returns the value of the first AttributeItem with suffix 3, or an empty string when there is
   /// none.
   /// </summary>
   internal string GetText() {
      for (int index = 0; index < Children.Count; index++) {
         if (Children[index] is AttributeItem) {
            AttributeItem item = (AttributeItem) Children[index];
            if (item.Suffix == 3) {
               return item.GetValue();
            }
         }
      }
      return "";
   }

   internal void SetText(string text) {
      AttributeItem item = null;
      for (int index = 0; index < Children.Count; index++) {
         if (Children[index] is AttributeItem &&
             ((AttributeItem) Children[index]).Suffix == 3) {
            item = (AttributeItem) Children[index];
            break;
         }
      }
      // When no item exists, a new one is inserted before the last child, and this also happens
      // for null or empty text.
      if (item == null) {
         Children.Insert(Children.Count - 1, new AttributeItem(text, (short) 3));
         return;
      }
      // An existing item is removed rather than set to an empty value.
      if (text == null || text.Length == 0) {
         Children.Remove(item);
         return;
      }
      item.SetValue(text);
   }

   static AnimationEffect3() {
      childOrder = new int[] {
            1007, 2147483647, 1017,  2147483647, 4057,  2147483647,
            1036, 2147483647, 2032,  2147483647, 4026,  3,
            5000, 2147483647, 1053,  2147483647, 1038,  2147483647,
            1039, 2147483647, 11021, 2147483647, 11019, 2147483647,
            1053, 2147483647, 14100, 2147483647
      };
   }
}
