/*
 * Serializes an 8-byte record body with a 32-bit FirstValue at offset 0 and a 32-bit kind code at
 * offset 4. EntryLookupTable uses this record as the key half of each pair. The parser and the
 * writer use the same two offsets, and the reported size is always 8.
 */
namespace Spire.Presentation
{
    internal class IndexedPairRecord : BinaryRecord
    {
        internal IndexedPairRecord() : base()
        {
            RecordType = 4015;
        }

        internal IndexedPairRecord(object owner, int recordType, int offset, int length, byte[] buffer) : base(owner, recordType, offset, length, buffer)
        {

        }

        internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
        {
            EndianBinaryCodec.WriteUInt32At(buffer, offset, (long)((ulong)this.firstValue));
            offset += 4;
            // The kind is written as its raw uint code. The Packed value that EntryLookupTable
            // matches on is not written by this method.
            EndianBinaryCodec.WriteUInt32At(buffer, offset, (long)((ulong)this.secondKind));
            return this.__n4e07408562bedb8b60ce05c1();
        }

        internal override int __n4e07408562bedb8b60ce05c1()
        {
            return 8;
        }

        protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
        {
            this.firstValue = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
            this.secondKind = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
        }

        internal override int __n5feceb66ffc86f38d952786c()
        {
            return 4015;
        }

        public uint FirstValue
        {
            get
            {
                return this.firstValue;
            }
            set
            {
                this.firstValue = value;
            }
        }

        internal ItemKind3 SecondKind
        {
            get
            {
                // The cast to ItemKind3 does no range check, so a code read from data that matches
                // no enum member is kept and returned as it is.
                return (ItemKind3)this.secondKind;
            }
            set
            {
                this.secondKind = (uint)value;
            }
        }

        internal const int RecordTypeId = 4015;

        private uint firstValue = 0u;

        private uint secondKind = 0u;
    }
}
