/// <summary>
/// Builds a preset shape with no adjust entries: three packed fields, four adjust items, no cell
/// items and one path, all handed to a GeometryXmlWriter.
/// </summary>
internal class ChevronPresetGeometry
{
	public static GeometryXmlWriter CreateChevronGeometry()
	{
		PackedField[] fields = new PackedField[3];
		fields[0] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
		fields[1] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
		fields[2] = new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
		GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[4];
		adjustItems[0] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329612L);
		adjustItems[1] = new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329613L);
		adjustItems[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329614L);
		adjustItems[3] = new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L);
		GeometryPath[] paths = new GeometryPath[1];
		ByteKind[] kinds = new ByteKind[5];
		kinds[0] = ByteKind.MoveTo;
		kinds[1] = ByteKind.LineTo;
		kinds[2] = ByteKind.LineTo;
		kinds[3] = ByteKind.LineTo;
		// Unlike the other presets, these path values are the literals 0 and 1, giving points
		// (0,0), (1,0), (1,1), (0,1). The two arguments after the array are 1 rather than 0.
		paths[0] = new GeometryPath(kinds, new long[8]
		{
			0L, 0L, 1L, 0L, 1L, 1L, 0L, 1L
		}, 1L, 1L, ByteFlag.Normal, true, true);
		// An empty adjust array and null cell items go in, and no field here uses Pin.
		return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[0], fields, adjustItems, null, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
	}
}
