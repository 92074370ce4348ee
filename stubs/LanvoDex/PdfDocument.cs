// LanvoDex stand-in (stubs/LanvoDex): replaces an outside PDF library that no registry serves; see README, "LanvoDex".
// Only the members that the program's parts call. The PDF is written by PDFsharp 6.2.4, HTML is read by
// HtmlAgilityPack and laid out as plain text in reading order, and an XPS package (a zip) is read part by
// part, each page's Glyphs text placed where the page puts it. Other LanvoDex classes stand in their own files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using HtmlAgilityPack;
using PdfSharp.Drawing;
using SharpPdf = PdfSharp.Pdf;

namespace LanvoDex
{
    public partial class PdfDocument
    {
        private SharpPdf.PdfDocument _pdf;

        /// <summary>Reads an HTML file and lays its text out on A4 pages: headings, paragraphs, table rows as lines.
        /// The three options are accepted as the callers pass them; this stand-in runs no script and follows no link.</summary>
        public void LoadFromHTML(string file, bool option1, bool option2, bool option3)
        {
            var html = new HtmlDocument();
            html.Load(file);
            var lines = new List<TextLine>();
            var current = new StringBuilder();
            CollectHtml(html.DocumentNode, lines, current);
            FlushLine(lines, current, 11, false);
            LayOut(lines);
        }

        /// <summary>Reads an XPS package: FixedDocumentSequence -> FixedDocument -> FixedPage, one PDF page each.</summary>
        public void LoadFromXPS(string file)
        {
            using (var zip = new ZipArchive(File.OpenRead(file), ZipArchiveMode.Read))
            {
                var pdf = NewPdf();
                string sequence = FindSequence(zip);
                foreach (var docRef in Elements(ReadPart(zip, sequence), "DocumentReference"))
                {
                    string document = Resolve(sequence, (string)docRef.Attribute("Source"));
                    foreach (var pageRef in Elements(ReadPart(zip, document), "PageContent"))
                        AddXpsPage(pdf, ReadPart(zip, Resolve(document, (string)pageRef.Attribute("Source"))).Root);
                }
                if (pdf.PageCount == 0)
                    throw new InvalidDataException("The XPS document has no pages.");
                Replace(pdf);
            }
        }

        public void SaveToFile(string file)
        {
            if (_pdf == null)
                throw new InvalidOperationException("No document is loaded.");
            _pdf.Save(file);
        }

        public void SaveToFile(string file, FileFormat format)
        {
            SaveToFile(file);
        }

        public void Close()
        {
            Replace(null);
        }

        private static SharpPdf.PdfDocument NewPdf()
        {
            DejaVuFontResolver.Install();
            return new SharpPdf.PdfDocument();
        }

        private void Replace(SharpPdf.PdfDocument pdf)
        {
            if (_pdf != null) _pdf.Dispose();
            _pdf = pdf;
        }

        #region HTML

        private struct TextLine
        {
            public string Text;
            public double Size;
            public bool Bold;
        }

        private static readonly HashSet<string> Skipped = new HashSet<string> { "head", "script", "style", "#comment" };
        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "p", "div", "br", "li", "ul", "ol", "table", "thead", "tbody", "tfoot", "caption", "section", "article",
            "header", "footer", "blockquote", "pre", "hr", "dl", "dt", "dd", "body", "form", "fieldset"
        };

        private static void CollectHtml(HtmlNode node, List<TextLine> lines, StringBuilder current)
        {
            string name = node.Name.ToLowerInvariant();
            if (Skipped.Contains(name)) return;
            if (node.NodeType == HtmlNodeType.Text)
            {
                current.Append(HtmlEntity.DeEntitize(node.InnerText)).Append(' ');
                return;
            }
            if (name.Length == 2 && name[0] == 'h' && name[1] >= '1' && name[1] <= '6')
            {
                FlushLine(lines, current, 11, false);
                current.Append(HtmlEntity.DeEntitize(node.InnerText));
                FlushLine(lines, current, new[] { 20, 16, 14, 12, 12, 12 }[name[1] - '1'], true);
                return;
            }
            if (name == "tr")
            {
                FlushLine(lines, current, 11, false);
                var cells = node.ChildNodes.Where(c => c.Name == "td" || c.Name == "th").ToList();
                current.Append(string.Join("   ", cells.Select(c => Collapse(HtmlEntity.DeEntitize(c.InnerText)))));
                FlushLine(lines, current, 11, cells.Count > 0 && cells.All(c => c.Name == "th"));
                return;
            }
            bool block = Blocks.Contains(name);
            if (block) FlushLine(lines, current, 11, false);
            foreach (var child in node.ChildNodes)
                CollectHtml(child, lines, current);
            if (block) FlushLine(lines, current, 11, false);
        }

        private static void FlushLine(List<TextLine> lines, StringBuilder current, double size, bool bold)
        {
            string text = Collapse(current.ToString());
            current.Clear();
            if (text.Length > 0)
                lines.Add(new TextLine { Text = text, Size = size, Bold = bold });
        }

