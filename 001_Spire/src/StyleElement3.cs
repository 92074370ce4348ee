/*
 * Wraps an XML element carrying style attributes split across three namespaces. Back color,
 * opacity and rotation use PrimaryNamespace, enabled and bold use the element's own namespace, and
 * underline uses SecondaryNamespace. Each getter passes a typed fallback to a base helper, and the
 * static constructor sets the tag and both namespace strings before any instance is used.
 */
using System.Drawing;
internal class StyleElement3 : XmlElementBase {
  internal static readonly string ElementTag;
  internal static readonly string PrimaryNamespace;
  internal static readonly string SecondaryNamespace;
  public StyleElement3(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document) {
  }
  /// <summary>
  /// Falls back to ColorTranslator.FromWin32(0), which gives opaque black. For colors, dro reads
  /// and drn writes, the reverse of the roles those helpers have for booleans.
  /// </summary>
  public System.Drawing.Color GetBackColor()
  {
	return dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), PrimaryNamespace, System.Drawing.ColorTranslator.FromWin32(0));
  }
  public void SetBackColor(System.Drawing.Color value)
  {
	drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), PrimaryNamespace, value);
  }
  /// <summary>
  /// Reads through drp with a fallback of 0.0 and writes through dro, a pattern that GetRotation
  /// and SetRotation share.
  /// </summary>
  public double GetOpacity()
  {
	return drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 13), PrimaryNamespace, 0.0);
  }
  public void SetOpacity(double value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 3), PrimaryNamespace, value);
  }
  public double GetRotation()
  {
	return drp(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 12), PrimaryNamespace, 0.0);
  }
  public void SetRotation(double value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 5), PrimaryNamespace, value);
  }
  /// <summary>
  /// Reads through drn with a false fallback in the element's own namespace, as GetBold does.
  /// </summary>
  public bool GetEnabled()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 0), base.NamespaceURI, false);
  }
  public void SetEnabled(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 13), base.NamespaceURI, value);
  }
  public bool GetBold()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 5), base.NamespaceURI, false);
  }
  public void SetBold(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 9), base.NamespaceURI, value);
  }
  /// <summary>
  /// Falls back to true and reads from SecondaryNamespace, unlike every other attribute in this
  /// class.
  /// </summary>
  public bool GetUnderline()
  {
	return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 13), SecondaryNamespace, true);
  }
  public void SetUnderline(bool value)
  {
	dro(Spire.Presentation.Collections.TextLineFormatCollection.b("This", 17), SecondaryNamespace, value);
  }
  /// <summary>
  /// Runs once before the class is first used, so the namespace strings are set before any getter
  /// or setter passes them on.
  /// </summary>
  static StyleElement3()
  {
	ElementTag = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18);
	PrimaryNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18);
	SecondaryNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("This", 18);
  }
}
