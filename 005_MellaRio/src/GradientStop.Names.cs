/// <summary>
/// GradientStop's colour and position setters and its comparison under the name the gradient
/// stop collection calls them by (the argument type tells which).
/// </summary>
internal partial class GradientStop
{
	internal void azvz(System.Drawing.Color value) { Color(value); }

	internal void azvz(float value) { Position(value); }

	internal bool azvz(GradientStop other) { return IsSameAs(other); }
}
