/*
 * Wraps an XML element that has two enum-valued attributes, read and written through
 * EnumAttributeElementBase in the element's own namespace. Mode is mapped through the two-entry
 * ShortNames list and Kind through the five-entry LongNames list, and the static constructor
 * builds both lists before any instance can use them.
 */
using System.Xml;

internal class XmlAttributeElement : EnumAttributeElementBase
{
  internal static readonly KeyList ShortNames;
  internal static readonly KeyList LongNames;
  internal static readonly string PrimaryName;
  internal static readonly string SecondaryName;

  public XmlAttributeElement(string A_0, string A_1, string A_2, XmlDocument A_3)
    : base(A_0, A_1, A_2, A_3)
  {
  }

  public AttributeMode GetMode()
  {
    int num = 4;
    // The int result is cast straight to AttributeMode with no range check, so any value the base
    // returns becomes an AttributeMode, even one the enum does not define.
    return (AttributeMode) this.GetEnumAttribute(XmlAttributeElement.ShortNames, Spire.Presentation.Collections.GradientStopDataCollection.b("", num), this.NamespaceURI, 0);
  }

  public void SetMode(AttributeMode A_0)
  {
    int num = 15;
    // Writes through the same ShortNames list and namespace that GetMode reads from.
    this.SetEnumAttribute(XmlAttributeElement.ShortNames, Spire.Presentation.Collections.GradientStopDataCollection.b("", num), this.NamespaceURI, (int) A_0);
  }

  public AttributeKind GetKind()
  {
    int num = 11;
    // Kind works the same way as Mode but goes through LongNames, so its values are checked
    // against the five-entry list instead of the two-entry one.
    return (AttributeKind) this.GetEnumAttribute(XmlAttributeElement.LongNames, Spire.Presentation.Collections.GradientStopDataCollection.b("", num), this.NamespaceURI, 0);
  }

  public void SetKind(AttributeKind A_0)
  {
    int num = 11;
    this.SetEnumAttribute(XmlAttributeElement.LongNames, Spire.Presentation.Collections.GradientStopDataCollection.b("", num), this.NamespaceURI, (int) A_0);
  }

  /// <summary>
  /// Runs once before the type is first used, so ShortNames and LongNames already exist whenever
  /// GetMode, SetMode, GetKind or SetKind runs.
  /// </summary>
  static XmlAttributeElement()
  {
    int num = 2;
    XmlAttributeElement.ShortNames = new KeyList(new string[2]
    {
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num),
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num)
    });
    XmlAttributeElement.LongNames = new KeyList(new string[5]
    {
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num),
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num),
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num),
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num),
      Spire.Presentation.Collections.GradientStopDataCollection.b("", num)
    });
    XmlAttributeElement.PrimaryName = Spire.Presentation.Collections.GradientStopDataCollection.b("", num);
    XmlAttributeElement.SecondaryName = Spire.Presentation.Collections.GradientStopDataCollection.b("", num);
  }
}
