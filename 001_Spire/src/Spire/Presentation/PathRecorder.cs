/*
 * Records path segments as ImageHeader entries, each holding a scaled delta and the running scaled
 * position; the indexer returns null rather than throwing for out-of-range indexes.
 */
using System.Collections;

namespace Spire.Presentation
{
	internal class PathRecorder
	{
		private int totalX;

		private int totalY;

		private readonly ArrayList segments;

		private readonly float scale;

		public PathRecorder(float scale)
		{
			segments = new ArrayList();
			this.scale = scale;
		}

		public ImageHeader this[int index]
		{
			get
			{
				if (index >= segments.Count || index < 0)
				{
					return null;
				}
				return (ImageHeader)segments[index];
			}
		}

		public void AddSegment(int dx, int dy, bool firstFlag, bool secondFlag)
		{
			int scaledX = MathUtil.__n4fc82b26aecb47d2868c4efb((double)((float)dx * scale));
			int scaledY = MathUtil.__n4fc82b26aecb47d2868c4efb((double)((float)dy * scale));
			// Totals add the already-converted integers, so the position is the sum of scaled
			// deltas and any fraction lost in conversion is not recovered.
			totalX += scaledX;
			totalY += scaledY;
			segments.Add(new ImageHeader(scaledX, scaledY, totalX, totalY, firstFlag, secondFlag));
		}

		public int SegmentCount
		{
			get
			{
				return segments.Count;
			}
		}
	}
}
