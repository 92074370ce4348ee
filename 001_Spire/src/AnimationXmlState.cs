/*
 * Reads string attributes from a presentation XML element and resolves three of them (the
 * selector, parent and child ids) to the AnimationNode elements in the same document whose cwh()
 * value matches. Load fills the fields and runs the lookups. Save writes back only the three ids.
 * The node setters keep each id in step with its node, so the ids written by Save follow whichever
 * nodes were last assigned.
 */
using Spire.Presentation.Collections;

internal class AnimationXmlState
{
	protected string name;

	protected string style;

	protected string kind;

	protected string direction;

	protected string duration;

	protected string parentId;

	protected string childId;

	protected string selectorId;

	protected string label;

	protected string nameAttribute;

	protected string styleAttribute;

	protected string selectorAttribute;

	protected string childTag;

	protected string elementTag;

	protected AnimationNode current;

	protected AnimationNode primaryNode;

	protected AnimationNode secondaryNode;

	protected TimingInfo timing;

	protected int index;

	/// <summary>
	/// Leaves every value field and id null; Save skips null ids, so saving a state built this way
	/// writes nothing until ids or nodes are assigned.
	/// </summary>
	public AnimationXmlState()
	{
		nameAttribute = AnimationEffectCollection.b("", 18);
		styleAttribute = AnimationEffectCollection.b("", 18);
		selectorAttribute = AnimationEffectCollection.b("", 18);
		childTag = AnimationEffectCollection.b("", 18);
		elementTag = AnimationEffectCollection.b("", 18);
	}

	/// <summary>
	/// A null element only sets up the attribute and tag names, leaving all values null as with the
	/// parameterless constructor.
	/// </summary>
	public AnimationXmlState(PresentationXmlElement2 element)
	{
		nameAttribute = AnimationEffectCollection.b("", 16);
		styleAttribute = AnimationEffectCollection.b("", 16);
		selectorAttribute = AnimationEffectCollection.b("", 16);
		childTag = AnimationEffectCollection.b("", 16);
		elementTag = AnimationEffectCollection.b("", 16);
		if (element != null)
		{
			Load(element);
		}
	}

	internal void Load(PresentationXmlElement2 element)
	{
		if (element == null)
		{
			return;
		}
		name = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		style = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		kind = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		direction = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		duration = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		parentId = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		childId = element.GetAttribute(AnimationEffectCollection.b("", 13), nameAttribute);
		timing = new TimingInfo(element, AnimationEffectCollection.b("", 13), nameAttribute);
		index = element.GetIntAttribute(AnimationEffectCollection.b("", 13), nameAttribute, 0);
		label = element.GetAttribute(AnimationEffectCollection.b("", 13), selectorAttribute);
		selectorId = element.GetAttribute(AnimationEffectCollection.b("", 13), selectorAttribute);
		// Each lookup scans every element with elementTag in the owner document and keeps the
		// first whose cwh() equals the id, so with duplicate ids the earliest in document order
		// wins; if the id is empty or nothing matches, the node field keeps its previous value
		// because Load never clears it.
		if (selectorId != "")
		{
			foreach (AnimationNode item in element.OwnerDocument.GetElementsByTagName(AnimationEffectCollection.b("", 13), elementTag))
			{
				if (item.cwh() == selectorId)
				{
					current = item;
					break;
				}
			}
		}
		if (parentId != "")
		{
			foreach (AnimationNode item2 in element.OwnerDocument.GetElementsByTagName(AnimationEffectCollection.b("", 13), elementTag))
			{
				if (item2.cwh() == parentId)
				{
					primaryNode = item2;
					break;
				}
			}
		}
		if (childId != "")
		{
			foreach (AnimationNode item3 in element.OwnerDocument.GetElementsByTagName(AnimationEffectCollection.b("", 13), elementTag))
			{
				if (item3.cwh() == childId)
				{
					secondaryNode = item3;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only the three ids are written, and only when non-null and non-empty; name, style, kind,
	/// direction, duration, timing, index and label are not written back.
	/// </summary>
	internal void Save(PresentationXmlElement2 element)
	{
		if (parentId != null && parentId != "")
		{
			element.SetAttribute(AnimationEffectCollection.b("", 1), nameAttribute, parentId);
		}
		if (childId != null && childId != "")
		{
			element.SetAttribute(AnimationEffectCollection.b("", 1), nameAttribute, childId);
		}
		if (selectorId != null && selectorId != "")
		{
			element.SetAttribute(AnimationEffectCollection.b("", 1), selectorAttribute, selectorId);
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

	public string Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	public string Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public string Direction
	{
		get
		{
			return direction;
		}
		set
		{
			direction = value;
		}
	}

	public string Duration
	{
		get
		{
			return duration;
		}
		set
		{
			duration = value;
		}
	}

	/// <summary>
	/// Assigning an id directly does not re-resolve the matching node; PrimaryNode, SecondaryNode
	/// or Current change only through their own setters or the next Load.
	/// </summary>
	public string ParentId
	{
		get
		{
			return parentId;
		}
		set
		{
			parentId = value;
		}
	}

	public string ChildId
	{
		get
		{
			return childId;
		}
		set
		{
			childId = value;
		}
	}

	public TimingInfo Timing
	{
		get
		{
			return timing;
		}
		set
		{
			timing = value;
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

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string SelectorId
	{
		get
		{
			return selectorId;
		}
		set
		{
			selectorId = value;
		}
	}

	/// <summary>
	/// The setter also replaces SelectorId with value.cwh(), so Save writes the id of the assigned
	/// node; the value must be non-null because cwh() is called on it, and the same holds for
	/// PrimaryNode and SecondaryNode.
	/// </summary>
	public AnimationNode Current
	{
		get
		{
			return current;
		}
		set
		{
			current = value;
			selectorId = value.cwh();
		}
	}

	public AnimationNode PrimaryNode
	{
		get
		{
			return primaryNode;
		}
		set
		{
			primaryNode = value;
			parentId = value.cwh();
		}
	}

	public AnimationNode SecondaryNode
	{
		get
		{
			return secondaryNode;
		}
		set
		{
			secondaryNode = value;
			childId = value.cwh();
		}
	}
}
