extern alias Part5;
using System.Collections;
using System.Drawing;
using System.IO;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// A choose attribute token's jump table in a value scan and in the row and block reference walks, a
	// block list saved after loading one whose header is larger than the default, and a one-line callout's
	// bounds (BoundsCalculator over ShapeStyle5).
	public class TokenWalkTests
	{
		[Fact]
		public void A_value_after_a_choose_token_is_collected()
		{
			// Choose with 2 cases: header, then 3 two-byte offsets (the first is the table size), then a
			// 6-byte token 24 with sub-type 29 carrying the 32-bit value 42.
			byte[] data = { 0x19, 0x04, 2, 0, 6, 0, 8, 0, 10, 0, 0x18, 0x1D, 42, 0, 0, 0 };
			ArrayList values = Part5::BinaryRecordScanner.CollectValues(data, 0, data.Length);
			Assert.Equal(new ArrayList { 42 }, values);
		}

		// Choose with 2 cases (header, then 3 two-byte offsets, the first being the table size), then a
		// cell reference token 36: row, column, and the column's flag byte (0x80: row relative).
		private static byte[] ChooseThenReference(ushort row, byte column)
		{
			return new byte[] { 0x19, 0x04, 2, 0, 6, 0, 8, 0, 10, 0, 36, (byte)row, (byte)(row >> 8), column, 0x80 };
		}

		[Fact]
		public void A_reference_after_a_choose_token_is_shifted_when_rows_move()
		{
			byte[] data = ChooseThenReference(5, 1);
			Part5::BinaryRecordScanner.PatchCode(null, true, 0, 2, 0, 0, 0, data.Length, ref data);
			Assert.Equal(ChooseThenReference(7, 1), data);
		}

		[Fact]
		public void A_reference_after_a_choose_token_is_moved_with_its_block()
		{
			// The block of rows 2..5, columns 0..3 is moved to start at row 10, column 0.
			Part5::Bounds2 block = new Part5::Bounds2();
			block.adff = 2;
			block.adfg = 5;
			block.adfh = 0;
			block.adfi = 3;
			byte[] data = ChooseThenReference(4, 1);
			Part5::BinaryRecordScanner.RelocateStream(block, 10, 0, null, true, data, 0, data.Length);
			Assert.Equal(ChooseThenReference(12, 1), data);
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

		[Fact]
		public void A_callout_without_adjustments_is_bounded_by_both_of_its_y_values()
		{
			// The default points: x at -0.08333 and -0.38333 of the width, y at 0.1875 and 1.125 of the height.
			ShapeStyle5 shape = new ShapeStyle5();
			shape.SetBounds(new RectangleF(0, 0, 100, 100));
			float weight = shape.GetLineFormat().GetWeight();
			RectangleF bounds = Part5::BoundsCalculator.ComputeFrameBoundsCompact(shape);
			Assert.Equal(138.333f + weight, bounds.Width, 2);
			Assert.Equal(112.5f + weight, bounds.Height, 2);
		}
	}
}
