using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UglyToad.PdfPig;
using ValsaNo.Practices;
using Xunit;

namespace Enterprise.Tests.Part007
{
    // Not run beside each other: Mono fails ("Method has zero rva") when two threads load PdfPig at once,
    // and MainForm's log listener would catch the other tests' Trace lines.
    [Collection("007 and 008")]
    public class MainFormStartTests
    {
        // Needs a display (xvfb-run) and, under Mono, MONO_IOMAP=all for the form's App_Data\... paths.
        [Fact]
        public void StartClickWritesTheHtmlAndThePdfOfTheRecordsAndLogsEachStep()
        {
            var output = new DirectoryInfo(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Output"));
            var before = output.Exists ? output.GetFiles().Select(f => f.Name).ToList() : new System.Collections.Generic.List<string>();
            var listeners = Trace.Listeners.Cast<TraceListener>().ToList();
            try
            {
                using (var form = new MainForm())
                {
                    form.Show();
                    var start = (Button)typeof(MainForm).GetField("CtrlButton_Start", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    start.PerformClick();
                    Application.DoEvents();

                    var html = output.GetFiles("*.html").Single(f => !before.Contains(f.Name));
                    var pdf = new FileInfo(html.FullName + ".pdf");
                    Assert.Contains("<td>Bruno Silva</td>", File.ReadAllText(html.FullName));
                    Assert.True(pdf.Exists);
                    using (var doc = PdfDocument.Open(pdf.FullName))
                    {
                        string text = string.Join("\n", doc.GetPages().Select(p => p.Text));
                        foreach (string record in new[] { "Alice Chen", "Engineering", "Prague" })
                            Assert.Contains(record, text.Replace("\n", " "));
                    }

                    var log = (RichTextBox)typeof(MainForm).GetField("CtrlRichTextBox_Log", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    Assert.Contains(html.FullName, log.Text);
                    Assert.Contains(pdf.FullName, log.Text);
                    Assert.True(start.Enabled);
                }
            }
            finally
            {
                foreach (TraceListener added in Trace.Listeners.Cast<TraceListener>().Except(listeners).ToList())
                    Trace.Listeners.Remove(added);
            }
        }
    }
}
