/*
 * Defines the nested types of AnimationEffectTables: a short-based code enumeration, a byte flag
 * set, and three small holders of long values. AdjustGuide keeps a start/end pair, BlockEntry
 * keeps an enabled flag with width, height, position, depth, length and an AdjustGuide range, and
 * AdjustRecord keeps an AdjustGuide span with a count. Each holder has two constructors. One
 * stores numbers as given. The other turns each string through
 * AnimationEffectTables.ParseReference, passing the same guides dictionary and values list to
 * every field, the nested AdjustGuide included.
 */
using System;
using System.Collections;

internal partial class AnimationEffectTables
{
	/// <summary>
	/// Codes run from 320 to 323, then jump to 327 and count up to 336, so no member has the values
	/// 324 to 326.
	/// </summary>
	private enum ErrorCode : short
	{
		Code320 = 320,
		Code321,
		Code322,
		Code323,
		Code327 = 327,
		Code328,
		Code329,
		Code330,
		Code331,
		Code332,
		Code333,
		Code334,
		Code335,
		Code336
	}

	[Flags]
	internal enum CellFlags : byte
	{
		None = 0,
		Option1 = 1,
		Option2 = 2,
		Option4 = 4,
		Option8 = 8,
		Option16 = 0x10,
		// the names BuildCellMap gives the same flags, as ComputeAdjustValues sets them: a resolved value (16),
		// and the frame values 7 to 10 it depends on (1, 4, 2, 8)
		fixedPos = Option16,
		width = Option1,
		height = Option4,
		xRange = Option2,
		yRange = Option8
	}

	internal class AdjustGuide
	{
		public long Start;
		public long End;

		/// <summary>
		/// Start is parsed before End, each through ParseReference with the caller's guides and
		/// values.
		/// </summary>
		public AdjustGuide(string start, string end, IDictionary guides, ArrayList values)
		{
			this.Start = AnimationEffectTables.ParseReference(start, guides, values);
			this.End = AnimationEffectTables.ParseReference(end, guides, values);
		}

		public AdjustGuide(long start, long end)
		{
			this.Start = start;
			this.End = end;
		}
	}

	internal class BlockEntry
	{
		public bool IsEnabled;
		public long Width;
		public long Height;
		public long X;
		public long Y;
		public long Depth;
		public long Length;
		public AdjustGuide Range;

		public BlockEntry(bool isEnabled, long width, long height, long x, long y,
			long depth, long length, long rangeStart, long rangeEnd)
		{
			this.IsEnabled = isEnabled;
			this.Width = width;
			this.Height = height;
			this.X = x;
			this.Y = y;
			this.Depth = depth;
			this.Length = length;
			this.Range = new AdjustGuide(rangeStart, rangeEnd);
		}

		/// <summary>
		/// Fields are parsed in the order width, height, x, y, depth, length, then the range start
		/// and end.
		/// </summary>
		public BlockEntry(bool isEnabled, string width, string height, string x,
			string y, string depth, string length, string rangeStart, string rangeEnd, IDictionary guides, ArrayList values)
		{
			this.IsEnabled = isEnabled;
			this.Width = AnimationEffectTables.ParseReference(width, guides, values);
			this.Height = AnimationEffectTables.ParseReference(height, guides, values);
			this.X = AnimationEffectTables.ParseReference(x, guides, values);
			this.Y = AnimationEffectTables.ParseReference(y, guides, values);
			this.Depth = AnimationEffectTables.ParseReference(depth, guides, values);
			this.Length = AnimationEffectTables.ParseReference(length, guides, values);
			this.Range = new AdjustGuide(rangeStart, rangeEnd, guides, values);
		}
	}

	internal class AdjustRecord
	{
		public AdjustGuide Span;
		public long Count;

		public AdjustRecord(string spanStart, string spanEnd, string count, IDictionary guides, ArrayList values)
		{
			this.Span = new AdjustGuide(spanStart, spanEnd, guides, values);
			this.Count = AnimationEffectTables.ParseReference(count, guides, values);
		}

		public AdjustRecord(long spanStart, long spanEnd, long count)
		{
			this.Span = new AdjustGuide(spanStart, spanEnd);
			this.Count = count;
		}
	}
}
