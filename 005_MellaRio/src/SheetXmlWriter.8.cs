/*
 * Turns one spreadsheet control record into a shape element appended to the root of Document and
 * fills it according to the record's kind. WriteDocument creates the shape, lets WriteElement and
 * WriteCell set its attributes, adds option, state and lock children, and then hands off to
 * AddChildElement. AddChildElement builds a data element in the extension namespace with common
 * flags, the binding and linked cell, and then one kind-specific section. Children are appended in
 * call order, so reordering calls changes the element order in the output.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Each call appends a new shape under the document root, so calling it twice for one record
    /// writes two shapes.
    /// </summary>
    private void WriteDocument(RecordBase record)
    {
        RecordKind3 kind = record.GetKind();
        XmlElement shapeElement = AddElement(Document.DocumentElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
        WriteElement(shapeElement, record);
        WriteCell(shapeElement, record);
        // The options child is written only when the record's options are enabled, carrying their
        // primary value as invariant text and their secondary value resolved to a name.
        if (record.GetOptions().IsEnabled())
        {
            XmlElement optionsElement = AddElement(shapeElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
            AddAttribute(optionsElement, RecordTableEnumerator.b("", 15), CodeMapper.ToInvariantString(record.GetOptions().GetPrimaryValue()));
            AddAttribute(optionsElement, RecordTableEnumerator.b("", 15), CodeMapper.ResolveName(record.GetOptions().GetSecondaryValue()));
        }
        // Only check boxes and comments get the state child, and its three attributes are fixed
        // values that do not depend on the record.
        if (kind == RecordKind3.CheckBox || kind == RecordKind3.Comment)
        {
            XmlElement stateElement = AddElement(shapeElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace);
            AddAttribute(stateElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            AddAttribute(stateElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
            AddAttribute(stateElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }
        // The lock child lives in the relationship namespace, unlike the shape's other children,
        // and its first attribute is qualified with the main namespace.
        XmlElement lockElement = AddElement(shapeElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), relationshipNamespace);
        AddQualifiedAttribute(lockElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), mainNamespace, RecordTableEnumerator.b("", 15));
        AddAttribute(lockElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        // These five kinds get one extra fixed attribute on the lock child; check boxes, comments
        // and labels do not.
        if (kind == RecordKind3.Button || kind == RecordKind3.DropDown || kind == RecordKind3.Spinner
            || kind == RecordKind3.ScrollBar || kind == RecordKind3.ListBox)
        {
            AddAttribute(lockElement, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }
        // The binding handler is built from the finished shape before the data element exists, and
        // it is used only for kinds other than Label.
        BindingHandler handler = CreateBindingHandler(shapeElement, record);
        AddChildElement(shapeElement, record, handler);
    }

    /// <summary>
    /// Sets the shape's attributes; name, alias and border are written only when present, so a
    /// record without them still gets the style, size, fill and any kind-specific attributes.
    /// </summary>
    private void WriteElement(XmlElement element, RecordBase record)
    {
        RecordKind3 kind = record.GetKind();
        string name = GetSafeName(record);
        if (name != null)
        {
            AddAttribute(element, RecordTableEnumerator.b("", 17), name);
        }
        string alias = GetSafeAlias(record);
        if (alias != null)
        {
            AddQualifiedAttribute(element, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), relationshipNamespace, alias);
        }
        AddAttribute(element, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        CellBorder border = record.GetBorder();
        if (border != null)
        {
            AddAttribute(element, RecordTableEnumerator.b("", 17), border.ToText());
        }
        // The size text comes from BuildSheetSizeSpec for every kind.
        AddAttribute(element, RecordTableEnumerator.b("", 17), BuildSheetSizeSpec(record));
        // A button gets a fixed qualified attribute, spinners and scroll bars get nothing here,
        // and every other kind gets a state attribute whose value depends on its linked object.
        if (kind == RecordKind3.Button)
        {
            AddQualifiedAttribute(element, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), relationshipNamespace, RecordTableEnumerator.b("", 17));
        }
        else if (kind != RecordKind3.Spinner && kind != RecordKind3.ScrollBar)
        {
            // The null test comes first so that IsActive is never called on a missing linked
            // object; a missing or inactive object picks the second value.
            string state = record.GetLinkedObject() != null && record.GetLinkedObject().IsActive()
                ? RecordTableEnumerator.b("", 17)
                : RecordTableEnumerator.b("", 17);
            AddAttribute(element, RecordTableEnumerator.b("", 17), state);
        }
        // Spinners and scroll bars are the only kinds written without a number format attribute.
        if (kind != RecordKind3.Spinner && kind != RecordKind3.ScrollBar)
        {
            AddAttribute(element, RecordTableEnumerator.b("", 17), GetNumberFormat(record));
        }
        // The fill mode attribute is always written, with its value chosen by whether the options
        // are enabled.
        string fillMode = record.GetOptions().IsEnabled()
            ? RecordTableEnumerator.b("", 17)
            : RecordTableEnumerator.b("", 17);
        AddAttribute(element, RecordTableEnumerator.b("", 17), fillMode);
        if (record.GetOptions().IsEnabled())
        {
            AddAttribute(element, RecordTableEnumerator.b("", 17), GetFormula(record));
            // The percentage is joined to a fixed suffix, so a percentage of 50 gives the text 50
            // followed by that suffix.
            AddAttribute(element, RecordTableEnumerator.b("", 17), string.Concat(record.GetOptions().GetPercentage(), RecordTableEnumerator.b("", 17)));
        }
        // A locked record gets one more fixed qualified attribute in the relationship namespace.
        if (record.IsLocked)
        {
            AddQualifiedAttribute(element, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), relationshipNamespace, RecordTableEnumerator.b("", 17));
        }
    }

    /// <summary>
    /// Builds the record's data element with its type name, alignment flags, layout, auto flags,
    /// macro, binding, checked state, linked cell and common data, then a section chosen by kind.
    /// </summary>
    private void AddChildElement(XmlElement parent, RecordBase record, BindingHandler handler)
    {
        string linkName = null;
        RecordKind3 kind = record.GetKind();
        XmlElement dataElement = AddElement(parent, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
        string typeName = GetObjectTypeName(record);
        AddAttribute(dataElement, RecordTableEnumerator.b("", 0), typeName);
        // FreeFloating adds two empty marker elements, Move adds only the second, and any other
        // alignment adds neither.
        if (record.GetAlignment() == Alignment.FreeFloating)
        {
            AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
        }
        if (record.GetAlignment() == Alignment.FreeFloating || record.GetAlignment() == Alignment.Move)
        {
            AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
        }
        XmlElement anchorElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
        XmlHelper.SetInnerText(anchorElement, BuildCellLayout(record));
        // The auto-fill and auto-line elements are written only when the feature is off, so their
        // absence means on.
        if (!record.IsAutoFill())
        {
            XmlElement autoFillElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
            XmlHelper.SetInnerText(autoFillElement, RecordTableEnumerator.b("", 0));
        }
        if (!record.IsAutoLine())
        {
            XmlElement autoLineElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
            XmlHelper.SetInnerText(autoLineElement, RecordTableEnumerator.b("", 0));
        }
        // List boxes and scroll bars skip both fixed elements, while spinners and labels get the
        // first but not the second.
        if (kind != RecordKind3.ListBox && kind != RecordKind3.ScrollBar)
        {
            XmlElement firstElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
            XmlHelper.SetInnerText(firstElement, RecordTableEnumerator.b("", 0));
            if (kind != RecordKind3.Spinner && kind != RecordKind3.Label)
            {
                XmlElement secondElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
                XmlHelper.SetInnerText(secondElement, RecordTableEnumerator.b("", 0));
            }
        }
        // The macro element is added only when a macro name is set, with that name as its text.
        if (record.GetMacroName() != null)
        {
            XmlElement macroElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), extensionNamespace);
            XmlHelper.SetInnerText(macroElement, record.GetMacroName());
        }
        if (kind != RecordKind3.Label)
        {
            WriteBinding(dataElement, handler);
        }
        // Only check boxes write a checked state.
        if (kind == RecordKind3.CheckBox)
        {
            WriteCheckedState(dataElement, record);
        }
        // The linked cell element takes a default name, replaced for buttons and labels, with the
        // cell address as its text.
        if (record.GetLinkedCell() != null)
        {
            linkName = RecordTableEnumerator.b("", 0);
            if (kind == RecordKind3.Button || kind == RecordKind3.Label)
            {
                linkName = RecordTableEnumerator.b("", 0);
            }
            XmlElement linkElement = AddElement(dataElement, RecordTableEnumerator.b("", 0), linkName, extensionNamespace);
            XmlHelper.SetInnerText(linkElement, record.GetLinkedCellAddress());
        }
        // Common data follows the linked cell for every kind, before any kind-specific section.
        WriteCommonData(dataElement, record);
        // Check boxes, buttons and labels have no case here, so their data element ends after the
        // common data.
        switch (kind)
        {
            case RecordKind3.DropDown:
                WriteDropDownData(dataElement, record);
                break;
            case RecordKind3.ListBox:
                WriteListData(dataElement, record);
                break;
            case RecordKind3.Spinner:
                WriteSpinnerData(dataElement, record);
                break;
            case RecordKind3.Comment:
                WriteConditionalSection(dataElement, record);
                break;
            case RecordKind3.ScrollBar:
                WritePageSetup(dataElement, record);
                break;
        }
    }

    /// <summary>
    /// Adds a fixed visible marker only when the comment is visible; a hidden comment adds nothing.
    /// </summary>
    private void WriteConditionalSection(XmlElement parent, RecordBase record)
    {
        // The cast assumes the record is a CommentSource, which holds because this is reached only
        // from the Comment case; any other record type would throw an InvalidCastException.
        CommentSource comment = (CommentSource)record;
        if (comment.IsVisible())
        {
            XmlElement visibleElement = AddElement(parent, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), extensionNamespace);
            XmlHelper.SetInnerText(visibleElement, RecordTableEnumerator.b("", 16));
        }
    }

    /// <summary>
    /// Writes the scroll bar's value, minimum, maximum, increment and page size as invariant text,
    /// in that fixed order.
    /// </summary>
    private void WritePageSetup(XmlElement parent, RecordBase record)
    {
        // The cast relies on the ScrollBar case passing only MergeRecord instances; any other
        // record type would throw an InvalidCastException.
        MergeRecord scrollRecord = (MergeRecord)record;
        XmlElement element = AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        XmlHelper.SetInnerText(element, CodeMapper.ToInvariantString(scrollRecord.GetValue()));
        element = AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        XmlHelper.SetInnerText(element, CodeMapper.ToInvariantString(scrollRecord.GetMinimum()));
        element = AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        XmlHelper.SetInnerText(element, CodeMapper.ToInvariantString(scrollRecord.GetMaximum()));
        element = AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        XmlHelper.SetInnerText(element, CodeMapper.ToInvariantString(scrollRecord.GetIncrement()));
        element = AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        XmlHelper.SetInnerText(element, CodeMapper.ToInvariantString(scrollRecord.GetPageSize()));
        // A horizontal scroll bar gets an extra empty marker element, and a vertical one gets
        // none.
        if (scrollRecord.IsHorizontal())
        {
            AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        }
        // The last element always holds the constant 15 as invariant text, whatever the record
        // contains.
        element = AddElement(parent, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), extensionNamespace);
        XmlHelper.SetInnerText(element, CodeMapper.ToInvariantString(15));
    }
}
