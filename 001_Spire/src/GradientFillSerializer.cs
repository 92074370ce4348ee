/*
 * Reads and writes a gradient-fill element. Deserialize steps into the child named RootElementName
 * when there is one, and otherwise reads the given element itself. For each known child it finds,
 * it creates a sub-serializer and lets that serializer read from the same element. Serialize adds
 * a fresh RootElementName child and has each non-null part write into it in a fixed order.
 * Repeated children (stop data and items) go into lists that are cleared before each read.
 * Extension and FillEffect are kept as the element objects that were read and are appended back as
 * they are.
 */
using System.Collections;
using Spire.Presentation.Collections;
internal class GradientFillSerializer : ElementSerializerBase
{
public GradientFillSerializer()
{
}
/// <summary>
/// Backs the Stops override. A null value means no stops child was read, and Serialize then writes
/// none.
/// </summary>
internal StopsListSerializer StopsStore;
internal TransformSerializer Transform;
internal MarkupElement Extension;
internal OptionsSerializer OptionsStore;
private MetadataInfo metadataStore;
/// <summary>
/// Holds ItemSerializer objects in the order they were read. Items returns this same instance, so
/// changes callers make to that list are what Serialize writes.
/// </summary>
internal System.Collections.ArrayList ItemList = new System.Collections.ArrayList();
internal static string RootElementName;
static GradientFillSerializer()
{
	RootElementName = Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 19);
}
internal override void Deserialize(MarkupElement element)
{
	// When no root child is present the passed element is read directly, so both wrapped and
	// already-unwrapped input are accepted.
	MarkupElement root = element.FindChild(RootElementName, element.NamespaceURI);
	if (root != null)
	{
		element = root;
	}
	if (element.FindChild(StopsListSerializer.ElementName, element.NamespaceURI) != null)
	{
		StopsStore = new StopsListSerializer();
		// Sub-serializers receive the parent element, not the child that was found, and locate
		// their own child themselves.
		StopsStore.Deserialize(element);
	}
	if (element.FindChild(LineSerializer.ElementName, element.NamespaceURI) != null)
	{
		LinePart = new LineSerializer();
		LinePart.Deserialize(element);
	}
	// Cleared first so that calling Deserialize again replaces the stops from an earlier read
	// instead of adding to them.
	StopDataList.Clear();
	foreach (MarkupElement stopElement in element.FindChildren(StopDataSerializer.ElementName, element.NamespaceURI))
	{
		StopDataSerializer stop = new StopDataSerializer();
		stop.Deserialize(stopElement);
		StopDataList.Add(stop);
	}
	if (element.FindChild(TransformSerializer.ElementName, element.NamespaceURI) != null)
	{
		Transform = new TransformSerializer();
		Transform.Deserialize(element);
	}
	Extension = element.FindChild(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 4), element.NamespaceURI);
	if (element.FindChild(FillSerializer.ElementName, element.NamespaceURI) != null)
	{
		FillPart = new FillSerializer();
		FillPart.Deserialize(element);
	}
	if (element.FindChild(GradientStopXmlSerializer.rootName, element.NamespaceURI) != null)
	{
		GradientPart = new GradientStopXmlSerializer();
		GradientPart.ReadXml(element);
	}
	if (element.FindChild(CropSerializer.ElementName, element.NamespaceURI) != null)
	{
		CropPart = new CropSerializer();
		CropPart.Deserialize(element);
	}
	if (element.FindChild(EffectSerializer.ElementName, element.NamespaceURI) != null)
	{
		EffectPart = new EffectSerializer();
		EffectPart.Deserialize(element);
	}
	FillEffect = (FillEffectData)element.FindChild(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 4), element.NamespaceURI);
	ItemList.Clear();
	foreach (MarkupElement itemElement in element.FindChildren(ItemSerializer.ElementName, element.NamespaceURI))
	{
		ItemSerializer item = new ItemSerializer();
		item.Deserialize(itemElement);
		ItemList.Add(item);
	}
	if (element.FindChild(ColorSerializer.ElementName, element.NamespaceURI) != null)
	{
		ColorPart = new ColorSerializer();
		ColorPart.Deserialize(element);
	}
	if (element.FindChild(OptionsSerializer.ElementName, element.NamespaceURI) != null)
	{
		OptionsStore = new OptionsSerializer();
		// Options takes the element name explicitly, and Serialize passes the same name, so
		// reading and writing use one tag.
		OptionsStore.Deserialize(element, OptionsSerializer.ElementName);
	}
}
internal override void Serialize(MarkupElement element)
{
	// The root child is always added, even when every part is null, which produces an empty
	// element.
	element = element.AddChild(RootElementName, element.NamespaceURI);
	if (FillPart != null)
	{
		FillPart.Serialize(element);
	}
	if (CropPart != null)
	{
		CropPart.Serialize(element);
	}
	if (ColorPart != null)
	{
		ColorPart.Serialize(element);
	}
	// Appended as the element object read earlier rather than re-serialized, so its content passes
	// through unchanged.
	if (FillEffect != null)
	{
		element.AppendChild(FillEffect);
	}
	if (GradientPart != null)
	{
		GradientPart.WriteXml(element);
	}
	// The output order is set by this method and not by the order the children had in the input,
	// so reordering these blocks changes the written markup.
	foreach (StopDataSerializer stop in StopDataList)
	{
		stop.Serialize(element);
	}
	if (LinePart != null)
	{
		LinePart.Serialize(element);
	}
	foreach (ItemSerializer item in ItemList)
	{
		item.Serialize(element);
	}
	if (Transform != null)
	{
		Transform.Serialize(element);
	}
	if (StopsStore != null)
	{
		StopsStore.Serialize(element);
	}
	if (OptionsStore != null)
	{
		OptionsStore.Serialize(element, OptionsSerializer.ElementName);
	}
	if (EffectPart != null)
	{
		EffectPart.Serialize(element);
	}
	if (Extension != null)
	{
		element.AppendChild(Extension);
	}
}
internal override StopsListSerializer Stops
{
	get
	{
		return StopsStore;
	}
	set
	{
		StopsStore = value;
	}
}
internal override OptionsSerializer Options
{
	get
	{
		return OptionsStore;
	}
	set
	{
		OptionsStore = value;
	}
}
/// <summary>
/// Metadata is only stored here; neither Deserialize nor Serialize reads or writes it.
/// </summary>
internal override MetadataInfo Metadata
{
	get
	{
		return metadataStore;
	}
	set
	{
		metadataStore = value;
	}
}
/// <summary>
/// There is no setter, so callers change the item list in place.
/// </summary>
internal override System.Collections.ArrayList Items
{
	get
	{
		return ItemList;
	}
}
}
