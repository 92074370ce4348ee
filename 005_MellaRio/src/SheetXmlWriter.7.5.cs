/*
 * Writes spreadsheet cell records as XML through an XmlTextWriter, and a serialize flag picks
 * between two output forms of the same data. WriteCell opens one element per record and adds
 * attributes from the record's content. It then calls WriteField twice and appends values through
 * CellSerializer. WriteSection writes a section's fields in the order first, optional middle,
 * last, followed by their values. WriteTextElement runs text through NormalizeText before writing
 * it, and WriteWrappedValue nests a value inside row, c and v elements; every method closes each
 * element it opens, so callers can nest these calls inside their own open elements.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml;
using Spire.License;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using MellaRio.Core.Spreadsheet.Graph;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Base.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Base.Reliability;
using MellaRio.Core.Spreadsheet.Collections;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.ConstrainedExecution;
using MellaRio.Core;

partial class SheetXmlWriter
{
    /// <summary>
    /// Internal method, that serializes the field specified.
    /// </summary>
    private void WriteField(XmlTextWriter writer, CellValue2 arrayFormula, bool serialize, bool isDefTag)
    {
        // The serialize flag picks the element name, so the same field produces "f" in one form
        // and a different element in the other.
        if (serialize)
            writer.WriteStartElement("f");
        else
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9));
        // A field that is not active gets one extra attribute; active fields skip it.
        if (!arrayFormula.IsActive())
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9));
        // The type attribute starts as the text of the field's value type. In the non-serialize
        // form, Numeric and Boolean swap this for fixed strings, and every other kind keeps the
        // converted text.
        var value = ValueConverter2.ToText(arrayFormula.ValueType());
        if (!serialize)
        {
            switch (arrayFormula.ValueType())
            {
                case FieldKind.Numeric:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9);
                    break;
                case FieldKind.Boolean:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9);
                    break;
            }
        }
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9), value);
        var exp = arrayFormula.Text();
        // When isDefTag is true, as WriteCell passes it, Numeric, Boolean, Empty and Null fields
        // close right after the type attribute and write no expression. Otherwise an Empty or Null
        // field replaces its expression with a fixed string, so something is written even when
        // Text() returned null.
        if (isDefTag)
        {
            if (arrayFormula.ValueType() == FieldKind.Numeric || arrayFormula.ValueType() == FieldKind.Boolean
                || arrayFormula.ValueType() == FieldKind.Empty || arrayFormula.ValueType() == FieldKind.Null)
            {
                writer.WriteEndElement();
                return;
            }
        }
        else if (arrayFormula.ValueType() == FieldKind.Empty || arrayFormula.ValueType() == FieldKind.Null)
        {
            exp = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9);
        }
        // A null expression writes nothing further. In the serialize form the expression becomes
        // the text of a child element; in the other form it becomes a "ref" attribute. That
        // attribute is still legal here because no child content has been written yet.
        if (exp != null)
        {
            if (serialize)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9));
                writer.WriteString(exp.ToString());
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttributeString("ref", exp.ToString());
            }
        }
        // Closes the element opened at the top on the normal path; the early return above closes
        // it itself.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Internal method, that serializes the cell record specified.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, CellRecord record, bool serialize)
    {
        // The content is read once and feeds every attribute and child written below.
        CellContent content = record.GetContent();
        if (serialize)
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
        else
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));

        // Extended attributes are only written in the serialize form. Every other case, including
        // records that have extended attributes but are not being serialized, takes the else
        // branch. There, values equal to 10 and 90 are left out: primary 10 with secondary 45
        // writes only the second attribute.
        if (record.HasExtendedAttributes() && serialize)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), ValueConverter2.FromNumber(content.GetPrimaryValue()));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), ValueConverter2.FromNumber(content.GetSecondaryValue()));
            // A mode of 0, a Defined token, a target kind other than Linked, and a Linked source
            // kind each add one fixed flag attribute.
            if (content.GetMode() == 0)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            if (content.GetToken().GetKind() == TokenKind.Defined)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            // Style and alignment are only written when they are nonzero.
            if (content.GetStyle() != 0)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), ValueConverter2.ToText(content.GetStyle()));
            if (content.GetReference().GetTargetKind() != ReferenceKind.Linked)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            if (content.GetReference().GetSourceKind() == ReferenceKind.Linked)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            if (content.GetAlignment() != 0)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), ValueConverter2.ToText(content.GetAlignment()));
        }
        else
        {
            if (content.GetPrimaryValue() != 10)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), ValueConverter2.FromNumber(content.GetPrimaryValue()));
            if (content.GetSecondaryValue() != 90)
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), ValueConverter2.FromNumber(content.GetSecondaryValue()));
        }

        // All attributes must be written before the WriteField calls below open child elements,
        // because XmlTextWriter rejects attributes once element content has started.
        if (!content.IsVisible())
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));

        // Both fields are written with isDefTag true. Numeric, Boolean, Empty and Null fields
        // therefore carry only their type and no expression.
        WriteField(writer, content.GetFirstField(), serialize, true);
        WriteField(writer, content.GetSecondField(), serialize, true);

        // The serialize form writes token data for a Defined token, and source data when the
        // source kind is the enum's zero value. It writes target data only when the token is
        // Defined and the target is not Linked, and it always writes the extension. The other form
        // writes only the summary.
        if (serialize)
        {
            if (content.GetToken().GetKind() == TokenKind.Defined)
                CellSerializer.WriteValue(writer, content.GetToken().GetData(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            if (content.GetReference().GetSourceKind() == default(ReferenceKind))
                CellSerializer.WriteValue(writer, content.GetReference().GetSourceData(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            if (content.GetToken().GetKind() == TokenKind.Defined && content.GetReference().GetTargetKind() != ReferenceKind.Linked)
                CellSerializer.WriteValue(writer, content.GetReference().GetTargetData(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
            CellSerializer.WriteValue(writer, content.GetExtension(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
        }
        else
        {
            CellSerializer.WriteValue(writer, content.GetSummary(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 10));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Internal method, that serializes the section of the record specified.
    /// </summary>
    private void WriteSection(XmlTextWriter writer, CellRecord record)
    {
        // Sections always use the non-serialize form with isDefTag false. Expressions therefore
        // become "ref" attributes, and Empty or Null fields get the fixed expression.
        Section2 section = record.GetSection();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13));
        WriteField(writer, section.FirstField, false, false);
        // The middle field is written when HasMiddleField() is true, while its value further down
        // depends on MiddleField being non-null; these are two separate checks.
        if (section.HasMiddleField())
            WriteField(writer, section.MiddleField, false, false);
        WriteField(writer, section.LastField, false, false);
        // Values are appended only after all fields, keeping each field's values in the same order
        // as the fields.
        CellSerializer.WriteValue(writer, section.GetLeading(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13));
        if (section.MiddleField != null)
            CellSerializer.WriteValue(writer, section.GetMiddle(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13));
        CellSerializer.WriteValue(writer, section.GetTrailing(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Internal method, that writes the normalized text specified as an element.
    /// </summary>
    private void WriteTextElement(XmlTextWriter writer, string text, bool serialize)
    {
        if (serialize)
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 1));
        else
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 1));
        // The text is normalized before writing, so a null input produces an empty element.
        writer.WriteString(NormalizeText(text));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Normalizes an expression string. Null becomes empty, and an empty string or a lone "="
    /// becomes a fixed string. A leading '=' is stripped, so "=A1+1" becomes "A1+1", and the result
    /// is not checked for quotes. Text that is already quoted is returned unchanged, and anything
    /// else is wrapped between two copies of the fixed string.
    /// </summary>
    private string NormalizeText(string exp)
    {
        if (exp == null)
            return "";
        if (exp.Length == 0)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 2);
        if (exp[0] == '=')
        {
            if (exp.Length == 1)
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 2);
            return exp.Substring(1);
        }

        if (TextHelper.IsQuoted(exp))
            return exp;

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 2) + exp + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 2);
    }

    /// <summary>
    /// Internal method, that writes the value specified wrapped in a row and a cell.
    /// </summary>
    private void WriteWrappedValue(XmlTextWriter writer, CellRecord table, string value)
    {
        // The value becomes the text of v inside c inside row, with fixed r and t attributes. The
        // three WriteEndElement calls close v, c and row in reverse order of opening.
        writer.WriteStartElement("row");
        writer.WriteStartElement("c");
        writer.WriteAttributeString("r", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 3));
        writer.WriteAttributeString("t", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 3));
        writer.WriteStartElement("v");
        writer.WriteString(value);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
