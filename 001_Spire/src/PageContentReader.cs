/*
 * Maps a chart XML element's children to typed serializer objects and back. Load optionally steps
 * into a wrapper child, then builds an object for each recognised child tag it finds and lets that
 * object read it; repeatable tags fill lists that are cleared first. Save writes into a fresh
 * wrapper child, emitting the held objects in its own fixed order, which differs from the read
 * order. The fields filled by Load, including those inherited from the base class, are exactly
 * what Save writes back.
 */
using System;
using System.Collections;
internal class PageContentReader : ChartElementSerializerBase
{
  internal AxisSerializer HeaderFooterStore;
  internal XmlElementNode ResultElement;
  internal System.Collections.ArrayList NumberingEntries = new System.Collections.ArrayList();
  internal SectionSerializer Spacing;
  internal System.Collections.ArrayList ParagraphItemList = new System.Collections.ArrayList();
  internal ErrorBarAmountFormat ShapeEffectsStore;
  /// <summary>
  /// Computed once when the type is initialised and shared by Load, which looks for it, and Save,
  /// which always creates it.
  /// </summary>
  internal static string RootElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 16);
  internal override void Load(XmlElementNode element)
  {
    int nodeKey = 2;
    // Input may come with or without the wrapper: if the child is absent, the passed element
    // itself is read.
    XmlElementNode root = element.dck(RootElementName, element.NamespaceURI);
    if (root != null)
    {
      element = root;
    }
    if (element.dck(AxisSerializer.dqm, element.NamespaceURI) != null)
    {
      HeaderFooterStore = new AxisSerializer();
      HeaderFooterStore.dqn(element);
    }
    if (element.dck(ChartLabelCollection.agxe, element.NamespaceURI) != null)
    {
      dpd = new ChartLabelCollection();
      dpd.WriteShapeElement(element);
    }
    // Each list is cleared before filling so that calling Load twice does not accumulate
    // duplicates.
    dph.Clear();
    XmlElementNode[] elementNodes = element.dco(ElementSerializer.andx, element.NamespaceURI);
    foreach (XmlElementNode node in elementNodes)
    {
      ElementSerializer serializer = new ElementSerializer();
      serializer.ReadElements(node);
      dph.Add(serializer);
    }
    NumberingEntries.Clear();
    XmlElementNode[] errorBarNodes = element.dco(ChartErrorBarsFormat.aydy, element.NamespaceURI);
    foreach (XmlElementNode node in errorBarNodes)
    {
      ChartErrorBarsFormat errorBars = new ChartErrorBarsFormat();
      errorBars.ReadXml(node);
      NumberingEntries.Add(errorBars);
    }
    // The node is kept as is rather than parsed, and Save appends it back as the last child.
    ResultElement = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", nodeKey), element.NamespaceURI);
    if (element.dck(AlignmentSerializer.AlignmentTagName, element.NamespaceURI) != null)
    {
      dpb = new AlignmentSerializer();
      dpb.ReadAlignment(element);
    }
    if (element.dck(SpacingSerializer.bbet, element.NamespaceURI) != null)
    {
      dpc = new SpacingSerializer();
      dpc.ReadSpacing(element);
    }
    if (element.dck(SectionSerializer.atpp, element.NamespaceURI) != null)
    {
      Spacing = new SectionSerializer();
      Spacing.ReadElement(element);
    }
    // A found node of another type makes this cast throw; a missing node leaves the field null.
    dpf = (BlackWhiteModeAttribute)element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", nodeKey), element.NamespaceURI);
    ParagraphItemList.Clear();
    XmlElementNode[] trendlineNodes = element.dco(Trendline.TrendlinesTag, element.NamespaceURI);
    foreach (XmlElementNode node in trendlineNodes)
    {
      Trendline trendline = new Trendline();
      trendline.__n5feceb66ffc86f38d952786c(node);
      ParagraphItemList.Add(trendline);
    }
    if (element.dck(ShapeSerializer.ContainerName, element.NamespaceURI) != null)
    {
      doz = new ShapeSerializer();
      doz.ReadContent(element);
    }
    if (element.dck(ErrorBarAmountFormat.adjf, element.NamespaceURI) != null)
    {
      ShapeEffectsStore = new ErrorBarAmountFormat();
      ShapeEffectsStore.adjj(element, ErrorBarAmountFormat.adjf);
    }
  }
  internal override void Save(XmlElementNode element)
  {
    int messageKey = 17;
    // Output is always wrapped, so reading unwrapped input and saving it adds one level.
    element = element.dcl(RootElementName, element.NamespaceURI);
    if (dpb != null)
    {
      dpb.WriteAlignment(element);
    }
    if (dpc != null)
    {
      dpc.WriteSpacing(element);
    }
    if (doz != null)
    {
      doz.WriteContent(element);
    }
    if (dpf != null)
    {
      element.AppendChild(dpf);
    }
    if (Spacing != null)
    {
      Spacing.WriteElement(element);
    }
    foreach (ElementSerializer serializer in dph)
    {
      serializer.WriteElements(element);
    }
    if (dpd != null)
    {
      dpd.WriteLabels(element);
    }
    foreach (Trendline trendline in ParagraphItemList)
    {
      trendline.WriteToElement(element);
    }
    // The check runs after earlier children are already appended, so with three entries the
    // element is left partly written when the exception is thrown.
    if (NumberingEntries.Count > 2)
    {
      throw new BadStructureException(Spire.Presentation.Collections.TextLineFormatCollection.b("", messageKey));
    }
    foreach (ChartErrorBarsFormat errorBars in NumberingEntries)
    {
      errorBars.WriteXml(element);
    }
    if (HeaderFooterStore != null)
    {
      HeaderFooterStore.dqo(element);
    }
    if (ShapeEffectsStore != null)
    {
      ShapeEffectsStore.adjk(element, ErrorBarAmountFormat.adjf);
    }
    if (ResultElement != null)
    {
      element.AppendChild(ResultElement);
    }
  }
  /// <summary>
  /// Overrides expose the same fields, so base-class code sees what Load set and can replace what
  /// Save writes.
  /// </summary>
  internal override AxisSerializer HeaderFooter
  {
    get
    {
      return HeaderFooterStore;
    }
    set
    {
      HeaderFooterStore = value;
    }
  }
  internal override ErrorBarAmountFormat ShapeEffects
  {
    get
    {
      return ShapeEffectsStore;
    }
    set
    {
      ShapeEffectsStore = value;
    }
  }
  /// <summary>
  /// Returns the list itself, not a copy, so callers' changes are written by the next Save and lost
  /// on the next Load.
  /// </summary>
  internal override System.Collections.ArrayList ParagraphItems
  {
    get
    {
      return ParagraphItemList;
    }
  }
}
internal partial class ParseException : System.Exception
{
  /// <summary>
  /// Set only by the constructor.
  /// </summary>
  internal ErrorInfo Details;
  internal ParseException(ErrorInfo details)
  {
    this.Details = details;
  }
}
