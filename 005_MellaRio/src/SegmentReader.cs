/*
 * Reads bytes forward from a window of a byte array set by SetSource. SetSource must be called
 * before ReadInto, since the buffer starts as null. ReadInto copies from the current position and
 * advances the position by count.
 */
using System;

internal partial class SegmentReader {
        private uint length;
        private uint position;
        private byte[] buffer;

        public SegmentReader() {
            this.position = 0;
            this.buffer = null;
        }

        public void SetSource(byte[] source, ushort offset, uint end) {
            this.buffer = source;
            this.position = offset;
            // For offset 10 and end 50, the window length is 40.
            this.length = (end - offset);
        }

        public uint GetEndOffset() {
            return (this.length + this.position);
        }

        public uint ReadInto(byte[] destination, int destinationIndex, uint count) {
            System.Array.Copy(this.buffer, (int)this.position, destination, destinationIndex, (int)count);
            this.position = (this.position + count);
            return count;
        }

        public uint CopyFromSegment(byte[] destination, ushort offset, ushort count) {
            return 0;
        }
}
