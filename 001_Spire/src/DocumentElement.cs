/// <summary>
/// Wraps an XML element and exposes its attributes and child elements through get and set methods,
/// each passing a key from TextLineFormatCollection.b and the element's own namespace to the base
/// helpers drn, dro, drp and drq. Text values go through GetAttribute and SetAttribute. The
/// placement goes through the shared PlacementNames list and a cast to ElementKind. Child formats
/// are looked up with drp and cast to their format types. The parent link is held in memory, with
/// only its title copied into an attribute, and the static constructor fills PlacementNames and
/// ElementTag before any instance is used.
/// </summary>
internal class DocumentElement : XmlElementBase {
  public DocumentElement Linked;
  /// <summary>
  /// Name list shared by all instances for reading and writing the placement attribute, filled once
  /// in the static constructor.
  /// </summary>
  internal static readonly NameList PlacementNames;
  internal static readonly string ElementTag;
  /// <summary>
  /// In-memory parent that is set only through SetParent and is not rebuilt from the XML, so it
  /// stays null on an element until SetParent is called.
  /// </summary>
  private DocumentElement parent;
  public DocumentElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
  }
  public string GetTitle()
  {
	return GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 4), base.NamespaceURI);
  }
  public void SetTitle(string value)
  {
	SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 13), base.NamespaceURI, value);
  }
  /// <summary>
  /// Narrows the int from drn to sbyte before the ElementKind cast; in the default unchecked
  /// context an int outside -128 to 127 wraps, so 130 would become -126. The last argument, 9, is
  /// the fallback handed to drn and lies within the size of the 15-entry PlacementNames list.
  /// </summary>
  public ElementKind GetPlacement()
  {
	return (ElementKind)((sbyte)drn(PlacementNames, Spire.Presentation.Collections.TextLineFormatCollection.b("This", 3), base.NamespaceURI, 9));
  }
  /// <summary>
  /// Widens the enum through sbyte to int, the reverse of the narrowing in GetPlacement, and writes
  /// it through the same PlacementNames list.
  /// </summary>
  public void SetPlacement(ElementKind value)
  {
	dro(PlacementNames, Spire.Presentation.Collections.TextLineFormatCollection.b("This", 3), base.NamespaceURI, (int)((sbyte)value));
  }
  public string GetSummary()
  {
	return GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 13), base.NamespaceURI);
  }
  public DocumentElement GetParent()
  {
	return parent;
  }
  /// <summary>
  /// The parent field is assigned first and the title is read afterwards, so a null value leaves
  /// parent null and then throws NullReferenceException before any attribute is written. The title
  /// is copied at call time, so a later title change on the parent does not reach this attribute.
  /// </summary>
  public void SetParent(DocumentElement value)
  {
	parent = value;
	SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 19), base.NamespaceURI, value.GetTitle());
  }
  /// <summary>
  /// Returns null when drp finds no matching child; if the child found is of another type, the
  /// explicit cast throws InvalidCastException.
  /// </summary>
  public BorderFormat GetBorder()
  {
	XmlElementBase element;
	element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 19), base.NamespaceURI);
	if (element != null)
	{
	return (BorderFormat)element;
	}
	return null;
  }
  /// <summary>
  /// Same lookup-and-cast pattern as GetBorder, with its own key and BulletStyleFormat as the
  /// result type.
  /// </summary>
  public BulletStyleFormat GetFill()
  {
	XmlElementBase element;
	element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18), base.NamespaceURI);
	if (element != null)
	{
	return (BulletStyleFormat)element;
	}
	return null;
  }
  /// <summary>
  /// Same lookup-and-cast pattern as GetBorder, with ShadowFormat as the result type.
  /// </summary>
  public ShadowFormat GetShadow()
  {
	XmlElementBase element;
	element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 9), base.NamespaceURI);
	if (element != null)
	{
	return (ShadowFormat)element;
	}
	return null;
  }
  /// <summary>
  /// Same lookup-and-cast pattern as GetBorder, with OutlineFormat as the result type.
  /// </summary>
  public OutlineFormat GetOutline()
  {
	XmlElementBase element;
	element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 1), base.NamespaceURI);
	if (element != null)
	{
	return (OutlineFormat)element;
	}
	return null;
  }
  /// <summary>
  /// Calls drq only after drp finds the child, so calling this on an element without that child
  /// changes nothing.
  /// </summary>
  internal void RemoveElement()
  {
	XmlElementBase element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), base.NamespaceURI);
	if (element != null)
	{
	drq(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), base.NamespaceURI);
	}
  }
  /// <summary>
  /// Same find-then-remove pattern as RemoveElement, with its own key.
  /// </summary>
  internal void ClearElement()
  {
	XmlElementBase element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 14), base.NamespaceURI);
	if (element != null)
	{
	drq(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 14), base.NamespaceURI);
	}
  }
  /// <summary>
  /// Same find-then-remove pattern as RemoveElement, so a missing child again leaves the element
  /// unchanged.
  /// </summary>
  internal void DetachElement()
  {
	XmlElementBase element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 14), base.NamespaceURI);
	if (element != null)
	{
	drq(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 14), base.NamespaceURI);
	}
  }
  /// <summary>
  /// Same find-then-remove pattern as RemoveElement, with its own key.
  /// </summary>
  internal void DeleteElement()
  {
	XmlElementBase element = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 17), base.NamespaceURI);
	if (element != null)
	{
	drq(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 17), base.NamespaceURI);
	}
  }
  /// <summary>
  /// Runs once before the class is first used, so PlacementNames exists before any GetPlacement or
  /// SetPlacement call; it builds a 15-entry array and wraps it in a NameList.
  /// </summary>
  static DocumentElement()
  {
	string[] names = new string[15] { Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11) };
	PlacementNames = new NameList(names);
	ElementTag = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 11);
  }
}
