/// <summary>
/// Wraps an XML element that holds option attributes in its own namespace, each read and written
/// through a get and set pair. Direction and mode go through the shared DirectionNames list, with
/// the int from drn narrowed to sbyte and cast to DirectionKind. Every other option is a boolean
/// handed to drn with a fallback for reading and to dro for writing. The static constructor fills
/// DirectionNames and DefaultOption before any instance is used.
/// </summary>
internal class OptionsElement : XmlElementBase {
  /// <summary>
  /// Two-entry name list shared by GetDirection, SetDirection, GetMode and SetMode.
  /// </summary>
  internal static readonly NameList DirectionNames;
  internal static readonly string DefaultOption;
  public OptionsElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
  }
  /// <summary>
  /// Narrows the int from drn to sbyte before the DirectionKind cast, so values outside -128 to 127
  /// would wrap; the last argument, 0, is the fallback handed to drn.
  /// </summary>
  public DirectionKind GetDirection()
  {
	return (DirectionKind)((sbyte)drn(DirectionNames, Spire.Presentation.Collections.TextLineFormatCollection.b("This", 10), base.NamespaceURI, 0));
  }
  /// <summary>
  /// Widens the enum through sbyte to int and writes it through DirectionNames, mirroring
  /// GetDirection.
  /// </summary>
  public void SetDirection(DirectionKind value)
  {
	dro(DirectionNames, Spire.Presentation.Collections.TextLineFormatCollection.b("This", 0), base.NamespaceURI, (int)((sbyte)value));
  }
  /// <summary>
  /// Each boolean getter passes its fallback as the last drn argument: GetLocked, GetExpanded,
  /// GetChecked, GetModal, GetSealed and GetFlagged pass false, while GetSelected, GetActive and
  /// GetEditable pass true.
  /// </summary>
  public bool GetLocked()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 0), base.NamespaceURI, false);
  }
  /// <summary>
  /// Each boolean setter hands the value straight to dro with the element's namespace, with no
  /// conversion in this class.
  /// </summary>
  public void SetLocked(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 10), base.NamespaceURI, value);
  }
  public bool GetExpanded()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 19), base.NamespaceURI, false);
  }
  public void SetExpanded(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 1), base.NamespaceURI, value);
  }
  /// <summary>
  /// Falls back to true, unlike the false fallback of GetLocked and GetExpanded.
  /// </summary>
  public bool GetSelected()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18), base.NamespaceURI, true);
  }
  public void SetSelected(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 3), base.NamespaceURI, value);
  }
  public bool GetChecked()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 8), base.NamespaceURI, false);
  }
  public void SetChecked(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 8), base.NamespaceURI, value);
  }
  public bool GetActive()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), base.NamespaceURI, true);
  }
  public void SetActive(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 0), base.NamespaceURI, value);
  }
  public bool GetEditable()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 7), base.NamespaceURI, true);
  }
  public void SetEditable(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18), base.NamespaceURI, value);
  }
  public bool GetModal()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 8), base.NamespaceURI, false);
  }
  public void SetModal(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 0), base.NamespaceURI, value);
  }
  public bool GetSealed()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 17), base.NamespaceURI, false);
  }
  public void SetSealed(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 6), base.NamespaceURI, value);
  }
  public bool GetFlagged()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18), base.NamespaceURI, false);
  }
  public void SetFlagged(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 3), base.NamespaceURI, value);
  }
  /// <summary>
  /// Uses the same DirectionNames list and DirectionKind type as GetDirection, so both values share
  /// one set of names, with 0 again as the fallback.
  /// </summary>
  public DirectionKind GetMode()
  {
	return (DirectionKind)((sbyte)drn(DirectionNames, Spire.Presentation.Collections.TextLineFormatCollection.b("This", 2), base.NamespaceURI, 0));
  }
  public void SetMode(DirectionKind value)
  {
	dro(DirectionNames, Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18), base.NamespaceURI, (int)((sbyte)value));
  }
  /// <summary>
  /// Runs once before the class is first used, so DirectionNames exists before any direction or
  /// mode call.
  /// </summary>
  static OptionsElement()
  {
	string[] names = new string[2] { Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12) };
	DirectionNames = new NameList(names);
	DefaultOption = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12);
  }
}
