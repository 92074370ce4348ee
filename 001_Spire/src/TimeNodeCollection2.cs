/*
 * Keeps an ordered list of animation time nodes and maps XML element names to node types in both
 * directions. Loading turns each element child of a named container into a node through the
 * parameterless constructor registered for its local name. Saving writes each node into a child
 * element named after its runtime type. Every added node gets bib pointed at this collection, and
 * ApplyShapeIds prunes nodes against a shape table.
 */
using System;
using System.Collections;
using System.Xml;

internal class TimeNodeCollection2 : System.Collections.IEnumerable
{
	internal AnimationTimingNode Owner;

	private static readonly object[] emptyArgs;

	private static readonly System.Collections.Hashtable constructorsByName;

	private static readonly System.Collections.Hashtable namesByType;

	/// <summary>
	/// Thirteen name-to-type pairs are registered once. A repeated name or type would make
	/// Hashtable.Add throw and fail the type initializer.
	/// </summary>
	static TimeNodeCollection2()
	{
		int key = 16;
		emptyArgs = new object[0];
		constructorsByName = new System.Collections.Hashtable();
		namesByType = new System.Collections.Hashtable();
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(TimeNodeElement));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(ChartElementSerializer));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(spr5193));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(spr6351));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(spr2870));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(EffectXmlData));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(AnimationEffectElement));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(ScaleEffect));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(AnimationBuildRecord));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(spr1308));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(ChildElementSerializer));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(FlagElementSerializer));
		Register(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), typeof(PresetElementStyle));
	}

	private static void Register(string name, System.Type type)
	{
		// GetConstructor returns null for a type without a parameterless constructor. That null is
		// stored, and Add then treats the name as unknown.
		constructorsByName.Add(name, type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null));
		namesByType.Add(type, name);
	}

	private System.Collections.ArrayList items = new System.Collections.ArrayList();

	internal TimeNodeCollection2(AnimationTimingNode owner)
	{
		Owner = owner;
	}

	internal void AddMatchingChildren(ElementNode parent, string name, string namespaceUri)
	{
		ElementNode container = parent.bbg(name, namespaceUri);
		// Items are cleared even when the container is missing, so a reload never mixes old and
		// new nodes.
		items.Clear();
		if (container == null)
		{
			return;
		}
		foreach (XmlNode xmlNode in container)
		{
			ElementNode element = xmlNode as ElementNode;
			// Only element children become nodes; text, comments and other node kinds are skipped.
			if (element != null)
			{
				Add(element);
			}
		}
	}

	internal void WriteChildren(ElementNode parent, string name, string namespaceUri)
	{
		// No container element is created for an empty collection.
		if (Count == 0)
		{
			return;
		}
		ElementNode container = parent.__n7902699be42c8a8e46fbbb45(name, namespaceUri);
		foreach (AnimationTimingNode node in items)
		{
			// The child name comes from the reverse map, keyed by the node's exact runtime type.
			string childName = (string)namesByType[node.GetType()];
			node.__n5feceb66ffc86f38d952786c(container.__n7902699be42c8a8e46fbbb45(childName, namespaceUri));
		}
	}

	internal void ApplyShapeIds(System.Collections.Hashtable shapes)
	{
		// index advances only when a node is kept, because RemoveAt shifts the next node into the
		// current slot. For example, with A, B, C where B fails: A is kept and index becomes 1. B
		// is removed and C moves to 1. C is kept and index becomes 2, which equals Count, so the
		// loop ends.
		int index = 0;
		while (index < Count)
		{
			if (this[index].__n5feceb66ffc86f38d952786c(shapes))
			{
				this[index++].__n6b86b273ff34fce19d6b804e(shapes);
			}
			else
			{
				RemoveAt(index);
			}
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public AnimationTimingNode this[int index]
	{
		get
		{
			return (AnimationTimingNode)items[index];
		}
	}

	public void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	public void Remove(AnimationTimingNode node)
	{
		items.Remove(node);
	}

	public void Clear()
	{
		items.Clear();
	}

	internal int Add(ElementNode element)
	{
		int key = 1;
		// Lookup uses LocalName only, not the namespace, and an unregistered name throws
		// DocumentReadException.
		System.Reflection.ConstructorInfo constructorInfo = (System.Reflection.ConstructorInfo)constructorsByName[element.LocalName];
		if (constructorInfo == null)
		{
			throw new Spire.Presentation.DocumentReadException(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		}
		AnimationTimingNode node = (AnimationTimingNode)constructorInfo.Invoke(emptyArgs);
		// The source element is handed to the new node's WriteElement before bib is set. The
		// return value is the node's index in the list.
		node.WriteElement(element);
		node.bib = this;
		return items.Add(node);
	}

	internal int Add(AnimationTimingNode node)
	{
		node.bib = this;
		return items.Add(node);
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
