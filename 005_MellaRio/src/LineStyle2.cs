/*
 * Holds one line style's pen and its optional start and end line caps, each stored and returned as
 * given through simple get and set pairs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineStyle2
{
	private Pen _pen;

	private CustomLineCap _startCap;

	private CustomLineCap _endCap;

	internal LineStyle2()
	{
	}

	internal Pen GetLinePen()
	{
		return _pen;
	}

	internal void SetLinePen(Pen value)
	{
		_pen = value;
	}

	internal CustomLineCap GetStartCap()
	{
		return _startCap;
	}

	internal void SetStartCap(CustomLineCap value)
	{
		_startCap = value;
	}

	internal CustomLineCap GetEndCap()
	{
		return _endCap;
	}

	internal void SetEndCap(CustomLineCap value)
	{
		_endCap = value;
	}
}
