/*
 * Record of type 1036 whose body is a single ShapeListCleaner element read by ElementFactory. Both
 * the data length and the written bytes come from that element. Visitors walk the element before
 * the base record.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;

internal class EffectTiming2 : RecordBase {
   internal const int TypeCode = 1036;

   private ShapeListCleaner payload;

   internal EffectTiming2() {
      RecordType = 1036;
   }

   internal EffectTiming2(object owner, int flags, int type, int length,
                   byte[] data) : base(owner, flags, type, length, data) {
   }

   /// <summary>
   /// Reads from a read-only stream over just the body. Seeking 0 from Current leaves the position
   /// at 0, so end equals length. It throws when the element is not a ShapeListCleaner, or when
   /// reading stops before the end of the body.
   /// </summary>
   protected override void ReadData(byte[] data, int offset, int length) {
      int messageId = 17;
      MemoryStream memoryStream = new MemoryStream(data, offset, length, false);
      BinaryReader reader = new BinaryReader(memoryStream);
      reader.BaseStream.Seek(0L, SeekOrigin.Current);
      int end = Convert.ToInt32(reader.BaseStream.Position + length);
      payload = (ElementFactory.ReadElement(Owner, reader) as ShapeListCleaner);
      if (payload == null) {
         throw new Exception(AnimationEffectCollection.b("", messageId));
      }
      if (reader.BaseStream.Position < end) {
         throw new Exception(AnimationEffectCollection.b("", messageId));
      }
   }

   /// <summary>
   /// Writes the element starting at offset within buffer and returns the element's reported size,
   /// which WriteTo in the parent adds to its cursor.
   /// </summary>
   internal override int WriteTo(int offset, byte[] buffer) {
      MemoryStream memoryStream = new MemoryStream(buffer);
      BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
      binaryWriter.BaseStream.Seek(offset, SeekOrigin.Current);
      payload.Write(binaryWriter);
      return GetDataLength();
   }

   internal override int GetDataLength() {
      return payload.GetSize();
   }

   internal override int GetRecordType() {
      return 1036;
   }

   internal ShapeListCleaner Payload() {
      return payload;
   }

   internal override void Accept(RecordVisitor visitor) {
      if (payload != null) {
         payload.Accept(visitor);
      }
      base.Accept(visitor);
   }
}
