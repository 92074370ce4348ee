/*
 * Supplies small building blocks for drawing shapes. Abstract cloneable bases route
 * ICloneable.Clone through a typed CreateCopy, and a list wrapper holds CoordinatePair items.
 * Three preset shape classes each read their frame bounds, work out guide values with
 * GeometryMath2 helpers, and send moves, lines and curves to a PathBuilder2 in order: StartPath
 * first, then Close, then the text rectangle. A converter maps text cap keywords to TextCapType
 * values through one static map, built once by the static constructor.
 */
using System;
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal abstract class Geometry : ICloneable
{
	public abstract Geometry CreateCopy();

	public abstract Geometry CreateScaled(double factor);

	public abstract double Size { get; }

	public abstract Point2D GetPoint(double position);

	public abstract ArcSegment GetArc(double start, double end, bool forward);

	/// <summary>
	/// Callers that only see ICloneable still get the subclass's own copy, because Clone forwards
	/// to the abstract CreateCopy.
	/// </summary>
	public object Clone()
	{
		return this.CreateCopy();
	}

	protected Geometry()
	{
	}
}
internal abstract partial class Element2 : ICloneable
{
	private ElementParent parent;

	public abstract Element2 CreateCopy();

	public ElementParent Parent
	{
		get
		{
			return this.parent;
		}
	}

	public void SetParent(ElementParent value)
	{
		// The casts force a reference comparison, so any overloaded == is skipped. Passing the
		// instance already stored does nothing and makes no extra copy.
		if ((object)value == (object)this.parent)
		{
			return;
		}
		// The parent is stored as value.CreateCopy() rather than the instance passed in, so Parent
		// does not return the object the caller gave; null clears it.
		this.parent = value == null ? null : value.CreateCopy();
	}

	public object Clone()
	{
		return this.CreateCopy();
	}

	protected Element2()
	{
	}

	/// <summary>
	/// The copy constructor goes through SetParent, so the new element holds its own CreateCopy()
	/// of the source's parent, not the source's instance.
	/// </summary>
	protected Element2(Element2 source)
	{
		this.SetParent(source.Parent);
	}
}
internal abstract class CloneableItem : ICloneable
{
	public abstract CloneableItem CreateCopy();

	public object Clone()
	{
		return this.CreateCopy();
	}

	protected CloneableItem()
	{
	}
}
internal sealed class ShapeOptionsElement : ShapeOptionsElementBase
{
	public ShapeOptionsElement() : base()
	{
	}

	public ShapeOptionsElement(ShapeOptions options, ItemList3 items) : base(options, items)
	{
	}
}
internal sealed partial class RecordList
{
	private List<CoordinatePair> items;

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public int Capacity
	{
		get
		{
			return this.items.Capacity;
		}
	}

	/// <summary>
	/// List&lt;T&gt; throws ArgumentOutOfRangeException when capacity is set below the current
	/// Count.
	/// </summary>
	public void SetCapacity(int capacity)
	{
		this.items.Capacity = capacity;
	}

	public CoordinatePair this[int index]
	{
		get
		{
			return this.items[index];
		}
		set
		{
			this.items[index] = value;
		}
	}

	public RecordList()
	{
		this.items = new List<CoordinatePair>();
	}

	public RecordList(int capacity)
	{
		this.items = new List<CoordinatePair>(capacity);
	}

	public void Add(CoordinatePair item)
	{
		this.items.Add(item);
	}

	/// <summary>
	/// Appends the other list's items in index order, after the existing items.
	/// </summary>
	public void AddRange(RecordList other)
	{
		for (int i = 0; i < other.Count; i++)
		{
			this.items.Add(other[i]);
		}
	}

	public void Remove(CoordinatePair item)
	{
		// Removes only the first item that compares equal under default equality; if there is no
		// match, nothing changes.
		this.items.Remove(item);
	}

	public void RemoveAt(int index)
	{
		this.items.RemoveAt(index);
	}

	/// <summary>
	/// List&lt;T&gt;.Sort is not stable, so items the comparer ranks equal may change their
	/// relative order.
	/// </summary>
	public void Sort(IComparer<CoordinatePair> comparer)
	{
		this.items.Sort(comparer);
	}

	public void AddRange(CoordinatePair[] array)
	{
		for (int i = 0; i < array.Length; i++)
		{
			this.items.Add(array[i]);
		}
	}

	public void Insert(int index, CoordinatePair item)
	{
		this.items.Insert(index, item);
	}

	public void Clear()
	{
		this.items.Clear();
	}
}
internal class FlowChartDocumentShape : ShapeBase3
{
	public FlowChartDocumentShape(ShapeFrame frame) : base(frame)
	{
	}

	public override ShapeKind ShapeType
	{
		get
		{
			return ShapeKind.FlowChartDocument;
		}
	}

