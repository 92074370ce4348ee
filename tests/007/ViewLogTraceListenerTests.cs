using System.Diagnostics;
using System.Windows.Forms;
using ValsaNo.Practices;
using Xunit;

namespace Enterprise.Tests.Part007
{
    [Collection("007 and 008")]
    public class ViewLogTraceListenerTests
    {
        [Fact]
        public void TraceLinesReachTheLogBoxEachFollowedByABlankLine()
        {
            using (var box = new RichTextBox())
            {
                var listener = new ViewLogTraceListener { DisplayControl = box };
                Trace.Listeners.Add(listener);
                try
                {
                    Trace.WriteLine("first");
                    Trace.WriteLine("second");
                }
                finally { Trace.Listeners.Remove(listener); }
                Assert.Equal("first\n\nsecond\n\n", box.Text.Replace("\r\n", "\n"));
            }
        }
    }
}
