/*
 * Wraps an XML element holding ElementItem nodes and lets callers read, replace, insert and remove
 * them by position, where a position counts the ElementItem elements found by tag-name lookup
 * rather than all child nodes.
 */
using System;
using System.Xml;

internal class InteractiveSequence : PartElement
{
	internal static readonly string ElementName;

	public InteractiveSequence(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	/// <summary>
	/// GetElementsByTagName matches descendants at any depth in document order, so the index runs
	/// over every ElementItem below this element.
	/// </summary>
	public ElementItem this[int index]
	{
		get
		{
			XmlNodeList elementsByTagName = GetElementsByTagName(ElementItem.ElementName);
			return (ElementItem)elementsByTagName[index];
		}
		set
		{
			XmlNodeList elementsByTagName = GetElementsByTagName(ElementItem.ElementName);
			XmlElement oldChild = (XmlElement)elementsByTagName[index];
			ReplaceChild(value, oldChild);
		}
	}

	public ElementItem InsertElementAt(int index, int id, RegistryPart part)
	{
		ElementItem elementItem = new ElementItem(get_Document(), id, part);
		XmlNodeList elementsByTagName = GetElementsByTagName(ElementItem.ElementName);
		// An index equal to the item count appends after the last child; with three items, index 3
		// appends while index 4 or -1 throws.
		if (index < elementsByTagName.Count && index >= 0)
		{
			InsertBefore(elementItem, elementsByTagName[index]);
		}
		else if (index == elementsByTagName.Count)
		{
			InsertAfter(elementItem, LastChild);
		}
		else
		{
			throw new IndexOutOfRangeException();
		}
		return elementItem;
	}

	/// <summary>
	/// Appends with no index lookup, after whatever child is currently last.
	/// </summary>
	public ElementItem AppendElement(int id, RegistryPart part)
	{
		ElementItem elementItem = new ElementItem(get_Document(), id, part);
		AppendChild(elementItem);
		return elementItem;
	}

	public void RemoveElementAt(int index)
	{
		XmlNodeList elementsByTagName = GetElementsByTagName(ElementItem.ElementName);
		if (index < 0 || index >= elementsByTagName.Count)
		{
			throw new IndexOutOfRangeException();
		}
		RemoveChild(elementsByTagName[index]);
	}

	public void RemoveElement(ElementItem item)
	{
		RemoveChild(item);
	}

	static InteractiveSequence()
	{
		ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 15);
	}
}
