using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using XpsToPdf;
using Xunit;

namespace Enterprise.Tests.Part008
{
    // Not run beside each other: Mono fails ("Method has zero rva") when two threads load PdfPig at once,
    // and MainForm's log listener would catch the other tests' Trace lines.
    [Collection("007 and 008")]
    public class VirtualUIXpsToPdfTests
    {
        private static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xps2pdf-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A small XPS package: one FixedDocument with one FixedPage holding one Glyphs run.</summary>
        private static string WriteXps(string dir, string text)
        {
            string file = Path.Combine(dir, "job.xps");
            var parts = new[]
            {
                ("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocumentSequence.fdseq\" /></Relationships>"),
                ("FixedDocumentSequence.fdseq", "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"/Documents/1/FixedDocument.fdoc\" /></FixedDocumentSequence>"),
                ("Documents/1/FixedDocument.fdoc", "<FixedDocument xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><PageContent Source=\"Pages/1.fpage\" /></FixedDocument>"),
                ("Documents/1/Pages/1.fpage", "<FixedPage xmlns=\"http://schemas.microsoft.com/xps/2005/06\" Width=\"816\" Height=\"1056\"><Glyphs OriginX=\"96\" OriginY=\"96\" FontRenderingEmSize=\"16\" UnicodeString=\"" + text + "\" /></FixedPage>"),
            };
            using (var zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
                foreach (var (name, xml) in parts)
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                        writer.Write(xml);
            return file;
        }

        [Fact]
        public void ConvertWritesAPdfBesideTheXpsHoldingItsText()
        {
            string xps = WriteXps(NewFolder(), "Invoice 4711 for ACME");
            var converter = new VirtualUIXpsToPdf();

            Assert.True(converter.Convert(xps));
            Assert.Equal("", converter.LastError());
            using (var doc = PdfDocument.Open(Path.ChangeExtension(xps, "pdf")))
            {
                Assert.Equal(1, doc.NumberOfPages);
                Assert.Contains("Invoice 4711 for ACME", doc.GetPage(1).Text);
                Assert.Equal(612, doc.GetPage(1).Width, 0);
            }
        }

        [Fact]
        public void ConvertReportsLoadAndSaveFailuresInLastError()
        {
            var converter = new VirtualUIXpsToPdf();
            string dir = NewFolder();

            Assert.False(converter.Convert(Path.Combine(dir, "missing.xps")));
            Assert.StartsWith("Error loading XPS:", converter.LastError());

            // The PDF's place is taken by a folder: the load succeeds, the save fails.
            string xps = WriteXps(dir, "text");
            Directory.CreateDirectory(Path.ChangeExtension(xps, "pdf"));
            Assert.False(converter.Convert(xps));
            Assert.StartsWith("Save error:", converter.LastError());
        }
    }
}
