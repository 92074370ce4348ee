/// <summary>
/// Builds a fixed two-path shape from plain numbers whose points all lie between 0 and 10, matching
/// each path's two 10 values. It passes empty ShapeAdjust and PackedField arrays and null for every
/// other GeometryXmlWriter argument.
/// </summary>
internal class SimplePathGeometryFactory
{
	public static GeometryXmlWriter CreateSimplePathGeometry()
	{
		Spire.Presentation.ShapeAdjust[] array = new Spire.Presentation.ShapeAdjust[0];
		PackedField[] array2 = new PackedField[0];
		GeometryPath[] array3 = new GeometryPath[2];
		// Here array4 is the same array as array3, so writing array4[0] fills the first slot that
		// is later passed as array3.
		GeometryPath[] array4 = array3;
		int num = 0;
		ByteKind[] array5 = new ByteKind[6];
		array5[0] = (ByteKind)1;
		array5[1] = (ByteKind)2;
		array5[2] = (ByteKind)1;
		array5[3] = (ByteKind)2;
		array5[4] = (ByteKind)1;
		array5[5] = (ByteKind)2;
		array4[num] = new GeometryPath(array5, new long[12]
		{
			0L, 0L, 10L, 10L, 0L, 10L, 10L, 0L, 5L, 0L,
			5L, 10L
		}, 10L, 10L, (ByteFlag)0, flag: true, flag2: false);
		array3[1] = new GeometryPath(new ByteKind[5]
		{
			(ByteKind)1,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)2,
			(ByteKind)0
		}, new long[8] { 0L, 0L, 0L, 10L, 10L, 10L, 10L, 0L }, 10L, 10L, (ByteFlag)1, flag: false, flag2: true);
		return new GeometryXmlWriter(array, array2, null, null, array3, null, null);
	}
}
