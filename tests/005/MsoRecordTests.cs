extern alias Part5;

using System.IO;
using Xunit;

namespace Enterprise.Tests.Part5
{
	using ClientAnchorRecord = Part5::ClientAnchorRecord;

	// The drawing (MSO) records on their base, MsoRecord, as the first commit's client anchor record uses it.
	public class MsoRecordTests
	{
		private static readonly byte[] AnchorBytes =
		{
			0x00, 0x00, 0x10, 0xF0, 18, 0, 0, 0,
			0x02, 0x00,
			0x02, 0x00, 0x00, 0x01,
			0x03, 0x00, 0x20, 0x00,
			0x05, 0x00, 0x00, 0x00,
			0x0A, 0x00, 0x80, 0x00,
		};

		[Fact]
		public void A_client_anchor_is_read_from_its_header_and_body_and_written_back_unchanged()
		{
			ClientAnchorRecord anchor = new ClientAnchorRecord(null, AnchorBytes, 0);
			Assert.Equal(18, anchor.Length);
			Assert.Equal(2, anchor.GetStartColumn());
			Assert.Equal(0x100, anchor.GetStartColumnOffset());
			Assert.Equal(3, anchor.GetStartRow());
			Assert.Equal(10, anchor.GetEndRow());
			Assert.True(anchor.GetMoveWithCells());
			Assert.False(anchor.GetSizeWithCells());

			MemoryStream stream = new MemoryStream();
			anchor.__ne7f6c011776e8db7cd330b54(stream);
			Assert.Equal(AnchorBytes, stream.ToArray());
		}

		[Fact]
		public void A_new_record_is_written_with_the_type_its_attribute_names()
		{
			ClientAnchorRecord anchor = new ClientAnchorRecord(null);
			anchor.SetStartColumn(4);
			MemoryStream stream = new MemoryStream();
			anchor.__ne7f6c011776e8db7cd330b54(stream);
			byte[] written = stream.ToArray();
			Assert.Equal(26, written.Length);
			Assert.Equal(new byte[] { 0x00, 0x00, 0x10, 0xF0, 18, 0, 0, 0 }, new[] { written[0], written[1], written[2], written[3], written[4], written[5], written[6], written[7] });
			Assert.Equal(4, new ClientAnchorRecord(null, written, 0).GetStartColumn());
		}
	}
}
