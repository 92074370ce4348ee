// ChartElementSerializerBase: the base of the chart series of the XmlElementNode model (read from and written to an
// XmlElementNode), written from its subclasses and callers (this fragment holds no definition of it). A series has a
// text (AxisSerializer), a data source (ErrorBarAmountFormat), a list of items, a visible flag and shared children. As in ElementBase2,
// each subclass overrides a step under a name of its own; each name hands on to the next one.
using System.Collections;

internal abstract partial class ChartElementSerializerBase
{
    // The children that several series kinds share; those whose classes build only with others are declared in
    // ChartElementSerializerBase.Parts.cs.
    internal ArrayList dph = new ArrayList();
    internal BlackWhiteModeAttribute dpf;

    private AxisSerializer text;
    private ErrorBarAmountFormat data;
    private ArrayList items = new ArrayList();
    private bool visible = true;

    internal virtual void __n5feceb66ffc86f38d952786c(XmlElementNode node) { ReadXml(node); }
    internal virtual void ReadXml(XmlElementNode node) { Load(node); }
    internal virtual void Load(XmlElementNode node) { ReadElement(node); }
    internal virtual void ReadElement(XmlElementNode node) { }

    internal virtual void WriteXml(XmlElementNode node) { Save(node); }
    internal virtual void Save(XmlElementNode node) { WriteElement(node); }
    internal virtual void WriteElement(XmlElementNode node) { }

    // The series text.
    internal virtual AxisSerializer __n5feceb66ffc86f38d952786c() { return GetFill(); }
    internal virtual void __n5feceb66ffc86f38d952786c(AxisSerializer value) { SetFill(value); }
    internal virtual AxisSerializer GetFill() { return GetBodyProperties(); }
    internal virtual void SetFill(AxisSerializer value) { SetBodyProperties(value); }
    internal virtual AxisSerializer GetBodyProperties() { return HeaderFooter; }
    internal virtual void SetBodyProperties(AxisSerializer value) { HeaderFooter = value; }
    internal virtual AxisSerializer HeaderFooter { get { return FillSerializer; } set { FillSerializer = value; } }
    internal virtual AxisSerializer FillSerializer { get { return text; } set { text = value; } }

    // The series data.
    internal virtual ErrorBarAmountFormat TextBodyPart() { return GetExtensionList(); }
    internal virtual void __n5feceb66ffc86f38d952786c(ErrorBarAmountFormat value) { SetExtensionList(value); }
    internal virtual ErrorBarAmountFormat GetExtensionList() { return GetRunProperties(); }
    internal virtual void SetExtensionList(ErrorBarAmountFormat value) { SetRunProperties(value); }
    internal virtual ErrorBarAmountFormat GetRunProperties() { return ShapeEffects; }
    internal virtual void SetRunProperties(ErrorBarAmountFormat value) { ShapeEffects = value; }
    internal virtual ErrorBarAmountFormat ShapeEffects { get { return LineFormat; } set { LineFormat = value; } }
    internal virtual ErrorBarAmountFormat LineFormat { get { return data; } set { data = value; } }

    internal virtual bool IsVisible() { return visible; }
    internal virtual void SetVisible(bool value) { visible = value; }

    internal virtual ArrayList GetParagraphs() { return ParagraphItems; }
    internal virtual ArrayList ParagraphItems { get { return GetChildren(); } }
    internal virtual ArrayList GetChildren() { return items; }
}
