/// <summary>
/// ColorStop's colour and position setters and its comparison under the name the colour stop
/// collection calls them by (the argument type tells which; the position is the float the class
/// holds as Opacity).
/// </summary>
internal partial class ColorStop
{
	internal void bbet(System.Drawing.Color value) { Tint = value; }

	internal void bbet(float value) { Opacity = value; }

	internal bool bbet(ColorStop other) { return MatchesStyle(other); }
}
