/// <summary>
/// ShapeGeometry3 under the names PresetShape5 reads it by.
/// </summary>
internal sealed partial class ShapeGeometry3
{
	internal System.Drawing.Point[] rux { get { return Points; } }

	internal ushort[] ruy { get { return Commands; } }

	internal int[] rva { get { return Adjustments; } }

	internal TextRect[] rvb { get { return TextRects; } }

	internal int rvc { get { return Width; } }

	internal int rvd { get { return Height; } }

	internal System.Drawing.Point[] rve { get { return ConnectionSites; } }

	internal float rvt(short index, int[] adjustValues, ref byte usedValues)
	{
		return EvaluateFormula(index, adjustValues, ref usedValues);
	}

	internal static ShapeGeometry3 rvt(ShapeKind3 kind)
	{
		return CreateFromRecord(kind);
	}
}
