/*
 * Serializes workbook metadata into XML parts: worksheet background picture references,
 * application properties, core properties and custom properties. Each public writer starts its own
 * XML document on the given XmlWriter and closes only the root element it opened. Every method
 * reads from the shared workbook field or from a worksheet's DataHolder. WriteBackgroundPicture
 * also registers the image, its content type and a relation in that holder's context before it
 * writes the element that points at them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;
using Spire.CompoundFile.XLS;


internal partial class SheetXmlWriter4 
{
    /// <summary>
    /// Writes an element referencing a worksheet's background image; it returns quietly when the
    /// worksheet or its image is null. A null writer throws instead.
    /// </summary>
    private void WriteBackgroundPicture
        (System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsWorksheet A_1)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException((RecordTableEnumerator.b("", 15)));
        if (A_1 == null) return;
        System.Drawing.Bitmap a = A_1.PageSetup.BackgoundImage;
        if (a == null) return;
        WorksheetDataHolder b = A_1.DataHolder;

        ChartContext c = b.GetContext();

        string d;
        string e = ChartContext.GetImageContentType(a.RawFormat, out d);
        // Registers the image's content type under the key returned through the out parameter. An
        // existing entry for that key is overwritten, so several images of one format share one
        // entry.
        c.GetDefaultContentTypes()[d] = e;

        // The returned path is made absolute with a leading '/' when the relation is built below.
        string g = c.AddImage(a, null);
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection i = b.GetRelations();
        // The relation must be stored under this fresh id before the id is written as an
        // attribute, so the element's reference resolves to the added image.
        string l = i.GenerateRelationId();
        i[l] = new RelationEntry('/' + g, RecordTableEnumerator.b("", 15));
        A_0.WriteStartElement((RecordTableEnumerator.b("", 15)));
        A_0.WriteAttributeString((RecordTableEnumerator.b("", 15)), (RecordTableEnumerator.b("", 15)), null, l);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes the application-properties document; the final argument of each WriteOptionalElement
    /// call is null for text properties and int.MinValue for counts.
    /// </summary>
    public void WriteAppProperties(System.Xml.XmlWriter A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException((RecordTableEnumerator.b("", 16)));

        A_0.WriteStartDocument(true);
        A_0.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));

        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties a = (workbook.BuiltInDocumentProperties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties);

        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.ApplicationName, (string)null);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.Characters, int.MinValue);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.Company, (string)null);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.LineCount, int.MinValue);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.Manager, (string)null);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.MultimediaClipCount, int.MinValue);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.SlideCount, int.MinValue);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.PageCount, int.MinValue);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.ParagraphCount, int.MinValue);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.PresentationTarget, (string)null);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.Template, (string)null);

        // TimeSpan.MinValue marks an unset edit time, so no element is written for it.
        System.TimeSpan b = a.EditTime;
        if (b != System.TimeSpan.MinValue)
        {
            // The cast truncates toward zero, so an edit time of 90.9 minutes is written as 90.
            int c = (int)b.TotalMinutes;
            A_0.WriteElementString(RecordTableEnumerator.b("", 16), c.ToString());
        }

        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 16), a.WordCount, int.MinValue);

        // Looks up one specific custom property by name; its raw blob, not a typed value, supplies
        // the element text.
        MellaRio.DocumentProperty e = (workbook.CustomDocumentProperties as DocumentPropertyCollection).FindByName(RecordTableEnumerator.b("", 16)) as MellaRio.DocumentProperty;
        if (e != null)
        {
            byte[] g = e.Blob;
            // Encoding.Unicode decodes the bytes as little-endian UTF-16, two bytes per character.
            string i = System.Text.Encoding.Unicode.GetString(g, 0, g.Length);

            // Drops the final decoded character before writing; a six-byte blob decodes to three
            // characters and two are written.
            i = i.Remove(i.Length - 1);
            A_0.WriteElementString(RecordTableEnumerator.b("", 16), i);
        }

        // Called before the root is closed, so anything a subclass writes lands inside the root
        // element.
        this.WriteExtraAppProperties(A_0);
        A_0.WriteEndElement();
    }
    /// <summary>
    /// Overridable hook for extra application-property elements; the base version writes one
    /// optional element.
    /// </summary>
    protected virtual void WriteExtraAppProperties(System.Xml.XmlWriter A_0)
    {
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), (string)null);
    }
    /// <summary>
    /// Writes the core-properties document with a prefixed, namespaced root and four declaration
    /// attributes before the property elements.
    /// </summary>
    public void WriteCoreProperties(System.Xml.XmlWriter A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException((RecordTableEnumerator.b("", 4)));

        MellaRio.Core.IBuiltInDocumentProperties a = workbook.BuiltInDocumentProperties;
        A_0.WriteStartDocument(true);
        A_0.WriteStartElement(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        A_0.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.Category, null, RecordTableEnumerator.b("", 4));
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.Author, null, RecordTableEnumerator.b("", 4));
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.Comments, null, RecordTableEnumerator.b("", 4));
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.Keywords, null, RecordTableEnumerator.b("", 4));
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.LastAuthor, null, RecordTableEnumerator.b("", 4));
        // Creation and save times need the concrete XlsBuiltInDocumentProperties type, which the
        // interface does not expose.
        this.WriteDateElement(A_0, RecordTableEnumerator.b("", 4), (a as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties).CreatedTime);
        this.WriteDateElement(A_0, RecordTableEnumerator.b("", 4), (a as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties).LastSaveTime);
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.Subject, null, RecordTableEnumerator.b("", 4));
        System.DateTime b = a.LastPrinted;
        // Unlike WriteDateElement, this compares the full value with MinValue, so only exactly
        // DateTime.MinValue is skipped.
        if (b != System.DateTime.MinValue)
        {
            System.DateTime c = b.ToUniversalTime();
            string d = c.ToString(RecordTableEnumerator.b("", 4));
            A_0.WriteElementString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, d);
        }
        this.WriteOptionalElement(A_0, RecordTableEnumerator.b("", 4), a.Title, null, RecordTableEnumerator.b("", 4));

        A_0.WriteEndElement();
    }
    /// <summary>
    /// Writes a date element with one attribute and a UTC-formatted value; a date whose day part is
    /// DateTime.MinValue is treated as unset and writes nothing.
    /// </summary>
    private void WriteDateElement(System.Xml.XmlWriter A_0, string A_1, System.DateTime A_2)
    {
        if (A_2.Date != System.DateTime.MinValue)
        {
            A_0.WriteStartElement((RecordTableEnumerator.b("", 11)), A_1, null);
            A_0.WriteAttributeString((RecordTableEnumerator.b("", 11)), (RecordTableEnumerator.b("", 11)), null, (RecordTableEnumerator.b("", 11)));
            System.DateTime b = A_2.ToUniversalTime();
            string c = b.ToString((RecordTableEnumerator.b("", 11)));
            // WriteRaw emits the formatted date without escaping.
            A_0.WriteRaw(c);
            A_0.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes the custom-properties document, skipping two reserved names and numbering the
    /// remaining properties.
    /// </summary>
    public void WriteCustomProperties(System.Xml.XmlWriter A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException((RecordTableEnumerator.b("", 13)));

        A_0.WriteStartDocument(true);
        A_0.WriteStartElement((RecordTableEnumerator.b("", 13)), (RecordTableEnumerator.b("", 13)));
        A_0.WriteAttributeString((RecordTableEnumerator.b("", 13)), (RecordTableEnumerator.b("", 13)), null, (RecordTableEnumerator.b("", 13)));
        DocumentPropertyCollection a = workbook.CustomDocumentProperties as DocumentPropertyCollection;
        // The id b starts at 2 and grows only for written properties, so ids stay consecutive:
        // with four properties and the second skipped, they get 2, 3 and 4. The count is read
        // once, before the loop.
        for (int b = 2, c = 0, d = a.Count; c < d; c++)
        {
            Spire.CompoundFile.XLS.XlsDocumentProperty e = a[c];
            if (e.Name == (RecordTableEnumerator.b("", 13))) continue;
            if (e.Name == (RecordTableEnumerator.b("", 13))) continue;
            this.WriteCustomProperty(A_0, e, b);
            b++;
        }

        A_0.WriteEndElement();
    }
}
