/*
 * Builds a fixed geometry with no adjust values and returns it as a new GeometryXmlWriter. Its
 * guides scale two references by fixed fractions over 21600. Its single path gives literal
 * coordinates in a 21600 by 21600 frame instead of guide references, so the guides and the path
 * must be edited together to stay aligned. Seven handles and the two link pairs use reference
 * constants, and the connection list is passed as null.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PresetShapeBuilderD
{
	public static GeometryXmlWriter BuildPresetD()
	{
		GeometryXmlWriter.AdjustItem[] handles;
		GeometryPath[] paths;
		GeometryXmlWriter.CellItem[] connections;
		// Guides 0 to 6 scale one reference and guides 7 to 13 another, each by n/21600.
		// Numerators 5022, 8472, 10012, 12860 and 16577 reappear as path x values, and 3890, 6080,
		// 9705, 12007 and 14915 reappear as path y values. The trailing three guides take 3/4, 1/2
		// and 1/4 of a shared reference.
		PackedField[] guides = new PackedField[17]
		{
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 5022L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 8472L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 8757L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 10012L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 12860L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 13917L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329602L, 16577L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 3890L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 6080L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 7437L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 9705L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 12007L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 14277L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329603L, 14915L, 21600L, false),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new PackedField(TextLineFormatCollection.b("", 16), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// Handles 0 and 1 share their third value, as do handles 2 and 3. Handles 5 and 6 pass 0
		// there.
		GeometryXmlWriter.AdjustItem[] handleItems = new GeometryXmlWriter.AdjustItem[7];
		handleItems[0] = new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329609L, -27273042329626L);
		handleItems[1] = new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329619L, -27273042329626L);
		handleItems[2] = new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329622L, -27273042329627L);
		handleItems[3] = new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329625L, -27273042329627L);
		handleItems[4] = new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329611L, -27273042329628L);
		handleItems[5] = new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329623L, 0L);
		handleItems[6] = new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329620L, 0L);
		handles = handleItems;
		// One MoveTo and ten LineTo give eleven points, so 22 values alternating x and y, all
		// within 0..21600. The trailing 21600 pair takes the place of the 0, 0 that the other
		// builders pass.
		paths = new GeometryPath[]
		{
			new GeometryPath(new ByteKind[]
			{
				ByteKind.MoveTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.LineTo,
				ByteKind.Close
			}, new long[]
			{
				8472L,
				0L,
				12860L,
				6080L,
				11050L,
				6797L,
				16577L,
				12007L,
				14767L,
				12877L,
				21600L,
				21600L,
				10012L,
				14915L,
				12222L,
				13987L,
				5022L,
				9705L,
				7602L,
				8382L,
				0L,
				3890L
			}, 21600L, 21600L, ByteFlag.Normal, true, true)
		};
		// The other builders pass an array here. This one passes null.
		connections = null;
		// The adjusts are an empty array rather than null.
		return new GeometryXmlWriter(new ShapeAdjust[0], guides, handles, connections, paths, new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329621L), new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329624L));
	}
}
