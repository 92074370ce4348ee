/*
 * Builds the header and footer content for one printed worksheet page. Format takes the sheet's
 * format object, or for a chart sheet the one reached through lpe().amnw(0).rrx(), then runs
 * FormatSections once with isHeader true and once with it false, each only when its own format
 * flag is set. FormatSections picks the left, center and right strings for the page and groups
 * them, and WriteSections turns each one into a ContentSection and parses its text. The format,
 * isHeader and cache fields carry state between these calls, so Format has to run first.
 */
using System;
using System.Collections;

partial class RangeFormatter
{
    private CellFormat11 format;
    private WorkbookContext3 workbook;
    private Worksheet2 worksheet;
    /// <summary>
    /// Created once and handed to every ParseContext, so anything the parser keeps in it is shared
    /// across sections, pages, headers and footers.
    /// </summary>
    private Hashtable cache;
    private double width;
    private bool isHeader;
    internal DrawingContainer context;
    private ContentSection section;
    private ParseContext parseContext;
    internal RangeFormatter(WorkbookContext3 workbook, DrawingContainer context)
    {
        this.workbook = workbook;
        cache = new Hashtable();
        this.context = context;
    }

    internal void Format(Worksheet2 sheet, int pageNumber, int pageCount, PageLayout layout)
    {
        worksheet = sheet;
        format = worksheet.lpz();
        if (sheet.lon() == SheetKind2.Chart)
        {
            format = worksheet.lpe().amnw(0).rrx();
        }

        // FormatSections and WriteSections both read isHeader, so it must be set before each pass.
        isHeader = true;
        if (format.wjc())
        {
            FormatSections(pageNumber, pageCount, layout);
        }

        isHeader = false;
        if (format.whp())
        {
            FormatSections(pageNumber, pageCount, layout);
        }
    }

    private void FormatSections(int pageNumber, int pageCount, PageLayout layout)
    {
        string left = "";
        string center = "";
        string right = "";
        string[] sections = null;
        string[] names = null;
        string[] widths = null;
        int count = 0;
        // The first-page test runs before the even-page test, so page 1 with wiz() true always
        // gets the first-page strings. Page 4 with wiy() true gets wir or whr, and page 3 falls
        // through to the default wgy or wiu strings.
        if (format.wiz() && pageNumber == 1)
        {
            if (isHeader)
            {
                left = format.wgz(0);
                center = format.wgz(1);
                right = format.wgz(2);
            }
            else
            {
                left = format.whi(0);
                center = format.whi(1);
                right = format.whi(2);
            }
        }
        else if (format.wiy() && pageNumber % 2 == 0)
        {
            if (isHeader)
            {
                left = format.wir(0);
                center = format.wir(1);
                right = format.wir(2);
            }
            else
            {
                left = format.whr(0);
                center = format.whr(1);
                right = format.whr(2);
            }
        }
        else
        {
            if (isHeader)
            {
                left = format.wgy(0);
                center = format.wgy(1);
                right = format.wgy(2);
            }
            else
            {
                left = format.wiu(0);
                center = format.wiu(1);
                right = format.wiu(2);
            }
        }

        if (left != null)
            count++;
        if (center != null)
            count++;
        // Left and center count whenever they are non-null, but right counts only when it has at
        // least two characters.
        if (right != null && right.Length >= 2)
            count++;

        if (count == 0)
            return;

        // The three checks run in order, so a later non-null string replaces an earlier one: right
        // wins over center, and center wins over left.
        if (count == 1)
        {
            if (left != null)
            {
                sections = new string[1] { left };
                names = new string[1] { "" };
            }
            if (center != null)
            {
                sections = new string[1] { center };
                names = new string[1] { "" };
            }
            if (right != null)
            {
                sections = new string[1] { right };
                names = new string[1] { "" };
            }

            // Written with the invariant culture, so the decimal separator is always a dot.
            widths = new string[1] { width.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) };
            WriteSections(sections, names, widths, pageNumber, pageCount, layout);
            return;
        }

        if (count == 2 && left != null && right != null)
        {
            sections = new string[2] { left, right };
            names = new string[2] { "", "" };
            // Left and right share the width equally, rounded to two decimals; a width of 7 gives
            // "3.5" for each.
            double num = Math.Round(width / 2d, 2);
            widths = new string[2]
            {
                num.ToString(System.Globalization.NumberFormatInfo.InvariantInfo),
                num.ToString(System.Globalization.NumberFormatInfo.InvariantInfo)
            };
            WriteSections(sections, names, widths, pageNumber, pageCount, layout);
            return;
        }

        // Every other combination, including any pair that contains center, is written as three
        // sections, with the null entries kept in their places.
        names = new string[3] { "", "", "" };
        sections = new string[3] { left, center, right };
        WriteSections(sections, names, widths, pageNumber, pageCount, layout);
    }

    private void WriteSections(string[] sections, string[] names, string[] widths, int pageNumber, int pageCount, PageLayout layout)
    {
        LineStyle3 kind;
        LineStyle3 alignment;
        for (int l = 0; l < sections.Length; l++)
        {
            string value = sections[l];
            string name = names[l];
            if (isHeader)
            {
                kind = LineStyle3.Header;
            }
            else
            {
                kind = LineStyle3.Footer;
            }

            if (name == null)
            {
                alignment = LineStyle3.Left;
            }
            else if (name == "")
            {
                alignment = LineStyle3.Center;
            }
            else if (name == "")
            {
                alignment = LineStyle3.Left;
            }
            else if (name == "")
            {
                alignment = LineStyle3.Right;
            }
            else
            {
                alignment = LineStyle3.Left;
            }

            section = new ContentSection(context.ayuc, layout, format, alignment, kind, workbook);
            if (value != null)
            {
                parseContext = new ParseContext(section, workbook.afos().tdj(layout.PageNumber), cache, pageNumber, pageCount);
                // The value is passed by reference, so ahxk can rewrite it. An Error result stops
                // the whole pass with a FormulaException, after the earlier sections have already
                // been arranged.
                if (parseContext.ahxk(ref value) == ParseResult.Error)
                {
                    throw new FormulaException(ErrorCode3.InvalidFormula, "");
                }
            }

            // This runs for null entries too, so every position still gets an arranged
            // ContentSection.
            section.ArrangeEntries();
        }
    }
}
