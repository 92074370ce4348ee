/*
 * Holds a fixed 16-byte record body of four 32-bit values at offsets 0, 4, 8 and 12. It parses
 * them in one method and writes them back in the same order in another. Only the third value, the
 * signed one, is exposed as Ordinal. The other three are kept as read, so they round-trip
 * unchanged.
 */
namespace Spire.Presentation
{
    internal class ExtendedPropertiesRecord : BinaryRecord
    {
        internal ExtendedPropertiesRecord() : base()
        {
            RecordType = 11011;
        }

        internal ExtendedPropertiesRecord(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        /// <summary>
        /// The layout is fixed, so the length argument plays no part in parsing.
        /// </summary>
        protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
        {
            this.firstValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
            this.secondValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
            this.ordinal = EndianBinaryCodec.ReadInt32At(data, offset + 8);
            this.fourthValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 12);
        }

        internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
        {
            // Each unsigned field is widened through ulong to long before writing, so values above
            // int.MaxValue stay non-negative.
            EndianBinaryCodec.WriteUInt32At(buffer, offset, (long)((ulong)this.firstValue));
            EndianBinaryCodec.WriteUInt32At(buffer, offset + 4, (long)((ulong)this.secondValue));
            EndianBinaryCodec.WriteInt32At(buffer, offset + 8, this.ordinal);
            EndianBinaryCodec.WriteUInt32At(buffer, offset + 12, (long)((ulong)this.fourthValue));
            // Returns the 16 reported by the size method, matching the bytes just written.
            return this.__n4e07408562bedb8b60ce05c1();
        }

        internal override int __n4e07408562bedb8b60ce05c1()
        {
            return 16;
        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 11011;
        }

        internal int Ordinal
        {
            get
            {
                return this.ordinal;
            }
            set
            {
                this.ordinal = value;
            }
        }

        internal const int RecordTypeId = 11011;

        private uint firstValue;

        private uint secondValue;

        private int ordinal;

        private uint fourthValue;
    }
}
