/*
 * A shape's gradient fill: read-only start and end colors, a tiling flag, preserved stops and a
 * support flag.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial interface IGradientFill : IShapeFill
{
	OColor GradientFrom
	{get;}

	OColor GradientTo
	{get;}

	bool Tile
	{get; set;}

	GradientStops PreservedGradient
	{get;set;}

	bool IsGradientSupported
	{get;set;}

}
