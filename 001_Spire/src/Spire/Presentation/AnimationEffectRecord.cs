/*
 * Parses one fixed-layout animation effect record from a RecordReader in a single constructor pass
 * and stores each value in a field. The reads happen strictly in this order, so the field sequence
 * follows the binary layout. Two header values are checked along the way, and a mismatch in either
 * stops parsing with NotSupportedException.
 */
namespace Spire.Presentation {
    internal class AnimationEffectRecord {
        internal uint Version;
        internal uint DataLength;
        internal uint Reserved;
        internal uint Signature;
        internal ushort Type;
        internal ushort Flags;
        internal short OffsetX;
        internal short OffsetY;
        internal short Width;
        internal short Height;
        internal ushort Delay;
        internal ushort RepeatCount;
        internal short Angle;
        internal short Scale;
        internal short Opacity;

        internal AnimationEffectRecord(RecordReader reader) {
            int a = 6;
            Version = reader.ReadUInt32();
            // Version is checked before anything else is read, so a mismatch throws with the
            // reader advanced only past the version.
            if (Version != 65536u) {
                throw new System.NotSupportedException(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", a));
            }
            DataLength = reader.ReadUInt32();
            Reserved = reader.ReadUInt32();
            Signature = reader.ReadUInt32();
            // Signature is checked only after DataLength and Reserved are read, so a failure here
            // leaves the reader past the whole header.
            if (Signature != 1594834165u) {
                throw new System.NotSupportedException(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", a));
            }
            Type = reader.ReadUInt16();
            Flags = reader.ReadUInt16();
            // The four reserved reads between Flags and OffsetX discard their values; dropping one
            // would shift every later field.
            reader.ReadReserved();
            reader.ReadReserved();
            reader.ReadReserved();
            reader.ReadReserved();
            OffsetX = reader.ReadInt16();
            OffsetY = reader.ReadInt16();
            Width = reader.ReadInt16();
            Height = reader.ReadInt16();
            Delay = reader.ReadUInt16();
            RepeatCount = reader.ReadUInt16();
            Angle = reader.ReadInt16();
            Scale = reader.ReadInt16();
            Opacity = reader.ReadInt16();
        }
    }
}
