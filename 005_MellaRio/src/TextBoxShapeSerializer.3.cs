/*
 * Serializes a text box shape, with its anchor, properties, optional style references and rich
 * text, as drawing XML through an XmlWriter. WriteShapeXml checks its inputs, picks a namespace
 * string once and passes it down. It then writes, in a fixed child order, the two cell anchors,
 * non-visual properties, shape properties, optional style references and the text body.
 * WriteTextBody builds the body from the shape's rich text, and WriteParagraphs turns formatting
 * runs into runs and paragraphs whose font attributes come from WriteFontProperties. A text field
 * holding a linked cell's text can be written ahead of the runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Derives from ShapeDrawingWriter and reuses its transform, non-visual property, shape-tree and
/// shape-property writers.
/// </summary>
internal class TextBoxShapeSerializer : ShapeDrawingWriter {
    /// <summary>
    /// A null writer or holder throws ArgumentNullException; a shape that is null or not an
    /// XlsTextBoxShape throws ArgumentOutOfRangeException, because the `as` cast yields null in
    /// both cases.
    /// </summary>
    public override void WriteShapeXml(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsShape A_1, WorksheetDataHolder A_2, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection A_3) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        if (A_2 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));
        }

        var textBoxShape = A_1 as MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape;
        if (textBoxShape == null) {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
        }

        // The holder's package is used only to write the shape properties further down.
        ChartContext chartData = A_2.Package;
        string string0;
        // The namespace string depends on whether the shape's parent collection has a worksheet,
        // and every element below is written in that namespace.
        if (A_1.ParentShapes.Worksheet != null) {
            string0 = RecordTableEnumerator.b("", 4);
        } else {
            string0 = RecordTableEnumerator.b("", 4);
        }

        var xlsWorksheet = A_1.Worksheet as MellaRio.Core.Spreadsheet.XlsWorksheet;
        // Only a shape on an XlsWorksheet gets the extra attribute from GetEditAs here and the
        // trailing empty element before the anchor closes.
        if (xlsWorksheet != null) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 4), string0);
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 4), GetEditAs(A_1));
        } else {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 4), string0);
        }

        // The first anchor uses the left column and top row with their offsets, and the second
        // uses the right column and bottom row.
        WriteCellAnchor(A_0, RecordTableEnumerator.b("", 4), A_1.LeftColumn, A_1.LeftColumnOffset, A_1.TopRow, A_1.TopRowOffset, xlsWorksheet, string0);
        WriteCellAnchor(A_0, RecordTableEnumerator.b("", 4), A_1.RightColumn, A_1.RightColumnOffset, A_1.BottomRow, A_1.BottomRowOffset, xlsWorksheet, string0);
        // Opens the shape element that the next calls fill and that the first WriteEndElement
        // below closes.
        A_0.WriteStartElement(RecordTableEnumerator.b("", 4), string0);
        // Passes the text lock flag with true as the default value, and the formula link on the
        // next line with null as the comparison value.
        WorkbookXmlSerializer.WriteBoolAttribute(A_0, RecordTableEnumerator.b("", 4), textBoxShape.IsTextLocked, true);
        WorkbookXmlSerializer.WriteStringAttributeIfChanged(A_0, RecordTableEnumerator.b("", 4), textBoxShape.FormulaLink, null);
        WriteTextBoxNonVisualProperties(A_0, textBoxShape, A_2, string0);
        WriteTextBoxShapeProperties(A_0, textBoxShape, chartData, A_2.Relations, string0);
        // Style references are written only when the shape says it has style properties, so shapes
        // without them get no such element.
        if (textBoxShape.HasStyleProperties) {
            WriteStyleProperties(A_0, textBoxShape, string0);
        }

        // The text body is written last inside the shape element, after its properties.
        WriteTextBody(A_0, string0, textBoxShape);
        A_0.WriteEndElement();
        if (xlsWorksheet != null) {
            A_0.WriteElementString(RecordTableEnumerator.b("", 4), string0, string.Empty);
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Wraps one style reference per entry of StyleProperties, in the dictionary's enumeration
    /// order; keys are not written, only the values.
    /// </summary>
    private void WriteStyleProperties(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape A_1, string A_2) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
        }

        if (A_1 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("", 10), A_2);
        foreach (KeyValuePair<string, ChartColorSource> key in A_1.StyleProperties) {
            WriteStyleReference(A_0, key.Value, RecordTableEnumerator.b("", 10));
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Names the element after the color source and gives it an index attribute. It then calls
    /// WriteColor once for each form that is set (scheme name, color type other than None, hex
    /// value), so a source with several forms set produces several color children.
    /// </summary>
    private void WriteStyleReference(XmlWriter A_0, ChartColorSource A_1, string A_2) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 8));
        }

        A_0.WriteStartElement(A_1.GetElementName(), A_2);
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 8), A_1.GetIndex().ToString());
        if (A_1.GetSchemeColorName() != string.Empty) {
            ChartSerializerCommon.WriteColor(A_0, A_1, RecordTableEnumerator.b("", 8));
        }

        if (A_1.GetColorType() != ChartColorType.None) {
            ChartSerializerCommon.WriteColor(A_0, A_1, RecordTableEnumerator.b("", 8));
        }

        if (A_1.GetHexColor() != string.Empty) {
            ChartSerializerCommon.WriteColor(A_0, A_1, RecordTableEnumerator.b("", 8));
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// The transform comes from Coordinates2007 and is followed by an empty shape tree and then the
    /// base class's shape properties, in that order inside one wrapper element.
    /// </summary>
    private void WriteTextBoxShapeProperties(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape A_1, ChartContext A_2, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection A_3, string A_4) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        if (A_1 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("", 0), A_4);
        var rectangle = A_1.Coordinates2007;
        ShapeDrawingWriter.WriteShapeTransform(A_0, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, A_1);
        WriteEmptyShapeTree(A_0);
        WriteShapeProperties(A_0, A_1, A_2, A_3);
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Inside one wrapper, the base class writes the common non-visual part, followed by a nested
    /// element carrying a single fixed attribute.
    /// </summary>
    private void WriteTextBoxNonVisualProperties(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape A_1, WorksheetDataHolder A_2, string A_3) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        }

        if (A_1 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("", 18), A_3);
        base.WriteNonVisualProperties(A_0, A_1, A_2, A_3);
        A_0.WriteStartElement(RecordTableEnumerator.b("", 18), A_3);
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Public and typed on TextBoxShapeBase, so any text box shape can use it. A RichText that is
    /// not a RichTextString throws InvalidCastException on the cast; a null one passes the cast and
    /// is rejected by WriteBodyProperties.
    /// </summary>
    public static void WriteTextBody(System.Xml.XmlWriter A_0, string A_1, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_2) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        }

        if (A_2 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));
        }

        var richTextString = (MellaRio.Core.Spreadsheet.RichTextString)A_2.RichText;
        A_0.WriteStartElement(RecordTableEnumerator.b("", 18), A_1);
        // The body properties, the list style and then the paragraphs are written in that order as
        // children of the body element.
        WriteBodyProperties(A_0, richTextString, A_2);
        WriteListStyle(A_0, richTextString);
        WriteParagraphs(A_0, richTextString, A_2);
        A_0.WriteEndElement();
    }

    /// <summary>
    /// A null rich text throws ArgumentNullException only after the writer check, through the final
    /// throw.
    /// </summary>
    private static void WriteBodyProperties(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.RichTextString A_1, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_2) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        if (A_1 != null) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            // Attributes kept in UnknownBodyProperties are written back verbatim by key and value
            // before the rotation and alignment attributes are added.
            Dictionary<string, string> unknownBodyProperties = A_2.UnknownBodyProperties;
            if (unknownBodyProperties != null && unknownBodyProperties.Count > 0) {
                using (Dictionary<string, string>.Enumerator enumerator = unknownBodyProperties.GetEnumerator()) {
                    while (enumerator.MoveNext()) {
                        KeyValuePair<string, string> current = enumerator.Current;
                        A_0.WriteAttributeString(current.Key, current.Value);
                    }
                }
            }

            WriteTextRotation(A_0, A_2);
            WriteVerticalAlignment(A_0, A_2);
            A_0.WriteEndElement();
            return;
        }

        throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
    }

    /// <summary>
    /// Writes the alignment only when it is not Top. The value is the name of the XLSXCommentVAlign
    /// member with the same numeric value, so the two enums must stay numerically aligned.
    /// </summary>
    private static void WriteVerticalAlignment(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_1) {
        if (A_1.VAlignment != MellaRio.CommentVAlignType.Top) {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 13), ((MellaRio.XLSXCommentVAlign)A_1.VAlignment).ToString());
        }
    }

    /// <summary>
    /// Writes the rotation only when it is not LeftToRight, naming it through XLSXTextRotation by
    /// numeric value in the same way.
    /// </summary>
    private static void WriteTextRotation(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_1) {
        if (A_1.TextRotation != MellaRio.TextRotationType.LeftToRight) {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 7), ((MellaRio.XLSXTextRotation)A_1.TextRotation).ToString());
        }
    }

    /// <summary>
    /// The list style is always an empty element; a null rich text throws instead.
    /// </summary>
    private static void WriteListStyle(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.RichTextString A_1) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        }

        if (A_1 != null) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            A_0.WriteEndElement();
            return;
        }

        throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
    }

    /// <summary>
    /// Opens a first paragraph and writes its properties, then writes each formatting run. Within a
    /// run, every newline ends the current paragraph and opens a new one, and the last paragraph
    /// opened is closed at the end.
    /// </summary>
    private static void WriteParagraphs(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.RichTextString A_1, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_2) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        if (A_1 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        RichTextRunList textObject = A_1.TextObject;
        int indexSum = 0;
        var workbook = A_1.Workbook;
        var innerFonts = workbook.InnerFonts;
        string string0 = textObject.GetText();
        WriteParagraphProperties(A_0, workbook, A_2);
        // When the text is null, empty or equal to one particular string, the linked-cell text
        // field is written into the first paragraph before any runs.
        if (string0 == null || string0.Length <= 0 || string0 == RecordTableEnumerator.b("", 11)) {
            WriteTextField(A_0, A_2);
        }

        // When the first run starts after position 0, a clone of the run list gets an entry at
        // position 0 with the default font index, or 0 if that index is negative. This gives the
        // leading text a run, and only the clone returned by Clone is changed.
        if (textObject.GetRunCount() > 0 && textObject.GetRunPosition(0) != 0) {
            textObject = textObject.Clone();
            int defaultIndex = A_1.DefaultFontIndex;
            SortedList<int, int> richFormats = textObject.GetRuns();
            richFormats[0] = (defaultIndex >= 0) ? defaultIndex : 0;
        }

        int runCount = textObject.GetRunCount();
        for (int leftIndex = 0; leftIndex < runCount; leftIndex++) {
            int fontIndex = textObject.GetRunFontIndex(leftIndex);
            // A run ends one character before the next run's start, or at the end of the text for
            // the last run. For example, with "ab\ncd" and runs at 0 and 2, run 0 covers "ab" and
            // run 1 covers "\ncd".
            int tempIndex = ((leftIndex != runCount - 1) ? textObject.GetRunPosition(leftIndex + 1) : string0.Length) - 1;
            MellaRio.Core.IFont style = innerFonts[fontIndex];
            string string1 = string0.Substring(indexSum, tempIndex - indexSum + 1);
            string[] string2 = null;
            // When the whole text equals that particular string, the run becomes one empty piece,
            // so WriteRun writes nothing for it.
            if (string0 == RecordTableEnumerator.b("", 11)) {
                string2 = new string[] { "" };
            } else if (string0 == string1 && string1.EndsWith(RecordTableEnumerator.b("", 11)) && string1 != RecordTableEnumerator.b("", 11)) {
                string1 = string1.Substring(0, string1.Length - 1);
                string2 = string1.Split(new char[] { '\n' });
            } else {
                string2 = string1.Split(new char[] { '\n' });
            }

            // For "\ncd", the pieces are "" and "cd". The empty piece writes no run, but because
            // it is not the last piece its font properties are written, its paragraph is closed,
            // and a new paragraph with properties is opened before "cd" is written.
            for (int j = 0; j < string2.Length; j++) {
                WriteRun(A_0, style, RecordTableEnumerator.b("", 11), workbook, string2[j], A_2);
                if (j != string2.Length - 1) {
                    WriteFontProperties(A_0, style, RecordTableEnumerator.b("", 11), workbook);
                    A_0.WriteEndElement();
                    A_0.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                    WriteParagraphProperties(A_0, workbook, A_2);
                }
            }

            // The next run's slice starts right after this run's last character.
            indexSum = tempIndex + 1;
        }

        int defaultFontIndex = A_1.DefaultFontIndex;
        if (defaultFontIndex < 0) {
            defaultFontIndex = 0;
        }

        // With no runs at all, the whole text goes into a single run using the default font,
        // clamped to index 0, and is not split on newlines.
        if (runCount == 0 && string0 != null && string0.Length > 0) {
            WriteRun(A_0, innerFonts[defaultFontIndex], RecordTableEnumerator.b("", 11), workbook, string0, A_2);
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing unless the shape is an XlsTextBoxShape with a non-empty FormulaLink on an
    /// IWorksheet.
    /// </summary>
    private static void WriteTextField(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_1) {
        var textboxShape = A_1 as MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape;
        if (textboxShape == null) {
            return;
        }

        string string0 = textboxShape.FormulaLink;
        if (string0 == null || string0.Length <= 0) {
            return;
        }

        // Drops the link's first character and uses the rest as the range reference, so a
        // five-character link yields its last four characters.
        string0 = string0.Substring(1, string0.Length - 1);
        MellaRio.Core.IWorkbook workbook = textboxShape.Workbook;
        var worksheet = textboxShape.Worksheet as MellaRio.Core.IWorksheet;
        if (worksheet == null) {
            return;
        }

        // The field takes its font from the referenced range's style and its text from the range's
        // Text.
        var xlsRange = (MellaRio.Core.Spreadsheet.XlsRange)worksheet.Range[string0];
        MellaRio.Core.IFont font = xlsRange.Style.Font;
        string fieldId = textboxShape.TextFieldId;
        string fieldType = textboxShape.TextFieldType;
        // A missing formula engine on an XlsWorksheet is initialized before the range text is
        // read.
        if (worksheet.FormulaEngine == null && worksheet is MellaRio.Core.Spreadsheet.XlsWorksheet) {
            ((MellaRio.Core.Spreadsheet.XlsWorksheet)worksheet).InitializeFormulaEngine();
        }

        // Without a stored TextFieldId, a new upper-case GUID is formatted into the id, so each
        // write produces a different id; a missing type falls back to a fixed string.
        if (fieldId == null) {
            fieldId = string.Format(RecordTableEnumerator.b("", 12), Guid.NewGuid().ToString().ToUpper());
        }

        if (fieldType == null) {
            fieldType = RecordTableEnumerator.b("", 12);
        }

        // The field element holds the id and type attributes, the cell's font properties, and a
        // text child with the range's text.
        A_0.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), fieldId);
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 12), fieldType);
        WriteFontProperties(A_0, font, RecordTableEnumerator.b("", 12), workbook);
        A_0.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        A_0.WriteString(xlsRange.Text);
        A_0.WriteEndElement();
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes the horizontal alignment as the name of the matching XLSXCommentHAlign member, passed
    /// with XLSXCommentHAlign.l as the comparison value.
    /// </summary>
    private static void WriteParagraphProperties(System.Xml.XmlWriter A_0, MellaRio.Core.IWorkbook A_1, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_2) {
        if (A_0 == null) 
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        if (A_1 == null) 
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        if (A_2 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        var xlsxCommentHAlign = (MellaRio.XLSXCommentHAlign)A_2.HAlignment;
        MellaRio.XLSXCommentHAlign xlsxCommentHAlign2 = MellaRio.XLSXCommentHAlign.l;
        WorkbookXmlSerializer.WriteStringAttributeIfChanged(A_0, RecordTableEnumerator.b("", 11), xlsxCommentHAlign.ToString(), xlsxCommentHAlign2.ToString());
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Empty text writes nothing. Otherwise it writes a run element with font properties followed
    /// by a text element.
    /// </summary>
    private static void WriteRun(System.Xml.XmlWriter A_0, MellaRio.Core.IFont A_1, string A_2, MellaRio.Core.IWorkbook A_3, string A_4, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase A_5) {
        if (A_4.Length > 0) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            WriteFontProperties(A_0, A_1, A_2, A_3);
            A_0.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            A_0.WriteString(A_4);
            A_0.WriteEndElement();
            A_0.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the font as an element named by A_2. A null writer or font throws
    /// ArgumentNullException, and a null or empty element name throws ArgumentException.
    /// </summary>
    public static void WriteFontProperties(System.Xml.XmlWriter A_0, MellaRio.Core.IFont A_1, string A_2, MellaRio.Core.IWorkbook A_3) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        }

        if (A_1 == null) {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        }

        if (A_2 == null || A_2.Length == 0) {
            throw new System.ArgumentException(RecordTableEnumerator.b("", 1));
        }

        A_0.WriteStartElement(A_2, RecordTableEnumerator.b("", 1));
        var internalFont = A_1 as MellaRio.Core.Interfaces.IInternalFont;
        // Without a language on the inner font, the current culture's name is written, so the
        // output then depends on the culture of the running thread.
        if (internalFont.Font.Language != null) {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), internalFont.Font.Language);
        } else {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), CultureInfo.CurrentCulture.Name);
        }

        string string0;
        // Bold, italic and the custom-name flag each choose one of two fixed values. They are
        // written in the order custom-name flag, bold, italic.
        if (A_1.IsBold) {
            string0 = RecordTableEnumerator.b("", 1);
        } else {
            string0 = RecordTableEnumerator.b("", 1);
        }

        string string1;
        if (A_1.IsItalic) {
            string1 = RecordTableEnumerator.b("", 1);
        } else {
            string1 = RecordTableEnumerator.b("", 1);
        }

        string string2;
        if (internalFont.Font.HasCustomFontName) {
            string2 = RecordTableEnumerator.b("", 1);
        } else {
            string2 = RecordTableEnumerator.b("", 1);
        }

        A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), string2);
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), string0);
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), string1);
        // Strikethrough is written only when set, and StrikethroughType equal to one fixed string
        // selects the first of two values.
        if (A_1.IsStrikethrough) {
            if (A_1.StrikethroughType == RecordTableEnumerator.b("", 1)) {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            } else {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            }
        }

        // The size is written in hundredths and truncated by the int cast: 11.5 becomes 1150 and
        // 8.125 becomes 812.
        int num = (int)(A_1.Size * 100.0);
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), num.ToString());
        // Single underline maps to one value, and every other non-None underline type maps to the
        // other.
        if (A_1.Underline != MellaRio.FontUnderlineType.None) {
            string string3;
            if (A_1.Underline == MellaRio.FontUnderlineType.Single) {
                string3 = RecordTableEnumerator.b("", 1);
            } else {
                string3 = RecordTableEnumerator.b("", 1);
            }

            A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), string3);
        }

        // Subscript gives -25000 and superscript 30000. If both are set, superscript wins because
        // it is checked last, and 0 writes no attribute.
        int num0 = 0;
        if (A_1.IsSubscript) {
            num0 = -25000;
        }

        if (A_1.IsSuperscript) {
            num0 = 30000;
        }

        if (num0 != 0) {
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), num0.ToString());
        }

        // The font color is written inside its own wrapper element through
        // ChartSerializerCommon.WriteColor.
        A_0.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        ChartSerializerCommon.WriteColor(A_0, A_1.Color);
        A_0.WriteEndElement();
        // At most one face element is written: the first when HasLatin, otherwise the east Asian
        // one when HasEastAsianFont and a font name exists, otherwise the third when a font name
        // exists. A font matching none of these gets no face element.
        if (internalFont.Font.HasLatin) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            // The IFont name is used unless the inner font's language equals one fixed string and
            // it has a name. In that case one of two specific names maps to a fixed typeface, and
            // any other name is written as it is.
            if (internalFont.Font.Language == null || internalFont.Font.Language != RecordTableEnumerator.b("", 1) || internalFont.Font.FontName == null) {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), A_1.FontName);
            } else if (internalFont.Font.FontName == RecordTableEnumerator.b("", 1) || internalFont.Font.FontName == RecordTableEnumerator.b("", 1)) {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            } else {
                A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), internalFont.Font.FontName);
            }

            A_0.WriteEndElement();
        } else if (internalFont.Font.HasEastAsianFont && A_1.FontName != null) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), A_1.FontName);
            A_0.WriteEndElement();
        } else if (A_1.FontName != null) {
            A_0.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            A_0.WriteAttributeString(RecordTableEnumerator.b("", 1), A_1.FontName);
            A_0.WriteEndElement();
        }

        A_0.WriteEndElement();
    }
}
