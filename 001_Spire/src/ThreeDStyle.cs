/// <summary>
/// Pairs a FormatThreeD with a ColorTransform, storing both references exactly as passed to the
/// constructor.
/// </summary>
internal class ThreeDStyle
{
	internal Spire.Presentation.Drawing.FormatThreeD Format3D;

	internal Spire.Presentation.Drawing.ColorFormat.ColorTransform Colors;

	public ThreeDStyle(Spire.Presentation.Drawing.FormatThreeD format3D, Spire.Presentation.Drawing.ColorFormat.ColorTransform colors)
	{
		Format3D = format3D;
		Colors = colors;
	}
}
