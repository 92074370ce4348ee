/*
 * Keeps sprᩲ lines in one list that Rebuild loads from a node's matching children and Render
 * writes back, adding one new child node per line. Count, GetItem, Add and enumeration all read or
 * change that same list.
 */
using System.Collections;
using System.Reflection;
using Spire.Presentation.Collections;

[DefaultMember("Item")]
internal class TextLineCollection : ElementBase, IEnumerable
{
	private ArrayList yig = new ArrayList();

	internal override void Rebuild(XmlElementNode node)
	{
        XmlElementNode[] array = node.ᜃ(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2));
        // The list is cleared before the empty check, so a node with no matching children leaves
        // the list empty.
        yig.Clear();
        if (array.Length == 0) {
            return;
        }
        for (int num = 0; num < array.Length; num++) {
            XmlElementNode item = array[num];
            yig.Add(new sprᩲ(item));
        }
	}

	internal override void Render(XmlElementNode node)
	{
        foreach (sprᩲ line in this) {
            XmlElementNode child = node.ᜇ(TextLineFormatCollection.b("", 14), TextLineFormatCollection.b("", 14));
            line.ᜀ(child);
        }
	}

	public int Count()
	{
        return yig.Count;
	}

	public sprᩲ GetItem(int index)
	{
        return (sprᩲ)yig[index];
	}

	internal int Add(sprᩲ line)
	{
        return yig.Add(line);
	}

	public IEnumerator GetEnumerator()
	{
        return yig.GetEnumerator();
	}
}
