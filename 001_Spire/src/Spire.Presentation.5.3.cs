/*
 * WorksheetPart loads entries from a source element: it collects the child nodes into a list of
 * drawings and passes that list, with an effects node, to an EffectRegistry2 that it owns as
 * Content. GroupEntries later rebuilds a list node from that content, grouping cells into
 * ascending numbered entries. StringCollection wraps an ArrayList of strings behind ICollection.
 * ItemCollection3 finds LineStyle items by linear search. ElementCollection3 exposes typed access
 * over its base collection. ValueComparer orders StrokeStyle objects by width.
 */
using System;
using System.Collections;

internal partial class WorksheetPart
{
	internal const string WorksheetRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";

	internal readonly PresentationReader Package;

	private string name;

	private string relationshipId;

	private EffectRegistry2 content;

	private System.Collections.ArrayList drawings =
		new System.Collections.ArrayList();

	private int index;

	/// <summary>
	/// Content is created before LoadEntries runs because LoadEntries hands the collected drawings
	/// to it.
	/// </summary>
	internal WorksheetPart(PresentationReader reader, FadeEffect2 source, StringCollection entries)
	{
		System.Int32 key = 17;
		relationshipId = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
		Package = reader;
		content = new EffectRegistry2(this);
		LoadEntries(source, entries);
	}

	internal void LoadEntries(FadeEffect2 source, StringCollection entries)
	{
		int key = 14;
		// The back reference on the loaded object is pointed at this part.
		mmt = (EffectTypeRegistry)source.bbf();
		mmt.hc.uuo = this;
		ElementNode effectsNode = source.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectTypeRegistry.ips);
		ElementNode drawingsNode = source.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectTypeRegistry.ips);
		// Drawings are gathered before effects are added, so AddEffects receives the completed
		// list; when drawingsNode is null the list keeps its current contents.
		if (drawingsNode != null)
		{
			ElementNode[] nodes = drawingsNode.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectTypeRegistry.ips);
			for (int i = 0; i < nodes.Length; i++)
			{
				// The cast throws InvalidCastException if a child node is not a Drawing2.
				Drawing2 drawing = (Drawing2)nodes[i];
				drawings.Add(drawing);
			}
		}
		if (effectsNode != null)
			content.AddEffects(effectsNode, drawings);
	}

	internal void GroupEntries(PropertyBag properties)
	{
		int key = 8;
		ElementNode listNode = mmt.GetPreset().bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectTypeRegistry.ips);
		// Emptying the list first makes the rebuild replace earlier entries instead of appending
		// after them.
		listNode.RemoveAll();
		// SortedList keeps its integer keys in ascending order, so entries come out sorted. For
		// example, cells with mtf() values 0, 2 and 0 give keys 1 and 3, and key 1 holds two cells
		// in visit order.
		System.Collections.SortedList cellsByOrder = new System.Collections.SortedList();
		foreach (System.Collections.SortedList group in Content.groups.Values)
		{
			foreach (Cell2 cell in group.Values)
			{
				// The SortedList indexer returns null for a missing key instead of throwing, so
				// each bucket is created once and then reused.
				if (cellsByOrder[cell.mtf() + 1] == null)
					cellsByOrder.Add(cell.mtf() + 1, new System.Collections.ArrayList());
				(cellsByOrder[cell.mtf() + 1] as System.Collections.ArrayList).Add(cell);
			}
		}
		foreach (int order in cellsByOrder.Keys)
		{
			// One entry is created for each distinct key, in ascending order, and its numeric
			// value is set to that key.
			XmlNodeWrapper entry = (XmlNodeWrapper)listNode.__n7902699be42c8a8e46fbbb45(XmlNodeWrapper.DefaultLabel, EffectTypeRegistry.ips);
			entry.SetNumericValue(order);
			foreach (Cell2 cell in (cellsByOrder[order] as System.Collections.ArrayList))
			{
				cell.mta(entry);
			}
		}
		ElementNode oldNode = mmt.GetPreset().bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), EffectTypeRegistry.ips);
		// The null check covers a preset that has no such node.
		if (oldNode != null)
			oldNode.RemoveAll();
	}

	internal void Reset()
	{
		content.Clear();
	}

	public bool IsHidden
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	internal string RelationshipId
	{
		get
		{
			return relationshipId;
		}
		set
		{
			relationshipId = value;
		}
	}

	public EffectRegistry2 Content
	{
		get
		{
			return content;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}
}

internal sealed class StringCollection : System.Collections.ICollection
{
	private System.Collections.ArrayList items;

	private PresentationReader reader;

	internal int limit;

	internal int offset;

	internal StringCollection(PresentationReader reader)
	{
		items = new System.Collections.ArrayList();
		this.reader = reader;
	}

	public void Clear()
	{
		items.Clear();
	}

	/// <summary>
	/// Count is implemented explicitly, so it can only be reached through an ICollection reference.
	/// </summary>
	int System.Collections.ICollection.Count
	{
		get
		{
			return items.Count;
		}
	}

	public string this[int index]
	{
		get
		{
			// An out-of-range index throws ArgumentOutOfRangeException from the ArrayList.
			return (string)items[index];
		}
	}

	internal int Add(string value)
	{
		return items.Add(value);
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public void CopyTo(System.Array array, int index)
	{
		items.CopyTo(array, index);
	}

	bool System.Collections.ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	object System.Collections.ICollection.SyncRoot
	{
		get
		{
			// The collection is its own sync root.
			return this;
		}
	}
}

internal partial class ItemCollection3 : System.Collections.IEnumerable
{
	private System.Collections.ArrayList items;

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public LineStyle this[int index]
	{
		get
		{
			return (LineStyle)items[index];
		}
	}

	/// <summary>
	/// Returns the first style whose ddy compares equal to key with ==, or null if none matches or
	/// the collection is empty.
	/// </summary>
	public LineStyle Find(PageKey key)
	{
		foreach (LineStyle style in this)
		{
			if (style.ddy == key)
			{
				return style;
			}
		}
		return null;
	}

	/// <summary>
	/// String == compares by value and is case-sensitive. A null name matches only a null ddw.
	/// </summary>
	public LineStyle FindByName(string name)
	{
		foreach (LineStyle style in this)
		{
			if (style.ddw == name)
			{
				return style;
			}
		}
		return null;
	}

	internal int Add(LineStyle style)
	{
		return items.Add(style);
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}

internal class ElementCollection3 : TimeNodeCollection
{
	internal ElementCollection3(TypedNode owner)
		: base(owner)
	{
	}

	public TypedNode this[int index]
	{
		get
		{
			return (TypedNode)items[index];
		}
	}

	public TypedNode GetFirst()
	{
		return (TypedNode)AddNewNode();
	}

	public TypedNode GetElement(int index)
	{
		return (TypedNode)AddNewNodeAt(index);
	}

	public TypedNode GetByKey(int id)
	{
		return (TypedNode)FindById(id);
	}

	public bool HasIndex(int id)
	{
		return RemoveById(id);
	}
}

internal class ValueComparer : System.Collections.IComparer
{
	/// <summary>
	/// The casts throw InvalidCastException for non-StrokeStyle arguments. For widths 2 and 5 the
	/// result is -1, so sorting with this comparer gives ascending width, and equal widths return
	/// 0.
	/// </summary>
	public int Compare(object x, object y)
	{
		StrokeStyle first = (StrokeStyle)x;
		StrokeStyle second = (StrokeStyle)y;
		if (first.Width() < second.Width())
			return -1;
		else if (first.Width() > second.Width())
			return 1;
		else
			return 0;
	}
}
