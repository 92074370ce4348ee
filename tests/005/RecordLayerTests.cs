extern alias Part5;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// The BIFF record layer as the first commit's record and token classes use it (see README, 005).
	public class RecordLayerTests
	{
		[Fact]
		public void A_begin_record_is_written_as_its_number_and_a_zero_length()
		{
			MemoryStream stream = new MemoryStream();
			int written = new ZeroLengthRecord().FillStream(new BinaryWriter(stream), new DataProvider(), null, 0);
			Assert.Equal(4, written);
			Assert.Equal(new byte[] { 0x33, 0x10, 0, 0 }, stream.ToArray());
		}

		[Fact]
		public void A_boolean_token_is_written_as_its_code_and_value_and_read_back()
		{
			byte[] bytes = new BoolPtg(true).ToByteArray(ExcelVersion.Version97to2003);
			Assert.Equal(new byte[] { 0x1D, 1 }, bytes);
			BoolPtg read = new BoolPtg(new DataProvider(new byte[] { 0, 0x1D, 0 }), 1, ExcelVersion.Version97to2003);
			Assert.Equal(FormulaToken.tBoolean, read.TokenCode);
			Assert.False(read.Value);
		}

		[Fact]
		public void A_record_of_the_older_record_base_is_written_as_type_length_and_data()
		{
			// U16Packet sets its type, length and data through BiffRecord3's names; values past 65535 keep their low 16 bits.
			MemoryStream stream = new MemoryStream();
			new U16Packet(0x12345).Write(new ByteSink(stream));
			Assert.Equal(new byte[] { 0x26, 0x10, 2, 0, 0x45, 0x23 }, stream.ToArray());
		}

		[Fact]
		public void A_flagged_string_is_written_compressed_only_when_every_character_fits_in_a_byte()
		{
			byte[] buffer = new byte[8];
			Assert.Equal(3, StringCodec.WriteFlaggedString(buffer, 0, "Ab"));
			Assert.Equal(new byte[] { 0, 0x41, 0x62 }, new[] { buffer[0], buffer[1], buffer[2] });
			Assert.Equal(3, StringCodec.WriteFlaggedString(buffer, 0, "\u03A9"));
			Assert.Equal(new byte[] { 1, 0xA9, 0x03 }, new[] { buffer[0], buffer[1], buffer[2] });
		}

		[Fact]
		public void A_window_record_read_at_its_ten_fixed_bytes_is_written_back_in_ten_bytes()
		{
			// No zooms stored: writing it into a block must leave the next record's bytes as they are.
			byte[] record = { 0x3E, 0x02, 10, 0, 0xB6, 0x06, 1, 0, 2, 0, 0x40, 0, 0, 0 };
			int read;
			WindowTwoRecord window = new WindowTwoRecord(new MemoryStream(record), out read);
			byte[] block = new byte[22];
			for (int i = 0; i < block.Length; i++) block[i] = 0xEE;
			DataProvider provider = new DataProvider(block);
			window.InfillInternalData(provider, 4, ExcelVersion.Version97to2003);
			byte[] written = provider.GetBuffer();
			Assert.Equal(10, window.GetStoreSize(ExcelVersion.Version97to2003));
			Assert.Equal((byte)0x40, written[10]);
			Assert.Equal(new byte[] { 0xEE, 0xEE, 0xEE, 0xEE, 0xEE, 0xEE, 0xEE, 0xEE }, new[] { written[14], written[15], written[16], written[17], written[18], written[19], written[20], written[21] });
		}

		[Fact]
		public void A_pivot_item_kind_and_tag_set_again_read_back_the_new_values()
		{
			Part5::PackedFlags flags = new Part5::PackedFlags();
			flags.set_Kind(5);
			flags.set_Kind(2);
			flags.set_Tag(7);
			flags.set_Tag(8);
			Assert.Equal((byte)2, flags.get_Kind());
			Assert.Equal((byte)8, flags.get_Tag());
		}

		[Fact]
		public void A_block_list_with_a_larger_header_is_read_back_after_saving()
		{
			MemoryStream source = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(source);
			// Header of 12 bytes (size, count, 4 more), then one block: its length, no entries, and the
			// name "A" as a length-prefixed UTF-16 string padded to 4 bytes.
			writer.Write(12); writer.Write(1); writer.Write(0);
			writer.Write(16); writer.Write(0); writer.Write(2); writer.Write((byte)'A'); writer.Write((byte)0); writer.Write((short)0);
			source.Position = 0;
			Part5::BlockList list = new Part5::BlockList(source);
			MemoryStream saved = new MemoryStream();
			list.Save(saved);
			saved.Position = 0;
			Part5::BlockList reloaded = new Part5::BlockList(saved);
			Assert.Single(reloaded.Blocks());
			Assert.Equal("A", reloaded.Blocks()[0].Name());
		}

		// An Obj sub record kept as raw bytes (ObjSubRecordBytes) is written with the length of the
		// bytes it holds: 4 data bytes give a length field of 4 and a record of 8.
		[Fact]
		public void A_raw_obj_sub_record_is_sized_by_its_bytes()
		{
			ObjSubRecordBytes record = new ObjSubRecordBytes(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftNts, 4, new byte[] { 1, 2, 3, 4 });
			DataProvider provider = new DataProvider(new byte[30]);
			record.WriteRecord(provider, 0);
			Assert.Equal(4, provider.ReadInt16(2));
			Assert.Equal(8, record.GetRecordSize(ExcelVersion.Version97to2003));
		}
	}
}