	public override PathBuilder2 Build()
	{
		// Uses the same 17322-of-21600 ratio as the straight right edge, so the text area ends
		// where the wavy bottom begins.
		double textBottom = GeometryMath2.MultiplyDivide(this.GetFrame().GetBounds().GetHeight(), 17322d, 21600d);
		PathBuilder2 path = new PathBuilder2(this.GetFrame());
		// The path is laid out on a fixed 21600 by 21600 grid, and every coordinate below is a
		// fraction of that grid.
		path.StartPath(21600d, 21600d, PathFillMode.Normal, false, true);
		path.MoveTo(0d, 0d);
		path.LineTo(21600d, 0d);
		path.LineTo(21600d, 17322d);
		// The wavy bottom runs from the right edge at 17322 to the left edge at 20172. Its second
		// control point, at 23922, lies past the 21600 grid edge, so the curve bulges below the
		// straight line between its ends.
		path.CubicBezierTo(new Point2D(10800d, 17322d), new Point2D(10800d, 23922d), new Point2D(0d, 20172d));
		path.Close();
		path.SetTextRectangle(new GuideSet(0d, 0d, this.GetFrame().GetBounds().GetWidth(), textBottom));
		return path;
	}

	protected override void ApplyOptions(GeometryMath2.GuideCollection guides)
	{
	}
}
internal class DoubleWaveShape : ShapeBase3
{
	private const string ena = "adj1";
	private const string enb = "adj2";

	public DoubleWaveShape(ShapeFrame frame) : base(frame)
	{
	}

	public override ShapeKind ShapeType
	{
		get
		{
			return ShapeKind.DoubleWave;
		}
	}

	public override PathBuilder2 Build()
	{
		double width = this.GetFrame().GetBounds().GetWidth();
		double height = this.GetFrame().GetBounds().GetHeight();

		// Both adjust values are clamped before use: adjust1 to 0 through 12500, and adjust2 to
		// -10000 through 10000.
		double adjust1 = GeometryMath2.Pin(0d, this.GetGuides().Get(TextLineFormatCollection.b("", 18)), 12500d);
		double adjust2 = GeometryMath2.Pin(-10000d, this.GetGuides().Get(TextLineFormatCollection.b("", 18)), 10000d);

		double waveHeight = GeometryMath2.MultiplyDivide(height, adjust1, 100000d);
		double controlOffset = GeometryMath2.MultiplyDivide(waveHeight, 10d, 3d);
		double topControl1 = GeometryMath2.AddSubtract(waveHeight, 0d, controlOffset);
		double topControl2 = GeometryMath2.AddSubtract(waveHeight, controlOffset, 0d);
		double bottomY = GeometryMath2.AddSubtract(height, 0d, waveHeight);
		double bottomControl1 = GeometryMath2.AddSubtract(bottomY, 0d, controlOffset);
		double bottomControl2 = GeometryMath2.AddSubtract(bottomY, controlOffset, 0d);

		// Condition chooses between the shift and 0, so the top and bottom edges move horizontally
		// in opposite directions. This gives the wave its slant.
		double shift = GeometryMath2.MultiplyDivide(width, adjust2, 50000d);
		double leftShift = GeometryMath2.Condition(shift, 0d, shift);
		double topLeft = GeometryMath2.AddSubtract(0d, 0d, leftShift);
		double rightShift = GeometryMath2.Condition(shift, shift, 0d);
		double topRight = GeometryMath2.AddSubtract(width, 0d, rightShift);
		// The sixth and third spacings are taken over the shifted span, so the curve control
		// points stay evenly placed after a shift.
		double sixth = GeometryMath2.AddDivide(leftShift, topRight, 6d);
		double topX1 = GeometryMath2.AddSubtract(topLeft, sixth, 0d);
		double third = GeometryMath2.AddDivide(leftShift, topRight, 3d);
		double topX2 = GeometryMath2.AddSubtract(topLeft, third, 0d);
		double topX3 = GeometryMath2.AddDivide(topLeft, topRight, 2d);
		double topX4 = GeometryMath2.AddSubtract(topX3, sixth, 0d);
		double topX5 = GeometryMath2.AddDivide(topX4, topRight, 2d);
		double bottomLeft = GeometryMath2.AddSubtract(0d, rightShift, 0d);
		double bottomRight = GeometryMath2.AddSubtract(width, leftShift, 0d);
		double bottomX1 = GeometryMath2.AddSubtract(bottomLeft, sixth, 0d);
		double bottomX2 = GeometryMath2.AddSubtract(bottomLeft, third, 0d);
		double bottomX3 = GeometryMath2.AddDivide(bottomLeft, bottomRight, 2d);
		double bottomX4 = GeometryMath2.AddSubtract(bottomX3, sixth, 0d);
		double bottomX5 = GeometryMath2.AddDivide(bottomX4, bottomRight, 2d);

		// The text area uses only the horizontal range that the shifted top and bottom edges
		// share: the larger left bound and the smaller right bound.
		double textLeft = Math.Max(topLeft, bottomLeft);
		double textRight = Math.Min(topRight, bottomRight);
		double textTop = GeometryMath2.MultiplyDivide(height, adjust1, 50000d);
		double textBottom = GeometryMath2.AddSubtract(height, 0d, textTop);

		PathBuilder2 path = new PathBuilder2(this.GetFrame());
		path.StartPath(width, height, PathFillMode.Normal, false, true);
		// The top edge is two cubic curves joined at topX3. Their control points use topControl1
		// and topControl2, which lie on either side of waveHeight, so one half rises and the other
		// falls.
		path.MoveTo(topLeft, waveHeight);
		path.CubicBezierTo(new Point2D(topX1, topControl1), new Point2D(topX2, topControl2), new Point2D(topX3, waveHeight));
		path.CubicBezierTo(new Point2D(topX4, topControl1), new Point2D(topX5, topControl2), new Point2D(topRight, waveHeight));
		path.LineTo(bottomRight, bottomY);
		// The bottom edge runs right to left, reusing the same control offsets in reverse order,
		// so the outline closes into one loop.
		path.CubicBezierTo(new Point2D(bottomX5, bottomControl2), new Point2D(bottomX4, bottomControl1), new Point2D(bottomX3, bottomY));
		path.CubicBezierTo(new Point2D(bottomX2, bottomControl2), new Point2D(bottomX1, bottomControl1), new Point2D(bottomLeft, bottomY));
		path.Close();
		path.SetTextRectangle(new GuideSet(textLeft, textTop, textRight, textBottom));
		return path;
	}

