using System.Collections;

// AnimationTrack: one path of a preset or custom geometry (AnimationEffectTables.Subpaths), written from its
// callers (this fragment holds no definition of it): the path commands, the point references they read (a guide
// reference when below -27273042329600, else a plain value), the path's own width and height, its fill mode and
// its two flags (stroke and fill, as its callers name them; the shape elements take the fill flag negated).
internal class AnimationTrack
{
	internal ConnectorType[] Commands;
	internal long[] fre;
	internal long frg;
	internal long frh;
	internal CodeKind fri;
	internal bool frj;
	internal bool frk;

	public AnimationTrack(ConnectorType[] commands, long[] points, long width, long height, CodeKind fillMode, bool stroke, bool fill)
	{
		Commands = commands;
		fre = points;
		frg = width;
		frh = height;
		fri = fillMode;
		frj = stroke;
		frk = fill;
	}

	public AnimationTrack(ConnectorType[] commands, ArrayList points, int start, int count, long width, long height, CodeKind fillMode, bool stroke, bool fill)
		: this(commands, ToArray(points, start, count), width, height, fillMode, stroke, fill)
	{
	}

	private static long[] ToArray(ArrayList points, int start, int count)
	{
		long[] result = new long[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = (long)points[start + i];
		}
		return result;
	}
}
