using System;
using System.IO;
using System.Text;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// A table style as the binary style reader fills it and the first commit's table style record
	// (StringTableRecord) writes it.
	public class PivotTableStyleTests
	{
		[Fact]
		public void A_table_only_style_is_written_with_its_flags_element_count_and_name()
		{
			PivotTableStyle style = new PivotTableStyle(null, "Dark1");
			style.SetIsPivot(false);
			style.SetElements(new SettingCollection(style));
			TableStyleElement stripe = new TableStyleElement(style.Elements(), ColorIndex.Option2);
			stripe.Size = 2;
			style.Elements().AddElement(stripe);
			style.Elements().AddElement(new TableStyleElement(style.Elements(), ColorIndex.Option29));

			MemoryStream stream = new MemoryStream();
			new StringTableRecord(style).hqr(stream);
			byte[] bytes = stream.ToArray();

			// Type 2191 and length 20 + 2 * 5 as base-128 numbers, then the data.
			Assert.Equal(new byte[] { 0x8F, 0x11, 30 }, new[] { bytes[0], bytes[1], bytes[2] });
			byte[] data = new byte[30];
			Array.Copy(bytes, 3, data, 0, 30);
			Assert.Equal(4, data[12]);
			Assert.Equal(2, BitConverter.ToInt32(data, 14));
			Assert.Equal(5, BitConverter.ToInt16(data, 18));
			Assert.Equal("Dark1", Encoding.Unicode.GetString(data, 20, 10));
		}
	}
}
