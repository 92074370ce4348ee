/*
 * A binary record with type id 0x041C whose whole payload is one 32-bit checksum, read from and
 * written to the buffer at the given offset through EndianBinaryCodec. Its payload size is fixed
 * at 4.
 */
#pragma warning disable 1591

internal class ChecksumRecord : BinaryRecord
	{
		internal const int TypeId = 0x041C;

		private uint checksum;

		internal ChecksumRecord()
		{
			RecordType = 0x041C;
		}

		internal ChecksumRecord(object A_0, int A_1, int A_2, int A_3, byte[] A_4)
			: base(A_0, A_1, A_2, A_3, A_4)
		{
		}

		protected override void __n5feceb66ffc86f38d952786c(byte[] A_0, int A_1, int A_2)
		{
			// The signed value read is reinterpreted as unsigned, which keeps all 32 bits.
			checksum = (uint) EndianBinaryCodec.ReadInt32At(A_0, A_1);
		}

		internal override int __n5feceb66ffc86f38d952786c(int A_0, byte[] A_1)
		{
			// Returns the fixed payload size, 4, as the byte count for this write.
			EndianBinaryCodec.WriteInt32At(A_1, A_0, (int) checksum);
			return __n4e07408562bedb8b60ce05c1();
		}

		internal override int __n4e07408562bedb8b60ce05c1()
		{
			return 4;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal uint Checksum()
		{
			return checksum;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void Checksum(uint A_0)
		{
			checksum = A_0;
		}

		internal override int __n5feceb66ffc86f38d952786c()
		{
			return 0x041C;
		}
	}
