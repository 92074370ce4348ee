using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Where PresetShape5.BuildPath stands in a geometry's segments and vertices between the figures it
/// returns one by one: abhq is the next segment, abhr the next vertex.
/// </summary>
internal struct PathState
{
	internal int abhq;

	internal int abhr;

	internal PathState(int start)
	{
		abhq = start;
		abhr = start;
	}

	/// <summary>How a figure is filled; BuildPath sets it by number (0: not filled).</summary>
	internal enum PointKind
	{
	}

	/// <summary>How a figure is outlined; BuildPath sets it by number (0: not outlined, 1: the shape's
	/// line, 2: the preset's own pen).</summary>
	internal enum ClosureKind
	{
	}
}

/// <summary>One figure PresetShape5.Draw paints: its path, the brush that fills it and the pen that
/// outlines it (either may be null).</summary>
internal class DrawItem
{
	internal GraphicsPath abib;

	internal Brush abic;

	internal Pen abid;

	internal bool Stroked;

	internal DrawItem(GraphicsPath path, Brush brush, Pen pen, bool stroked)
	{
		abib = path;
		abic = brush;
		abid = pen;
		Stroked = stroked;
	}
}

/// <summary>A preset's adjustment values as its outline reads them (an arc's start and end angle,
/// in 65536ths of a degree).</summary>
internal class PresetOutline
{
	private readonly PresetShape5 preset;

	internal PresetOutline(PresetShape5 preset)
	{
		this.preset = preset;
	}

	internal int aeos(int index)
	{
		return preset.Values[index];
	}
}

/// <summary>
/// PresetShape5's rotation and flips as the painters set them, by call (PresetShape5.cs holds them as
/// properties, which other painters assign).
/// </summary>
internal static class PresetShape5Setters
{
	internal static void Rotation(this PresetShape5 preset, float angle)
	{
		preset.Rotation = angle;
	}

	internal static void FlipVertical(this PresetShape5 preset, bool flip)
	{
		preset.FlipVertical = flip;
	}

	internal static void FlipHorizontal(this PresetShape5 preset, bool flip)
	{
		preset.FlipHorizontal = flip;
	}
}
