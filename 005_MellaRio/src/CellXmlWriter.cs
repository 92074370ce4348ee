/*
 * Serializes a ChartShape into a tree of XmlElement nodes under asez.DocumentElement.
 * WriteWorksheet creates the root element and lets WriteCell put attributes on it. It then adds
 * optional margin and kind children and a style child. Last, it gets a CellValueSource from asfs
 * and passes it to AddAttributeElement, which builds a nested element filled with child elements.
 * Most branches depend on the ElementKind4 value from shape.Dock(), which each method reads once
 * and compares against fixed numbers, or on shape.Margins.adgw(). Every element and attribute name
 * comes from RecordTableEnumerator.b with the enclosing method's local key.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellXmlWriter {
    /// <summary>
    /// Steps run in document order, so the root receives its attributes and earlier children before
    /// asfs is given the root and the AddAttributeElement child is appended last.
    /// </summary>
    private void WriteWorksheet(ChartShape shape) {
        int key = 5;
        // kind is read once and reused by every later branch in this method.
        ElementKind4 kind = shape.Dock();
        XmlElement root = this.AddQualifiedElement(asez.DocumentElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), classAttribute);
        this.WriteCell(root, shape);
        this.AppendChildElement(root, shape);
        // The margin child is written only when adgw() is true; WriteCell tests the same call to
        // pick its margin attribute values, so the two stay consistent.
        if (shape.Margins.adgw()) {
            XmlElement marginElement = this.AddQualifiedElement(root, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), classAttribute);
            this.AddAttribute(marginElement, RecordTableEnumerator.b("", key), ValueFormatter.angb(shape.Margins.adhb()));
            this.AddAttribute(marginElement, RecordTableEnumerator.b("", key), ValueFormatter.angc(shape.Margins.adgx()));
        }
        // Kinds 11 and 12 get an extra child with three attributes; later, AddAttributeElement
        // also calls WriteTypedValue for kind 11 and WriteOptionalValue for kind 12.
        if (kind == (ElementKind4)11 || kind == (ElementKind4)12) {
            XmlElement kindElement = this.AddQualifiedElement(root, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), classAttribute);
            this.AddAttribute(kindElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            this.AddAttribute(kindElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            this.AddAttribute(kindElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        // The style child is always written, using asfd instead of classAttribute, with one
        // qualified and one plain attribute.
        XmlElement styleElement = this.AddQualifiedElement(root, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfd);
        this.AddQualifiedAttribute(styleElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), classAttribute, RecordTableEnumerator.b("", key));
        this.AddAttribute(styleElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // Kinds 7, 16, 17, 18 and 20 give the style child a third attribute; any other kind leaves
        // it with two.
        if (kind == (ElementKind4)7 || kind == (ElementKind4)20 || kind == (ElementKind4)18 || kind == (ElementKind4)17 || kind == (ElementKind4)16) {
            this.AddAttribute(styleElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        CellValueSource source = asfs(root, shape);
        this.AddAttributeElement(root, shape, source);
    }

    /// <summary>
    /// Adds attributes only, never child elements. The name, reference and block attributes are
    /// skipped when GetEncodedName, GetEncodedRefName or GetPropertyHandle return null.
    /// </summary>
    private void WriteCell(XmlElement element, ChartShape shape) {
        int key = 9;
        ElementKind4 kind = shape.Dock();
        string name = GetEncodedName(shape);
        if (name != null) {
            this.AddAttribute(element, RecordTableEnumerator.b("", key), name);
        }
        string reference = GetEncodedRefName(shape);
        if (reference != null) {
            this.AddQualifiedAttribute(element, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfd, reference);
        }
        this.AddAttribute(element, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        CellBlock block = shape.GetPropertyHandle();
        if (block != null) {
            this.AddAttribute(element, RecordTableEnumerator.b("", key), block.axbb());
        }
        this.AddAttribute(element, RecordTableEnumerator.b("", key), this.BuildSizeString(shape));
        // Kind 7 gets a qualified attribute, kinds 17 and 18 get neither branch, and every other
        // kind gets a drawing attribute whose value depends on Drawings.
        if (kind == (ElementKind4)7) {
            this.AddQualifiedAttribute(element, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfd, RecordTableEnumerator.b("", key));
        }
        else if (kind != (ElementKind4)18 && kind != (ElementKind4)17) {
            string drawingValue;
            // Drawings is tested for null before obf() is called, so a shape without drawings
            // takes the second value.
            if (shape.Drawings != null && shape.Drawings.obf()) {
                drawingValue = RecordTableEnumerator.b("", key);
            }
            else {
                drawingValue = RecordTableEnumerator.b("", key);
            }
            this.AddAttribute(element, RecordTableEnumerator.b("", key), drawingValue);
        }
        // Kinds 17 and 18 are also left without the color attribute.
        if (kind != (ElementKind4)18 && kind != (ElementKind4)17) {
            this.AddAttribute(element, RecordTableEnumerator.b("", key), GetColorName(shape));
        }
        // marginValue starts with one value and is replaced when adgw() is false, so this
        // attribute is always written with one of two values.
        string marginValue = RecordTableEnumerator.b("", key);
        if (!shape.Margins.adgw()) {
            marginValue = RecordTableEnumerator.b("", key);
        }
        this.AddAttribute(element, RecordTableEnumerator.b("", key), marginValue);
        if (shape.Margins.adgw()) {
            this.AddAttribute(element, RecordTableEnumerator.b("", key), GetFormulaText(shape));
            // The attribute value is the adhf() result concatenated with a second string.
            this.AddAttribute(element, RecordTableEnumerator.b("", key), shape.Margins.adhf() + RecordTableEnumerator.b("", key));
        }
        if (shape.HasGridlines) {
            this.AddQualifiedAttribute(element, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfd, RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Builds one asfe child of parent and fills it in a fixed order: type attribute,
    /// mode-dependent children, position, lock, frozen, kind markers, name, source, typed value,
    /// image, shape record, then at most one kind-specific writer.
    /// </summary>
    private void AddAttributeElement(XmlElement parent, ChartShape shape, CellValueSource source) {
        int key = 1;
        ElementKind4 kind = shape.Dock();
        XmlElement shapeElement = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        string typeName = GetTypeName(shape);
        this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), typeName);
        // Mode 0 gets two empty children (this one and the next), mode 1 gets only the next, and
        // other modes get neither.
        if (shape.Mode() == 0) {
            this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        }
        if (shape.Mode() == 0 || shape.Mode() == (AnchorKind2)1) {
            this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        }
        XmlElement positionElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        XmlNodeHelper.baye(positionElement, BuildPositionString(shape));
        // Lock and frozen children are written only when the flag is false, so a locked or frozen
        // shape adds nothing here.
        if (!shape.IsLocked()) {
            XmlElement lockElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
            XmlNodeHelper.baye(lockElement, RecordTableEnumerator.b("", key));
        }
        if (!shape.IsFrozen()) {
            XmlElement frozenElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
            XmlNodeHelper.baye(frozenElement, RecordTableEnumerator.b("", key));
        }
        // Kinds 16 and 17 skip both marker children, kinds 18 and 19 get only the first, and all
        // other kinds get both.
        if (kind != (ElementKind4)16 && kind != (ElementKind4)17) {
            XmlElement firstKindElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
            XmlNodeHelper.baye(firstKindElement, RecordTableEnumerator.b("", key));
            if (kind != (ElementKind4)18 && kind != (ElementKind4)19) {
                XmlElement secondKindElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
                XmlNodeHelper.baye(secondKindElement, RecordTableEnumerator.b("", key));
            }
        }
        if (shape.Name != null) {
            XmlElement nameElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
            XmlNodeHelper.baye(nameElement, shape.Name);
        }
        // Kind 19 is the only kind whose element gets no children from the value source.
        if (kind != (ElementKind4)19) {
            this.AppendChildElement(shapeElement, source);
        }
        if (kind == (ElementKind4)11) {
            this.WriteTypedValue(shapeElement, shape);
        }
        if (shape.ImageData() != null) {
            string imageName = RecordTableEnumerator.b("", key);
            // The image element name changes for kinds 7 and 19; its text is shape.Reference(),
            // not the image data.
            if (kind == (ElementKind4)7 || kind == (ElementKind4)19) {
                imageName = RecordTableEnumerator.b("", key);
            }
            XmlElement imageElement = this.AddQualifiedElement(shapeElement, RecordTableEnumerator.b("", key), imageName, asfe);
            XmlNodeHelper.baye(imageElement, shape.Reference());
        }
        WriteShapeRecord(shapeElement, shape);
        // At most one branch runs. For example, kind 17 reaches WritePageSetup, while kind 11 ends
        // after WriteShapeRecord.
        if (kind == (ElementKind4)20) {
            WriteStringList(shapeElement, shape);
        }
        else if (kind == (ElementKind4)16) {
            WriteSpanData(shapeElement, shape);
        }
        else if (kind == (ElementKind4)18) {
            WriteRecordData(shapeElement, shape);
        }
        else if (kind == (ElementKind4)12) {
            WriteOptionalValue(shapeElement, shape);
        }
        else if (kind == (ElementKind4)17) {
            WritePageSetup(shapeElement, shape);
        }
    }

    /// <summary>
    /// Reached only for kind 12; the cast throws InvalidCastException if the shape is not an
    /// ExtensionSettings. One child is written only when aojm() is true.
    /// </summary>
    private void WriteOptionalValue(XmlElement parent, ChartShape shape) {
        int key = 13;
        ExtensionSettings settings = (ExtensionSettings)shape;
        if (settings.aojm()) {
            XmlElement element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
            XmlNodeHelper.baye(element, RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Reached only for kind 17. Appends sibling children to parent in the order tfp, tfr, tfq,
    /// tfu, tft, each with text from ValueFormatter.anhq, then an optional child and a final one.
    /// </summary>
    private void WritePageSetup(XmlElement parent, ChartShape shape) {
        int key = 19;
        PageSetup2 pageSetup = (PageSetup2)shape;
        XmlElement element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.tfp()));
        element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.tfr()));
        element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.tfq()));
        element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.tfu()));
        element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        XmlNodeHelper.baye(element, ValueFormatter.anhq(pageSetup.tft()));
        // When tfs() is true a child is added with no text set; element is reassigned on the next
        // step either way.
        if (pageSetup.tfs()) {
            element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        }
        element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), asfe);
        // The final child always gets anhq(15), whatever the page setup holds.
        XmlNodeHelper.baye(element, ValueFormatter.anhq(15));
    }
}