        private static string Collapse(string text)
        {
            return string.Join(" ", text.Split(new[] { ' ', '\t', '\r', '\n', '\u00a0' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>Writes the lines on A4 pages, wrapping at the margin, a new page when one is full.</summary>
        private void LayOut(List<TextLine> lines)
        {
            const double margin = 50;
            var pdf = NewPdf();
            var page = pdf.AddPage();
            var gfx = XGraphics.FromPdfPage(page);
            double y = margin;
            foreach (var line in lines)
            {
                var font = new XFont("DejaVu Sans", line.Size, line.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                foreach (string row in Wrap(gfx, line.Text, font, page.Width.Point - 2 * margin))
                {
                    double height = line.Size * 1.4;
                    if (y + height > page.Height.Point - margin)
                    {
                        gfx.Dispose();
                        page = pdf.AddPage();
                        gfx = XGraphics.FromPdfPage(page);
                        y = margin;
                    }
                    y += height;
                    gfx.DrawString(row, font, XBrushes.Black, margin, y, XStringFormats.BaseLineLeft);
                }
                if (line.Bold) y += line.Size * 0.4;
            }
            gfx.Dispose();
            Replace(pdf);
        }

        private static IEnumerable<string> Wrap(XGraphics gfx, string text, XFont font, double width)
        {
            var row = new StringBuilder();
            foreach (string word in text.Split(' '))
            {
                string candidate = row.Length == 0 ? word : row + " " + word;
                if (row.Length > 0 && gfx.MeasureString(candidate, font).Width > width)
                {
                    yield return row.ToString();
                    row.Clear().Append(word);
                }
                else
                {
                    row.Clear().Append(candidate);
                }
            }
            if (row.Length > 0) yield return row.ToString();
        }

        #endregion

        #region XPS

        private static string FindSequence(ZipArchive zip)
        {
            var rels = zip.GetEntry("_rels/.rels");
            if (rels != null)
            {
                using (var stream = rels.Open())
                    foreach (var rel in Elements(XDocument.Load(stream), "Relationship"))
                        if (((string)rel.Attribute("Type") ?? "").EndsWith("/fixedrepresentation", StringComparison.OrdinalIgnoreCase))
                            return Resolve("", (string)rel.Attribute("Target"));
            }
            var entry = zip.Entries.FirstOrDefault(e => e.FullName.EndsWith(".fdseq", StringComparison.OrdinalIgnoreCase));
            if (entry == null)
                throw new InvalidDataException("The file holds no FixedDocumentSequence.");
            return entry.FullName;
        }

        private static XDocument ReadPart(ZipArchive zip, string part)
        {
            var entry = zip.GetEntry(part) ?? zip.GetEntry(Uri.EscapeUriString(part));
            if (entry == null)
                throw new InvalidDataException("The XPS part " + part + " is missing.");
            using (var stream = entry.Open())
                return XDocument.Load(stream);
        }

        private static IEnumerable<XElement> Elements(XDocument doc, string localName)
        {
            return doc.Descendants().Where(e => e.Name.LocalName == localName);
        }

        /// <summary>Resolves a part's Source/Target against the part that names it; gives a zip entry name.</summary>
        private static string Resolve(string basePart, string source)
        {
            if (string.IsNullOrEmpty(source))
                throw new InvalidDataException("An XPS reference has no Source.");
            var uri = new Uri(new Uri("http://xps/" + basePart), source);
            return Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
        }

        /// <summary>Adds a page of the FixedPage's size (1/96 inch units) with each Glyphs run at its origin.</summary>
        private static void AddXpsPage(SharpPdf.PdfDocument pdf, XElement fixedPage)
        {
            const double toPoint = 72.0 / 96.0;
            var page = pdf.AddPage();
            page.Width = XUnit.FromPoint(Number(fixedPage, "Width", 816) * toPoint);
            page.Height = XUnit.FromPoint(Number(fixedPage, "Height", 1056) * toPoint);
            using (var gfx = XGraphics.FromPdfPage(page))
            {
                foreach (var glyphs in fixedPage.Descendants().Where(e => e.Name.LocalName == "Glyphs"))
                {
                    string text = (string)glyphs.Attribute("UnicodeString") ?? "";
                    if (text.StartsWith("{}")) text = text.Substring(2);
                    if (text.Length == 0) continue;
                    var font = new XFont("DejaVu Sans", Number(glyphs, "FontRenderingEmSize", 12) * toPoint, XFontStyleEx.Regular);
                    gfx.DrawString(text, font, XBrushes.Black,
                        Number(glyphs, "OriginX", 0) * toPoint, Number(glyphs, "OriginY", 0) * toPoint, XStringFormats.BaseLineLeft);
                }
            }
        }

        private static double Number(XElement element, string attribute, double fallback)
        {
            string value = (string)element.Attribute(attribute);
            return value == null ? fallback : double.Parse(value, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
