/*
 * Pushes apart ArcSegment2 shapes whose avcu() rectangles overlap, and picks an image output path
 * for rendering. ShapeListHelper.Start builds a NodeMap of the shapes and treats it as a ring
 * through WrapIndex. It cuts the ring into IndexSpan runs: runs of overlapping neighbours or, when
 * no gap between neighbours is found, runs whose angles fall in the same Side band. Each run is
 * resolved from its middle outward by MoveAway, with a growing union rectangle holding the space
 * already taken, and Propagate carries the push past the run's ends. RendererFactory.Render builds
 * either a bitmap-backed ImageExporter or, for EMF, an ImageRenderer, and hands it to the row
 * source.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics.CodeAnalysis;

internal class ShapeListHelper
{
	private enum Side
	{
		Top,
		Right,
		Bottom,
		Left
	}

	/// <summary>
	/// A run of Length consecutive ring positions beginning at Start; positions past the end are
	/// wrapped by GetItem.
	/// </summary>
	private class IndexSpan
	{
		public readonly int Start;
		public readonly int Length;

		public IndexSpan(int start, int length)
		{
			Start = start;
			Length = length;
		}

		public bool IsEvenLength()
		{
			return Length % 2 == 0;
		}

		/// <summary>
		/// Both branches give Start plus half the length rounded down: Start 3 with Length 4 gives
		/// 5, and with Length 5 also gives 5.
		/// </summary>
		public int Midpoint()
		{
			if (!IsEvenLength())
			{
				return Start + (int) Math.Floor(Length / 2d);
			}

			return Start + Length / 2;
		}
	}

	/// <summary>
	/// Shapes in ring order; every read goes through WrapIndex, so any int position is usable once
	/// the map is non-empty.
	/// </summary>
	private readonly NodeMap shapes;

	private ShapeListHelper(ArrayList items)
	{
		shapes = BuildMap(items);
	}

	/// <summary>
	/// Null or empty lists return before a map is built, so the helper never works on zero items.
	/// </summary>
	internal static void Start(ArrayList items)
	{
		ShapeListHelper helper = null;

		if (items == null)
		{
			return;
		}

		if (items.Count == 0)
		{
			return;
		}

		helper = new ShapeListHelper(items);
		helper.Run();
	}
	
	private void Run()
	{
		ArrayList spans = FindSpans();

		if (spans == null)
		{
			return;
		}

		ResolveSpans(spans);
	}

	/// <summary>
	/// A nonzero gap index means two neighbours are apart; starting the overlap scan there keeps a
	/// run from being split across the ring's seam. Zero means no gap, so spans are cut by
	/// direction instead.
	/// </summary>
	private ArrayList FindSpans()
	{
		int gapIndex = 0;

		if (shapes.__ne7f6c011776e8db7cd330b54() == 0)
		{
			return null;
		}

		gapIndex = FindFirstGap();

		if (gapIndex != 0)
		{
			return FindOverlapSpans(gapIndex);
		}

		return GetDefaultSpans();
	}
	
	/// <summary>
	/// Starts at the first direction change so a band wrapping past index 0 stays whole; only runs
	/// of two or more become spans. Sides L,L,T,T,T from index 0 give span (2,3) and then (0,2).
	/// </summary>
	private ArrayList GetDefaultSpans()
	{
		ArrayList spans;

		spans = new ArrayList(4);

		int first = FindFirstDirectionChange();
		int spanStart = first;

		double angle = GetAngle(first);
		Side currentSide = GetSide(angle, true);
		int runLength = 0;
		int offset = 1;

		while (offset < shapes.__ne7f6c011776e8db7cd330b54())
		{
			int index = WrapIndex(first + offset);
			angle = GetAngle(index);
			Side side = GetSide(angle, true);

			if (side == currentSide)
			{
				runLength++;
			}
			else
			{
				if (runLength > 0)
				{
					spans.Add(new IndexSpan(spanStart, runLength + 1));
				}

				spanStart = index;
				runLength = 0;
			}

			currentSide = side;
			offset++;
		}

		if (runLength > 0)
		{
			spans.Add(new IndexSpan(spanStart, runLength + 1));
		}

		return spans;
	}

	/// <summary>
	/// Returns the first index whose Side differs from index 0's, or 0 when all share one side.
	/// </summary>
	private int FindFirstDirectionChange()
	{
		int result = 0;
		double angle = GetAngle(result);
		Side firstSide = GetSide(angle, true);
		int i = 0;

		while (i < shapes.__ne7f6c011776e8db7cd330b54())
		{
			angle = GetAngle(i);
			Side side = GetSide(angle, true);

			if (side != firstSide)
			{
				result = i;
				break;
			}

			i++;
		}

		return result;
	}

	/// <summary>
	/// Walks Count-1 steps round the ring; each chain of k overlapping neighbour pairs becomes a
	/// span of k+1. With Count 5 and start 2, if 2-3 and 3-4 overlap but 4-0 does not, the span is
	/// (2,3). Returns null when nothing overlaps, which makes Run stop.
	/// </summary>
	private ArrayList FindOverlapSpans(int startIndex)
	{
		ArrayList spans;

		spans = new ArrayList();

		int spanStart = startIndex;
		int overlapCount = 0;
		ArcSegment2 previous = GetItem(startIndex);
		int offset = 1;

		while (offset < shapes.__ne7f6c011776e8db7cd330b54())
		{
			int index = WrapIndex(startIndex + offset);

			ArcSegment2 current = GetItem(index);

			if (Overlaps(previous, current))
			{
				overlapCount++;
			}
			else
			{
				if (overlapCount > 0)
				{
					spans.Add(new IndexSpan(spanStart, overlapCount + 1));
				}

				spanStart = index;
				overlapCount = 0;
			}

			previous = current;
			offset++;
		}

		if (overlapCount > 0)
		{
			spans.Add(new IndexSpan(spanStart, overlapCount + 1));
		}

		if (spans.Count > 0)
		{
			return spans;
		}

		return null;
	}

	/// <summary>
	/// Checks pairs (i-1, i) from i = 1, so the wrap pair (last, 0) is not tested here; 0 cannot be
	/// a real result and signals no gap.
	/// </summary>
	private int FindFirstGap()
	{
		ArcSegment2 previous = null;
		ArcSegment2 current = null;

		int index = 1;

		while (index < shapes.__ne7f6c011776e8db7cd330b54())
		{
			previous = GetItem(index - 1);
			current = GetItem(index);
			
			if (!Overlaps(previous, current))
			{
				return index;
			}

			index++;
		}
			
		return 0;
	}

	/// <summary>
	/// For Start 3 and Length 4, the pair 5 and 4 is resolved, then one outward step reaches 6 and
	/// 3. For Length 5, item 5 alone seeds the bounds and two steps reach 7 and 3. The final ends
	/// then push on through Propagate.
	/// </summary>
	private void ResolveSpans(ArrayList spans)
	{
		foreach (IndexSpan span in spans)
		{
			int forward = span.Midpoint();
			int backward = span.IsEvenLength() ? forward - 1 : forward;

			RectangleF bounds = ResolvePair(forward, backward, span.IsEvenLength());

			int depth = 1;

			while (depth <= (span.Length - 1) / 2)
			{
				forward = forward + 1;
				bounds = MoveAway(forward, bounds, true);
				
				backward = backward - 1;
				bounds = MoveAway(backward, bounds, false);
				
				depth++;
			}
			
			Propagate(forward, bounds, true);
			Propagate(backward, bounds, false);
		}
	}

	/// <summary>
	/// With resolve false (odd span) the first shape's rectangle is returned unmoved. Otherwise
	/// only shapes whose avcy() holds move: both part from the zero-size centre of their
	/// intersection, or one clears the other's rectangle. The union is read after the moves.
	/// </summary>
	private RectangleF ResolvePair(int firstIndex, int secondIndex, bool resolve)
	{
		ArcSegment2 first, second;
		RectangleF intersection;

		if (!resolve)
		{
			return GetItem(firstIndex).avcu();
		}

		first = GetItem(firstIndex);
		second = GetItem(secondIndex);

		if (first.avcy() && second.avcy())
		{
			intersection = RectangleF.Intersect(first.avcu(), second.avcu());

			if (!intersection.IsEmpty)
			{
				float centerX = intersection.Left + intersection.Width / 2f;
				float centerY = intersection.Top + intersection.Height / 2f;
				RectangleF center = new RectangleF(centerX, centerY, 0f, 0f);

				MoveAway(firstIndex, center, true);
				MoveAway(secondIndex, center, false);
			}
		}
		else if (first.avcy())
		{
			MoveAway(firstIndex, second.avcu(), true);
		}
		else if (second.avcy())
		{
			MoveAway(secondIndex, first.avcu(), false);
		}

		return RectangleF.Union(first.avcu(), second.avcu());
	}

	/// <summary>
	/// Pushes each next neighbour away, at most Count-1 times, while it still overlaps the one just
	/// handled, stopping at the first clear pair.
	/// </summary>
	private void Propagate(int index, RectangleF bounds, bool forward)
	{
		ArcSegment2 current;
		ArcSegment2 next;
		int step;

		step = 1;

		while (step < shapes.__ne7f6c011776e8db7cd330b54())
		{
			int nextIndex = index + (forward ? 1 : -1);
			
			current = GetItem(index);
			next = GetItem(nextIndex);
			
			if (Overlaps(current, next))
			{
				index = nextIndex;
				bounds = MoveAway(index, bounds, forward);
				step++;
			}
			else
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Shapes whose avcy() is false stay put and only widen the bounds. Others shift on one axis to
	/// sit a margin beyond bounds. For Top with bounds.Left 100, a right edge of 120 and margin 5,
	/// offsetX is -25 and the right edge ends at 95.
	/// </summary>
	private RectangleF MoveAway(int index, RectangleF bounds, bool forward)
	{
		ArcSegment2 shape = GetItem(index);

		if (!shape.avcy())
		{
			return RectangleF.Union(bounds, shape.avcu());
		}

		Side side = GetSide(GetAngle(index), forward);

		float offsetX = 0f;
		
		float offsetY = 0f;

		// The margin is half of avcs(), or a quarter when the FloatHelper check on the bounds'
		// width (or height) holds.
		float marginX = shape.avcs() / (FloatHelper.__n5feceb66ffc86f38d952786c((double) bounds.Width) ? 4 : 2);
		float marginY = shape.avcs() / (FloatHelper.__n5feceb66ffc86f38d952786c((double) bounds.Height) ? 4 : 2);

		switch (side)
		{
			case Side.Top:
			{
				offsetX = bounds.Left - shape.avcu().Right - marginX;
				break;
			}

			case Side.Right:
			{
				offsetX = bounds.Right - shape.avcu().Left + marginX;
				break;
			}

			case Side.Bottom:
			{
				offsetY = bounds.Top - shape.avcu().Bottom - marginY;
				break;
			}

			case Side.Left:
			{
				offsetY = bounds.Bottom - shape.avcu().Top + marginY;
				break;
			}
		}

		shape.avco.X += offsetX;
		shape.avco.Y += offsetY;

		// avct(true) runs before avcu() is read for the returned union.
		shape.avct(true);

		return RectangleF.Union(bounds, shape.avcu());
	}
	
	/// <summary>
	/// Maps any index onto 0..Count-1: with Count 5, 7 gives 2, -1 gives 4, and -6 becomes -1 and
	/// then 4.
	/// </summary>
	private int WrapIndex(int index)
	{
		if (Math.Abs(index) >= shapes.__ne7f6c011776e8db7cd330b54())
		{
			index %= shapes.__ne7f6c011776e8db7cd330b54();
		}

		if (index < 0)
		{
			index += shapes.__ne7f6c011776e8db7cd330b54();
		}

		return index;
	}

	private ArcSegment2 GetItem(int index)
	{
		return (ArcSegment2) shapes.__n4a44dc15364204a80fe80e90(WrapIndex(index));
	}

	private double GetAngle(int index)
	{
		int wrapped = WrapIndex(index);

		return ArcSegment2.avct(MathHelper2.__n5feceb66ffc86f38d952786c((double) shapes.__n19581e27de7ced00ff1ce50b(wrapped)));
	}

	/// <summary>
	/// Four 90-degree bands centred on 0, 90, 180 and 270; forward and backward pushes map a band
	/// to different sides, so 100 gives Top forward and Right backward.
	/// </summary>
	private static Side GetSide(double angle, bool forward)
	{
		if (angle >= 315d || angle < 45d)
		{
			return forward ? Side.Left : Side.Bottom;
		}

		if (angle < 135d)
		{
			return forward ? Side.Top : Side.Right;
		}

		if (angle < 225d)
		{
			return forward ? Side.Bottom : Side.Left;
		}

		return forward ? Side.Right : Side.Top;
	}

	/// <summary>
	/// Each item is keyed by an int derived from its avcx() through ArcSegment2.avct and
	/// MathHelper2, and is added in list order.
	/// </summary>
	private static NodeMap BuildMap(ArrayList items)
	{
		NodeMap map = null;

		map = new NodeMap();
		
		foreach (ArcSegment2 item in items)
		{
			int key = (int) MathHelper2.__n6b86b273ff34fce19d6b804e(ArcSegment2.avct(item.avcx()));
			map.__n4e07408562bedb8b60ce05c1(key, item);
		}

		return map;
	}

	/// <summary>
	/// Rectangles that only share an edge intersect in a zero-width or zero-height rectangle, which
	/// IsEmpty reports as empty, so they count as not overlapping.
	/// </summary>
	private static bool Overlaps(ArcSegment2 first, ArcSegment2 second)
	{
		return RectangleF.Intersect(first.avcu(), second.avcu()).IsEmpty == false;
	}
}

internal class RendererFactory
{
	public static readonly int StartId;
	public static readonly int EndId;

	static RendererFactory()
	{
		StartId = 1;
		EndId = 2;
	}
	
	public static ITextMeasure CreateRenderer()
	{
		return new DefaultRenderer();
	}
	
	/// <summary>
	/// Only a kind equal to StartId yields a context; other kinds return null with nothing created.
	/// In both branches the context is passed to source before it is returned.
	/// </summary>
	public static RenderContext3 Render(int kind, int width, int height, ImageFormat format, ExportOptions options, Stream output, IRowSource source)
	{
		RenderContext3 context = null;
		Bitmap bitmap = null;
		Graphics graphics = null;

		if (kind != StartId)
		{
			return null;
		}

		if (format.Equals(ImageFormat.Emf) == false)
		{
			bitmap = new Bitmap(width, height);
			graphics = Graphics.FromImage(bitmap);

			if (format.Equals(ImageFormat.Png) == false)
			{
				graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
			}
			else
			{
				// PNG output is pre-filled with grey at alpha 3 out of 255.
				graphics.FillRectangle(new SolidBrush(Color.FromArgb(3, 128, 128, 128)), 0, 0, width, height);
			}
			
			// The exporter gets the bitmap and its Graphics, and a DefaultRenderer bound to the
			// same Graphics is then set on it.
			context = new ImageExporter(graphics, bitmap, format, options, output, source);
			context.__n5feceb66ffc86f38d952786c(new DefaultRenderer(graphics));
		}
		else
		{
			context = new ImageRenderer(width, height, options, output, source);
		}

		source.__n5feceb66ffc86f38d952786c(context);

		return context;
	}
}
