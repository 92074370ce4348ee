/*
 * A disposable chart layer exposing its stream, visibility, fill kind and axis colors.
 */
using System;

internal interface IChartLayer : IDisposable
{
	ShapeStream Stream
	{
		get;
	}

	bool IsVisible
	{
		get;
		set;
	}

	FillKind Fill{ get; set; }

	IColorProvider Axis
	{
		get;
	}
}
