/*
 * Presents an element's Effect2 children as an indexed, enumerable list. Each member re-fetches
 * the child array through bbj with Effect2.rix and this element's namespace, so positions follow
 * the current children.
 */
using System.Collections;

internal class EffectCollection : PartElement, IEnumerable
{
	internal static readonly string ItemTag;

	public EffectCollection(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument doc)
		: base(prefix, localName, namespaceURI, doc)
	{
	}

	public Effect2 this[int index]
	{
		get
		{
			ElementNode[] array = bbj(Effect2.rix, base.NamespaceURI);
			return (Effect2)array[index];
		}
		set
		{
			ElementNode[] array = bbj(Effect2.rix, base.NamespaceURI);
			System.Xml.XmlElement oldChild = array[index];
			// The new element takes the old child's place in the child list.
			ReplaceChild(value, oldChild);
		}
	}

	public int Count
	{
		get
		{
			return bbj(Effect2.rix, base.NamespaceURI).Length;
		}
	}

	public Effect2 Add(int value, RegistryPart part)
	{
		// Creates the child through the base helper, then hands the integer to riy.
		Effect2 effect = (Effect2)__n7902699be42c8a8e46fbbb45(Effect2.rix, base.NamespaceURI);
		effect.riy(value);
		return effect;
	}

	public void RemoveAt(int index)
	{
		ElementNode[] array = bbj(Effect2.rix, base.NamespaceURI);
		// Valid indexes run from 0 to Count - 1; any other index throws before a child is removed.
		if (index < 0 || index >= array.Length)
		{
			throw new System.IndexOutOfRangeException();
		}
		RemoveChild(array[index]);
	}

	public void Remove(Effect2 effect)
	{
		RemoveChild(effect);
	}

	public IEnumerator GetEnumerator()
	{
		return bbj(Effect2.rix, base.NamespaceURI).GetEnumerator();
	}

	static EffectCollection()
	{
		ItemTag = Spire.Presentation.Collections.AnimationEffectCollection.b(string.Empty, 3);
	}
}
