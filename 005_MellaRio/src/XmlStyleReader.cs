/*
 * Converts the child elements of an XML document's root into objects built through an object
 * factory, with ConvertElement as the central step. The two constructors differ in where the
 * factory and theme come from, and in IsRecordMode, which decides whether record results are also
 * added to the source context's collection. ConvertElement fills a fresh ElementReadState and then
 * branches by item kind to the record, style, row or property readers. ConvertProperties and
 * ConvertGroupItems call back into ConvertElement for nested children and collect what they build
 * into a group. ConvertGroup builds a standalone group from a source object and fills it from the
 * first root element's children.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class XmlStyleReader
{
  private XmlDocument Document;
  private Hashtable Bindings;
  private bool IsRecordMode;
  private string ScopeName = "NEWARRAY";
  private ArrayList PendingItems;
  private int DpiValue;
  private NameTable2 Context;
  private SheetContext Source;
  private ConvertOptions Options;
  private StyleSheet theme;
  internal ObjectFactory objectFactory;
  private bool HasContent = false;
  private bool HasFrame;

  /// <summary>
  /// The factory and theme come from the name table's Context; IsRecordMode stays false, so
  /// ConvertElement never adds record results to Source, which stays null here.
  /// </summary>
  internal XmlStyleReader(NameTable2 nameTable, XmlDocument document, Hashtable bindings, ConvertOptions options)
  {
    this.Document = document;
    this.Bindings = bindings;
    this.IsRecordMode = false;
    this.Context = nameTable;
    this.objectFactory = this.Context.Context.kwp();
    this.Options = options;
    this.theme = nameTable.Context.kug();
    this.DpiValue = this.theme.adzh().shh();
    this.PendingItems = new ArrayList();
  }

  /// <summary>
  /// The factory and theme come from source, and IsRecordMode is true, so each record's afxg is
  /// added to Source.qqd.oks.
  /// </summary>
  internal XmlStyleReader(
    NameTable2 nameTable,
    SheetContext source,
    XmlDocument document,
    Hashtable bindings,
    ConvertOptions options)
  {
    this.Context = nameTable;
    this.Document = document;
    this.Bindings = bindings;
    this.IsRecordMode = true;
    this.Source = source;
    this.objectFactory = this.Source.qtf();
    this.Options = options;
    this.theme = source.qtc().sfj();
    this.DpiValue = this.theme.adzh().shh();
    this.PendingItems = new ArrayList();
  }

  internal void ConvertRootElements()
  {
    // num counts every root child node, not just elements, so with root children [comment, A, B]
    // element A gets index 1 and B gets 2.
    int num = 0;
    foreach (object node in this.Document.DocumentElement)
    {
      if (node is XmlElement)
      {
        // Each root element gets its own state, so nothing read for one sibling carries over to
        // the next.
        ElementReadState context = new ElementReadState();
        this.ConvertElement((XmlElement) node, context, num, false);
      }
      ++num;
    }
  }

  private void ConvertElement(XmlElement element, ElementReadState context, int index, bool isNested)
  {
    // isNested is stored on the state before reading, because ConvertProperties checks afxe later
    // to pick its nested path.
    context.afxe = isNested;
    bool flag1 = this.ReadElement(element, context);
    if (flag1)
    {
      // The markup is captured before the Captions rearrangement below changes the element, so the
      // hyperlink fallback and the SheetEntry both keep the markup as it was first read.
      string outerXml = element.OuterXml;
      XmlNodeList childNodes1 = element.ChildNodes;
      bool flag2 = false;
      // Only the first Captions at each depth is examined; if it holds a Captions that holds
      // another, the deepest one replaces the outer one, e.g.
      // element>Captions(a)>Captions(b)>Captions(c) becomes element>Captions(c).
      for (int i = 0; i < childNodes1.Count; ++i)
      {
        if (childNodes1[i] is XmlElement && ((XmlElement) childNodes1[i]).LocalName == "Captions")
        {
          XmlElement newChild = (XmlElement) childNodes1[i];
          XmlNodeList childNodes2 = newChild.ChildNodes;
          for (int j = 0; j < childNodes2.Count; ++j)
          {
            if (childNodes2[j] is XmlElement && ((XmlElement) childNodes2[j]).LocalName == "Captions")
            {
              XmlNodeList childNodes3 = childNodes2[j].ChildNodes;
              for (int k = 0; k < childNodes3.Count; ++k)
              {
                if (childNodes3[k] is XmlElement && ((XmlElement) childNodes3[k]).LocalName == "Captions")
                {
                  // InsertBefore moves the node out of its old parent first, so removing newChild
                  // afterwards drops only the remainder of the outer chain.
                  element.InsertBefore(childNodes3[k], (XmlNode) newChild);
                  element.RemoveChild((XmlNode) newChild);
                  flag2 = true;
                  break;
                }
              }
              break;
            }
          }
          break;
        }
      }
      // When the Captions chain is absent, the element is not converted; its original markup and
      // index go to ApplyHyperlink instead.
      if (!flag2)
      {
        this.ApplyHyperlink(context, outerXml, index);
        return;
      }
      // Record is passed to afxp before both reads; the afxo check afterwards decides whether part
      // content is read.
      context.afxp(ItemKind2.Record);
      this.ReadElements(element, context);
      this.ReadRecordFields(element, context);
      if (context.afxo() == ItemKind2.Record)
      {
        this.ReadPartContent(element, context);
        if (this.IsRecordMode)
          this.Source.qqd.oks.Add((object) context.afxg);
      }
      if (context.afxn == null)
        return;
      // This path creates a new SheetEntry on afxn before storing the index and the original
      // markup; the other path reuses the existing fhr.
      context.afxn.fhr = new SheetEntry(true);
      context.afxn.fhr.alsg = index;
      context.afxn.fhr.alsi = outerXml;
      if (context.afxg != null)
      {
        try
        {
          // Ordinal is set here and again after the afxh, afxi and afxj calls; an exception from
          // alpm is swallowed and leaves the earlier Ordinal in place.
          context.afxn.fhr.Ordinal = XmlHelper.alpm(context.afxg);
        }
        catch
        {
        }
      }
      this.CollectMatchingKeys(outerXml);
      context.afxn.fhr.alsh = context.afxf;
      if (context.afxg != null)
      {
        if (context.afxh != null)
          context.afxn.fiy(context.afxh);
        if (context.afxi != null)
          context.afxn.fja(context.afxi);
        if (context.afxj != null)
          context.afxn.fjc(context.afxj);
        try
        {
          context.afxn.fhr.Ordinal = XmlHelper.alpm(context.afxg);
        }
        catch
        {
        }
      }
      // Called last in both paths, once every entry field is set.
      context.afxn.fhr.alsn.jxa();
    }
    else
    {
      this.ReadElements(element, context);
      // ReadRecordFields runs only when ReadElements left afxg null.
      if (context.afxg == null)
        this.ReadRecordFields(element, context);
      // Unresolved items fall back to ApplyHyperlink; OuterXml is still the original markup here
      // because this path does no rearranging.
      if (!this.IsItemResolved(context))
      {
        this.ApplyHyperlink(context, element.OuterXml, index);
        return;
      }
      // The row branch also catches any element whose afxl is not PropertySet or whose afxm is not
      // CellFlags.All. So ConvertProperties runs only for kind None with PropertySet and All.
      if (context.afxo() == ItemKind2.Record)
      {
        this.ReadPartContent(element, context);
        if (this.IsRecordMode)
          this.Source.qqd.oks.Add((object) context.afxg);
      }
      else if (context.afxo() == ItemKind2.Style)
        this.ReadStyleElements(element, context);
      else if (context.afxo() == ItemKind2.Row || context.afxl != ElementCode.PropertySet || context.afxm != CellFlags.All)
        this.ReadRowChildren(element, context);
      else if (context.afxo() == ItemKind2.None)
        this.ConvertProperties(element, context);
      if (context.afxn == null)
        return;
      context.afxn.fhr.alsg = index;
      context.afxn.fhr.alsh = context.afxf;
      // Here the entry fields are applied only when afxn.fkk() is false.
      if (context.afxg != null && !context.afxn.fkk())
      {
        if (context.afxh != null)
          context.afxn.fiy(context.afxh);
        if (context.afxi != null)
          context.afxn.fja(context.afxi);
        if (context.afxj != null)
          context.afxn.fjc(context.afxj);
        try
        {
          context.afxn.fhr.Ordinal = XmlHelper.alpm(context.afxg);
        }
        catch
        {
        }
      }
      context.afxn.fhr.alsn.jxa();
    }
  }

  /// <summary>
  /// TryReadCell runs first, and the rest reads context.afxn.fhr.alsn, so afxn must be set by the
  /// time it returns.
  /// </summary>
  private void ConvertProperties(XmlElement element, ElementReadState context)
  {
    this.TryReadCell(context);
    ChildCollection children = context.afxn.fhr.alsn;
    // Nested elements treat all their children as group items. Top-level elements do so only for a
    // Header child, and each further Header replaces jwt again.
    if (context.afxe)
    {
      children.jwt = new ChartData()
      {
        xbi = true
      };
      this.ConvertGroupItems(element, context);
      return;
    }
    XmlNodeList childNodes = element.ChildNodes;
    for (int index = 0; index < childNodes.Count; ++index)
    {
      if (childNodes[index] is XmlElement)
      {
        XmlElement xmlElement = (XmlElement) childNodes[index];
        string localName = xmlElement.LocalName;
        if (localName == "Header")
        {
          children.jwt = new ChartData()
          {
            xbi = true
          };
          this.ConvertGroupItems(xmlElement, context);
        }
        else if (localName == "Info")
          children.jww = ColorConverter3.mfu(xmlElement);
      }
    }
  }

  /// <summary>
  /// Header children get a new ListData on xbn and Info children a new FormatOptions on xbo. Every
  /// other child is converted as nested.
  /// </summary>
  private void ConvertGroupItems(XmlElement element, ElementReadState context)
  {
    ChartData chartData = context.afxn.fhr.alsn.jwt;
    ArrayList arrayList = new ArrayList();
    // num advances only for children converted recursively, so children Header, X, Info, Y give X
    // index 0 and Y index 1.
    int num = 0;
    foreach (object childNode in (XmlNode) element)
    {
      if (childNode is XmlElement)
      {
        XmlElement childElement = (XmlElement) childNode;
        string localName = childElement.LocalName;
        if (localName == "Header")
        {
          chartData.xbn = new ListData();
          this.ReadItemList(childElement, context);
        }
        else if (localName == "Info")
        {
          chartData.xbo = new FormatOptions();
          this.ParseElement(childElement, context);
        }
        else
        {
          ElementReadState childContext = new ElementReadState();
          this.ConvertElement(childElement, childContext, num++, true);
          if (childContext.afxn != null)
            arrayList.Add((object) childContext.afxn);
        }
        // Called once for every child element, whatever its kind.
        context.afxn.fkb(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
      }
    }
    int length = arrayList.Count;
    // The objects are attached through uqc only when at least one child produced one.
    if (length > 0)
    {
      CellObject[] objArray = new CellObject[length];
      int index = 0;
      foreach (CellObject item in arrayList)
        objArray[index++] = item;
      this.objectFactory.uqc((TokenGroup) context.afxn, objArray);
    }
  }

  internal CellObject ConvertGroup(CellObject source)
  {
    // Creates a group of kind None and copies fki data from source before scaling four source
    // measures into Flags.
    TokenGroup group = (TokenGroup) this.objectFactory.uqc(ItemKind2.None);
    group.fki().auyy(source.fki().auze());
    // Each measure is divided by uqi().shh(), then multiplied by 72 and UnitScale.lpl, and the int
    // cast truncates toward zero. E.g. with shh() 96 and fmm() 192, abrn is 2 × 72 × lpl = 144 ×
    // lpl.
    group.Flags.abrn = (int) ((double) source.fmm() / (double) this.objectFactory.uqi().shh() * 72.0 * (double) UnitScale.lpl);
    group.Flags.abrp = (int) ((double) source.fml() / (double) this.objectFactory.uqi().shh() * 72.0 * (double) UnitScale.lpl);
    group.Flags.abro = (int) ((double) source.flt() / (double) this.objectFactory.uqi().shh() * 72.0 * (double) UnitScale.lpl);
    group.Flags.abrq = (int) ((double) source.fly() / (double) this.objectFactory.uqi().shh() * 72.0 * (double) UnitScale.lpl);
    ArrayList arrayList = new ArrayList();
    int num1 = 0;
    XmlNode firstElement = (XmlNode) null;
    // Only the first element child of the root is used; text or comment nodes before it are
    // skipped.
    foreach (XmlNode childNode1 in this.Document.DocumentElement)
    {
      if (childNode1 is XmlElement)
      {
        firstElement = childNode1;
        break;
      }
    }
    foreach (XmlNode childNode2 in firstElement)
    {
      if (childNode2 is XmlElement)
      {
        XmlElement xmlElement = (XmlElement) childNode2;
        string localName = xmlElement.LocalName;
        // Header and Info children are left out here; the rest are converted as nested and
        // numbered from 0 in order.
        if (!(localName == "Header") && !(localName == "Info"))
        {
          ElementReadState context = new ElementReadState();
          this.ConvertElement(xmlElement, context, num1++, true);
          if (context.afxn != null)
            arrayList.Add((object) context.afxn);
        }
      }
    }
    int length = arrayList.Count;
    if (length > 0)
    {
      CellObject[] objArray = new CellObject[length];
      int index2 = 0;
      foreach (CellObject item in arrayList)
        objArray[index2++] = item;
      // Children are attached through uqm, and only when there are any. The group is returned
      // either way, possibly with no children.
      this.objectFactory.uqm(group, objArray);
    }
    return group;
  }
}
