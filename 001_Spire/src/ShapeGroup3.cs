/*
 * Represents a node in a tree of shape groups. Each node holds its parent, a child collection
 * exposed as Host, two SlideContext slots, a list of drawings and two lists of animation entries.
 * Tree queries walk Host: FindShape tests this node's frame and then the slot owners against a
 * category, CollectNodes and CollectFrames gather descendants, and GetSiblings reads the parent's
 * Host. DrawChildren renders childNodes and the items of both slots before DrawShape. Body,
 * FontHeight and IsVisible all go through frame, so frame must be set before they are used.
 */
using System;
using System.Collections;

internal class ShapeGroup3
{
	private TimeNodeCollection host;

	internal int totalCount;

	internal int position;

	internal AnimationBehaviorElement frame;

	internal SlideContext firstSlot;

	internal SlideContext secondSlot;

	internal ShapeGroup3 parent;

	internal NodeContext context;

	internal TextFrame2 frameState = new TextFrame2((Spire.Presentation.IActiveSlide)null);

	internal ArrayList childNodes = new ArrayList();

	internal Spire.Presentation.ShapeCollection shapes = new Spire.Presentation.ShapeCollection();

	internal EntryList2 entries = new EntryList2();

	internal ArrayList pendingItems = new ArrayList();

	internal ArrayList lookupEntries = new ArrayList();

	internal ShapeGroup3(ShapeGroup3 parentGroup, NodeContext nodeContext)
	{
		context = nodeContext;
		parent = parentGroup;
		firstSlot = new SlideContext(this);
		secondSlot = new SlideContext(this);
		host = new ElementCollection3((TypedNode)(object)this);
		shapes.Parent = new Spire.Presentation.GroupShape(context.Slide);
	}

	/// <summary>
	/// None returns frame unchecked. Otherwise frame, then secondSlot's owner, then firstSlot's
	/// owner are tested in that order, and the first whose Kind matches is returned. A null
	/// secondSlot owner ends the search before firstSlot is looked at.
	/// </summary>
	internal AnimationBehaviorElement FindShape(EffectCategory2 category)
	{
		if (category == EffectCategory2.None)
		{
			return frame;
		}
		if (context.Matches(frame.Kind, category))
		{
			return frame;
		}
		if (secondSlot.owner == null)
		{
			return null;
		}
		if (context.Matches(secondSlot.owner.Kind, category))
		{
			return secondSlot.owner;
		}
		if (context.Matches(firstSlot.owner.Kind, category))
		{
			return firstSlot.owner;
		}
		return null;
	}

	/// <summary>
	/// Works depth-first: each child's frame is added before the frames of that child's own
	/// descendants.
	/// </summary>
	private void CollectFrames(ShapeCode code, ArrayList result)
	{
		foreach (ShapeGroup3 item in Host)
		{
			result.Add(item.frame);
			item.CollectFrames(code, result);
		}
	}

	/// <summary>
	/// Each node's direct children are added together before recursing into them. So for children A
	/// and B, with A1 under A and B1 under B, the result is A, B, A1, B1. A null list is ignored.
	/// </summary>
	internal void CollectNodes(ArrayList result)
	{
		if (result == null)
		{
			return;
		}
		foreach (ShapeGroup3 item in Host)
		{
			result.Add(item);
		}
		foreach (ShapeGroup3 item in Host)
		{
			item.CollectNodes(result);
		}
	}

