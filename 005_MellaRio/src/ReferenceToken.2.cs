/*
 * Holds one parsed reference: its kind plus that kind's data (a name, an item, or an area with an
 * index), along with its worksheet, offset and mark. Setting Name, Target or Anchor, or binding a
 * range, also sets the kind, and Target and Anchor share one item field.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ReferenceToken
{
	private ParseContext context;

	private Worksheet container;

	private ReferenceKind kind;

	private ItemRef item;

	private CellArea area;

	private int rangeIndex;

	private string name;

	private int offset = -1;

	private int mark = -1;

	internal ReferenceToken(ParseContext context)
	{
		this.context = context;
	}

	/// <summary>
	/// Copies all state except context and mark; a non-null item is duplicated into a new ItemRef
	/// built from this token's context, while a null one leaves this token's item as it was.
	/// </summary>
	internal void CopyFrom(ReferenceToken other)
	{
		offset = other.offset;
		container = other.container;
		kind = other.kind;
		if (other.item != null)
		{
			item = new ItemRef(context.actr.aemh());
			item.anut(other.item);
		}
		area = other.area;
		rangeIndex = other.rangeIndex;
		name = other.name;
	}

	internal bool IsEquivalentTo(ReferenceToken other)
	{
		if (container != other.container)
		{
			return false;
		}
		if (kind != other.kind)
		{
			return false;
		}
		switch (kind)
		{
		case ReferenceKind.Name:
			// A null name and an empty name count as equal; any other names match only when
			// identical.
			if (name == other.name)
			{
				return true;
			}
			if (name == null)
			{
				return other.name == "";
			}
			if (name == "")
			{
				return other.name == null;
			}
			return false;
		case ReferenceKind.Target:
		case ReferenceKind.Anchor:
			if (item != null)
			{
				return item.anuv(other.item);
			}
			return other.item == null;
		case ReferenceKind.Range:
			if (area != other.area)
			{
				return false;
			}
			return rangeIndex == other.rangeIndex;
		// Any other kind matches on container and kind alone.
		default:
			return true;
		}
	}

	internal ParseContext Context
	{
		get { return context; }
	}

	public Worksheet Container
	{
		get { return container; }
		set { container = value; }
	}

	public int Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	public ReferenceKind Kind
	{
		get { return kind; }
		internal set { kind = value; }
	}

	internal void SetTarget(ItemRef value)
	{
		item = value;
	}

	internal int Mark
	{
		get { return mark; }
		set { mark = value; }
	}

	public string Name
	{
		get { return name; }
		set
		{
			name = value;
			kind = ReferenceKind.Name;
		}
	}

	internal void BindRange(CellArea range, int index)
	{
		kind = ReferenceKind.Range;
		area = range;
		rangeIndex = index;
	}

	public void BindRangeChecked(CellArea range, int index)
	{
		kind = ReferenceKind.Range;
		area = range;
		int num = CellReferenceUtil.ambr(range);
		// Kind and area are already set, so after a throw the token keeps the new area with its
		// old index; when ambr gives 3, index 3 throws and index 2 is accepted.
		if (index >= num)
		{
			throw new FormulaException(ErrorCode.IllegalArgument, RecordTableEnumerator.b("", 8) + range + RecordTableEnumerator.b("", 8) + num);
		}
		rangeIndex = index;
	}

	public CellArea Range
	{
		get { return area; }
	}

	public int RangeIndex
	{
		get { return rangeIndex; }
	}

	public ItemRef Target
	{
		get { return item; }
		set
		{
			item = value;
			kind = ReferenceKind.Target;
		}
	}

	public ItemRef Anchor
	{
		get { return item; }
		set
		{
			item = value;
			kind = ReferenceKind.Anchor;
		}
	}
}
