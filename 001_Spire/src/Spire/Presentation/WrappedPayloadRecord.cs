/*
 * Wraps one ImageRecord2 payload behind a 2-byte header. Parsing reads the header and then the
 * payload element from the bytes after it. Writing recomputes the header from the payload's format
 * and serializes the payload right behind it. The reported size is the payload's own size plus 2,
 * and Payload must be set before the size or write method is used.
 */
using System.IO;

namespace Spire.Presentation
{
    internal class WrappedPayloadRecord : BinaryRecord
    {
        internal WrappedPayloadRecord() : base()
        {
            RecordType = 2041;
        }

        internal WrappedPayloadRecord(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
        {
            // The read-only stream covers only the bytes after the header, so the element reader
            // cannot read past this record.
            MemoryStream input = new MemoryStream(data, offset + 2, length - 2, false);
            BinaryReader reader = new BinaryReader(input);
            this.header = (ushort)EndianBinaryCodec.ReadUInt16At(data, offset);
            this.payload = (ImageRecord2)ElementFactory.ReadElement(base.Owner, reader);
            reader.Close();
        }

        internal override int __n4e07408562bedb8b60ce05c1()
        {
            return this.payload.__nef2d127de37b942baad06145() + 2;
        }

        internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
        {
            // The header repeats the format in both bytes, and the parsed header is not reused.
            // For example, format 3 gives 3 * 257 = 771, which is 0x0303.
            this.header = (ushort)((int)this.payload.Format() * 257);
            EndianBinaryCodec.WriteUInt16At(buffer, offset, (int)this.header);
            MemoryStream output = new MemoryStream(buffer, offset + 2, this.payload.__nef2d127de37b942baad06145(), true);
            BinaryWriter writer = new BinaryWriter(output);
            int result = this.payload.bxf(writer) + 2;
            writer.Close();
            return result;
        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 2041;
        }

        internal ImageRecord2 Payload
        {
            get
            {
                return this.payload;
            }
            set
            {
                this.payload = value;
            }
        }

        internal const int RecordTypeId = 2041;

        private ushort header = 0;

        private ImageRecord2 payload = null;

    }
}
