using System;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// GridRecord holds the arrays of the binary shape geometry (vertices, segment commands): a 6-byte header
	// (count, allocated count, element size) and then the elements, read at the size the header declares.
	public class GridRecordTests
	{
		[Fact]
		public void Elements_are_read_and_written_at_the_size_the_header_declares()
		{
			GridRecord segments = new GridRecord(326, 3, 2);
			segments.SetUInt32(0, 0x4000u);
			segments.SetUInt32(1, 0x2001u);
			segments.SetUInt32(2, 0x6000u);
			Assert.Equal(3, segments.RowCount());
			Assert.Equal(2, segments.Style());
			Assert.Equal(12, segments.GetBytes().Length);
			Assert.Equal(0x2001u, segments.nxl(1));
			Assert.Equal(0x60, segments.GetBytes()[11]);

			// 0xFFF0 marks elements of two 16-bit halves: four bytes each
			GridRecord vertices = new GridRecord(325, 2, 4);
			EndianBinaryCodec.WriteUInt16At(vertices.GetBytes(), 4, 65520);
			Assert.Equal(4, vertices.Style());
			vertices.SetUInt32(1, 0x00030002u);
			Assert.Equal(0x00030002u, vertices.GetUInt32(1));
			Assert.Equal(0x00030002ul, vertices.GetUInt64(1));
			Assert.Equal(0u, vertices.GetElement(0));
		}

		[Fact]
		public void An_index_outside_the_elements_throws()
		{
			GridRecord record = new GridRecord(928, 2, 4);
			Assert.Throws<ArgumentOutOfRangeException>(() => record.GetUInt32(2));
			Assert.Throws<ArgumentOutOfRangeException>(() => record.SetUInt32(-1, 1u));
			Assert.Equal(0, new GridRecord(928, false, 0).RowCount());
		}

		[Fact]
		public void A_compact_record_is_read_whole_with_its_header()
		{
			// count 2, allocated 2, element size 0xFFF0 (four bytes each), two elements, then the next record's bytes
			byte[] stream = { 2, 0, 2, 0, 0xF0, 0xFF, 1, 0, 2, 0, 3, 0, 4, 0, 0xEE, 0xEE, 0xEE, 0xEE, 0xEE, 0xEE };
			var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(stream));
			GridRecord vertices = new GridRecord(325, true, 14);
			vertices.Read(reader);
			Assert.Equal(14, reader.BaseStream.Position);
			Assert.Equal(2, vertices.RowCount());
			Assert.Equal(4, vertices.Style());
			Assert.Equal(0x00040003u, vertices.GetUInt32(1));
		}

		[Fact]
		public void An_unsigned_16_bit_value_is_read_from_both_of_its_bytes()
		{
			Assert.Equal(0xFFF0, BinaryReaderHelper.ReadUInt16(new byte[] { 7, 0xF0, 0xFF }, 1));
		}
	}
}
