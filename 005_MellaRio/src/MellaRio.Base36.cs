/*
 * Gradient stops read by index through StopAt and appended by AddStop with a colour and a float
 * position.
 */
using System.Reflection;

[DefaultMember("Item")]
internal interface IGradientStopList
{
	[System.Runtime.CompilerServices.SpecialName]
	IGradientStop StopAt(int index);

	void AddStop(System.Drawing.Color color, float position);
}