	/// <summary>
	/// Direction -1 gives the earlier siblings, nearest first. Direction 0 gives all other siblings
	/// in order, and 1 gives the later siblings. Any other value returns an empty list, and a node
	/// without a parent returns null. If this node is not found in the parent's Host, index stays
	/// 0.
	/// </summary>
	internal ArrayList GetSiblings(int direction)
	{
		if (parent == null)
		{
			return null;
		}
		ArrayList result = new ArrayList();
		int index = 0;
		for (int i = 0; i < parent.Host.Count; i++)
		{
			if (parent.Host.GetItem(i) == this)
			{
				index = i;
				break;
			}
		}
		switch (direction)
		{
		case -1:
			for (int i = index - 1; i >= 0; i--)
			{
				result.Add(parent.Host.GetItem(i));
			}
			break;
		case 0:
			foreach (ShapeGroup3 sibling in parent.Host)
			{
				if (sibling != this)
				{
					result.Add(sibling);
				}
			}
			break;
		case 1:
			for (int i = index + 1; i < parent.Host.Count; i++)
			{
				result.Add(parent.Host.GetItem(i));
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Needs an exact match on all four fields, and the first match in entries wins.
	/// </summary>
	private AnimationEntry FindEntry(TargetKind2 target, string name, EffectCategory2 category, ShapeProperty property)
	{
		foreach (AnimationEntry entry in entries)
		{
			if (target == entry.Target && name == entry.Name && category == entry.Category && property == entry.Property)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Compares the same four fields as FindEntry, but searches lookupEntries rather than entries.
	/// </summary>
	internal bool ContainsEntry(AnimationEntry entry)
	{
		foreach (AnimationEntry item in lookupEntries)
		{
			if (item.Target == entry.Target && item.Name == entry.Name && item.Category == entry.Category && item.Property == entry.Property)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies an entry only if it is found in entries and no equal entry exists in lookupEntries.
	/// Either failed check returns silently.
	/// </summary>
	internal void UpdateEntry(TargetKind2 target, string name, EffectCategory2 category, ShapeProperty property)
	{
		AnimationEntry entry = FindEntry(target, name, category, property);
		if (entry == null)
		{
			return;
		}
		if (ContainsEntry(entry))
		{
			return;
		}
		entry.Apply(this, context);
	}

	public TimeNodeCollection Host
	{
		get
		{
			return host;
		}
	}

	public TextFrame2 Body
	{
		get
		{
			return frame.ActiveSlideTracker;
		}
		set
		{
			frame.ActiveSlideTracker = value;
		}
	}

	/// <summary>
	/// Built afresh on every read, in this order: childNodes, then firstSlot items, then secondSlot
	/// items. Each element is cast to ShapeDrawing.
	/// </summary>
	internal NodeList2 Descendants
	{
		get
		{
			ArrayList arrayList = new ArrayList();
			foreach (ShapeDrawing drawing in childNodes)
			{
				arrayList.Add(drawing);
			}
			foreach (ShapeDrawing drawing in firstSlot.items)
			{
				arrayList.Add(drawing);
			}
			foreach (ShapeDrawing drawing in secondSlot.items)
			{
				arrayList.Add(drawing);
			}
			return new NodeList2(arrayList);
		}
	}

	internal void DrawChildren(ShapeRenderer3 renderer, SlideTransitionState state)
	{
		NodeList2 nodes = Descendants;
		for (int i = 0; i < nodes.GetCount(); i++)
		{
			nodes.GetItem(i).Draw(renderer, state);
		}
		DrawShape(renderer, state);
	}

	internal void DrawShape(ShapeRenderer3 renderer, SlideTransitionState state)
	{
	}

	internal float FontHeight
	{
		get
		{
			// If there are no paragraphs or text ranges, float.MinValue is returned.
			float maxHeight = float.MinValue;
			foreach (Spire.Presentation.TextParagraph textParagraph in Body.GetParagraphs())
			{
				foreach (Spire.Presentation.TextRange textRange in textParagraph.TextRanges)
				{
					maxHeight = Math.Max(maxHeight, textRange.Format.FontHeight);
				}
			}
			return maxHeight;
		}
		set
		{
			foreach (Spire.Presentation.TextParagraph textParagraph in Body.GetParagraphs())
			{
				foreach (Spire.Presentation.TextRange textRange in textParagraph.TextRanges)
				{
					textRange.Format.FontHeight = value;
				}
			}
		}
	}

	public bool IsVisible
	{
		get
		{
			// Any Kind other than Visible reads as false.
			return frame.Kind == EffectKind7.Visible;
		}
		set
		{
			if (context.GetCellKind() != CellKind.Interactive)
			{
				new Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12));
			}
			if (value)
			{
				frame.Kind = EffectKind7.Visible;
			}
			else
			{
				frame.Kind = EffectKind7.Hidden;
			}
		}
	}

	/// <summary>
	/// A root node returns false. Otherwise the parent's Host removes this node through
	/// RemoveAndPromoteChildren.
	/// </summary>
	internal bool Detach()
	{
		if (parent != null)
		{
			parent.Host.RemoveAndPromoteChildren(this);
			return true;
		}
		return false;
	}

	public int LastIndex
	{
		get
		{
			// A totalCount of zero gives -1.
			return totalCount - 1;
		}
	}

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			int oldPosition = position;
			int newPosition = value;
			// Requires a parent. Values past the parent's last index are clamped, so 7 with four
			// siblings becomes 3.
			if (parent.Host.Count - 1 < value)
			{
				newPosition = parent.Host.Count - 1;
			}
			foreach (ShapeGroup3 sibling in parent.Host)
			{
				// Siblings at positions from newPosition up to, but not including, oldPosition
				// shift up by one. Moving from 3 to 1 bumps positions 1 and 2 to 2 and 3.
				if (sibling.Position >= newPosition && sibling.Position < oldPosition)
				{
					sibling.position++;
				}
			}
			position = newPosition;
		}
	}
}
