/*
 * Reads and writes parts of chart XML. Each serializer class picks out optional child elements of
 * a node, creates a dedicated handler only for a child whose lookup returns non-null (or keeps it
 * as a raw node), and later writes the non-null parts back in its own fixed order. Most read and
 * write methods first move to the child named by the class's ElementName; DateAxisSerializer reads
 * the given node directly. CollectionWrapper exposes an OwnedItemCollection through the
 * non-generic ICollection interface.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal partial class SectionSerializer
{
	internal SectionHandler ThirdSection;

	internal SectionHandler SecondSection;

	internal SectionHandler FirstSection;

	internal AxisAttribute Axis;

	internal ExtensionHandler Extension;

	internal static string ElementName;

	/// <summary>
	/// Moves into the ElementName child, then creates a handler for each optional part whose lookup
	/// is non-null. A part that is not found leaves its field as it was, so a second read over
	/// another node can keep a handler from an earlier read.
	/// </summary>
	internal void ReadElement(XmlElementNode A_0)
	{
		int num = 1;
		A_0 = A_0.dck(ElementName, A_0.NamespaceURI);
		// The three section checks run in the order Third, Second, First, while WriteElement emits
		// them as Second, Third, First.
		if (A_0.dck(TextLineFormatCollection.b("", num), A_0.NamespaceURI) != null)
		{
			ThirdSection = new SectionHandler(SectionKind.Third);
			ThirdSection.aijp(A_0);
		}
		if (A_0.dck(TextLineFormatCollection.b("", num), A_0.NamespaceURI) != null)
		{
			SecondSection = new SectionHandler(SectionKind.Second);
			SecondSection.aijp(A_0);
		}
		if (A_0.dck(TextLineFormatCollection.b("", num), A_0.NamespaceURI) != null)
		{
			FirstSection = new SectionHandler(SectionKind.First);
			FirstSection.aijp(A_0);
		}
		if (A_0.dck(AxisAttribute.AttributeName, A_0.NamespaceURI) != null)
		{
			Axis = new AxisAttribute();
			Axis.ReadAxis(A_0);
		}
		if (A_0.dck(ExtensionHandler.ancv, A_0.NamespaceURI) != null)
		{
			Extension = new ExtensionHandler();
			Extension.ancw(A_0);
		}
	}

	/// <summary>
	/// Writes into the node returned by dcl for ElementName and skips null fields, so a freshly
	/// constructed instance adds only that element.
	/// </summary>
	internal void WriteElement(XmlElementNode A_0)
	{
		A_0 = A_0.dcl(ElementName, A_0.NamespaceURI);
		if (SecondSection != null)
		{
			SecondSection.aijq(A_0);
		}
		if (ThirdSection != null)
		{
			ThirdSection.aijq(A_0);
		}
		if (FirstSection != null)
		{
			FirstSection.aijq(A_0);
		}
		if (Axis != null)
		{
			Axis.WriteAxis(A_0);
		}
		if (Extension != null)
		{
			Extension.ancx(A_0);
		}
	}

	public SectionSerializer()
	{
	}

	static SectionSerializer()
	{
		ElementName = TextLineFormatCollection.b("", 6);
	}
}
internal class ShapeListSerializer
{
	internal ArrayList Entries;

	internal IndexAttributeHandler Index;

	internal XmlElementNode ChildElement;

	internal static string ElementName;

	internal void ReadEntries(XmlElementNode A_0)
	{
		int num = 10;
		A_0 = A_0.dck(ElementName, A_0.NamespaceURI);
		// Reusing and clearing the list keeps repeated reads from piling up entries from earlier
		// nodes.
		if (Entries == null)
		{
			Entries = new ArrayList();
		}
		else
		{
			Entries.Clear();
		}
		// Each matching child is stored by reference, so WriteEntries appends these same node
		// objects.
		XmlElementNode[] children = A_0.dco(TextLineFormatCollection.b("", num), A_0.NamespaceURI);
		foreach (XmlElementNode child in children)
		{
			Entries.Add(child);
		}
		if (A_0.dck(IndexAttributeHandler.andm, A_0.NamespaceURI) != null)
		{
			Index = new IndexAttributeHandler();
			Index.ReadIndex(A_0);
		}
		ChildElement = A_0.dck(TextLineFormatCollection.b("", num), A_0.NamespaceURI);
	}

	/// <summary>
	/// Entries must be non-null, and ReadEntries guarantees that; on an instance that was never
	/// read, the foreach throws NullReferenceException. The output order is ChildElement, then
	/// Index, then the entries.
	/// </summary>
	internal void WriteEntries(XmlElementNode A_0)
	{
		A_0 = A_0.dcl(ElementName, A_0.NamespaceURI);
		if (ChildElement != null)
		{
			A_0.AppendChild(ChildElement);
		}
		if (Index != null)
		{
			Index.WriteIndex(A_0);
		}
		foreach (XmlElementNode entry in Entries)
		{
			A_0.AppendChild(entry);
		}
	}

	public ShapeListSerializer()
	{
	}

	static ShapeListSerializer()
	{
		ElementName = TextLineFormatCollection.b("", 9);
	}
}
internal class TitleSerializer
{
	internal BlackWhiteModeAttribute Mode;

	internal static string ElementName;

	internal void ReadTitle(XmlElementNode A_0)
	{
		int num = 10;
		A_0 = A_0.dck(ElementName, A_0.NamespaceURI);
		// The explicit cast yields null when the lookup finds nothing and throws
		// InvalidCastException if the found node is not a BlackWhiteModeAttribute.
		Mode = (BlackWhiteModeAttribute)A_0.dck(TextLineFormatCollection.b("", num), A_0.NamespaceURI);
	}

	internal void WriteTitle(XmlElementNode A_0)
	{
		A_0 = A_0.dcl(ElementName, A_0.NamespaceURI);
		if (Mode != null)
		{
			A_0.AppendChild(Mode);
		}
	}

	public TitleSerializer()
	{
	}

	static TitleSerializer()
	{
		ElementName = TextLineFormatCollection.b("", 10);
	}
}
internal class DateAxisSerializer : ChartElementBase
{
	internal const string DateAxisTag = "dateAx";

	internal AxisHandler Axis;

	internal LayoutHandler Layout;

	internal XmlElementNode Placeholder;

	internal TrendlineHandler Trendlines;

	internal GridHandler Grids;

	internal SeriesHandler Series;

	internal LegendHandler Legend;

	internal MarkerHandler Markers;

	/// <summary>
	/// Unlike the other classes, reading works on the given node itself after fsh, while writing
	/// first moves into a child through dcl.
	/// </summary>
	internal override void ReadElements(XmlElementNode A_0)
	{
		int num = 17;
		fsh(A_0);
		if (A_0.dck(AxisHandler.dqq, A_0.NamespaceURI) != null)
		{
			Axis = new AxisHandler();
			Axis.dqr(A_0);
		}
		if (A_0.dck(LayoutHandler.aewz, A_0.NamespaceURI) != null)
		{
			Layout = new LayoutHandler();
			Layout.aexb(A_0);
		}
		// Kept as a raw node rather than parsed, and appended last on write.
		Placeholder = A_0.dck(TextLineFormatCollection.b("", num), A_0.NamespaceURI);
		if (A_0.dck(TrendlineHandler.adhz, A_0.NamespaceURI) != null)
		{
			Trendlines = new TrendlineHandler();
			Trendlines.adia(A_0);
		}
		if (A_0.dck(GridHandler.agvr, A_0.NamespaceURI) != null)
		{
			Grids = new GridHandler();
			Grids.agvt(A_0);
		}
		if (A_0.dck(SeriesHandler.asav, A_0.NamespaceURI) != null)
		{
			Series = new SeriesHandler();
			Series.asaw(A_0);
		}
		if (A_0.dck(LegendHandler.akqv, A_0.NamespaceURI) != null)
		{
			Legend = new LegendHandler();
			Legend.akqx(A_0);
		}
		if (A_0.dck(MarkerHandler.adhn, A_0.NamespaceURI) != null)
		{
			Markers = new MarkerHandler();
			Markers.adho(A_0);
		}
	}

	/// <summary>
	/// Emits the parts in a different order than they are read: Axis, Trendlines, Layout, Series,
	/// Grids, Markers, Legend, then Placeholder.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(XmlElementNode A_0)
	{
		int num = 10;
		A_0 = A_0.dcl(TextLineFormatCollection.b("", num), A_0.NamespaceURI);
		fsi(A_0);
		if (Axis != null)
		{
			Axis.dqs(A_0);
		}
		if (Trendlines != null)
		{
			Trendlines.adib(A_0);
		}
		if (Layout != null)
		{
			Layout.aexc(A_0);
		}
		if (Series != null)
		{
			Series.asax(A_0);
		}
		if (Grids != null)
		{
			Grids.agvu(A_0);
		}
		if (Markers != null)
		{
			Markers.adhp(A_0);
		}
		if (Legend != null)
		{
			Legend.akqy(A_0);
		}
		if (Placeholder != null)
		{
			A_0.AppendChild(Placeholder);
		}
	}

	public DateAxisSerializer()
	{
	}
}
internal sealed class CollectionWrapper : OwnedItemCollection, ICollection
{
	internal CollectionWrapper()
	{
	}

	/// <summary>
	/// Copies the underlying items into A_0 starting at index A_1, so any argument checks are those
	/// of items.CopyTo.
	/// </summary>
	public void CopyTo(Array A_0, int A_1)
	{
		items.CopyTo(A_0, A_1);
	}

	bool ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the wrapper itself, so callers that lock on SyncRoot lock this instance, and
	/// IsSynchronized reports false because no locking is done internally.
	/// </summary>
	object ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}
}
