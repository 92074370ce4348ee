/*
 * Serializes workbook data from the model's context into one XML part created in the package,
 * writing nested elements through a single XmlTextWriter held in a field. WriteDocument must run
 * first: it creates the writer, records a pair of paths in the caller's list and opens the outer
 * elements. Each nested Write method then opens its own element, calls the next level and closes
 * what it opened, so the nesting stays balanced. The innermost level writes one record per sheet
 * in the collection, then values from the sheet at the index returned by tdu. Every leaf value
 * goes through WriteValueElement.
 */
using System.Collections;
using System.Drawing;
using System.Xml;

internal class SharedStringsWriter
{
    private readonly ChartModel2 model;
    private WorkbookContext3 context;

    /// <summary>
    /// Document writer.
    /// </summary>
    private XmlTextWriter writer;

    /// <summary>
    /// Initializes a new instance of the <see cref="SharedStringsWriter"/> class.
    /// </summary>
    /// <param name="model">The model.</param>
    internal SharedStringsWriter(ChartModel2 model)
    {
        this.model = model;
        // The context is read once here, and every later lookup of sheets and settings goes
        // through this field.
        context = model.abzo;
    }

    internal void WriteDocument(ArrayList parts, PackageWriter package)
    {
        // Assigns the shared writer that every other method uses. Calling those methods before
        // this leaves the field null, so their first write throws NullReferenceException.
        this.writer = XlsxWorkbookWriter.CreateXmlPart("theme/theme/theme1.xml", package);
        // Appends a pair of paths to the caller's list. This class never reads the list back.
        NamePair2 item = new NamePair2("theme/_rels/theme1.xml.rels", "theme/theme/theme1.xml");
        parts.Add(item);
        this.writer.WriteStartDocument();
        this.writer.WriteStartElement("theme");
        this.writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
        this.writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        this.writer.WriteAttributeString("", "name", null, "直观");
        this.writer.WriteAttributeString("", "", null, "");
        this.writer.WriteStartElement("themeElements");
        // Each nested method closes only its own element, so the two WriteEndElement calls below
        // close themeElements and then theme.
        this.WriteSectionElement();
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        this.writer.WriteEndDocument();
        // Flushes buffered output into the package part. The writer is not closed in this class.
        this.writer.Flush();
    }

    internal void WriteSectionElement()
    {
        this.writer.WriteStartElement("clrScheme");
        this.writer.WriteAttributeString("", "name", null, "直观");
        this.WriteCellFormatSection();
        this.writer.WriteEndElement();
    }

    internal void WriteCellFormatSection()
    {
        this.writer.WriteStartElement("scheme");
        this.writer.WriteAttributeString("", "name", null, "直观");
        this.WriteCellFormatDetails();
        this.writer.WriteEndElement();
    }

