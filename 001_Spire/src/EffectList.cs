/*
 * Holds an ordered list of effect option objects that are read from and written back to a node
 * tree. BuildEffects finds the matching container element and clears the list. It then turns each
 * child of that element into an EffectOption, choosing the type by the child's local name through
 * a shared lookup table, and loads the option from that child. Populate saves each stored option
 * under the node returned for "ext". The enumerator, GetCount, GetItem and Add all work on the
 * same ArrayList, so options added by hand are saved as well.
 */
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// DefaultMember records "Item" as the type's default member name for callers that look it up
/// through reflection.
/// </summary>
[DefaultMember("Item")]
internal class EffectList : IEnumerable
{
	// Fields
	private ArrayList items;
	/// <summary>
	/// These namespace URIs are passed to GetChild and GetChildren when locating the container
	/// element and its children.
	/// </summary>
	private string[] namespaces;

	// Methods
	internal EffectList()
	{
		this.items = new ArrayList();
		this.namespaces = new string[] { 
			"http://schemas.openxmlformats.org/drawingml/2006/lockedCanvas",
			"http://schemas.openxmlformats.org/drawingml/2006/chart", 
			"http://schemas.openxmlformats.org/drawingml/2006/chartDrawing", 
			"http://schemas.openxmlformats.org/drawingml/2006/diagram", 
			"http://schemas.openxmlformats.org/drawingml/2006/picture", 
			"http://schemas.openxmlformats.org/drawingml/2006/main",
			"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", 
			"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing", 
			"http://schemas.openxmlformats.org/drawingml/2006/compatibility"
		 };
	}

	internal void BuildEffects(ElementNode node, string namespaceUri)
	{
		ElementNode[] children;
		// If no matching child exists, the method returns before Clear, so options from an earlier
		// call or from Add stay in the list.
		node = node.GetChild(namespaceUri, this.namespaces);
		if (node == null)
		{
			return;
		}

		children = node.GetChildren(this.namespaces, namespaceUri);
		this.items.Clear();
		if (children.Length == 0)
		{
			return;
		}

		for (int index = 0; index < children.Length; index++)
		{
			ElementNode child = children[index];
			EffectOption effect = null;
			string localName = child.LocalName;
			int kind;
			if (localName != null)
			{
				// The table is built on first use and stored in the static
				// AttributeLookup.EffectNames, so every EffectList shares it.
				if (AttributeLookup.EffectNames == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
					dictionary.Add("http://schemas.microsoft.com/office/drawing/2008/diagram", 0);
					dictionary.Add("http://schemas.microsoft.com/office/drawing/2010/main", 1);
					dictionary.Add("http://schemas.microsoft.com/office/drawing/2010/slicer", 2);
					dictionary.Add("http://schemas.microsoft.com/office/powerpoint/2010/main", 3);
					dictionary.Add("http://schemas.microsoft.com/office/powerpoint/2010/pptExtensions", 4);
					dictionary.Add("http://schemas.microsoft.com/office/powerpoint/2012/main", 5);
					dictionary.Add("http://schemas.microsoft.com/office/spreadsheetml/2009/9/main", 6);
					dictionary.Add("http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing", 7);
					dictionary.Add("http://schemas.microsoft.com/office/word/2010/wordprocessingShape", 8);
					AttributeLookup.EffectNames = dictionary;
				}
				// The mapped number picks the option type: a key mapped to 4 yields a FadeEffect,
				// and one mapped to 8 yields a BlindsEffect2.
				if (AttributeLookup.EffectNames.TryGetValue(localName, out kind))
				{
					switch (kind)
					{
						case 0:
							effect = new DirectionOption();
							break;
						case 1:
							effect = new ScaleOption();
							break;
						case 2:
							effect = new FlagOption();
							break;
						case 3:
							effect = new AmountOption();
							break;
						case 4:
							effect = new FadeEffect();
							break;
						case 5:
							effect = new ZoomEffect();
							break;
						case 6:
							effect = new ModeOption();
							break;
						case 7:
							effect = new ReverseOption();
							break;
						case 8:
							effect = new BlindsEffect2();
							break;
					}
				}
			}

			// Options are loaded and added in child order, so Populate later saves them in that
			// same order.
			effect.Load(child);
			this.items.Add(effect);
		}
	}

	internal void Populate(ElementNode parent, string namespaceUri)
	{
		// An empty list writes nothing at all, not even the "ext" node.
		if (this.GetCount() == 0)
		{
			return;
		}
		parent = parent.Prefix(namespaceUri, "ext");
		foreach (EffectOption effect in this)
		{
			effect.Save(parent);
		}
	}

	internal void Clear()
	{
		this.items.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	[SpecialName]
	public int GetCount()
	{
		return this.items.Count;
	}

	[SpecialName]
	public EffectOption GetItem(int index)
	{
		// ArrayList indexing throws ArgumentOutOfRangeException for an index outside 0 to
		// GetCount() - 1.
		return (EffectOption) this.items[index];
	}

	internal int Add(EffectOption effect)
	{
		// Returns the zero-based position at which the option was stored.
		return this.items.Add(effect);
	}
}
