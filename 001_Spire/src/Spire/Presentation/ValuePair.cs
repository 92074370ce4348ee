/*
 * Pairs an unsigned and a signed 16-bit value and writes them to a RecordWriter in that order.
 */
namespace Spire.Presentation {
    internal struct ValuePair {
        internal ushort First;
        internal short Second;

        internal ValuePair(ushort first, short second) {
            First = first;
            Second = second;
        }

        internal void WriteTo(RecordWriter writer) {
            writer.WriteUInt16(First);
            // Second is cast through ushort, so -1 is passed as 65535.
            writer.WriteInt16((int)(ushort)Second);
        }
    }
}
