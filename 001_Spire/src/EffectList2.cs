/*
 * An ordered list of EffectItem2 entries plus two header values, loaded from and saved to an
 * element node. WriteTo reads a parent kind through the parentNames lookup and a mode integer,
 * then rebuilds the list from the matching child nodes. The other override writes the same values
 * back and appends one child node per item, in list order. Count, Item, Add and enumeration all go
 * straight to the backing ArrayList.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class EffectList2 : EffectSerializerBase, IEnumerable {

	internal TabStopKind Parent;
	internal int Mode;
	private ArrayList items = new ArrayList();
	private static readonly NamedIndexList parentNames;

	internal override void WriteTo(ElementNode node) {
		// The text is resolved through parentNames and cast to TabStopKind, with 0 passed as the
		// default.
		Parent = (TabStopKind)node.bbg(parentNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), "", 0);
		Mode = node.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), "", 0);
		ElementNode[] children = node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), Spire.Presentation.Collections.AnimationEffectCollection.b("", 8));
		// Clearing happens before the empty check, so a node with no children leaves the list
		// empty instead of keeping earlier items.
		items.Clear();
		if (children.Length == 0) {
			return;
		}
		foreach (ElementNode child in children) {
			items.Add(new EffectItem2(child));
		}
	}


	internal override void __n5feceb66ffc86f38d952786c(ElementNode node) {
		// Parent is written back through the same name list used when reading.
		node.bbi(parentNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), "", (int)Parent);
		node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), "", Mode, 0);
		// Enumerating this uses the ArrayList enumerator, so items are written in insertion order.
		foreach (EffectItem2 item in this) {
			ElementNode child = node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("", 4));
			item.gjv(child);
		}
	}


	[SpecialName]
	public int Count() {
		return items.Count;
	}


	[SpecialName]
	public EffectItem2 Item(int index) {
		// Throws ArgumentOutOfRangeException for an index outside 0..Count-1.
		return (EffectItem2)items[index];
	}


	/// <summary>
	/// Returns the index at which the ArrayList placed the item.
	/// </summary>
	internal int Add(EffectItem2 item) {
		return items.Add(item);
	}


	public IEnumerator GetEnumerator() {
		return items.GetEnumerator();
	}

	static EffectList2() {
		// Ten names, built once for all instances when the type loads.
		parentNames = new NamedIndexList(new string[] {
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2),
		Spire.Presentation.Collections.AnimationEffectCollection.b("", 2)
	});
	}
}