	protected override void ApplyOptions(GeometryMath2.GuideCollection guides)
	{
		guides.Set(TextLineFormatCollection.b("", 4), 6250d);
		guides.Set(TextLineFormatCollection.b("", 4), 0d);
	}
}
internal class PieWedgeShape : ShapeBase3
{
	public PieWedgeShape(ShapeFrame frame) : base(frame)
	{
	}

	public override ShapeKind ShapeType
	{
		get
		{
			return ShapeKind.PieWedge;
		}
	}

	public override PathBuilder2 Build()
	{
		// The offsets come from the frame width and height at one fixed angle. They mark the
		// corner where the text rectangle starts.
		double offsetX = GeometryMath2.Cos(this.GetFrame().GetBounds().GetWidth(), 1.35e+07);
		double offsetY = GeometryMath2.Sin(this.GetFrame().GetBounds().GetHeight(), 1.35e+07);
		double textLeft = GeometryMath2.AddSubtract(this.GetFrame().GetBounds().GetWidth(), offsetX, 0d);
		double textTop = GeometryMath2.AddSubtract(this.GetFrame().GetBounds().GetHeight(), offsetY, 0d);
		PathBuilder2 path = new PathBuilder2(this.GetFrame());
		path.StartPath(this.GetFrame().GetBounds().GetWidth(), this.GetFrame().GetBounds().GetHeight(), PathFillMode.Normal, false, true);
		// Starts at the bottom-left corner, draws an arc, then a line to the bottom-right corner.
		// Close then finishes the wedge.
		path.MoveTo(0d, this.GetFrame().GetBounds().GetHeight());
		path.ArcTo(this.GetFrame().GetBounds().GetHeight(), this.GetFrame().GetBounds().GetWidth(), 1.08e+07, 5.4e+06);
		path.LineTo(this.GetFrame().GetBounds().GetWidth(), this.GetFrame().GetBounds().GetHeight());
		path.Close();
		// The text rectangle runs from the computed offset point to the frame's bottom-right
		// corner.
		path.SetTextRectangle(new GuideSet(textLeft, textTop, this.GetFrame().GetBounds().GetWidth(), this.GetFrame().GetBounds().GetHeight()));
		return path;
	}

	protected override void ApplyOptions(GeometryMath2.GuideCollection guides)
	{
	}
}
internal class TextCapTypeConverter
{
	private static readonly StringIndexMap eoa;

	/// <summary>
	/// The result is the map's index cast straight to the enum, so the enum's numbers must match
	/// the positions of the names in the array.
	/// </summary>
	public static TextCapType ParseTextCapType(string value)
	{
		return (TextCapType)eoa.GetIndex(value);
	}

	public static string FormatTextCapType(TextCapType value)
	{
		// Works the other way: the enum's number is used as the index into the same map.
		return eoa.GetName((int)value);
	}

	static TextCapTypeConverter()
	{
		eoa = new StringIndexMap(new string[] { "none", "small", "all" });
	}
}