    internal void WriteCellFormatDetails()
    {
        this.writer.WriteStartElement("");
        this.WriteValueElement("", "", "");
        // The list holds a record for every sheet, including the one selected below, and it is
        // written before that sheet's own values.
        this.WriteStyleList();
        // Selects the sheet at the index returned by tdu, using the same collection that
        // WriteStyleList iterates.
        Worksheet2 sheet = this.context.afos().tdj(this.context.afos().tdu());
        this.WriteValueElement("", "", sheet.loo());
        this.WriteValueElement("", "", sheet.lrd() ? "" : "");
        this.WriteValueElement("", "", sheet.loy() ? "" : "");
        this.WriteValueElement("", "", sheet.lou() ? "" : "");
        this.WriteValueElement("", "", sheet.los() ? "" : "");
        Color color = sheet.lom();
        // Only the low 24 bits of the ARGB value are kept, and they are written in decimal. For
        // example, ARGB 0xFF336699 masks to 0x336699, which is written as 3368601. An empty color
        // writes a fixed value instead.
        if (!color.IsEmpty)
        {
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lom().ToArgb() & 0xFFFFFF));
        }
        else
        {
            this.WriteValueElement("", "", "");
        }
        this.WriteValueElement("", "", this.context.afok().zre() ? "" : "");
        this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(this.context.afok().zry()));
        // Two extra values follow only when lrd is set, and lrb is written twice. WriteStyleRecord
        // also writes this lrb pair for every sheet.
        if (sheet.lrd())
        {
            this.WriteValueElement("", "", "");
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lrb()));
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lrb()));
        }
        if (!sheet.lpc())
        {
            this.WriteValueElement("", "", "");
        }
        this.writer.WriteEndElement();
    }

    internal void WriteStyleList()
    {
        this.writer.WriteStartElement("");
        this.writer.WriteAttributeString("", "", null, "");
        // Records appear in collection order, from index 0 to Count - 1. An empty collection
        // yields the element with no records.
        for (int i = 0; i < this.context.afos().Count; i++)
        {
            this.WriteStyleRecord(this.context.afos().tdj(i));
        }
        this.writer.WriteEndElement();
    }

    internal void WriteStyleRecord(Worksheet2 sheet)
    {
        this.writer.WriteStartElement("");
        this.writer.WriteAttributeString("", "", null, sheet.loo());
        string reference = sheet.lrm();
        // Only a nonempty reference is split into two integers. They are written second first,
        // then first. A sheet with an empty reference writes neither.
        if (reference != "")
        {
            int first;
            int second;
            DateConverter.avgo(reference, out first, out second);
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(second));
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(first));
        }

        Bounds3 bounds = sheet.loc();
        // Without bounds, only lqz and lqy are written, around two fixed elements, and all of the
        // unit and scaling logic below is skipped.
        if (bounds == null)
        {
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lqz()));
            this.WriteValueElement("", "", "");
            this.WriteValueElement("", "", "");
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lqy()));
        }
        else
        {
            // The unit is 1 by default and 2 when low is set. The same flag decides below whether
            // bound values are written raw or scaled.
            short unit = 1;
            if (sheet.low())
            {
                unit = 2;
            }

            // There are three cases: lwr is zero, both lwr and lwl are nonzero, or lwr is nonzero
            // while lwl is zero.
            if (bounds.lwr() == 0)
            {
                this.WriteValueElement("", "", SpreadsheetTextHelper.ShortToInvariantString(unit));
                this.WriteValueElement("", "", "");
                if (sheet.low())
                {
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(bounds.lwq()));
                }
                else
                {
                    // Scales by 4/60 and rounds half up. For example, lwl = 100 gives 400/60 =
                    // 6.67, plus 0.5 is 7.17, which truncates to 7. A value of 75 gives exactly
                    // 5.5, which truncates to 5.
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString((int)(bounds.lwl() * 4 / 60f + 0.5)));
                }
                this.WriteValueElement("", "", "");
                // Only lwo values 1 and 3 add an element here, and any other value adds nothing.
                switch (bounds.lwo())
                {
                    case 1:
                        this.WriteValueElement("", "", "");
                        break;
                    case 3:
                        this.WriteValueElement("", "", "");
                        break;
                }
            }
            else if (bounds.lwl() != 0)
            {
                this.WriteValueElement("", "", SpreadsheetTextHelper.ShortToInvariantString(unit));
                this.WriteValueElement("", "", SpreadsheetTextHelper.ShortToInvariantString(unit));
                if (sheet.low())
                {
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(bounds.lwq()));
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(bounds.lwp()));
                }
                else
                {
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString((int)(bounds.lwl() * 4 / 60f + 0.5)));
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString((int)(bounds.lwr() * 4 / 60f + 0.5)));
                }
                // Each of the lwo values 0 to 3 adds one element, and values outside that range
                // add nothing.
                switch (bounds.lwo())
                {
                    case 0:
                        this.WriteValueElement("", "", "");
                        break;
                    case 1:
                        this.WriteValueElement("", "", "");
                        break;
                    case 2:
                        this.WriteValueElement("", "", "");
                        break;
                    case 3:
                        this.WriteValueElement("", "", "");
                        break;
                }
            }
            else
            {
                // Reached only when lwr is nonzero and lwl is zero, so only the lwr side (or lwp
                // when low is set) is written.
                this.WriteValueElement("", "", "");
                this.WriteValueElement("", "", SpreadsheetTextHelper.ShortToInvariantString(unit));
                this.WriteValueElement("", "", "");
                if (sheet.low())
                {
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(bounds.lwp()));
                }
                else
                {
                    this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString((int)(bounds.lwr() * 4 / 60f + 0.5)));
                }
                // Only lwo values 2 and 3 add an element in this case.
                switch (bounds.lwo())
                {
                    case 2:
                        this.WriteValueElement("", "", "");
                        break;
                    case 3:
                        this.WriteValueElement("", "", "");
                        break;
                }
            }

            // All three bound cases end here with the start values lqz and lqy, followed by two
            // end values.
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lqz()));
            this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lqy()));
            // When low is set, lwl and lwr act as offsets added to the start values. For example,
            // lqz = 10 and lwl = 5 write 15. Otherwise lwq and lwp are written as they are.
            if (sheet.low())
            {
                this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lqz() + bounds.lwl()));
                this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lqy() + bounds.lwr()));
            }
            else
            {
                this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(bounds.lwq()));
                this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(bounds.lwp()));
            }
        }

        // These trailing values are written for every sheet, whether or not it has bounds.
        this.WriteValueElement("", "", "");
        this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lrb()));
        this.WriteValueElement("", "", SpreadsheetTextHelper.IntToInvariantString(sheet.lrb()));
        this.WriteValueElement("", "", sheet.los() ? "" : "");
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element with two attributes and the text as its content. WriteString escapes
    /// characters such as &lt; and &amp;, so callers pass unescaped text.
    /// </summary>
    internal void WriteValueElement(string first, string second, string text)
    {
        this.writer.WriteStartElement("");
        this.writer.WriteAttributeString("", "", null, first);
        this.writer.WriteAttributeString("", "", null, second);
        this.writer.WriteString(text);
        this.writer.WriteEndElement();
    }
}
