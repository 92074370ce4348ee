/*
 * Keeps SmartArtNode2 items in an ArrayList and offers count, index access and enumeration. Linear
 * searches return the first node in insertion order that matches a style or name, or null when
 * none does.
 */
using Spire.Presentation.Diagrams;
using System.Collections;

internal partial class NodeCollection2 : IEnumerable {
	private ArrayList items = null;

	public int Count() {
		return items.Count;
	}

	public SmartArtNode2 GetItem(int index) {
		return (SmartArtNode2)items[index];
	}

	public SmartArtNode2 FindByStyle(SmartArtStyleType style) {
		foreach (SmartArtNode2 node in this) {
			if (node.StyleType == style) {
				return node;
			}
		}
		return null;
	}

	public SmartArtNode2 FindByName(string name) {
		foreach (SmartArtNode2 node in this) {
			if (node.Name == name) {
				return node;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the index the node was stored at.
	/// </summary>
	internal int Add(SmartArtNode2 node) {
		return items.Add(node);
	}
	#region IEnumerable Members

	public IEnumerator GetEnumerator() {
		return items.GetEnumerator();
	}

	#endregion
}
