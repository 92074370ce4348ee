/*
 * Reads XML elements into a CellRecord4: a sheet color, a cell format kept in the layout's column
 * buffer, and data validation rules with their formulas and ranges. Each method expects the reader
 * on its start element. It walks the child elements up to the matching end element, picks a branch
 * by comparing the local name with strings from RecordTableEnumerator.b, skips anything it does
 * not match, and consumes the end element so the caller carries on after it. ReadDataValidation
 * passes formula children to ReadFormulaGroup, which calls ReadFormula or ReadCellValues. Both
 * return a four-slot string array: slot 0 holds the formula, slot 1 a reference, and slot 3 a
 * string set when the array is created.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
    #region ReadSheetColor/ReadCellFormat

    /// <summary>
    /// The parsed color is stored in the layout format only when it is not empty and the layout
    /// alignment is AlignmentKind.Custom; otherwise it is dropped and the record is unchanged.
    /// </summary>
    private void ReadSheetColor(System.Xml.XmlTextReader reader, CellRecord4 record)
    {
        int key = 11;
        // An empty element has no end tag, so running Read and then ReadEndElement on it would
        // consume the siblings that follow; skipping it and returning keeps the reader in step.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions; other
            // non-element nodes such as text are skipped, so each branch below sees only elements
            // and the loop stops at the parent's end tag.
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ColorRecord color = ColorParser.Parse(reader, new FormulaOptions());
                if (!color.IsEmpty() && record.GetSettings().GetLayout().GetAlignment() == AlignmentKind.Custom)
                    record.GetSettings().GetLayout().GetFormat().Color = color;
            }
            else
                reader.Skip();
        }
        // Consumes the parent's closing tag; XmlReader throws if the reader is not on an end
        // element here.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads the format children into the CellFormat4 held by the layout's column buffer.
    /// </summary>
    private void ReadCellFormat(System.Xml.XmlTextReader reader, CellRecord4 record)
    {
        int key = 17;
        ColumnBuffer buffer = record.GetSettings().GetLayout().GetColumnBuffer();
        // The format is created before the empty-element check, so even an empty element leaves a
        // format attached, and an existing format is reused, so repeated format elements add to
        // the same object.
        if (buffer.GetFormat() == null)
            buffer.SetFormat(new CellFormat4());
        CellFormat4 format = buffer.GetFormat();
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string kind = this.ReadValueAttribute(reader);
                if (kind != null)
                    format.SetKind(ValueConverter2.ParseKind(kind));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string style = this.ReadValueAttribute(reader);
                if (style != null)
                    format.SetStyle(ValueConverter2.ParseStyle(style));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string first = this.ReadValueAttribute(reader);
                // Unlike kind and style, each of the three flags is set whether or not the
                // attribute value is null, from an inequality test against a fixed string.
                format.SetFirstFlag(first != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string second = this.ReadValueAttribute(reader);
                format.SetSecondFlag(second != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string third = this.ReadValueAttribute(reader);
                format.SetThirdFlag(third != RecordTableEnumerator.b("", key));
            }
            else
                reader.Skip();
        }
        reader.ReadEndElement();
    }
    #endregion //ReadSheetColor/ReadCellFormat

    #region ReadDataValidation and its formulas

    /// <summary>
    /// Starts from the current validation when the record already has a validations collection,
    /// otherwise adds one. A matching child can start a new rule through AddValidation, and the
    /// children after it apply to that rule. Formula and range children are read only when they are
    /// not empty; empty ones fall through to Skip.
    /// </summary>
    private void ReadDataValidation(System.Xml.XmlTextReader reader, CellRecord4 record)
    {
        int key = 13;
        DataValidationRule rule = null;
        if (record.GetValidations() != null)
            rule = record.GetCurrentValidation();
        else
            rule = record.AddValidation();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string kind = this.ReadValueAttribute(reader);
                if (kind == RecordTableEnumerator.b("", key))
                    rule = record.AddValidation();
                else
                    rule = record.GetCurrentValidation();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string type = this.ReadValueAttribute(reader);
                if (type != null)
                    rule.SetType(ValueConverter2.ParseType(type));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string op = this.ReadValueAttribute(reader);
                if (op != null)
                    rule.SetOperator(ValueConverter2.ParseOperator(op));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                string[] firstFormulas = this.ReadFormulaGroup(reader);
                // Tries slot 0 first, then slot 1 if the setter throws; if that also throws, the
                // error is swallowed and the rule keeps its earlier first formula. Both indexes
                // exist because each path through ReadFormulaGroup returns a four-element array.
                try
                {
                    if (firstFormulas[0] != null)
                        rule.SetFirstFormula(firstFormulas[0]);
                }
                catch
                {
                    try
                    {
                        if (firstFormulas[1] != null)
                            rule.SetFirstFormula(firstFormulas[1]);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // Same fallback as the first formula: slot 0, then slot 1, and any second failure
                // is ignored.
                string[] secondFormulas = this.ReadFormulaGroup(reader);
                try
                {
                    if (secondFormulas[0] != null)
                        rule.SetSecondFormula(secondFormulas[0]);
                }
                catch
                {
                    try
                    {
                        if (secondFormulas[1] != null)
                            rule.SetSecondFormula(secondFormulas[1]);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string errorStyle = this.ReadValueAttribute(reader);
                if (errorStyle != null)
                    rule.SetErrorStyle(ValueConverter2.ParseStyle(errorStyle));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string allowBlank = this.ReadValueAttribute(reader);
                // The allow-blank setting changes only when the attribute is present, and then
                // takes the result of an inequality test against a fixed string.
                if (allowBlank != null)
                    rule.SetAllowBlank(allowBlank != RecordTableEnumerator.b("", key));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
            {
                // ReadRecordValues fills the rule's own range collection from this element's
                // children.
                this.ReadRecordValues(reader, rule.GetRanges());
            }
            else
                reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Callers check for an empty element first, since this method calls Read straight away. Empty
    /// and non-element children are skipped.
    /// </summary>
    private string[] ReadFormulaGroup(System.Xml.XmlTextReader reader)
    {
        int key = 3;
        string[] values = new string[4];
        values[3] = RecordTableEnumerator.b("", key);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key)
                || reader.LocalName == RecordTableEnumerator.b("", key)
                || reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The whole array is replaced by ReadFormula's result, so anything gathered from
                // earlier children is lost, and later children write into the new array.
                values = this.ReadFormula(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key)
                || reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // ReadCellValues is given the current array and may write into it; its return
                // value becomes slot 0.
                values[0] = this.ReadCellValues(reader, values);
            }
            else
                reader.Skip();
        }
        reader.ReadEndElement();
        return values;
    }

    private string[] ReadFormula(System.Xml.XmlTextReader reader)
    {
        int key = 16;
        string formula = null;
        string reference = null;
        string[] values = new string[4];
        values[3] = RecordTableEnumerator.b("", key);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return values;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                string text = reader.ReadElementString();
                // The text is wrapped in a fixed prefix and suffix only when it does not start
                // with '(' or '{', contains no '!' and contains a comma. For example, "A1,B2" is
                // wrapped, while "Sheet1!A1,B2" and "(A1,B2)" are left as they are.
                if (text[0] != '(' && text.IndexOf('!') == -1 && text.IndexOf(',') != -1 && text[0] != '{')
                    text = RecordTableEnumerator.b("", key) + text + RecordTableEnumerator.b("", key);
                formula = text;
                // If a fixed substring appears anywhere in the formula, the first four characters
                // are removed, so a ten-character formula becomes six characters.
                if (formula.IndexOf(RecordTableEnumerator.b("", key)) != -1)
                    formula = formula.Substring(4);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key)
                || reader.LocalName == RecordTableEnumerator.b("", key))
            {
                reference = this.ReadCellValues(reader, values);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // Reading the reference this way also replaces the slot 3 string with a different
                // fixed string.
                reference = this.ReadRecordText(reader);
                values[3] = RecordTableEnumerator.b("", key);
            }
            else
                reader.Skip();
        }
        reader.ReadEndElement();
        // The formula and reference are stored only after the end tag is consumed; if neither
        // child appeared, both slots stay null, and the null checks in ReadDataValidation then
        // leave the rule unchanged.
        values[0] = formula;
        values[1] = reference;
        return values;
    }
    #endregion //ReadDataValidation and its formulas
}
