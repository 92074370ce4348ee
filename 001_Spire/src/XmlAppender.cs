/// <summary>
/// AppendElement passes the child that bbg returns for a name and namespace to a private overload.
/// AppendAttribute instead creates a new child through ElementNode.AppendElement and passes that to
/// its own private overload.
/// </summary>
internal class XmlAppender
{
	internal XmlAppender()
	{
	}

	internal void AppendElement(ElementNode element, string name, string namespaceUri)
	{
		ElementNode current = element.bbg(name, namespaceUri);
		AppendElement(current);
	}

	private void AppendElement(ElementNode element)
	{
	}

	internal void AppendAttribute(ElementNode element, string name, string namespaceUri)
	{
		ElementNode current = element.AppendElement(name, namespaceUri);
		AppendAttribute(current);
	}

	private void AppendAttribute(ElementNode element)
	{
	}
}
