/*
 * Binds an XML element with a name attribute and optional Width, Height and ChildShapeCore
 * children to an object, and writes it back in the same shape. ReadElement reads the attributes
 * first, then walks the child nodes until this element's end tag and builds length and child-shape
 * objects from the reader. WriteElement emits name, Width, Height and, when present,
 * ChildShapeCore. The child can also be filled through the creator and setter delegates, which are
 * assigned only in SetupIdSupplements.
 */
using System;
using System.Xml;

internal class SizedShapeElement : SchemaElement
{
  private string name;
  private LengthElement width;
  private LengthElement height;
  private ChildShapeElement childShape;
  private ShapeCoreElement.Creator childCreator;
  private ShapeCoreElement.Setter childSetter;

  /// Erstellt die Instanz des Schemabindungsobjekts aus XML.
  protected override void ReadElement(XmlReader A_0)
  {
    // The name is saved before attribute reading moves the reader, so the loop can recognise this
    // element's own end tag.
    string elementName = A_0.LocalName;
    this.ReadAttributes(A_0);
    // An empty element has no children, so width and height keep whatever values they already
    // hold.
    if (A_0.IsEmptyElement)
      return;
    // Skip already leaves the reader on the node after the skipped subtree, so this flag
    // suppresses the next Read, which would otherwise step over that node.
    bool skipped = false;
    while (true)
    {
      // At end of input Read is still called, so it returns false and the method ends.
      if (!skipped || A_0.EOF)
      {
        if (!A_0.Read())
          return;
      }
      if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == elementName)
        return;
      skipped = false;
      if (A_0.NodeType != XmlNodeType.Element)
        continue;
      string childName = A_0.LocalName;
      // A repeated child with the same name replaces the earlier value.
      if (childName == "Width")
      {
        this.width = new LengthElement(A_0);
      }
      else if (childName == "Height")
      {
        this.height = new LengthElement(A_0);
      }
      else if (childName == "ChildShapeCore")
      {
        this.childShape = new ChildShapeElement(A_0);
      }
      else
      {
        // Unknown children are discarded along with their whole subtree.
        A_0.Skip();
        skipped = true;
      }
    }
  }

  /// Liest den Attributswert im aktuellen Wert aus.
  private void ReadAttributes(XmlReader A_0)
  {
    while (A_0.MoveToNextAttribute())
    {
      // Namespace declarations are not data attributes.
      if (A_0.Prefix == "xmlns")
        continue;
      string str1;
      // Attributes that ReadAttributeName maps to null are ignored.
      if ((str1 = this.ReadAttributeName(A_0)) == null)
        continue;
      if (str1 == "name")
        this.name = A_0.Value;
    }
    // Moves the reader back from the last attribute to the element, so IsEmptyElement and Read act
    // on the element itself.
    A_0.MoveToElement();
  }

  /// Initialisiert die neue Instanz des "SizedShapeElement"-Klasse.
  public SizedShapeElement(XmlReader A_0)
    : base(A_0)
  {
  }

  /// Initialisiert die neue Instanz des "SizedShapeElement"-Klasse.
  public SizedShapeElement()
  {
  }

  /// Initialisiert die Referenztypenfelder.
  protected override void InitializeReferenceFields()
  {
  }

  /// Vorgang zum Einrichten der XML-Schema-ID-Ergänzungen
  protected override void SetupIdSupplements()
  {
    this.childCreator = new ShapeCoreElement.Creator(this.CreateChild);
    this.childSetter = new ShapeCoreElement.Setter(this.SetChild);
  }

  /// Initialisiert Schemawerttypenfelder.
  protected override void InitializeValueFields()
  {
    this.width = new LengthElement();
    this.height = new LengthElement();
  }

  /// Speichert den Vorgang als XML, der für dieses Element benötigt wird.
  public override void WriteElement(string A_0, XmlWriter A_1, string A_2)
  {
    A_1.WriteStartElement(A_0, A_2, (string) null);
    A_1.WriteAttributeString("name", this.name);
    this.width.WriteElement("Width", A_1, "http://www.w3.org/2001/XMLSchema");
    this.height.WriteElement("Height", A_1, "http://www.w3.org/2001/XMLSchema");
    // The child is optional and is written only once it is set, after Width and Height.
    if (this.childShape != null)
      this.childShape.WriteElement("ChildShapeCore", A_1, "http://www.w3.org/2001/XMLSchema");
    A_1.WriteEndElement();
  }

  public ShapeCoreElement.Creator GetChildCreator()
  {
    return this.childCreator;
  }

  public ShapeCoreElement.Setter GetChildSetter()
  {
    return this.childSetter;
  }

  private ShapeCoreElement CreateChild()
  {
    // Only one child may exist, so a second creation attempt fails instead of replacing it.
    if (this.childShape != null)
      throw new Exception("ChildShapeCore already set");
    this.childShape = new ChildShapeElement();
    return (ShapeCoreElement) this.childShape;
  }

  private void SetChild(ShapeCoreElement A_0)
  {
    // The cast throws InvalidCastException for a shape of another type, and null clears the child.
    this.childShape = (ChildShapeElement) A_0;
  }

  public string GetName()
  {
    return this.name;
  }

  public void SetName(string A_0)
  {
    this.name = A_0;
  }

  public LengthElement GetWidth()
  {
    return this.width;
  }

  public LengthElement GetHeight()
  {
    return this.height;
  }

  public ShapeCoreElement GetChild()
  {
    return (ShapeCoreElement) this.childShape;
  }

  /// Darstellung des Methodenvorgangs ElementHolder
  public delegate void ElementAction(SizedShapeElement A_0);

  /// Darstellung des typspezifischen Methodenvorgangs getter ElementHolder
  public delegate SizedShapeElement ElementGetter();

  /// Darstellung des typspezifischen Methodenvorgangs setter ElementHolder
  public delegate void ElementSetter(SizedShapeElement A_0);
}
