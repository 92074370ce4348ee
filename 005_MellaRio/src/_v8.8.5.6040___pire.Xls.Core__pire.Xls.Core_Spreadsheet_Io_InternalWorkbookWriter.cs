/*
 * Writes parts of a spreadsheet's XML through an XmlTextWriter. WriteCellElement and
 * WriteRowElement each open an element, add attributes from a cell's array-cell info or border
 * setting, and call WriteStyleElement for each style before ChildWriter writes the nested values.
 * WriteTextElement passes its text through StripFormulaPrefix before writing it, and
 * WriteInlineString writes text inside three nested elements. Each method closes every element it
 * opens, so the writer is left at the same depth it started at.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter5
{
    /// <summary>
    /// Writes one style element. asElement decides whether the text goes in a child element or in
    /// an attribute. When skipFixedKinds is true, the Gradient, Picture, Automatic and None kinds
    /// stop after the type attribute. For example, with skipFixedKinds true and kind Picture, the
    /// output is the start tag, an optional disabled attribute, the type attribute and then the
    /// close, with no text.
    /// </summary>
    private void WriteStyleElement(XmlTextWriter writer, ChildNode2 node, bool asElement, bool skipFixedKinds)
    {
        string typeName = null;
        string text = null;
        if (asElement)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",14));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",14));
        }
        // The extra attribute is written only for a disabled node, so an enabled node carries no
        // such attribute.
        if (!node.Enabled())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",14), RecordTableEnumerator.b("",14));
        }
        // The type name comes from the kind. In attribute mode, Gradient and Picture then replace
        // it with their own fixed strings.
        typeName = CodeTranslator.FormatPatternType(node.Kind());
        if (!asElement)
        {
            switch (node.Kind())
            {
                case ShapeKind.Gradient:
                    typeName = RecordTableEnumerator.b("",14);
                    break;
                case ShapeKind.Picture:
                    typeName = RecordTableEnumerator.b("",14);
                    break;
            }
        }
        writer.WriteAttributeString(RecordTableEnumerator.b("",14), typeName);
        text = node.GetText();
        if (skipFixedKinds)
        {
            if (node.Kind() == ShapeKind.Gradient || node.Kind() == ShapeKind.Picture
                || node.Kind() == ShapeKind.Automatic || node.Kind() == ShapeKind.None)
            {
                writer.WriteEndElement();
                return;
            }
        }
        else if (node.Kind() == ShapeKind.Automatic || node.Kind() == ShapeKind.None)
        {
            text = RecordTableEnumerator.b("",14);
        }
        // Null text, which is possible only when GetText returns null and no fixed string replaced
        // it, writes no text. The element is still closed below.
        if (text != null)
        {
            if (asElement)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("",14));
                writer.WriteString(text.ToString());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",14), text.ToString());
            }
        }
        writer.WriteEndElement();
    }

    private void WriteCellElement(XmlTextWriter writer, CellRecord11 cell, bool extended)
    {
        ArrayCell info = cell.GetArrayCell();
        if (extended)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",4));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",4));
        }
        // The full attribute set needs both the extended form and a customized cell. Every other
        // combination falls to the else branch.
        if (cell.IsCustomized() && extended)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",4), CodeTranslator.GetAltLabel(info.GetLabelKind()));
            writer.WriteAttributeString(RecordTableEnumerator.b("",4), CodeTranslator.GetAltLabel(info.GetRotation()));
            if (info.GetAutoKind() == 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), RecordTableEnumerator.b("",4));
            }
            if (info.GetAlignment().Kind() == AlignmentKind6.Custom)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), RecordTableEnumerator.b("",4));
            }
            if (info.GetMinorKind() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), CodeTranslator.ToText(info.GetMinorKind()));
            }
            if (info.GetContent().GetMaxKind() != ContentKind3.Automatic)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), RecordTableEnumerator.b("",4));
            }
            if (info.GetContent().GetMinKind() == ContentKind3.Automatic)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), RecordTableEnumerator.b("",4));
            }
            if (info.GetMajorKind() != 0)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), CodeTranslator.ToText(info.GetMajorKind()));
            }
        }
        else
        {
            // The else branch writes label kind and rotation only when they differ from 10 and 90.
            // For example, label kind 10 with rotation 45 writes only the rotation attribute.
            if (info.GetLabelKind() != 10)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), CodeTranslator.GetAltLabel(info.GetLabelKind()));
            }
            if (info.GetRotation() != 90)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("",4), CodeTranslator.GetAltLabel(info.GetRotation()));
            }
        }
        if (!info.IsVisible())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("",4), RecordTableEnumerator.b("",4));
        }
        // Both styles are written with skipFixedKinds set, so a style of a fixed kind adds only
        // its type attribute.
        this.WriteStyleElement(writer, info.GetFirstStyle(), extended, true);
        this.WriteStyleElement(writer, info.GetSecondStyle(), extended, true);
        if (extended)
        {
            if (info.GetAlignment().Kind() == AlignmentKind6.Custom)
            {
                ChildWriter.WriteElement(writer, info.GetAlignment().GetValue(), RecordTableEnumerator.b("",4));
            }
            if (info.GetContent().GetMinKind() == 0)
            {
                ChildWriter.WriteElement(writer, info.GetContent().GetMinValue(), RecordTableEnumerator.b("",4));
            }
            // The max-kind attribute above depends only on the max kind. The max value element
            // also requires the Custom alignment.
            if (info.GetAlignment().Kind() == AlignmentKind6.Custom && info.GetContent().GetMaxKind() != ContentKind3.Automatic)
            {
                ChildWriter.WriteElement(writer, info.GetContent().GetMaxValue(), RecordTableEnumerator.b("",4));
            }
            ChildWriter.WriteElement(writer, info.GetTitle(), RecordTableEnumerator.b("",4));
        }
        else
        {
            ChildWriter.WriteElement(writer, info.GetValue(), RecordTableEnumerator.b("",4));
        }
        writer.WriteEndElement();
    }

    private void WriteRowElement(XmlTextWriter writer, CellRecord11 cell)
    {
        // Styles are written first, in primary, secondary, tertiary order, and then their values
        // in the same order. The secondary style is gated by HasSecondaryStyle, but its value is
        // gated by a null check.
        BorderSetting setting = cell.GetBorderSetting();
        writer.WriteStartElement(RecordTableEnumerator.b("",16));
        this.WriteStyleElement(writer, setting.PrimaryStyle, false, false);
        if (setting.HasSecondaryStyle())
        {
            this.WriteStyleElement(writer, setting.SecondaryStyle, false, false);
        }
        this.WriteStyleElement(writer, setting.TertiaryStyle, false, false);
        ChildWriter.WriteElement(writer, setting.GetPrimaryValue(), RecordTableEnumerator.b("",16));
        if (setting.SecondaryStyle != null)
        {
            ChildWriter.WriteElement(writer, setting.GetSecondaryValue(), RecordTableEnumerator.b("",16));
        }
        ChildWriter.WriteElement(writer, setting.GetTertiaryValue(), RecordTableEnumerator.b("",16));
        writer.WriteEndElement();
    }

    private void WriteTextElement(XmlTextWriter writer, string text, bool isFormula)
    {
        if (isFormula)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",10));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("",10));
        }
        // The text goes through StripFormulaPrefix, so null comes out as an empty string and a
        // leading '=' is removed before writing.
        writer.WriteString(this.StripFormulaPrefix(text));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Prepares the formula by removing the first '=' character
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private string StripFormulaPrefix(string text)
    {
        // Null and empty input both yield an empty string, so callers never write null.
        if (text == null)
        {
            return "";
        }
        if (text.Length == 0)
        {
            return "";
        }
        // Only the first '=' is removed. "=A1+1" gives "A1+1", "==A1" gives "=A1", and "=" alone
        // gives "".
        if (text[0] == '=')
        {
            if (text.Length == 1)
            {
                return "";
            }
            return text.Substring(1);
        }
        // Text without a leading '=' that fails NameValidator.IsSafeText comes back wrapped in
        // bracket markers. The wrapped string is then written by WriteString like any other text.
        if (!NameValidator.IsSafeText(text))
        {
            return "[CDATA[[" + text + "]]";
        }
        return text;
    }

    private void WriteInlineString(XmlTextWriter writer, CellRecord11 cell, string text)
    {
        // Three nested elements are opened, the second one gets two fixed attributes, and the text
        // goes inside the innermost. They are closed innermost first, so the writer returns to its
        // starting depth.
        writer.WriteStartElement(RecordTableEnumerator.b("",7));
        writer.WriteStartElement(RecordTableEnumerator.b("",7));
        writer.WriteAttributeString(RecordTableEnumerator.b("",7), RecordTableEnumerator.b("",7));
        writer.WriteAttributeString(RecordTableEnumerator.b("",7), RecordTableEnumerator.b("",7));
        writer.WriteStartElement(RecordTableEnumerator.b("",7));
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
